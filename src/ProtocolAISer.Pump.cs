namespace DalroLor
{
    /// <summary>The pump part of the AISer protocol.</summary>
    public partial class ProtocolAISer
    {
        public enum PumpFlowMode { Constant, Gradient }

        public void PumpRunConstFlow(byte hwc, bool run) { }
        public void PumpSetPressLimit(byte hwc, float minPress, float maxPress) { }
        public void PumpRunCommands(byte hwc, PumpFlowMode mode, bool start) { }
        public void PumpSetPurgeFlow(byte hwc, float flow) { }
    }
}
