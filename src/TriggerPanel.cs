/*
 * Paints the trigger box as a khaki rectangle with the strs.Trigger title centred at its top. The
 * delay label and the time go below it. The time is read from the owner page's data.
 */
using HardCtrl;
using System.Drawing;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>Draws the trigger box and its delay.</summary>
    public class TriggerPanel : CtrlPanel
    {
        protected static DalroLorStrs strs = new DalroLorStrs();

        public TriggerPanel(CtrlPage owner)
            : base(owner)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The box starts 10 px in from each side, at 30% of the height, and is 30% of the
            // height tall: a 200×100 panel gives (10, 30, 180, 30).
            RectangleF box = new RectangleF(10, Height * 0.3f, Width - 20, Height * 0.3f);
            g.FillRectangle(Brushes.Khaki, box);
            g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);
            DrawTxt(g, strs.Trigger, Width / 2f, box.Y + 4, StringAlignment.Center, Color.Black);
            // The page's data must be a TriggerData; with any other type the as-cast gives null
            // and reading time throws.
            DrawTxt(g, strs.DelayTime_ + "\n" + (data as TriggerData).time, 12, box.Bottom + 4, StringAlignment.Near, Color.Black);
        }
    }
}
