/*
 * Defines the enums and fixed-layout structs for binary data exchanged with a lighting device:
 * node and Wi-Fi status, battery data, CRMX universe data and a family of ack_ replies. The
 * structs hold no logic. Their StructLayout and MarshalAs attributes fix each field's byte offset
 * and each array's length, so the interop marshaler can map a byte buffer onto a struct and back.
 * Every ack_ struct except ack_018_crmx_metadata_t opens with a type byte.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// The underlying type is ushort. Values 15 to 27 have no name here, and casting such a number
    /// gives a value that prints as a plain number.
    /// </summary>
    public enum logtype_e : ushort
    {
        INFO = 0,
        SBPU = 1,
        RF = 2,
        VALUES = 3,
        TO_USB = 4,
        VF = 5,
        DMX = 6,
        VERBOSE = 7,
        M0 = 8,
        IPC = 9,
        BLUETOOTH = 10,
        ERROR_L = 11,

        LOG_TO_BT = 12,
        PACKET_SNIFFER = 13,
        DEBUG_L = 14,

        LOG_TO_WIFI = 28,
        LOG_NORF = 29,
        LOG_TO_NV = 30,
        LOG_TO_RF = 31,
    }

    /// <summary>
    /// Shares the numbers 0 to 3 with WifiIpMode, so values convert by cast, but this byte form has
    /// no Undefined member.
    /// </summary>
    public enum wifi_ip_mode_e : byte
    {
        DHCP = 0,
        X2 = 1,
        X10 = 2,
        Static = 3,
    }

    public enum wifi_sta_error_e : byte
    {
        WIFI_STA_ERROR_NONE = 0,
        WIFI_STA_ERROR_SSID_NOT_FOUND,
        WIFI_STA_ERROR_AUTH_FAILED,
        WIFI_STA_ERROR_INCORRECT_CONFIG,
        WIFI_STA_ERROR_OTHER
    }

    /// <summary>
    /// Pack = 1 removes padding, so the eight single-byte fields fill offsets 0 to 7, ip starts at
    /// 8, mac takes 20 to 25 and reserved4 ends the struct at 34 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct node_status_for_app_t
    {
        //0
        public byte artnet_receiving;
        public byte sacn_receiving;
        public byte artnet_active;
        public byte sacn_active;
        public byte artnet_enabled;
        public byte sacn_enabled;
        public byte indicators_identify;
        public sbyte crmx_rf_power;
        public uint ip;
        public uint gateway;
        public uint netmask;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[]  mac;
        public ushort reserved1;
        public ushort reserved2;
        public ushort reserved3;
        public ushort reserved4;
    }

    /// <summary>
    /// With no padding, ip_address starts at offset 1 right after the one-byte ip_mode, followed by
    /// netmask at 5 and gateway at 9, for 13 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct wifi_current_ip_setting_t
    {
        //0
        public wifi_ip_mode_e ip_mode;
        public uint ip_address;
        public uint netmask;
        public uint gateway;
    }

    /// <summary>
    /// The numbering is neither contiguous nor in declared order: 7 to 9 are unnamed, and UNDEFINED
    /// is 255 although it is declared before SONY_V_MOUNT_BATTERY at 10.
    /// </summary>
    public enum intext_batt_type_e : byte
    {
        INTEXT_BATT_TYPE_NONE      = 0,
        INTEXT_BATT_TYPE_LOW_POWER = 1,
        INTEXT_BATT_TYPE_HIGH_POWER= 2,
        INTEXT_BATT_TYPE_EMPTY     = 3,
        battery_4V5  = 4,
        battery_8V8  = 5,
        battery_11V4 = 6,
        UNDEFINED  = 255,
        SONY_V_MOUNT_BATTERY = 10,
        BATTERY_INFO_MAX = 11
    }

    public enum intext_batt_mode_e : byte
    {
        INTEXT_BATT_MODE_OFF =0,
        INTEXT_BATT_MODE_FIRST_INT = 1,
        INTEXT_BATT_MODE_FIRST_EXT = 2,
        INTEXT_BATT_MODE_ONLY_EXT  = 3,
        INTEXT_BATT_MODE_ONLY_INT  = 4,
        UNDEFINED = 255,
    }

    public enum fan_ctrl_mode_e : byte
    {
        FAN_CTRL_OFF  = 0,
        FAN_CTRL_AUTO = 1,
        FAN_CTRL_SLOW = 2,
        FAN_CTRL_MED  = 3,
        FAN_CTRL_FAST = 4,
        UNDEFINED  = 255,
    }

    /// <summary>
    /// Packed offsets: the temperatures sit at 1 and 3, pwm_freq at 8, flags at 20, the three enum
    /// bytes at 24 to 26 and output_config at 27, for 28 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_014_more_info_t
    {
        //0
        public byte type;
        public short LED_temperature_q7;
        public short mainboard_temperature_q7;
        public byte rf_deviation;
        public short rf_rssi;
        public int pwm_freq;
        public int pwm_fps;
        public ushort battery_cycles;
        public byte battery_quality;
        public byte dimmer_curve;
        public uint flags;
        public intext_batt_mode_e intext_batt_mode;
        public fan_ctrl_mode_e fan_mode;
        public intext_batt_type_e ext_batt_status;
        public byte output_config;
    }


    /// <summary>
    /// Each wider mode adds one bit: BG is 3 (1 | 2) and BGN is 7 (3 | 4), so BGN &amp; B equals B.
    /// </summary>
    public enum WifiProtocol : int
    {
        Undefined = -1,
        B   = 1,
        BG  = 3,
        BGN = 7
    }
    public enum WifiIpMode : int
    {
        Undefined = -1,
        DHCP   = 0,
        X2     = 1,
        X10    = 2,
        Static = 3,
    }
    /// <summary>
    /// Query is 255, which sets bits 0 to 7 and so includes STA, AP, Blue, Ready and both flag
    /// bits, making HasFlag true on Query for each of them. HasFlag(Off) is true for any value
    /// because Off is 0.
    /// </summary>
    [Flags]
    public enum WifiMode : int
    {
        Off   = 0,
        STA   = 1,
        AP    = 2,
        Query = 255,
        Blue = 4,
        Ready = 8,
        // Flag bits sent together with a mode; their firmware values are not in the app, so the
        // next free bits are used.
        WIFI_MODE_FLAG_SAVE = 16,
        WIFI_MODE_FLAG_DEFAULT = 32
    }
    public enum UpdateInstruction
    {
        OneButton   = 0, 
        OneButtonAX = 1, 
        AX          = 2, 
        A16         = 3, 
    }

    public enum VersionType
    {
        Universal = 0,
        US        = 1,
        EU        = 2,
        None      = 3,
        RU        = 4
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_004_battery_name_t
    {
        public byte type;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 44)]
        public byte[] battery_name;
    }

    /// <summary>
    /// Packed offsets put serial_number at 8, firmware_version at 13 to 15, hour_counter at 29 and
    /// the four cpu_sn words at 31 to 46, for 47 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_001_general_info_t
    {
        //0
        public byte type;
        public uint flags;
        public byte runtime_h;
        public byte crmx_signal_level;

        public byte prod_id;
        public uint serial_number;
        public byte hw_rev;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] firmware_version;
        public byte battery_percent;

        public byte rf_rssi;
        public byte current_input_source;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] set_address;

        public byte dmx_address;
        public byte dmx_pixels;
        public byte dmx_table;
        public byte dmx_strobe;
        public byte dmx_fail;
        public byte ac_fail;
        public ushort hour_counter;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] cpu_sn;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_002_light_name_t
    {
        //0
        public byte type;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 45)]
        public byte[] name;

        public byte flags;
    }

    /// <summary>
    /// Seven shorts fill offsets 1 to 14, the twelve cell_voltages take 15 to 38, and
    /// battery_temperature_q7 ends the struct at 45 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_003_battery_info_t
    {
        public byte type;

        public short design_capacity_mWh_by_32;

        public short measured_capacity_mWh_by_32;

        public short fuel_mWh_by_32;

        public short battery_current_mA;

        public short battery_voltage_mV;

        public short dcin_voltage_mV;

        public short charger_blocked_for;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public short[] cell_voltages;

        public byte cell_count;

        public byte chemistry;

        public byte charger_last_error;

        public byte charger_state;

        public short battery_temperature_q7;
    }

    /// <summary>
    /// Size = 10 pins the struct to ten bytes with no trailing padding, so ack_013_set_info_t
    /// embeds its four entries at offsets 1, 11, 21 and 31.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 10)]
    public struct sets_protocol_t
    {
        [FieldOffset(0)]
        public uint size;

        [FieldOffset(4)]
        public uint pos;

        [FieldOffset(8)]
        public byte num;

        [FieldOffset(9)]
        public byte flags;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_013_set_info_t
    {
        public byte type;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public sets_protocol_t[] sets;
    }

    /// <summary>
    /// The 22 skip bytes fill offsets 1 to 22, which places tapping_token at offset 23 in a 27-byte
    /// struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_015_tapping_info_t
    {
        public byte type;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public byte[] skip;

        public uint tapping_token;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_017_main_light_name_t
    {
        //0
        public byte type;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 45)]
        public byte[] name;

        public byte reserved;
    }

    /// <summary>
    /// With no leading type byte, universe_color starts at 0, universe_name at 3 and link_key at
    /// 22, for 38 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_018_crmx_metadata_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] universe_color;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public byte[] universe_name;
        public byte universe_count;
        public byte selected_universe;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] link_key;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_019_crmx_universe_name_list_t
    {
        //0
        public byte type;

        //1
        public byte first_universe_number;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] first_universe_name;

        //18
        public byte second_universe_number;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] second_universe_name;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ack_200_cmd_result_t
    {
        public byte type;
        public byte command;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] result;
    }

    /// <summary>
    /// The members are distinct bits and can be OR-ed, but without [Flags] a combination such as
    /// 0x03 prints as a number rather than as names.
    /// </summary>
    public enum standalone_identify_mode_e : byte
    {
        IDENTIFY_NONE = 0x00,
        IDENTIFY_FLASHING = 0x01,
        IDENTIFY_CONSTANT_ON = 0x02,
        IDENTIFY_SIREN = 0x04,
        STANDALONE_IDENTIFY_MODE_ORIGINAL = 0x08,
        STANDALONE_IDENTIFY_MODE_CUSTOM = 0x10
    }

    /// <summary>
    /// XmlEnum makes XmlSerializer write and read each member as its number text, so
    /// A_SILENT_DELAYED appears as "1" in XML.
    /// </summary>
    public enum silent_state_t : byte
    {
        [XmlEnum("0")]
        A_SILENT_NEVER = 0,
        [XmlEnum("1")]
        A_SILENT_DELAYED = 1,
        [XmlEnum("2")]
        A_SILENT_ALWAYS = 2,
        [XmlEnum("3")]
        A_SILENT_NO_BLINKING = 3,
        [XmlEnum("4")]
        THEFT_STATE_OFF = 4,
        [XmlEnum("5")]
        THEFT_STATE_HOST_O = 5
    }

    public enum standalone_identify_color_e : byte
    {
        IDENTIFY_WHITE = 0x00,
        IDENTIFY_RED = 0x01,
        IDENTIFY_GREEN = 0x02,
        IDENTIFY_BLUE = 0x03,
        IDENTIFY_CYAN = 0x04,
        IDENTIFY_MAGENTA = 0x05,
        IDENTIFY_YELLOW = 0x06,
        IDENTIFY_BLACK = 0x07,
        IDENTIFY_VIOLETT = 0x08
    }
}
