using GeneralCtrls.HardEntity;
using HardCtrl;
using System.Collections.Generic;

namespace DalroLor
{
    /// <summary>
    /// 【页面】GC08: one tab a group of settings, each queried and set.
    /// </summary>
    public class PageGC08 : CtrlPage
    {
        public PageGC08()
        {
            Name = "GC08";
            data = new CtrlData();
        }

        public void convertData2TempPage(List<TempParam> tempParams, List<bool> enables, List<float> temps) { }
        public void convertData2ProgPage(TempProgInfo info) { }
        public void convertData2EventPage(List<ExtEvent> events) { }
        public void convertData2DtcrPage(List<GCDtcrInfo> dtcrs) { }
        public void convertData2EpcsPage(List<CEName> names, List<bool> ctrls, List<byte> modes) { }
        public void convertData2EpcPage(EpcParam epc) { }
        public void convertData2ParamPage(byte? fileNo, float? injTime, List<HardVersion> versions) { }
        public void convertData2NetPage(List<string> nets) { }
    }
}
