// Stand-in for the N2000 acquisition box on its port. While open, a timer sends the reading frames
// due since opening, one for each channel 40 times a second: a baseline of 2 mAu with a little noise and, every 20 s, a
// peak (50 mAu on the first channel, 100 on the second). Every 10 s the frame of one channel, the
// two in turn, carries its trigger key (E0, E1) as a second 4-byte part, making it 8 bytes.
// Reading frame: 192 + channel, then the reading in steps of 0.00284 mAu as a 20-bit two's
// complement number split into three 7-bit bytes (bits 19-14, 13-7, 6-0).
using System;
using System.Windows.Forms;

namespace GeneralCtrls
{
    public class N2000Com : Com
    {
        private Timer readTmr = new Timer();
        private Random random = new Random();
        private int count;
        private DateTime opened;

        public N2000Com(string name)
            : base(name)
        {
            readTmr.Interval = 25;
            readTmr.Tick += (s, e) => SendReadings();
        }

        public override void Open()
        {
            base.Open();
            opened = DateTime.Now;
            count = 0;
            readTmr.Enabled = true;
        }

        public override void Close()
        {
            base.Close();
            readTmr.Enabled = false;
        }

        private void SendReadings()
        {
            while (count < (DateTime.Now - opened).TotalSeconds * 40) SendReading();
        }

        private void SendReading()
        {
            double t = (count % 800) / 40.0;
            for (int n = 0; n < 2; n++)
            {
                double mAu = 2 + random.NextDouble() * 0.1 + 50 * (n + 1) * Math.Exp(-(t - 10) * (t - 10));
                int raw = (int)Math.Round(mAu / 0.00284) & 0xFFFFF;
                byte[] frame = { (byte)(192 + n), (byte)(raw >> 14), (byte)((raw >> 7) & 0x7F), (byte)(raw & 0x7F) };
                if (count % 400 == 399 && (count / 400) % 2 == n)
                    frame = new byte[] { frame[0], frame[1], frame[2], frame[3], (byte)(0xE0 + n), 0, 0, 0 };
                OnReceived(frame);
            }
            count++;
        }
    }
}
