using System.IO;

namespace DalroLor
{
    /// <summary>
    /// One row of a sampler's list: the vial, how many injections, the volume (μL) and the analysis
    /// time (min) of each.
    /// </summary>
    public class Injection
    {
        public int injNo = 1;
        public int injNum = 1;
        public float volumn = 10;
        public float time = 1;

        public void LoadFrom(Injection inj)
        {
            injNo = inj.injNo;
            injNum = inj.injNum;
            volumn = inj.volumn;
            time = inj.time;
        }

        public void sl_Save(BinaryWriter bw)
        {
            bw.Write(injNo);
            bw.Write(injNum);
            bw.Write(volumn);
            bw.Write(time);
        }

        public void sl_Load(BinaryReader br)
        {
            injNo = br.ReadInt32();
            injNum = br.ReadInt32();
            volumn = br.ReadSingle();
            time = br.ReadSingle();
        }
    }
}
