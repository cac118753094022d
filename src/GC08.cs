/*
 * Drives a gas chromatograph controller's settings and turns its detector readings into channel
 * data. The settings are temperature zones, a temperature program, external events, detectors,
 * EPCs, file number, injection time and network. The Qry and Set methods build commands with the
 * resolver cast to ProtocolGC08 and hand them to SendWeb. In test mode most of them also create or
 * keep local data and pass it straight to the matching Parse method, standing in for a device
 * reply. The plain Parse methods store what they get in a field and push it to the PageGC08 page
 * through one convertData2 call, with null for the parts they do not carry. ParseGetCurrInfo maps
 * detector tags to channel indices and routes each reading through ParseMau, which can collect
 * zero calibration samples before the channel parses the value.
 */
using HardCtrl;
using GeneralCtrls;
using GeneralCtrls.HardEntity;
using GeneralCtrls.Units;
using Packets;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static GeneralCtrls.Units.PageUnit;

namespace DalroLor {
    public class GC08 : CtrlP {
        /// <summary>
        /// Command sender for every query and setting below, created once in the constructor with
        /// this instance.
        /// </summary>
        SendWeb send;

        List<float> ctrlTempList = null;
        List<bool> ctrlEnableList = null;
        List<TempParam> tempParamList = null;
        /// <summary>
        /// Local record of whether a start command was last sent; only TempStart and TempStop
        /// change it, so it does not follow device replies.
        /// </summary>
        bool tempCtrl = false;

        List<CEName> epcNameList = null;
        List<bool> epcCtrlList = null;
        List<byte> epcModeList = null;
        List<EpcParam> epcParamList = null;
        TempProgInfo tempProgInfo = null;

        List<GCDtcrInfo> gcDtcrInfoList = null;

        List<ExtEvent> extEventList = null;

        byte fileNo = 0;
        float injTime = 0;
        List<HardVersion> hardVersionList = null;

        List<string> netList = null;

        /// <summary>
        /// Indexed by the channel number that chnlTags assigns, which is also the chnlN that
        /// ParseMau receives.
        /// </summary>
        public List<Channel> channels;
        /// <summary>
        /// Position j holds the detector tag whose readings go to channels[j]; an entry of 0 is a
        /// free slot that the next unmatched tag takes over.
        /// </summary>
        List<byte> chnlTags = null;

        /// <summary>
        /// 校零数据，应当为4通道,null表示无操作
        /// </summary>
        protected int[] zeroNum;
        /// <summary>
        /// Zero calibration samples, one row per channel; ParseMau fills a row from its last
        /// counted column backwards and averages the whole row when the matching zeroNum count
        /// reaches zero.
        /// </summary>
        protected float[,] zeromAu;
        protected float?[] zero;

        public GC08(HardCtrl.Hard hard, string name, byte hwc, GeneralCtrls.Com com, Resolve resolve) : base(hard, name, hwc, com, resolve) {
            send = new SendWeb(this);
        }

        public Timer mauTestTmr;
        /// <summary>
        /// Only in test mode. Each call creates a new one second timer in place of the last.
        /// </summary>
        public void StartMauTest() {
            if (test) {
                if (mauTestTmr != null) mauTestTmr.Dispose();
                mauTestTmr = new Timer();
                mauTestTmr.Interval = 1000;
                mauTestTmr.Tick += mauTestTmr_Tick;
                mauTestTmr.Enabled = true;
            }
        }
        /// <summary>Starts acquisition afresh on every channel, or stops it.</summary>
        public override void Sample(bool start) {
            foreach (Channel c in channels) c.ChnlSample(start);
        }

        /// <summary>
        /// Returns early unless channels exist, the port is open and the instrument is in use;
        /// otherwise it only writes a separator line to the log each second.
        /// </summary>
        private void mauTestTmr_Tick(object sender, EventArgs e) {
            if (channels == null || !com.IsOpen || !IsInsUsing) return;
            log.Debug("=========================");
        }

        /// <summary>
        /// Sends the parameter and enable queries. In test mode it builds six zones with the values
        /// 40 and 80, all enabled and reading 40, only on the first call, then reuses them so later
        /// sets stay visible.
        /// </summary>
        internal void TempQry() {
            send.SendCmd((resolve as ProtocolGC08).QueryTempParam(), "温度查询");
            send.SendCmd((resolve as ProtocolGC08).QueryTempEnable(), "温控使能查询");
            if (test) {
                if (tempParamList == null) {
                    tempParamList = new List<TempParam>();
                    for (int i = 0; i < 6; i++) tempParamList.Add(new TempParam((byte)i, 40f, 80f));
                }
                if (ctrlEnableList == null) {
                    ctrlEnableList = new List<bool>();
                    for (int i = 0; i < 6; i++) ctrlEnableList.Add(true);
                }
                if (ctrlTempList == null) {
                    ctrlTempList = new List<float>();
                    for (int i = 0; i < 6; i++) ctrlTempList.Add(40);
                }
                ParseTempParam(tempParamList);
                ParseTempEnable(ctrlEnableList);
                TempADInfo t = new TempADInfo();
                t.ctrlTemps = ctrlTempList;
                ParseGetCurrInfo(t);
            }
        }

        /// <summary>
        /// Needs exactly six entries, one per zone; a null list or any other count sends nothing.
        /// The list index becomes the zone number, and the enable flags go out as a separate
        /// command. In test mode the setpoints are echoed as current temperatures, so each zone
        /// shows as already at its target.
        /// </summary>
        internal void TempSet(List<TempParamData> list) {
            if (list == null || list.Count != 6) return;
            List<TempParam> tList = new List<TempParam>();
            List<bool> bList = new List<bool>();
            for (int i = 0; i < list.Count; i++) {
                TempParam t = new TempParam();
                t.ctrl = (byte)i;
                t.tempSet = list[i].tempSet;
                t.tempProtect = list[i].tempProtect;
                tList.Add(t);
                bList.Add(list[i].tempCtrl);
            }
            send.SendCmd((resolve as ProtocolGC08).SetTempParam(tList), "设置温度");
            send.SendCmd((resolve as ProtocolGC08).SetTempEnable(bList), "设置控温使能");
            if (test) {
                tempParamList = tList;
                ctrlEnableList = bList;
                List<float> fList = new List<float>();
                for (int i = 0; i < list.Count; i++) {
                    fList.Add(list[i].tempSet);
                }
                ctrlTempList = fList;
                ParseTempParam(tempParamList);
                ParseTempEnable(ctrlEnableList);
                TempADInfo t = new TempADInfo();
                t.ctrlTemps = ctrlTempList;
                ParseGetCurrInfo(t);
            }
        }

        /// <summary>
        /// Sends the start command only when the flag says control is off, then sets the flag
        /// whatever the reply, so a second call does nothing.
        /// </summary>
        internal void TempStart() {
            if (tempCtrl) return;
            send.SendCmd((resolve as ProtocolGC08).BeginTemp(), "开始控温");
            tempCtrl = true;
        }

        internal void TempStop() {
            if (!tempCtrl) return;
            send.SendCmd((resolve as ProtocolGC08).StopTemp(), "停止控温");
            tempCtrl = false;
        }


        /// <summary>
        /// Passes null for the enable flags and current temperatures, which this message does not
        /// carry.
        /// </summary>
        internal void ParseTempParam(List<TempParam> list) {
            tempParamList = list;
            (CtrlPage as PageGC08).convertData2TempPage(list, null, null);
        }

        internal void ParseTempEnable(List<bool> list) {
            ctrlEnableList = list;
            (CtrlPage as PageGC08).convertData2TempPage(null, list, null);
        }

        /// <summary>
        /// In test mode the first call creates a program with an initial hold of 40 and no ramp
        /// steps.
        /// </summary>
        internal void ProgQry() {
            send.SendCmd((resolve as ProtocolGC08).QueryTempProg(), "程序升温查询");
            if (test) {
                if (tempProgInfo == null) {
                    tempProgInfo = new TempProgInfo();
                    tempProgInfo.initHoldTime = 40f;
                    tempProgInfo.tempProgs = new List<TempProg>();
                }
                ParseTempProg(tempProgInfo);
            }
        }

        /// <summary>
        /// In test mode the given object itself is kept and shown, so later changes to it by the
        /// caller show up in this field.
        /// </summary>
        internal void ProgSet(TempProgInfo tempProgInfo) {
            send.SendCmd((resolve as ProtocolGC08).SetTempProg(tempProgInfo), "程序升温设置");
            if (test) {
                this.tempProgInfo = tempProgInfo;
                ParseTempProg(this.tempProgInfo);
            }
        }

        internal void ParseTempProg(TempProgInfo tempProgInfo) {
            this.tempProgInfo = tempProgInfo;
            (CtrlPage as PageGC08).convertData2ProgPage(tempProgInfo);
        }

        /// <summary>
        /// In test mode six identical events are made once and reused.
        /// </summary>
        internal void EventQry() {
            send.SendCmd((resolve as ProtocolGC08).QueryExtEvent(), "外部事件查询");
            if (test) {
                if (extEventList == null) {
                    extEventList = new List<ExtEvent>();
                    for (int i = 0; i < 6; i++) extEventList.Add(new ExtEvent(10, 20, 30, 40));
                }
                ParseExtEvent(extEventList);
            }
        }

        /// <summary>
        /// A null or empty list sends nothing and changes no state.
        /// </summary>
        internal void EventSet(List<ExtEvent> list) {
            if (list == null || list.Count == 0) return;
            send.SendCmd((resolve as ProtocolGC08).SetExtEvent(list), "外部事件设置");
            if (test) {
                extEventList = list;
                ParseExtEvent(extEventList);
            }
        }

        internal void ParseExtEvent(List<ExtEvent> list) {
            extEventList = list;
            (CtrlPage as PageGC08).convertData2EventPage(list);
        }

        /// <summary>
        /// Test data has ten detectors in pairs: for i from 0 to 4 the tags are 40 + 10i and the
        /// next number, giving 40, 41, 50, 51 up to 80, 81.
        /// </summary>
        internal void DtcrQry() {
            send.SendCmd((resolve as ProtocolGC08).QueryDtcrParam(), "检测器查询");
            if (test) {
                if (gcDtcrInfoList == null) {
                    gcDtcrInfoList = new List<GCDtcrInfo>();
                    for (int i = 0; i < 5; i++) {
                        gcDtcrInfoList.Add(new GCDtcrInfo((byte)(40 + i * 10), 0, 0, 0, 20));
                        gcDtcrInfoList.Add(new GCDtcrInfo((byte)(40 + i * 10 + 1), 0, 0, 0, 20));
                    }
                }
                ParseDtcrParam(gcDtcrInfoList);
            }
        }

        /// <summary>
        /// A null or empty list sends nothing; in test mode the given list replaces the stored one.
        /// </summary>
        internal void DtcrSet(List<GCDtcrInfo> list) {
            if (list == null || list.Count == 0) return;
            send.SendCmd((resolve as ProtocolGC08).SetDtcrParam(list), "检测器设置");
            if (test) {
                gcDtcrInfoList = list;
                ParseDtcrParam(gcDtcrInfoList);
            }
        }

        internal void ParseDtcrParam(List<GCDtcrInfo> list) {
            gcDtcrInfoList = list;
            (CtrlPage as PageGC08).convertData2DtcrPage(list);
        }

        /// <summary>
        /// Sends the name, control and mode queries. In test mode it makes eight EPCs with modes 30
        /// to 37 and then one EpcParam per mode in the same order, each with value 30 and no
        /// program steps. EpcQry depends on that shared order. The parameters are only stored here,
        /// not shown.
        /// </summary>
        internal void EpcsQry() {
            send.SendCmd((resolve as ProtocolGC08).QueryEpcNames(), "查询EPC名称");
            send.SendCmd((resolve as ProtocolGC08).QueryEpcCtrls(), "查询EPC控制状态");
            send.SendCmd((resolve as ProtocolGC08).QueryEpcModes(), "查询气路配置");
            if (test) {
                if (epcNameList == null) {
                    epcNameList = new List<CEName>();
                    for (int i = 0; i < 8; i++) epcNameList.Add(new CEName("中文" + i, "English" + i));
                }
                if (epcCtrlList == null) {
                    epcCtrlList = new List<bool>();
                    for (int i = 0; i < 8; i++) epcCtrlList.Add(true);
                }
                if (epcModeList == null) {
                    epcModeList = new List<byte>();
                    for (int i = 0; i < 8; i++) epcModeList.Add((byte)(30 + i));
                }
                ParseEpcNames(epcNameList);
                ParseEpcCtrl(epcCtrlList);
                ParseEpcModes(epcModeList);
                if (epcParamList == null) {
                    epcParamList = new List<EpcParam>();
                    for (int i = 0; i < epcModeList.Count; i++) {
                        EpcParam e = new EpcParam();
                        e.epcMode = epcModeList[i];
                        e.gas = 0;
                        e.initMin = 0.0f;
                        e.mode = 0;
                        e.value = 30;
                        e.progs = new List<EpcProg>();
                        epcParamList.Add(e);
                    }
                }
            }
        }
        /// <summary>
        /// Only the Chinese and English names and the control flag of each entry are sent, in list
        /// order, as two commands; a null or empty list sends nothing.
        /// </summary>
        internal void EpcsSet(List<EpcData> list) {
            if (list == null || list.Count == 0) return;
            List<CEName> nList = new List<CEName>();
            List<bool> ctrlList = new List<bool>();
            for (int i = 0; i < list.Count; i++) {
                nList.Add(new CEName(list[i].nameCn, list[i].nameEn));
                ctrlList.Add(list[i].ctrl);
            }
            send.SendCmd((resolve as ProtocolGC08).SetEpcNames(nList), "设置EPC名称");
            send.SendCmd((resolve as ProtocolGC08).StartEpcCtrl(ctrlList), "EPC控制");
            if (test) {
                epcNameList = nList;
                epcCtrlList = ctrlList;
                ParseEpcNames(epcNameList);
                ParseEpcCtrl(epcCtrlList);
            }
        }
        /// <summary>
        /// In test mode it finds the position of the mode in epcModeList and shows the parameter at
        /// that same position, so EpcsQry must have built both lists. For example, mode 32 sits at
        /// position 2 and selects epcParamList[2]. A mode not in the list shows nothing.
        /// </summary>
        internal void EpcQry(byte epcMode) {
            send.SendCmd((resolve as ProtocolGC08).QueryEpcParam(epcMode), "查询EPC参数" + epcMode);
            if (test) {
                for (int i = 0; i < epcModeList.Count; i++) {
                    if (epcModeList[i] == epcMode) {
                        ParseEpcParam(epcParamList[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// In test mode it replaces the stored entry with the same epcMode but does not refresh the
        /// page; a mode not stored is ignored.
        /// </summary>
        internal void EpcSet(EpcParam epc) {
            if (epc == null) return;
            send.SendCmd((resolve as ProtocolGC08).SetEpcParam(epc), "设置EPC参数" + epc.mode);
            if (test) {
                for (int i = 0; i < epcParamList.Count; i++) {
                    if (epcParamList[i].epcMode == epc.epcMode) {
                        epcParamList[i] = epc;
                        break;
                    }
                }
            }
        }

        internal void ParseEpcNames(List<CEName> list) {
            epcNameList = list;
            (CtrlPage as PageGC08).convertData2EpcsPage(list, null, null);
        }

        internal void ParseEpcCtrl(List<bool> list) {
            epcCtrlList = list;
            (CtrlPage as PageGC08).convertData2EpcsPage(null, list, null);
        }

        internal void ParseEpcModes(List<byte> list) {
            epcModeList = list;
            (CtrlPage as PageGC08).convertData2EpcsPage(null, null, list);
        }
        /// <summary>
        /// Replaces the stored entry with the same epcMode; an unknown mode is not added to the
        /// list, yet the page still shows it.
        /// </summary>
        internal void ParseEpcParam(EpcParam epcParam) {
            if (epcParamList == null) epcParamList = new List<EpcParam>();
            for (int i = 0; i < epcParamList.Count; i++) {
                if (epcParamList[i].epcMode == epcParam.epcMode) {
                    epcParamList[i] = epcParam;
                    break;
                }
            }
            (CtrlPage as PageGC08).convertData2EpcPage(epcParam);
        }

        /// <summary>
        /// In test mode it echoes the current fileNo and injTime fields, which stay 0 until
        /// ParamSet changes them, and a single version entry made once.
        /// </summary>
        internal void ParamQry() {
            send.SendCmd((resolve as ProtocolGC08).QueryFile(), "查询执行文件号");
            send.SendCmd((resolve as ProtocolGC08).QueryHardVersion(), "查询硬件版本号");
            send.SendCmd((resolve as ProtocolGC08).QueryInjTime(), "查询自动进样时间");
            if (test) {
                if (hardVersionList == null) {
                    hardVersionList = new List<HardVersion>();
                    hardVersionList.Add(new HardVersion(0, "version"));
                }
                ParseFile(fileNo);
                ParseInjTime(injTime);
                ParseHardVersion(hardVersionList);
            }
        }

        /// <summary>
        /// Sends the file number and injection time as two commands; a null argument sends nothing.
        /// </summary>
        internal void ParamSet(ParamData paramData) {
            if (paramData == null) return;
            send.SendCmd((resolve as ProtocolGC08).SetFile(paramData.fileNo), "设置执行文件号");
            send.SendCmd((resolve as ProtocolGC08).SetInjTime(paramData.injTime), "设置自动进样时间");
            if (test) {
                fileNo = paramData.fileNo;
                injTime = paramData.injTime;
                ParseFile(fileNo);
                ParseInjTime(injTime);
            }
        }

        /// <summary>
        /// NetSet compares these six entries position by position, so the order here fixes what
        /// each position means.
        /// </summary>
        internal void NetQry() {
            send.SendCmd((resolve as ProtocolGC08).QueryNetParam(), "查询网络参数");
            if (test) {
                if (netList == null) {
                    netList = new List<string>();
                    //本地ip
                    netList.Add("192.168.18.10");
                    //子网掩码
                    netList.Add("255.255.255.0");
                    //网关
                    netList.Add("192.168.18.1");
                    //UDP主机ip
                    netList.Add("192.168.18.200");
                    //UDP目标ip
                    netList.Add("192.168.18.199");
                    //UDP服务器ip
                    netList.Add("192.168.18.198");
                }
                ParseNetParam(netList);
            }
        }

        /// <summary>
        /// Needs exactly six entries and compares them with netList, so netList must already hold
        /// six entries from ParseNetParam or the test branch of NetQry. Changed entries are written
        /// into that same list object, which the page was also given.
        /// </summary>
        internal void NetSet(List<string> nets) {
            if (nets == null || nets.Count != 6) return;
            bool changed = false;
            for (int i = 0; i < nets.Count; i++) {
                if (netList[i] != nets[i]) {
                    netList[i] = nets[i];
                    changed = true;
                }
            }
            // The whole list is sent, including unchanged entries, and nothing is sent when every
            // entry matches.
            if (changed) send.SendCmd((resolve as ProtocolGC08).SetNetParam(netList), "设置网络参数");
            if (test) {
                ParseNetParam(netList);
            }
        }

        /// <summary>
        /// Each of the three parameter page Parse methods passes only its own value, with null in
        /// the other two positions.
        /// </summary>
        internal void ParseInjTime(float p) {
            injTime = p;
            (CtrlPage as PageGC08).convertData2ParamPage(null, p, null);
        }

        internal void ParseHardVersion(List<HardVersion> list) {
            hardVersionList = list;
            (CtrlPage as PageGC08).convertData2ParamPage(null, null, list);
        }

        internal void ParseFile(byte p) {
            fileNo = p;
            (CtrlPage as PageGC08).convertData2ParamPage(p, null, null);
        }

        internal void ParseNetParam(List<string> list) {
            netList = list;
            (CtrlPage as PageGC08).convertData2NetPage(list);
        }

        /// <summary>
        /// Handles one status message. The control temperatures always go to the temperature page;
        /// detector readings are handled only when the message carries a detector list.
        /// </summary>
        internal void ParseGetCurrInfo(TempADInfo tempADInfo) {
            ctrlTempList = tempADInfo.ctrlTemps;
            (CtrlPage as PageGC08).convertData2TempPage(null, null, tempADInfo.ctrlTemps);
            if (tempADInfo.gcDtcrInfoList == null) return;
            // Created on first use, so channel assignment persists across messages.
            if (chnlTags == null) chnlTags = new List<byte>();
            for (int i = 0; i < tempADInfo.gcDtcrInfoList.Count; i++) {
                // The tag list grows only while this message carries more detectors than there are
                // known tags, and only by a tag it does not hold yet.
                if (tempADInfo.gcDtcrInfoList.Count > chnlTags.Count && !chnlTags.Contains(tempADInfo.gcDtcrInfoList[i].tag)) {
                    chnlTags.Add(tempADInfo.gcDtcrInfoList[i].tag);
                }
                // Example: a first message with tags 40 and 41 appends 40 (2 > 0) and matches it
                // at j = 0, then appends 41 (2 > 1) and matches it at j = 1. A later message with
                // only tag 41 appends nothing (1 is not > 2) and still matches j = 1. So a channel
                // index is the order in which a tag first appeared.
                for (int j = 0; j < chnlTags.Count; j++) {
                    if (chnlTags[j] == tempADInfo.gcDtcrInfoList[i].tag) {
                        //已经匹配到
                    } else if (chnlTags[j] == 0) {
                        chnlTags[j] = tempADInfo.gcDtcrInfoList[i].tag;//匹配
                        log.Debug("通道" + j + " " + chnlTags[j]);
                    }
                    // On a match the frequency is set only when it differs, each voltage goes to
                    // ParseMau in order, and break keeps a tag feeding a single channel. A tag
                    // with no match and no 0 slot is skipped.
                    if (chnlTags[j] == tempADInfo.gcDtcrInfoList[i].tag) {
                        if (channels[j].freq != tempADInfo.gcDtcrInfoList[i].freq) channels[j].SetFreq(tempADInfo.gcDtcrInfoList[i].freq);
                        List<float> mAus = tempADInfo.gcDtcrInfoList[i].volts;
                        for (int s = 0; s < mAus.Count; s++) {
                            ParseMau((byte)j, mAus[s]);
                        }
                        break;
                    }
                }
            }
        }

        internal void ParseGetEpcInfo(EpcInfo epcInfo) {
            
        }

        /// <summary>
        /// Example: with zeroNum[ch] = 3 and a three column row, samples land in columns 2, 1 and
        /// 0. On the third, the row sum divided by the row width becomes the channel's zero_mAu,
        /// and later calls skip this block because the count is 0. Every reading, calibration
        /// samples included, is still parsed by the channel.
        /// </summary>
        public void ParseMau(byte chnlN, float mAu) {
            if (zeroNum != null && zeroNum[chnlN] > 0) {
                if (zeroNum[chnlN] > 0) {
                    zeromAu[chnlN, zeroNum[chnlN] - 1] = mAu;
                    zeroNum[chnlN]--;
                }
                if (zeroNum[chnlN] == 0) {
                    float ave = 0;
                    for (int i = 0; i < zeromAu.GetLength(1); i++) {
                        ave += zeromAu[chnlN, i];
                    }
                    ave /= zeromAu.GetLength(1);
                    channels[chnlN].zero_mAu = ave;
                }
            }
            channels[chnlN].Parse(mAu);
        }

        /// <summary>
        /// One logger shared by all instances, named after this class.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
