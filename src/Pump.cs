using GeneralCtrls;
using HardCtrl;
using System;

namespace DalroLor
{
    /// <summary>
    /// A pump. Pressures are kept in unit 0 (bar); status is 0 stopped, 1 running, 2 washing. The
    /// base records what it is told; each pump sends it on.
    /// </summary>
    public class Pump : CtrlP
    {
        public byte status;
        public float flowRate;
        public float press;
        public float minPress;
        public float maxPress;
        public int unit;
        public float defaultFlow = 1f;
        public float defaultMinPress = 0f;
        public float defaultMaxPress = 400f;

        public Pump(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
        }

        public virtual void Run(bool start)
        {
            status = start ? (byte)1 : (byte)0;
        }

        public virtual void Flow(float flow)
        {
            validateFlow(flow);
            flowRate = flow;
        }

        public virtual void PressLimit(float minPress, float maxPress)
        {
            validatePress(minPress, maxPress);
            this.minPress = minPress;
            this.maxPress = maxPress;
        }

        public virtual void Wash(float flow, float min)
        {
            validateWash(min);
            validateFlow(flow);
            flowRate = flow;
        }

        public virtual void validateFlow(float flow)
        {
            if (flow < 0f || flow > 10f) throw new Exception("Flow must be 0-10 ml/min");
        }

        public virtual void validatePress(float minPress, float maxPress)
        {
            if (minPress < 0f || minPress >= maxPress) throw new Exception("Pressure limits must be 0 <= min < max");
            if (maxPress > defaultMaxPress) throw new Exception("Max pressure must be at most " + defaultMaxPress + " bar");
        }

        /// <summary>A wash's timer takes whole milliseconds from 1 up.</summary>
        public void validateWash(float min)
        {
            if ((int)(min * 60000) <= 0) throw new Exception("Wash time must be above 0 min");
        }
    }

    /// <summary>
    /// The Ple10 pump speaks as the TJ0. pressStartTime is when the pressure graph's time starts;
    /// null after the graph is cleared.
    /// </summary>
    public class PumpPle10 : PumpTJ0
    {
        public DateTime? pressStartTime;

        public PumpPle10(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
        }

        /// <summary>
        /// Each pressure a CC reply sets goes to the open pressure graph: seconds since
        /// pressStartTime, which the first point after a clear restarts, against psi.
        /// </summary>
        public override string resolveData(byte[] datas)
        {
            string str = base.resolveData(datas);
            // Only a parsed CC reply answers with this text and no "出错".
            if (!str.StartsWith("解析到当前压力") || str.Contains("出错")) return str;
            GraphForm graph = CtrlPage is PumpPagePle10 ? (CtrlPage as PumpPagePle10).graphForm : null;
            if (graph == null || !graph.Visible) return str;
            if (pressStartTime == null) pressStartTime = DateTime.Now;
            graph.AddPoint((DateTime.Now - pressStartTime.Value).TotalSeconds, Util.convertPressUnit(press, 0, 2).Value);
            return str;
        }
    }

    /// <summary>
    /// A column oven: temp is its current temperature, 0 while unknown.
    /// </summary>
    public class Thermostat : CtrlP
    {
        public float temp;

        public Thermostat(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {
        }
    }
}
