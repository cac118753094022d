/*
 * Tests drive pump controllers through their pages and a Com port, then check what was queued for
 * sending. Join wires a pump to a page. Each test then enables or disables the page, calls Wash or
 * Run, or feeds reply frames to the pump's resolve.Parse. Drain reads back the queued ASCII
 * commands and empties the queue, so each assertion sees only the frames from its own step. The
 * wash timer is private, so WashTimer reads it by reflection to check its interval and when it is
 * disabled. The last tests cover the flow and pressure limits for each head type and show that the
 * base Pump keeps its old values when a new one is refused.
 */
using DalroLor;
using GeneralCtrls;
using HardCtrl;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace Tests
{
    public class PumpTests
    {
        /// <summary>
        /// The link goes both ways: the pump points to the page, and the pump is the page's only
        /// control. The page's data is set to defaults before RefData(true) runs, so every test
        /// starts from the same page values.
        /// </summary>
        private static T Join<T>(CtrlP pump, T page) where T : PumpPage
        {
            pump.CtrlPage = page;
            page.ctrls = new Ctrl[] { pump };
            page.data.DefaultData();
            page.RefData(true);
            return page;
        }

        /// <summary>
        /// Each queued command's bytes are decoded as ASCII, and then the queue is cleared. A later
        /// Drain therefore returns only frames queued after this call.
        /// </summary>
        private static string[] Drain(Com com)
        {
            string[] sent = com.sendQueue.Select(c => Encoding.ASCII.GetString(c.cmd)).ToArray();
            com.sendQueue.Clear();
            return sent;
        }

        /// <summary>
        /// The field is looked up on the static type T, which is inferred from the argument.
        /// Private fields declared on a base class are not returned by this lookup.
        /// </summary>
        private static System.Windows.Forms.Timer WashTimer<T>(T pump)
        {
            return (System.Windows.Forms.Timer)typeof(T).GetField("washTmr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pump);
        }

        private static byte[] Frame(string s)
        {
            return Encoding.ASCII.GetBytes(s);
        }

        [Fact]
        public void Tj0PageSendsLimitsFlowRunStopAndWash()
        {
            // The port is opened before the pump is built. The Ple10 test, which never checks sent
            // frames, leaves its port closed.
            Com com = new Com("TJ0");
            com.Open();
            PumpTJ0 pump = new PumpTJ0(new Hard(), "TJ0", 0xA0, com, new Resolve());
            PumpPageBJ0 page = Join(pump, new PumpPageBJ0());
            page.CtrlsEnabledChanged(true);
            // 250 bar is 3626 psi; the min limit is unchanged (0), so it is not sent.
            Assert.Equal(new[] { "UP3626", "FO0100", "RU" }, Drain(com));
            page.CtrlsEnabledChanged(false);
            Assert.Equal(new[] { "ST" }, Drain(com));

            // The flow is sent in hundredths over four digits, so 5 ml/min becomes "FO0500", just
            // as the default flow of 1 became "FO0100". A run command follows it.
            pump.Wash(5f, 2.5f);
            Assert.Equal(new[] { "FO0500", "RU" }, Drain(com));
            System.Windows.Forms.Timer washTmr = WashTimer(pump);
            // The wash time in minutes sets the timer in milliseconds: 2.5 × 60000 = 150000.
            Assert.Equal(150000, washTmr.Interval);
            // A second wash replaces the first one's timer.
            pump.Wash(5f, 1f);
            // The timer fetched before the second wash is now disabled. The new timer has 1 ×
            // 60000 = 60000 ms.
            Assert.False(washTmr.Enabled);
            washTmr = WashTimer(pump);
            Assert.Equal(60000, washTmr.Interval);
            // Stopping the pump also disables the pending wash timer.
            pump.Run(false);
            Assert.False(washTmr.Enabled);
            // A wash of 0 min is refused before anything is sent.
            Drain(com);
            // The queue is drained first, so the empty check afterwards covers only the refused
            // call.
            Assert.Throws<Exception>(() => pump.Wash(5f, 0f));
            Assert.Empty(Drain(com));
        }

        [Fact]
        public void Tj0RepliesSetStateShownOnPanel()
        {
            Com com = new Com("TJ0");
            com.Open();
            PumpTJ0 pump = new PumpTJ0(new Hard(), "TJ0", 0xA0, com, new Resolve());
            PumpPageBJ0 page = Join(pump, new PumpPageBJ0());

            // After the status reply, unit is 2 for PSI and status is 1. The limits are stored in
            // bar: 3000 / 14.5037738 ≈ 206.84 and 150 / 14.5037738 ≈ 10.34.
            pump.resolve.Parse(pump, Frame("CSOK,300,3000,150,PSI,1,1,0/"));
            Assert.Equal(2, pump.unit);
            Assert.Equal(1, pump.status);
            Assert.Equal(3000 / 14.5037738, pump.maxPress, 3);
            Assert.Equal(150 / 14.5037738, pump.minPress, 3);

            // The second field is the flow. The first, 290.0752 psi, shows on the panel as
            // 290.0752 / 14.5037738 = 20.0 bar, and status 1 shows as Running.
            pump.resolve.Parse(pump, Frame("CCOK,290.0752,1.5/"));
            Assert.Equal(1.5f, pump.flowRate);
            Assert.Equal("TJ0\nRunning\n20.0 bar\n1.5 ml/min", (page.InsPanel as PumpPanel).Info());

            pump.resolve.Parse(pump, Frame("RHOK,3/"));
            Assert.Equal(3, pump.pumpHead);

            // Parse returns the reply after its two-letter code. A plain "OK/" queues nothing.
            Assert.Equal("OK/", pump.resolve.Parse(pump, Frame("RUOK/")));
            Assert.Empty(com.sendQueue);
            // An error is cleared with "#".
            Assert.Equal("Er/", pump.resolve.Parse(pump, Frame("FOEr/")));
            Assert.Equal(new[] { "#" }, Drain(com));
        }

        [Fact]
        public void AiserPumpCommandsGoThroughItsOwnSend()
        {
            // Both AISer pumps share one Hard and one ProtocolAISer. Only com is drained, so the
            // asserted frames must come from the pump with address 0x01, not from the one on
            // "Other".
            Hard hard = new Hard();
            Com com = new Com("AISer pump");
            com.Open();
            ProtocolAISer protocol = new ProtocolAISer(hard);
            // Another AISer pump of the same Hard: the commands go to the pump with the hwc.
            new PumpAISer(hard, "Other", 0x03, new Com("Other"), protocol);
            PumpAISer pump = new PumpAISer(hard, "AISer", 0x01, com, protocol);
            PumpPageBJ0 page = Join(pump, new PumpPageBJ0());
            page.CtrlsEnabledChanged(true);
            // Address 0x01 is written as "01". Starting sends the limits 0.00–250.00, then flow
            // 1.00, then run, each ending in CRLF, and status becomes 1.
            Assert.Equal(new[] { "PPL,01,0.00,250.00\r\n", "PCF,01,1.00,1\r\n", "PRUN,01,C,1\r\n" }, Drain(com));
            Assert.Equal(1, pump.status);
            page.CtrlsEnabledChanged(false);
            Assert.Equal(new[] { "PRUN,01,C,0\r\n" }, Drain(com));
            // Unlike TJ0, an AISer wash is a single purge frame carrying the flow, 5.00.
            pump.Wash(5f, 2.5f);
            Assert.Equal(new[] { "PPURGE,01,5.00\r\n" }, Drain(com));
            System.Windows.Forms.Timer washTmr = WashTimer(pump);
            // As with TJ0, a second wash disables the first wash's timer, and a 0-minute wash is
            // refused before anything is queued.
            pump.Wash(5f, 1f);
            Assert.False(washTmr.Enabled);
            Drain(com);
            Assert.Throws<Exception>(() => pump.Wash(5f, 0f));
            Assert.Empty(Drain(com));
        }

        [Fact]
        public void Ple10PressureGoesToOpenGraph()
        {
            Com com = new Com("Ple10");
            PumpPle10 pump = new PumpPle10(new Hard(), "Ple10", 0xA1, com, new Resolve());
            PumpPagePle10 page = Join(pump, new PumpPagePle10());
            // A status reply is parsed first, before any pressure reply.
            pump.resolve.Parse(pump, Frame("CSOK,1450,6000,0,PSI,1,1,0/"));
            // No open graph: no point, no start time.
            pump.resolve.Parse(pump, Frame("CCOK,1450,1/"));
            Assert.Null(pump.pressStartTime);

            // Showing the form makes the graph open. It is closed in finally so a failed assertion
            // does not leave it showing.
            page.graphForm = new GraphForm("Pressure", "s", "psi");
            page.graphForm.Show();
            try
            {
                pump.resolve.Parse(pump, Frame("CCOK,1450,1/"));
                // The first point sets the start time, and the next point, at 1500, leaves it
                // unchanged.
                DateTime? start = pump.pressStartTime;
                Assert.NotNull(start);
                pump.resolve.Parse(pump, Frame("CCOK,1500,1/"));
                Assert.Equal(start, pump.pressStartTime);
                // Only pressure replies add points.
                pump.resolve.Parse(pump, Frame("CSOK,1450,6000,0,PSI,1,1,0/"));
                pump.resolve.Parse(pump, Frame("CCOK,bad/"));
                // The count is 2, from the two well-formed pressure replies only.
                Assert.Equal(2, page.graphForm.Count);

                // Starting clears the graph's time; its next point restarts it.
                page.CtrlsEnabledChanged(true);
                Assert.Null(pump.pressStartTime);
                pump.resolve.Parse(pump, Frame("CCOK,1450,1/"));
                Assert.NotNull(pump.pressStartTime);
                Assert.Equal(3, page.graphForm.Count);
            }
            finally
            {
                page.graphForm.Close();
            }
        }

        [Fact]
        public void Tj0LimitsFollowHeadType()
        {
            PumpTJ0 pump = new PumpTJ0(new Hard(), "TJ0", 0xA0, new Com("TJ0"), new Resolve());
            // bar converts psi into unit 0, the unit these validate calls are given here, using
            // the same unit 2 that a PSI status reply sets.
            Func<float, float> bar = psi => (float)Util.convertPressUnit(psi, 2, 0).Value;
            // Head 1: stainless steel, 10 ml/min.
            pump.validateFlow(10f);
            // Head 1 is the default. It accepts 10 ml/min and refuses 10.1 and any negative flow.
            Assert.Throws<Exception>(() => pump.validateFlow(10.1f));
            Assert.Throws<Exception>(() => pump.validateFlow(-0.1f));
            // A max of 5990 psi passes and 6010 is refused. A pair whose max is within the cap,
            // 1000 to 1050 psi, is still refused.
            pump.validatePress(bar(0), bar(5990));
            Assert.Throws<Exception>(() => pump.validatePress(bar(0), bar(6010)));
            Assert.Throws<Exception>(() => pump.validatePress(bar(1000), bar(1050)));
            // Head 2: PEEK, 10 ml/min, 5000 psi.
            pump.resolvePumpHead("2");
            Assert.Throws<Exception>(() => pump.validateFlow(10.1f));
            Assert.Throws<Exception>(() => pump.validatePress(bar(0), bar(5010)));
            // Head 3: stainless steel, 40 ml/min, 6000 psi.
            pump.resolvePumpHead("3");
            pump.validateFlow(40f);
            Assert.Throws<Exception>(() => pump.validateFlow(40.1f));
            pump.validatePress(bar(0), bar(5990));
            // Head 4: PEEK, 40 ml/min, 5000 psi.
            pump.resolvePumpHead("4");
            pump.validateFlow(40f);
            pump.validatePress(bar(0), bar(4990));
            Assert.Throws<Exception>(() => pump.validatePress(bar(0), bar(5010)));
        }

        [Fact]
        public void PumpBaseRecordsOnlyValidValues()
        {
            Pump pump = new Pump(new Hard(), "Pump", 0, new Com("Pump"), new Resolve());
            pump.Flow(2f);
            // A refused flow leaves flowRate at the last accepted value, 2.
            Assert.Throws<Exception>(() => pump.Flow(10.5f));
            Assert.Equal(2f, pump.flowRate);
            pump.PressLimit(10f, 300f);
            // The limits are refused when min equals max or max is 401. Either way, the earlier 10
            // and 300 stay.
            Assert.Throws<Exception>(() => pump.PressLimit(300f, 300f));
            Assert.Throws<Exception>(() => pump.PressLimit(0f, 401f));
            Assert.Equal(10f, pump.minPress);
            Assert.Equal(300f, pump.maxPress);
            pump.Run(true);
            // Run(true) sets status to 1 even on the base Pump.
            Assert.Equal(1, pump.status);
        }
    }
}
