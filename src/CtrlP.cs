/*
 * Base of the device controls here: it carries the hardware code, the port and the protocol
 * object. It offers do-nothing hooks for sampling, analysis and decoding that subclasses override.
 */
using GeneralCtrls;
using HardCtrl;
using System;
using System.IO;

namespace DalroLor
{
    public class CtrlP : Ctrl
    {
        public byte hwc;
        public Com com;
        public Resolve resolve;
        public bool test = Constant.TEST;
        protected DalroLorStrs strs = new DalroLorStrs();

        public CtrlP(Hard hard, string name, byte hwc, Com com, Resolve resolve)
            : base(hard, name)
        {
            // Every control needs a port except channels and samplers, which may be built with
            // none.
            if (com == null && !(this is Channel) && !(this is SamplerP))
            {
                throw new Exception(name + "通讯方式出错");
            }
            this.hwc = hwc;
            this.com = com;
            this.resolve = resolve;
        }

        public virtual string resolveData(byte[] datas)
        {
            return "";
        }

        public virtual void Sample(bool start)
        {
        }

        public virtual void Analy(bool start)
        {
        }

        public override void LoadFrom(Ctrl ctrl)
        {
            base.LoadFrom(ctrl);
            // Copies hwc and port from another control; resolve is left as it is.
            hwc = (ctrl as CtrlP).hwc;
            com = (ctrl as CtrlP).com;
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            // Only hwc is written after the base data, as one byte, and Load reads it back in the
            // same order.
            bw.Write(hwc);
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);
            hwc = br.ReadByte();
        }
    }
}
