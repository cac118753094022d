/*
 * Holds the fixed English texts the pages show. Each is a read-only property that returns a
 * literal, so every instance gives the same words. ChnlPage and PageGC08 each keep one static
 * instance named strs.
 */
namespace DalroLor
{
    /// <summary>
    /// The words the plug-in shows, one property a name.
    /// </summary>
    public class DalroLorStrs
    {
        public string AutoSmpl_Count => "Count";
        /// <summary>
        /// This text and its neighbours VialNo, Volume, Time and Washes are the autosampler grid's
        /// column headers, in the order that page adds them.
        /// </summary>
        public string AutoSmpl_Injections => "Injections";
        public string AutoSmpl_NoVial => "No vial";
        public string AutoSmpl_Pause => "Pause";
        public string AutoSmpl_RemainTime => "Remaining";
        public string AutoSmpl_Start => "Start";
        public string AutoSmpl_Stop => "Stop";
        public string AutoSmpl_Time => "Analysis time (min)";
        public string AutoSmpl_VialNo => "Vial";
        public string AutoSmpl_Volume => "Volume (μL)";
        public string AutoSmpl_Washes => "Washes";
        public string Channel => "Channel";
        public string ChromProcFile => "Processing files";
        public string Control => "Control";
        public string Current => "Current (°C)";
        public string Deduct => "Deduct";
        public string DelayTime_ => "Delay (min)";
        public string Detectors => "Detectors";
        public string EndTemp => "End temperature (°C)";
        public string Epc => "EPCs";
        public string EpcParams => "EPC parameters";
        public string ErrorGenerate => "Error";
        /// <summary>
        /// Starts with a space because it is appended to a column header, as in "Volume (μL) has a
        /// wrong format".
        /// </summary>
        public string Error_Format => " has a wrong format";
        public string Error_WaitToPause => "Wait until the autosampler pauses, then start again";
        public string Events => "External events";
        public string ExternCtrl => "External control";
        public string FileNo => "File number";
        public string Filter => "Filters";
        public string Flow => "Flow (ml/min)";
        public string Frequency => "Frequency (Hz)";
        public string Gas => "Gas";
        public string Gateway => "Gateway";
        public string HoldTime => "Hold time (min)";
        public string InitHold => "Initial hold (min)";
        public string InitTime => "Initial time (min)";
        public string InjTime => "Injection time (min)";
        public string LocalIp => "Local address";
        public string MaxPress => "Max pressure (bar)";
        public string MinPress => "Min pressure (bar)";
        public string Mode => "Mode";
        /// <summary>
        /// Headers for the EPC name columns, which are filled from each CEName's cn and en.
        /// </summary>
        public string NameCn => "Name (Chinese)";
        public string NameEn => "Name (English)";
        public string Network => "Network";
        public string None => "None";
        public string Params => "Parameters";
        public string Pause => "Paused";
        public string Polarity => "Polarity";
        public string Protection => "Protection (°C)";
        public string Pump => "Pump";
        public string Query => "Query";
        public string Range => "Range";
        public string Rate => "Rate (°C/min)";
        public string ReturnStartPoint => "Returning to start";
        public string RunSeq => "Running sequence";
        public string Running => "Running";
        public string Set => "Set";
        public string SetTemp => "Set temperature";
        public string Start => "Start";
        /// <summary>
        /// These three texts are added to ChnlPage's list in this order, so their positions give
        /// extStyle 0, 1 and 2.
        /// </summary>
        public string StartOnly => "Start only";
        public string StartStart => "Start/Start";
        public string StartStop => "Start/Stop";
        public string Status => "Status";
        public string Stop => "Stop";
        public string Stopped => "Stopped";
        public string SubnetMask => "Subnet mask";
        public string Tag => "Tag";
        public string TempProg => "Temperature program";
        public string Temperature => "Temperatures";
        public string Thermostat => "Column oven";
        /// <summary>
        /// The event grid appends " 1" to " 4" to this text for its four columns.
        /// </summary>
        public string Time => "Time";
        public string Trigger => "Trigger";
        public string Type => "Type";
        /// <summary>
        /// The three UDP labels, after LocalIp, SubnetMask and Gateway, name the network boxes in
        /// the order NetSet receives their texts.
        /// </summary>
        public string UdpHost => "UDP host address";
        public string UdpServer => "UDP server address";
        public string UdpTarget => "UDP target address";
        public string Value => "Value";
        public string Version => "Version";
        public string Waiting => "Waiting";
        public string Wash => "Wash";
        public string WashCycle => "Washing";
        public string WashFlow => "Wash flow (ml/min)";
        public string WashTime => "Wash time (min)";
        public string Washing => "Washing";
        public string Zero => "Zero";
        /// <summary>
        /// Gives the temperature grid its row headers, "Zone 1" to "Zone 6".
        /// </summary>
        public string Zone => "Zone";
    }
}
