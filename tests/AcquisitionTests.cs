/*
 * Checks how N2000 frames become channel readings by feeding raw bytes straight into the
 * WorkSiteN2000's resolve.Parse. The Com is never opened, so no port is involved. In the frame
 * layout used, the first byte picks the channel and three 7-bit bytes carry a 20-bit reading in
 * 0.00284 mAu steps; an 8-byte frame adds a trigger key. Further tests cover the external trigger
 * styles, zeroing, recording between the Analy and Sample calls, and the shared zero slots of the
 * base WorkSite. The last test reads a log file through DataTest.
 */
using DalroLor;
using GeneralCtrls;
using HardCtrl;
using System.IO;
using Xunit;

namespace Tests
{
    public class AcquisitionTests
    {
        private readonly Channel[] chnls;
        private readonly WorkSiteN2000 site;

        /// <summary>
        /// xUnit builds a new instance for each test, so readings, zeros and key queues never carry
        /// over between tests.
        /// </summary>
        public AcquisitionTests()
        {
            Hard hard = new Hard();
            chnls = new Channel[] { new Channel(hard, "1", 0), new Channel(hard, "2", 1) };
            site = new WorkSiteN2000(hard, "N2000", 0x40, new Com("N2000"), new Resolve());
            site.channels = chnls;
        }

        private void Frame(params byte[] frame)
        {
            site.resolve.Parse(site, frame);
        }

        /// <summary>Gives channel 0 its page, with the external control as given.</summary>
        private void Page(bool extUse, int extStyle)
        {
            ChnlPage page = new ChnlPage();
            page.data.DefaultData();
            (page.data as ChnlData).extUse = extUse;
            (page.data as ChnlData).extStyle = extStyle;
            chnls[0].CtrlPage = page;
        }

        [Fact]
        public void ReadingFrameReachesItsChannelLessItsZero()
        {
            chnls[1].zero_mAu = 1;
            // Middle byte 7 carries bits 13-7: 7 << 7 = 896 steps, and 896 × 0.00284 = 2.54464
            // mAu. Less the zero of 1 that gives 1.54464, on channel 1 (193 − 192).
            Frame(193, 0, 7, 0);
            Assert.Equal(896 * 0.00284f - 1, chnls[1].lst_mAu, 4);
            Assert.Equal(0, chnls[0].lst_mAu);
        }

        /// <summary>
        /// Row one: high byte 1 is bit 14, so 16384 steps = 46.53056 mAu. Row two: first byte 0x50
        /// is still expected on channel 0. Row three: 0x20 is bit 19, so 524288 − 1048576 = −524288
        /// steps = −1488.97792 mAu.
        /// </summary>
        [Theory]
        [InlineData(193, 0x01, 1, 46.53056f)]
        [InlineData(0x50, 0x01, 0, 46.53056f)]
        [InlineData(192, 0x20, 0, -1488.97792f)]
        public void FirstByteChoosesChannelAndBit19IsTheSign(byte first, byte high, int chnl, float mAu)
        {
            Frame(first, high, 0, 0);
            Assert.Equal(mAu, chnls[chnl].lst_mAu, 2);
        }

        [Fact]
        public void TriggerFrameQueuesItsKeyAndStartsAcquisition()
        {
            Page(true, 2);
            // The key is expected in the queue at once, but acquisition only begins with the next
            // plain reading, which is then the one reading kept.
            Frame(192, 0, 0, 10, 0xE0, 0, 0, 0);
            Assert.Equal(new byte[] { 0xE0 }, chnls[0].keyQueue.ToArray());
            Assert.False(chnls[0].sampling);
            Frame(192, 0, 0, 10);
            Assert.True(chnls[0].sampling);
            Assert.Single(chnls[0].datas);
        }

        [Theory]
        [InlineData(true, 0, true, 3)]
        [InlineData(true, 1, true, 1)]
        [InlineData(true, 2, false, 2)]
        [InlineData(false, 2, false, 0)]
        public void TwoTriggersActAsExtStyleSays(bool extUse, int extStyle, bool sampling, int recorded)
        {
            Page(extUse, extStyle);
            // Each pass is a trigger frame, then a plain reading. The expected counts show what
            // the second key does. Style 0 keeps the run going (three readings), style 1 starts it
            // over (one since), and style 2 stops it after two. With extUse false, no key starts
            // anything.
            for (int i = 0; i < 2; i++)
            {
                Frame(192, 0, 0, 10, 0xE0, 0, 0, 0);
                Frame(192, 0, 0, 10);
            }
            Assert.Equal(sampling, chnls[0].sampling);
            Assert.Equal(recorded, chnls[0].datas.Count);
        }

        [Fact]
        public void ZeroAveragesTheNextFourReadingsOfEachChannel()
        {
            site.Zero();
            // Channel 0 readings 10, 20, 30 and 40 average 25, and the fourth is already taken
            // less that zero: 40 − 25 = 15. Channel 1's single reading leaves its zero at 0. The
            // later 90 shows the zero is set only once.
            for (byte i = 1; i <= 4; i++) Frame(192, 0, 0, (byte)(10 * i));
            Frame(193, 0, 0, 10);
            Assert.Equal(25 * 0.00284f, chnls[0].zero_mAu, 5);
            Assert.Equal(15 * 0.00284f, chnls[0].lst_mAu, 5);
            Assert.Equal(0, chnls[1].zero_mAu);
            Frame(192, 0, 0, 90);
            Assert.Equal(25 * 0.00284f, chnls[0].zero_mAu, 5);
        }

        [Fact]
        public void PageRecordsReadingsBetweenStartAndStop()
        {
            WorkSitePage page = new WorkSitePage();
            page.ctrls = new Ctrl[] { site };
            site.CtrlPage = page;
            // Reading 1 comes before Analy(true) and reading 4 after Analy(false). So only 2 on
            // channel 0 and 3 on channel 1 are expected to be kept.
            Frame(192, 0, 0, 1);
            site.Analy(true);
            Frame(192, 0, 0, 2);
            Frame(193, 0, 0, 3);
            site.Analy(false);
            Frame(192, 0, 0, 4);
            Assert.Equal(new float[] { 2 * 0.00284f }, chnls[0].datas);
            Assert.Single(chnls[1].datas);
            site.Sample(true);
            Assert.Empty(chnls[0].datas);
            Assert.True(chnls[1].sampling);
        }

        private class Site : WorkSite
        {
            public Site() : base(new Hard(), "site", 0, new Com("site"), new Resolve())
            {
                zero = new float?[3];
            }

            public void Mau(Channel chnl, float value)
            {
                ParseMau(chnl, value);
            }
        }

        [Fact]
        public void ParseMauAveragesItsZeroSlotsOnTheReadingAfterTheyFill()
        {
            Site ws = new Site();
            // The three slots fill from any channel. Readings 1, 2 and 6 from channel 0 leave its
            // zero untouched. The next reading, 8 on channel 1, takes their average 3 as its zero
            // and reads 8 − 3 = 5; a further reading leaves the zero at 3.
            foreach (float v in new float[] { 1, 2, 6 }) ws.Mau(chnls[0], v);
            Assert.Equal(0, chnls[0].zero_mAu);
            ws.Mau(chnls[1], 8);
            Assert.Equal(3, chnls[1].zero_mAu);
            Assert.Equal(5, chnls[1].lst_mAu);
            ws.Mau(chnls[1], 9);
            Assert.Equal(3, chnls[1].zero_mAu);
        }

        [Fact]
        public void DataTestReadsTheFramesOfLoggedLines()
        {
            // GetDataFromFile takes no path, so the log is written where the test expects it to
            // look. Tagged lines give their hex pairs up to the < mark, and the untagged line
            // gives no frame.
            string path = "\\log-20131209.txt";
            File.WriteAllLines(path, new string[] {
                "10:00:00 [N2000] 47 43 4B 43 01 FF <",
                "10:00:01 no frame here",
                "10:00:02 [N2000] 47 43 4B 43 02 <" });
            try
            {
                byte[][] frames = new DataTest().GetDataFromFile().ToArray();
                Assert.Equal(2, frames.Length);
                Assert.Equal(new byte[] { 0x47, 0x43, 0x4B, 0x43, 0x01, 0xFF }, frames[0]);
                Assert.Equal(new byte[] { 0x47, 0x43, 0x4B, 0x43, 0x02 }, frames[1]);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
