/*
 * Pump page for PumpPle10 pumps with an optional pressure graph. A config.ini setting shows the
 * graph button, and the button opens a GraphForm. The form's clear callback, like enabling the
 * controls, resets each pump's pressure start time.
 */
using GeneralCtrls;
using HardCtrl;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalroLor
{
    public class PumpPagePle10 : PumpPage
    {
        public GraphForm graphForm ;
        private Button btnPressGraph;
        private IContainer components = null;

        public PumpPagePle10()
        {
            InitializeComponent();

            Name = strs.Pump;
            data = new PumpDataPle10();
            InsPanel = new PumpPanel(this);

            // The file is read from the program's startup folder, and the button shows only when
            // the value read is exactly "true", case-sensitive.
            FileService file = new FileService(Application.StartupPath + @"\config.ini");
            bool b = file.ReadValue("config", "false", "pumpGraph").Equals("true");
            this.btnPressGraph.Visible = b;
        }


        public override void CtrlsEnabledChanged(bool enabled)
        {
            if (enabled)
            {
                // Enabling the controls restarts the graph's time base.
                ClearGraph();
            }
            base.CtrlsEnabledChanged(enabled);
        }

        private void btnPressGraph_Click(object sender, EventArgs e)
        {
            ClearGraph();
            // A shown form is kept, while a missing or hidden one is replaced by a new one.
            if (graphForm == null || !graphForm.Visible)
            {
                graphForm = new GraphForm("Pressure", "s", "psi");
                graphForm.onClear = new GraphForm.OnClear(ClearGraph);
                graphForm.Show();
            }
        }

        private void ClearGraph()
        {
            for (int i = 0; i < ctrls.Length; i++)
            {
                // Only pumps are touched, and each one's pressure start time is cleared.
                if (ctrls[i] is Pump)
                {
                    (ctrls[i] as PumpPle10).pressStartTime = null;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnPressGraph = new Button();
            this.tpHardParas.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpHardParas
            // 
            this.tpHardParas.Controls.Add(this.btnPressGraph);
            this.tpHardParas.Controls.SetChildIndex(this.btnPressGraph, 0);
            // 
            // tpShows
            // 
            this.tpShows.Size = new Size(1009, 290);
            // 
            // btnPressGraph
            // 
            this.btnPressGraph.Location = new Point(768, 12);
            this.btnPressGraph.Name = "btnPressGraph";
            this.btnPressGraph.Size = new Size(75, 23);
            this.btnPressGraph.TabIndex = 19;
            this.btnPressGraph.Text = "PressGraph";
            this.btnPressGraph.UseVisualStyleBackColor = true;
            this.btnPressGraph.Click += new EventHandler(this.btnPressGraph_Click);
            // 
            // PumpPagePle10
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "PumpPagePle10";
            this.tpHardParas.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
