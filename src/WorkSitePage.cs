using HardCtrl;

namespace DalroLor
{
    /// <summary>
    /// 【页面】work site: Sample and Analy start and stop acquisition on its channels.
    /// </summary>
    public class WorkSitePage : CtrlPage
    {
        public WorkSitePage()
        {
            Name = "WorkSite";
            data = new CtrlData();
        }

        public void Sample(bool start) { }

        public void Analy(bool start) { }
    }
}
