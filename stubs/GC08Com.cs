// Stand-in for the GC08 gas chromatograph on its port. It follows the frame layout written at the
// top of the plug-in's ProtocolGC08: it keeps what is set, answers each query and set from what it
// holds, and while open sends its current information once a second.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace GeneralCtrls
{
    public class GC08Com : Com
    {
        /// <summary>The device has four detectors; the GC08 needs as many channels.</summary>
        public const int DtcrCount = 4;
        private float[] tempSet = { 100, 200, 250, 50, 50, 50 };
        private float[] tempProtect = { 350, 350, 350, 350, 350, 350 };
        private bool[] tempEnable = { true, true, true, false, false, false };
        private float[] temps = { 25, 25, 25, 25, 25, 25 };
        private bool tempCtrl;
        private byte[,] dtcrs = new byte[DtcrCount, 5];
        private byte fileNo = 1;
        private float injTime = 0.5f;
        private byte[] epcModes = { 1, 2, 3, 4 };
        private bool[] epcCtrls = new bool[4];
        private byte[] net = { 10, 0, 0, 2, 255, 255, 255, 0, 10, 0, 0, 1, 10, 0, 0, 3, 10, 0, 0, 4, 10, 0, 0, 5 };
        /// <summary>Blocks the device stores as they were set: program, events, EPC names.</summary>
        private Dictionary<byte, byte[]> blocks = new Dictionary<byte, byte[]>();
        /// <summary>Each EPC's parameter block, by epcMode.</summary>
        private Dictionary<byte, byte[]> epcParams = new Dictionary<byte, byte[]>();
        private int seconds;
        private Timer infoTmr = new Timer();

        public GC08Com(string name) : base(name)
        {
            for (int i = 0; i < DtcrCount; i++)
            {
                dtcrs[i, 0] = (byte)(i + 1);
                dtcrs[i, 4] = 10;
            }
            blocks[0x05] = Data(bw => { bw.Write(1f); bw.Write((byte)0); });
            blocks[0x06] = new byte[] { 0 };
            blocks[0x08] = Data(bw =>
            {
                bw.Write((byte)4);
                string[] cn = { "载气", "尾吹", "氢气", "空气" }, en = { "Carrier", "Makeup", "H2", "Air" };
                for (int i = 0; i < 4; i++) { bw.Write(cn[i]); bw.Write(en[i]); }
            });
            foreach (byte m in epcModes) epcParams[m] = Data(bw => { bw.Write(new byte[] { m, 0, 0 }); bw.Write(0f); bw.Write(0f); bw.Write((byte)0); });
            infoTmr.Interval = 1000;
            infoTmr.Tick += (s, e) => SendInfo();
        }

        public override void Open()
        {
            base.Open();
            infoTmr.Enabled = true;
        }

        public override void Close()
        {
            base.Close();
            infoTmr.Enabled = false;
        }

        protected override void Write(byte[] bytes)
        {
            base.Write(bytes);
            BinaryReader br = new BinaryReader(new MemoryStream(bytes, 4, bytes.Length - 5));
            byte cmd = bytes[1];
            int n;
            switch (cmd)
            {
                case 0x81: for (int i = 0; i < 6; i++) { br.ReadByte(); tempSet[i] = br.ReadSingle(); tempProtect[i] = br.ReadSingle(); } break;
                case 0x82: for (int i = 0; i < 6; i++) tempEnable[i] = br.ReadBoolean(); break;
                case 0x03: tempCtrl = true; return;
                case 0x04: tempCtrl = false; return;
                case 0x85: case 0x86: case 0x88: blocks[(byte)(cmd & 0x7F)] = br.ReadBytes(bytes.Length - 5); break;
                case 0x87: n = br.ReadByte(); for (int d = 0; d < n && d < DtcrCount; d++) for (int k = 0; k < 5; k++) dtcrs[d, k] = br.ReadByte(); break;
                case 0x89: n = br.ReadByte(); for (int d = 0; d < n && d < epcCtrls.Length; d++) epcCtrls[d] = br.ReadBoolean(); break;
                case 0x0B: cmd = br.ReadByte(); if (epcParams.ContainsKey(cmd)) OnReceived(Frame(0x0B, epcParams[cmd])); return;
                case 0x8B: byte[] p = br.ReadBytes(bytes.Length - 5); epcParams[p[0]] = p; OnReceived(Frame(0x0B, p)); return;
                case 0x8C: fileNo = br.ReadByte(); break;
                case 0x8E: injTime = br.ReadSingle(); break;
                case 0x8F: net = br.ReadBytes(24); break;
            }
            OnReceived(Frame((byte)(cmd & 0x7F), Reply((byte)(cmd & 0x7F))));
        }

        private byte[] Reply(byte cmd)
        {
            if (blocks.ContainsKey(cmd)) return blocks[cmd];
            return Data(bw =>
            {
                switch (cmd)
                {
                    case 0x01: for (int i = 0; i < 6; i++) { bw.Write((byte)i); bw.Write(tempSet[i]); bw.Write(tempProtect[i]); } break;
                    case 0x02: foreach (bool b in tempEnable) bw.Write(b); break;
                    case 0x07: bw.Write((byte)DtcrCount); foreach (byte b in dtcrs) bw.Write(b); break;
                    case 0x09: bw.Write((byte)epcCtrls.Length); foreach (bool b in epcCtrls) bw.Write(b); break;
                    case 0x0A: bw.Write((byte)epcModes.Length); bw.Write(epcModes); break;
                    case 0x0C: bw.Write(fileNo); break;
                    case 0x0D: bw.Write((byte)2); bw.Write((byte)0); bw.Write("GC08 1.0"); bw.Write((byte)1); bw.Write("EPC 1.0"); break;
                    case 0x0E: bw.Write(injTime); break;
                    case 0x0F: bw.Write(net); break;
                }
            });
        }

        /// <summary>
        /// Each zone moves up to 2 °C a second toward its set point while control is on and the
        /// zone is enabled, otherwise toward 25 °C. Each detector gives freq readings a second: a
        /// baseline of its range with a peak every 30 seconds.
        /// </summary>
        public void SendInfo()
        {
            for (int i = 0; i < 6; i++)
            {
                float target = tempCtrl && tempEnable[i] ? tempSet[i] : 25;
                temps[i] += Math.Max(-2, Math.Min(2, target - temps[i]));
            }
            OnReceived(Frame(0x10, Data(bw =>
            {
                foreach (float t in temps) bw.Write(t);
                bw.Write((byte)DtcrCount);
                for (int d = 0; d < DtcrCount; d++)
                {
                    bw.Write(dtcrs[d, 0]);
                    bw.Write(dtcrs[d, 4]);
                    bw.Write(dtcrs[d, 4]);
                    for (int s = 0; s < dtcrs[d, 4]; s++)
                    {
                        double t = (seconds + (double)s / dtcrs[d, 4]) % 30 - 15;
                        bw.Write((float)(dtcrs[d, 2] + 50 * (d + 1) * Math.Exp(-t * t / 2)));
                    }
                }
            })));
            seconds++;
        }

        private static byte[] Data(Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            write(new BinaryWriter(ms));
            return ms.ToArray();
        }

        private static byte[] Frame(byte cmd, byte[] data)
        {
            byte[] frame = new byte[data.Length + 5];
            frame[0] = 0xA5;
            frame[1] = cmd;
            frame[2] = (byte)data.Length;
            frame[3] = (byte)(data.Length >> 8);
            data.CopyTo(frame, 4);
            for (int i = 1; i < frame.Length - 1; i++) frame[frame.Length - 1] += frame[i];
            return frame;
        }
    }
}
