/*
 * Valve is a CtrlP that also implements IValve and passes its constructor arguments straight to
 * the base. Percent does nothing here and is virtual for subclasses. The percents field is created
 * with four slots and is not otherwise used in this class.
 */
using HardCtrl;
using GeneralCtrls;
using log4net;
using System.Reflection;

namespace DalroLor
{
    public class Valve : CtrlP, IValve
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public float[] percents = new float[4];

        public Valve(Hard hard,string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
        }

        public virtual void Percent(float[] percents)
        {
        }
    }
}
