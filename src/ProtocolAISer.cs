using HardCtrl;
using System.Globalization;
using System.Text;

namespace DalroLor
{
    /// <summary>
    /// The AISer protocol: builds the commands of the AISer autosampler and pumps, and decodes their
    /// replies.
    /// Autosampler: ASCII lines ending in \r\n, fields split by ',', numbers with a '.' decimal point.
    /// Commands to the sampler:
    ///   STATUS?                               asks for the status
    ///   OK                                    acknowledges; clears an error (status 3 goes to 2)
    ///   INJECT,mode                           mode 0 stops the sequence, 2 pauses it; both leave status 2
    ///   SET,washes,volume,minutes,injections  the next sequence: washes before each injection, volume
    ///                                         (μL), analysis time (min) and number of injections
    ///   START,vial                            runs the set sequence on the vial
    /// Lines from the sampler:
    ///   STATUS,status,vial,injection,remain   the reply to STATUS?: status as SmplStatus (0 Waiting,
    ///                                         1 RunningSeq, 2 Pause, 3 ErrorGenerate, 4 PurgeOutsiderVial,
    ///                                         5 WashRinsingVial), the vial, the injections made on it and
    ///                                         the minutes left of the analysis time
    ///   INJECTED,vial,injection               sent at each injection
    ///   ENDSEQ                                sent when the analysis time of the last injection is over
    ///   NOVIAL,vial                           the vial of START is missing (status 3)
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
        public string SmplSet(int washes, int volume, float minutes, int injections)
        {
            return "SET," + washes + "," + volume + "," + minutes.ToString(CultureInfo.InvariantCulture) + "," + injections;
        }
        public string SmplInjectStart(int vial) { return "START," + vial; }

        /// <summary>
        /// Decodes the autosampler's lines and hands them to its Parse methods; frames of other
        /// controls go to their own resolveData.
        /// </summary>
        public override string Parse(CtrlP ctrl, byte[] frame)
        {
            AutoSamplerAISer smpl = ctrl as AutoSamplerAISer;
            if (smpl == null) return base.Parse(ctrl, frame);
            string line = Encoding.ASCII.GetString(frame).Trim();
            string[] p = line.Split(',');
            switch (p[0])
            {
                case "STATUS":
                    SmplStatusBean bean = new SmplStatusBean();
                    bean.status = (SmplStatus)int.Parse(p[1]);
                    bean.sampleNum = int.Parse(p[2]);
                    bean.injNum = int.Parse(p[3]);
                    bean.remainIntervalTime = float.Parse(p[4], CultureInfo.InvariantCulture);
                    smpl.ParseStatus(bean);
                    break;
                case "INJECTED":
                    smpl.ParseInject(new int[] { int.Parse(p[1]), int.Parse(p[2]) });
                    break;
                case "ENDSEQ":
                    smpl.ParseEndSeq();
                    break;
                case "NOVIAL":
                    smpl.ParseNoVial();
                    break;
            }
            return line;
        }
    }

    /// <summary>The autosampler's status as its STATUS line gives it.</summary>
    public class SmplStatusBean
    {
        public ProtocolAISer.SmplStatus status;
        public int sampleNum;
        public int injNum;
        public float remainIntervalTime;
    }
}
