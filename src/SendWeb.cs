namespace DalroLor
{
    /// <summary>
    /// Queues GC08's packets on its port as given, as Send10Tv2_11 does for the trigger box.
    /// </summary>
    public class SendWeb : Send10Tv2_11
    {
        public SendWeb(CtrlP ctrlP)
            : base(ctrlP)
        {
        }
    }
}
