/*
 * Base sampler control: it keeps the sampling and analysing flags, read-only from outside, and
 * answers ISampler by handing each call to its page when that page is a SamplerPPage. When the
 * page is not one, the calls fall back: the preview members give null, AnalyseInject gives false,
 * FinishEdit gives true, and the other void members do nothing. Subclasses set the flags and
 * override AnalyseStop, Counter and set_strs, whose defaults here do nothing or return -1.
 * WriteMemory and ReadStream save and load the page's data, so a read must follow the same order
 * as the write.
 */
using HardCtrl;
using log4net;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace DalroLor
{
    public class SamplerP : CtrlP, ISampler
    {
        /// <summary>
        /// The channels this sampler drives; a subclass stops each one's sampling when an analysis
        /// ends.
        /// </summary>
        public List<Channel> channels;
        public bool Analying
        {
            get
            {
                return analying;
            }
        }

        public bool Sampling
        {
            get
            {
                return sampling;
            }
        }

        /// <summary>
        /// 正在采样
        /// </summary>
        protected bool sampling = false;
        /// <summary>
        /// 正在分析
        /// </summary>
        protected bool analying = false;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built without port or protocol; CtrlP accepts that because this is a SamplerP.
        /// </summary>
        public SamplerP(Hard hard, string name, byte hwc)
            : base(hard, name, hwc, null, null)
        {

        }

        public SamplerP(Hard hard, string name, byte hwc, GeneralCtrls.Com com, Resolve resolve)
            : base(hard, name, hwc, com, resolve)
        {

        }

        public virtual void AnalyseStop(params int[] chnlNs)
        {
        }

        public virtual int Counter
        {
            get
            {
                // -1 when a sampler has no counter.
                return -1;
            }
        }

        public virtual void set_strs(byte i, Color color, params string[] strs)
        {
        }

        public DataGridView PreviewPrintList
        {
            get
            {
                SamplerPPage page = CtrlPage as SamplerPPage;
                if (page == null) return null;
                return page.PreviewPrintList;
            }
        }

        public string[] PreviewPrintExcepts
        {
            get
            {
                SamplerPPage page = CtrlPage as SamplerPPage;
                if (page == null) return null;
                return page.PreviewPrintExcepts;
            }
        }

        public virtual bool AnalyseInject(params int[] chnlNs)
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            // False when no SamplerPPage takes the injection.
            if (page == null) return false;
            return page.AnalyseInject(chnlNs);
        }

        public void EndOrAbort()
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            if (page == null) return;
            page.EndOrAbort();
        }

        public bool FinishEdit()
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            // With no page there is nothing to finish, so editing counts as done.
            if (page == null) return true;
            return page.FinishEdit();
        }

        public string Fmt_STR(string fmt, int insNo, string insName, string userName)
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            return page.Fmt_STR(fmt, insNo, insName, userName);
        }

        public void General_Proc(string command)
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            if (page == null) return;
            page.General_Proc(command);
        }

        public void Set(ChooseSampleRow onChooseSampleRow, AnalyseInject onAnalyseInject, AnalyseStop onAnalyseStop, CtrlsEnabled onInjectEnabled)
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            if (page == null) return;
            page.Set(onChooseSampleRow, onAnalyseInject, onAnalyseStop, onInjectEnabled);
        }

        public void Set_IcFile(string file)
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            if (page != null) page.Set_IcFile(file);
        }

        public void StartAnimation()
        {
            // Only a SmplPPanel has an animation to begin.
            if (CtrlPage is SamplerPPage && (CtrlPage as SamplerPPage).InsPanel is SmplPPanel) ((CtrlPage as SamplerPPage).InsPanel as SmplPPanel).Begin();
        }

        public void WriteMemory(BinaryWriter bw)
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            if (page == null) return;
            page.data.Save(bw);
        }

        public void ReadStream(BinaryReader br)
        {
            SamplerPPage page = CtrlPage as SamplerPPage;
            if (page == null) return;
            page.data.Load(br);
        }
    }
}
