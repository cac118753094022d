/*
 * Edits a channel's external trigger settings: a check box for extUse and a drop-down whose index
 * is stored as extStyle. Channel.Key reads that index as 0 = start only, 1 = start afresh each
 * time, 2 = start and stop in turn.
 */
using HardCtrl;
using System.Drawing;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// 【页面】a channel: its ChnlData, of which it edits the external control (extUse, extStyle).
    /// </summary>
    public class ChnlPage : CtrlPage
    {
        protected static DalroLorStrs strs = new DalroLorStrs();
        private CheckBox cbExtUse = new CheckBox();
        private ComboBox cbExtStyle = new ComboBox();

        public ChnlPage()
        {
            Name = strs.Channel;
            data = new ChnlData();
            cbExtUse.Text = strs.ExternCtrl;
            cbExtUse.Location = new Point(6, 16);
            cbExtUse.AutoSize = true;
            cbExtStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            // The order of these items fixes the extStyle codes 0, 1 and 2.
            cbExtStyle.Items.AddRange(new object[] { strs.StartOnly, strs.StartStart, strs.StartStop });
            cbExtStyle.Location = new Point(160, 14);
            tpHardParas.Controls.Add(cbExtUse);
            tpHardParas.Controls.Add(cbExtStyle);
        }

        protected override void ref_data(bool read)
        {
            ChnlData chnlData = data as ChnlData;
            if (read)
            {
                cbExtUse.Checked = chnlData.extUse;
                // extStyle has to lie between 0 and 2, or setting SelectedIndex throws.
                cbExtStyle.SelectedIndex = chnlData.extStyle;
            }
            else
            {
                chnlData.extUse = cbExtUse.Checked;
                chnlData.extStyle = cbExtStyle.SelectedIndex;
            }
        }
    }
}
