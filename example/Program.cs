// The workstation's part: builds one instrument from the plug-in's controls and pages, connects
// them to the device stand-ins and shows them in one window.
using DalroLor;
using DalroLor.Page.Trigger;
using GeneralCtrls;
using HardCtrl;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Packets;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Example
{
    public class MainForm : Form
    {
        /// <summary>
        /// Every log call in this form reaches both the console and the memory appender, as
        /// configured in the constructor.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(MainForm));
        /// <summary>
        /// Buffers log events between timer ticks; each tick copies them into lbLog and then clears
        /// the buffer.
        /// </summary>
        private readonly MemoryAppender memory = new MemoryAppender();
        private readonly ListBox lbLog = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        /// <summary>
        /// Holds every page in the order Add was called. Run, Apply, NewSettings, SaveSettings,
        /// OpenSettings and Print all walk it in this order, and the settings file is positional,
        /// so adding or reordering controls in the constructor changes how a saved file is read
        /// back.
        /// </summary>
        private readonly List<CtrlPage> pages = new List<CtrlPage>();
        /// <summary>
        /// Filled by AddCom; each port is opened only at the end of the constructor.
        /// </summary>
        private readonly List<Com> coms = new List<Com>();
        /// <summary>
        /// Holds each page's instrument panel in a row, chained through previous in Add.
        /// </summary>
        private readonly FlowLayoutPanel panels = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 200, WrapContents = false, AutoScroll = true };
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private AutoSamplerAISer sampler;
        /// <summary>
        /// One fixed file beside the executable: SaveSettings overwrites it and OpenSettings reads
        /// it.
        /// </summary>
        private string settingsFile = Path.Combine(Application.StartupPath, "settings.dat");
        /// <summary>
        /// Pre-incremented in OnAnalyseInject, so the first injection gets run number 1.
        /// </summary>
        private int runNo;

        public MainForm()
        {
            Text = "DalroLor";
            Size = new Size(1100, 800);
            // One layout serves both appenders; the log box does not use it, because the timer
            // formats the time stamp and message itself.
            PatternLayout layout = new PatternLayout("%date{HH:mm:ss} %-5level %message%newline");
            memory.Layout = layout;
            BasicConfigurator.Configure(new ConsoleAppender { Layout = layout }, memory);

            // One Hard object is shared by every control and channel.
            Hard hard = new Hard();
            // The AISer pump and the sampler share this protocol; GC08 gets its own ProtocolGC08
            // and the other controls use the plain Resolve.
            ProtocolAISer aiser = new ProtocolAISer(hard);
            Resolve plain = new Resolve();

            // The channel objects are numbered 0 and 1. The same objects go to the work site, the
            // sampler's list and their own pages, so readings the work site hands them show in
            // both the status label and the sampler's analyses.
            Channel[] n2000Chnls = { new Channel(hard, "N2000-1", 0), new Channel(hard, "N2000-2", 1) };
            WorkSiteN2000 n2000 = new WorkSiteN2000(hard, "N2000", 0x40, AddCom(new N2000Com("N2000")), plain);
            n2000.channels = n2000Chnls;
            Add(n2000, new WorkSitePage());
            foreach (Channel c in n2000Chnls) Add(c, new ChnlPage());

            // The TJ0 and AISer pumps share PumpPageBJ0, and the Ple10 pump reuses PumpTJ0Com.
            Add(new PumpTJ0(hard, "Pump TJ0", 0xA0, AddCom(new PumpTJ0Com("TJ0")), plain), new PumpPageBJ0());
            Add(new PumpAISer(hard, "Pump AISer", 0x01, AddCom(new PumpAISerCom("AISer pump", 0x01)), aiser), new PumpPageBJ0());
            Add(new PumpPle10(hard, "Pump Ple10", 0xA1, AddCom(new PumpTJ0Com("Ple10")), plain), new PumpPagePle10());

            sampler = new AutoSamplerAISer(hard, "AutoSampler", 0x02, AddCom(new AISerSamplerCom("AISer sampler")), aiser);
            // A new list, but over the same two channel objects as the work site.
            sampler.channels = new List<Channel>(n2000Chnls);
            Add(sampler, new AutoSamplerPageAISer());

            GC08 gc08 = new GC08(hard, "GC08", 0x08, AddCom(new GC08Com("GC08")), new ProtocolGC08());
            gc08.channels = new List<Channel>();
            // Channel numbers start at 0 and names at 1: i = 0 gives "GC08-1" with N 0.
            for (int i = 0; i < GC08Com.DtcrCount; i++) gc08.channels.Add(new Channel(hard, "GC08-" + (i + 1), i));
            Add(gc08, new PageGC08());
            foreach (Channel c in gc08.channels) Add(c, new ChnlPage());

            Add(new Trigger10Tv2_11(hard, "Trigger", 0x10, AddCom(new Com("Trigger")), plain), new TriggerPage10Tv2_11());
            Add(new Thermostat(hard, "Column oven", 0x30, AddCom(new Com("Oven")), plain), new ThermPage());

            // Four callbacks are handed to the sampler; only the inject and stop ones do more than
            // log.
            sampler.Set(row => log.Info("Row " + row), OnAnalyseInject, OnAnalyseStop, enabled => log.Info("Inject enabled: " + enabled));

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            AddButton(buttons, "Start", (s, e) => Run(true));
            AddButton(buttons, "Stop", (s, e) => Run(false));
            AddButton(buttons, "Apply", (s, e) => Apply());
            AddButton(buttons, "New", (s, e) => NewSettings());
            AddButton(buttons, "Save", (s, e) => SaveSettings());
            AddButton(buttons, "Open", (s, e) => OpenSettings());
            AddButton(buttons, "Print", (s, e) => Print());
            Label lbChnls = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
            buttons.Controls.Add(lbChnls);

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 380 };
            split.Panel1.Controls.Add(tabs);
            split.Panel2.Controls.Add(lbLog);
            // WinForms docks in reverse order of adding, so buttons, added last, take the top
            // edge, panels sit under it, and the split fills what is left.
            Controls.Add(split);
            Controls.Add(panels);
            Controls.Add(buttons);

            // A System.Windows.Forms timer ticks on the UI thread, so its handler can touch
            // controls directly.
            Timer refresh = new Timer { Interval = 1000, Enabled = true };
            refresh.Tick += (s, e) =>
            {
                // Redraws every instrument panel once a second.
                foreach (Control c in panels.Controls) c.Invalidate();
                // Shows, for example, "N2000-1: 1.25 (zero 0.00) recording 300" for a channel that
                // is sampling.
                lbChnls.Text = string.Join("   ", Array.ConvertAll(n2000Chnls, c => c.Name + ": " + c.lst_mAu.ToString("0.00")
                    + " (zero " + c.zero_mAu.ToString("0.00") + ")" + (c.sampling ? " recording " + c.datas.Count : "")));
                // One update a tick, and only the last 1000 lines: the N2000's 80 frames a second
                // would otherwise stall the window.
                lbLog.BeginUpdate();
                // Takes only the events logged since the last tick, because each tick ends with
                // Clear.
                foreach (log4net.Core.LoggingEvent ev in memory.GetEvents()) lbLog.Items.Add(ev.TimeStamp.ToString("HH:mm:ss ") + ev.RenderedMessage);
                while (lbLog.Items.Count > 1000) lbLog.Items.RemoveAt(0);
                // Scrolls to the newest line.
                lbLog.TopIndex = lbLog.Items.Count - 1;
                lbLog.EndUpdate();
                memory.Clear();
            };
            // Ports open only after Add has wired every Received handler, so no early frame is
            // left unparsed.
            foreach (Com com in coms) com.Open();
            // Test mode's readings, once for each control that makes them.
            n2000.StartMauTest();
            gc08.StartMauTest();
        }

        private Com AddCom(Com com)
        {
            // Returns its argument, so a port can be registered inline inside a constructor call.
            coms.Add(com);
            return com;
        }

        /// <summary>Joins a control and its page as the workstation does, and shows them.</summary>
        private void Add(CtrlP ctrl, CtrlPage page)
        {
            // Links the control and the page both ways, then gives the page default data and shows
            // it, the same steps NewSettings repeats.
            ctrl.CtrlPage = page;
            page.ctrls = new Ctrl[] { ctrl };
            page.data.DefaultData();
            page.RefData(true);
            if (ctrl.com != null)
                ctrl.com.Received += frame => log.Info(ctrl.Name + ": " + ctrl.resolve.Parse(ctrl, frame));
            pages.Add(page);
            TabPage tp = new TabPage(ctrl.Name);
            page.Dock = DockStyle.Fill;
            tp.Controls.Add(page);
            tabs.TabPages.Add(tp);
            // Only pages that have an instrument panel get one in the strip; the height of 190
            // fits the strip's 200.
            if (page.InsPanel != null)
            {
                page.InsPanel.Width = page.data.insWinWidth;
                page.InsPanel.Height = 190;
                // Each panel is chained to the one added before it; the first one has no previous
                // panel.
                if (panels.Controls.Count > 0) page.InsPanel.previous = (CtrlPanel)panels.Controls[panels.Controls.Count - 1];
                panels.Controls.Add(page.InsPanel);
            }
        }

        private static void AddButton(FlowLayoutPanel bar, string text, EventHandler click)
        {
            Button b = new Button { Text = text };
            b.Click += click;
            bar.Controls.Add(b);
        }

        private void Run(bool start)
        {
            try
            {
                // On Stop the sampler's run ends before any page or control stops.
                if (!start) sampler.EndOrAbort();
                foreach (CtrlPage page in pages)
                {
                    // An exception from one page ends the loop, so the pages after it keep their
                    // earlier state.
                    page.CtrlsEnabledChanged(start);
                    (page.ctrls[0] as CtrlP).Sample(start);
                }
                // Logs for example "Recorded: N2000-1 300, N2000-2 300, GC08-1 0", one entry per
                // channel page.
                if (!start) log.Info("Recorded: " + string.Join(", ", pages.Select(p => p.ctrls[0]).OfType<Channel>().Select(c => c.Name + " " + c.datas.Count)));
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>Takes what is on the pages; false, after its message, when a page refuses it.</summary>
        private bool Apply()
        {
            try
            {
                sampler.FinishEdit();
                // Pages take their values in order; if one throws, the pages before it have
                // already taken theirs.
                foreach (CtrlPage page in pages) page.RefData(false);
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>A new method: each page's data from DefaultData.</summary>
        private void NewSettings()
        {
            // Resets every page to its defaults and shows them; the settings file is not touched.
            foreach (CtrlPage page in pages)
            {
                page.data.DefaultData();
                page.RefData(true);
            }
        }

        private void SaveSettings()
        {
            // Saves only after Apply succeeds, so the file holds what the pages show.
            if (!Apply()) return;
            using (BinaryWriter bw = new BinaryWriter(File.Create(settingsFile)))
                foreach (CtrlPage page in pages)
                {
                    // A sampler writes its own memory instead of its page's data; OpenSettings
                    // mirrors this with ReadStream, so both branches have to stay in step.
                    if (page.ctrls[0] is ISampler) (page.ctrls[0] as ISampler).WriteMemory(bw);
                    else page.data.Save(bw);
                }
            log.Info("Saved " + settingsFile);
        }

        private void OpenSettings()
        {
            // Reads in the same page order SaveSettings wrote.
            using (BinaryReader br = new BinaryReader(File.OpenRead(settingsFile)))
                foreach (CtrlPage page in pages)
                {
                    if (page.ctrls[0] is ISampler) (page.ctrls[0] as ISampler).ReadStream(br);
                    else page.data.Load(br);
                    page.RefData(true);
                }
            log.Info("Opened " + settingsFile);
        }

        /// <summary>Prints each page's settings into pictures of 400 by 300, a new one where a page is full.</summary>
        private void Print()
        {
            List<Bitmap> sheets = new List<Bitmap>();
            Font ftItem = new Font(Font, FontStyle.Bold);
            // The sheet, its Graphics and y carry over from page to page, so a page continues on
            // the current sheet.
            Bitmap bmp = null;
            Graphics g = null;
            float y = 0;
            foreach (CtrlPage page in pages)
            {
                page.data.I = 0;
                while (true)
                {
                    if (bmp == null)
                    {
                        bmp = new Bitmap(400, 300);
                        sheets.Add(bmp);
                        g = Graphics.FromImage(bmp);
                        g.Clear(Color.White);
                        y = 0;
                    }
                    // True means the page is done and y marks where the next page starts. False
                    // means the sheet is full: bmp is set to null, so the next pass starts a new
                    // 400 by 300 sheet with y back at 0.
                    if (page.data.Print(g, true, bmp.Height, ftItem, Font, Color.Black, Color.DarkBlue, ref y)) break;
                    bmp = null;
                }
            }
            Form preview = new Form { Text = "Print", Size = new Size(440, 700) };
            FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            // Logs only how many rows the sample list has, leaving out the grid's new row.
            if (sampler.PreviewPrintList != null) log.Info("Sample list: " + sampler.PreviewPrintList.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow) + " rows");
            foreach (Bitmap sheet in sheets) flow.Controls.Add(new PictureBox { Image = sheet, Size = sheet.Size, BorderStyle = BorderStyle.FixedSingle });
            preview.Controls.Add(flow);
            // Non-modal: the preview keeps the sheets while it is open.
            preview.Show();
        }

        /// <summary>An injection: names the run's data file and shows it on the sampler.</summary>
        private bool OnAnalyseInject(params int[] chnlNs)
        {
            // Uses the run number after incrementing it, so the first analysis gets 1.
            string file = sampler.Fmt_STR("%N%3n%T", ++runNo, "DalroLor", "user");
            sampler.set_strs(0, Color.Black, file);
            sampler.StartAnimation();
            log.Info("Analysis " + file + " on channels " + string.Join(",", chnlNs));
            return true;
        }

        private void OnAnalyseStop(params int[] chnlNs)
        {
            foreach (int n in chnlNs)
                log.Info("Analysis stopped on channel " + n + ": " + sampler.channels.Find(c => c.N == n).datas.Count + " readings");
        }

        /// <summary>
        /// WinForms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
