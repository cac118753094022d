/*
 * Holds a sampling unit's injection settings and writes them to and reads them from a binary
 * stream, with a subclass that adds a wash count per injection after the base record. A pump
 * driver turns flow, pressure-limit, run and wash requests into ASCII commands, which a helper
 * queues on the serial port. The helper's timer also cycles through status polls, and the driver
 * parses their replies back into pressure, flow, limits, status and head type. Two workstation
 * classes turn signal readings into channel values with zero averaging, the second decoding 4- or
 * 8-byte frames. A test helper rebuilds frames from hex text in a log file, and a panel draws a
 * column oven with its inlet and outlet pipes and temperature.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using log4net;
using System.Reflection;
using GeneralCtrls;
using HardCtrl;
using System.Collections;
using ZedGraph;
using System.Collections.Generic;
using System.Timers;
using System.Drawing;

namespace DalroLor
{
    /**
     * 功能单元数据类
     */
    public class SmplData : CtrlData
    {

        private readonly static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        //压片循环次数
        public int counter = 1;

        /// <summary>
        /// Injection settings. Save and Load write and read the count before the entries, so the
        /// array length is part of the stream format.
        /// </summary>
        public Injection[] injs = new Injection[0];

        public Color color0 = Color.Blue;
        public Color color1 = Color.Blue;

        public string str0s = "?";
        public string str1s = "?";
        public bool useCtrlAutoSample = false;
        public bool useCtrlF = false;

        /// <summary>
        /// Resets to the base values, a window width of 160 and a single new Injection, which
        /// replaces whatever index 0 held; Array.Resize keeps nothing past index 0.
        /// </summary>
        public override void DefaultData()
        {
            try
            {
                base.DefaultData();
                insWinWidth = 160;
                Array.Resize(ref injs, 1);
                injs[0] = new Injection();
            }
            catch (Exception ex)
            {
                // Errors are logged with their stack trace and thrown again, so callers still see
                // the failure; the other methods here follow the same pattern.
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Copies settings from another SmplData, but only after the base copy succeeds. The
        /// injection array is resized to the source length, existing Injection objects are reused
        /// and loaded in place, and only null slots get a new one. It returns false only when the
        /// base copy reports false.
        /// </summary>
        public override bool LoadFrom(object obj)
        {
            try
            {
                if (!base.LoadFrom(obj))
                {
                    return false;
                }
                SmplData data = obj as SmplData;
                Array.Resize(ref injs, data.injs.Length);
                for (int i = 0; i < injs.Length; i++)
                {
                    if (injs[i] == null)
                    {
                        injs[i] = new Injection();
                    }
                    injs[i].LoadFrom(data.injs[i]);
                }
                counter = data.counter;
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Writes the base record, then the injection count as an Int32, then each injection's own
        /// record, and finally counter. Load reads the same fields in the same order, and the
        /// subclass appends its data after this, so any change here must be matched in both.
        /// </summary>
        public override void Save(BinaryWriter bw)
        {
            try
            {
                base.Save(bw);
                bw.Write(injs.Length);
                for (int i = 0; i < injs.Length; i++)
                    injs[i].sl_Save(bw);
                bw.Write(counter);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Mirror of Save. After the base record it reads the count and resizes injs, which keeps
        /// existing objects and leaves new slots null. It fills null slots with a new Injection,
        /// lets each entry read its own record, then reads counter.
        /// </summary>
        public override void Load(BinaryReader br)
        {
            try
            {
                base.Load(br);
                //进样配置，压片配置
                Array.Resize(ref injs, br.ReadInt32());
                for (int i = 0; i < injs.Length; i++)
                {
                    if (injs[i] == null) injs[i] = new Injection();
                    injs[i].sl_Load(br);
                }
                counter = br.ReadInt32();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Reports success without drawing anything, so this data adds nothing to printed output.
        /// </summary>
        public override bool Print(Graphics g, bool vMode, int HEIGHT, Font ftItem, Font ftValue, Color clrItem, Color clrValue, ref float CurY)
        {
            return true;
        }

    }

    /// <summary>
    /// Sampling data whose injections are InjectionAISer, so each carries a washNum that is stored
    /// after the whole base record.
    /// </summary>
    public class AutoSmplDataAISer : SmplData
    {
        private readonly static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AutoSmplDataAISer()
        {
        }

        public override void DefaultData()
        {
            try
            {
                base.DefaultData();
                insWinWidth = 160;
                Array.Resize(ref injs, 1);
                // The base call has already put a plain Injection at index 0; this replaces it so
                // that index 0 has a washNum, which starts at 1.
                injs[0] = new InjectionAISer();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Runs the base copy first, which may leave plain Injection objects in the array. Those
        /// are swapped for InjectionAISer before loading, and washNum is copied separately after
        /// LoadFrom.
        /// </summary>
        public override bool LoadFrom(object obj)
        {
            try
            {
                if (!base.LoadFrom(obj))
                    return false;
                AutoSmplDataAISer data = obj as AutoSmplDataAISer;
                Array.Resize(ref injs, data.injs.Length);
                for (int i = 0; i < injs.Length; i++)
                {
                    if (!(injs[i] is InjectionAISer)) injs[i] = new InjectionAISer();
                    injs[i].LoadFrom(data.injs[i]);
                    (injs[i] as InjectionAISer).washNum = (data.injs[i] as InjectionAISer).washNum;
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Appends one Int32 washNum per injection after the base record, in array order. With two
        /// injections the stream ends with the count 2, two injection records, counter, then the
        /// first and second washNum.
        /// </summary>
        public override void Save(BinaryWriter bw)
        {
            try
            {
                base.Save(bw);
                for (int i = 0; i < injs.Length; i++)
                    bw.Write((injs[i] as InjectionAISer).washNum);
                return;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Reads the base record, which leaves plain Injection objects, then one washNum per entry.
        /// Each entry is rebuilt as a new InjectionAISer (washNum 1) and loaded from the injection
        /// just read. Its washNum is then set from the stream, so the stream value wins.
        /// </summary>
        public override void Load(BinaryReader br)
        {
            try
            {
                base.Load(br);
                for (int i = 0; i < injs.Length; i++)
                {
                    int washNum = br.ReadInt32();
                    log.Debug(washNum);
                    InjectionAISer iser = new InjectionAISer();
                    iser.LoadFrom(injs[i]);
                    injs[i] = iser;
                    (injs[i] as InjectionAISer).washNum = washNum;
                }
                return;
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
    /// Injection with an extra wash count. The parameterless constructor sets washNum to 1; the
    /// copying constructor leaves it at the int default of 0.
    /// </summary>
    public class InjectionAISer : Injection
    {
        public int washNum;
        public InjectionAISer()
        {
            washNum = 1;
        }

        public InjectionAISer(Injection injection)
        {
            base.LoadFrom(injection);
        }

    }

    /// <summary>
    /// Sender whose timer, enabled here, sends one entry of sendTmrCmds per tick and cycles through
    /// them. SendCmd can also be called directly to queue a one-off command.
    /// </summary>
    public class SendTJ0 : Send
    {
        public string[] sendTmrCmds;
        /// <summary>
        /// Index of the next entry in sendTmrCmds to send; it wraps to 0 after the last.
        /// </summary>
        int times = 0;
        public SendTJ0(CtrlP ctrlP)
            : base(ctrlP)
        {
            sendTmr.Enabled = true;
        }

        /// <summary>
        /// Does nothing while the instrument is unused, the list is empty or the port is closed,
        /// and times then stays where it was. Each entry has the form command,value,info; a null
        /// entry is skipped but still advances the index. With three entries, ticks send entries 0,
        /// 1, 2, 0 and so on.
        /// </summary>
        protected override void sendTmr_Tick(object sender, EventArgs e)
        {
            if (!this.sendCtrl.IsInsUsing || this.sendTmrCmds == null || this.sendTmrCmds.Length == 0)
            {
                return;
            }
            if (!this.sendCtrl.com.IsOpen)
            {
                return;
            }
            if (this.sendTmrCmds[this.times] != null)
            {
                string command = this.sendTmrCmds[this.times].Split(',')[0];
                string value = this.sendTmrCmds[this.times].Split(',')[1];
                string info = this.sendTmrCmds[this.times].Split(',')[2];
                this.SendCmd(command, value, info);
            }
            this.times++;
            if (this.times >= this.sendTmrCmds.Length)
            {
                this.times = 0;
            }
        }

        /// <summary>
        /// Builds the command bytes as the ASCII text of command followed by value, treating a null
        /// value as empty, so command FO with value 0125 queues the text FO0125. The info line is
        /// prefixed with the unit's hardware code as two hex digits and the port name. When the
        /// instrument is unused or the port is closed nothing is queued, and the caller is not
        /// told.
        /// </summary>
        public void SendCmd(string command, string value, string info)
        {
            if (!this.sendCtrl.IsInsUsing || !this.sendCtrl.com.IsOpen)
            {
                return;
            }
            if (value == null) value = "";
            byte[] data = new ASCIIEncoding().GetBytes(command + value);
            string inf = "[" + this.sendCtrl.hwc.ToString("X2") + "][" + this.sendCtrl.com.Name + "]【CMD】:" + info;
            Cmd cmd = new Cmd();
            cmd.cmd = data;
            cmd.info = inf;
            cmd.flag = command;
            cmd.cmdInfo = Encoding.ASCII.GetString(data);
            this.sendCtrl.com.sendQueue.Enqueue(cmd);
        }

    }

    public class PumpTJ0 : Pump
    {
        /// <summary>
        /// Queues this pump's commands on its port and runs the status poll loop.
        /// </summary>
        private SendTJ0 sendTJ0;
        private readonly static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created anew for each wash; while it is enabled, a parsed CS reply reports status 2
        /// instead of the device run state.
        /// </summary>
        private System.Windows.Forms.Timer washTmr;
        /// <summary>
        /// Head type from the last RH reply, 1 until one arrives. Heads 1 and 2 cap flow at 10
        /// ml/min and send hundredths in the flow command; other codes allow 40 ml/min and send
        /// tenths. Heads 1 and 3 allow 6000 psi, others 5000.
        /// </summary>
        public int pumpHead = 1;

        public PumpTJ0(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
            // Default ceiling of 6000 in unit code 2 (PSI in the reply parser), converted to unit
            // code 0, the code the stored limits and pressures use. The poll list below sends the
            // status, pressure-and-flow and head queries in turn, one per timer tick.
            this.defaultMaxPress = (float)Util.convertPressUnit(6000f, 2, 0).Value;
            this.sendTJ0 = new SendTJ0(this);
            this.sendTJ0.sendTmrCmds = new string[]
			{
				"CS,,获得当前压力、上下限、运行状态等",
				"CC,,获得当前压力、流速等",
                "RH,,获得泵头类型"
			};
        }

        /// <summary>
        /// Sends RU or ST. Stopping also disables a running wash timer so it cannot send a second
        /// stop. In test mode no reply updates status, so it is set here: 1 for running, 0 for
        /// stopped.
        /// </summary>
        public override void Run(bool start)
        {
            if (start)
            {
                this.sendTJ0.SendCmd("RU", null, "泵运行");
            }
            else
            {
                this.sendTJ0.SendCmd("ST", null, "泵停止");
                if (this.washTmr != null && this.washTmr.Enabled)
                {
                    this.washTmr.Enabled = false;
                }
            }
            if (this.test)
            {
                this.status = start ? (byte)1 : (byte)0;
            }
        }

        /// <summary>
        /// Validates both limits, converts them from unit code 0 to psi and sends only the limits
        /// that differ from the stored ones. Values are rounded to whole psi and right-aligned in
        /// four characters, so 500 psi goes as UP, a space, then 500. Stored limits change here
        /// only in test mode; otherwise they come from the next CS reply.
        /// </summary>
        public override void PressLimit(float minPress, float maxPress)
        {
            this.validatePress(minPress, maxPress);
            float minPsi = (float)Util.convertPressUnit(minPress, 0, 2).Value;
            float maxPsi = (float)Util.convertPressUnit(maxPress, 0, 2).Value;
            if (this.maxPress != maxPress)
            {
                this.sendTJ0.SendCmd("UP", Convert.ToUInt16(maxPsi).ToString().PadLeft(4), "设置最大压力值" + maxPsi + "psi");
            }
            if (this.minPress != minPress)
            {
                this.sendTJ0.SendCmd("LP", Convert.ToUInt16(minPsi).ToString().PadLeft(4), "设置最小压力值" + minPsi + "psi");
            }
            if (this.test)
            {
                this.minPress = minPress;
                this.maxPress = maxPress;
            }
        }

        /// <summary>
        /// Sends FO only when flow differs from the current rate. The value is truncated rather
        /// than rounded and zero-padded to four digits. On head 1 or 2, 1.257 ml/min becomes 125,
        /// sent as 0125 and logged as 1.25; on other heads, 12.34 becomes 123, sent as 0123.
        /// Outside test mode, flowRate is updated from the next CC reply.
        /// </summary>
        public override void Flow(float flow)
        {
            this.validateFlow(flow);
            if (flow != this.flowRate)
            {
                float truncated;
                string value;
                if (this.pumpHead == 1 || this.pumpHead == 2)
                {
                    truncated = (int)(flow * 100f) / 100f;
                    value = ((int)(flow * 100f)).ToString().PadLeft(4, '0');
                } else {
                    truncated = (int)(flow * 10f) / 10f;
                    value = ((int)(flow * 10f)).ToString().PadLeft(4, '0');
                }
                this.sendTJ0.SendCmd("FO", value, "设置流量" + truncated + "ml/min");
            }
            if (this.test)
            {
                this.flowRate = flow;
            }
        }

        /// <summary>
        /// Checks both limits in psi after converting from unit code 0; the reassigned parameters
        /// are local copies, so callers keep their values. The lower limit must lie from 0 to the
        /// upper limit minus 100, and the upper from the lower plus 100 to the head's ceiling. For
        /// example, 0 to 5500 psi passes on head 3 but fails on head 2.
        /// </summary>
        public override void validatePress(float minPress, float maxPress)
        {
            minPress = (float)Util.convertPressUnit(minPress, 0, 2).Value;
            maxPress = (float)Util.convertPressUnit(maxPress, 0, 2).Value;
            if (minPress < 0f || minPress > maxPress - 100f) throw new Exception("压力下限必须介于 0 到 压力上限-100 psi");
            int max = 5000;
            if (pumpHead == 1 || pumpHead == 3) max = 6000;
            if (maxPress < minPress + 100f || maxPress > max) throw new Exception("压力上限必须介于 压力下限+100 到 " + max + " psi");
        }

        /// <summary>
        /// Throws for a negative flow or one above 10 ml/min on heads 1 and 2, or above 40 on other
        /// heads; a flow of 0 is accepted.
        /// </summary>
        public override void validateFlow(float flow)
        {
            float max = 40f;
            if (pumpHead == 1 || pumpHead == 2) max = 10f; 
            if (flow < 0f || flow > max)
            {
                throw new Exception("流量必须为0-" + max + "ml/min");
            }
        }

        public override void Wash(float flow, float min)
        {
            // A time under 1 ms, which the Windows Forms Timer rejects, is refused before anything
            // is sent.
            this.validateWash(min);
            // The flow is set and checked before the pump is started, so a flow out of range
            // throws before RU is sent.
            this.Flow(flow);
            this.Run(true);
            // A wash that is still timed is replaced, so its timer cannot stop this one.
            if (this.washTmr != null) this.washTmr.Dispose();
            this.washTmr = new System.Windows.Forms.Timer();
            // Minutes to milliseconds: 2.5 becomes 150000 ms.
            this.washTmr.Interval = (int)(min * 60000);
            this.washTmr.Tick += new EventHandler(this.washTmr_Tick);
            this.washTmr.Enabled = true;
        }

        /// <summary>
        /// Ends a wash. Run(false) sends ST and already disables this timer, so the tick fires
        /// once.
        /// </summary>
        private void washTmr_Tick(object sender, EventArgs e)
        {
            this.Run(false);
            this.washTmr.Enabled = false;
        }

        /// <summary>
        /// Parses one reply frame. Bytes 0-1 echo the command and bytes 2-4 are checked for OK/ or
        /// Er/; an Er/ reply also queues the # command. Otherwise the bytes from index 5 up to but
        /// not including the last byte form a text payload; a 12-byte frame yields the 6 bytes at
        /// indexes 5 to 10. The payload goes to the CS, CC or RH parser. Unknown commands, and
        /// errors (which are logged), give an empty string.
        /// </summary>
        public override string resolveData(byte[] datas)
        {
            string str = "";
            try
            {
                string command = Encoding.ASCII.GetString(CommUtil.sub(datas, 0, 2));
                if (Encoding.ASCII.GetString(CommUtil.sub(datas, 2, 3)).Equals("OK/"))
                {
                    return "OK/";
                }
                if (Encoding.ASCII.GetString(CommUtil.sub(datas, 2, 3)).Equals("Er/"))
                {
                    this.sendTJ0.SendCmd("#", null, "接收到Er/,发送#清除");
                    return "Er/";
                }
                string payload = Encoding.ASCII.GetString(CommUtil.sub(datas, 5, datas.Length - 6));
                if (command.Equals("CS"))
                {
                    str = this.resolvePressLimitAndStatus(payload);
                }
                else if (command.Equals("CC"))
                {
                    str = this.resolvePressAndFlow(payload);
                }
                else if (command.Equals("RH"))
                {
                    str = this.resolvePumpHead(payload);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
            return str;
        }

        /// <summary>
        /// Expects seven comma-separated fields: pressure, upper limit, lower limit, unit text,
        /// head, run state and keyboard flag. The unit text sets the unit code (BAR 0, MPA 1, PSI
        /// 2, KGC 3, ATM 4); any other text keeps the previous code. The head field is only
        /// reported; pumpHead is changed by RH replies alone.
        /// </summary>
        public string resolvePressLimitAndStatus(string datas)
        {
            string[] fields = datas.Split(',');
            if (fields.Length != 7)
            {
                return "解析当前压力、上下限、流速、运行状态等出错 value=" + datas;
            }
            float pressure = float.Parse(fields[0]);
            float upper = float.Parse(fields[1]);
            float lower = float.Parse(fields[2]);
            string unitText = fields[3];
            if (unitText.Equals("BAR"))
            {
                this.unit = 0;
            }
            else if (unitText.Equals("MPA"))
            {
                this.unit = 1;
            }
            else if (unitText.Equals("PSI"))
            {
                this.unit = 2;
            }
            else if (unitText.Equals("KGC"))
            {
                this.unit = 3;
            }
            else if (unitText.Equals("ATM"))
            {
                this.unit = 4;
            }
            int head = int.Parse(fields[4]);
            int runState = int.Parse(fields[5]);
            int keyboard = int.Parse(fields[6]);
            // Limits are converted from the device's unit to code 0 before they are stored, so
            // PressLimit compares like with like.
            this.maxPress = (float)Util.convertPressUnit(upper, this.unit, 0).Value;
            this.minPress = (float)Util.convertPressUnit(lower, this.unit, 0).Value;
            // A running wash timer overrides the device state with 2; otherwise run state 1 gives
            // 1 and any other value gives 0.
            if (this.washTmr != null && this.washTmr.Enabled) this.status = 2; else
            this.status = (runState == 1) ? (byte)1 : (byte)0;
            return "解析到压力上下限" + lower + "-" + upper + ",单位" + unitText + ",泵头" + head + ",状态" + runState + ",使用键盘" + keyboard;
        }

        /// <summary>
        /// Expects a pressure field and a flow field. Pressure is converted with the unit code from
        /// the last CS reply, which the poll order sends before CC in each cycle; flow is stored as
        /// received, in ml/min.
        /// </summary>
        public string resolvePressAndFlow(string datas)
        {
            string[] fields = datas.Split(',');
            if (fields.Length != 2)
            {
                return "解析到当前压力当前流量值出错 value=" + datas;
            }
            float pressure = float.Parse(fields[0]);
            float flow = float.Parse(fields[1]);
            this.press = (float)Util.convertPressUnit(pressure, this.unit, 0).Value;
            this.flowRate = flow;
            return "解析到当前压力" + pressure + Util.getPressUnitStr(this.unit) + ",当前流量" + flow + "ml/min";
        }

        /// <summary>
        /// Stores the head code, which at once changes the flow limit, the flow encoding and the
        /// pressure ceiling. Codes outside 1-4 are stored too and only give an empty description.
        /// </summary>
        public string resolvePumpHead(string datas)
        {
            this.pumpHead = int.Parse(datas);
            string str = "";
            switch (this.pumpHead)
            {
                case 1:
                    str = "不锈钢10ml/min";
                    break;
                case 2:
                    str = "Peek10ml/min";
                    break;
                case 3:
                    str = "不锈钢40ml/min";
                    break;
                case 4:
                    str = "Peek40ml/min";
                    break;
            }
            return "解析到泵头类型 " + str;
        }

    }

    /**
     * CtrlP的子类
     */
    public class WorkSite : CtrlP
    {
        /**
         * 当收集器为多通道收集器时，同时收集多个通道的信号
         */
        public Channel[] channels;
        /// <summary>
        /// Count of zero readings still wanted per channel. WorkSiteN2000.Zero sets it together
        /// with zeromAu, which holds those readings per channel.
        /// </summary>
        protected int[] zeroNum;
        protected float[,] zeromAu;
        /// <summary>
        /// Zero slots shared by all channels in ParseMau; null means no zero collection is pending.
        /// </summary>
        protected float?[] zero;
        private System.Windows.Forms.Timer mauTestTmr;
        private Random random = new Random();
        /// <summary>
        /// Simulated readings per channel on each test tick; at -1 the test loop sends none.
        /// </summary>
        public int freq = -1;

        private readonly static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public WorkSite(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {

        }

        /// <summary>
        /// Test mode only: replaces any earlier test timer with one that ticks every second.
        /// </summary>
        public void StartMauTest()
        {
            if (test)
            {
                if (mauTestTmr != null) mauTestTmr.Dispose();
                mauTestTmr = new System.Windows.Forms.Timer();
                mauTestTmr.Interval = 1000;
                mauTestTmr.Tick += new EventHandler(this.mauTestTmr_Tick);
                mauTestTmr.Enabled = true;
            }
        }

        /// <summary>
        /// Each tick feeds freq random values from 0 to 10 to every channel through ParseMau, so a
        /// freq of 40 with two channels makes 80 readings a second. Ticks are skipped while
        /// channels is null, the port is closed or the instrument is unused.
        /// </summary>
        void mauTestTmr_Tick(object sender, EventArgs e)
        {
            if (this.channels == null || !this.com.IsOpen || !this.IsInsUsing) return;
            for (int i = 0; i < this.channels.Length; i++)
            {
                for (int j = 0; j < freq; j++)
                    log.Debug("test:" + this.ParseMau(channels[i], (float)random.NextDouble() * 10));
            }
        }

        /// <summary>
        /// The owning page must be a WorkSitePage for this call and Analy to reach it.
        /// </summary>
        public override void Sample(bool start)
        {
            (this.CtrlPage as WorkSitePage).Sample(start);
        }

        public override void Analy(bool start)
        {
            (this.CtrlPage as WorkSitePage).Analy(start);
        }

        /// <summary>
        /// Hooks left empty here for subclasses; WorkSiteN2000 overrides only Zero.
        /// </summary>
        public virtual void SetFreq(int freq)
        {
        }

        public virtual void ViewIps(int? level)
        {
        }

        public virtual void SetIps(List<String> ips)
        {
        }

        public virtual void Zero()
        {
        }

        /// <summary>
        /// Collects a shared zero from the first readings while zero slots are pending, then passes
        /// the reading to the channel. It returns a log line with the raw value, the channel's zero
        /// and its last shown value.
        /// </summary>
        protected string ParseMau(Channel channel, float value)
        {
            if (this.zero != null && this.zero.Length > 0)
            {
                int slot = 0;
                while (slot < this.zero.Length)
                {
                    if (!this.zero[slot].HasValue)
                    {
                        this.zero[slot] = value;//没有第一次保存
                        break;
                    }
                    slot++;
                }
                // slot only reaches the array length on the call after the last slot was filled.
                // With 3 slots, readings one to three fill them, and the fourth reading triggers
                // the average without being part of it. Slots are shared by all channels, and the
                // average goes to the channel of the triggering call.
                if (slot >= this.zero.Length)
                {
                    float ave = 0;
                    for (int j = 0; j < this.zero.Length; j++)
                    {
                        ave += (float)this.zero[j];
                    }
                    ave /= this.zero.Length;
                    channel.zero_mAu = ave;
                    this.zero = null;
                }
            }
            // The unit is set on every reading, and Parse receives the raw value; no zero is
            // subtracted here.
            channel.chnlUnit = "mAu";
            channel.Parse(value);
            return "通道" + channel.Name + " 采集信号:" + value + " 零点:" + channel.zero_mAu + " 显示:" + channel.lst_mAu;

        }


    }

    /**
     * CtrlP的子类
     * N2000工作站，通道仿真类WorkSiteN2000
     * channel通道统一放到基类中，子类初始化
     */
    public class WorkSiteN2000 : WorkSite
    {

        private long count = 0;

        private readonly static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public WorkSiteN2000(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
            // Simulated test readings come at 40 per channel per second.
            this.freq = 40;
        }

        /// <summary>
        /// Starts a zero calibration: each of the two channels averages its next four readings into
        /// its zero.
        /// </summary>
        public override void Zero()
        {
            this.zeroNum = new int[] { 4, 4 };
            this.zeromAu = new float[2, 4];
        }

        /// <summary>
        /// Ignores data while neither of the first two channels is in use. A 4-byte frame is one
        /// reading, and an 8-byte frame is a reading followed by a 4-byte trigger block. Other
        /// lengths, and errors (which are logged), give an empty string.
        /// </summary>
        public override string resolveData(byte[] datas)
        {
            string str = "";
            try
            {
                if (!this.channels[0].IsInsUsing && !this.channels[1].IsInsUsing) return "通道未配置，不解析采集数据";
                if (datas.Length == 4)
                {
                    str = resolveMau(datas);
                }
                else if (datas.Length == 8)
                {
                    str = resolveMau(CommUtil.sub(datas, 0, 4));
                    str += resolveExtCtrl(CommUtil.sub(datas, 4, 4));
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
            return str;
        }

        private string resolveMau(byte[] datas)
        {
            string str = "";
            // Joins bytes 1 to 3 as 7-bit groups into a 20-bit two's-complement count. Bit 19
            // marks a negative value, and ORing 0xFFF80000 sign-extends it before the int cast.
            // For bytes 192, 0, 1, 0 the count is 128, giving 0.36352 mAu on channel 0. A byte 1
            // of 0x20 with the rest 0 gives 524288, which extends to -524288, about -1488.98 mAu.
            long raw = (datas[1] << 14) + (datas[2] << 7) + datas[3];
            if ((raw & 524288L) > 0L)
            {
                raw |= 0xFFF80000L;
            }
            float mAu = (int)raw * 0.00284f;
            str = "采集信号：" + mAu + "mAu";
            // Byte 0 selects the channel: 193 is channel 1, while 192 and any other value mean
            // channel 0.
            int chnl = 0;
            if (datas[0] == 192)
            {
                chnl = 0;
            }
            else if (datas[0] == 193)
            {
                chnl = 1;
            }
            // While a calibration counts down, readings fill zeromAu from index 3 down to 0. When
            // the count reaches 0 the four readings are averaged into the channel's zero, and
            // later readings skip this block because the count stays 0. The reading is still
            // parsed normally during calibration.
            if (this.zeroNum != null && this.zeroNum[chnl] > 0)
            {
                if (this.zeroNum[chnl] > 0)
                {
                    this.zeromAu[chnl, this.zeroNum[chnl] - 1] = mAu;
                    this.zeroNum[chnl]--;
                }
                if (this.zeroNum[chnl] == 0)
                {
                    float ave = 0;
                    for (int i = 0; i < this.zeromAu.GetLength(1); i++)
                    {
                        ave += this.zeromAu[chnl, i];
                    }
                    ave /= this.zeromAu.GetLength(1);
                    this.channels[chnl].zero_mAu = ave;
                }
            }
            this.channels[chnl].Parse(mAu);
            return str;
        }

        private string resolveExtCtrl(byte[] datas)
        {
            string str = "";
            // A byte 0 of 0xE0 or 0xE1 queues that byte as a trigger on channel 0 or 1; other
            // values are ignored and add no text.
            if (datas[0] == 0xE0)
            {
                this.channels[0].keyQueue.Enqueue(datas[0]);
                str += " 通道0触发信号";
            }
            else if (datas[0] == 0xE1)
            {
                this.channels[1].keyQueue.Enqueue(datas[0]);
                str += " 通道1触发信号";
            }
            return str;
        }
    }

    /// <summary>
    /// data from file
    /// </summary>
    public class DataTest
    {
        private readonly static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Rebuilds frames from a text log for testing; each matching line becomes one byte array.
        /// </summary>
        public Queue<byte[]> GetDataFromFile()
        {
            Queue<byte[]> datas = new Queue<byte[]>();
            // Fixed path at the root of the current drive; FileMode.Open throws if the file is
            // absent. Disposing the StreamReader closes the stream.
            FileStream fs = new FileStream("\\log-20131209.txt", FileMode.Open);
            using (StreamReader sr = new StreamReader(fs))
            {
                log.Debug(sr.CurrentEncoding);
                while (!(sr.EndOfStream))
                {
                    String readBack = sr.ReadLine();
                    // Only lines holding both " <" and the marker sequence are used. The bytes
                    // between the marker sequence and " <" are parsed as hex tokens, one array per
                    // line, in file order.
                    if (readBack.IndexOf(" <", 0) > 0)
                    {
                        int start = readBack.IndexOf("47 43 4B 43", 0);
                        if (start < 0) continue;
                        int end = readBack.IndexOf(" <", start);
                        // The substring starts at the marker, so its four tokens become the first
                        // four bytes of each array. A token that is not hex makes Convert.ToByte
                        // throw and ends the read.
                        String mauStr = readBack.Substring(start, end - start).Trim();
                        log.Debug(mauStr);
                        String[] strObjs = mauStr.Split(' ');
                        byte[] data = new byte[strObjs.Length];
                        for (int i = 0; i < strObjs.Length; i++)
                            data[i] = Convert.ToByte(strObjs[i], 16);
                        datas.Enqueue(data);
                    }
                }
            }
            return datas;
        }

    }

    /**
     * 温控柱箱控制面板
     */
    public class ThermPanel : CtrlPanel
    {

        /// <summary>
        /// Temperature text drawn at ptM and rebuilt by updateInfo on each paint.
        /// </summary>
        protected string str;
        /// <summary>
        /// Geometry and brushes rebuilt on every resize: the column rectangle, its top and bottom
        /// fittings, and the inlet and outlet pipe paths.
        /// </summary>
        private RectangleF rcClm;
        private LinearGradientBrush lgbClm;
        private GraphicsPath gpT = new GraphicsPath();
        private LinearGradientBrush lgbT;
        private GraphicsPath gpB = new GraphicsPath();
        private LinearGradientBrush lgbB;
        private GraphicsPath gpLine = new GraphicsPath();
        private PointF ptIN;
        private PointF ptOUT;
        private PointF ptM;

        public ThermPanel(CtrlPage owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Reads the first control as a Thermostat; a temperature of 0 or below is shown as ?℃.
        /// </summary>
        protected void updateInfo()
        {
            float temp = (this.ctrls[0] as Thermostat).temp;
            if (temp > 0)
            {
                this.str = temp.ToString() + "℃";
            }
            else
            {
                this.str = "?℃";
            }
        }

        /// <summary>
        /// Lays out a column 10 wide at x 30 spanning 30% to 60% of the height. Above and below it
        /// go a 2-high strip narrowed by 1 on each side and a 16-wide, 10-high cap. The inlet rises
        /// from 10% of the height below the bottom cap; the outlet rises that far above the top
        /// cap, turns right by the same distance and drops to the inlet's height. For a height of
        /// 200: column 60 to 120, caps 48 to 58 and 122 to 132, ptM (35,90), ptIN (35,152), ptOUT
        /// (55,152).
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.rcClm = new RectangleF(30, this.Height * 0.3f, 10, this.Height * 0.3f);
            // Each resize makes new brushes, so the last ones are released.
            if (this.lgbClm != null) this.lgbClm.Dispose();
            this.lgbClm = new LinearGradientBrush(this.rcClm, Color.DimGray, Color.LightGray, 20);
            this.gpT.Reset();
            RectangleF rcOP = this.rcClm;
            rcOP.Height = 2;
            rcOP.Inflate(-1, 0);
            rcOP.Y = this.rcClm.Top - rcOP.Height;
            this.gpT.AddRectangle(rcOP);
            rcOP.Height = 10;
            rcOP.Inflate(4, 0);
            rcOP.Y = rcOP.Y - rcOP.Height;
            if (this.lgbT != null) this.lgbT.Dispose();
            this.lgbT = new LinearGradientBrush(rcOP, Color.DimGray, Color.LightGray, 20);
            this.lgbT.WrapMode = WrapMode.TileFlipXY;
            this.gpT.AddRectangle(rcOP);
            PointF ptMt = rcOP.Location;
            ptMt.X += rcOP.Width / 2;
            this.gpB.Reset();
            rcOP = this.rcClm;
            rcOP.Height = 2;
            rcOP.Inflate(-1, 0);
            rcOP.Y = this.rcClm.Bottom;
            this.gpB.AddRectangle(rcOP);
            rcOP.Y = rcOP.Bottom;
            rcOP.Height = 10;
            rcOP.Inflate(4, 0);
            if (this.lgbB != null) this.lgbB.Dispose();
            this.lgbB = new LinearGradientBrush(rcOP, Color.DimGray, Color.LightGray, 20);
            this.lgbB.WrapMode = WrapMode.TileFlipXY;
            this.gpB.AddRectangle(rcOP);
            PointF ptMb = rcOP.Location;
            ptMb.X += rcOP.Width / 2;
            ptMb.Y += rcOP.Height;
            this.ptM = ptMb;
            this.ptM.Y = (ptMt.Y + ptMb.Y) / 2;
            this.ptIN = ptMb;
            float dist = this.Height * 0.1f;
            this.ptIN.Y += dist;
            this.gpLine.Reset();
            this.gpLine.AddLine(this.ptIN, ptMb);
            this.gpLine.StartFigure();
            PointF ptIT = ptMt;
            ptIT.Y -= dist;
            PointF ptT = ptIT;
            ptT.X += dist;
            this.ptOUT = ptT;
            this.ptOUT.Y = this.ptIN.Y;
            this.gpLine.AddLines(new PointF[] { ptMt, ptIT, ptT, this.ptOUT });
        }

        /// <summary>
        /// Depends on the brushes and paths built in OnSizeChanged. Heights in rtYs are fractions
        /// of the panel height. The inlet is drawn only from the last height in the previous
        /// panel's rtYs, from the left edge across to ptIN; with no previous panel there is none.
        /// One outlet runs from ptOUT to the right edge at each of this panel's rtYs heights.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.updateInfo();
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            ThermData data = (ThermData)this.data;
            g.FillRectangle(this.lgbClm, this.rcClm);
            g.FillPath(this.lgbT, this.gpT);
            g.FillPath(this.lgbB, this.gpB);
            base.PipeLine(g, false, this.gpLine);
            float[] rtYs = (this.previous == null) ? new float[0] : this.previous.rtYs;
            int i = rtYs.Length - 1;
            while (i >= 0)
            {
                float y = base.Height * rtYs[i];
                PointF Start = new PointF(0, y);
                PointF CtrPoint = Start;
                CtrPoint.X = this.ptIN.X;
                DrawPipe(g, this.BackColor, new PointF[] { Start, CtrPoint, this.ptIN });
                break;
            }
            for (i = 0; i < this.rtYs.Length; i++)
            {
                float y = base.Height * this.rtYs[i];
                PointF End = new PointF(base.Width, y);
                PointF CtrPoint = this.ptOUT;
                CtrPoint.Y = End.Y;
                DrawPipe(g, this.BackColor, new PointF[] { this.ptOUT, CtrPoint, End });
            }
            // The temperature text is drawn at the column's vertical middle, and only when the
            // data's shCurTemp flag is set.
            if (data.shCurTemp)
            {
                DrawTxt(g, this.str, this.ptM.X, this.ptM.Y, StringAlignment.Near, Color.Black);
            }
        }
    }
}
