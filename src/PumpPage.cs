/*
 * Keeps the pump page's settings and binds them to five text boxes. ref_data moves values between
 * the boxes and PumpDataBJ0. Starting or stopping the page's controls pushes the limits and flow
 * to each Pump and runs or stops it. The wash button reads the boxes and calls each Pump's Wash.
 * PumpPanel draws the first pump's state under a pump body.
 */
using HardCtrl;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DalroLor
{
    /// <summary>
    /// Pump settings: flow (ml/min) and the pressure limits (bar), and the wash flow and minutes.
    /// </summary>
    public class PumpDataBJ0 : CtrlData
    {
        /// <summary>
        /// Save and Load handle these five floats in this order, so a new field must go into both
        /// at the same place.
        /// </summary>
        public float flow;
        public float minPress;
        public float maxPress;
        public float washFlow;
        public float washMin;

        /// <summary>
        /// The defaults pass the Pump checks: max 250 is within defaultMaxPress 400, and 5 wash
        /// minutes is 300000 ms, above 0.
        /// </summary>
        public override void DefaultData()
        {
            base.DefaultData();
            insWinWidth = 120;
            flow = 1;
            minPress = 0;
            maxPress = 250;
            washFlow = 5;
            washMin = 5;
        }

        /// <summary>
        /// Copies the fields only after the base accepts obj; when the base refuses, the values
        /// stay as they were and false is returned.
        /// </summary>
        public override bool LoadFrom(object obj)
        {
            if (!base.LoadFrom(obj)) return false;
            PumpDataBJ0 data = obj as PumpDataBJ0;
            flow = data.flow;
            minPress = data.minPress;
            maxPress = data.maxPress;
            washFlow = data.washFlow;
            washMin = data.washMin;
            return true;
        }

        public override void Save(BinaryWriter bw)
        {
            // The base data goes first. Load reads it back first too, so the two methods must stay
            // in step or saved files read shifted values.
            base.Save(bw);
            bw.Write(flow);
            bw.Write(minPress);
            bw.Write(maxPress);
            bw.Write(washFlow);
            bw.Write(washMin);
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);
            flow = br.ReadSingle();
            minPress = br.ReadSingle();
            maxPress = br.ReadSingle();
            washFlow = br.ReadSingle();
            washMin = br.ReadSingle();
        }
    }

    /// <summary>
    /// Adds no fields, so it saves and loads exactly as PumpDataBJ0.
    /// </summary>
    public class PumpDataPle10 : PumpDataBJ0
    {
    }

    /// <summary>
    /// 【页面】输液泵: flow and pressure limits, applied and run with the instrument, and a timed
    /// wash.
    /// </summary>
    public class PumpPage : CtrlPage
    {
        protected static DalroLorStrs strs = new DalroLorStrs();
        protected TextBox tbFlow = new TextBox();
        protected TextBox tbMinPress = new TextBox();
        protected TextBox tbMaxPress = new TextBox();
        protected TextBox tbWashFlow = new TextBox();
        protected TextBox tbWashMin = new TextBox();
        protected Button btnWash = new Button();

        public PumpPage()
        {
            // Rows sit 28 px apart from y 12 (12, 40, 68, 96, 124). After the loop y is 152, so
            // the wash button at y-29 = 123 lines up with the wash-minutes row.
            int y = 12;
            foreach (object[] row in new object[][] {
                new object[] { strs.Flow, tbFlow }, new object[] { strs.MinPress, tbMinPress },
                new object[] { strs.MaxPress, tbMaxPress }, new object[] { strs.WashFlow, tbWashFlow },
                new object[] { strs.WashTime, tbWashMin } })
            {
                tpHardParas.Controls.Add(new Label { Text = (string)row[0], Location = new Point(6, y + 3), AutoSize = true });
                TextBox tb = (TextBox)row[1];
                tb.Location = new Point(150, y);
                tb.Width = 70;
                // The label text in Tag names the field in the format-error message.
                tb.Tag = row[0];
                tb.Validating += new CancelEventHandler(tb_Validating);
                tpHardParas.Controls.Add(tb);
                y += 28;
            }
            btnWash.Text = strs.Wash;
            btnWash.Location = new Point(230, y - 29);
            btnWash.Click += new EventHandler(btnWash_Click);
            tpHardParas.Controls.Add(btnWash);
        }

        protected override void ref_data(bool read)
        {
            PumpDataBJ0 d = data as PumpDataBJ0;
            if (read)
            {
                tbFlow.Text = d.flow.ToString();
                tbMinPress.Text = d.minPress.ToString();
                tbMaxPress.Text = d.maxPress.ToString();
                tbWashFlow.Text = d.washFlow.ToString();
                tbWashMin.Text = d.washMin.ToString();
            }
            else
            {
                // float.Parse throws FormatException on text it cannot read. btnWash_Click catches
                // it and shows the message.
                d.flow = float.Parse(tbFlow.Text.Trim());
                d.minPress = float.Parse(tbMinPress.Text.Trim());
                d.maxPress = float.Parse(tbMaxPress.Text.Trim());
                d.washFlow = float.Parse(tbWashFlow.Text.Trim());
                d.washMin = float.Parse(tbWashMin.Text.Trim());
            }
        }

        /// <summary>Started: each pump takes the limits and the flow and runs. Stopped: it stops.</summary>
        public override void CtrlsEnabledChanged(bool enabled)
        {
            PumpDataBJ0 d = data as PumpDataBJ0;
            foreach (Ctrl c in ctrls)
            {
                Pump pump = c as Pump;
                if (pump == null) continue;
                if (enabled)
                {
                    // The limits and flow are set before Run, so the pump starts with them. When
                    // the controls are disabled, only Run(false) is called.
                    pump.PressLimit(d.minPress, d.maxPress);
                    pump.Flow(d.flow);
                }
                pump.Run(enabled);
            }
        }

        /// <summary>
        /// Refuses an empty or non-numeric field, and a flow or limits that a pump refuses, with
        /// their message.
        /// </summary>
        private void tb_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = sender as TextBox;
            try
            {
                // Any box that is not a number fails here. The wash-minutes box gets no further
                // check; that happens in Wash when the button is pressed.
                float value = float.Parse(tb.Text);
                foreach (Ctrl c in ctrls)
                {
                    Pump pump = c as Pump;
                    if (pump == null) continue;
                    // Flow and wash flow use the flow check: 12 is refused as above 10. Either
                    // pressure box re-parses both boxes. Min 300 with max 250 is refused, since
                    // min must be below max.
                    if (tb == tbFlow || tb == tbWashFlow) pump.validateFlow(value);
                    else if (tb != tbWashMin) pump.validatePress(float.Parse(tbMinPress.Text), float.Parse(tbMaxPress.Text));
                }
            }
            catch (FormatException)
            {
                MessageBox.Show(tb.Tag + strs.Error_Format);
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                e.Cancel = true;
            }
        }

        private void btnWash_Click(object sender, EventArgs e)
        {
            try
            {
                // Reads the current box text first, so the wash uses what is shown even if the
                // page data was not yet updated. Wash refuses minutes that round to 0 ms, such as
                // 0.00001.
                ref_data(false);
                PumpDataBJ0 d = data as PumpDataBJ0;
                foreach (Ctrl c in ctrls)
                    if (c is Pump) (c as Pump).Wash(d.washFlow, d.washMin);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }

    /// <summary>
    /// Draws the first pump: its state, pressure (bar) and flow.
    /// </summary>
    public class PumpPanel : CtrlPanel
    {
        protected static DalroLorStrs strs = new DalroLorStrs();

        public PumpPanel(CtrlPage owner)
            : base(owner)
        {
        }

        public string Info()
        {
            // Only ctrls[0] is shown. An empty list, or a first control that is not a Pump, gives
            // "".
            Pump pump = ctrls.Length > 0 ? ctrls[0] as Pump : null;
            if (pump == null) return "";
            // Status 1 shows running and 2 washing; any other value shows stopped.
            string state = pump.status == 1 ? strs.Running : pump.status == 2 ? strs.Washing : strs.Stopped;
            return pump.Name + "\n" + state + "\n" + pump.press.ToString("0.0") + " bar\n" + pump.flowRate + " ml/min";
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The body fills from 30% to 60% of the height with 10 px side margins. The pipe runs
            // from its right edge to the panel edge at the rtYs[0] fraction of the height. Info
            // text goes just below it.
            RectangleF body = new RectangleF(10, Height * 0.3f, Width - 20, Height * 0.3f);
            g.FillRectangle(Brushes.LightSteelBlue, body);
            g.DrawRectangle(Pens.Gray, body.X, body.Y, body.Width, body.Height);
            float y = Height * rtYs[0];
            DrawPipe(g, BackColor, new PointF[] { new PointF(body.Right, y), new PointF(Width, y) });
            DrawTxt(g, Info(), 12, body.Bottom + 4, StringAlignment.Near, Color.Black);
        }
    }
}
