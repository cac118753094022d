/*
 * Builds the work-site page with a plain CtrlData and a Zero button. Sample and Analy do the same
 * thing: both pass start to ChnlSample, which turns acquisition on or off for the channels in use.
 * Both the button and ChnlSample expect ctrls[0] to be a WorkSite.
 */
using HardCtrl;
using System.Drawing;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// 【页面】work site: Sample and Analy start and stop acquisition on its channels; Zero arms
    /// the zero calibration.
    /// </summary>
    public class WorkSitePage : CtrlPage
    {
        protected static DalroLorStrs strs = new DalroLorStrs();
        private Button btnZero = new Button();

        public WorkSitePage()
        {
            Name = "WorkSite";
            data = new CtrlData();
            btnZero.Text = strs.Zero;
            btnZero.Location = new Point(6, 16);
            // ctrls[0] is read when the button is clicked, not here, so ctrls can be filled in
            // after the page is constructed.
            btnZero.Click += (s, e) => (ctrls[0] as WorkSite).Zero();
            tpHardParas.Controls.Add(btnZero);
        }

        public void Sample(bool start)
        {
            ChnlSample(start);
        }

        public void Analy(bool start)
        {
            ChnlSample(start);
        }

        private void ChnlSample(bool start)
        {
            // Channels whose IsInsUsing is false are left untouched, so a stop call does not reach
            // them either.
            foreach (Channel channel in (ctrls[0] as WorkSite).channels)
                if (channel.IsInsUsing) channel.ChnlSample(start);
        }
    }
}
