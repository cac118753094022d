/*
 * Defines settings records derived from CtrlData that reset themselves in DefaultData, copy from
 * an object of the same type in LoadFrom, and write or read themselves through a
 * BinaryWriter/BinaryReader in Save and Load; ProgramStatus is a plain holder at the end.
 * AutoSmplData is the composite record: it owns one SyringEvent, one SystemEvent, a list of
 * AnalyEvent methods and an array of SampleEvent rows, and each row points at one of those
 * AnalyEvent objects. The stream has no field tags, so each Load must read exactly what its Save
 * writes, in the same order. A sample row stores only its method's number, and AutoSmplData.Load
 * turns that number back into a shared object once the method list has been read. ThermData and
 * ChnlData also render their settings line by line through Prt.StrLine. The reset, copy and stream
 * methods of AutoSmplData, ThermData, ChnlData and TriggerData log an exception's message and
 * stack trace, then rethrow it.
 */
using System;
using System.Collections.Generic;
using HardCtrl;
using System.IO;
using System.Drawing;
using System.Reflection;
using log4net;

namespace DalroLor
{
    /// <summary>
    /// The composite sampler configuration: event objects first, then nine boolean display flags.
    /// Save and Load both start with the base data.
    /// </summary>
    public class AutoSmplData : CtrlData
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stored as a 32-bit int directly after the base data; DefaultData sets it to 1.
        /// </summary>
        public int sysCtrlMode;

        public SyringEvent syringEvent;
        public SystemEvent systemEvent;
        /// <summary>
        /// The analysis methods. Each SampleEvent.analy points into this list, so if an entry is
        /// replaced without updating the rows, those rows keep the old object.
        /// </summary>
        public List<AnalyEvent> analyEvents;
        /// <summary>
        /// The sample rows. Save writes each row's analy.no, so every row needs a non-null analy
        /// before saving.
        /// </summary>
        public SampleEvent[] samplerEvents;
        public bool shSyringSpec;
        public bool shProgramStatus;
        public bool shVial;
        public bool shInjections;
        public bool shWashCycle;
        public bool shAnalysisT;
        public bool shWaitT;
        public bool shInjectionVolume;
        public bool shVialError;
        /// <summary>
        /// Save does not write this field and Load does not read it, so it is not kept across a
        /// save and reload.
        /// </summary>
        public string fileStr;

        public override void DefaultData()
        {
            try
            {
                // The base reset runs first, so the values assigned below replace anything the
                // base sets.
                base.DefaultData();
                insWinWidth = 200;
                sysCtrlMode = 1;
                syringEvent = new SyringEvent();
                syringEvent.DefaultData();

                systemEvent = new SystemEvent();
                systemEvent.DefaultData();

                analyEvents = new List<AnalyEvent>();
                AnalyEvent analyEvent = new AnalyEvent();
                // The number is set before DefaultData because AnalyEvent.DefaultData builds the
                // method name from it, which gives "方法1" here.
                analyEvent.no = 1;
                analyEvent.DefaultData();
                analyEvents.Add(analyEvent);

                samplerEvents = new SampleEvent[1];
                samplerEvents[0] = new SampleEvent();
                samplerEvents[0].no = 1;
                samplerEvents[0].status = 1;
                samplerEvents[0].use = true;
                samplerEvents[0].name = "name";
                // SampleEvent.DefaultData leaves no, status, use and name alone, so the values set
                // above survive; it sets type 0, count 1, the file format and an empty icFile.
                samplerEvents[0].DefaultData();
                // The row and the list share one AnalyEvent object, not a copy, which is the same
                // link that Load rebuilds.
                samplerEvents[0].analy = analyEvents[0];

                shSyringSpec = false;
                shProgramStatus = true;
                shVial = true;
                shInjections = true;
                shWashCycle = true;
                shAnalysisT = true;
                shWaitT = false;
                shInjectionVolume = true;
                shVialError = true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                // Logging first and then rethrowing means callers still see the failure.
                throw ex;
            }
        }

        public override void Save(BinaryWriter bw)
        {
            try
            {
                // The write order here is the file layout. Load reads the same items in the same
                // sequence, so any field added here must be read at the matching point there.
                base.Save(bw);
                bw.Write(sysCtrlMode);
                syringEvent.Save(bw);
                systemEvent.Save(bw);
                //AnalyEvents
                bw.Write(analyEvents.Count);
                // The count prefix tells Load how many method records follow. For example, two
                // methods are written as the int 2 followed by two AnalyEvent blocks.
                for (int i = 0; i < analyEvents.Count; i++)
                {
                    analyEvents[i].Save(bw);
                }
                //SmplEvents
                bw.Write(samplerEvents.Length);
                // Rows are written after all the methods, so Load can match each row's method
                // number against a list that is already complete.
                for (int i = 0; i < samplerEvents.Length; i++) samplerEvents[i].Save(bw);

                // BinaryWriter stores each bool as one byte, so these nine flags take nine bytes
                // in this fixed order.
                bw.Write(shSyringSpec);
                bw.Write(shProgramStatus);
                bw.Write(shVial);
                bw.Write(shInjections);
                bw.Write(shWashCycle);
                bw.Write(shAnalysisT);
                bw.Write(shWaitT);
                bw.Write(shInjectionVolume);
                bw.Write(shVialError);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override void Load(BinaryReader br)
        {
            try
            {
                base.Load(br);
                sysCtrlMode = br.ReadInt32();
                // syringEvent and systemEvent are only reloaded here, never created, so they must
                // already exist (for instance after DefaultData) or this call throws a
                // NullReferenceException.
                syringEvent.Load(br);
                systemEvent.Load(br);
                //系统试料方法
                int count = br.ReadInt32();
                // A new list replaces the old one, so any AnalyEvent objects held from before this
                // Load are no longer part of this data.
                analyEvents = new List<AnalyEvent>();
                for (int i = 0; i < count; i++)
                {
                    AnalyEvent analy = new AnalyEvent();
                    analy.Load(br);
                    analyEvents.Add(analy);
                }
                //系统取样方法
                int m = br.ReadInt32();
                // The array is sized from the stream; a count of 0 gives an empty array.
                samplerEvents = new SampleEvent[m];
                for (int i = 0; i < m; i++)
                {
                    samplerEvents[i] = new SampleEvent();
                    samplerEvents[i].Load(br);

                    // SampleEvent.Load leaves analy as a placeholder that holds only no. This
                    // search swaps in the first loaded method with the same no. For example, a row
                    // that refers to method 2, with methods numbered 1 and 2, gets analyEvents[1].
                    // If nothing matches, the placeholder with its default fields stays.
                    for (int j = 0; j < analyEvents.Count; j++)
                    {
                        if (samplerEvents[i].analy.no == analyEvents[j].no)
                        {
                            samplerEvents[i].analy = analyEvents[j];
                            break;
                        }
                    }
                }
                // The flags are read back in exactly the order Save wrote them.
                shSyringSpec = br.ReadBoolean();
                shProgramStatus = br.ReadBoolean();
                shVial = br.ReadBoolean();
                shInjections = br.ReadBoolean();
                shWashCycle = br.ReadBoolean();
                shAnalysisT = br.ReadBoolean();
                shWaitT = br.ReadBoolean();
                shInjectionVolume = br.ReadBoolean();
                shVialError = br.ReadBoolean();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }
    }

    /// <summary>
    /// Holds a setpoint temperature and two display flags, stored after the base data.
    /// </summary>
    public class ThermData : CtrlData
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Print takes its label texts from this shared DalroLorStrs instance.
        /// </summary>
        private static DalroLorStrs strs = new DalroLorStrs();

        public float temp;
        public bool shClmInfo;
        public bool shCurTemp;

        public override void DefaultData()
        {
            try
            {
                base.DefaultData();
                insWinWidth = 100;
                // The default setpoint is 40.
                temp = 40;

                shClmInfo = false;
                shCurTemp = true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override bool LoadFrom(object obj)
        {
            try
            {
                // If the base rejects obj, this returns false without copying anything. Otherwise
                // obj must be a ThermData: for any other type, data would be null and the next
                // line would throw.
                if (!base.LoadFrom(obj)) return false;
                ThermData data = obj as ThermData;
                temp = data.temp;
                shClmInfo = data.shClmInfo;
                shCurTemp = data.shCurTemp;
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override void Save(BinaryWriter bw)
        {
            try
            {
                // The base data goes first, then temp as a 4-byte float and the two flags; Load
                // reads them in the same order.
                base.Save(bw);
                bw.Write(temp);
                bw.Write(shClmInfo);
                bw.Write(shCurTemp);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override void Load(BinaryReader br)
        {
            try
            {
                base.Load(br);
                temp = br.ReadSingle();
                shClmInfo = br.ReadBoolean();
                shCurTemp = br.ReadBoolean();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override bool Print(Graphics g, bool vMode, int HEIGHT, Font ftItem, Font ftValue, Color clrItem, Color clrValue, ref float CurY)
        {
            for (; I < 2; I++)
                switch (I)
                {
                    case 0: if (!Prt.StrLine(g, vMode, HEIGHT, "<" + strs.Thermostat + ">", "", ftItem, ftValue, clrItem, clrValue, 3, ref CurY)) return false; break;
                    case 1: if (!Prt.StrLine(g, vMode, HEIGHT, strs.SetTemp + ":", temp.ToString(), ftItem, ftValue, clrItem, clrValue, 0, ref CurY)) return false; break;
                }
            return true;
        }
    }

    /// <summary>
    /// Holds channel settings: range and frequency indexes, the external control mode, a list of
    /// processing file entries and filter sets.
    /// </summary>
    public class ChnlData : CtrlData
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static DalroLorStrs strs = new DalroLorStrs();

        public bool shChnlName;
        public bool shChnlSignal;
        public List<string> cpFiles;
        public int dtRangeIndex;
        public int dtFreqIndex;
        public bool extUse;
        public int extStyle;
        public bool shCtrlRS;
        /// <summary>
        /// color and str are neither saved, loaded nor copied by LoadFrom.
        /// </summary>
        public System.Drawing.Color color = Color.Blue;
        public string str = "?";
        /// <summary>
        /// hdSets starts as an empty array, so Save and Print work before any Load.
        /// </summary>
        public HdSets[] hdSets = new HdSets[0];

        public override void DefaultData()
        {
            try
            {
                // This DefaultData does not call the base reset, so base fields keep their current
                // values, and hdSets is left unchanged.
                dtRangeIndex = 0;
                dtFreqIndex = 1;
                extUse = true;
                // With style 2, Print shows StartStop as the external control text.
                extStyle = 2;

                insWinWidth = 180;
                shChnlName = shChnlSignal = true;
                cpFiles = new List<string>();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override bool LoadFrom(object obj)
        {
            try
            {
                if (!base.LoadFrom(obj)) return false;
                ChnlData chnlData = obj as ChnlData;
                dtRangeIndex = chnlData.dtRangeIndex;
                dtFreqIndex = chnlData.dtFreqIndex;
                extUse = chnlData.extUse;
                extStyle = chnlData.extStyle;

                shChnlName = chnlData.shChnlName;
                shChnlSignal = chnlData.shChnlSignal;
                // The list is copied by reference, so after this call both objects share the same
                // cpFiles list.
                cpFiles = chnlData.cpFiles;
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override void Save(BinaryWriter bw)
        {
            try
            {
                // Only this class's fields are written, without base.Save. Load also skips
                // base.Load, so the two stay aligned.
                bw.Write(dtRangeIndex);
                bw.Write(dtFreqIndex);
                bw.Write(extUse);
                bw.Write(extStyle);
                bw.Write(shChnlName);
                bw.Write(shChnlSignal);
                // Each file entry is written as a length-prefixed string after the count.
                bw.Write(cpFiles.Count);
                for (int i = 0; i < cpFiles.Count; i++)
                {
                    bw.Write(cpFiles[i]);
                }
                bw.Write(hdSets.Length);
                for (int i = 0; i < hdSets.Length; i++) hdSets[i].Save(bw);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override void Load(BinaryReader br)
        {
            try
            {
                dtRangeIndex = br.ReadInt32();
                dtFreqIndex = br.ReadInt32();
                extUse = br.ReadBoolean();
                extStyle = br.ReadInt32();

                shChnlName = br.ReadBoolean();
                shChnlSignal = br.ReadBoolean();
                int n = br.ReadInt32();
                cpFiles = new List<string>();
                for (int i = 0; i < n; i++)
                {
                    cpFiles.Add(br.ReadString());
                }
                // Array.Resize keeps the existing elements, so only new slots get a new HdSets.
                // For example, if the array holds 2 sets and the stream says 3, the first two are
                // reused and overwritten, and the third is created.
                Array.Resize(ref hdSets, br.ReadInt32());
                for (int i = 0; i < hdSets.Length; i++)
                {
                    if (hdSets[i] == null) hdSets[i] = new HdSets();
                    hdSets[i].Load(br);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override bool Print(Graphics g, bool vMode, int HEIGHT, Font ftItem, Font ftValue, Color clrItem, Color clrValue, ref float CurY)
        {
            for (; I < 4; I++)
                switch (I)
                {
                    case 0: if (!Prt.StrLine(g, vMode, HEIGHT, "<" + strs.Channel + ">", "", ftItem, ftValue, clrItem, clrValue, 3, ref CurY)) return false; break;
                    // If extUse is false, "×" is shown. Otherwise extStyle 0 maps to StartOnly, 1
                    // to StartStart, and any other value to StartStop.
                    case 1: if (!Prt.StrLine(g, vMode, HEIGHT, strs.ExternCtrl + ":", extUse ? (extStyle == 0 ? strs.StartOnly : extStyle == 1 ? strs.StartStart : strs.StartStop) : "×", ftItem, ftValue, clrItem, clrValue, 0, ref CurY)) return false; break;
                    case 2:
                        {
                            string s = "";
                            // Each filter set's ToString text is joined with no separator between
                            // them.
                            for (int i = 0; i < hdSets.Length; i++) s += hdSets[i].ToString();
                            if (!Prt.StrLine(g, vMode, HEIGHT, strs.Filter + ":", s, ftItem, ftValue, clrItem, clrValue, 0, ref CurY)) return false;
                            break;
                        }
                    case 3:
                        {
                            string s = "";
                            for (int i = 0; i < cpFiles.Count; i++)
                            {
                                // The first character of an entry must be a digit and is taken as
                                // a zero-based channel index; the path starts at index 2. For
                                // example, an entry starting with "1" whose path ends in proc.cp
                                // prints as "{<Channel>2:proc}". A non-digit first character makes
                                // int.Parse throw.
                                int index = int.Parse(cpFiles[i].Substring(0, 1)) + 1;
                                string name = Path.GetFileNameWithoutExtension(cpFiles[i].Substring(2));
                                // A blank file name is shown as strs.None.
                                if (name.Trim().Equals(string.Empty)) name = strs.None;
                                s += "{" + strs.Channel + index + ":" + name + "}";
                            }
                            if (!Prt.StrLine(g, vMode, HEIGHT, strs.ChromProcFile + ":", s, ftItem, ftValue, clrItem, clrValue, 0, ref CurY)) return false;
                            break;
                        }
                }
            return true;
        }
    }

    /// <summary>
    /// Holds a single delay value. TriggerPage10Tv2_11 multiplies it by 60000 to get a timer
    /// interval in milliseconds.
    /// </summary>
    public class TriggerData : CtrlData
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public float time;

        public TriggerData()
        {
        }

        public override void DefaultData()
        {
            try
            {
                base.DefaultData();
                // The default of 0.1 becomes an interval of 6000 ms on the trigger page.
                time = 0.1f;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override bool LoadFrom(object obj)
        {
            try
            {
                if (!base.LoadFrom(obj)) return false;
                TriggerData data = obj as TriggerData;
                time = data.time;
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override void Save(BinaryWriter bw)
        {
            try
            {
                // Only time is written, with no base data; Load reads exactly this one float.
                bw.Write(time);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        public override void Load(BinaryReader br)
        {
            try
            {
                time = br.ReadSingle();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }
    }

    public class SyringEvent : CtrlData
    {
        /// <summary>
        /// Stored as a single int; the default is 500.
        /// </summary>
        public int specification;

        public override void DefaultData()
        {
            specification = 500;
        }

        public override void Save(BinaryWriter bw)
        {
            bw.Write(specification);
        }

        public override void Load(BinaryReader br)
        {
            specification = br.ReadInt32();
        }
    }
    /// <summary>
    /// Holds sampling system parameters, stored as a fixed sequence of floats, ints and one bool.
    /// </summary>
    public class SystemEvent : CtrlData
    {
        /// <summary>
        /// 试料瓶探针伸入深度，mm
        /// </summary>
        public float vialSensorDepth;
        /// <summary>
        /// 进样空气量，埃
        /// </summary>
        public float airSegment;
        /// <summary>
        /// 取样等液面稳定时间, s
        /// </summary>
        public int liquidWaitTime;
        /// <summary>
        /// 气塞、取样的流量，埃/秒
        /// </summary>
        public float transferSegment;
        /// <summary>
        /// 进样针路填充容积,μL
        /// </summary>
        public float extraVolume;
        /// <summary>
        /// 脉冲宽度,100us
        /// </summary>
        public int impulseLength;
        /// <summary>
        /// 取样环路容积，μL
        /// </summary>
        public int sampleLoopVolume;
        /// <summary>
        /// 进样针类型(0:填充,1:不锈钢,2:聚四氟)
        /// </summary>
        public int syringType;
        /// <summary>
        /// 使用试料瓶探针
        /// </summary>
        public bool useVialSensor;
        /// <summary>
        /// 预洗针试料体积，μL
        /// </summary>
        public float wpIN;
        public float wpAN;
        /// <summary>
        /// 取样体积，μL
        /// </summary>
        public float ipIN;
        public float ipAN;

        public override void DefaultData()
        {
            vialSensorDepth = 20;
            airSegment = 3;
            liquidWaitTime = 2;
            transferSegment = 5;
            extraVolume = 40;
            impulseLength = 1;
            sampleLoopVolume = 20;
            syringType = 0;
            useVialSensor = true;

            wpIN = 20;
            wpAN = 0;
            ipIN = 30;
            ipAN = 0;
        }

        public override void Save(BinaryWriter bw)
        {
            // Load reads these thirteen values back in exactly this order and with the same types.
            bw.Write(vialSensorDepth);
            bw.Write(airSegment);
            bw.Write(liquidWaitTime);
            bw.Write(transferSegment);
            bw.Write(extraVolume);
            bw.Write(impulseLength);
            bw.Write(sampleLoopVolume);
            bw.Write(syringType);
            bw.Write(useVialSensor);

            bw.Write(wpIN);
            bw.Write(wpAN);
            bw.Write(ipIN);
            bw.Write(ipAN);
        }

        public override void Load(BinaryReader br)
        {
            vialSensorDepth = br.ReadSingle();
            airSegment = br.ReadSingle();
            liquidWaitTime = br.ReadInt32();
            transferSegment = br.ReadSingle();
            extraVolume = br.ReadSingle();
            impulseLength = br.ReadInt32();
            sampleLoopVolume = br.ReadInt32();
            syringType = br.ReadInt32();
            useVialSensor = br.ReadBoolean();

            wpIN = br.ReadSingle();
            wpAN = br.ReadSingle();
            ipIN = br.ReadSingle();
            ipAN = br.ReadSingle();
        }
        /// <summary>
        /// Copies the same thirteen fields that Save writes into a new object. Base CtrlData state
        /// is not copied.
        /// </summary>
        public SystemEvent Clone()
        {
            return new SystemEvent()
            {
                vialSensorDepth = vialSensorDepth,
                airSegment = airSegment,
                liquidWaitTime = liquidWaitTime,
                transferSegment = transferSegment,
                extraVolume = extraVolume,
                impulseLength = impulseLength,
                sampleLoopVolume = sampleLoopVolume,
                syringType = syringType,
                useVialSensor = useVialSensor,

                wpIN = wpIN,
                wpAN = wpAN,
                ipIN = ipIN,
                ipAN = ipAN,
            };
        }
    }
    /// <summary>
    /// 针对试料瓶
    /// </summary>
    public class SampleEvent : CtrlData
    {
        /// <summary>
        /// no identifies the row. status is filled from the stream slot where Save writes a
        /// constant.
        /// </summary>
        public int no;
        public int status;
        /// <summary>
        /// 使用本行
        /// </summary>
        public bool use;
        /// <summary>
        /// 本行名称
        /// </summary>
        public string name;
        /// <summary>
        /// 取样方式(单次,间隔，间隔但每天，落时)
        /// </summary>
        public int type;
        /// <summary>
        /// 取样次数
        /// </summary>
        public int count;

        /// <summary>
        /// After Load this is a placeholder that holds only no, until the owning AutoSmplData links
        /// it to the matching loaded method.
        /// </summary>
        public AnalyEvent analy;

        /// <summary>
        /// 数据文件名称
        /// </summary>
        public string fileFmt;
        public string icFile;
        public bool print;

        public SampleEvent()
        {
        }

        public override void DefaultData()
        {
            type = 0;
            count = 1;
            // The default file name format string is stored and saved as it is.
            fileFmt = "%N%3n%T";
            icFile = "";
        }

        public override void Save(BinaryWriter bw)
        {
            // name, fileFmt and icFile must not be null, because BinaryWriter.Write(string) throws
            // ArgumentNullException on null.
            bw.Write(no);
            bw.Write(name);
            bw.Write(type);
            bw.Write(count);
            bw.Write(analy.no);
            // The constant 1 fills the slot that Load reads into status, so after a save and
            // reload, status is 1 whatever value it had before.
            bw.Write(1);
            bw.Write(use);

            bw.Write(fileFmt);
            bw.Write(icFile);
            bw.Write(print);
        }

        public override void Load(BinaryReader br)
        {
            no = br.ReadInt32();
            name = br.ReadString();
            type = br.ReadInt32();
            count = br.ReadInt32();
            analy = new AnalyEvent();
            analy.no = br.ReadInt32();
            status = br.ReadInt32();
            use = br.ReadBoolean();
            fileFmt = br.ReadString();
            icFile = br.ReadString();
            print = br.ReadBoolean();
        }
    }
    
    /// <summary>
    /// Holds an analysis method; sample rows refer to it by no.
    /// </summary>
    public class AnalyEvent : CtrlData
    {
        public int no;
        public string name;
        public int washAfterWP;
        public int washBeforeWP;
        public int washAfterIP;
        public int washBeforeIP;
        public float washVolume;
        public float washSpeed;
        public int washLocation;
        public float smplVolume;
        public float smplWaitTime;
        public float smplAnalyTime;
        public float smplSpeed;
        public float smplIN;
        public float smplAN;

        public override string ToString()
        {
            // With the defaults and no = 1, this gives "方法1(20ul)".
            return name +"(" + smplVolume + "ul)";
        }

        public override void DefaultData()
        {
            // The name comes from no, so no has to be set before this call.
            name = "方法" + no;
            washAfterWP = 0;
            washBeforeWP = 0;
            washAfterIP = 0;
            washBeforeIP = 0;
            washVolume = 20;
            washSpeed = 100;
            washLocation = 120;
            smplVolume = 20;
            smplWaitTime = 0;
            smplAnalyTime = 1;
            smplSpeed = 50;
            smplIN = 40;
            smplAN = 20;
        }

        public override bool LoadFrom(object obj)
        {
            // No base call is made, and the result is true whenever the copy completes. obj must
            // be an AnalyEvent, otherwise data is null and the first assignment throws.
            AnalyEvent data = obj as AnalyEvent;

            no = data.no;
            name = data.name;
            washAfterWP = data.washAfterWP;
            washBeforeWP = data.washBeforeWP;
            washAfterIP = data.washAfterIP;
            washBeforeIP = data.washBeforeIP;
            washVolume = data.washVolume;
            washSpeed = data.washSpeed;
            washLocation = data.washLocation;
            smplVolume = data.smplVolume;
            smplWaitTime = data.smplWaitTime;
            smplAnalyTime = data.smplAnalyTime;
            smplSpeed = data.smplSpeed;
            smplIN = data.smplIN;
            smplAN = data.smplAN;

            return true;
        }

        /// <summary>
        /// The fields are read in the same order and with the same types that Save writes;
        /// washLocation is the only int among the wash and sample measures.
        /// </summary>
        public override void Load(BinaryReader br)
        {
            no = br.ReadInt32();
            name = br.ReadString();
            washAfterWP = br.ReadInt32();
            washBeforeWP = br.ReadInt32();
            washAfterIP = br.ReadInt32();
            washBeforeIP = br.ReadInt32();
            washVolume = br.ReadSingle();
            washSpeed = br.ReadSingle();
            washLocation = br.ReadInt32();
            smplVolume = br.ReadSingle();
            smplWaitTime = br.ReadSingle();
            smplAnalyTime = br.ReadSingle();
            smplSpeed = br.ReadSingle();
            smplIN = br.ReadSingle();
            smplAN = br.ReadSingle();
        }

        public override void Save(BinaryWriter bw)
        {
            bw.Write(no);
            bw.Write(name);
            bw.Write(washAfterWP);
            bw.Write(washBeforeWP);
            bw.Write(washAfterIP);
            bw.Write(washBeforeIP);
            bw.Write(washVolume);
            bw.Write(washSpeed);
            bw.Write(washLocation);
            bw.Write(smplVolume);
            bw.Write(smplWaitTime);
            bw.Write(smplAnalyTime);
            bw.Write(smplSpeed);
            bw.Write(smplIN);
            bw.Write(smplAN);
        }
    }

    /// <summary>
    /// Holds runtime status values. This class has no serialization and is not part of
    /// AutoSmplData's stream.
    /// </summary>
    public class ProgramStatus
    {
        public int currentStatus;
        public string status;
        public int currentVial;
        public int washCycle;
        public float injectionVolume;
        public int vialError;
        public float analysisT;
        public float analysisTotalT;
        public float waitT;
        public float waitTotalT;
        public int currentInjection;
        public int injections;
    }
}
