/*
 * Base command sender tied to one control: it owns a Windows Forms timer set to 500 ms and not
 * started here, whose Tick calls a handler that subclasses override.
 */
using System;
using System.Windows.Forms;

namespace DalroLor
{
    public class Send
    {
        protected CtrlP sendCtrl;
        public Timer sendTmr = new Timer();

        public Send(CtrlP ctrlP)
        {
            this.sendCtrl = ctrlP;
            sendTmr = new Timer();
            sendTmr.Interval = 500;
            sendTmr.Tick += new EventHandler(sendTmr_Tick);
        }

        protected virtual void sendTmr_Tick(object sender, EventArgs e)
        {
        }
    }
}
