// Stand-in for a TJ0 pump (the Ple10 speaks the same) on its port. It keeps its own run state,
// flow, pressure limits and head type, and answers each command in the layout PumpTJ0.resolveData
// reads: the 2-character command echo ("#" padded with a space), then "OK/" or "Er/", or for a
// query "OK," + the values + "/". The pressure rises with the flow while it runs.
using System;
using System.Text;

namespace GeneralCtrls
{
    public class PumpTJ0Com : Com
    {
        public bool running;
        /// <summary>ml/min</summary>
        public float flow;
        /// <summary>psi</summary>
        public int upper = 6000;
        public int lower;
        /// <summary>1 and 3 stainless steel, 2 and 4 PEEK; 1 and 2 take up to 10 ml/min, 3 and 4 up to 40.</summary>
        public int head = 1;

        public PumpTJ0Com(string name)
            : base(name)
        {
        }

        /// <summary>psi: 300 per ml/min while running.</summary>
        public float Press
        {
            get { return running ? flow * 300f : 0f; }
        }

        protected override void Write(byte[] bytes)
        {
            base.Write(bytes);
            string text = Encoding.ASCII.GetString(bytes);
            string cmd = text.Length < 2 ? text.PadRight(2) : text.Substring(0, 2);
            string value = text.Length < 2 ? "" : text.Substring(2).Trim();
            string reply = "OK/";
            int n;
            switch (cmd)
            {
                case "CS": reply = "OK," + Press + "," + upper + "," + lower + ",PSI," + head + "," + (running ? 1 : 0) + ",0/"; break;
                case "CC": reply = "OK," + Press + "," + flow + "/"; break;
                case "RH": reply = "OK," + head + "/"; break;
                case "RU": running = true; break;
                case "ST": running = false; break;
                case "# ": break;
                case "FO":
                    // Hundredths on heads 1 and 2, tenths on heads 3 and 4.
                    float f = int.TryParse(value, out n) ? (head <= 2 ? n / 100f : n / 10f) : -1f;
                    if (f < 0 || f > (head <= 2 ? 10 : 40)) reply = "Er/"; else flow = f;
                    break;
                case "UP":
                    if (!int.TryParse(value, out n) || n <= lower || n > (head == 1 || head == 3 ? 6000 : 5000)) reply = "Er/"; else upper = n;
                    break;
                case "LP":
                    if (!int.TryParse(value, out n) || n < 0 || n >= upper) reply = "Er/"; else lower = n;
                    break;
                default: reply = "Er/"; break;
            }
            OnReceived(Encoding.ASCII.GetBytes(cmd + reply));
        }
    }
}
