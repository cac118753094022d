/*
 * A trigger settings page whose TriggerData holds a delay; ref_data moves that delay between data
 * and the tbTime box. When the controls become enabled, the box value is parsed, converted from
 * minutes to milliseconds and used to start timer1. Each tick stops the timer, calls TriggerStart
 * on the first control as a Trigger10Tv2_11 and, 100 ms later, calls TriggerEnd.
 */
using System;
using HardCtrl;
using System.Windows.Forms;
using System.Reflection;
using log4net;
using System.Threading;

namespace DalroLor.Page.Trigger
{
    public partial class TriggerPage10Tv2_11 : CtrlPage
    {
        protected static DalroLorStrs strs = new DalroLorStrs();
        protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TriggerPage10Tv2_11()
        {
            InitializeComponent();
            lbTime.Text = strs.DelayTime_;
            Name = strs.Trigger;
            data = new TriggerData();
            Shared = false;
            InsPanel = new TriggerPanel(this);
        }

        protected override void ref_data(bool read)
        {
            if (read)
            {
                tbTime.Text = (data as TriggerData).time.ToString();
            }
            else
            {
                (data as TriggerData).time = float.Parse(tbTime.Text.Trim());
            }
        }

        public override void CtrlsEnabledChanged(bool enabled)
        {
            if (enabled)
            {
                (data as TriggerData).time = float.Parse(tbTime.Text.Trim());
                // For example, 0.1 minutes becomes 6000 ms, and the maximum of 999 gives
                // 59,940,000, which fits in an int.
                int interval = (int)((data as TriggerData).time * 60000);
                
                // A Windows Forms Timer rejects intervals below 1, so a zero result, including
                // tiny delays that truncate to 0, calls the tick handler directly.
                if (interval == 0) timer1_Tick(null, null);
                else
                {
                    timer1.Interval = interval;
                    timer1.Enabled = enabled;
                }
            }
            else timer1.Enabled = false;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so that each enable fires the trigger only once.
            timer1.Enabled = false;
            (ctrls[0] as Trigger10Tv2_11).TriggerStart();
            // The 100 ms pause blocks the UI thread between start and end.
            Thread.Sleep(100);
            (ctrls[0] as Trigger10Tv2_11).TriggerEnd();
        }

        private void tbTime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                float value = float.Parse(tbTime.Text);
                // Values from 0 to 999 inclusive are accepted. Out-of-range values go to the
                // general catch, which shows the message and cancels validation so focus stays in
                // the box.
                if (value < 0 || value > 999)
                {
                    throw new Exception("时间必须在0-999分钟之间");
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("触发器延迟时间" + strs.Error_Format);
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                e.Cancel = true;
            }
        }
    }
}
