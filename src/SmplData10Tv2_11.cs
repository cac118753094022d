namespace DalroLor { public class SmplData10Tv2_11 : SmplData { public SmplData10Tv2_11() { useCtrlAutoSample = true; useCtrlF = false; } } }
