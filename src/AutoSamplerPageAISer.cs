namespace DalroLor
{
    /// <summary>
    /// 【页面】AISer autosampler: the injection list, Start, Pause and Stop.
    /// </summary>
    public class AutoSamplerPageAISer : SamplerPPage
    {
        public enum Trig { StartSeq, Analyse, EndAnalyse, EndSeq, NoVial }
        public Trig EnumTrig { get; set; }

        public AutoSamplerPageAISer()
        {
            Name = "AutoSampler";
            data = new AutoSmplDataAISer();
            InsPanel = new AutoSmplPanelAISer(this);
        }

        public void AnalyStop(int[] chnlNs)
        {
            if (onAnalyseStop != null) onAnalyseStop(chnlNs);
        }
    }
}
