/*
 * Exercises the GC08 page against the simulated GC08Com device. Each test clicks page buttons,
 * lets the queued packets go out and reads back what the replies put into the grids and boxes. The
 * constructor opens the port, gives the GC08 four channels and the page, and routes every received
 * frame into gc.resolve.Parse; Dispose closes the port again. Fields are blanked between a set and
 * the next query, so a value read back must have reached the device. A packet is A5, a command
 * byte, a length byte, a zero byte, the data and a checksum, as Info builds it.
 */
using DalroLor;
using GeneralCtrls;
using HardCtrl;
using Packets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class GC08Tests : IDisposable
    {
        /// <summary>
        /// A subclass that reaches GC08's protected zero fields. Arm(n) asks channel 0 for n zero
        /// samples and leaves channels 1 to 3 at 0.
        /// </summary>
        class ZeroGC08 : GC08
        {
            public ZeroGC08(Com com) : base(new Hard(), "GC08", 0x08, com, new ProtocolGC08()) { }
            public void Arm(int n) { zeroNum = new[] { n, 0, 0, 0 }; zeromAu = new float[4, n]; }
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh port, page and
        /// device state.
        /// </summary>
        GC08Com com = new GC08Com("GC08");
        ZeroGC08 gc;
        PageGC08 page = new PageGC08();

        public GC08Tests()
        {
            com.Open();
            gc = new ZeroGC08(com);
            gc.channels = new List<Channel>();
            // Channel numbers 0 to 3 match their list positions, which the tests index by.
            for (int i = 0; i < 4; i++) gc.channels.Add(new Channel(null, "GC08-" + i, i));
            gc.CtrlPage = page;
            page.ctrls = new Ctrl[] { gc };
            com.Received += f => gc.resolve.Parse(gc, f);
        }

        public void Dispose() { com.Close(); }

        /// <summary>
        /// Searches the whole page, nested controls included, and takes the first match; a missing
        /// name throws.
        /// </summary>
        T Get<T>(string name) where T : Control { return (T)page.Controls.Find(name, true)[0]; }
        DataGridView Grid(string name) { return Get<DataGridView>(name); }
        void Text(string name, string text) { Get<TextBox>(name).Text = text; }
        string Text(string name) { return Get<TextBox>(name).Text; }

        /// <summary>Clicks a page button; pump lets the device answer what was queued.</summary>
        void Click(string name, bool pump = true)
        {
            // PerformClick does nothing on a page that is not shown.
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<Button>(name), new object[] { EventArgs.Empty });
            while (pump && com.sendQueue.Count > 0) com.SendNext();
        }

        [Fact]
        public void TemperatureZonesAreQueriedAndSet()
        {
            Click("btnTempQry");
            DataGridView dgv = Grid("dgvTemp");
            // Zone 0 starts at 100 and zone 3 is not controlled. Below, column 0 takes the set
            // point, column 1 the protection and column 2 the control tick.
            Assert.Equal(100f, dgv[0, 0].Value);
            Assert.False((bool)dgv[2, 3].Value);
            dgv[0, 1].Value = "120";
            dgv[1, 1].Value = "300";
            dgv[2, 3].Value = true;
            Click("btnTempSet");
            // Blanking the cells means the asserted values can only come from the query reply.
            dgv[0, 1].Value = dgv[1, 1].Value = dgv[2, 3].Value = null;
            Click("btnTempQry");
            Assert.Equal(120f, dgv[0, 1].Value);
            Assert.Equal(300f, dgv[1, 1].Value);
            Assert.True((bool)dgv[2, 3].Value);
        }

        [Fact]
        public void StartAndStopSendTheirPacketsAndCurrentInformationShowsTemperaturesAndReadings()
        {
            Click("btnTempStart", false);
            // Not pumped, so the packet can still be read in the queue: A5, command 03, two zero
            // bytes and checksum 03, the sum of bytes 1 to 3 (3 + 0 + 0).
            Assert.Equal(new byte[] { 0xA5, 0x03, 0, 0, 0x03 }, com.sendQueue.Peek().cmd);
            com.SendNext();
            // One current-information frame fills column 3 with temperatures to one decimal place
            // and gives channel 3 a frequency of 10.
            com.SendInfo();
            Assert.Equal("27.0", Grid("dgvTemp")[3, 0].Value);
            Assert.Equal("25.0", Grid("dgvTemp")[3, 3].Value);
            Assert.Equal(10, gc.channels[3].freq);
            Click("btnTempStop", false);
            // Stop is command 04, and its checksum is 04 in the same way.
            Assert.Equal(new byte[] { 0xA5, 0x04, 0, 0, 0x04 }, com.sendQueue.Peek().cmd);
        }

        [Fact]
        public void TemperatureProgramIsSetAndQueried()
        {
            Text("tbInitHold", "2");
            // Rows go in as strings, but the query puts floats back, hence 150f and 3f.
            Grid("dgvProg").Rows.Add("5", "150", "3");
            Click("btnProgSet");
            Text("tbInitHold", "");
            Grid("dgvProg").Rows.Clear();
            Click("btnProgQry");
            Assert.Equal("2", Text("tbInitHold"));
            Assert.Equal(150f, Grid("dgvProg")[1, 0].Value);
            Assert.Equal(3f, Grid("dgvProg")[2, 0].Value);
        }

        [Fact]
        public void ExternalEventsAreSetAndQueried()
        {
            Grid("dgvEvent").Rows.Add("1", "2", "3", "4");
            Click("btnEventSet");
            Grid("dgvEvent").Rows.Clear();
            Click("btnEventQry");
            Assert.Equal(1f, Grid("dgvEvent")[0, 0].Value);
            Assert.Equal(4f, Grid("dgvEvent")[3, 0].Value);
        }

        [Fact]
        public void DetectorsAreQueriedAndSet()
        {
            Click("btnDtcrQry");
            DataGridView dgv = Grid("dgvDtcr");
            Assert.Equal(4, dgv.Rows.Count);
            // Column 4 is typed in as text but comes back as a byte, as column 0 does.
            dgv[4, 1].Value = "20";
            Click("btnDtcrSet");
            dgv.Rows.Clear();
            Click("btnDtcrQry");
            Assert.Equal((byte)20, dgv[4, 1].Value);
            Assert.Equal((byte)2, dgv[0, 1].Value);
        }

        [Fact]
        public void EpcsAndOneEpcsParametersAreQueriedAndSet()
        {
            Click("btnEpcsQry");
            DataGridView dgv = Grid("dgvEpcs");
            Assert.Equal("Carrier", dgv[1, 0].Value);
            Assert.Equal((byte)2, dgv[3, 1].Value);
            dgv[1, 0].Value = "He";
            dgv[2, 0].Value = true;
            Click("btnEpcsSet");
            dgv[1, 0].Value = dgv[2, 0].Value = null;
            Click("btnEpcsQry");
            Assert.Equal("He", dgv[1, 0].Value);
            Assert.True((bool)dgv[2, 0].Value);

            // These fields set one EPC's mode, gas, value, initial time and program. Only the
            // value and a program step are checked after the round trip.
            Get<ComboBox>("cbEpcMode").Text = "2";
            Text("tbGas", "1");
            Text("tbMode", "2");
            Text("tbValue", "30");
            Text("tbInitMin", "1");
            Grid("dgvEpcProg").Rows.Add("1", "40", "2");
            Click("btnEpcSet");
            Text("tbValue", "");
            Grid("dgvEpcProg").Rows.Clear();
            Click("btnEpcQry");
            Assert.Equal("30", Text("tbValue"));
            Assert.Equal(40f, Grid("dgvEpcProg")[1, 0].Value);
        }

        [Fact]
        public void ParametersAreSetAndQueried()
        {
            Text("tbFileNo", "3");
            Text("tbInjTime", "1.5");
            Click("btnParamSet");
            Text("tbFileNo", "");
            Text("tbInjTime", "");
            Click("btnParamQry");
            Assert.Equal("3", Text("tbFileNo"));
            // 1.5f is formatted with the current culture, so the box must show it the same way.
            Assert.Equal((1.5f).ToString(), Text("tbInjTime"));
            Assert.Equal("GC08 1.0", Grid("dgvVersion")[1, 0].Value);
        }

        [Fact]
        public void NetworkIsQueriedAndSet()
        {
            Click("btnNetQry");
            Assert.Equal("255.255.255.0", Text("tbNet1"));
            Text("tbNet0", "10.0.0.9");
            Click("btnNetSet");
            Text("tbNet0", "");
            Click("btnNetQry");
            Assert.Equal("10.0.0.9", Text("tbNet0"));
        }

        [Fact]
        public void NetSetSendsOnlyOnAChange()
        {
            Click("btnNetQry");
            // Right after a query nothing differs, so nothing is queued. Changing tbNet5 then
            // queues command 0x8F, byte 1 of the packet.
            Click("btnNetSet", false);
            Assert.Empty(com.sendQueue);
            Text("tbNet5", "10.0.0.7");
            Click("btnNetSet", false);
            Assert.Equal(0x8F, com.sendQueue.Dequeue().cmd[1]);
        }

        [Fact]
        public void DetectorTagsStayBoundToTheirChannels()
        {
            com.SendInfo();
            Click("btnDtcrQry");
            DataGridView dgv = Grid("dgvDtcr");
            // Row 0's column 0 becomes 2 and its column 2 becomes 7, and row 1's column 0 becomes
            // 1. After Set, the next information frame is expected to put 7 on channel 1 and
            // nothing on channel 0.
            dgv[0, 0].Value = "2";
            dgv[2, 0].Value = "7";
            dgv[0, 1].Value = "1";
            Click("btnDtcrSet");
            com.SendInfo();
            Assert.Equal(7f, gc.channels[1].lst_mAu, 3);
            Assert.Equal(0f, gc.channels[0].lst_mAu, 3);
        }

        /// <summary>Current information with one reading per detector: its own tag as the value.</summary>
        void Info(params byte[] tags)
        {
            // The data is six floats of 25, a count byte, then for each detector its tag, two
            // bytes of 1 and the tag as a float, 7 bytes in all. With one tag that makes 24 + 1 +
            // 7 = 32 bytes, or 37 with header and checksum.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            for (int i = 0; i < 6; i++) bw.Write(25f);
            bw.Write((byte)tags.Length);
            foreach (byte t in tags) { bw.Write(t); bw.Write((byte)1); bw.Write((byte)1); bw.Write((float)t); }
            byte[] data = ms.ToArray(), frame = new byte[data.Length + 5];
            frame[0] = 0xA5;
            frame[1] = 0x10;
            frame[2] = (byte)data.Length;
            // The data starts at index 4. Byte 3 stays 0, and the length must fit in one byte.
            data.CopyTo(frame, 4);
            // Bytes 1 up to the one before last are summed into the last byte, which starts at 0.
            // The sum wraps past 255, as byte addition does.
            for (int i = 1; i < frame.Length - 1; i++) frame[frame.Length - 1] += frame[i];
            gc.resolve.Parse(gc, frame);
        }

        [Fact]
        public void DetectorThatJoinsAfterAKnownOneTakesTheNextChannel()
        {
            // Tag 5 is met first and takes channel 0. When 6 appears beside it, 6 takes channel 1.
            Info(5);
            Info(5, 6);
            Assert.Equal(5f, gc.channels[0].lst_mAu, 3);
            Assert.Equal(6f, gc.channels[1].lst_mAu, 3);
        }

        [Fact]
        public void SampleRecordsEveryChannelsReadingsUntilStopped()
        {
            // The one frame between Sample(true) and Sample(false) is expected to give each
            // channel freq readings, and the frame after the stop none.
            gc.Sample(true);
            com.SendInfo();
            gc.Sample(false);
            com.SendInfo();
            Assert.All(gc.channels, c => Assert.False(c.sampling));
            Assert.All(gc.channels, c => Assert.Equal(c.freq, c.datas.Count));
        }

        [Fact]
        public void MistakeShowsItsMessageAndSendsNothing()
        {
            int shown = 0;
            // A Windows Forms timer ticks inside the modal loop of each message the clicks open,
            // closing the first open form and counting it. Two are expected: one for a file number
            // of abc, and one for a Network Set with no query before it.
            using (Timer closer = new Timer { Interval = 200, Enabled = true })
            {
                closer.Tick += (s, e) => { if (Application.OpenForms.Count > 0) { Application.OpenForms[0].Close(); shown++; } };
                Text("tbFileNo", "abc");
                Text("tbInjTime", "1");
                Click("btnParamSet", false);
                // Network Set needs the list that a Network Query fills.
                Click("btnNetSet", false);
            }
            Assert.Equal(2, shown);
            // Neither mistake leaves a packet in the queue.
            Assert.Empty(com.sendQueue);
        }

        [Fact]
        public void ZeroCalibrationAveragesTheArmedSamples()
        {
            // Channel 0 waits for 3 samples. Readings 1 and 2 leave its zero at 0; 3 sets it to (1
            // + 2 + 3) / 3 = 2 and reads 3 − 2 = 1. The later 8 reads 6. Channel 1 is not armed,
            // so its 5 passes through unchanged.
            gc.Arm(3);
            gc.ParseMau(0, 1);
            gc.ParseMau(0, 2);
            Assert.Equal(0f, gc.channels[0].zero_mAu);
            gc.ParseMau(0, 3);
            Assert.Equal(2f, gc.channels[0].zero_mAu);
            Assert.Equal(1f, gc.channels[0].lst_mAu);
            gc.ParseMau(0, 8);
            Assert.Equal(6f, gc.channels[0].lst_mAu);
            gc.ParseMau(1, 5);
            Assert.Equal(5f, gc.channels[1].lst_mAu);
        }

        [Fact]
        public void TestModeTemperatureQueryAndSetShowTheSimulatedTemperatures()
        {
            // In test mode, query and set are answered without pumping the port: first 40.0, then
            // the 60 just set.
            gc.test = true;
            Click("btnTempQry", false);
            Assert.Equal("40.0", Grid("dgvTemp")[3, 0].Value);
            Grid("dgvTemp")[0, 0].Value = "60";
            Click("btnTempSet", false);
            Assert.Equal("60.0", Grid("dgvTemp")[3, 0].Value);
        }
    }
}
