/*
 * Builds a GC08 settings page with one tab each for temperatures, temperature program, external
 * events, detectors, EPCs, parameters and network. Each tab gets a Query button, which asks the
 * GC08 for its values, and a Set button, which reads the tab's grids and boxes into the GC08's
 * data types and sends them. The convertData2… methods take replies and fill the same controls.
 * Button handlers catch any exception and show its message, so a bad cell or box stops only that
 * one send. The GC08 is taken from ctrls[0], so the buttons work only after the page has been
 * joined to it.
 */
using GeneralCtrls.HardEntity;
using HardCtrl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static GeneralCtrls.Units.PageUnit;

namespace DalroLor
{
    /// <summary>
    /// 【页面】GC08: one tab a group of settings. Query and Set send what the tab holds to GC08;
    /// each convertData2… shows what came back.
    /// </summary>
    public class PageGC08 : CtrlPage
    {
        protected static DalroLorStrs strs = new DalroLorStrs();
        private DataGridView dgvTemp, dgvProg, dgvEvent, dgvDtcr, dgvEpcs, dgvEpcProg, dgvVersion;
        private TextBox tbInitHold, tbGas, tbMode, tbValue, tbInitMin, tbFileNo, tbInjTime;
        private ComboBox cbEpcMode = new ComboBox();
        private TextBox[] tbNets = new TextBox[6];

        /// <summary>
        /// Cast on each use; this gives null when ctrls[0] is not a GC08.
        /// </summary>
        private GC08 gc { get { return ctrls[0] as GC08; } }

        public PageGC08()
        {
            Name = "GC08";
            data = new CtrlData();
            // Removes whatever tabs the base page created, leaving only the tabs added below.
            tabControl1.TabPages.Clear();

            // The Set handler names dgvTemp before the grid exists; the lambda reads the field
            // only when clicked, by which time the grid has been assigned.
            TabPage tp = AddTab(strs.Temperature, "Temp", (s, e) => gc.TempQry(), (s, e) => gc.TempSet(Rows(dgvTemp,
                r => new TempParamData { tempSet = F(r, 0), tempProtect = F(r, 1), tempCtrl = Convert.ToBoolean(r.Cells[2].Value) })));
            AddButton(tp, "btnTempStart", strs.Start, 166, 6, (s, e) => gc.TempStart());
            AddButton(tp, "btnTempStop", strs.Stop, 246, 6, (s, e) => gc.TempStop());
            // Six fixed zone rows with no new row. Column 3 is read-only and only shows
            // temperatures that come back.
            dgvTemp = AddGrid(tp, "dgvTemp", 36, false, strs.SetTemp, strs.Protection);
            dgvTemp.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = strs.Control });
            dgvTemp.Columns.Add("", strs.Current);
            dgvTemp.Columns[3].ReadOnly = true;
            dgvTemp.Rows.Add(6);
            for (int i = 0; i < 6; i++) dgvTemp.Rows[i].HeaderCell.Value = strs.Zone + " " + (i + 1);

            // float.Parse uses the current culture, and an empty box throws; the handler then
            // shows the message.
            tp = AddTab(strs.TempProg, "Prog", (s, e) => gc.ProgQry(), (s, e) => gc.ProgSet(new TempProgInfo
            {
                initHoldTime = float.Parse(tbInitHold.Text.Trim()),
                tempProgs = Rows(dgvProg, r => new TempProg(F(r, 0), F(r, 1), F(r, 2)))
            }));
            tbInitHold = AddBox(tp, "tbInitHold", strs.InitHold, 6, 40);
            // Allows new rows; Rows leaves the unfilled one out when sending.
            dgvProg = AddGrid(tp, "dgvProg", 70, true, strs.Rate, strs.EndTemp, strs.HoldTime);

            tp = AddTab(strs.Events, "Event", (s, e) => gc.EventQry(), (s, e) => gc.EventSet(Rows(dgvEvent,
                r => new ExtEvent(F(r, 0), F(r, 1), F(r, 2), F(r, 3)))));
            dgvEvent = AddGrid(tp, "dgvEvent", 36, true, strs.Time + " 1", strs.Time + " 2", strs.Time + " 3", strs.Time + " 4");

            // B converts each cell to a byte, so a value above 255 throws an overflow.
            tp = AddTab(strs.Detectors, "Dtcr", (s, e) => gc.DtcrQry(), (s, e) => gc.DtcrSet(Rows(dgvDtcr,
                r => new GCDtcrInfo(B(r, 0), B(r, 1), B(r, 2), B(r, 3), B(r, 4)))));
            dgvDtcr = AddGrid(tp, "dgvDtcr", 36, false, strs.Tag, strs.Polarity, strs.Range, strs.Deduct, strs.Frequency);

            tp = AddTab(strs.Epc, "Epcs", (s, e) => gc.EpcsQry(), (s, e) => gc.EpcsSet(Rows(dgvEpcs,
                r => new EpcData { nameCn = Convert.ToString(r.Cells[0].Value), nameEn = Convert.ToString(r.Cells[1].Value), ctrl = Convert.ToBoolean(r.Cells[2].Value) })));
            dgvEpcs = AddGrid(tp, "dgvEpcs", 36, false, strs.NameCn, strs.NameEn);
            dgvEpcs.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = strs.Control });
            dgvEpcs.Columns.Add("", strs.Mode);
            dgvEpcs.Columns[3].ReadOnly = true;
            // Shortened to make room for the EPC parameter controls from y 162 down.
            dgvEpcs.Height = 120;
            cbEpcMode.Name = "cbEpcMode";
            tp.Controls.Add(new Label { Text = strs.EpcParams, Location = new Point(6, 166), AutoSize = true });
            cbEpcMode.SetBounds(130, 162, 60, 23);
            tp.Controls.Add(cbEpcMode);
            // The mode has to parse as a byte; convertData2EpcsPage fills this list with the modes
            // that came back.
            AddButton(tp, "btnEpcQry", strs.Query, 200, 161, (s, e) => gc.EpcQry(byte.Parse(cbEpcMode.Text.Trim())));
            AddButton(tp, "btnEpcSet", strs.Set, 280, 161, (s, e) => gc.EpcSet(new EpcParam
            {
                epcMode = byte.Parse(cbEpcMode.Text.Trim()),
                gas = byte.Parse(tbGas.Text.Trim()),
                mode = byte.Parse(tbMode.Text.Trim()),
                value = float.Parse(tbValue.Text.Trim()),
                initMin = float.Parse(tbInitMin.Text.Trim()),
                progs = Rows(dgvEpcProg, r => new EpcProg { rate = F(r, 0), value = F(r, 1), holdTime = F(r, 2) })
            }));
            tbGas = AddBox(tp, "tbGas", strs.Gas, 6, 194);
            tbMode = AddBox(tp, "tbMode", strs.Mode, 250, 194);
            tbValue = AddBox(tp, "tbValue", strs.Value, 6, 222);
            tbInitMin = AddBox(tp, "tbInitMin", strs.InitTime, 250, 222);
            dgvEpcProg = AddGrid(tp, "dgvEpcProg", 250, true, strs.Rate, strs.Value, strs.HoldTime);
            dgvEpcProg.Height = 120;

            tp = AddTab(strs.Params, "Param", (s, e) => gc.ParamQry(), (s, e) => gc.ParamSet(new ParamData
            {
                fileNo = byte.Parse(tbFileNo.Text.Trim()),
                injTime = float.Parse(tbInjTime.Text.Trim())
            }));
            tbFileNo = AddBox(tp, "tbFileNo", strs.FileNo, 6, 40);
            tbInjTime = AddBox(tp, "tbInjTime", strs.InjTime, 6, 68);
            dgvVersion = AddGrid(tp, "dgvVersion", 100, false, strs.Type, strs.Version);
            dgvVersion.ReadOnly = true;

            // NetSet gets six trimmed texts in the order of tbNets.
            tp = AddTab(strs.Network, "Net", (s, e) => gc.NetQry(), (s, e) => gc.NetSet(tbNets.Select(t => t.Text.Trim()).ToList()));
            string[] netNames = { strs.LocalIp, strs.SubnetMask, strs.Gateway, strs.UdpHost, strs.UdpTarget, strs.UdpServer };
            // The boxes are 28 apart, at y = 40, 68, …, 180.
            for (int i = 0; i < 6; i++) tbNets[i] = AddBox(tp, "tbNet" + i, netNames[i], 6, 40 + i * 28);
        }

        /// <summary>A tab with its Query and Set buttons, named btn{name}Qry and btn{name}Set.</summary>
        private TabPage AddTab(string text, string name, EventHandler qry, EventHandler set)
        {
            TabPage tp = new TabPage(text);
            tp.AutoScroll = true;
            // Query always sits at x 6 and Set at x 86, leaving room for extra buttons from x 166.
            AddButton(tp, "btn" + name + "Qry", strs.Query, 6, 6, qry);
            AddButton(tp, "btn" + name + "Set", strs.Set, 86, 6, set);
            tabControl1.TabPages.Add(tp);
            return tp;
        }

        /// <summary>A button whose click shows the message of what it throws, and goes on.</summary>
        private static void AddButton(TabPage tp, string name, string text, int x, int y, EventHandler click)
        {
            Button b = new Button { Name = name, Text = text, Location = new Point(x, y) };
            b.Click += (s, e) =>
            {
                try { click(s, e); }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            };
            tp.Controls.Add(b);
        }

        private static TextBox AddBox(TabPage tp, string name, string label, int x, int y)
        {
            tp.Controls.Add(new Label { Text = label, Location = new Point(x, y + 3), AutoSize = true });
            // The box starts 124 pixels right of its label, at the label's height.
            TextBox tb = new TextBox { Name = name, Location = new Point(x + 124, y), Width = 110 };
            tp.Controls.Add(tb);
            return tb;
        }

        private static DataGridView AddGrid(TabPage tp, string name, int y, bool addRows, params string[] columns)
        {
            // With addRows true the grid shows an extra new row, which Rows skips.
            DataGridView dgv = new DataGridView { Name = name, Location = new Point(6, y), Size = new Size(640, 200), AllowUserToAddRows = addRows, RowHeadersWidth = 70 };
            foreach (string c in columns) dgv.Columns.Add("", c);
            tp.Controls.Add(dgv);
            return dgv;
        }

        /// <summary>One entry per row, the new row left out.</summary>
        private static List<T> Rows<T>(DataGridView dgv, Func<DataGridViewRow, T> make)
        {
            List<T> list = new List<T>();
            // Leaving the new row out means an untouched blank row is never sent as zeros.
            foreach (DataGridViewRow r in dgv.Rows) if (!r.IsNewRow) list.Add(make(r));
            return list;
        }

        /// <summary>
        /// A null cell converts to 0, while an empty-string cell throws a format error.
        /// </summary>
        private static float F(DataGridViewRow r, int i) { return Convert.ToSingle(r.Cells[i].Value); }
        private static byte B(DataGridViewRow r, int i) { return Convert.ToByte(r.Cells[i].Value); }

        private static void Fill<T>(DataGridView dgv, IEnumerable<T> list, Func<T, object[]> cells)
        {
            // Replaces every row, so a shorter reply leaves no stale rows behind.
            dgv.Rows.Clear();
            foreach (T t in list) dgv.Rows.Add(cells(t));
        }

        /// <summary>Grows the grid to n rows, keeping what the rows hold.</summary>
        private static void Grow(DataGridView dgv, int n)
        {
            // Only adds rows, never removes them, so cells past a shorter list keep their old
            // values.
            if (dgv.Rows.Count < n) dgv.Rows.Add(n - dgv.Rows.Count);
        }

        public void convertData2TempPage(List<TempParam> tempParams, List<bool> enables, List<float> temps)
        {
            // Always fills six zones, so each list that is not null needs at least six items; a
            // null list leaves its columns as they were.
            for (int i = 0; i < 6; i++)
            {
                if (tempParams != null) { dgvTemp[0, i].Value = tempParams[i].tempSet; dgvTemp[1, i].Value = tempParams[i].tempProtect; }
                if (enables != null) dgvTemp[2, i].Value = enables[i];
                // One decimal place: 123.456 shows as "123.5".
                if (temps != null) dgvTemp[3, i].Value = temps[i].ToString("F1");
            }
        }

        public void convertData2ProgPage(TempProgInfo info)
        {
            tbInitHold.Text = info.initHoldTime.ToString();
            // Every entry in tempProgs has to be a TempProg, or Cast throws.
            Fill(dgvProg, info.tempProgs.Cast<TempProg>(), p => new object[] { p.rate, p.endTemp, p.holdTime });
        }

        public void convertData2EventPage(List<ExtEvent> events)
        {
            Fill(dgvEvent, events, e => new object[] { e.time0, e.time1, e.time2, e.time3 });
        }

        public void convertData2DtcrPage(List<GCDtcrInfo> dtcrs)
        {
            Fill(dgvDtcr, dtcrs, d => new object[] { d.tag, d.polar, d.range, d.deduct, d.freq });
        }

        public void convertData2EpcsPage(List<CEName> names, List<bool> ctrls, List<byte> modes)
        {
            if (names != null)
            {
                // The names, control flags and modes each grow the grid to their own length, so
                // rows are added up to the longest list.
                Grow(dgvEpcs, names.Count);
                for (int i = 0; i < names.Count; i++) { dgvEpcs[0, i].Value = names[i].cn; dgvEpcs[1, i].Value = names[i].en; }
            }
            if (ctrls != null)
            {
                Grow(dgvEpcs, ctrls.Count);
                for (int i = 0; i < ctrls.Count; i++) dgvEpcs[2, i].Value = ctrls[i];
            }
            if (modes != null)
            {
                Grow(dgvEpcs, modes.Count);
                for (int i = 0; i < modes.Count; i++) dgvEpcs[3, i].Value = modes[i];
                // The mode drop-down is rebuilt from the modes just received.
                cbEpcMode.Items.Clear();
                foreach (byte m in modes) cbEpcMode.Items.Add(m);
            }
        }

        public void convertData2EpcPage(EpcParam epc)
        {
            cbEpcMode.Text = epc.epcMode.ToString();
            tbGas.Text = epc.gas.ToString();
            tbMode.Text = epc.mode.ToString();
            tbValue.Text = epc.value.ToString();
            tbInitMin.Text = epc.initMin.ToString();
            Fill(dgvEpcProg, epc.progs, p => new object[] { p.rate, p.value, p.holdTime });
        }

        public void convertData2ParamPage(byte? fileNo, float? injTime, List<HardVersion> versions)
        {
            // A null value leaves its box unchanged.
            if (fileNo != null) tbFileNo.Text = fileNo.ToString();
            if (injTime != null) tbInjTime.Text = injTime.ToString();
            if (versions != null) Fill(dgvVersion, versions, v => new object[] { v.type, v.version });
        }

        public void convertData2NetPage(List<string> nets)
        {
            // The list needs at least six entries, in the order of the box labels.
            for (int i = 0; i < 6; i++) tbNets[i].Text = nets[i];
        }
    }
}
