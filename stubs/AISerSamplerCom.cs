// Stand-in for the AISer autosampler on its port. It follows the command and reply layout written
// at the top of the plug-in's ProtocolAISer and answers from its own state: the vials in its tray,
// the set sequence and a clock that Pass moves on (a timer calls it once a second while open).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace GeneralCtrls
{
    public class AISerSamplerCom : Com
    {
        /// <summary>Status codes, as ProtocolAISer.SmplStatus numbers them.</summary>
        public const int RunningSeq = 1, Pause = 2, ErrorGenerate = 3, WashRinsingVial = 5;

        /// <summary>The vials in the tray.</summary>
        public List<int> vials = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8 };
        public int status = Pause;
        public int washes, volume, injections;
        public float minutes;
        public int vial, injected;
        /// <summary>Seconds left of the washing before an injection, or of the analysis time after it.</summary>
        public float left;
        private Timer clock = new Timer();

        public AISerSamplerCom(string name)
            : base(name)
        {
            clock.Interval = 1000;
            clock.Tick += (s, e) => Pass(1);
        }

        public override void Open()
        {
            base.Open();
            clock.Enabled = true;
        }

        protected override void Write(byte[] bytes)
        {
            base.Write(bytes);
            string[] p = Encoding.ASCII.GetString(bytes).Trim().Split(',');
            switch (p[0])
            {
                case "STATUS?":
                    float remain = status == RunningSeq ? left / 60 : 0;
                    Reply("STATUS," + status + "," + vial + "," + injected + "," + remain.ToString("0.##", CultureInfo.InvariantCulture));
                    break;
                case "OK":
                    if (status == ErrorGenerate) status = Pause;
                    break;
                case "INJECT":
                    status = Pause;
                    break;
                case "SET":
                    washes = int.Parse(p[1]);
                    volume = int.Parse(p[2]);
                    minutes = float.Parse(p[3], CultureInfo.InvariantCulture);
                    injections = int.Parse(p[4]);
                    break;
                case "START":
                    vial = int.Parse(p[1]);
                    injected = 0;
                    if (!vials.Contains(vial))
                    {
                        status = ErrorGenerate;
                        Reply("NOVIAL," + vial);
                    }
                    else
                    {
                        status = WashRinsingVial;
                        left = washes + 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Lets seconds pass: after the washing (a second a wash, and one to draw) it injects; after
        /// the analysis time it washes for the next injection, or ends the sequence after the last.
        /// Each step ends on the first call after its time is over.
        /// </summary>
        public void Pass(float seconds)
        {
            if (status != WashRinsingVial && status != RunningSeq) return;
            left -= seconds;
            if (left >= 0) return;
            if (status == WashRinsingVial)
            {
                status = RunningSeq;
                left = minutes * 60;
                injected++;
                Reply("INJECTED," + vial + "," + injected);
            }
            else if (injected < injections)
            {
                status = WashRinsingVial;
                left = washes + 1;
            }
            else
            {
                status = Pause;
                Reply("ENDSEQ");
            }
        }

        private void Reply(string line)
        {
            OnReceived(Encoding.ASCII.GetBytes(line + "\r\n"));
        }
    }
}
