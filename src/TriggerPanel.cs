using HardCtrl;

namespace DalroLor
{
    /// <summary>Draws the trigger box and its delay.</summary>
    public class TriggerPanel : CtrlPanel
    {
        public TriggerPanel(CtrlPage owner)
            : base(owner)
        {
        }
    }
}
