/*
 * These are plain data holders, each with a parameterless constructor and one that takes every
 * field. TempProg groups a rate, an end temperature and a hold time; ExtEvent groups four time
 * values; HardVersion groups a type byte and a version string. None of them does more than assign
 * constructor arguments to the matching public fields.
 */
namespace DalroLor
{
    public class TempProg
    {
        public float rate;
        public float endTemp;
        public float holdTime;

        public TempProg() { }
        public TempProg(float rate, float endTemp, float holdTime)
        {
            this.rate = rate;
            this.endTemp = endTemp;
            this.holdTime = holdTime;
        }
    }
    public class ExtEvent
    {
        public float time0;
        public float time1;
        public float time2;
        public float time3;

        public ExtEvent()
        {
        }
        public ExtEvent(float time0, float time1, float time2, float time3)
        {
            this.time0 = time0;
            this.time1 = time1;
            this.time2 = time2;
            this.time3 = time3;
        }
    }
    public class HardVersion
    {
        public byte type;
        public string version;
        public HardVersion() { }
        public HardVersion(byte type, string version)
        {
            this.type = type;
            this.version = version;
        }
    }
}
