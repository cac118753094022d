/*
 * Drives an AISer autosampler through its page and ProtocolAISer against the simulated
 * AISerSamplerCom device. Each test checks the commands sent, the callbacks raised and what the
 * page shows. Make joins sampler, page, two channels and a second control as one instrument, and
 * routes the device's replies back into the protocol. Commands stay queued until Flush writes them
 * one at a time, so each test decides when the device sees them. Further tests cover refused
 * starts, pause, abort, saving and copying the rows, and data file names.
 */
using DalroLor;
using GeneralCtrls;
using HardCtrl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class AutoSamplerTests
    {
        private AISerSamplerCom com;
        private ProtocolAISer protocol;
        private AutoSamplerAISer smpl;
        private AutoSamplerPageAISer page;
        private Channel[] chnls;
        private Other other;
        private List<string> calls = new List<string>();

        /// <summary>Another control of the instrument, to see its analysis stopped.</summary>
        private class Other : CtrlP
        {
            /// <summary>
            /// Stays null until the end of an analysis reaches this control through Analy; then it
            /// holds the flag that call gave.
            /// </summary>
            public bool? analy;
            public Other(Hard hard, Com com) : base(hard, "other", 0, com, null) { }
            public override void Analy(bool start) { analy = start; }
        }

        /// <summary>
        /// Exposes the protected updateInfo and the text it builds, so the status text can be
        /// checked without showing the panel.
        /// </summary>
        private class PanelProbe : AutoSmplPanelAISer
        {
            public PanelProbe(CtrlPage owner) : base(owner) { }
            public string Info() { updateInfo(); return str; }
        }

        private static InjectionAISer Row(int vial, int injNum, float time, int washNum)
        {
            return new InjectionAISer { injNo = vial, injNum = injNum, time = time, washNum = washNum };
        }

        /// <summary>Joins the sampler, its page and the stand-in as the example does.</summary>
        private void Make(params InjectionAISer[] rows)
        {
            Hard hard = new Hard();
            com = new AISerSamplerCom("AISer sampler");
            com.Open();
            protocol = new ProtocolAISer(hard);
            chnls = new Channel[] { new Channel(hard, "c1", 0), new Channel(hard, "c2", 1) };
            Com otherCom = new Com("other");
            otherCom.Open();
            other = new Other(hard, otherCom);
            smpl = new AutoSamplerAISer(hard, "AutoSampler", 0x02, com, protocol);
            smpl.channels = new List<Channel>(chnls);
            page = new AutoSamplerPageAISer();
            smpl.CtrlPage = page;
            // The page and the sampler point at each other. The rows go into the page data, and
            // RefData(true) puts them in the page grid, where Start reads them back.
            page.ctrls = new Ctrl[] { smpl };
            page.data.DefaultData();
            (page.data as SmplData).injs = rows;
            page.RefData(true);
            // Replies from the device reach the protocol for this sampler, as a port would deliver
            // them.
            com.Received += frame => protocol.Parse(smpl, frame);
            // Each callback only logs a line. The inject one returns Call's true as its bool
            // result.
            smpl.Set(row => Call("row " + row), ns => Call("inject " + string.Join(",", ns)),
                ns => Call("stop " + string.Join(",", ns)), en => Call("enabled " + en));
        }

        private bool Call(string s)
        {
            // Locked because the test reads the list under the same lock while the end of an
            // analysis is still awaited with SpinWait.
            lock (calls) calls.Add(s);
            return true;
        }

        /// <summary>Writes the queued commands to the stand-in and returns them.</summary>
        private List<string> Flush()
        {
            List<string> sent = new List<string>();
            while (com.sendQueue.Count > 0)
            {
                // cmdInfo is read before SendNext; the loop counts on SendNext to take the entry
                // off the queue.
                sent.Add(com.sendQueue.Peek().cmdInfo);
                com.SendNext();
            }
            return sent;
        }

        private void Reply(string line)
        {
            // Parsed directly, as a line the sampler sent, with the CR LF ending its lines carry.
            protocol.Parse(smpl, Encoding.ASCII.GetBytes(line + "\r\n"));
        }

        [Fact]
        public void StartSendsTheFirstRowsSequence()
        {
            Make(Row(3, 2, 1.5f, 1), Row(4, 1, 1, 1));
            page.Start();
            // For row 3, 2, 1.5, 1: SET carries wash count 1, default volume 10, time 1.5 and
            // injection count 2, then START names vial 3. Controls are disabled and row 0 reported
            // first.
            Assert.Equal(new[] { "OK", "SET,1,10,1.5,2", "START,3" }, Flush());
            Assert.Equal(new[] { "enabled False", "row 0" }, calls);
            Assert.True(smpl.Sampling);
        }

        [Fact]
        public void StatusReplyShowsOnThePanel()
        {
            Make(Row(1, 1, 1, 1));
            Reply("STATUS,1,3,2,0.5");
            // STATUS fields 1, 3, 2 and 0.5 show as the running state, vial 3, count 2 and 0.5 min
            // left.
            Assert.Equal("Status:Running sequence\nVial:3\nCount:2\nRemaining:0.5 min\n", new PanelProbe(page).Info());
        }

        [Fact]
        public void InjectionRunsTheAnalysisUntilItsTimeEnds()
        {
            // 0.001 min is 60 ms, so the analysis time runs out well inside the 5 s wait. The
            // second of the two injections is left for the EndOrAbort at the end.
            Make(Row(1, 2, 0.001f, 0));
            page.Start();
            Flush();
            com.Pass(2);
            Assert.All(chnls, c => Assert.True(c.sampling));
            Assert.True(smpl.Analying);
            // Channels 0 and 1 are injected together, and the first sample and first injection
            // count as 1, 1.
            Assert.Contains("inject 0,1", calls);
            Assert.Equal(new[] { 1, 1 }, smpl.sampleNumAndInjNum);
            // The end of the analysis shows on the other control as Analy(false). After it, no
            // channel should be sampling, with exactly one stop callback per channel.
            Assert.True(SpinWait.SpinUntil(() => other.analy == false, 5000));
            Assert.DoesNotContain(chnls, c => c.sampling);
            Assert.False(smpl.Analying);
            lock (calls) Assert.Equal(new[] { "stop 0", "stop 1" }, calls.Where(s => s.StartsWith("stop")));
            smpl.EndOrAbort();
        }

        [Fact]
        public void EndOfSequenceGoesOnToTheNextRowThenEndsTheRun()
        {
            Make(Row(1, 1, 1, 0), Row(2, 1, 1, 0));
            page.Start();
            Flush();
            com.Pass(2);
            com.Pass(61);
            // The sequence ended while its analysis ran: the analysis ends at once.
            Assert.DoesNotContain(chnls, c => c.sampling);
            Assert.Contains("stop 1", calls);
            // Row 2 (vial 2, wash 0) is set up and started next. Once it ends, the run closes with
            // INJECT,0 and the controls are enabled again.
            Assert.Equal(new[] { "OK", "SET,0,10,1,1", "START,2" }, Flush());
            Assert.Contains("row 1", calls);
            com.Pass(2);
            com.Pass(61);
            Assert.Equal(new[] { "INJECT,0" }, Flush());
            Assert.False(smpl.Sampling);
            Assert.Equal("enabled True", calls.Last());
        }

        [Fact]
        public void MissingVialIsShown()
        {
            Make(Row(9, 1, 1, 0));
            page.Start();
            Flush();
            // The device has no vial 9, so its refusal appears on lbInfo and no acquisition
            // starts.
            Assert.Equal("No vial: 9", page.Controls.Find("lbInfo", true)[0].Text);
            Assert.DoesNotContain(chnls, c => c.sampling);
        }

        [Fact]
        public void StartIsRefusedWhileNotPaused()
        {
            Make(Row(1, 1, 1, 0));
            Reply("STATUS,1,1,1,0.5");
            // While STATUS reports state 1, Start throws and queues OK and INJECT,0. After STATUS
            // reports state 2, the same Start goes ahead.
            Exception ex = Assert.Throws<Exception>(() => page.Start());
            Assert.Equal(new DalroLorStrs().Error_WaitToPause, ex.Message);
            Assert.Equal(new[] { "OK", "INJECT,0" }, Flush());
            Reply("STATUS,2,1,1,0");
            page.Start();
            Assert.Equal("START,1", Flush().Last());
        }

        [Fact]
        public void PauseHoldsTheSequence()
        {
            Make(Row(1, 1, 1, 0));
            page.Start();
            Flush();
            // The page is shown in a form because PerformClick does nothing on a control that is
            // not shown. Pause is the button beside lbInfo.
            using (Form form = new Form())
            {
                form.Controls.Add(page);
                form.Show();
                page.Controls.Find("lbInfo", true)[0].Parent.Controls.OfType<Button>().First(b => b.Text == "Pause").PerformClick();
            }
            Assert.Equal(new[] { "INJECT,2" }, Flush());
            // After Pause, even a Pass of 100 brings no injection, yet the run still counts as
            // sampling.
            com.Pass(100);
            Assert.DoesNotContain(calls, s => s.StartsWith("inject"));
            Assert.True(smpl.Sampling);
        }

        [Fact]
        public void StopEndsTheRunAndNoAnalysisEndFollows()
        {
            Make(Row(1, 2, 0.002f, 0));
            page.Start();
            Flush();
            com.Pass(2);
            Assert.True(smpl.Analying);
            smpl.EndOrAbort();
            Assert.Equal(new[] { "INJECT,0" }, Flush());
            Assert.False(smpl.Sampling);
            Assert.False(smpl.Analying);
            Assert.DoesNotContain(chnls, c => c.sampling);
            Assert.Equal("enabled True", calls.Last());
            // 400 ms outlasts the 0.002 min (120 ms) analysis time, so a stop callback left
            // pending after the abort would have arrived by now.
            Thread.Sleep(400);
            Assert.DoesNotContain(calls, s => s.StartsWith("stop"));
        }

        [Fact]
        public void BlankCellIsRefusedBeforeAnythingIsSent()
        {
            Make(Row(3, 1, 1, 0));
            // Column 3 of row 0 is the time, as the expected message AutoSmpl_Time + Error_Format
            // shows. The check happens before any command is queued.
            page.PreviewPrintList[3, 0].Value = null;
            Exception ex = Assert.Throws<Exception>(() => page.Start());
            Assert.Equal(new DalroLorStrs().AutoSmpl_Time + new DalroLorStrs().Error_Format, ex.Message);
            Assert.Empty(com.sendQueue);
            Assert.False(smpl.Sampling);
        }

        [Fact]
        public void SaveAndLoadKeepTheRowsAndWashes()
        {
            AutoSmplDataAISer data = new AutoSmplDataAISer();
            data.DefaultData();
            data.injs = new Injection[] { Row(2, 3, 1.5f, 4), Row(5, 1, 2, 0) };
            data.injs[1].volumn = 25;
            MemoryStream ms = new MemoryStream();
            data.Save(new BinaryWriter(ms));
            ms.Position = 0;
            AutoSmplDataAISer back = new AutoSmplDataAISer();
            back.DefaultData();
            back.Load(new BinaryReader(ms));
            // Position equal to Length shows that Load reads back exactly what Save wrote. Row one
            // keeps the default volume 10; row two keeps the 25 set above.
            Assert.Equal(ms.Length, ms.Position);
            Assert.Equal(new[] { "2 3 10 1.5 4", "5 1 25 2 0" }, back.injs.Select(i => i.injNo + " " + i.injNum + " " + i.volumn + " " + i.time + " " + (i as InjectionAISer).washNum));
        }

        [Fact]
        public void LoadFromTakesMoreRowsThanTheTargetHas()
        {
            AutoSmplDataAISer source = new AutoSmplDataAISer();
            source.DefaultData();
            source.injs = new Injection[] { Row(1, 1, 1, 2), Row(2, 2, 2, 3), Row(3, 3, 3, 4) };
            source.counter = 5;
            AutoSmplDataAISer target = new AutoSmplDataAISer();
            target.DefaultData();
            // The default target has fewer rows, yet it takes all three with their wash counts and
            // the counter. The rows are copies, not the source's objects.
            Assert.True(target.LoadFrom(source));
            Assert.Equal(new[] { 2, 3, 4 }, target.injs.Select(i => (i as InjectionAISer).washNum));
            Assert.Equal(new[] { 1, 2, 3 }, target.injs.Select(i => i.injNo));
            Assert.Equal(5, target.counter);
            Assert.NotSame(source.injs[2], target.injs[2]);
        }

        [Fact]
        public void FmtStrNamesTheDataFile()
        {
            Make(Row(1, 1, 1, 0));
            // %N gives the name, %3n the number padded to three digits (7 → 007), %U the user and
            // %T fourteen digits.
            string name = smpl.Fmt_STR("%N%3n_%U_%T", 7, "LC", "ann");
            Assert.Matches("^LC007_ann_\\d{14}$", name);
        }
    }
}
