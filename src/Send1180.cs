/*
 * Send1180 turns on the inherited sendTmr when it is built, and each tick queues the next entry of
 * sendTmrCmds in round-robin order. A tick does nothing when the instrument is not in use, the
 * port is closed or the array is empty; a null entry is skipped but still uses up its tick.
 * SendCmd only builds a Cmd with display text and adds it to com.sendQueue, under the same checks.
 */
using System;
using System.Text;
using GeneralCtrls;

namespace DalroLor
{
    public class Send1180 : Send
    {
        public Cmd[] sendTmrCmds;
        private int times = 0;
        public Send1180(CtrlP ctrlP)
            : base(ctrlP)
        {
            sendTmr.Enabled = true;
        }
        protected override void sendTmr_Tick(object sender, EventArgs e)
        {
            if (!sendCtrl.IsInsUsing || sendTmrCmds == null || sendTmrCmds.Length == 0 || !sendCtrl.com.IsOpen) return;

            if (sendTmrCmds[times] != null)
            {
                if (sendCtrl.IsInsUsing) SendCmd(sendTmrCmds[times].cmd, sendTmrCmds[times].info);
                else sendTmr.Enabled = false;
            }
            times++;
            if (times >= sendTmrCmds.Length) times = 0;
        }

        public void SendCmd(byte[] sendBytes, string info)
        {
            if (!sendCtrl.IsInsUsing || !sendCtrl.com.IsOpen) return;

            string cmdInfo = "";
            if (sendCtrl.hwc == 160 || sendCtrl.hwc == 194 || sendCtrl.hwc == 208)
                cmdInfo = Encoding.ASCII.GetString(CommUtil.sub(sendBytes, 6, sendBytes.Length - 8));
            string infoString = "[" + sendCtrl.hwc.ToString("X2") + "][" + sendCtrl.com.Name + "]【CMD】:" + info;

            Cmd cmd = new Cmd();
            cmd.cmd = sendBytes;
            cmd.info = infoString;
            cmd.cmdInfo = cmdInfo;
            sendCtrl.com.sendQueue.Enqueue(cmd);
        }
    }
}
