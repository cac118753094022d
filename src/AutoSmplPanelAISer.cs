/*
 * Builds the text shown for an auto-sampler from the status record of the first controlled device.
 * It copies that device's file string and writes four labelled lines: status, vial number,
 * injection count and remaining interval time.
 */
using System.Windows.Forms;
using HardCtrl;
using GeneralCtrls;

namespace DalroLor
{
    /// <summary>
    /// 与AutoSmplPanel不同的地方在于需要显示进样管理相关的内容
    /// </summary>
    public class AutoSmplPanelAISer : AutoSmplPanel
    {
        public AutoSmplPanelAISer(CtrlPage owner)
            : base(owner)
        {
            // The panel width is fixed at 200.
            Width = 200;
        }

        /// <summary>
        /// One static string table serves every instance of this panel.
        /// </summary>
        protected static DalroLorStrs strs = new DalroLorStrs();


        protected override void updateInfo()
        {
            // ctrls[0] must be an AutoSamplerAISer, because the as cast gives null for any other
            // type.
            AutoSamplerAISer smpl = ctrls[0] as AutoSamplerAISer;
            
            fileStr = smpl.fileStr;

            string text = "";
            // Without a status record, str is set to an empty string.
            if (smpl.statusBean != null)
            {
                string statusStr = "";
                switch (smpl.statusBean.status)
                {
                    case AutoSamplerAISer.ErrorGenerate:
                        statusStr = strs.ErrorGenerate;
                        break;
                    case AutoSamplerAISer.Pausing:
                        statusStr = strs.Pause;
                        break;
                    case AutoSamplerAISer.PurgeOutsiderVial:
                        statusStr = strs.ReturnStartPoint;
                        break;
                    case AutoSamplerAISer.RunningSeq:
                        statusStr = strs.RunSeq;
                        break;
                    case AutoSamplerAISer.Waiting:
                        statusStr = strs.Waiting;
                        break;
                    case AutoSamplerAISer.WashRinsingVial:
                        statusStr = strs.WashCycle;
                        break;
                    // A status code not listed here leaves the status text empty, so the line
                    // reads just the label and a colon.
                    default:
                        break;
                }

                text = strs.Status + ":" + statusStr + "\n";
                text += strs.AutoSmpl_VialNo + ":" + smpl.statusBean.sampleNum + "\n";
                text += strs.AutoSmpl_Count + ":" + smpl.statusBean.injNum + "\n";
                // The remaining interval time always gets a " min" suffix.
                text += strs.AutoSmpl_RemainTime + ":" + smpl.statusBean.remainIntervalTime + " min\n";
            }

            str = text;
        }
    }
}
