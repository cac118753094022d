namespace DalroLor
{
    /// <summary>
    /// The words the plug-in shows, one property a name.
    /// </summary>
    public class DalroLorStrs
    {
        public string AutoSmpl_Count => "Count";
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
        public string DelayTime_ => "Delay (min)";
        public string ErrorGenerate => "Error";
        public string Error_Format => " has a wrong format";
        public string Error_WaitToPause => "Wait until the autosampler pauses, then start again";
        public string ExternCtrl => "External control";
        public string Filter => "Filters";
        public string Flow => "Flow (ml/min)";
        public string MaxPress => "Max pressure (bar)";
        public string MinPress => "Min pressure (bar)";
        public string None => "None";
        public string Pause => "Paused";
        public string Pump => "Pump";
        public string ReturnStartPoint => "Returning to start";
        public string RunSeq => "Running sequence";
        public string Running => "Running";
        public string SetTemp => "Set temperature";
        public string StartOnly => "Start only";
        public string StartStart => "Start/Start";
        public string StartStop => "Start/Stop";
        public string Status => "Status";
        public string Stopped => "Stopped";
        public string Thermostat => "Column oven";
        public string Trigger => "Trigger";
        public string Waiting => "Waiting";
        public string Wash => "Wash";
        public string WashCycle => "Washing";
        public string WashFlow => "Wash flow (ml/min)";
        public string WashTime => "Wash time (min)";
        public string Washing => "Washing";
    }
}
