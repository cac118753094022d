/*
 * Checks that Trigger10Tv2_11 queues one frame for TriggerStart and then one for TriggerEnd, with
 * byte 9 set to 0x01 for start and 0x00 for end. The assembly attribute makes every test in this
 * assembly run one at a time.
 */
using DalroLor;
using GeneralCtrls;
using HardCtrl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TriggerTests
    {
        [Fact]
        public void TriggerStartAndEndQueueTheirFrames()
        {
            Com com = new Com("Trigger");
            com.Open();
            Trigger10Tv2_11 trigger = new Trigger10Tv2_11(new Hard(), "Trigger", 0x10, com, new Resolve());
            trigger.TriggerStart();
            trigger.TriggerEnd();
            Assert.Equal(2, com.sendQueue.Count);
            Assert.Equal(0x01, com.sendQueue.Dequeue().cmd[9]);
            Assert.Equal(0x00, com.sendQueue.Dequeue().cmd[9]);
        }
    }
}
