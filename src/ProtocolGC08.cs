using DalroLor;
using GeneralCtrls.HardEntity;
using HardCtrl;
using System.Collections.Generic;

namespace Packets
{
    /// <summary>
    /// The GC08 protocol: builds GC08's packets and decodes its replies.
    /// </summary>
    public class ProtocolGC08 : Resolve
    {
        public byte[] QueryTempParam() { return new byte[0]; }
        public byte[] QueryTempEnable() { return new byte[0]; }
        public byte[] SetTempParam(List<TempParam> list) { return new byte[0]; }
        public byte[] SetTempEnable(List<bool> list) { return new byte[0]; }
        public byte[] BeginTemp() { return new byte[0]; }
        public byte[] StopTemp() { return new byte[0]; }
        public byte[] QueryTempProg() { return new byte[0]; }
        public byte[] SetTempProg(TempProgInfo info) { return new byte[0]; }
        public byte[] QueryExtEvent() { return new byte[0]; }
        public byte[] SetExtEvent(List<ExtEvent> list) { return new byte[0]; }
        public byte[] QueryDtcrParam() { return new byte[0]; }
        public byte[] SetDtcrParam(List<GCDtcrInfo> list) { return new byte[0]; }
        public byte[] QueryEpcNames() { return new byte[0]; }
        public byte[] QueryEpcCtrls() { return new byte[0]; }
        public byte[] QueryEpcModes() { return new byte[0]; }
        public byte[] SetEpcNames(List<CEName> list) { return new byte[0]; }
        public byte[] StartEpcCtrl(List<bool> list) { return new byte[0]; }
        public byte[] QueryEpcParam(byte epcMode) { return new byte[0]; }
        public byte[] SetEpcParam(EpcParam epc) { return new byte[0]; }
        public byte[] QueryFile() { return new byte[0]; }
        public byte[] QueryHardVersion() { return new byte[0]; }
        public byte[] QueryInjTime() { return new byte[0]; }
        public byte[] SetFile(byte fileNo) { return new byte[0]; }
        public byte[] SetInjTime(float injTime) { return new byte[0]; }
        public byte[] QueryNetParam() { return new byte[0]; }
        public byte[] SetNetParam(List<string> list) { return new byte[0]; }
    }
}
