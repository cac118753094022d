/*
 * Tests cover trigger timing on its page, the cycling of Send1180's command list, and save and
 * load for each data class. They also cover paging when printing, and the text of the thermostat
 * panel. Bytes and Reload pass data through BinaryWriter and BinaryReader and compare the saved
 * bytes before and after. Print calls CtrlData.Print repeatedly from I = 0 and records the lines
 * drawn on each page. The trigger tests depend on WinForms timers, which Wait lets tick by pumping
 * the message loop on the test thread.
 */
using DalroLor;
using DalroLor.Page.Trigger;
using GeneralCtrls;
using HardCtrl;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// time is set on the data after the defaults and before RefData(true), so the page takes
        /// this delay instead of the default one.
        /// </summary>
        private static TriggerPage10Tv2_11 TriggerPage(Com com, float time)
        {
            Trigger10Tv2_11 trigger = new Trigger10Tv2_11(new Hard(), "Trigger", 0x10, com, new Resolve());
            TriggerPage10Tv2_11 page = new TriggerPage10Tv2_11();
            trigger.CtrlPage = page;
            page.ctrls = new Ctrl[] { trigger };
            page.data.DefaultData();
            (page.data as TriggerData).time = time;
            page.RefData(true);
            return page;
        }

        [Fact]
        public void StartSendsTriggerStartThenEndAfterTheDelay()
        {
            Com com = new Com("Trigger");
            com.Open();
            // With a delay of 1, enabling queues nothing at once. With a delay of 0, both frames
            // are queued at once: start (byte 9 = 0x01), then end (byte 9 = 0x00).
            TriggerPage(com, 1).CtrlsEnabledChanged(true);
            Assert.Empty(com.sendQueue);
            TriggerPage(com, 0).CtrlsEnabledChanged(true);
            Assert.Equal(2, com.sendQueue.Count);
            Assert.Equal(0x01, com.sendQueue.Dequeue().cmd[9]);
            Assert.Equal(0x00, com.sendQueue.Dequeue().cmd[9]);
        }

        /// <summary>A port that counts the frames it writes.</summary>
        private class CountedCom : Com
        {
            /// <summary>
            /// Counts every call the base makes to Write. The override stops the bytes from going
            /// anywhere.
            /// </summary>
            public int written;
            public CountedCom() : base("Trigger") { }
            protected override void Write(byte[] bytes) { written++; }
        }

        private static void Wait(int ms)
        {
            // Sleeps in 10 ms steps and calls DoEvents each time, so timer ticks can run until ms
            // have passed.
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; System.Threading.Thread.Sleep(10)) Application.DoEvents();
        }

        [Fact]
        public void StopWithinTheDelayCancelsTheTrigger()
        {
            CountedCom com = new CountedCom();
            com.Open();
            // Stopping right after starting, within the small delay, means that after 500 ms not
            // even the start frame has been written.
            TriggerPage10Tv2_11 page = TriggerPage(com, 0.002f);
            page.CtrlsEnabledChanged(true);
            page.CtrlsEnabledChanged(false);
            Wait(500);
            Assert.Equal(0, com.written);
            // Starting again and waiting lets both frames, start and end, reach Write: 2 writes.
            page.CtrlsEnabledChanged(true);
            Wait(500);
            Assert.Equal(2, com.written);
        }

        [Theory]
        [InlineData("abc", false)]
        [InlineData("1000", false)]
        [InlineData("-1", false)]
        [InlineData("999", true)]
        public void TriggerDelayOutside0To999IsRefused(string text, bool valid)
        {
            TriggerPage10Tv2_11 page = new TriggerPage10Tv2_11();
            // Find searches nested controls for tbTime. A non-number, 1000 and -1 fail validation,
            // and 999 passes.
            page.Controls.Find("tbTime", true)[0].Text = text;
            // The refusal shows a message box; this closes it.
            using (Timer closer = new Timer { Interval = 200, Enabled = true })
            {
                closer.Tick += (s, e) => { if (Application.OpenForms.Count > 0) Application.OpenForms[0].Close(); };
                Assert.Equal(valid, page.ValidateChildren());
            }
        }

        private class Ticked1180 : Send1180
        {
            public Ticked1180(CtrlP ctrl) : base(ctrl) { }
            /// <summary>
            /// Calls the protected tick handler directly, without a running timer.
            /// </summary>
            public void Tick() { sendTmr_Tick(null, null); }
        }

        [Fact]
        public void Send1180SendsItsCommandsOneATickRoundTheList()
        {
            Com com = new Com("1180");
            com.Open();
            Ticked1180 send = new Ticked1180(new Trigger10Tv2_11(new Hard(), "1180", 0x10, com, new Resolve()));
            // Four ticks give a, b, a. The null slot uses up a tick without sending, and the list
            // wraps back to its start. Each info gets the prefix "[10][1180]【CMD】:", built from
            // the address 0x10 and the name.
            send.sendTmrCmds = new Cmd[] { new Cmd { cmd = new byte[] { 1 }, info = "a" }, null, new Cmd { cmd = new byte[] { 2 }, info = "b" } };
            for (int i = 0; i < 4; i++) send.Tick();
            Assert.Equal(new[] { "[10][1180]【CMD】:a", "[10][1180]【CMD】:b", "[10][1180]【CMD】:a" },
                Array.ConvertAll(com.sendQueue.ToArray(), c => c.info));
        }

        private static byte[] Bytes(CtrlData data)
        {
            // Saves the data into memory and returns the bytes written.
            MemoryStream ms = new MemoryStream();
            data.Save(new BinaryWriter(ms));
            return ms.ToArray();
        }

        private static T Reload<T>(T data) where T : CtrlData
        {
            // A new object of the data's runtime type is set to defaults before Load. Equal bytes
            // then show that Load reads back everything Save wrote.
            T copy = (T)Activator.CreateInstance(data.GetType());
            copy.DefaultData();
            copy.Load(new BinaryReader(new MemoryStream(Bytes(data))));
            return copy;
        }

        /// <summary>
        /// DefaultData leaves a first method and a first sampler, used at index 0. The second
        /// sampler links to method 2, which is analyEvents[1]. The orphan links to a method
        /// numbered 9 that is not in the list.
        /// </summary>
        private static AutoSmplData Sampler()
        {
            AutoSmplData data = new AutoSmplData();
            data.DefaultData();
            data.sysCtrlMode = 2;
            data.shWaitT = true;
            data.analyEvents.Add(new AnalyEvent { no = 2, name = "m2", smplVolume = 5 });
            SampleEvent sample = new SampleEvent { no = 2, name = "v2", use = true, analy = data.analyEvents[1] };
            sample.DefaultData();
            sample.count = 3;
            SampleEvent orphan = new SampleEvent { no = 3, name = "v3", analy = new AnalyEvent { no = 9 } };
            orphan.DefaultData();
            data.samplerEvents = new SampleEvent[] { data.samplerEvents[0], sample, orphan };
            data.systemEvent.airSegment = 9;
            data.syringEvent.specification = 250;
            return data;
        }

        private static ChnlData Chnl()
        {
            ChnlData data = new ChnlData();
            data.DefaultData();
            // Builds channel data with one copy-file entry and one HdSets, type 1 and value 2.
            data.extStyle = 1;
            data.cpFiles.Add("0 /x/std.ext");
            data.hdSets = new HdSets[] { new HdSets { type = 1, value = 2 } };
            return data;
        }

        [Fact]
        public void EachDataClassGivesBackWhatItSaved()
        {
            SmplData10Tv2_11 smpl = new SmplData10Tv2_11();
            smpl.DefaultData();
            smpl.counter = 3;
            smpl.injs[0].volumn = 7;
            ThermData therm = new ThermData();
            therm.DefaultData();
            therm.temp = 55;
            therm.shCurTemp = false;
            AutoSmplData sampler = Sampler();
            // Nested parts of the sampler are also checked one by one, each saved and reloaded
            // alone.
            foreach (CtrlData data in new CtrlData[] { smpl, sampler, sampler.syringEvent, sampler.systemEvent,
                sampler.samplerEvents[1], sampler.analyEvents[1], new TriggerData { time = 2.5f }, therm, Chnl() })
                Assert.Equal(Bytes(data), Bytes(Reload(data)));
            Assert.Equal(2, Reload(sampler).sysCtrlMode);
            // HdSets prints as {type:value}, so type 1 and value 2 give "{1:2}".
            Assert.Equal("{1:2}", Reload(Chnl()).hdSets[0].ToString());
        }

        [Fact]
        public void LoadRelinksEachSamplerToTheMethodOfItsNumber()
        {
            // After Load, each sampler's analy is the very method object with its number. The
            // orphan's number 9 matches no method, so it gets a separate object that still carries
            // 9.
            AutoSmplData data = Reload(Sampler());
            Assert.Same(data.analyEvents[0], data.samplerEvents[0].analy);
            Assert.Same(data.analyEvents[1], data.samplerEvents[1].analy);
            Assert.Equal(9, data.samplerEvents[2].analy.no);
            Assert.DoesNotContain(data.samplerEvents[2].analy, data.analyEvents);
        }

        /// <summary>Prints data from its start on pages of the given number of lines; the lines on each.</summary>
        private static int[] Print(CtrlData data, float pageLines)
        {
            using (Bitmap bmp = new Bitmap(400, 300))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9))
            {
                // The page height is pageLines line heights, truncated to int. A page's line count
                // is its final y divided by the line height, rounded.
                float line = g.MeasureString("X", font).Height;
                int[] pages = new int[0];
                // Print resumes from data.I between calls. Resetting it makes each Print start at
                // the first line.
                data.I = 0;
                bool done = false;
                while (!done)
                {
                    float y = 0;
                    // Print returns true once all lines are drawn. Otherwise the loop starts a new
                    // page with y back at 0.
                    done = data.Print(g, true, (int)(line * pageLines), font, font, Color.Black, Color.Blue, ref y);
                    Array.Resize(ref pages, pages.Length + 1);
                    pages[pages.Length - 1] = (int)Math.Round(y / line);
                }
                return pages;
            }
        }

        [Fact]
        public void PrintDrawsEachLineAndResumesOnANewPage()
        {
            ThermData therm = new ThermData();
            therm.DefaultData();
            // Thermostat data has 2 lines: 10 lines per page fits both, and 1.5 lines per page
            // fits one per page. Channel data has 4 lines, so 3.5 lines per page splits them 3 and
            // 1.
            Assert.Equal(new[] { 2 }, Print(therm, 10));
            Assert.Equal(new[] { 1, 1 }, Print(therm, 1.5f));
            Assert.Equal(new[] { 4 }, Print(Chnl(), 10));
            Assert.Equal(new[] { 3, 1 }, Print(Chnl(), 3.5f));
        }

        private class Panel : ThermPanel
        {
            public Panel(CtrlPage page) : base(page) { }
            /// <summary>
            /// updateInfo fills str, which is returned as the panel's text.
            /// </summary>
            public string Info() { updateInfo(); return str; }
        }

        [Fact]
        public void ThermPanelShowsTheOvenTemperatureOrAQuestionMark()
        {
            ThermPage page = new ThermPage();
            Thermostat oven = new Thermostat(new Hard(), "Oven", 0x30, new Com("Oven"), new Resolve());
            page.ctrls = new Ctrl[] { oven };
            Panel panel = new Panel(page);
            // Before a temperature is set, the panel shows "?℃". After temp is set, it shows the
            // value, "42.5℃".
            Assert.Equal("?℃", panel.Info());
            oven.temp = 42.5f;
            Assert.Equal("42.5℃", panel.Info());
        }
    }
}
