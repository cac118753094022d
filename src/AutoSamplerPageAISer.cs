/*
 * Edits an AISer autosampler's injection list in a grid and drives a run row by row from the
 * triggers the sampler reports. Start commits the grid into SmplData.injs, starts the sampler and
 * sends row 0. Each EndSeq trigger sends the next row until the list runs out; then EndOrAbort
 * stops the sampler and enables injection again. An Analyse trigger starts fresh acquisition on
 * every channel of the sampler and passes their numbers to AnalyseInject. Triggers can come from
 * other threads, so EnumTrig passes them to the UI thread once the page has a handle.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// 【页面】AISer autosampler: the injection list, Start, Pause and Stop. A run goes through the
    /// rows in turn, each one a sequence of injections on its vial.
    /// </summary>
    public class AutoSamplerPageAISer : SamplerPPage
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public enum Trig { StartSeq, Analyse, EndAnalyse, EndSeq, NoVial }
        private Trig enumTrig;
        /// <summary>
        /// Set by the sampler, also from System.Timers threads; the page acts on it on the UI
        /// thread, or at once while it has no handle.
        /// </summary>
        public Trig EnumTrig
        {
            get { return enumTrig; }
            set
            {
                enumTrig = value;
                // BeginInvoke returns before Trigged runs, and enumTrig may already hold a later
                // value by then; that is why Trigged gets the value as a parameter and does not
                // read the field.
                if (IsHandleCreated && InvokeRequired) BeginInvoke(new Action<Trig>(Trigged), value);
                else Trigged(value);
            }
        }
        /// <summary>The row the run is on.</summary>
        private int row;
        /// <summary>
        /// Shows the message of any exception a button throws, as well as the NoVial notice.
        /// </summary>
        private Label lbInfo = new Label();

        public AutoSamplerPageAISer()
        {
            Name = "AutoSampler";
            data = new AutoSmplDataAISer();
            InsPanel = new AutoSmplPanelAISer(this);

            // The five columns are in the order ref_data reads them, indexes 0 to 4.
            dgvList.Dock = DockStyle.Fill;
            foreach (string col in new string[] { strs.AutoSmpl_VialNo, strs.AutoSmpl_Injections, strs.AutoSmpl_Volume, strs.AutoSmpl_Time, strs.AutoSmpl_Washes })
                dgvList.Columns.Add(col, col);
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            AddButton(bar, strs.AutoSmpl_Start, (s, e) => Start());
            // Pause goes straight to the sampler and changes neither row nor the list.
            AddButton(bar, strs.AutoSmpl_Pause, (s, e) => (ctrls[0] as AutoSamplerAISer).PauseSample());
            AddButton(bar, strs.AutoSmpl_Stop, (s, e) => EndOrAbort());
            lbInfo.Name = "lbInfo";
            lbInfo.AutoSize = true;
            lbInfo.Margin = new Padding(8);
            bar.Controls.Add(lbInfo);
            tpHardParas.Controls.Add(dgvList);
            tpHardParas.Controls.Add(bar);
        }

        private void AddButton(FlowLayoutPanel bar, string text, EventHandler click)
        {
            Button b = new Button { Text = text };
            b.Click += (s, e) =>
            {
                // Exceptions are logged and shown in lbInfo, and do not leave the click handler.
                try { click(s, e); }
                catch (Exception ex)
                {
                    log.Error(ex.Message);
                    lbInfo.Text = ex.Message;
                }
            };
            bar.Controls.Add(b);
        }

        protected override void ref_data(bool read)
        {
            SmplData d = data as SmplData;
            if (read)
            {
                // Rebuilds the grid from injs; every entry has to be an InjectionAISer for its
                // wash count.
                dgvList.Rows.Clear();
                foreach (Injection inj in d.injs)
                    dgvList.Rows.Add(inj.injNo, inj.injNum, inj.volumn, inj.time, (inj as InjectionAISer).washNum);
            }
            else
            {
                // Builds a new array with the new row skipped. A bad cell throws from Cell before
                // d.injs is assigned, so the old list stays.
                List<Injection> injs = new List<Injection>();
                foreach (DataGridViewRow r in dgvList.Rows)
                {
                    if (r.IsNewRow) continue;
                    InjectionAISer inj = new InjectionAISer();
                    inj.injNo = Cell<int>(r, 0);
                    inj.injNum = Cell<int>(r, 1);
                    inj.volumn = Cell<float>(r, 2);
                    inj.time = Cell<float>(r, 3);
                    inj.washNum = Cell<int>(r, 4);
                    injs.Add(inj);
                }
                d.injs = injs.ToArray();
            }
        }

        /// <summary>A cell's number; a blank or non-numeric cell throws its column's format message.</summary>
        private T Cell<T>(DataGridViewRow r, int i)
        {
            // A blank cell's null cannot become an int, and "12.5" does not parse as one; both end
            // in, for example, "Washes has a wrong format".
            try { return (T)Convert.ChangeType(r.Cells[i].Value, typeof(T)); }
            catch (Exception) { throw new Exception(dgvList.Columns[i].HeaderText + strs.Error_Format); }
        }

        /// <summary>
        /// Takes the list and starts its first row; throws Error_WaitToPause while the sampler is
        /// not paused.
        /// </summary>
        public void Start()
        {
            AutoSamplerAISer smpl = ctrls[0] as AutoSamplerAISer;
            FinishEdit();
            ref_data(false);
            // The grid is committed before the sampler starts; with an empty list, injs[0] then
            // throws after StartSample(true), and the button shows the message.
            smpl.StartSample(true);
            lbInfo.Text = "";
            // Each run starts again from the first row.
            row = 0;
            if (onInjectEnabled != null) onInjectEnabled(false);
            smpl.StartSampleSeq((data as SmplData).injs[row] as InjectionAISer);
        }

        /// <summary>Stops the sampler and ends the run.</summary>
        public override void EndOrAbort()
        {
            (ctrls[0] as AutoSamplerAISer).StartSample(false);
            // Enables injection again once the run has ended.
            if (onInjectEnabled != null) onInjectEnabled(true);
        }

        private void Trigged(Trig trig)
        {
            AutoSamplerAISer smpl = ctrls[0] as AutoSamplerAISer;
            Injection[] injs = (data as SmplData).injs;
            log.Debug("Trig " + trig + ", row " + row);
            switch (trig)
            {
                case Trig.StartSeq:
                    // Reports the row whose sequence has just begun.
                    if (onChooseSampleRow != null) onChooseSampleRow(row);
                    break;
                case Trig.Analyse:
                    List<int> chnlNs = new List<int>();
                    foreach (Channel c in smpl.channels)
                    {
                        // ChnlSample(true) drops the channel's earlier readings and starts
                        // recording.
                        c.ChnlSample(true);
                        chnlNs.Add(c.N);
                    }
                    AnalyseInject(chnlNs.ToArray());
                    break;
                case Trig.EndSeq:
                    // The next row, or the end of the run after the last row.
                    if (++row < injs.Length) smpl.StartSampleSeq(injs[row] as InjectionAISer);
                    else EndOrAbort();
                    break;
                case Trig.NoVial:
                    // Shows the vial of the current row; the run does not move to the next row.
                    lbInfo.Text = strs.AutoSmpl_NoVial + ": " + injs[row].injNo;
                    break;
            }
        }

        public void AnalyStop(int[] chnlNs)
        {
            // Passes the stopped channels on when a stop callback is set.
            if (onAnalyseStop != null) onAnalyseStop(chnlNs);
        }
    }
}
