namespace JaldaLin
{
    /// <summary>
    /// Numeric command codes sent to fixtures; values are part of the wire protocol, so never
    /// renumber an existing constant.
    /// </summary>
    public static class BoxCommandParam
    {
        /// <summary>
        /// Marker for a command that carries no parameter value; -1 lies outside every real code
        /// below.
        /// </summary>
        public const int NO_PARAM = -1;
        public const int BINMODE_0 = 0;// BINMODE 0= disable,1= enable (binary command line). This mode is required for at least any LINK_CMD.
#region PARAM_MAIN_COMMAND
        /// <summary>
        /// Main parameter codes in this region sit below 127; the existing comments mark them as
        /// ParamCommand codes.
        /// </summary>
        public const int DMX_ADDRESS = 1;// ParamCommand
        public const int SPEED = 4;// ParamCommand
        public const int BRIGHTNESS = 5;// ParamCommand
        public const int EFFECT = 6;// ParamCommand
        public const int MASTER_BRIGHTNESS = 7;// ParamCommand
        public const int FADE = 8;// ParamCommand
        public const int RED_COLOR_1 = 12;// ParamCommand
        public const int GREEN_COLOR_1 = 13;// ParamCommand
        public const int BLUE_COLOR_1 = 14;// ParamCommand
        public const int RED_COLOR_2 = 15;// ParamCommand
        public const int GREEN_COLOR_2 = 16;// ParamCommand
        public const int BLUE_COLOR_2 = 17;// ParamCommand
        public const int RED_COLOR_3 = 18;// ParamCommand
        public const int GREEN_COLOR_3 = 19;// ParamCommand
        public const int BLUE_COLOR_3 = 20;// ParamCommand
        public const int RED_COLOR_4 = 21;// ParamCommand
        public const int GREEN_COLOR_4 = 22;// ParamCommand
        public const int BLUE_COLOR_4 = 23;// ParamCommand
        /// <summary>
        /// Valid values run 0 to 4, matching the DmxDimmerCurve members FAST_0 through TV_4.
        /// </summary>
        public const int DIMMER_CURVE = 24;// ParamCommand 0 ~ 4
        /// <summary>
        /// Codes 25 to 28 are shared: the same number means the newer option or the legacy white
        /// color, depending on the fixture.
        /// </summary>
        public const int BATTERY_PRIORITY_OR_LEGACY_WHITE_COLOR_1_25 = 25; // OPTION: battery priority  OR   (legacy WHITE_COLOR_1 )
        public const int TURN_BY_180_OR_LEGACY_WHITE_COLOR_2_26 = 26; // OPTION: turnby180 OR (legacy WHITE_COLOR_2 ) 
        public const int FAN_MODE_OR_LEGACY_WHITE_COLOR_3_27 = 27; // FAN_MODE_OR_LEGACY_WHITE_COLOR_3 // 0=int, 1=auto, 2=manual, 3=off
        public const int DMX_FAN_OR_WHITE_COLOR_4 = 28; // DMX_FAN_OR_WHITE_COLOR_4  0 =Off, 1 = On   (legacy WHITE_COLOR_4 )
        public const int GROUP_ADDRESS = 31;// ParamCommand
        public const int STROBE = 32;// ParamCommand
        public const int RANDOM_CHASER_CONFIG = 36;// ParamCommand
        public const int BLACKOUT = 38;// ParamCommand
        public const int DMX_INPUT_SELECT = 39;// ParamCommand
        public const int DMX_TABLE = 40;// ParamCommand
        public const int DMX_PIXELS = 41;// ParamCommand
        public const int DMX_STROBE = 42;// ParamCommand
        public const int AUX = 43;// ParamCommand reserved
        public const int OUTPUT_GAIN_44 = 44;// OUTPUT_GAIN also named LIC_1THIRD,  "0:=nomal, 1=about 1/3"   (abandon)
        /// <summary>
        /// Pairs with the DmxAcFailure enum for its value range.
        /// </summary>
        public const int AC_FAILURE = 45;
        /// <summary>
        /// The value meanings listed here line up with DmxFailure HOLD_0 through STANDALONE_3.
        /// </summary>
        public const int DMX_FAILURE = 46;// 0=hold, 1 = emergency, 2 = blackout, 3 = standalone 
        public const int DIRECTION = 51;// ParamCommand
        public const int POWER_SCHEME = 55;// 0=EconomyMode, 1=NormalPowerMode, 2=prioritize High light output
        public const int BLOWER_SPEED = 56;// 0~127 turns on/off fan, if fan is controlled manually (0x38 speed>127 means fan full on)
        public const int SET_POSITION = 57;// ParamCommand
        public const int SET_SIZE = 58;// ParamCommand
        public const int SET_ADDRESS = 59;// ParamCommand
        public const int RANDOM_CHASER_SPEED = 60;// ParamCommand
        public const int RADIOPIN_63 = 63;// RadioPin(Legacy RadioPin bind/choice A B C D single group )
        public const int RANDOM_CHASER_FADE = 64;// ParamCommand
#endregion      
#region  PARAM_MAIN_TARGET
        /// <summary>
        /// These target codes are listed as working only together with the special sky receive link
        /// command.
        /// </summary>
        public const int TARGET_BY_TYPE = 84;// works only on LINK_CMD_SKY_RX_SPECIAL
        public const int TARGET_BY_SN = 86;// works only on LINK_CMD_SKY_RX_SPECIAL
        public const int TARGET_BY_SET = 88;// works only on LINK_CMD_SKY_RX_SPECIAL
        /// <summary>
        /// Code 99 selects one of groups 1 to 8 through the binary command line, so BINMODE must be
        /// enabled first.
        /// </summary>
        public const int TARGET_BY_GROUP = 99; // Choice group1~8 by binary command
#endregion
        public const int INFO_127 = 127;
        public const int BLUE_OFF_130 = 130;
#region  INTERNAL_USE_ONLY
        /// <summary>
        /// Codes 500 and up are numbered outside the byte range of the main parameter codes above.
        /// </summary>
        public const int DISCOVERY = 500;
        public const int GET_ACKS_501 = 501;// BinaryCommand Field 0x1F5 UInt16
        public const int TARGET_UUID = 505;// multi mode to target.
        public const int RESET_FLAGS = 506;// reset light's flags.
        public const int TARGET_UUID_SPECIAL = 507;// dedicated to tapping between app and backend
#endregion
        public const int LIGHTSOBSERVER_CONTROL_520 = 520;
        public const int LIGHTSOBSERVER_GET_NUMBER_OF_LIGHTS_521 = 521;
        public const int LIGHTSOBSERVER_SET_ACK_LIST_522 = 522;
        public const int LIGHTSOBSERVER_ADD_UUIDS_523 = 523;
        public const int LIGHTSOBSERVER_DELETE_UUIDS_524 = 524;
        public const int LIGHTSOBSERVER_RECEIVE_ACKS_COMPRESSED_525 = 525;
        public const int CHANGE_LIGHT_NAME = 600;
        public const int SETUP_SETS = 601;
        public const int IDENTIFY_602 = 602;// by Tap
        public const int REQUEST_ACK = 603;
        public const int TAPPING_INFO = 604;
        public const int ADJUST_SET_SIZE = 605;
        public const int REQUEST_ACK_BACKGROUND = 606;
        public const int DELETE_SET = 607;
        public const int ADD_TO_SET = 608;
        public const int IDENTIFY_SET_609 = 609;
        public const int OWNER_RESET = 610;
        public const int OWNER_CHANGE_PIN = 611;
        public const int TARGET_BY_TAPPING_WITH_INFO = 612;
        public const int FILETRANSFER_START_613 = 613;
        public const int FILETRANSFER_CHUNK_614 = 614;
        public const int OWNER_MACRO_CHANGE_619 = 619; // On/off change macro mode
        /// <summary>
        /// Eight consecutive codes, 620 to 627, one per set target slot; code = 620 + (slot - 1),
        /// so slot 3 is 622.
        /// </summary>
        public const int MULTI_SET_TARGET_1 = 620;
        public const int MULTI_SET_TARGET_2 = 621;
        public const int MULTI_SET_TARGET_3 = 622;
        public const int MULTI_SET_TARGET_4 = 623;
        public const int MULTI_SET_TARGET_5 = 624;
        public const int MULTI_SET_TARGET_6 = 625;
        public const int MULTI_SET_TARGET_7 = 626;
        public const int MULTI_SET_TARGET_8 = 627;
        public const int CHECKSUM_LAYER = 693;
        public const int EDIT_LAYER = 694;
        public const int LAYER_EFFECT = 695;
        /// <summary>
        /// Layer broadcast codes 696 to 699 mirror the plain broadcast codes 700 to 703 in start,
        /// status, data, stop order.
        /// </summary>
        public const int BROADCAST_LAYERS_START_696 = 696;
        public const int BROADCAST_LAYERS_STATUS_697 = 697;
        public const int BROADCAST_LAYERS_DATA_698 = 698;
        public const int BROADCAST_LAYERS_STOP_699 = 699;
        public const int BROADCAST_START_700 = 700;
        public const int BROADCAST_STATUS_701 = 701;
        public const int BROADCAST_DATA_702 = 702;
        public const int BROADCAST_STOP_703 = 703;
        public const int POWER_COMMAND = 705;
        public const int MACRO_W_CHASER = 801;
        public const int MACRO_WO_CHASER = 802;
        public const int SPEED_16BIT = 805;
        public const int RESET_LIGHTS = 810;
        public const int CRMX_UNPAIR = 811;// 4K radios unlinked and reset settings to default ResetRemote
        public const int RESET_BLUETOOTH = 813;// Resets Bluetooth interface
        public const int RFLINK_1000 = 1000; // Get RFLINK scale from light 
        public const int FWVERSION_1002 = 1002;
        public const int BATTERY_INFO_1004 = 1004;// all lights
        public const int REBOOT = 1100;
        /// <summary>
        /// The 1500 to 1517 block is for the 4K radio, per the comments on most of its members.
        /// </summary>
        public const int CRMX_OVERRIDE_POWER_1500 = 1500;// 4K radios power mode, Transmitters only
        public const int CRMX_UNIVERSE_NAME_1501 = 1501;// change radios Universe name
        public const int CRMX_UNIVRESE_COLOR_1502 = 1502;
        public const int CRMX_RXTX_MODE_1503 = 1503;// 4K  Enter linking mode
        public const int CRMX_LINKING_1504 = 1504;//  4K link command for receivers an transmitters
        public const int CRMX_UNIVERSE_COUNT_1505 = 1505;// 4K Get total number of universes
        public const int CRMX_GET_UNIVERSE_NAME_NO_1506 = 1506;// 4K  Get universe nam
        public const int CRMX_JUMP_TO_UNIVERSE_1507 = 1507;// 4K switch radio to a new Universe
        public const int CRMX_BLACKLIST_1508 = 1508;// 4K Blacklist local or all other 4K radios from accidentally linking with one another.
        public const int CRMX_RESET_SETTINGS_1509 = 1509;// 4K only Resets all settings on the 4K radio to defaults.  Live name will not be changed.
        public const int CRMX_141_COMMAND_1510 = 1510;// 4K only
        public const int CRMX_GET_STATUS_1511 = 1511;// 4K only
        public const int CRMX_GET_RSSI_1512 = 1512;// 4K only
        public const int CRMX_DMX_TESTER_HEARTBEAT_1513 = 1513;// 4K only
        public const int CRMX_DMX_TESTER_CLOSE_1514 = 1514;// 4K only
        public const int CRMX_DMX_TESTER_SET_CHANNEL_1515 = 1515;// 4K only
        public const int CRMX_DMX_TESTER_AUTO_1516 = 1516;// 4K only
        public const int CRMX_LINK_WITH_LINKKEY_1517 = 1517;// 4k only
        public const int STOP_TRANSMITTER = 2000;
        public const int TARGET_LAMPS_BY = 2001; // Sets a filter, when pairing, to pair only with lights of the provided profile.
        public const int PAIR_WITH_LAMPS = 2002;
        /// <summary>
        /// Listed as disabled from V8 onward, so sending it to such fixtures has no effect on the
        /// data rate.
        /// </summary>
        public const int RC_HIGH_SPEED = 2003; // Set FSK Data rate to 250kbps. Disable the option from V8 and above
        public const int SLIENT_MODE_2004 = 2004; // Enable/Disable signalling tone on tapping (must be supported by light) On/Off. Disable the option from V8 and above
        public const int FHSS_TALKBACKPLUS_2006 = 2006;
        public const int RADIOPIN_MOVE_LIGHTS_2009 = 2009;//  RadioPin: lights with direction move control
        public const int SET_TARGET_INDEX = 2011;
        public const int SET_INDEX_ACTIVE = 2012;
        public const int LOCAL_LOG_LEVEL_2015 = 2015;
        public const int RF_POWER = 2030;
        public const int RF_REGION_2031 = 2031;
        public const int BRAND = 2036;
        public const int UTC_SET_TIME_2037 = 2037;
        public const int LED_PWM_FREQ = 2060;
        public const int LED_RUNTIME = 2061;
        public const int LED_TRUECOLOR_GAIN = 2062;
        public const int LED_PWM_FPS = 2063;
        public const int LED_PWM_OVERDRIVE = 2069;
        public const int WIFI_CONTROL_2900 = 2900;
        public const int WIFI_CLIENT_SSID_2901 = 2901; // client is STA
        public const int WIFI_CLIENT_PASSWORD_2902 = 2902; // client is STA
        public const int WIFI_QUERY_API_KEY_2903 = 2903;
        public const int WIFI_IP_MODE_2904 = 2904;
        public const int WIFI_IP_STATIC_IP_2905 = 2905;
        public const int WIFI_IP_STATIC_NETMASK_2906 = 2906;
        public const int WIFI_IP_STATIC_ROUTER_2907 = 2907;
        public const int WIFI_CURENT_IP_SETTING_QUERY_2908 = 2908;
        public const int WIFI_GET_CURRENT_STATUS_2909 = 2909;
        public const int WIFI_SET_PROTOCOL_2910 = 2910; // protocol choice
        public const int WIFI_GET_NETWORK_LIST_2911 = 2911;
        public const int NODE_PROTOCOL_2920 = 2920;
        public const int NODE_UNIVERSE_NUM_2921 = 2921;
        public const int NODE_STATUS_2922 = 2922;

        public const int FIRMWARE_UPDATE_3000 = 3000;
        public const int FIRMWARE_UPDATE_STATUS_3001 = 3001;
        public const int SERVICE_MEM_WRITE = 4001;
        public const int SERVICE_FORMAT = 4004;
        public const int SERVICE_SET_FILENAME = 4005;
        public const int SERVICE_FILESIZE = 4006;
        public const int SERVICE_WRITE_FILE = 4007;
        /// <summary>
        /// Shares the value 4007 with SERVICE_WRITE_FILE, so a switch on these codes cannot tell
        /// the two apart.
        /// </summary>
        public const int SERVICE_WRITE_FILE_STATUS = 4007;
        public const int SERVICE_WRITE_FILE_CRC = 4009;
        /// <summary>
        /// Shares the value 4009 with SERVICE_WRITE_FILE_CRC; the same limit on switch statements
        /// applies.
        /// </summary>
        public const int SERVICE_WRITE_FILE_CRC_STATUS = 4009;
        public const int ALARM_ARM = 5000;
        public const int ALARM_EVENTS = 5001;
        public const int ALARM_SILENT = 5002;
        public const int ALARM_THRESHOLD = 5003;
        public const int UTC_ALARM_SET = 5010;
        public const int UTC_ALARM_GET_5011 = 5011;
        public const int UTC_ALARM_TRANSMIT = 5012;
        public const int BEAT_TELL_BPM_7004 = 7004;
        public const int BEAT_BPM_RANGE = 7006;
        public const int BEAT_AUTO_SEND = 7007;
        public const int INFRARED_SIGNAL_7009 = 7009;
        /// <summary>
        /// Codes from 10000 up follow the ParamCommand comment style but sit far above the fixture
        /// code range.
        /// </summary>
        public const int S_MASTER_BRIGHTNESS = 10000;// ParamCommand
        public const int S_PROGRAM_BRIGHTNESS = 10001;// ParamCommand
        public const int S_CROSSFADE = 10002;// ParamCommand
        public const int S_BLACKOUT = 10003;//ParamCommand
        /// <summary>
        /// Per its comment, used only over Bluetooth to force a final refresh.
        /// </summary>
        public const int DUMMY = 10004;//used only on BT to force a final "refresh 
        public const int FLOW_SET_CURRENT_LIGHTS_FOUND_PAGE = 10005;// showing found light on App ui
        public const int REQUEST_FLOW_SET_LIGHTS_INFO = 10006;
        public const int ENABLE_BLUE_MODE_BY_IR = 14002;

        // The app uses the commands below but their firmware numbers are not in the app. Negative
        // codes, as in the simulated bridge's Command, keep them apart from every known code.
        public const int Standby = -10;
        public const int Time1 = -11;
        public const int AntennatestPosition = -12;
        public const int AntennatestLed0Red = -13;
        public const int AntennatestLed0Green = -14;
        public const int AntennatestLed0Blue = -15;
        public const int AntennatestTxAmplitude = -16;
        public const int AntennatestSpectrum = -17;
        public const int AntennatestGauge = -18;
        public const int AntennatestBlinkDifference = -19;
        public const int BluetoothFeatures = -20;
    }
}
