using HardCtrl;

namespace DalroLor
{
    /// <summary>
    /// The pump part of the AISer protocol. Each command is one ASCII line (SendAISer adds \r\n),
    /// fields split by commas; hh is the pump's hwc in two hex digits, flows are ml/min and
    /// pressures bar, with two decimals:
    ///   PCF,hh,flow,r        constant flow: r 1 runs at flow when the pump runs, 0 ends it
    ///   PPL,hh,min,max       pressure limits
    ///   PRUN,hh,m,s          run: m C constant flow or G gradient; s 1 starts, 0 stops
    ///   PPURGE,hh,flow       purge (wash) at flow, running
    /// The pump answers each line with the command's name and hh, then OK or ER (a value it
    /// refuses), then the flow it now delivers, in one line ending \r\n: "PRUN,01,OK,1.00".
    /// Each command is queued through the pump's own SendAISer; PCF takes the flow the PumpAISer
    /// base just recorded.
    /// </summary>
    public partial class ProtocolAISer
    {
        public enum PumpFlowMode { Constant, Gradient }

        public void PumpRunConstFlow(byte hwc, bool run)
        {
            PumpAISer pump = FindPump(hwc);
            pump.send.SendCmd("PCF," + hwc.ToString("X2") + "," + pump.flowRate.ToString("0.00") + "," + (run ? 1 : 0),
                "Constant flow " + pump.flowRate + " ml/min");
        }

        public void PumpSetPressLimit(byte hwc, float minPress, float maxPress)
        {
            FindPump(hwc).send.SendCmd("PPL," + hwc.ToString("X2") + "," + minPress.ToString("0.00") + "," + maxPress.ToString("0.00"),
                "Pressure limits " + minPress + "-" + maxPress + " bar");
        }

        public void PumpRunCommands(byte hwc, PumpFlowMode mode, bool start)
        {
            FindPump(hwc).send.SendCmd("PRUN," + hwc.ToString("X2") + "," + (mode == PumpFlowMode.Constant ? "C" : "G") + "," + (start ? 1 : 0),
                start ? "Pump run" : "Pump stop");
        }

        public void PumpSetPurgeFlow(byte hwc, float flow)
        {
            FindPump(hwc).send.SendCmd("PPURGE," + hwc.ToString("X2") + "," + flow.ToString("0.00"), "Purge " + flow + " ml/min");
        }

        /// <summary>The PumpAISer of this protocol's Hard with that hwc.</summary>
        private PumpAISer FindPump(byte hwc)
        {
            foreach (Ctrl c in hard.ctrls)
                if (c is PumpAISer && (c as PumpAISer).hwc == hwc) return c as PumpAISer;
            return null;
        }
    }
}
