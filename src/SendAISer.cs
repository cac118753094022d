/*
 * Text-protocol sender: SendCmd encodes a command as ASCII followed by CR LF and queues it on the
 * control's port. The timer, started at construction, sends the entries of sendTmrCmds in turn.
 */
using GeneralCtrls;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace DalroLor
{
    public class SendAISer : Send
    {
        public List<string[]> sendTmrCmds;
        /// <summary>
        /// 定时命令发送次数
        /// </summary>
        private int times = 0;

        public SendAISer(CtrlP ctrlP)
            : base(ctrlP)
        {
            sendTmr.Enabled = true;
        }

        protected override void sendTmr_Tick(object sender, EventArgs e)
        {
            if (!sendCtrl.IsInsUsing || sendTmrCmds == null || sendTmrCmds.Count == 0 || !sendCtrl.com.IsOpen) return;
            // A null entry sends nothing but still uses up its tick.
            if (sendTmrCmds[times] != null)
            {
                if (sendCtrl.IsInsUsing) SendCmd(sendTmrCmds[times][0], sendTmrCmds[times][1]);
                else sendTmr.Enabled = false;
            }
            times++;
            // The index wraps after the last entry, so with three entries the ticks send 0, 1, 2,
            // 0, 1.
            if (!(times < sendTmrCmds.Count)) times = 0;
        }

        /// <summary>
        /// 实际发送命令
        /// </summary>
        /// <param name="data"></param>
        /// <param name="info"></param>
        public void SendCmd(string data, string info)
        {
            // Commands are dropped, not queued, while the control is unused or its port is closed.
            if (!sendCtrl.IsInsUsing || !sendCtrl.com.IsOpen) return;
            string str = "[" + sendCtrl.hwc.ToString("X2") + "][" + sendCtrl.com.Name + "]【CMD】:" + info;
            Cmd cmd = new Cmd();
            cmd.cmd = Encoding.ASCII.GetBytes(data + "\r\n");
            cmd.info = str;
            cmd.cmdInfo = data;
            sendCtrl.com.sendQueue.Enqueue(cmd);
        }
    }
}
