using HardCtrl;
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// The base page of samplers: what SamplerP forwards to it. It keeps the workstation's four
    /// callbacks and its sample list dgvList.
    /// </summary>
    public class SamplerPPage : CtrlPage
    {
        protected static DalroLorStrs strs = new DalroLorStrs();
        protected ChooseSampleRow onChooseSampleRow;
        protected AnalyseInject onAnalyseInject;
        protected AnalyseStop onAnalyseStop;
        protected CtrlsEnabled onInjectEnabled;
        protected DataGridView dgvList = new DataGridView();

        public virtual DataGridView PreviewPrintList { get { return dgvList; } }
        public virtual string[] PreviewPrintExcepts { get { return new string[0]; } }

        /// <summary>Tells the workstation that an injection was made on the channels chnlNs.</summary>
        public virtual bool AnalyseInject(params int[] chnlNs)
        {
            return onAnalyseInject != null && onAnalyseInject(chnlNs);
        }

        public virtual void EndOrAbort() { }

        public virtual bool FinishEdit()
        {
            return dgvList.EndEdit();
        }

        /// <summary>
        /// A data-file name from fmt: %N the instrument's name, %n its number (%3n pads it to three
        /// digits), %U the user's name and %T the date and time. "%N%3n%T" with 7 and "LC" gives
        /// "LC007" and then, say, "20240131154500".
        /// </summary>
        public virtual string Fmt_STR(string fmt, int insNo, string insName, string userName)
        {
            return Regex.Replace(fmt, "%(\\d*)([NnUT])", m =>
            {
                switch (m.Groups[2].Value)
                {
                    case "N": return insName;
                    case "n": return insNo.ToString("D" + m.Groups[1].Value);
                    case "U": return userName;
                    default: return DateTime.Now.ToString("yyyyMMddHHmmss");
                }
            });
        }

        public virtual void General_Proc(string command) { }

        public void Set(ChooseSampleRow onChooseSampleRow, AnalyseInject onAnalyseInject, AnalyseStop onAnalyseStop, CtrlsEnabled onInjectEnabled)
        {
            this.onChooseSampleRow = onChooseSampleRow;
            this.onAnalyseInject = onAnalyseInject;
            this.onAnalyseStop = onAnalyseStop;
            this.onInjectEnabled = onInjectEnabled;
        }

        public virtual void Set_IcFile(string file) { }
    }

    /// <summary>A sampler's panel: Begin starts its inject animation, a needle going into the vial and out.</summary>
    public class SmplPPanel : CtrlPanel
    {
        /// <summary>Frames of the animation still to show, one each 100 ms.</summary>
        protected int frame;
        private Timer animTmr = new Timer();

        public SmplPPanel(CtrlPage owner)
            : base(owner)
        {
            animTmr.Interval = 100;
            animTmr.Tick += animTmr_Tick;
        }

        public virtual void Begin()
        {
            frame = 20;
            animTmr.Enabled = true;
        }

        private void animTmr_Tick(object sender, EventArgs e)
        {
            if (--frame <= 0) animTmr.Enabled = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (frame <= 0) return;
            float x = Width - 20;
            float depth = (10 - Math.Abs(frame - 10)) * 3;
            e.Graphics.DrawRectangle(Pens.Gray, x - 8, Height - 50, 16, 30);
            e.Graphics.DrawLine(Pens.Black, x, Height - 80 + depth, x, Height - 55 + depth);
        }
    }

    /// <summary>An autosampler's panel: its status text str and the data file fileStr.</summary>
    public class AutoSmplPanel : SmplPPanel
    {
        protected string str = "";
        protected string fileStr = "";

        public AutoSmplPanel(CtrlPage owner)
            : base(owner)
        {
        }

        protected virtual void updateInfo() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            updateInfo();
            DrawTxt(e.Graphics, str + fileStr, 4, 4, StringAlignment.Near, Color.Black);
        }
    }
}
