using HardCtrl;

namespace DalroLor
{
    /// <summary>
    /// The AISer protocol: builds the commands of the AISer autosampler and pumps, and decodes their
    /// replies.
    /// </summary>
    public partial class ProtocolAISer : Resolve
    {
        public enum SmplStatus { Waiting, RunningSeq, Pause, ErrorGenerate, PurgeOutsiderVial, WashRinsingVial }

        protected Hard hard;

        public ProtocolAISer(Hard hard)
        {
            this.hard = hard;
        }

        public string SmplCurrentStatus() { return "STATUS?"; }
        public string SmplOk() { return "OK"; }
        public string SmplInject(int mode) { return "INJECT," + mode; }
        public string SmplSet(int washes, int volume, float minutes, int injections) { return "SET"; }
        public string SmplInjectStart(int vial) { return "START," + vial; }
    }

    public class SmplStatusBean
    {
        public ProtocolAISer.SmplStatus status;
        public int sampleNum;
        public int injNum;
        public float remainIntervalTime;
    }
}
