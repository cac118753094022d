using HardCtrl;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// The base page of samplers: what SamplerP forwards to it.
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

        public virtual bool AnalyseInject(params int[] chnlNs)
        {
            return onAnalyseInject != null && onAnalyseInject(chnlNs);
        }

        public virtual void EndOrAbort() { }

        public virtual bool FinishEdit()
        {
            return dgvList.EndEdit();
        }

        public virtual string Fmt_STR(string fmt, int insNo, string insName, string userName)
        {
            return fmt;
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

    /// <summary>A sampler's panel: Begin starts its inject animation.</summary>
    public class SmplPPanel : CtrlPanel
    {
        public SmplPPanel(CtrlPage owner)
            : base(owner)
        {
        }

        public virtual void Begin() { }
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
            updateInfo();
            DrawTxt(e.Graphics, str + fileStr, 4, 4, System.Drawing.StringAlignment.Near, System.Drawing.Color.Black);
        }
    }
}
