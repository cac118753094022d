/*
 * Trigger control that queues one of two fixed 11-byte frames on its port through Send10Tv2_11.
 * The start and end frames differ only in the second-to-last byte, which is 1 for start and 0 for
 * end.
 */
using GeneralCtrls;

namespace DalroLor
{
    public class Trigger10Tv2_11 : CtrlP
    {
        private Send10Tv2_11 send;
        public Trigger10Tv2_11(HardCtrl.Hard hard, string name, byte hwc, Com com, Resolve resolve)
            :base(hard,name,hwc,com,resolve)
        {
            send = new Send10Tv2_11(this);
        }

        public void TriggerStart()
        {
            send.SendCmd(new byte[] { 0x27, 0x06, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x2E }, "触发开始");
        }
        public void TriggerEnd()
        {
            send.SendCmd(new byte[] { 0x27, 0x06, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x2E }, "触发结束");
        }
    }
}
