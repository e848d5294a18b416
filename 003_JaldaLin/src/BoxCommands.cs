namespace JaldaLin
{
    /// <summary>
    /// Command parameter codes by name, each name ending in its code (the same numbers as the
    /// BoxCommandParam constants).
    /// </summary>
    public enum BoxCommands
    {
        TransitionTimeFor8Bit_4 = 4,
        BrightnessPercent_5 = 5,
        MasterBrightnessParam_7 = 7,
        RunStepRange_51 = 51,
        TapSync_60 = 60,
        Info_127 = 127,
        TransitionTimeFor8Bit_805 = 805,
        BridgeBatteryPower_1000 = 1000,
        BridgeBatteryInfo_1004 = 1004,
        CrmxStatus_1511 = 1511,
        DmxInfo_1512 = 1512,
        MultiCommand_2003 = 2003,
        UnixTime_2037 = 2037,
        SsidBitmask_2909 = 2909,
        NodeSsidBitmask_2922 = 2922,
        PowerOffAction_5011 = 5011,
        CoreBatteryStateOrPriority_7004 = 7004,
        AutoBeatLongPress_7006 = 7006,
        BrightnessPercent10000 = 10000,
    }
}
