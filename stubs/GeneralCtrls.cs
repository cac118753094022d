// Stand-in for the workstation's GeneralCtrls library: the port (Com) and its commands, byte and
// pressure-unit helpers, INI reading, the test-mode switch and the channel filter setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace GeneralCtrls
{
    public class Cmd
    {
        public byte[] cmd;
        public string info;
        public string cmdInfo;
        public string flag;
    }

    /// <summary>
    /// A port. Once open, a timer takes each Cmd off sendQueue, logs its info and writes its bytes;
    /// each frame read back is raised through Received.
    /// </summary>
    public class Com
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public string Name;
        public bool IsOpen { get; private set; }
        public Queue<Cmd> sendQueue = new Queue<Cmd>();
        public event Action<byte[]> Received;
        private Timer sendTmr = new Timer();

        public Com(string name)
        {
            Name = name;
            sendTmr.Interval = 50;
            sendTmr.Tick += (s, e) => SendNext();
        }

        public virtual void Open()
        {
            IsOpen = true;
            sendTmr.Enabled = true;
        }

        public virtual void Close()
        {
            IsOpen = false;
            sendTmr.Enabled = false;
        }

        /// <summary>Writes the next queued command, if any.</summary>
        public void SendNext()
        {
            if (sendQueue.Count == 0) return;
            Cmd cmd = sendQueue.Dequeue();
            log.Info(cmd.info);
            Write(cmd.cmd);
        }

        /// <summary>Writes bytes to the device; a device stand-in answers them.</summary>
        protected virtual void Write(byte[] bytes)
        {
            log.Debug("[" + Name + "] -> " + BitConverter.ToString(bytes));
        }

        protected void OnReceived(byte[] frame)
        {
            log.Info("[" + Name + "] <- " + BitConverter.ToString(frame));
            if (Received != null) Received(frame);
        }
    }

    public static class CommUtil
    {
        public static byte[] sub(byte[] src, int start, int length)
        {
            byte[] dst = new byte[length];
            Array.Copy(src, start, dst, 0, length);
            return dst;
        }
    }

    /// <summary>Pressure units: 0 BAR, 1 MPA, 2 PSI, 3 KGC, 4 ATM.</summary>
    public static class Util
    {
        private static readonly double[] perBar = { 1, 0.1, 14.5037738, 1.01971621, 0.986923267 };
        private static readonly string[] names = { "BAR", "MPA", "PSI", "KGC", "ATM" };

        /// <summary>null for a unit outside 0 to 4.</summary>
        public static double? convertPressUnit(double value, int fromUnit, int toUnit)
        {
            if (fromUnit < 0 || fromUnit >= perBar.Length || toUnit < 0 || toUnit >= perBar.Length) return null;
            return value / perBar[fromUnit] * perBar[toUnit];
        }

        public static string getPressUnitStr(int unit)
        {
            return unit >= 0 && unit < names.Length ? names[unit] : "";
        }
    }

    /// <summary>Reads an INI file: [section] lines and key=value lines.</summary>
    public class FileService
    {
        private string path;

        public FileService(string path)
        {
            this.path = path;
        }

        public string ReadValue(string section, string def, string key)
        {
            if (!File.Exists(path)) return def;
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) current = line.Substring(1, line.Length - 2).Trim();
                else if (current == section && line.Contains("="))
                {
                    int eq = line.IndexOf('=');
                    if (line.Substring(0, eq).Trim() == key) return line.Substring(eq + 1).Trim();
                }
            }
            return def;
        }
    }

    public static class Constant
    {
        /// <summary>Test mode: [config] test=true in config.ini beside the program.</summary>
        public static bool TEST = new FileService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini"))
            .ReadValue("config", "false", "test").Equals("true");
    }
}

// HdSets stands in the HardCtrl namespace, where the plug-in's ChnlData finds it.
namespace HardCtrl
{
    /// <summary>One filter setting of a channel.</summary>
    public class HdSets
    {
        public int type;
        public float value;

        public void Save(BinaryWriter bw)
        {
            bw.Write(type);
            bw.Write(value);
        }

        public void Load(BinaryReader br)
        {
            type = br.ReadInt32();
            value = br.ReadSingle();
        }

        public override string ToString()
        {
            return "{" + type + ":" + value + "}";
        }
    }
}
