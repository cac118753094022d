/*
 * Drives an autosampler over a text protocol: a one-second poll asks the device for its status,
 * while StartSampleSeq sends the wash, volume, time and injection settings and starts a vial.
 * Decoded device events arrive through the Parse methods. ParseInject opens an analysis window
 * timed by analyTmr, and its expiry or ParseEndSeq closes it by stopping every channel and every
 * in-use controller with an open port. StartSample(true) must come before a sequence, because
 * ParseInject, ParseEndSeq and ParseNoVial act only while sampling is set. In test mode a second
 * timer stands in for the device and feeds simulated injections, first from StartSampleSeq and
 * then after each analysis ends.
 */
using GeneralCtrls;
using HardCtrl;
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace DalroLor
{
    public class AutoSamplerAISer : SamplerP
    {
        /// <summary>
        /// Queues commands for this sampler; the constructor sets its poll to one status request
        /// per second.
        /// </summary>
        private SendAISer send;
        /// <summary>
        /// 进样后间隔计时器
        /// </summary>
        private Timer analyTmr;
        /// <summary>
        /// 测试用
        /// </summary>
        private Timer testTmr;

        /// <summary>
        /// 进样顺序
        /// </summary>
        public SmplStatusBean statusBean;
        /// <summary>
        /// 测试用
        /// </summary>
        private int[] testSnumInum;
        /// <summary>
        /// 瓶号,第几次进样.分析结束时ics取值用
        /// </summary>
        public int[] sampleNumAndInjNum;
        /// <summary>
        /// Set by set_strs from the strings of slot 0, each followed by a newline.
        /// </summary>
        public string fileStr;
        /// <summary>
        /// 测试顺序中获取的进样瓶号
        /// </summary>
        private int testInjNum;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Aliases of the protocol's sampler states, so they can be named through this class.
        /// </summary>
        public const ProtocolAISer.SmplStatus ErrorGenerate = ProtocolAISer.SmplStatus.ErrorGenerate;
        public const ProtocolAISer.SmplStatus Pausing = ProtocolAISer.SmplStatus.Pause;
        public const ProtocolAISer.SmplStatus PurgeOutsiderVial = ProtocolAISer.SmplStatus.PurgeOutsiderVial;
        public const ProtocolAISer.SmplStatus RunningSeq = ProtocolAISer.SmplStatus.RunningSeq;
        public const ProtocolAISer.SmplStatus Waiting = ProtocolAISer.SmplStatus.Waiting;
        public const ProtocolAISer.SmplStatus WashRinsingVial = ProtocolAISer.SmplStatus.WashRinsingVial;

        public AutoSamplerAISer(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
            send = new SendAISer(this);
            // 1000 ms replaces the 500 ms set in Send, so the status request goes out once a
            // second.
            send.sendTmr.Interval = 1000;
            List<string[]> list = new List<string[]>();
            list.Add(new string[] { (resolve as ProtocolAISer).SmplCurrentStatus(), "Request current status" });
            send.sendTmrCmds = list;

            // Acts as one-shot: every path that ends an analysis disables it again.
            analyTmr = new Timer();
            analyTmr.Elapsed += new System.Timers.ElapsedEventHandler(analyTmr_Elapsed);
            if (test) //准备测试用数据
            {
                testTmr = new Timer();
                testTmr.Elapsed += new System.Timers.ElapsedEventHandler(testTmr_Elapsed);
            }
        }

        /// <summary>
        /// Only slot 0 is kept: for strs {"A","B"} fileStr becomes "A\nB\n", and other slots are
        /// ignored.
        /// </summary>
        public override void set_strs(byte i, Color color, params string[] strs)
        {
            if (i == 0)
            {
                this.fileStr = "";
                for (int j = 0; j < strs.Length; j++)this.fileStr += strs[j] + "\n";
            }
        }
        private void analyTmr_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Disabled first so the window ends only once; ParseInject enables it again for the
            // next injection.
            analyTmr.Enabled = false;
            log.Debug("分析结束");
            analying = false;
            (CtrlPage as AutoSamplerPageAISer).EnumTrig = AutoSamplerPageAISer.Trig.EndAnalyse;
            // Each channel stops sampling, and the page is told about each channel by its own
            // number.
            foreach (Channel c in channels)
            {
                c.ChnlSample(false);
                log.Debug("OnAnalyseStop chnlN=" + c.N);
                (CtrlPage as AutoSamplerPageAISer).AnalyStop(new int[] { c.N });
            }
            // Every controller of the hardware that is in use and has an open port is told that
            // analysis has ended.
            foreach (Ctrl ctrl in Hard.ctrls)
            {
                if (ctrl.IsInsUsing
                    && (ctrl as CtrlP).com != null
                    && (ctrl as CtrlP).com.IsOpen
                    )
                {
                    (ctrl as CtrlP).Analy(false);
                }
            }
            // In test mode the next simulated injection follows 2 s after each analysis ends.
            if (test) testTmr.Enabled = true;
        }
        /// <summary>
        /// 测试进样用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void testTmr_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            testTmr.Enabled = false;
            // Simulated injection numbers count from 1 up to the stored injection count, and once
            // that is reached the sequence ends instead. With injNum 2 the order is inject 1,
            // inject 2, then ParseEndSeq.
            if (testInjNum < testSnumInum[1]) ParseInject(new int[] { testSnumInum[0], testInjNum = testInjNum + 1 });
            else ParseEndSeq();
        }

        public override void AnalyseStop(params int[] chnlNs)
        {
            base.AnalyseStop(chnlNs);
        }

        /// <summary>
        /// 进样开始或结束
        /// </summary>
        /// <param name="start"></param>
        public void StartSample(bool start)
        {
            if (start)//开始进样
            {
                // A decoded state other than Pause refuses the start, and the device is sent OK
                // and an inject-stop before the exception. With no status decoded yet, the start
                // goes ahead.
                if (statusBean != null
                    && statusBean.status != ProtocolAISer.SmplStatus.Pause)
                {
                    send.SendCmd((resolve as ProtocolAISer).SmplOk(), "开始进样前发送OK");
                    send.SendCmd((resolve as ProtocolAISer).SmplInject(0), "开始进样前停止进样");
                    throw new Exception(strs.Error_WaitToPause);
                }
                // Setting sampling lets the Parse methods act, and any analysing flag left over is
                // cleared.
                sampling = true;
                analying = false;
            }
            else
            {
                // Stops the analysis timer first, so no analysis end fires after the stop; an
                // analysis that runs ends here, its channels stopped without an AnalyseStop.
                analyTmr.Enabled = false;
                send.SendCmd((resolve as ProtocolAISer).SmplInject(0), "停止进样");
                sampling = false;
                if (analying)
                {
                    analying = false;
                    foreach (Channel c in channels) c.ChnlSample(false);
                }
            }
        }
        /// <summary>
        /// 暂停进样
        /// </summary>
        public void PauseSample()
        {
            // Argument 2 pauses; StartSample(false) sends 0 to stop.
            send.SendCmd((resolve as ProtocolAISer).SmplInject(2), "暂停进样");
        }
        /// <summary>
        /// 个别抽样开始
        /// </summary>
        /// <param name="inj">进样设定</param>
        public void StartSampleSeq(InjectionAISer inj)
        {
            send.SendCmd((resolve as ProtocolAISer).SmplOk(), "开始进样前发送OK");
            // Volume is truncated to an integer, so 2.7 is sent as 2.
            send.SendCmd((resolve as ProtocolAISer).SmplSet(inj.washNum, (int)inj.volumn, inj.time, inj.injNum),
                "抽样设定:清洗次数=" + inj.washNum + ",体积=" + (int)inj.volumn + ",分析时间=" + inj.time + ",进样次数=" + inj.injNum);
            send.SendCmd((resolve as ProtocolAISer).SmplInjectStart(inj.injNo), "个别抽样开始,瓶号:" + inj.injNo);
            // Analysis time is in minutes, so 5 gives 300000 ms. It is set here so it is in place
            // before ParseInject enables the timer.
            analyTmr.Interval = inj.time * 60000;
            log.Debug("StartSeq");
            (CtrlPage as AutoSamplerPageAISer).EnumTrig = AutoSamplerPageAISer.Trig.StartSeq;

            //准备测试用数据
            if (test)
            {
                // Test mode shortens analysis to 10 s and replays injections every 2 s, counting
                // from zero.
                analyTmr.Interval = 10000f;
                testSnumInum = new int[] { inj.injNo, inj.injNum };
                testInjNum = 0;
                testTmr.Interval = 2000f;

                testTmr.Enabled = true;
                log.Debug("开始进样 testTmr start");
            }
        }
        /// <summary>
        /// 解码状态
        /// </summary>
        /// <param name="bean"></param>
        public void ParseStatus(SmplStatusBean bean)
        {
            // A null bean leaves the last decoded status in place, and StartSample checks that
            // status.
            if (bean == null) return;
            statusBean = bean;
        }

        /// <summary>
        /// 解码开始进样
        /// </summary>
        /// <param name="sampleNumInjNum">瓶号,进样次数</param>
        public void ParseInject(int[] sampleNumInjNum)
        {
            // Ignored unless sampling, so device reports outside a started run change nothing.
            if (sampling)//只开始一次
            {
                log.Debug("分析开始");
                // The vial and injection numbers are kept here until the next injection, for the
                // readout at the end of analysis.
                sampleNumAndInjNum = sampleNumInjNum;
                (CtrlPage as AutoSamplerPageAISer).EnumTrig = AutoSamplerPageAISer.Trig.Analyse;
                analyTmr.Enabled = true;
                analying = true;
            }
        }
        /// <summary>
        /// 解码结束进样
        /// </summary>
        public void ParseEndSeq()
        {
            if (sampling)
            {
                if (analying)
                {
                    // An analysis still open is closed at once, as if its time had run out, before
                    // the sequence end is raised.
                    analyTmr_Elapsed(null, null);
                }
                log.Debug("进样结束");
                (CtrlPage as AutoSamplerPageAISer).EnumTrig = AutoSamplerPageAISer.Trig.EndSeq;
            }
        }
        /// <summary>
        /// 解码无瓶
        /// </summary>
        public void ParseNoVial()
        {
            // Reported to the page only while sampling.
            if (sampling)//只开始一次
            {
                log.Debug("检测到无瓶");
                (CtrlPage as AutoSamplerPageAISer).EnumTrig = AutoSamplerPageAISer.Trig.NoVial;
            }
        }
    }
}
