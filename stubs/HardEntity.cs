// Stand-in for the workstation's plain data classes that GC08 uses: zone settings, the
// temperature program, and the page units of zones, EPCs and parameters.
using System.Collections;

namespace GeneralCtrls.HardEntity
{
    public class TempParam
    {
        public byte ctrl;
        public float tempSet;
        public float tempProtect;

        public TempParam() { }
        public TempParam(byte ctrl, float tempSet, float tempProtect)
        {
            this.ctrl = ctrl;
            this.tempSet = tempSet;
            this.tempProtect = tempProtect;
        }
    }

    /// <summary>tempProgs holds the plug-in's own TempProg steps.</summary>
    public class TempProgInfo
    {
        public float initHoldTime;
        public IList tempProgs;
    }
}

namespace GeneralCtrls.Units
{
    public class PageUnit
    {
        public class TempParamData
        {
            public float tempSet;
            public float tempProtect;
            public bool tempCtrl;
        }

        public class EpcData
        {
            public string nameCn;
            public string nameEn;
            public bool ctrl;
        }

        public class ParamData
        {
            public byte fileNo;
            public float injTime;
        }
    }
}
