/*
 * Holds the decoded fields of each acknowledgement type and copies them onto an ILight through
 * FillLight. AckParser creates and fills one of these objects per message, and FillLight then
 * applies it to a light. The base FillLight does nothing, so types without an override leave the
 * light untouched. Several types write the same light properties, so whichever payload is applied
 * last wins. Some overrides also read light state written by earlier payloads, such as the
 * temporary-name flag and the reboot timer.
 */
using System;

namespace JaldaLin
{
    public class AckPayload
    {
        /// <summary>
        /// The default does nothing. ACK_BROADCAST_INFO_016, ACK_CMD_RESULT_200 and
        /// ACK_TAPPING_INFO_015 inherit it, so applying them changes nothing on the light.
        /// </summary>
        public virtual void FillLight(ILight light)
        {
        }
    }

    public class ACK_BATTERY_NAME_004 : AckPayload
    {
        public string BatteryName;
        public override void FillLight(ILight light)
        {
            light.BatteryName = BatteryName;
        }
    }

    public class ACK_BATT_INFO_003 : AckPayload
    {
        public double CapacityDesign;
        public double CapacityMeasured;
        public double Fuel;
        public double BatteryCurrent;
        public double BatteryVolt;
        public double DcinVolt;
        public int ChargerBlockedFor;
        public int Cell0;
        public int Cell1;
        public int Cell2;
        public int Cell3;
        public int Cell4;
        public int Cell5;
        public int Cell6;
        public int Cell7;
        public int Cell8;
        public int Cell9;
        public int Cell10;
        public int Cell11;
        public int CellCount;
        public int Chemistry;
        public int ChargerLastError;
        public int ChargerState;
        public double BatteryTemperature;
        public override void FillLight(ILight light)
        {
            // Receiving battery info resets the light's Retries counter to 0 before the values are
            // copied.
            light.Retries = 0;
            light.CapacityDesign = CapacityDesign;
            light.CapacityMeasured = CapacityMeasured;
            light.Fuel = Fuel;
            light.BatteryCurrent = BatteryCurrent;
            light.BatteryVolt = BatteryVolt;
            light.DcinVolt = DcinVolt;
            light.ChargerBlockedFor = ChargerBlockedFor;
            light.Cell0 = Cell0;
            light.Cell1 = Cell1;
            light.Cell2 = Cell2;
            light.Cell3 = Cell3;
            light.Cell4 = Cell4;
            light.Cell5 = Cell5;
            light.Cell6 = Cell6;
            light.Cell7 = Cell7;
            light.Cell8 = Cell8;
            light.Cell9 = Cell9;
            light.Cell10 = Cell10;
            light.Cell11 = Cell11;
            light.CellCount = CellCount;
            light.Chemistry = Chemistry;
            light.ChargerLastError = ChargerLastError;
            light.ChargerState = ChargerState;
            light.BatteryTemperature = BatteryTemperature;
        }
    }

    public class ACK_BROADCAST_INFO_016 : AckPayload
    {
        public int TotalPages;
        public int CurrentPage;
        public int LightsCount;
        public long[] UUIDs;
    }

    public class ACK_CMD_RESULT_200 : AckPayload
    {
        public int Command;
        public int Result1;
        public int Result2;
        public int Result3;
        public int Result4;
    }

    public class ACK_CRMX_METADATA_018 : AckPayload
    {
        public byte[] UniverseColor;
        public string UniverseName;
        public int UniverseCount;
        public int SelectedUniverse;
        public byte[] LinkKey;
        /// <summary>
        /// The override has an empty body, so applying this payload leaves the light unchanged.
        /// </summary>
        public override void FillLight(ILight light)
        {

        }
    }

    public class ACK_CRMX_UNIVERSE_NAME_LIST_019 : AckPayload
    {
        public int FirstUniverseNumber;
        public string FirstUniverseName;
        public int SecondUniverseNumber;
        public string SecondUniverseName;

        public override void FillLight(ILight light)
        {

        }
    }

    
    public class ACK_GENERAL_INFO_001 : AckPayload
    {
        #region General flags
        public bool Alarm;
        public bool IsTapped;
        public bool IsStandby;
        public bool IsCharging;
        public bool IsOnAC;
        public bool IsCrmxInstalled;
        /// <summary>
        /// Null means no change, and FillLight then leaves the light's SetsReceived alone.
        /// </summary>
        public bool? SetsReceived;
        public bool Set3IsFlow;
        public bool Set2IsFlow;
        public bool Set1IsFlow;
        public bool Set0IsFlow;
        public bool IsArmed;
        public bool IsCrmxPaired;
        public bool IsUpdateAvailable;
        public bool IsUpdateReceiving;
        public bool IsPoweredOn;
        public bool IsCrmxConnected;
        public bool IsCrmxDmxAvailable;
        public bool IsUpdateRf2Saved;
        public bool IsOwnerPinDefault;
        public bool PwmHighSpeed;
        public bool IsValidLayersCrc;
        public bool BluetoothBonded;
        public bool BluetoothPowered;
        public bool InfoReceived;
        #endregion

        #region Other
        public int UpdateNow;
        public int Runtime;
        public int CrmxSignalLevel;
        public int ProdId;
        public long SerialNumber;
        public int HwRev;
        /// <summary>
        /// Holds only the VersionNumber of the decoded firmware version.
        /// </summary>
        public int FirmwareVersionBuildNumber;
        public int BatteryLevel;
        public int Rssi;
        public int InputSelectRaw;
        public int Set0Addr;
        public int Set1Addr;
        public int Set2Addr;
        public int Set3Addr;
        public int DmxAddress;
        public DmxPixels DmxPixels;
        public DmxTable DmxTable;
        public DmxStrobe DmxStrobe;
        public DmxFailure DmxFail;
        public DmxAcFailure AcFail;
        public int Hours;
        public string CpuSn;
        #endregion

        /// <summary>
        /// Copies general status onto the light, advances the two-phase reboot timer and applies
        /// product-specific corrections. Order matters here: later steps read the ProdId and HwRev
        /// written earlier in this method, and the ESP32 check overrides IsCrmxInstalled.
        /// </summary>
        public override void FillLight(ILight light)
        {
            light.Alarm = Alarm;
            light.IsTapped = IsTapped;
            light.IsStandby = IsStandby;
            light.IsCharging = IsCharging;
            light.IsOnAC = IsOnAC;
            light.IsCrmxInstalled = IsCrmxInstalled;
            if (SetsReceived != null)
            {
                light.SetsReceived = (bool)SetsReceived;
            }
            light.Set3IsFlow = Set3IsFlow;
            light.Set2IsFlow = Set2IsFlow;
            light.Set1IsFlow = Set1IsFlow;
            light.Set0IsFlow = Set0IsFlow;
            light.IsArmed = IsArmed;
            light.IsCrmxPaired = IsCrmxPaired;
            light.IsUpdateAvailable = IsUpdateAvailable;
            light.IsUpdateReceiving = IsUpdateReceiving;
            light.IsPoweredOn = IsPoweredOn;
            light.IsCrmxConnected = IsCrmxConnected;
            light.IsCrmxDmxAvailable = IsCrmxDmxAvailable;
            light.IsUpdateRf2Saved = IsUpdateRf2Saved;
            light.IsOwnerPinDefault = IsOwnerPinDefault;
            light.PwmHighSpeed = PwmHighSpeed;
            light.IsValidLayersCrc = IsValidLayersCrc;
            light.InfoReceived = InfoReceived;
            light.UpdateNow = UpdateNow;
            light.Runtime = Runtime;
            light.CrmxSignalLevel = CrmxSignalLevel;
            light.ProdId = ProdId;
            light.SerialNumber = SerialNumber;
            light.HwRev = HwRev;
            // Reboot tracking advances only when a general-info ack arrives. In the first phase,
            // once at least 120 s (10 s on a virtual device) have passed since RebootedAt, the
            // light moves to the second phase and the timer restarts. The second phase ends after
            // 30 s (1 s on a virtual device). For example, RebootedAt 1000 and a tick count of
            // 121500 give a diff of 120500, which ends phase one.
            if (light.Rebooting || light.Rebooting2)
            {
                bool isVirtual = SystemInfo.Current.VirtualDevice;
                int newTick = Environment.TickCount;
                // Environment.TickCount wraps around. With int arithmetic unchecked by default,
                // the subtraction still gives the right gap across a wrap, provided the real gap
                // is under about 24.8 days.
                int diff = newTick - light.RebootedAt;
                if (light.Rebooting)
                {
                    int timeout = isVirtual ? 10000 : 120000;
                    if (diff >= timeout)
                    {
                        light.Rebooting = false;
                        light.Rebooting2 = true;
                        light.RebootedAt = newTick;
                    }
                }
                else
                {
                    if (light.Rebooting2)
                    {
                        int timeout = isVirtual ? 1000 : 30000;
                        if (diff >= timeout)
                        {
                            light.Rebooting2 = false;
                        }
                    }
                }
            }
            light.FirmwareVersionBuildNumber = FirmwareVersionBuildNumber;
            light.BatteryLevel = BatteryLevel;
            light.Rssi = Rssi;
            light.InputSelectRaw = InputSelectRaw;
            light.Set0Addr = Set0Addr;
            light.Set1Addr = Set1Addr;
            light.Set2Addr = Set2Addr;
            light.Set3Addr = Set3Addr;
            light.DmxAddress = DmxAddress;
            /* if CMX is installed then it could be DMX_PIXELS_OFF - check against product false */
            if ((DmxPixels != DmxPixels.ONE_0) && (ProductRepository.GetProduct(light.ProdId, light.HwRev).PixelCountAll == 1))
            {
                light.DmxPixels = DmxPixels.ONE_0;
            }
            else
            {
                light.DmxPixels = DmxPixels;
            }
            light.DmxTable = DmxTable;
            light.DmxStrobe = DmxStrobe;
            light.DmxFail = DmxFail;
            light.AcFailure = AcFail;
            light.Hours = Hours;
            light.CpuSn = CpuSn;
            // The key is built from the ProdId and HwRev just copied. ESP32-class products are
            // forced to IsCrmxInstalled = true, overriding the flag-derived value set earlier, so
            // this must stay after that assignment.
            var productKey = new ProductKey(light.ProdId, @light.HwRev);
            if (ProductId.IsEsp32(productKey))
            {
                light.IsCrmxInstalled = true;
            }
            light.BluetoothBonded = BluetoothBonded;
            light.BluetoothPowered = BluetoothPowered;
        }
    }

    public class ACK_LIGHT_NAME_002 : AckPayload
    {
        public string Name;
        public bool NameIsLocked;
        public bool IsTemporaryName;
        public string NameSortable;
        /// <summary>
        /// Marks the name as received; ACK_MORE_INFO_014.FillLight can later clear NameReceived
        /// again.
        /// </summary>
        public override void FillLight(ILight light)
        {
            light.NameReceived = true;
            light.Name = Name;
            light.NameIsLocked = NameIsLocked;
            light.IsTemporaryName = IsTemporaryName;
            light.NameSortable = NameSortable;
        }
    }

    public class ACK_MAIN_LIGHT_NAME_017 : AckPayload
    {
        public string LockedName;
        public override void FillLight(ILight light)
        {
            light.MainNameReceived = true;
            light.MainName = LockedName;
        }
    }

    public class ACK_MORE_INFO_014 : AckPayload
    {
        public bool MoreInfoReceived;
        public double LedTemperature;
        public double RfDeviation;
        public double MainboardTemperature;
        public float PwmFreq;
        public float PwmFps;
        public int BatteryWear;
        public int BatteryQuality;
        /* Light's DMX dimmer curve */
        public DmxDimmerCurve DimmerCurve;
        /* No persistent name is assigned to this product, temporary name (EUID) is used */
        public bool TemporaryName;
        public bool TurnBy180;
        public bool CrmxMetadataUpdated;
        /* Set when the light's temporary name is changed to a persistent one */
        public bool TemporaryNameChanged;
        public DmxFan FanByDmx;
        /* IR blue mode enable/disable */
        public bool EnableBlueModeByIR;
        /* Not zero if alarm sound was temporarily silenced */
        public silent_state_t AlarmSilent;
        /* External battery mode */
        public intext_batt_mode_e IntExtBattMode;
        /* Fan working mode: "constant" or "by temp" */
        public fan_ctrl_mode_e FanMode;
        /* External battery status */
        public intext_batt_type_e ExtBattStatus;
        /* EXcelite gain to 100% */
        public bool OutputGain;
        public override void FillLight(ILight light)
        {
            light.MoreInfoReceived = MoreInfoReceived;
            light.LedTemperature = LedTemperature;
            light.RfDeviation = RfDeviation;
            light.MainboardTemperature = MainboardTemperature;
            light.PwmFreq = PwmFreq;
            light.PwmFps = PwmFps;
            light.BatteryWear = BatteryWear;
            light.BatteryQuality = BatteryQuality;
            light.DmxDimmerCurve = DimmerCurve;
            // If the light holds a temporary name but this ack says no temporary name is in use,
            // NameReceived is cleared so the stored name counts as not yet received. This reads
            // the IsTemporaryName set by an earlier ACK_LIGHT_NAME_002.
            if (light.IsTemporaryName && !TemporaryName)
            {
                light.NameReceived = false;
            }
            light.TurnBy180 = TurnBy180;
            light.FanByDmx = FanByDmx;
            light.TemporaryNameChanged = TemporaryNameChanged;
            light.CrmxMetadataUpdated = CrmxMetadataUpdated;
            light.EnableBlueModeByIR = EnableBlueModeByIR;
            light.AlarmSilent = AlarmSilent;
            light.IntExtBattMode = IntExtBattMode;
            light.FanMode = FanMode;
            light.ExtBattStatus = ExtBattStatus;
            light.OutputGain = OutputGain;
        }
    }

    public class ACK_SET_INFO_013 : AckPayload
    {
        public bool SetsReceived;
        public bool[] SetIsFlow;
        public int[] SetAddr;
        public int[] SetSize;
        public int[] SetPos;
        public string SetsString;
        public int ActiveSet;
        public int PrimarySet;
        /// <summary>
        /// Allocates four slots per array. AckParser and FillLight both index 0 to 3, so the
        /// lengths must stay 4. ActiveSet and PrimarySet start at 0.
        /// </summary>
        public ACK_SET_INFO_013()
        {
            SetIsFlow = new bool[4];
            SetAddr = new int[4];
            SetSize = new int[4];
            SetPos = new int[4];
        }
        /// <summary>
        /// Writes the same Set*IsFlow and Set*Addr properties that ACK_GENERAL_INFO_001 writes, so
        /// whichever payload is applied last decides them.
        /// </summary>
        public override void FillLight(ILight light)
        {
            light.SetsReceived = SetsReceived;
            light.Set0IsFlow = SetIsFlow[0];
            light.Set0Addr = SetAddr[0];
            light.Set0Size = SetSize[0];
            light.Set0Pos = SetPos[0];
            light.Set1IsFlow = SetIsFlow[1];
            light.Set1Addr = SetAddr[1];
            light.Set1Size = SetSize[1];
            light.Set1Pos = SetPos[1];
            light.Set2IsFlow = SetIsFlow[2];
            light.Set2Addr = SetAddr[2];
            light.Set2Size = SetSize[2];
            light.Set2Pos = SetPos[2];
            light.Set3IsFlow = SetIsFlow[3];
            light.Set3Addr = SetAddr[3];
            light.Set3Size = SetSize[3];
            light.Set3Pos = SetPos[3];
            light.SetActive = ActiveSet;
            light.SetPrimary = PrimarySet;
        }
    }

    public class ACK_TAPPING_INFO_015 : AckPayload
    {
        public int Token;
    }
}
