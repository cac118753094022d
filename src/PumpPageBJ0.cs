/*
 * Pump page that pairs a PumpDataBJ0 data object with a standard PumpPanel bound to itself;
 * Dispose releases the designer container only when one was created.
 */
using GeneralCtrls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// 【页面】XX控制输液泵
    /// </summary>
    public class PumpPageBJ0 : PumpPage
    {
        private IContainer components = null;

        public PumpPageBJ0()
        {
            data = new PumpDataBJ0();
            InsPanel = new PumpPanel(this);
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null unless InitializeComponent runs, hence the check.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
