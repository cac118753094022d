using HardCtrl;
using System.Drawing;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// 【页面】column oven: its ThermData, of which it edits the set temperature, and its ThermPanel.
    /// </summary>
    public class ThermPage : CtrlPage
    {
        protected static DalroLorStrs strs = new DalroLorStrs();
        private Label lbTemp = new Label();
        private TextBox tbTemp = new TextBox();

        public ThermPage()
        {
            Name = strs.Thermostat;
            data = new ThermData();
            Shared = false;
            InsPanel = new ThermPanel(this);
            lbTemp.Text = strs.SetTemp;
            lbTemp.Location = new Point(6, 22);
            lbTemp.AutoSize = true;
            tbTemp.Location = new Point(120, 19);
            tpHardParas.Controls.Add(lbTemp);
            tpHardParas.Controls.Add(tbTemp);
        }

        /// <summary>
        /// read false parses the box, so text that float.Parse rejects throws FormatException.
        /// </summary>
        protected override void ref_data(bool read)
        {
            if (read) tbTemp.Text = (data as ThermData).temp.ToString();
            else (data as ThermData).temp = float.Parse(tbTemp.Text.Trim());
        }
    }
}
