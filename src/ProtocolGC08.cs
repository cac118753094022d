using DalroLor;
using GeneralCtrls.HardEntity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Packets
{
    /// <summary>
    /// The GC08 protocol: builds GC08's packets and decodes its replies.
    ///
    /// Frame: 0xA5, cmd, len (2 bytes, low first), len data bytes, sum (low byte of the sum of cmd,
    /// len and data). float: 4 bytes IEEE, low first; string: a 7-bit encoded length, then UTF-8
    /// (as BinaryWriter writes it); n: one byte, the count of the entries after it.
    ///
    /// The device answers a query with the same cmd and the data below, and a set with the reply
    /// of its query, carrying what it now holds. Set cmd = query cmd | 0x80, with the same data.
    ///   0x01/0x81 zones: 6 × (ctrl byte, tempSet float, tempProtect float)
    ///   0x02/0x82 zone control: 6 × byte (1 on, 0 off)
    ///   0x03 begin, 0x04 stop temperature control: no data, no reply
    ///   0x05/0x85 temperature program: initHoldTime float, n, n × (rate, endTemp, holdTime floats)
    ///   0x06/0x86 external events: n, n × (time0, time1, time2, time3 floats)
    ///   0x07/0x87 detectors: n, n × (tag, polar, range, deduct, freq bytes)
    ///   0x08/0x88 EPC names: n, n × (cn string, en string)
    ///   0x09/0x89 EPC control: n, n × byte (1 on, 0 off)
    ///   0x0A EPC modes (query only): n, n × mode byte
    ///   0x0B/0x8B one EPC's parameters: the query carries epcMode only; reply and set: epcMode,
    ///             gas, mode bytes, value float, initMin float, n, n × (rate, value, holdTime floats)
    ///   0x0C/0x8C file number: byte
    ///   0x0D hardware versions (query only): n, n × (type byte, version string)
    ///   0x0E/0x8E injection time: float
    ///   0x0F/0x8F network: 6 × 4 address bytes (local, mask, gateway, UDP host, UDP target,
    ///             UDP server)
    ///   0x10 current information, sent by the device once a second unasked: 6 × zone temperature
    ///             float, n, n × (tag byte, freq byte, m, m × volt float)
    /// </summary>
    public class ProtocolGC08 : Resolve
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public byte[] QueryTempParam() { return Frame(0x01, null); }
        public byte[] QueryTempEnable() { return Frame(0x02, null); }
        public byte[] SetTempParam(List<TempParam> list)
        {
            return Frame(0x81, bw => { foreach (TempParam t in list) { bw.Write(t.ctrl); bw.Write(t.tempSet); bw.Write(t.tempProtect); } });
        }
        public byte[] SetTempEnable(List<bool> list) { return Frame(0x82, bw => { foreach (bool b in list) bw.Write(b); }); }
        public byte[] BeginTemp() { return Frame(0x03, null); }
        public byte[] StopTemp() { return Frame(0x04, null); }
        public byte[] QueryTempProg() { return Frame(0x05, null); }
        public byte[] SetTempProg(TempProgInfo info)
        {
            return Frame(0x85, bw =>
            {
                bw.Write(info.initHoldTime);
                bw.Write((byte)info.tempProgs.Count);
                foreach (TempProg p in info.tempProgs) { bw.Write(p.rate); bw.Write(p.endTemp); bw.Write(p.holdTime); }
            });
        }
        public byte[] QueryExtEvent() { return Frame(0x06, null); }
        public byte[] SetExtEvent(List<ExtEvent> list)
        {
            return Frame(0x86, bw =>
            {
                bw.Write((byte)list.Count);
                foreach (ExtEvent e in list) { bw.Write(e.time0); bw.Write(e.time1); bw.Write(e.time2); bw.Write(e.time3); }
            });
        }
        public byte[] QueryDtcrParam() { return Frame(0x07, null); }
        public byte[] SetDtcrParam(List<GCDtcrInfo> list)
        {
            return Frame(0x87, bw =>
            {
                bw.Write((byte)list.Count);
                foreach (GCDtcrInfo d in list) bw.Write(new byte[] { d.tag, d.polar, d.range, d.deduct, d.freq });
            });
        }
        public byte[] QueryEpcNames() { return Frame(0x08, null); }
        public byte[] QueryEpcCtrls() { return Frame(0x09, null); }
        public byte[] QueryEpcModes() { return Frame(0x0A, null); }
        public byte[] SetEpcNames(List<CEName> list)
        {
            return Frame(0x88, bw => { bw.Write((byte)list.Count); foreach (CEName n in list) { bw.Write(n.cn); bw.Write(n.en); } });
        }
        public byte[] StartEpcCtrl(List<bool> list)
        {
            return Frame(0x89, bw => { bw.Write((byte)list.Count); foreach (bool b in list) bw.Write(b); });
        }
        public byte[] QueryEpcParam(byte epcMode) { return Frame(0x0B, bw => bw.Write(epcMode)); }
        public byte[] SetEpcParam(EpcParam epc)
        {
            return Frame(0x8B, bw =>
            {
                bw.Write(new byte[] { epc.epcMode, epc.gas, epc.mode });
                bw.Write(epc.value);
                bw.Write(epc.initMin);
                bw.Write((byte)epc.progs.Count);
                foreach (EpcProg p in epc.progs) { bw.Write(p.rate); bw.Write(p.value); bw.Write(p.holdTime); }
            });
        }
        public byte[] QueryFile() { return Frame(0x0C, null); }
        public byte[] QueryHardVersion() { return Frame(0x0D, null); }
        public byte[] QueryInjTime() { return Frame(0x0E, null); }
        public byte[] SetFile(byte fileNo) { return Frame(0x8C, bw => bw.Write(fileNo)); }
        public byte[] SetInjTime(float injTime) { return Frame(0x8E, bw => bw.Write(injTime)); }
        public byte[] QueryNetParam() { return Frame(0x0F, null); }
        /// <summary>Each entry is a dotted address, e.g. "10.0.0.2".</summary>
        public byte[] SetNetParam(List<string> list)
        {
            return Frame(0x8F, bw => { foreach (string s in list) foreach (string b in s.Split('.')) bw.Write(byte.Parse(b)); });
        }

        private byte[] Frame(byte cmd, Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((byte)0xA5);
            bw.Write(cmd);
            bw.Write((ushort)0);
            if (write != null) write(bw);
            bw.Write((byte)0);
            byte[] frame = ms.ToArray();
            frame[2] = (byte)(frame.Length - 5);
            frame[3] = (byte)((frame.Length - 5) >> 8);
            frame[frame.Length - 1] = Sum(frame);
            return frame;
        }

        private static byte Sum(byte[] frame)
        {
            byte sum = 0;
            for (int i = 1; i < frame.Length - 1; i++) sum += frame[i];
            return sum;
        }

        /// <summary>
        /// Decodes one reply or current-information frame and hands it to GC08's Parse… method.
        /// A frame with a wrong head or sum, or an unknown cmd, is only reported.
        /// </summary>
        public override string Parse(CtrlP ctrl, byte[] frame)
        {
            GC08 gc = ctrl as GC08;
            try
            {
                if (frame.Length < 5 || frame[0] != 0xA5 || frame[frame.Length - 1] != Sum(frame)) return "帧错误";
                BinaryReader br = new BinaryReader(new MemoryStream(frame, 4, frame.Length - 5));
                switch (frame[1])
                {
                    case 0x01:
                        List<TempParam> tList = new List<TempParam>();
                        for (int i = 0; i < 6; i++) tList.Add(new TempParam(br.ReadByte(), br.ReadSingle(), br.ReadSingle()));
                        gc.ParseTempParam(tList);
                        return "温度参数";
                    case 0x02:
                        List<bool> bList = new List<bool>();
                        for (int i = 0; i < 6; i++) bList.Add(br.ReadBoolean());
                        gc.ParseTempEnable(bList);
                        return "控温使能";
                    case 0x05:
                        TempProgInfo info = new TempProgInfo();
                        info.initHoldTime = br.ReadSingle();
                        List<TempProg> pList = new List<TempProg>();
                        for (int i = br.ReadByte(); i > 0; i--) pList.Add(new TempProg(br.ReadSingle(), br.ReadSingle(), br.ReadSingle()));
                        info.tempProgs = pList;
                        gc.ParseTempProg(info);
                        return "程序升温";
                    case 0x06:
                        List<ExtEvent> eList = new List<ExtEvent>();
                        for (int i = br.ReadByte(); i > 0; i--) eList.Add(new ExtEvent(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle()));
                        gc.ParseExtEvent(eList);
                        return "外部事件";
                    case 0x07:
                        List<GCDtcrInfo> dList = new List<GCDtcrInfo>();
                        for (int i = br.ReadByte(); i > 0; i--) dList.Add(new GCDtcrInfo(br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte()));
                        gc.ParseDtcrParam(dList);
                        return "检测器参数";
                    case 0x08:
                        List<CEName> nList = new List<CEName>();
                        for (int i = br.ReadByte(); i > 0; i--) nList.Add(new CEName(br.ReadString(), br.ReadString()));
                        gc.ParseEpcNames(nList);
                        return "EPC名称";
                    case 0x09:
                        List<bool> cList = new List<bool>();
                        for (int i = br.ReadByte(); i > 0; i--) cList.Add(br.ReadBoolean());
                        gc.ParseEpcCtrl(cList);
                        return "EPC控制状态";
                    case 0x0A:
                        gc.ParseEpcModes(new List<byte>(br.ReadBytes(br.ReadByte())));
                        return "气路配置";
                    case 0x0B:
                        EpcParam epc = new EpcParam();
                        epc.epcMode = br.ReadByte();
                        epc.gas = br.ReadByte();
                        epc.mode = br.ReadByte();
                        epc.value = br.ReadSingle();
                        epc.initMin = br.ReadSingle();
                        epc.progs = new List<EpcProg>();
                        for (int i = br.ReadByte(); i > 0; i--) epc.progs.Add(new EpcProg { rate = br.ReadSingle(), value = br.ReadSingle(), holdTime = br.ReadSingle() });
                        gc.ParseEpcParam(epc);
                        return "EPC参数" + epc.epcMode;
                    case 0x0C:
                        gc.ParseFile(br.ReadByte());
                        return "执行文件号";
                    case 0x0D:
                        List<HardVersion> vList = new List<HardVersion>();
                        for (int i = br.ReadByte(); i > 0; i--) vList.Add(new HardVersion(br.ReadByte(), br.ReadString()));
                        gc.ParseHardVersion(vList);
                        return "硬件版本号";
                    case 0x0E:
                        gc.ParseInjTime(br.ReadSingle());
                        return "自动进样时间";
                    case 0x0F:
                        List<string> netList = new List<string>();
                        for (int i = 0; i < 6; i++) netList.Add(string.Join(".", br.ReadBytes(4)));
                        gc.ParseNetParam(netList);
                        return "网络参数";
                    case 0x10:
                        TempADInfo ad = new TempADInfo();
                        ad.ctrlTemps = new List<float>();
                        for (int i = 0; i < 6; i++) ad.ctrlTemps.Add(br.ReadSingle());
                        ad.gcDtcrInfoList = new List<GCDtcrInfo>();
                        for (int i = br.ReadByte(); i > 0; i--)
                        {
                            GCDtcrInfo d = new GCDtcrInfo();
                            d.tag = br.ReadByte();
                            d.freq = br.ReadByte();
                            d.volts = new List<float>();
                            for (int s = br.ReadByte(); s > 0; s--) d.volts.Add(br.ReadSingle());
                            ad.gcDtcrInfoList.Add(d);
                        }
                        gc.ParseGetCurrInfo(ad);
                        return "当前信息";
                }
                return "未知命令" + frame[1].ToString("X2");
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
            return "";
        }
    }
}
