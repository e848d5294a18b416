/*
 * Defines targets. TargetTypes numbers each target kind for XML, and ITarget carries a target's
 * identity, type, set address and size, brightness chain, beat settings, lock and flash state, and
 * tapping data.
 */
using System;
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// Values fall in bands: 0–13 for basic and reset kinds (6 unused), 100–107 for multi-sets,
    /// 200–201, 300–314, and 400–409 (403 unused). XML stores each kind as its number.
    /// </summary>
    public enum TargetTypes
    {
        [XmlEnum("0")]
        All = 0,
        [XmlEnum("1")]
        Set = 1,
        [XmlEnum("2")]
        Product = 2,
        [XmlEnum("3")]
        __not__used__Groups = 3,
        [XmlEnum("4")]
        Tapping = 4,
        [XmlEnum("5")]
        SetWizard = 5,
        /// <summary>
        /// Seven reset kinds, numbered 7–13, one for each non-empty combination of Settings, Crmx
        /// and Bluetooth named in the member.
        /// </summary>
        [XmlEnum("7")]
        RemoteFactoryResetSettingsCrmx_7 = 7,
        [XmlEnum("8")]
        RemoteFactoryResetSettings_8 = 8,
        [XmlEnum("9")]
        RemoteFactoryResetCrmx_9 = 9,
        [XmlEnum("10")]
        RemoteFactoryResetBluetooth_10 = 10,
        [XmlEnum("11")]
        RemoteFactoryResetBluetoothCrmx_11 = 11,
        [XmlEnum("12")]
        RemoteFactoryResetBluetoothSettings_12 = 12,
        [XmlEnum("13")]
        RemoteFactoryResetBluetoothSetttingsCrmx_13 = 13,
        /// <summary>
        /// MultiSetN equals 99 + N, e.g. MultiSet3 = 102, covering eight multi-sets.
        /// </summary>
        [XmlEnum("100")]
        MultiSet1 = 100,
        [XmlEnum("101")]
        MultiSet2 = 101,
        [XmlEnum("102")]
        MultiSet3 = 102,
        [XmlEnum("103")]
        MultiSet4 = 103,
        [XmlEnum("104")]
        MultiSet5 = 104,
        [XmlEnum("105")]
        MultiSet6 = 105,
        [XmlEnum("106")]
        MultiSet7 = 106,
        [XmlEnum("107")]
        MultiSet8 = 107,
        [XmlEnum("200")]
        Uuid = 200,
        [XmlEnum("201")]
        TappingWithInfo = 201,
        // Kinds the target list and TargetFactory use beside the ones above, numbered from 300 so
        // they stay apart from them.
        [XmlEnum("300")]
        Temp = 300,
        [XmlEnum("301")]
        Placeholder = 301,
        [XmlEnum("302")]
        Add = 302,
        [XmlEnum("303")]
        Flash = 303,
        [XmlEnum("304")]
        Scene = 304,
        [XmlEnum("305")]
        ResetLuminaire = 305,
        [XmlEnum("306")]
        AboutLuminaire = 306,
        [XmlEnum("307")]
        AssignDeviceToSet = 307,
        [XmlEnum("308")]
        ShowDeviceByAddress = 308,
        [XmlEnum("309")]
        DeviceOnOff = 309,
        [XmlEnum("310")]
        UpgradeLuminaire = 310,
        [XmlEnum("311")]
        DeviceStrobe = 311,
        [XmlEnum("312")]
        DeviceAutoBeat = 312,
        [XmlEnum("313")]
        LoadPreset = 313,
        [XmlEnum("314")]
        Logogram = 314,
        [XmlEnum("400")]
        Box = 400,
        [XmlEnum("401")]
        L21D = 401,
        [XmlEnum("402")]
        Led = 402,
        [XmlEnum("404")]
        Tuning = 404,
        [XmlEnum("405")]
        BlueToothTask = 405,
        [XmlEnum("406")]
        Wtc_Box = 406,
        [XmlEnum("407")]
        Wtc_Master = 407,
        [XmlEnum("408")]
        Wtc_MasterSlot = 408,
        [XmlEnum("409")]
        Wtc_Str100 = 409
    }

    public interface ITarget : ITileItem
    {
        Guid UniqueId { get; set; }
        bool IsDeleted { get; set; }
        long TransactionId { get; set; }

        int ProdId { get; set; }
        /// <summary>
        /// LightUuid is a long, the same type as ILight.Uuid, and ProdId matches ILight.ProdId.
        /// </summary>
        long LightUuid { get; set; }

        TargetTypes Type { get; set; }
        /// <summary>
        /// SetSize and SetAddress describe a set target with the same int types as a light's Set0–3
        /// size and address.
        /// </summary>
        int SetSize { get; set; }
        int SetAddress { get; set; }
        /// <summary>
        /// Pairs with the TargetTypes member of the same name, numbered 3.
        /// </summary>
        int __not__used__Groups { get; set; }

        int LastProgram { get; set; }

        bool Blackout { get; set; }
        double Brightness { get; set; }     // the final value
        double Submaster { get; set; }      // + submaster
        double ProgramBrightness { get; set; }      // + routine's brightness

        //Beat
        bool AutoBeat { get; set; }
        /// <summary>
        /// Beat settings follow the shape of IProgram's RandomChaser trio: a bool switch, a fade
        /// and a config int.
        /// </summary>
        int AutoBeatFade { get; set; }
        int AutoBeatConfig { get; set; }

        bool IsLocked { get; set; }                 // locking target (must not update anything but brightness, unlock through "unlock-all")
        bool FlashingMaster { get; set; }           // master changed last => play strobe
        bool FlashingSubMaster { get; set; }        // submaster changed last => play strobe

        /// <summary>
        /// A 64-bit long, so up to 64 positions can be marked.
        /// </summary>
        long SetMask { get; set; }

        int TappingControl { get; set; }     // last two bit for TappingControlEnable and TappingControlStatus

        bool IsSpecialUuid { get; set; }
        bool IsSystemCommand { get; set; }
        bool IsIdentifyActive { get; set; }

        string TappingInfoString { get; set; }

        /// <summary>
        /// IsSoloSet has no setter, unlike the other flags here.
        /// </summary>
        bool IsSoloSet { get; }
    }
}
