/*
 * These are plain containers for a status snapshot. TempADInfo groups controlled temperatures, an
 * InsStatus flag set, temperature-program status, external-program status and detector info;
 * EpcInfo is a separate holder. None of these classes parses or validates anything.
 */
using System.Collections.Generic;

namespace DalroLor
{
    public class TempADInfo
    {
        public List<float> ctrlTemps;
        public InsStatus insStatus;
        public TempProgStatus tempProgStatus;
        public List<ExtProgStatus> extProgStatusList;

        public List<GCDtcrInfo> gcDtcrInfoList;
    }
    /// <summary>
    /// 仪器状态(11～14)
    /// </summary>
    public class InsStatus
    {
        public bool ctrlTemp;
        /// <summary>
        /// 准备状态
        /// </summary>
        public bool ready;
        public bool tcpConnect;
        public bool usb;
        public bool analy;
        public bool paramError;

        public bool inj1Over;
        public bool inj2Over;
        public bool cylindOver;
        public bool dtcr0Over;
        public bool dtcr1Over;
        public bool suppOver;

        /// <summary>
        /// The text includes only the first five flags; paramError and the six Over flags are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return "ctrlTemp=" + ctrlTemp + ",ready=" + ready + ",tcpConnect=" + tcpConnect + ",usb=" + usb + ",analy=" + analy;
        }
    }
    public class TempProgStatus
    {
        public bool cylindInit;
        public bool up;
        public bool hold;
        public bool down;
        public byte num;
    }
    public class ExtProgStatus
    {
        public bool start;
        public bool extEvent;
        public int num;
    }

    public class EpcInfo
    {
        public byte num;
        public byte type;
        public float inpress;
        public float outpress;
        public float flow;
        public float rate;
        public byte status;
    }
}
