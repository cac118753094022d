/*
 * Controls a high-pressure pump over the text protocol: each setting first goes through the Pump
 * base, then the matching protocol command is built for this pump's hardware code. Wash sets a
 * purge flow and starts a Windows Forms timer that stops the pump once, after the given minutes.
 */
using GeneralCtrls;
using HardCtrl;
using log4net;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// AISer型高压泵控制对象
    /// </summary>
    public class PumpAISer : Pump
    {
        internal SendAISer send;
        /// <summary>
        /// 清洗计时器
        /// </summary>
        private Timer washTmr;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public PumpAISer(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
            send = new SendAISer(this);
            // Defaults are 1 for flow and a pressure range of 0 to 250.
            this.defaultFlow = 1f;
            this.defaultMinPress = 0f;
            this.defaultMaxPress = 250f;
        }

        public override void Flow(float flow)
        {
            base.Flow(flow);
            (resolve as ProtocolAISer).PumpRunConstFlow(hwc, true);
        }

        public override void PressLimit(float minPress, float maxPress)
        {
            base.PressLimit(minPress, maxPress);
            (resolve as ProtocolAISer).PumpSetPressLimit(hwc, minPress, maxPress);
        }
        public override void Run(bool start)
        {
            base.Run(start);
            (resolve as ProtocolAISer).PumpRunCommands(hwc, ProtocolAISer.PumpFlowMode.Constant, start);
        }

        public override void Wash(float flow, float min)
        {
            base.Wash(flow, min);
            (resolve as ProtocolAISer).PumpSetPurgeFlow(hwc, flow);
            // A wash that is still timed is replaced, so its timer cannot stop this one.
            if (washTmr != null) washTmr.Dispose();
            // A Windows Forms timer, so Tick is raised through the message loop of the thread that
            // created it.
            washTmr = new Timer();
            // Minutes are converted to milliseconds, so 2.5 becomes 150000. Pump.Wash refuses a
            // time that gives less than 1 ms before anything is sent.
            washTmr.Interval = (int)(min * 60000);
            washTmr.Tick += new EventHandler(washTmr_Tick);
            washTmr.Enabled = true;
            if (test) status = 2;
        }

        private void washTmr_Tick(object sender, EventArgs e)
        {
            // Stops the pump through Run, so the wash stop takes the same base and protocol path
            // as any other stop; disabling the timer afterwards makes the wash end once.
            Run(false);
            washTmr.Enabled = false;
        }

        /// <summary>
        /// Flow and pressure checks are left to Pump.
        /// </summary>
        public override void validateFlow(float flow)
        {
            base.validateFlow(flow);
        }

        public override void validatePress(float minPress, float maxPress)
        {
            base.validatePress(minPress, maxPress);
        }
    }
}
