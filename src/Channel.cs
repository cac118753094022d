using HardCtrl;
using System.Collections.Generic;

namespace DalroLor
{
    /// <summary>
    /// One acquisition channel. It has no port: its work site or GC08 hands it each reading.
    /// </summary>
    public class Channel : CtrlP
    {
        public int N;
        public int freq = -1;
        public float zero_mAu;
        /// <summary>The latest reading less zero_mAu.</summary>
        public float lst_mAu;
        public string chnlUnit = "mV";
        /// <summary>External trigger keys, taken at the next reading.</summary>
        public Queue<byte> keyQueue = new Queue<byte>();
        /// <summary>The readings recorded since acquisition started.</summary>
        public List<float> datas = new List<float>();
        public bool sampling;

        public Channel(Hard hard, string name, int n)
            : base(hard, name, 0, null, null)
        {
            N = n;
        }

        public virtual void SetFreq(int freq)
        {
            this.freq = freq;
        }

        public void Parse(float value)
        {
            while (keyQueue.Count > 0) Key(keyQueue.Dequeue());
            lst_mAu = value - zero_mAu;
            if (sampling) datas.Add(lst_mAu);
        }

        /// <summary>Starts acquisition afresh, or stops it.</summary>
        public void ChnlSample(bool start)
        {
            if (start) datas = new List<float>();
            sampling = start;
        }

        /// <summary>
        /// An external trigger, as the channel's settings say: 0 only starts, 1 starts afresh each
        /// time, 2 starts and stops in turn. Ignored when extUse is off.
        /// </summary>
        private void Key(byte key)
        {
            ChnlData data = CtrlPage == null ? null : CtrlPage.data as ChnlData;
            if (data == null || !data.extUse) return;
            if (data.extStyle == 0) { if (!sampling) ChnlSample(true); }
            else if (data.extStyle == 1) ChnlSample(true);
            else ChnlSample(!sampling);
        }
    }
}
