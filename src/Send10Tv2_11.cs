/*
 * Queues raw byte commands on the control's port, labelled with the port name and the hardware
 * code in two-digit hex, so hwc 10 becomes "[0A]".
 */
using GeneralCtrls;

namespace DalroLor
{
    public class Send10Tv2_11 : Send
    {
        public Send10Tv2_11(CtrlP ctrlP)
            : base(ctrlP)
        {
        }

        public void SendCmd(byte[] value, string info)
        {
            // Commands are dropped, not queued, while the control is unused or its port is closed.
            if (!sendCtrl.IsInsUsing || !sendCtrl.com.IsOpen) return;
            string str = "[" + sendCtrl.hwc.ToString("X2") + "][" + sendCtrl.com.Name + "]【CMD】:" + info;
            Cmd cmd = new Cmd();
            cmd.cmd = value;
            cmd.info = str;
            sendCtrl.com.sendQueue.Enqueue(cmd);
        }
    }
}
