/*
 * Exposes each stored preference as a static property. Its getter returns a default when the key
 * is unset, and its setter writes straight through to PrefService.Current. Enums and bytes are
 * kept as int; all values go through the five Get/Set pairs for string, int, long, float and bool.
 * Properties marked Reset(true) can be restored together by ResetTodo, which sets a shared flag so
 * every getter yields its default and then writes those defaults back. Keys are the property names
 * via nameof, so renaming a property leaves its stored value unread.
 */
using System;
using System.Linq;
using System.Reflection;

namespace JaldaLin
{
    public static class SelmerelPref
    {
        /// <summary>
        /// Marks a property for ResetTodo. Only a Value of true makes a property take part.
        /// </summary>
        public class Reset : Attribute
        {
            public bool Value { get; }

            public Reset(bool value)
            {
                Value = value;
            }
        }

        /// <summary>
        /// While true, every Get overload returns its default without touching the store; ResetTodo
        /// sets it only for the span of its loop. It is a plain static field, so reads from any
        /// thread during that span also see defaults.
        /// </summary>
        private static bool _reset = false;

        public static int app_build { get => Get(nameof(app_build), 0); set => Set(nameof(app_build), value); }
        public static int sp_radiopin { get => Get(nameof(sp_radiopin), 0); set => Set(nameof(sp_radiopin), value); }
        /// <summary>
        /// Stored as int. The enum cast does not check the value, so any stored int, including the
        /// 0xFF default, comes back as a RadioFreqRegion.
        /// </summary>
        public static RadioFreqRegion sp_rf_region { get => (RadioFreqRegion)Get(nameof(sp_rf_region), 0xFF); set => Set(nameof(sp_rf_region), (int)value); }
        /// <summary>
        /// When on, PowerSchemePref.IsSeamlessModeEnabled reads true regardless of
        /// seamless_runtime.
        /// </summary>
        public static bool talkbackplus { get => Get(nameof(talkbackplus), true); set => Set(nameof(talkbackplus), value); }
        /// <summary>
        /// Reset(true) here and below means ResetTodo writes these back to their defaults; unmarked
        /// properties keep their stored values.
        /// </summary>
        [Reset(true)]
        public static int sp_tap_sync_interval { get => Get(nameof(sp_tap_sync_interval), 0x3B6); set => Set(nameof(sp_tap_sync_interval), value); }
        [Reset(true)]
        public static int sp_last_used_target_id { get => Get(nameof(sp_last_used_target_id), 1); set => Set(nameof(sp_last_used_target_id), value); }
        public static string last_selected_language { get => Get(nameof(last_selected_language), ""); set => Set(nameof(last_selected_language), value); }
        public static bool sp_expert_mode { get => Get(nameof(sp_expert_mode), false); set => Set(nameof(sp_expert_mode), value); }
        [Reset(true)]
        public static bool sp_auto_update { get => Get(nameof(sp_auto_update), false); set => Set(nameof(sp_auto_update), value); }
        public static bool screen_keepalive { get => Get(nameof(screen_keepalive), false); set => Set(nameof(screen_keepalive), value); }
        [Reset(true)]
        public static bool scene_deletes_target_selection { get => Get(nameof(scene_deletes_target_selection), false); set => Set(nameof(scene_deletes_target_selection), value); }
        public static int power_scheme { get => Get(nameof(power_scheme), (int)PowerSchemes.TallBrightDefault); set => Set(nameof(power_scheme), value); }
        /// <summary>
        /// The default is derived from the current power_scheme, so until runtime is written it
        /// follows power_scheme. Once runtime is set, the stored value wins.
        /// </summary>
        public static float runtime { get => Get(nameof(runtime), PowerSchemeConvert.ToRuntime(power_scheme)); set => Set(nameof(runtime), value); }
        public static bool seamless_runtime { get => Get(nameof(seamless_runtime), false); set => Set(nameof(seamless_runtime), value); }
        /// <summary>
        /// The standby mode, hour and minute values are read and written as a group by
        /// PowerSchemePref.SetStandbySchedule and its Get*Schedule methods.
        /// </summary>
        public static int standby_on_mode { get => Get(nameof(standby_on_mode), 0); set => Set(nameof(standby_on_mode), value); }
        public static int programs_page_count { get => Get(nameof(programs_page_count), 0); set => Set(nameof(programs_page_count), value); }
        public static int targets_page_count { get => Get(nameof(targets_page_count), 0); set => Set(nameof(targets_page_count), value); }
        [Reset(true)]
        public static int programs_current_page { get => Get(nameof(programs_current_page), 0); set => Set(nameof(programs_current_page), value); }
        [Reset(true)]
        public static int targets_current_page { get => Get(nameof(targets_current_page), 0); set => Set(nameof(targets_current_page), value); }
        /// <summary>
        /// The hour defaults to 20 for both standby directions, and the minutes to 0.
        /// </summary>
        public static int standby_on_hour { get => Get(nameof(standby_on_hour), 20); set => Set(nameof(standby_on_hour), value); }
        public static int standby_on_minute { get => Get(nameof(standby_on_minute), 0); set => Set(nameof(standby_on_minute), value); }
        public static int standby_off_mode { get => Get(nameof(standby_off_mode), 0); set => Set(nameof(standby_off_mode), value); }
        public static int standby_off_hour { get => Get(nameof(standby_off_hour), 20); set => Set(nameof(standby_off_hour), value); }
        public static int standby_off_minute { get => Get(nameof(standby_off_minute), 0); set => Set(nameof(standby_off_minute), value); }
        /// <summary>
        /// Backs PowerSchemePref.SendToAllLights.
        /// </summary>
        public static bool standby_to_all_lights { get => Get(nameof(standby_to_all_lights), true); set => Set(nameof(standby_to_all_lights), value); }
        [Reset(true)]
        public static bool offline_mode { get => Get(nameof(offline_mode), true); set => Set(nameof(offline_mode), value); }
        /// <summary>
        /// Written as a byte through the int overload and read back through a byte cast, so only
        /// the low 8 bits of a stored int are used.
        /// </summary>
        [Reset(true)]
        public static silent_state_t alarm_siren_state { get => (silent_state_t)(byte)Get(nameof(alarm_siren_state), (int)silent_state_t.A_SILENT_NEVER); set => Set(nameof(alarm_siren_state), (byte)value); }
        [Reset(true)]
        public static int alarm_sensitivity { get => Get(nameof(alarm_sensitivity), 0); set => Set(nameof(alarm_sensitivity), value); }
        [Reset(true)]
        public static bool alarm_permanent { get => Get(nameof(alarm_permanent), true); set => Set(nameof(alarm_permanent), value); }
        [Reset(true)]
        public static bool alarm_blink { get => Get(nameof(alarm_blink), true); set => Set(nameof(alarm_blink), value); }
        [Reset(true)]
        public static bool alarm_armed { get => Get(nameof(alarm_armed), false); set => Set(nameof(alarm_armed), value); }
        public static float antiflicker_pwm { get => Get(nameof(antiflicker_pwm), 599.4f); set => Set(nameof(antiflicker_pwm), value); }
        public static float antiflicker_fps { get => Get(nameof(antiflicker_fps), 0f); set => Set(nameof(antiflicker_fps), value); }
        public static float sp_master_brightness { get => Get(nameof(sp_master_brightness), 1f); set => Set(nameof(sp_master_brightness), value); }
        public static bool master_locked { get => Get(nameof(master_locked), false); set => Set(nameof(master_locked), value); }
        [Reset(true)]
        public static int dmx_light_model { get => Get(nameof(dmx_light_model), 0); set => Set(nameof(dmx_light_model), value); }
        /// <summary>
        /// Unlike the DMX settings around it, the dimmer curve has no Reset attribute, so ResetTodo
        /// keeps it.
        /// </summary>
        public static DmxDimmerCurve dmx_dimmer_curve { get => (DmxDimmerCurve)Get(nameof(dmx_dimmer_curve), (int)DmxDimmerCurve.STANDARD_1); set => Set(nameof(dmx_dimmer_curve), (int)value); }
        [Reset(true)]
        public static DmxTable dmx_table { get => (DmxTable)Get(nameof(dmx_table), (int)DmxTable.RGBSRGBS_0); set => Set(nameof(dmx_table), (int)value); }
        [Reset(true)]
        public static DmxStrobe dmx_strobe { get => (DmxStrobe)Get(nameof(dmx_strobe), (int)DmxStrobe.SINGLE_0); set => Set(nameof(dmx_strobe), (int)value); }
        [Reset(true)]
        public static int dmx_address { get => Get(nameof(dmx_address), 1); set => Set(nameof(dmx_address), value); }
        [Reset(true)]
        public static int dmx_inputselect { get => Get(nameof(dmx_inputselect), 10); set => Set(nameof(dmx_inputselect), value); }
        [Reset(true)]
        public static DmxFailure dmx_failure { get => (DmxFailure)Get(nameof(dmx_failure), (int)DmxFailure.STANDALONE_3); set => Set(nameof(dmx_failure), (int)value); }
        [Reset(true)]
        public static DmxAcFailure ac_failure { get => (DmxAcFailure)Get(nameof(ac_failure), (int)DmxAcFailure.EMERGENCY_LIGHT_0); set => Set(nameof(ac_failure), (int)value); }
        public static string custom_firmware_code_string { get => Get(nameof(custom_firmware_code_string), String.Empty); set => Set(nameof(custom_firmware_code_string), value); }
        [Reset(true)]
        public static DmxPixels dmx_pixels { get => (DmxPixels)Get(nameof(dmx_pixels), (int)DmxPixels.ONE_0); set => Set(nameof(dmx_pixels), (int)value); }
        [Reset(true)]
        public static bool no_auto_bpm { get => Get(nameof(no_auto_bpm), false); set => Set(nameof(no_auto_bpm), value); }
        [Reset(true)]
        public static bool dmx_random_flashing { get => Get(nameof(dmx_random_flashing), false); set => Set(nameof(dmx_random_flashing), value); }
        [Reset(true)]
        public static bool reset_lights { get => Get(nameof(reset_lights), true); set => Set(nameof(reset_lights), value); }
        [Reset(true)]
        public static bool reset_crmx { get => Get(nameof(reset_crmx), true); set => Set(nameof(reset_crmx), value); }
        /// <summary>
        /// Not marked, so ResetTodo leaves it alone while resetting reset_lights and reset_crmx to
        /// true.
        /// </summary>
        public static bool reset_bluetooth { get => Get(nameof(reset_bluetooth), true); set => Set(nameof(reset_bluetooth), value); }
        public static string last_connected_id { get => Get(nameof(last_connected_id), String.Empty); set => Set(nameof(last_connected_id), value); }
        public static string last_connected_name { get => Get(nameof(last_connected_name), String.Empty); set => Set(nameof(last_connected_name), value); }
        public static SelmerelDeviceIdiom device_idiom { get => (SelmerelDeviceIdiom)Get(nameof(device_idiom), (int)SelmerelDeviceIdiom.Phone); set => Set(nameof(device_idiom), (int)value); }
        public static bool runtime_send_to_all { get => Get(nameof(runtime_send_to_all), true); set => Set(nameof(runtime_send_to_all), value); }

        /// <summary>
        /// Stored as int; the default 3 is cast to TargetsViewMode.
        /// </summary>
        [Reset(true)]
        public static TargetsViewMode targets_view { get => (TargetsViewMode)Get(nameof(targets_view), 3); set => Set(nameof(targets_view), (int)value); }
        [Reset(true)]
        public static bool targets_tem { get => Get(nameof(targets_tem), false); set => Set(nameof(targets_tem), value); }

        public static bool lock_orientation { get => Get(nameof(lock_orientation), false); set => Set(nameof(lock_orientation), value); }
        [Reset(true)]
        public static bool lock_buttons { get => Get(nameof(lock_buttons), false); set => Set(nameof(lock_buttons), value); }
        [Reset(true)]
        public static bool flash_buttons { get => Get(nameof(flash_buttons), false); set => Set(nameof(flash_buttons), value); }
        public static bool pwm_high_speed { get => Get(nameof(pwm_high_speed), false); set => Set(nameof(pwm_high_speed), value); }
        /// <summary>
        /// Timestamps are kept through the long overload and are 0 when never written.
        /// </summary>
        public static long last_autobackup_timestamp { get => Get(nameof(last_autobackup_timestamp), 0L); set => Set(nameof(last_autobackup_timestamp), value); }
        public static long remind_box_update_timestamp { get => Get(nameof(remind_box_update_timestamp), 0L); set => Set(nameof(remind_box_update_timestamp), value); }
        public static bool current_setup_was_received { get => Get(nameof(current_setup_was_received), false); set => Set(nameof(current_setup_was_received), value); }
        public static string paired_devices { get => Get(nameof(paired_devices), String.Empty); set => Set(nameof(paired_devices), value); }
        public static bool small_tiles { get => Get(nameof(small_tiles), false); set => Set(nameof(small_tiles), value); }
        [Reset(true)]
        public static bool name_pages { get => Get(nameof(name_pages), true); set => Set(nameof(name_pages), value); }
        public static string dev_features { get => Get(nameof(dev_features), String.Empty); set => Set(nameof(dev_features), value); }
        public static string reporting_features { get => Get(nameof(reporting_features), String.Empty); set => Set(nameof(reporting_features), value); }
        public static bool remotecontrol_autostart { get => Get(nameof(remotecontrol_autostart), false); set => Set(nameof(remotecontrol_autostart), value); }
        public static bool lights_firmware_page_v2 { get => Get(nameof(lights_firmware_page_v2), false); set => Set(nameof(lights_firmware_page_v2), value); }
        /// <summary>
        /// The default passed is null rather than an empty string, as it is for web_app_key.
        /// </summary>
        public static string crmx_link_key { get => Get(nameof(crmx_link_key), default(string)); set => Set(nameof(crmx_link_key), value); }
        public static bool crmx_link_key_mode { get => Get(nameof(crmx_link_key_mode), false); set => Set(nameof(crmx_link_key_mode), value); }
        public static int crmx_link_key_universe { get => Get(nameof(crmx_link_key_universe), 0); set => Set(nameof(crmx_link_key_universe), value); }
        public static int firmware_broadcast_prodid { get => Get(nameof(firmware_broadcast_prodid), 0); set => Set(nameof(firmware_broadcast_prodid), value); }
        public static int firmware_broadcast_hwrev { get => Get(nameof(firmware_broadcast_hwrev), 0); set => Set(nameof(firmware_broadcast_hwrev), value); }
        public static int firmware_broadcast_version { get => Get(nameof(firmware_broadcast_version), 0); set => Set(nameof(firmware_broadcast_version), value); }
        public static int firmware_broadcast_task_version { get => Get(nameof(firmware_broadcast_task_version), 0); set => Set(nameof(firmware_broadcast_task_version), value); }
        public static int firmware_broadcast_id { get => Get(nameof(firmware_broadcast_id), 0); set => Set(nameof(firmware_broadcast_id), value); }
        /// <summary>
        /// Defaults to -1, unlike the 0 of the other firmware_broadcast values.
        /// </summary>
        public static int firmware_broadcast_chunk { get => Get(nameof(firmware_broadcast_chunk), -1); set => Set(nameof(firmware_broadcast_chunk), value); }
        public static bool firmware_broadcast_install_immediately { get => Get(nameof(firmware_broadcast_install_immediately), false); set => Set(nameof(firmware_broadcast_install_immediately), value); }
        /// <summary>
        /// Stored as int and defaults to Manual.
        /// </summary>
        public static FirmwareUpdateMode update_mode { get => (FirmwareUpdateMode)Get(nameof(update_mode), (int)FirmwareUpdateMode.Manual); set => Set(nameof(update_mode), (int)value); }
        public static string web_app_key { get => Get(nameof(web_app_key), default(string)); set => Set(nameof(web_app_key), value); }
        /// <summary>
        /// Host and port in one string; the default is the loopback address on port 5000.
        /// </summary>
        public static string tiamat_host { get => Get(nameof(tiamat_host), "127.0.0.1:5000"); set => Set(nameof(tiamat_host), value); }
        /// <summary>
        /// Where a pass-control taker sends its UDP advertisement: by default the local network's
        /// broadcast.
        /// </summary>
        public static string pass_control_broadcast_address { get => Get(nameof(pass_control_broadcast_address), "255.255.255.255"); set => Set(nameof(pass_control_broadcast_address), value); }
        /// <summary>
        /// Uses the same byte round trip as alarm_siren_state, as do identify_color and
        /// identify_mode.
        /// </summary>
        public static fan_ctrl_mode_e fan_mode { get => (fan_ctrl_mode_e)(byte)Get(nameof(fan_mode), (int)fan_ctrl_mode_e.FAN_CTRL_AUTO); set => Set(nameof(fan_mode), (byte)value); }
        public static AppMode app_mode { get => (AppMode)Get(nameof(app_mode), (int)AppMode.App); set => Set(nameof(app_mode), (int)value); }
        public static bool extras_tool { get => Get(nameof(extras_tool), default(bool)); set => Set(nameof(extras_tool), value); }
        public static bool extras_player { get => Get(nameof(extras_player), default(bool)); set => Set(nameof(extras_player), value); }
        public static standalone_identify_color_e identify_color { get => (standalone_identify_color_e)(byte)Get(nameof(identify_color), (int)standalone_identify_color_e.IDENTIFY_WHITE); set => Set(nameof(identify_color), (byte)value); }
        public static standalone_identify_mode_e identify_mode { get => (standalone_identify_mode_e)(byte)Get(nameof(identify_mode), (int)standalone_identify_mode_e.IDENTIFY_FLASHING); set => Set(nameof(identify_mode), (byte)value); }

        /// <summary>
        /// The only key in PascalCase; its stored name is exactly "ScaleFactor".
        /// </summary>
        public static float ScaleFactor
        {
            get => Get(nameof(ScaleFactor), 1f);
            set => Set(nameof(ScaleFactor), value);
        }

        /// <summary>
        /// Each Get overload returns the default straight away while _reset is set; otherwise the
        /// store decides what an unset key returns. Set always writes, even during a reset, and
        /// that is what lets ResetTodo store the defaults.
        /// </summary>
        private static string Get(string key, string defaultValue) => _reset ? defaultValue : PrefService.Current.Get(key, defaultValue);
        private static void Set(string key, string value) => PrefService.Current.Set(key, value);

        /// <summary>
        /// The overload is chosen from the default's static type. Enums cast to int and values cast
        /// to byte both bind to this int pair, because byte converts best to int.
        /// </summary>
        private static int Get(string key, int defaultValue) => _reset ? defaultValue : PrefService.Current.Get(key, defaultValue);
        private static void Set(string key, int value) => PrefService.Current.Set(key, value);

        /// <summary>
        /// The 0L literals in the timestamp properties select this long overload; a plain 0 would
        /// store them as int.
        /// </summary>
        private static long Get(string key, long defaultValue) => _reset ? defaultValue : PrefService.Current.Get(key, defaultValue);
        private static void Set(string key, long value) => PrefService.Current.Set(key, value);

        /// <summary>
        /// Chosen by the f suffix on defaults such as 599.4f, and by the float that
        /// PowerSchemeConvert.ToRuntime returns for runtime.
        /// </summary>
        private static float Get(string key, float defaultValue) => _reset ? defaultValue : PrefService.Current.Get(key, defaultValue);
        private static void Set(string key, float value) => PrefService.Current.Set(key, value);

        private static bool Get(string key, bool defaultValue) => _reset ? defaultValue : PrefService.Current.Get(key, defaultValue);
        private static void Set(string key, bool value) => PrefService.Current.Set(key, value);

        /// <summary>
        /// Restores every public static property whose first custom attribute is Reset(true). With
        /// _reset on, the getter returns the default and the setter writes it to the store. For
        /// example, targets_current_page stored as 4 reads 0 here, and 0 is written back. Unmarked
        /// properties such as last_connected_id are not touched.
        /// </summary>
        public static void ResetTodo()
        {
            try
            {
                _reset = true;
                // Covers only public static properties of this class; all of the preference
                // properties fall in that set.
                foreach (var property in typeof(SelmerelPref).GetProperties(BindingFlags.Public | BindingFlags.Static))
                {
                    // FirstOrDefault looks only at the first attribute, so Reset must be the only
                    // or first attribute on a property to count.
                    if (property.GetCustomAttributes(true).FirstOrDefault() is Reset reset && reset.Value)
                    {
                        var value = property.GetValue(null);
                        // Logs each reset key and the default being written to standard output.
                        Console.WriteLine($"name:{property.Name}, value:{value}");
                        property.SetValue(null, value);
                    }
                }
            }
            finally
            {
                // Cleared in finally so an exception from the store or a getter cannot leave every
                // later read returning defaults.
                _reset = false;
            }
        }

    }

}
