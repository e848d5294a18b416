/*
 * Defines the record for one light. SQLite-net maps it to the "lights" table through its Column
 * attributes, and XmlSerializer writes it as XML attributes. Properties marked Ignore or XmlIgnore
 * hold runtime state that is never written to the table or to XML. The four DMX sets are kept in
 * parallel arrays, and numbered wrapper properties expose each slot as its own column and
 * attribute, so database loading and array-based code share one storage. LastProgramEntity binds
 * Program to the "last_programs" table without adding members.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using SQLite;

namespace JaldaLin
{
/// <summary>
/// One instance is both a table row and an XML element, so renaming a Column or XmlAttribute string
/// changes the stored format, not just the code.
/// </summary>
[Table("lights")]
public class LightEntity : ILight, IFirmwareVersionAware
{
	// Primary key
	[PrimaryKey]
	[AutoIncrement]
	[Column("_id")]
	[XmlAttribute("_id")]
	public int Id { get; set; }

	//SQLITE-NET: Select allows record objects with a setter for displaying  selected state in some UI list views
    [Ignore]
	public bool IsSelected { get; set; }

	/// <summary>
	/// The primary key is Id, which is auto-incremented. Uuid has no unique constraint here, so
	/// more than one row can carry the same value.
	/// </summary>
	[Column("uuid")]
	[XmlAttribute("uuid")]
	public long Uuid { get; set; }

    [Column("updated_at")]
    [XmlAttribute("updated_at")]
    public long UpdatedAt { get; set; }

    /// <summary>
    /// This has no Column attribute, so sqlite-net stores it under the property name "Alarm"
    /// instead of a snake_case name.
    /// </summary>
    [XmlAttribute("alarm")]
	public bool Alarm { get; set; }

	[Column("is_armed")]
	[XmlAttribute("is_armed")]
	public bool IsArmed { get; set; }

    [Column("is_standby")]
	[XmlAttribute("is_standby")]
	public bool IsStandby { get; set; }

    [Column("is_powered_on")]
	[XmlAttribute("is_powered_on")]
	public bool IsPoweredOn { get; set; }

    [Column("is_tapped")]
	[XmlAttribute("is_tapped")]
	public bool IsTapped { get; set; }

    [Column("is_crmx_paired")]
	[XmlAttribute("is_crmx_paired")]
	public bool IsCrmxPaired { get; set; }

    [Column("is_crmx_connected")]
	[XmlAttribute("is_crmx_connected")]
	public bool IsCrmxConnected { get; set; }

    [Column("is_crmx_receiving_dmx")]
	[XmlAttribute("is_crmx_receiving_dmx")]
	public bool IsCrmxDmxAvailable { get; set; }

	[Column("is_update_available")]
	[XmlAttribute("is_update_available")]
	public bool IsUpdateAvailable { get; set; }

    [Column("is_update_rf2_saved")]
	[XmlAttribute("is_update_rf2_saved")]
	public bool IsUpdateRf2Saved { get; set; }

	[Column("is_update_receiving")]
	[XmlAttribute("is_update_receiving")]
	public bool IsUpdateReceiving { get; set; }

    [Column("is_charging")]
	[XmlAttribute("is_charging")]
	public bool IsCharging { get; set; }

    [Column("is_on_ac")]
	[XmlAttribute("is_on_ac")]
	public bool IsOnAC { get; set; }

	[Column("is_owner_pin_default")]
	[XmlAttribute("is_owner_pin_default")]
	public bool IsOwnerPinDefault { get; set; }

	/// <summary>
	/// The property name and the stored name differ: SQL queries and XML must use
	/// "input_select_is_latched" to reach IsCrmxInstalled.
	/// </summary>
	[Column("input_select_is_latched")]
	[XmlAttribute("input_select_is_latched")]
	public bool IsCrmxInstalled { get; set; }

	/// <summary>
	/// This is still mapped in both the table and XML, so removing it would drop the is_up_to_date
	/// column from the table mapping and the XML output.
	/// </summary>
	[Column("is_up_to_date")]
	[XmlAttribute("is_up_to_date")]
	public bool __obsolete__IsUpToDate { get; set; }

	//true rsp packet was parsed at least one time
	[Column("info_received")]
	[XmlAttribute("info_received")]
	public bool InfoReceived { get; set; }

	//true if moreinfo rsp packeted was received
	[Column("moreinfo_received")]
	[XmlAttribute("moreinfo_received")]
	public bool MoreInfoReceived { get; set; }

	//true if rsp packeted was received
	[Column("name_received")]
	[XmlAttribute("name_received")]
	public bool NameReceived { get; set; }

	//true if rsp packeted was received
    [Ignore]
	[XmlIgnore]
	public bool MainNameReceived { get; set; }

	//true if sets was received
	[Column("sets_received")]
	[XmlAttribute("sets_received")]
	public bool SetsReceived { get; set; }

	//retries for requesting data
	[Column("retries")]
	[XmlAttribute("retries")]
	public int Retries { get; set; }

	[Column("prodid")]
	[XmlAttribute("prodid")]
	public int ProdId { get; set; }

	[Column("sn")]
	[XmlAttribute("sn")]
	public long SerialNumber { get; set; }

	[Column("hw_rev")]
	[XmlAttribute("hw_rev")]
	public int HwRev { get; set; }

	//real firmware version
	[Column("firmware_version")]
	[XmlAttribute("firmware_version")]
	public int FirmwareVersionBuildNumber { get; set; }

	[Column("batt_level")]
	[XmlAttribute("batt_level")]
	public int BatteryLevel { get; set; }
    
	[Column("rssi")]
	[XmlAttribute("rssi")]
	public int Rssi { get; set; }
	
	[Column("crmx_signal_level")]
	[XmlAttribute("crmx_signal_level")]
	public int CrmxSignalLevel { get; set; }

    [Column("input_select")]
    [XmlAttribute("input_select")]
    public int InputSelectRaw { get; set; }

    [Column("set_active")]
	[XmlAttribute("set_active")]
	public int SetActive { get; set; }
	
	[Column("set_primary")]
	[XmlAttribute("set_primary")]
	public int SetPrimary { get; set; }

    //set addr is 14 bit adress + type of set! = set_type | (dmx_addr & 0x1fff);
	[Ignore]
	[XmlIgnore]
    public int[] SetAddr { get; } = new int[4];

    /// <summary>
    /// Set0Addr to Set3Addr read and write SetAddr[0] to SetAddr[3]. SetAddr is get-only and
    /// allocated once, so loading a row fills the array through these setters. The column names
    /// count from 1, so set_1_num is index 0.
    /// </summary>
    [Column("set_1_num")]
    [XmlAttribute("set_1_num")]
    public int Set0Addr { get { return SetAddr[0]; } set { SetAddr[0] = value; } }

    [Column("set_2_num")]
    [XmlAttribute("set_2_num")]
    public int Set1Addr { get { return SetAddr[1]; } set { SetAddr[1] = value; } }

    [Column("set_3_num")]
    [XmlAttribute("set_3_num")]
    public int Set2Addr { get { return SetAddr[2]; } set { SetAddr[2] = value; } }

    [Column("set_4_num")]
    [XmlAttribute("set_4_num")]
    public int Set3Addr { get { return SetAddr[3]; } set { SetAddr[3] = value; } }

    /// <summary>
    /// Same wrapper scheme as the addresses: SetSize[i] is persisted through Set{i}Size, stored as
    /// column set_{i+1}_size.
    /// </summary>
    [Ignore]
	[XmlIgnore]
    public int[] SetSize { get; } = new int[4];

    [Column("set_1_size")]
    [XmlAttribute("set_1_size")]
    public int Set0Size { get { return SetSize[0]; } set { SetSize[0] = value; } }

    [Column("set_2_size")]
    [XmlAttribute("set_2_size")]
    public int Set1Size { get { return SetSize[1]; } set { SetSize[1] = value; } }

    [Column("set_3_size")]
    [XmlAttribute("set_3_size")]
    public int Set2Size { get { return SetSize[2]; } set { SetSize[2] = value; } }

    [Column("set_4_size")]
    [XmlAttribute("set_4_size")]
    public int Set3Size { get { return SetSize[3]; } set { SetSize[3] = value; } }

    /// <summary>
    /// SetPos[i] is persisted through Set{i}Pos, stored as set_{i+1}_pos. Writing either the array
    /// slot or the property changes the same value.
    /// </summary>
    [Ignore]
	[XmlIgnore]
    public int[] SetPos { get; } = new int[4];

    [Column("set_1_pos")]
    [XmlAttribute("set_1_pos")]
    public int Set0Pos { get { return SetPos[0]; } set { SetPos[0] = value; } }

    [Column("set_2_pos")]
    [XmlAttribute("set_2_pos")]
    public int Set1Pos { get { return SetPos[1]; } set { SetPos[1] = value; } }

    [Column("set_3_pos")]
    [XmlAttribute("set_3_pos")]
    public int Set2Pos { get { return SetPos[2]; } set { SetPos[2] = value; } }

    [Column("set_4_pos")]
    [XmlAttribute("set_4_pos")]
    public int Set3Pos { get { return SetPos[3]; } set { SetPos[3] = value; } }

    /// <summary>
    /// The flow flags start as all false and are persisted per slot through Set0IsFlow to
    /// Set3IsFlow.
    /// </summary>
    [Ignore]
	[XmlIgnore]
    public bool[] SetIsFlow { get; } = new bool[] { false, false, false, false };

    [Column("set_1_is_flow")]
    [XmlAttribute("set_1_is_flow")]
    public bool Set0IsFlow { get { return SetIsFlow[0]; } set { SetIsFlow[0] = value; } }

    [Column("set_2_is_flow")]
    [XmlAttribute("set_2_is_flow")]
    public bool Set1IsFlow { get { return SetIsFlow[1]; } set { SetIsFlow[1] = value; } }

    [Column("set_3_is_flow")]
    [XmlAttribute("set_3_is_flow")]
    public bool Set2IsFlow { get { return SetIsFlow[2]; } set { SetIsFlow[2] = value; } }

    [Column("set_4_is_flow")]
    [XmlAttribute("set_4_is_flow")]
    public bool Set3IsFlow { get { return SetIsFlow[3]; } set { SetIsFlow[3] = value; } }

    /// <summary>
    /// This has no column wrappers, so it is never stored in the table and starts as four false
    /// entries on every load. Unlike the other set arrays it has a setter, so the whole array can
    /// be replaced.
    /// </summary>
    [Ignore]
    public bool[] SetIsObsolete { get; set; } = new bool[] { false, false, false, false };

    /// <summary>
    /// Compares the full stored slot value, not just a masked address. SetResetAddress writes 0
    /// into cleared slots, so SetIsLightIn(0) returns true for any light with an empty slot.
    /// </summary>
    public bool SetIsLightIn(int address)
    {
        return Set0Addr == address || Set1Addr == address || Set2Addr == address || Set3Addr == address;
    }

    /// <summary>
    /// Every slot equal to address is set to 0, so duplicates are all cleared in one call. Sizes,
    /// positions and flow flags of those slots are left as they were.
    /// </summary>
    public void SetResetAddress(int address)
    {
        Set0Addr = Set0Addr == address ? 0 : Set0Addr;
        Set1Addr = Set1Addr == address ? 0 : Set1Addr;
        Set2Addr = Set2Addr == address ? 0 : Set2Addr;
        Set3Addr = Set3Addr == address ? 0 : Set3Addr;
    }

	/// <summary>
	/// The DMX option properties below are enum-typed. Sqlite-net stores enums as integers by
	/// default, while XmlSerializer writes their member names as attribute text.
	/// </summary>
	[Column("dmx_address")]
	[XmlAttribute("dmx_address")]
	public int DmxAddress { get; set; }
	
	[Column("dmx_table")]
	[XmlAttribute("dmx_table")]
	public DmxTable DmxTable { get; set; }
	
	[Column("dmx_pixels")]
	[XmlAttribute("dmx_pixels")]
	public DmxPixels DmxPixels { get; set; }

	[Column("dmx_strobe")]
	[XmlAttribute("dmx_strobe")]
	public DmxStrobe DmxStrobe { get; set; }

	[Column("dmx_fail")]
	[XmlAttribute("dmx_fail")]
	public DmxFailure DmxFail { get; set; }

	[Column("dimmer_curve")]
	[XmlAttribute("dimmer_curve")]
	public DmxDimmerCurve DmxDimmerCurve { get; set; }

	[Column("fan_by_dmx")]
	[XmlAttribute("fan_by_dmx")]
	public DmxFan FanByDmx { get; set; }

	[Column("ac_fail")]
	[XmlAttribute("ac_fail")]
	public DmxAcFailure AcFailure { get; set; }

	[Column("turn_by_180")]
	[XmlAttribute("turn_by_180")]	
	public bool TurnBy180 { get; set; }

	/// <summary>
	/// [Ignore] keeps this out of the SQLite table, so the Column name has no effect there. Only
	/// the XmlAttribute mapping applies. The same holds for FanMode, ExtBattStatus and OutputGain
	/// below.
	/// </summary>
	[Ignore]
	[Column("intext_batt_mode")]
	[XmlAttribute("intext_batt_mode")]
	public intext_batt_mode_e IntExtBattMode { get; set; }

	[Ignore]
	[Column("fan_mode")]
	[XmlAttribute("fan_mode")]
	public fan_ctrl_mode_e FanMode { get; set; }

	[Ignore]
	[Column("ext_batt_status")]
	[XmlAttribute("ext_batt_status")]
	public intext_batt_type_e ExtBattStatus { get; set; }

	[Ignore]
	[Column("output_gain")]
	[XmlAttribute("output_gain")]
	public bool OutputGain { get; set; }

	//cpu_sn = [0] | [1] | [2] | [3] | [4] | [5] | [6] | [7] | [8] | [9] | [10] | [11];
	[Column("cpu_sn")]
	[XmlAttribute("cpu_sn")]
	public string CpuSn { get; set; }

    [Column("hours")]
	[XmlAttribute("hours")]
	public int Hours { get; set; }
	
	[Column("name")]
	[XmlAttribute("name")]
	public string Name { get; set; }

	/// <summary>
	/// This is runtime-only, like MainNameReceived; it is lost when the row is reloaded. Name is
	/// the persisted counterpart.
	/// </summary>
	[Ignore]
	[XmlIgnore]
	public string MainName { get; set; }

    /// <summary>
    /// Nothing in this class derives this from Name, so it must be kept in step by whatever code
    /// assigns Name.
    /// </summary>
    [Column("name_sortable")]
	[XmlAttribute("name_sortable")]
	public string NameSortable { get; set; }

	[Column("name_is_locked")]
	[XmlAttribute("name_is_locked")]
	public bool NameIsLocked { get; set; }

	[Column("is_temporary_name")]
	[XmlAttribute("is_temporary_name")]
	public bool IsTemporaryName { get; set; }

    [Column("capacity_design")]
    [XmlAttribute("capacity_design")]
    public double CapacityDesign { get; set; }

    [Column("capacity_measured")]
    [XmlAttribute("capacity_measured")]
    public double CapacityMeasured { get; set; }

    [Column("fuel")]
	[XmlAttribute("fuel")]
	public double Fuel { get; set; }
	
	[Column("batt_current")]
	[XmlAttribute("batt_current")]
	public double BatteryCurrent { get; set; }
	
	[Column("batt_volt")]
	[XmlAttribute("batt_volt")]
	public double BatteryVolt { get; set; }

    [Column("dcin_volt")]
    [XmlAttribute("dcin_volt")]
    public double DcinVolt { get; set; }

    [Column("charger_blocked_for")]
    [XmlAttribute("charger_blocked_for")]
    public int ChargerBlockedFor { get; set; }

    /// <summary>
    /// The twelve cell properties map to columns cell1 to cell12. The index in the property name is
    /// one lower than the column number, so Cell0 is stored in "cell1".
    /// </summary>
    [Column("cell1")]
	[XmlAttribute("cell1")]
	public int Cell0 { get; set; }

	[Column("cell2")]
	[XmlAttribute("cell2")]
	public int Cell1 { get; set; }

	[Column("cell3")]
	[XmlAttribute("cell3")]
	public int Cell2 { get; set; }

	[Column("cell4")]
	[XmlAttribute("cell4")]
	public int Cell3 { get; set; }

	[Column("cell5")]
	[XmlAttribute("cell5")]
	public int Cell4 { get; set; }

	[Column("cell6")]
	[XmlAttribute("cell6")]
	public int Cell5 { get; set; }

	[Column("cell7")]
	[XmlAttribute("cell7")]
	public int Cell6 { get; set; }

	[Column("cell8")]
	[XmlAttribute("cell8")]
	public int Cell7 { get; set; }

	[Column("cell9")]
	[XmlAttribute("cell9")]
	public int Cell8 { get; set; }

	[Column("cell10")]
	[XmlAttribute("cell10")]
	public int Cell9 { get; set; }

	[Column("cell11")]
	[XmlAttribute("cell11")]
	public int Cell10 { get; set; }

	[Column("cell12")]
	[XmlAttribute("cell12")]
	public int Cell11 { get; set; }

	/// <summary>
	/// A new 12-element array is built on each read, in order Cell0 to Cell11, regardless of
	/// CellCount. Writing into the returned array does not change the cell properties.
	/// </summary>
	[Ignore]
	[XmlIgnore]
	public int[] CellVoltage => new int[] { Cell0, Cell1, Cell2, Cell3, Cell4, Cell5, Cell6, Cell7, Cell8, Cell9, Cell10, Cell11 };

    /// <summary>
    /// This is stored independently of the cell values; nothing here uses it to limit CellVoltage.
    /// </summary>
    [Column("cell_count")]
	[XmlAttribute("cell_count")]
	public int CellCount { get; set; }

	[Column("battery_wear")]
	[XmlAttribute("battery_wear")]
	public int BatteryWear { get; set; }

	[Column("battery_quality")]
	[XmlAttribute("battery_quality")]
	public int BatteryQuality { get; set; }

	[Column("chemistry")]
	[XmlAttribute("chemistry")]
	public int Chemistry { get; set; }

	[Column("charger_last_error")]
	[XmlAttribute("charger_last_error")]
	public int ChargerLastError { get; set; }

	[Column("charger_state")]
	[XmlAttribute("charger_state")]
	public int ChargerState { get; set; }

	[Column("batt_temp")]
	[XmlAttribute("batt_temp")]
	public double BatteryTemperature { get; set; }

	/// <summary>
	/// This is runtime-only and is not restored from the table or XML.
	/// </summary>
	[Ignore]
	[XmlIgnore]
	public string BatteryName { get; set; }

	//obsolete
	[Column("sets_string")]
	[XmlAttribute("sets_string")]
	public string __obsolete__SetsString { get; set; }

    [Column("led_temp")]
    [XmlAttribute("led_temp")]
    public double LedTemperature { get; set; }

    [Column("mainboard_temp")]
	[XmlAttribute("mainboard_temp")]
	public double MainboardTemperature { get; set; }

	[Column("rf_deviation")]
	[XmlAttribute("rf_deviation")]
	public double RfDeviation { get; set; }

    [Column("is_pwm_highspeed")]
    [XmlAttribute("is_pwm_highspeed")]
    public bool PwmHighSpeed { get; set; }

    [Column("pwm_fps")]
    [XmlAttribute("pwm_fps")]
    public float PwmFps { get; set; }

    [Column("pwm_freq")]
    [XmlAttribute("pwm_freq")]
    public float PwmFreq { get; set; }

    [Column("update_now")]
    [XmlAttribute("update_now")]
    public int UpdateNow { get; set; }

    [Column("runtime")]
    [XmlAttribute("runtime")]
    public int Runtime { get; set; }

    // layers validation
    [Column("is_valid_layers_crc")]
    [XmlAttribute("is_valid_layers_crc")]
    public bool IsValidLayersCrc { get; set; }

    [Column("enable_bluemode_by_ir")]
    [XmlAttribute("enable_bluemode_by_ir")]
    public bool EnableBlueModeByIR { get; set; }

    /// <summary>
    /// AlarmSilent is an enum and is stored like the DMX options above.
    /// </summary>
    [Column("alarm_silent")]
    [XmlAttribute("alarm_silent")]
    public silent_state_t AlarmSilent { get; set; }

    /// <summary>
    /// Appends a unit to the raw Rssi integer, for example Rssi = -70 gives "-70 dBm".
    /// </summary>
    public string FormatDbmString()
    {
        return Rssi.ToString() + " dBm";
    }

    /// <summary>
    /// Maps codes 1 to 9 to fixed labels. 0 and any other code, including negative values, fall
    /// through to "NONE".
    /// </summary>
    public string FormatChargerLastErrorToString()
    {
        switch (ChargerLastError)
        {
            case 1: return "BATTERY DISCONNECTED";
            case 2: return "COMMUNICATION ERROR";
            case 3: return "TOO COLD";
            case 4: return "TOO HOT";
            case 5: return "CELL OVERVOLTAGE";
            case 6: return "PACK UNBALANCED";
            case 7: return "OVERCHARGE";
            case 8: return "TIMEOUT";
            case 9: return "OVERCHARGE";
        }

        return "NONE";
    }

    /// <summary>
    /// States 0 to 8 have labels, with 0 giving "OFF". Any other value returns an empty string
    /// rather than "NONE", so callers cannot tell an unknown state from missing text.
    /// </summary>
    public string FormatChargerStateToString()
    {
        switch (ChargerState)
        {
            case 0: return "OFF";
            case 1: return "STOP";
            case 2: return "ERROR";
            case 3: return "FULL";
            case 4: return "START";
            case 5: return "PRECHARGE";
            case 6: return "CC PHASE";
            case 7: return "CV PHASE";
            case 8: return "BALANCING";
        }

        return "";
    }

    /// <summary>
    /// IsIdentifyActive, Rebooting, Rebooting2, RebootedAt and the Bluetooth flags are session
    /// state only: none is stored in the table or XML, and all reset to false or 0 on each load.
    /// </summary>
    [Ignore]
	[XmlIgnore]
    public bool IsIdentifyActive { get; set; }

    [Ignore]
	[XmlIgnore]
    public bool Rebooting { get; set; }

    [Ignore]
	[XmlIgnore]
    public bool Rebooting2 { get; set; }

    [Ignore]
	[XmlIgnore]
    public int RebootedAt { get; set; }

    [Ignore]
	[XmlIgnore]
    public bool BluetoothBonded { get; set; }

    [Ignore]
	[XmlIgnore]
    public bool BluetoothPowered { get; set; }

    #region Flags
    /// <summary>
    /// Builds a FirmwareVersion from the persisted build number on every call and passes the three
    /// components to its Check. The result follows the stored FirmwareVersionBuildNumber only, so
    /// it changes as soon as that number is updated.
    /// </summary>
    public bool CheckFirmwareVersion(int v1, int v2, int v3)
    {
        return FirmwareVersion.CreateFromVersionNumber(FirmwareVersionBuildNumber).Check(v1, v2, v3);
    }

    /// <summary>
    /// Not persisted, so flags are gone after the entity is reloaded from the database or XML.
    /// </summary>
    [Ignore]
	[XmlIgnore]
    public LightFlags Flags { get; set; }
    #endregion

    #region Local properties

    /// <summary>
    /// The local properties are excluded from both storage paths, so they live only as long as this
    /// object instance.
    /// </summary>
    [Ignore]
    [XmlIgnore]
    public bool CrmxMetadataUpdated { get; set; }

    [Ignore]
    [XmlIgnore]
    public bool TemporaryNameChanged { get; set; }

    #endregion
}

/// <summary>
/// Sqlite-net maps the public properties inherited from Program to columns of "last_programs", so
/// changes to Program's properties change this table's layout.
/// </summary>
[Table("last_programs")]
public class LastProgramEntity : Program
{
}
}
