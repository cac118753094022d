namespace DalroLor
{
    /// <summary>
    /// The decoder a control is made with: each frame read from the control's port comes here.
    /// </summary>
    public class Resolve
    {
        /// <summary>
        /// Hands the frame to the control's own resolveData and returns what it made of it.
        /// </summary>
        public virtual string Parse(CtrlP ctrl, byte[] frame)
        {
            return ctrl.resolveData(frame);
        }
    }
}
