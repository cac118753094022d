// Stand-in for the workstation's HardCtrl pages and panels: a page holds a control's settings in
// the tabs tpHardParas and tpShows, and its panel draws the control in the instrument's pipeline.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace HardCtrl
{
    public class CtrlPage : UserControl
    {
        protected TabControl tabControl1;
        protected TabPage tpHardParas;
        protected TabPage tpShows;

        public CtrlData data;
        public CtrlPanel InsPanel;
        /// <summary>True when one page serves several controls.</summary>
        public bool Shared = true;
        public Ctrl[] ctrls = new Ctrl[0];

        public CtrlPage()
        {
            tabControl1 = new TabControl();
            tpHardParas = new TabPage("Hardware");
            tpShows = new TabPage("Show");
            tabControl1.SuspendLayout();
            SuspendLayout();
            tpHardParas.Name = "tpHardParas";
            tpShows.Name = "tpShows";
            tabControl1.Controls.Add(tpHardParas);
            tabControl1.Controls.Add(tpShows);
            tabControl1.Dock = DockStyle.Fill;
            Controls.Add(tabControl1);
            tabControl1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>read true shows data in the fields; false takes the fields into data.</summary>
        protected virtual void ref_data(bool read)
        {
        }

        /// <summary>The workstation's call of ref_data.</summary>
        public void RefData(bool read)
        {
            ref_data(read);
        }

        public virtual void CtrlsEnabledChanged(bool enabled)
        {
        }
    }

    public class CtrlPanel : UserControl
    {
        protected CtrlPage owner;
        /// <summary>The panel on the left, whose outlets this panel's inlet joins.</summary>
        public CtrlPanel previous;
        /// <summary>Heights of the outlets, as parts of the panel height.</summary>
        public float[] rtYs = new float[] { 0.5f };

        public CtrlPanel(CtrlPage owner)
        {
            this.owner = owner;
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public Ctrl[] ctrls
        {
            get { return owner.ctrls; }
        }

        public CtrlData data
        {
            get { return owner.data; }
        }

        /// <summary>Draws a path as a pipe, blue when liquid flows in it.</summary>
        protected void PipeLine(Graphics g, bool flow, GraphicsPath path)
        {
            using (Pen pen = new Pen(flow ? Color.SteelBlue : Color.Gray, 3)) g.DrawPath(pen, path);
        }

        protected void DrawPipe(Graphics g, Color back, PointF[] points)
        {
            using (Pen pen = new Pen(Color.Gray, 3)) g.DrawLines(pen, points);
            using (Pen pen = new Pen(back, 1)) g.DrawLines(pen, points);
        }

        protected void DrawTxt(Graphics g, string txt, float x, float y, StringAlignment align, Color color)
        {
            using (StringFormat sf = new StringFormat { Alignment = align })
            using (Brush b = new SolidBrush(color))
                g.DrawString(txt, Font, b, x, y, sf);
        }
    }
}
