/*
 * These are plain data holders for detector and EPC settings. The five-byte GCDtcrInfo constructor
 * assigns the byte fields but leaves volts null until a caller supplies a list. EpcParam holds a
 * list of EpcProg steps, each with a rate, a value and a hold time.
 */
using System.Collections.Generic;

namespace DalroLor
{
    public class GCDtcrInfo
    {
        public byte tag;
        public byte polar;
        public byte range;
        public byte deduct;
        public byte freq;

        public List<float> volts;
        public GCDtcrInfo() { }
        public GCDtcrInfo(byte tag, byte polar, byte range, byte deduct, byte freq)
        {
            this.tag = tag;
            this.polar = polar;
            this.range = range;
            this.deduct = deduct;
            this.freq = freq;
        }
    }
    public class EpcParam
    {
        public byte epcMode;
        public byte gas;
        public byte mode;
        public float value;
        public float initMin;
        public List<EpcProg> progs;
    }
    public class EpcProg
    {
        public float rate;
        public float value;
        public float holdTime;
    }
}
