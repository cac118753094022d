// Stand-in for the workstation's HardCtrl library: the instrument (Hard), the base classes of its
// controls and their settings, printing, and the sampler and valve interfaces. Only what the
// plug-in and the example call is here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace HardCtrl
{
    public delegate void ChooseSampleRow(int row);
    public delegate bool AnalyseInject(params int[] chnlNs);
    public delegate void AnalyseStop(params int[] chnlNs);
    public delegate void CtrlsEnabled(bool enabled);

    /// <summary>One instrument: the controls that make it up.</summary>
    public class Hard
    {
        public List<Ctrl> ctrls = new List<Ctrl>();
    }

    /// <summary>A control of an instrument. It joins its Hard's ctrls when made.</summary>
    public class Ctrl
    {
        public Hard Hard { get; private set; }
        public string Name { get; set; }
        public bool IsInsUsing { get; set; }
        public CtrlPage CtrlPage { get; set; }

        public Ctrl(Hard hard, string name)
        {
            Hard = hard;
            Name = name;
            IsInsUsing = true;
            if (hard != null) hard.ctrls.Add(this);
        }

        public virtual void LoadFrom(Ctrl ctrl)
        {
            Name = ctrl.Name;
            IsInsUsing = ctrl.IsInsUsing;
        }

        public virtual void Save(BinaryWriter bw)
        {
            bw.Write(Name);
            bw.Write(IsInsUsing);
        }

        public virtual void Load(BinaryReader br)
        {
            Name = br.ReadString();
            IsInsUsing = br.ReadBoolean();
        }
    }

    /// <summary>Settings of a page. I is the item that Print resumes at on a new page.</summary>
    public class CtrlData
    {
        public int insWinWidth = 100;
        public int I;

        public virtual void DefaultData()
        {
            insWinWidth = 100;
        }

        /// <summary>Copies the base fields; false when obj is no settings at all.</summary>
        public virtual bool LoadFrom(object obj)
        {
            CtrlData data = obj as CtrlData;
            if (data == null) return false;
            insWinWidth = data.insWinWidth;
            return true;
        }

        public virtual void Save(BinaryWriter bw)
        {
            bw.Write(insWinWidth);
        }

        public virtual void Load(BinaryReader br)
        {
            insWinWidth = br.ReadInt32();
        }

        public virtual bool Print(Graphics g, bool vMode, int HEIGHT, Font ftItem, Font ftValue, Color clrItem, Color clrValue, ref float CurY)
        {
            return true;
        }
    }

    public static class Prt
    {
        /// <summary>
        /// Draws item and value on one line at CurY, indent item-font characters from the left, and
        /// moves CurY below it. vMode false only measures. Returns false, drawing nothing, when the
        /// line would pass HEIGHT.
        /// </summary>
        public static bool StrLine(Graphics g, bool vMode, int HEIGHT, string item, string value, Font ftItem, Font ftValue,
            Color clrItem, Color clrValue, int indent, ref float CurY)
        {
            SizeF si = g.MeasureString(item, ftItem);
            SizeF sv = g.MeasureString(value, ftValue);
            float h = Math.Max(si.Height, sv.Height);
            if (CurY + h > HEIGHT) return false;
            if (vMode)
            {
                float x = indent * ftItem.Size;
                using (Brush b = new SolidBrush(clrItem)) g.DrawString(item, ftItem, b, x, CurY);
                using (Brush b = new SolidBrush(clrValue)) g.DrawString(value, ftValue, b, x + si.Width, CurY);
            }
            CurY += h;
            return true;
        }
    }

    /// <summary>What the workstation asks of a sampler.</summary>
    public interface ISampler
    {
        bool Analying { get; }
        bool Sampling { get; }
        int Counter { get; }
        DataGridView PreviewPrintList { get; }
        string[] PreviewPrintExcepts { get; }
        void set_strs(byte i, Color color, params string[] strs);
        bool AnalyseInject(params int[] chnlNs);
        void EndOrAbort();
        bool FinishEdit();
        string Fmt_STR(string fmt, int insNo, string insName, string userName);
        void General_Proc(string command);
        void Set(ChooseSampleRow onChooseSampleRow, AnalyseInject onAnalyseInject, AnalyseStop onAnalyseStop, CtrlsEnabled onInjectEnabled);
        void Set_IcFile(string file);
        void StartAnimation();
        void WriteMemory(BinaryWriter bw);
        void ReadStream(BinaryReader br);
    }

    public interface IValve
    {
        void Percent(float[] percents);
    }
}
