/*
 * Decodes binary acknowledgement messages from a light into payload objects. Each Parse_ method
 * maps the raw bytes onto a fixed-layout struct through SequentialStructParser.GetStruct, then
 * copies the fields into an AckPayload subclass. Along the way it unpacks flag bits with CheckBit,
 * converts fixed-point and signed values, and clamps enum inputs or falls back to defaults through
 * ValidateEnumValue. Text is decoded with code page 850. The methods share no state, and the
 * returned payload is later applied to a light by its FillLight override.
 */
using System.Linq;
using System.Text;
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace JaldaLin
{
    public static class AckParser
    {
        /// <summary>
        /// Returns value unchanged when it is a named member of enum T, and defaultValue otherwise.
        /// An unnamed value falls back to the default even if it is a bitwise OR of members. T must
        /// be an enum type, because Enum.IsDefined throws for other types.
        /// </summary>
        private static T ValidateEnumValue<T>(T value, T defaultValue)
        {
            /* Check Enum validity */
            if (!Enum.IsDefined(typeof(T), value)) {
                return defaultValue;
            }
            return value;
        }
        /// <summary>
        /// Tests a single bit: bit 3 gives true for flags 0x0008 and false for 0x0007.
        /// </summary>
        private static bool CheckBit(int bit, uint flags)
        {
            return (flags & (1 << bit)) > 0;
        }
        public static bool CheckBit(int bit, ushort flags)
        {
            return (flags & (1 << bit)) > 0;
        }
        /// <summary>
        /// Most booleans come from individual bits of the flags word; the numeric fields are copied
        /// or rescaled below.
        /// </summary>
        public static ACK_GENERAL_INFO_001 Parse_ACK_GENERAL_INFO_001(byte[] data)
        {
            var ack = SequentialStructParser.GetStruct<ack_001_general_info_t>(data);
            var payload = new ACK_GENERAL_INFO_001();
            // Marks the payload as a real general-info reply, and FillLight copies this onto the
            // light.
            payload.InfoReceived = true;
            payload.Alarm = (CheckBit(0, ack.flags));
            payload.IsTapped = (CheckBit(1, ack.flags));
            payload.IsStandby = (CheckBit(2, ack.flags));
            payload.IsCharging = (CheckBit(3, ack.flags));
            payload.IsOnAC = (CheckBit(4, ack.flags));
            payload.IsCrmxInstalled = (CheckBit(5, ack.flags));
            // With bit 6 set this yields false, which FillLight copies to the light to mark set
            // data as not received. With bit 6 clear it yields null, which FillLight skips, so the
            // light keeps its current value.
            payload.SetsReceived = CheckBit(6, ack.flags) ? false : null;
            payload.Set3IsFlow = (CheckBit(8, ack.flags));
            payload.Set2IsFlow = (CheckBit(9, ack.flags));
            payload.Set1IsFlow = (CheckBit(10, ack.flags));
            payload.Set0IsFlow = (CheckBit(11, ack.flags));
            payload.IsArmed = (CheckBit(12, ack.flags));
            payload.IsCrmxPaired = (CheckBit(13, ack.flags));
            payload.IsUpdateAvailable = (CheckBit(14, ack.flags));
            payload.IsUpdateReceiving = (CheckBit(15, ack.flags));
            payload.IsPoweredOn = (CheckBit(16, ack.flags));
            payload.IsCrmxConnected = (CheckBit(17, ack.flags));
            payload.IsCrmxDmxAvailable = (CheckBit(18, ack.flags));
            payload.IsUpdateRf2Saved = (CheckBit(19, ack.flags));
            payload.IsOwnerPinDefault = (CheckBit(20, ack.flags));
            payload.PwmHighSpeed = (CheckBit(24, ack.flags));
            payload.IsValidLayersCrc = (CheckBit(25, ack.flags));
            payload.BluetoothBonded = (CheckBit(26, ack.flags));
            payload.BluetoothPowered = (CheckBit(27, ack.flags));
            payload.Runtime = ack.runtime_h;
            // Rescales the raw level with truncation: 255 gives 100, and 128 / 2.55 = 50.2 is
            // stored as 50.
            payload.CrmxSignalLevel = (int)(ack.crmx_signal_level / 2.55);
            payload.ProdId = ack.prod_id;
            payload.SerialNumber = ack.serial_number;
            payload.HwRev = ack.hw_rev;
            // The first three firmware_version bytes feed FirmwareVersion, and only its
            // VersionNumber is kept.
            var fwByte1 = ack.firmware_version[0];
            var fwByte2 = ack.firmware_version[1];
            var fwByte3 = ack.firmware_version[2];
            var fwVer = new FirmwareVersion(fwByte1, fwByte2, fwByte3, VersionType.Universal);
            payload.FirmwareVersionBuildNumber = fwVer.VersionNumber;
            payload.BatteryLevel = ack.battery_percent;
            // Subtracts 256 to give a negative reading; for example, a raw 200 becomes -56.
            payload.Rssi = ack.rf_rssi - 256;
            payload.InputSelectRaw = ack.current_input_source;
            payload.Set0Addr = ack.set_address[0];
            payload.Set1Addr = ack.set_address[1];
            payload.Set2Addr = ack.set_address[2];
            payload.Set3Addr = ack.set_address[3];
            // dmx_address supplies the low bits, and bit 0 of dmx_pixels is ORed in as bit 8. For
            // example, dmx_address 44 with that bit set gives 44 + 256 = 300.
            var dmx = ack.dmx_address | ((ack.dmx_pixels & 1) << 8);
            // A combined value of 0 is reported as 512; every other value passes through.
            payload.DmxAddress = dmx == 0 ? 512 : dmx;
            // The rest of dmx_pixels, shifted down by one, is the pixel mode. It is clamped to 0–3
            // before the enum check, so a shifted value of 5 becomes 3.
            var dmxPixels = ack.dmx_pixels >> 1;
            dmxPixels = Math.Min(dmxPixels, 3);
            dmxPixels = Math.Max(dmxPixels, 0);
            payload.DmxPixels = ValidateEnumValue<DmxPixels>((DmxPixels)dmxPixels, DmxPixels.ONE_0);
            // DmxTable comes from raw byte 25 rather than from the struct. Together with bytes 27
            // and 28 below, this requires data to hold at least 29 bytes, or indexing throws
            // IndexOutOfRangeException.
            payload.DmxTable = ValidateEnumValue<DmxTable>((DmxTable)data[25], DmxTable.UNDEFINED);
            var dmxStrobe = ack.dmx_strobe;
            // Strobe is clamped to 0–2 first, so an out-of-range byte such as 9 becomes 2 before
            // the enum check.
            dmxStrobe = Math.Min(dmxStrobe, (byte)2);
            dmxStrobe = Math.Max(dmxStrobe, (byte)0);
            payload.DmxStrobe = ValidateEnumValue<DmxStrobe>((DmxStrobe)dmxStrobe, DmxStrobe.UNDEFINED);
            // Failure modes come from raw bytes 27 and 28. Undefined values fall back to UNDEFINED.
            payload.DmxFail = ValidateEnumValue((DmxFailure)data[27], DmxFailure.UNDEFINED);
            payload.AcFail = ValidateEnumValue((DmxAcFailure)data[28], DmxAcFailure.UNDEFINED);
            payload.Hours = ack.hour_counter;
            // The CPU serial is built from four cpu_sn entries. Each is rendered as zero-padded
            // uppercase hex of at least eight digits and the results are concatenated; for
            // example, 0x1A contributes 0000001A.
            var sn = "";
            for (int i = 0; i < 4; i++)
            {
                sn += String.Format(System.Globalization.CultureInfo.GetCultureInfo("en-US"), String.Format("{0:X8}", ack.cpu_sn[i]));
            }
            payload.CpuSn = sn;
            return payload;
        }
        /// <summary>
        /// Decodes a fixed-size name buffer through InteropStringDecoder using code page 850. The
        /// light-name, locked-name and CRMX parsers all share it.
        /// </summary>
        private static string DecodeName(byte[] bytes)
        {
            Encoding encoding = Encoding.GetEncoding(850);
            return InteropStringDecoder.DecodeString(encoding, bytes);
        }
        /// <summary>
        /// Parse ACK_LIGHT_NAME_002 payload
        /// </summary>
        public static ACK_LIGHT_NAME_002 Parse_ACK_LIGHT_NAME_002(byte[] data)
        {
            ACK_LIGHT_NAME_002 payload = new ACK_LIGHT_NAME_002();
            var ack = SequentialStructParser.GetStruct<ack_002_light_name_t>(data);
            var name = DecodeName(ack.name);
            payload.Name = name;
            payload.NameIsLocked = CheckBit(0, ack.flags);
            payload.IsTemporaryName = CheckBit(1, ack.flags);
            // Builds a sort key in which each digit run is zero-padded to ten places, so ordinary
            // string comparison orders numbers numerically. For example, "Light 2" becomes "Light
            // 0000000002" and sorts before "Light 10" ("Light 0000000010"). A null or empty name
            // gives an empty key.
            string nameSortable = "";
            if (name?.Length > 0)
            {
                // The lookarounds split between a digit and a non-digit in either direction
                // without consuming characters, so "A12b" yields "A", "12" and "b".
                var t = "(?<=\\D)(?=\\d)|(?<=\\d)(?=\\D)";
                var parts = Regex.Split(name, t);
                for (int i = 0; i < parts.Length; i++)
                {
                    // A digit run too large for long fails TryParse and is appended unpadded. Runs
                    // longer than ten digits are kept whole, because d10 only sets a minimum
                    // width.
                    if (long.TryParse(parts[i], out var j))
                        nameSortable += $"{j:d10}";
                    else
                        nameSortable += $"{parts[i]}";
                }
            }
            payload.NameSortable = nameSortable;
            return payload;
        }
        public static ACK_BATT_INFO_003 Parse_ACK_BATT_INFO_003(byte[] data)
        {
            var payload = new ACK_BATT_INFO_003();
            var ack = SequentialStructParser.GetStruct<ack_003_battery_info_t>(data);
            payload.CapacityDesign = ack.design_capacity_mWh_by_32;
            payload.CapacityMeasured = ack.measured_capacity_mWh_by_32;
            payload.Fuel = ack.fuel_mWh_by_32;
            payload.BatteryCurrent = ack.battery_current_mA;
            payload.BatteryVolt = ack.battery_voltage_mV;
            payload.DcinVolt = ack.dcin_voltage_mV;
            // If bit 15 is set, the low 15 bits are multiplied by 60; for example, 0x8005 gives 5
            // * 60 = 300. Otherwise the raw value is kept.
            int chargerBlocked = ack.charger_blocked_for;

            if ((chargerBlocked & 0x8000) > 0)
            {
                chargerBlocked &= ~(0x8000);
                chargerBlocked = chargerBlocked * 60;
            }

            payload.ChargerBlockedFor = chargerBlocked;
            payload.Cell0 = ack.cell_voltages[0];
            payload.Cell1 = ack.cell_voltages[1];
            payload.Cell2 = ack.cell_voltages[2];
            payload.Cell3 = ack.cell_voltages[3];
            payload.Cell4 = ack.cell_voltages[4];
            payload.Cell5 = ack.cell_voltages[5];
            payload.Cell6 = ack.cell_voltages[6];
            payload.Cell7 = ack.cell_voltages[7];
            payload.Cell8 = ack.cell_voltages[8];
            payload.Cell9 = ack.cell_voltages[9];
            payload.Cell10 = ack.cell_voltages[10];
            payload.Cell11 = ack.cell_voltages[11];
            payload.CellCount = ack.cell_count;
            payload.Chemistry = ack.chemistry;
            payload.ChargerLastError = ack.charger_last_error;
            payload.ChargerState = ack.charger_state;
            payload.BatteryTemperature = ack.battery_temperature_q7;
            return payload;
        }
        public static ACK_BATTERY_NAME_004 Parse_ACK_BATTERY_NAME_004(byte[] data)
        {
            var payload = new ACK_BATTERY_NAME_004();
            var ack = SequentialStructParser.GetStruct<ack_004_battery_name_t>(data);
            var bytes = ack.battery_name;
            // Cuts the name at the first zero byte, or keeps the whole buffer when there is none,
            // then decodes it with code page 850. For example, the bytes 'A', 'B', 0, 0 give "AB".
            var zeroIndex = bytes.ToList().IndexOf(0);
            if (zeroIndex < 0)
                zeroIndex = bytes.Length;
            bytes = ack.battery_name.Take(zeroIndex).ToArray();
            var s = System.Text.Encoding.GetEncoding(850).GetString(bytes);
            payload.BatteryName = s;
            return payload;
        }
        public static ACK_SET_INFO_013 Parse_ACK_SET_INFO_013(byte[] data)
        {
            var payload = new ACK_SET_INFO_013();
            payload.SetsReceived = true;
            var ack = SequentialStructParser.GetStruct<ack_013_set_info_t>(data);
            for (int i = 0; i < 4; i++)
            {
                payload.SetSize[i] = (int)ack.sets[i].size;
                // A set whose size is above 1 is treated as flow.
                payload.SetIsFlow[i] = ack.sets[i].size > 1;
                payload.SetAddr[i] = ack.sets[i].num;
                // pos is stored one-based and converted to zero-based, so 3 becomes 2, while 0
                // stays 0.
                payload.SetPos[i] = (int)(ack.sets[i].pos > 0 ? ack.sets[i].pos - 1 : ack.sets[i].pos);
                // If several slots carry the primary flag (bit 0) or the active flag (bit 1), the
                // last slot wins. With no flagged slot, the field keeps its default of 0.
                payload.PrimarySet = (ack.sets[i].flags & 1) > 0 ? i : payload.PrimarySet;
                payload.ActiveSet = (ack.sets[i].flags & 2) > 0 ? i : payload.ActiveSet;
                if ((payload.PrimarySet < 0 || payload.PrimarySet > 3))
                {
                    Debugger.Break();
                }
            }

            return payload;
        }
        public static ACK_MORE_INFO_014 Parse_ACK_MORE_INFO_014(byte[] data, bool withV12)
        {
            var payload = new ACK_MORE_INFO_014();
            var ack = SequentialStructParser.GetStruct<ack_014_more_info_t>(data);
            payload.MoreInfoReceived = true;
            // Temperatures are Q7 fixed point, so dividing by 128 gives the value; for example, a
            // raw 3200 gives 25.0.
            payload.LedTemperature = ack.LED_temperature_q7 / (double)128;
            payload.MainboardTemperature = ack.mainboard_temperature_q7 / (double)128;
            // Values above 128 have 256 subtracted to make them signed, and the result is divided
            // by 4. So 250 becomes -6 and then -1.5, while 128 itself stays +128.
            int rfDeviation = ack.rf_deviation;
            if (rfDeviation > 128)
                rfDeviation -= 256;
            payload.RfDeviation = rfDeviation / 4d;
            // PWM frequency and fps are divided by 32768, treating the raw values as having 15
            // fractional bits.
            payload.PwmFreq = ack.pwm_freq / (float)32768;
            payload.PwmFps = ack.pwm_fps / (float)32768;
            payload.BatteryWear = ack.battery_cycles;
            payload.BatteryQuality = ack.battery_quality;
            payload.DimmerCurve = ValidateEnumValue<DmxDimmerCurve>((DmxDimmerCurve)ack.dimmer_curve, DmxDimmerCurve.UNDEFINED);
            payload.TemporaryName = (CheckBit(0, ack.flags));
            payload.TurnBy180 = (CheckBit(1, ack.flags));
            payload.CrmxMetadataUpdated = (CheckBit(2, ack.flags));
            payload.TemporaryNameChanged = (CheckBit(3, ack.flags));
            // The fan-by-DMX bit is used only when withV12 is true; otherwise FanByDmx is OFF.
            payload.FanByDmx = withV12 ? (CheckBit(4, ack.flags) ? DmxFan.ON : DmxFan.OFF) : DmxFan.OFF;
            payload.EnableBlueModeByIR = CheckBit(5, ack.flags);
            // Bits 6 and 7 of flags form a two-bit silence state from 0 to 3.
            payload.AlarmSilent = (silent_state_t)(byte)((ack.flags >> 6) & 3);
            payload.IntExtBattMode = ack.intext_batt_mode;
            payload.FanMode = ack.fan_mode;
            payload.ExtBattStatus = ack.ext_batt_status;
            // OutputGain comes from bit 1 of output_config, not from flags.
            payload.OutputGain = CheckBit(1, ack.output_config);
            return payload;
        }
        public static ACK_TAPPING_INFO_015 Parse_ACK_TAPPING_INFO_015(byte[] data)
        {
            var payload = new ACK_TAPPING_INFO_015();
            var ack = SequentialStructParser.GetStruct<ack_015_tapping_info_t>(data);
            var clobjTappingToken = ack.tapping_token;
            payload.Token = (int)clobjTappingToken;
            return payload;
        }
        public static ACK_BROADCAST_INFO_016 Parse_ACK_BROADCAST_INFO_016(byte[] data)
        {
            var payload = new ACK_BROADCAST_INFO_016();
            return payload;
        }
        /// <summary>
        /// This fills ACK_MAIN_LIGHT_NAME_017, whose FillLight stores LockedName as the light's
        /// MainName.
        /// </summary>
        public static ACK_MAIN_LIGHT_NAME_017 Parse_ACK_LOCKED_LIGHT_NAME_017(byte[] data)
        {
            var payload = new ACK_MAIN_LIGHT_NAME_017();
            var ack = SequentialStructParser.GetStruct<ack_017_main_light_name_t>(data);
            var name = DecodeName(ack.name);
            payload.LockedName = name;
            return payload;
        }
        public static ACK_CRMX_METADATA_018 Parse_ACK_CRMX_METADATA_018(byte[] data)
        {
            var payload = new ACK_CRMX_METADATA_018();
            var ack = SequentialStructParser.GetStruct<ack_018_crmx_metadata_t>(data);
            // Copies the first three colour bytes and the 16-byte link key into new arrays, so the
            // payload does not share the struct's buffers. Array.Copy throws if link_key holds
            // fewer than 16 bytes.
            payload.UniverseColor = new byte[] { ack.universe_color[0], ack.universe_color[1], ack.universe_color[2] };
            var name = DecodeName(ack.universe_name);
            payload.UniverseName = name;
            payload.UniverseCount = ack.universe_count;
            payload.SelectedUniverse = ack.selected_universe;
            payload.LinkKey = new byte[16];
            Array.Copy(ack.link_key, payload.LinkKey, 16);
            return payload;
        }
        public static ACK_CRMX_UNIVERSE_NAME_LIST_019 Parse_ACK_CRMX_UNIVERSE_NAME_LIST_019(byte[] data)
        {
            var payload = new ACK_CRMX_UNIVERSE_NAME_LIST_019();
            var ack = SequentialStructParser.GetStruct<ack_019_crmx_universe_name_list_t>(data);
            payload.FirstUniverseNumber = ack.first_universe_number;
            var name = DecodeName(ack.first_universe_name);
            payload.FirstUniverseName = name;
            payload.SecondUniverseNumber = ack.second_universe_number;
            var name2 = DecodeName(ack.second_universe_name);
            payload.SecondUniverseName = name2;
            return payload;
        }
        public static ACK_CMD_RESULT_200 Parse_ACK_CMD_RESULT_200(byte[] data)
        {
            var payload = new ACK_CMD_RESULT_200();
            var ack = SequentialStructParser.GetStruct<ack_200_cmd_result_t>(data);
            payload.Command = ack.command;
            payload.Result1 = (int)ack.result[0];
            payload.Result2 = (int)ack.result[1];
            payload.Result3 = (int)ack.result[2];
            payload.Result4 = (int)ack.result[3];
            return payload;
        }

    }
}
