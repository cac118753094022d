// Stand-in for an AISer pump on its port, following the pump layout at the top of the plug-in's
// ProtocolAISer.Pump.cs. It keeps its own run state, constant flow, purge flow and pressure limits,
// answers lines for its own hwc, and refuses a flow outside 0 to 10 ml/min or limits with
// min >= max.
using System;
using System.Globalization;
using System.Text;

namespace GeneralCtrls
{
    public class PumpAISerCom : Com
    {
        public string hwc;
        public bool running;
        public bool purging;
        public float flow;
        public float purgeFlow;
        public float minPress;
        public float maxPress;

        public PumpAISerCom(string name, byte hwc)
            : base(name)
        {
            this.hwc = hwc.ToString("X2");
        }

        protected override void Write(byte[] bytes)
        {
            base.Write(bytes);
            string[] f = Encoding.ASCII.GetString(bytes).Trim().Split(',');
            if (f.Length < 3 || f[1] != hwc) return;
            bool ok = true;
            switch (f[0])
            {
                case "PCF":
                    float v = float.Parse(f[2], CultureInfo.InvariantCulture);
                    ok = v >= 0 && v <= 10;
                    if (ok) flow = f[3] == "1" ? v : 0;
                    break;
                case "PPL":
                    float min = float.Parse(f[2], CultureInfo.InvariantCulture), max = float.Parse(f[3], CultureInfo.InvariantCulture);
                    ok = min < max;
                    if (ok) { minPress = min; maxPress = max; }
                    break;
                case "PRUN":
                    running = f[3] == "1";
                    purging = false;
                    break;
                case "PPURGE":
                    purgeFlow = float.Parse(f[2], CultureInfo.InvariantCulture);
                    ok = purgeFlow >= 0 && purgeFlow <= 10;
                    running = purging = ok;
                    break;
                default:
                    ok = false;
                    break;
            }
            float now = !running ? 0 : purging ? purgeFlow : flow;
            OnReceived(Encoding.ASCII.GetBytes(f[0] + "," + hwc + "," + (ok ? "OK" : "ER") + "," + now.ToString("0.00", CultureInfo.InvariantCulture) + "\r\n"));
        }
    }
}
