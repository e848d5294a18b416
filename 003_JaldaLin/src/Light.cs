/*
 * Defines the light model. LightFlags marks a light as updated, added or deleted, and ILight
 * gathers what is known about one product: identity, status booleans, battery and cell readings,
 * temperatures, four set slots, DMX settings and reboot state. Several booleans record whether a
 * piece of data has arrived (Info, MoreInfo, Name, MainName, Sets), alongside a Retries counter.
 * ILight also inherits CheckFirmwareVersion from IFirmwareVersionAware.
 */
using System;
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// The members use distinct bits, so states combine, e.g. Added | Updated = 3. An equality test
    /// against a single member does not match a combined value.
    /// </summary>
    [Flags]
    public enum LightFlags
    {
        None = 0,
        Updated = 1,
        Added = 2,
        Deleted = 4
    }

    public interface ILight : IFirmwareVersionAware
    {
        /// BLE
        /// <summary>
        /// Serial Number ID
        /// </summary>
        int Id { get; set; }
        bool IsSelected { get; set; }
        /// <summary>
        /// XML only. BLE peripherial ID
        /// </summary>
        long Uuid { get; set; }
        long UpdatedAt { get; set; }

        bool Alarm { get; set; }
        bool IsArmed { get; set; }
        bool IsStandby { get; set; }
        bool IsPoweredOn { get; set; }
        bool IsTapped { get; set; }
        bool IsCrmxPaired { get; set; }
        bool IsCrmxConnected { get; set; }
        bool IsCrmxDmxAvailable { get; set; }
        bool IsUpdateAvailable { get; set; }
        bool IsUpdateRf2Saved { get; set; }
        bool IsUpdateReceiving { get; set; }
        bool IsCharging { get; set; }
        bool IsOnAC { get; set; }
        bool IsOwnerPinDefault { get; set; }
        bool IsCrmxInstalled { get; set; }
        bool InfoReceived { get; set; }
        bool MoreInfoReceived { get; set; }
        bool NameReceived { get; set; }
        bool MainNameReceived { get; set; }
        bool SetsReceived { get; set; }
        int Retries { get; set; }

        /// <summary>
        /// Identity comes in several forms: the int Id, the long Uuid and SerialNumber, and the
        /// CpuSn string. ProdId and HwRev add the product and hardware revision.
        /// </summary>
        int ProdId { get; set; }
        int HwRev { get; set; }
        long SerialNumber { get; set; }
        int FirmwareVersionBuildNumber { get; set; }

        int BatteryLevel { get; set; }
        int Rssi { get; set; }
        int CrmxSignalLevel { get; set; }
        int InputSelectRaw { get; set; } // reserved 1 | reserved 0 | ID8   | DMX   | CRMX  | TYPE-C | ID12  | ID4

        DmxAcFailure AcFailure { get; set; }
        bool TurnBy180 { get; set; }
        intext_batt_mode_e IntExtBattMode { get; set; }
        fan_ctrl_mode_e FanMode { get; set; }
        intext_batt_type_e ExtBattStatus { get; set; }

        bool OutputGain { get; set; }
        /// C/C++ - alt.BLE
        string CpuSn { get; set; }
        int Hours { get; set; }

        string Name { get; set; }
        string MainName { get; set; }
        string NameSortable { get; set; }

        bool NameIsLocked { get; set; }
        bool IsTemporaryName { get; set; }

        double CapacityDesign { get; set; }     // Cd    Coulombs
        double CapacityMeasured { get; set; }   // Cm    Coulombs
        double Fuel { get; set; }
        double BatteryCurrent { get; set; }
        double BatteryVolt { get; set; }
        double DcinVolt { get; set; }
        int ChargerBlockedFor { get; set; }

        /// <summary>
        /// Twelve per-cell slots, Cell0–Cell11, plus CellCount, with the read-only int array
        /// CellVoltage beside them.
        /// </summary>
        int Cell0 { get; set; }
        int Cell1 { get; set; }
        int Cell2 { get; set; }
        int Cell3 { get; set; }
        int Cell4 { get; set; }
        int Cell5 { get; set; }
        int Cell6 { get; set; }
        int Cell7 { get; set; }
        int Cell8 { get; set; }
        int Cell9 { get; set; }
        int Cell10 { get; set; }
        int Cell11 { get; set; }
        int CellCount { get; set; }

        int[] CellVoltage { get; }

        int BatteryWear { get; set; }
        int BatteryQuality { get; set; }
        int Chemistry { get; set; }

        int ChargerLastError { get; set; }
        int ChargerState { get; set; }

        double BatteryTemperature { get; set; }
        string BatteryName { get; set; }

        double LedTemperature { get; set; }
        double MainboardTemperature { get; set; }

        double RfDeviation { get; set; }

        bool PwmHighSpeed { get; set; }
        float PwmFps { get; set; }
        float PwmFreq { get; set; }

        int UpdateNow { get; set; }
        int Runtime { get; set; }

        int SetActive { get; set; }

        /// <summary>
        /// Each of the four sets has numbered properties for address, size, position and flow, plus
        /// the read-only array properties SetAddr, SetSize, SetPos and SetIsFlow. SetIsObsolete is
        /// the only array property in ILight with a setter.
        /// </summary>
        int SetPrimary { get; set; }
        int[] SetAddr { get; }
        int Set0Addr { get; set; }
        int Set1Addr { get; set; }
        int Set2Addr { get; set; }
        int Set3Addr { get; set; }

        int[] SetSize { get; }
        int Set0Size { get; set; }
        int Set1Size { get; set; }
        int Set2Size { get; set; }
        int Set3Size { get; set; }

        int[] SetPos { get; }
        int Set0Pos { get; set; }
        int Set1Pos { get; set; }
        int Set2Pos { get; set; }
        int Set3Pos { get; set; }

        bool[] SetIsFlow { get; }
        bool Set0IsFlow { get; set; }
        bool Set1IsFlow { get; set; }
        bool Set2IsFlow { get; set; }
        bool Set3IsFlow { get; set; }

        bool[] SetIsObsolete { get; set; }

        /// <summary>
        /// Both take a set address: one tests whether the light is in it, the other resets it.
        /// </summary>
        bool SetIsLightIn(int address);
        void SetResetAddress(int address);

        //DMX
        int DmxAddress { get; set; }
        /// <summary>
        /// These five DMX settings are typed objects, while DmxAddress above them is a plain int.
        /// </summary>
        DmxTable DmxTable { get; set; }
        DmxPixels DmxPixels { get; set; }
        DmxStrobe DmxStrobe { get; set; }
        DmxFailure DmxFail { get; set; }
        DmxDimmerCurve DmxDimmerCurve { get; set; }

        /// <summary>
        /// These helpers turn the signal, charger error and charger state readings into strings.
        /// </summary>
        string FormatDbmString();
        string FormatChargerLastErrorToString();
        string FormatChargerStateToString();

        /// <summary> Validate layer blocks of data </summary>
        bool IsValidLayersCrc { get; set; }
        /// <summary>
        /// Also declared on ITarget, so identify state exists both per light and per target.
        /// </summary>
        bool IsIdentifyActive { get; set; }

        /// <summary>
        /// It should not be possible to control the product while the product is in the rebooting state and post reboot state
        /// </summary>
        bool Rebooting { get; set; } // display blue circle spinner
        bool Rebooting2 { get; set; }
        int RebootedAt { get; set; } // set datetime to 90s after

        bool BluetoothBonded { get; set; }
        bool BluetoothPowered { get; set; }

        //ViewModel
        LightFlags Flags { get; set; }  // by Gateway
        /// <summary>
        /// FanByDmx sits beside FanMode, which uses the separate fan_ctrl_mode_e type.
        /// </summary>
        DmxFan FanByDmx { get; set; }

        bool CrmxMetadataUpdated { get; set; }
        bool TemporaryNameChanged { get; set; }

        bool EnableBlueModeByIR { get; set; }
        silent_state_t AlarmSilent { get; set; }
    }
}
