using System;
using System.Linq;
using JaldaLin.Backup;
using Newtonsoft.Json;

namespace JaldaLin
{
    /// <summary>
    /// Builds a backup of the app's data: settings, brightness, targets, programs with their pages,
    /// layers and scenes, last programs, favourite colours and maps; with withRuntime also the
    /// running state (bridge, lights, editor and selected program, filters) for pass-on-control.
    /// </summary>
    public static class BackupWriter
    {
        public static jaldalin_backup Create(string name, bool withRuntime, bool autobackup = false)
        {
            var data = DataService.Instance;

            var backup = new jaldalin_backup
            {
                file_version = jaldalin_backup.VERSION,
                name = name,
                timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                autobackup = autobackup,
                system_settings = CreateSystemSettings(),
                brightness = new brightness_type
                {
                    master = BrightnessConvert.DoubleToInt100(SelmerelPref.sp_master_brightness),
                    runtime_seamless = SelmerelPref.seamless_runtime,
                    runtime_h = SelmerelPref.runtime,
                },
                target_block = new target_block_type
                {
                    current_target = SelmerelPref.sp_last_used_target_id,
                    page_count = SelmerelPref.targets_page_count,
                    target = data.GetAllTargets().Select(Xml_Target.From).ToList(),
                },
                last_program_block = new last_program_block_type
                {
                    last_program = data.GetLastPrograms().Select(Xml_LastProgramEntity.From).ToList(),
                },
                color_block = new color_block_type
                {
                    color = data.GetFavoriteColors().Select(Xml_ColorEntity.From).ToList(),
                },
                program_page_block = new program_page_block_type
                {
                    program_page = data.GetProgramPages().Select(Xml_ProgramPage.From).ToList(),
                },
                program_block = new program_block_type
                {
                    page_count = SelmerelPref.programs_page_count,
                    program = data.GetPrograms(true).Select(Xml_ProgramEntity.From).ToList(),
                },
                layers_block = new layers_block_type
                {
                    layer = data.GetNotFreeLayers().Select(l => Xml_Layer.From((Layer)l)).ToList(),
                },
                scene_block = new scene_block_type
                {
                    scene_programs = data.GetScenePrograms().Select(Xml_SceneProgram.From).ToList(),
                },
                maps = new map_targets_type
                {
                    Maps = MapService.Instance.Maps?.Select(Xml_TargetMap.From).ToList(),
                },
            };

            if (withRuntime)
            {
                backup.runtime = new runtime_type
                {
                    bridge_name = SelmerelPref.last_connected_name,
                    editor_program = data.EditorProgram != null ? Xml_ProgramEntity.From(data.EditorProgram) : null,
                    selected_program = data.SelectedProgram?.UniqueId ?? Guid.Empty,
                    light = data.GetLights().Select(Xml_LightEntity.From).ToList(),
                    light_filter = data.LightFilter != null ? JsonConvert.SerializeObject(data.LightFilter) : null,
                    target_filter = data.TargetFilter != null ? JsonConvert.SerializeObject(data.TargetFilter) : null,
                };
            }

            return backup;
        }

        private static system_settings_type CreateSystemSettings()
        {
            return new system_settings_type
            {
                radio_pin = SelmerelPref.sp_radiopin,
                talkback_p = SelmerelPref.talkbackplus,
                background_upd = SelmerelPref.update_mode != FirmwareUpdateMode.Manual,
                rf_region = SelmerelPref.sp_rf_region,
                expert_mode = SelmerelPref.sp_expert_mode,
                runtime_send_to_all = SelmerelPref.runtime_send_to_all,
                no_auto_bpm = SelmerelPref.no_auto_bpm,
                scree_keep_alive = SelmerelPref.screen_keepalive,
                runtime = SelmerelPref.runtime,
                standby_on_mode = SelmerelPref.standby_on_mode,
                standby_on_hour = SelmerelPref.standby_on_hour,
                standby_on_minute = SelmerelPref.standby_on_minute,
                standby_off_mode = SelmerelPref.standby_off_mode,
                standby_off_hour = SelmerelPref.standby_off_hour,
                standby_off_minute = SelmerelPref.standby_off_minute,
                dmx_light_model = SelmerelPref.dmx_light_model,
                dmx_dimmer_curve = SelmerelPref.dmx_dimmer_curve,
                dmx_table = SelmerelPref.dmx_table,
                dmx_strobe = SelmerelPref.dmx_strobe,
                dmx_address = SelmerelPref.dmx_address,
                dmx_inputselect = SelmerelPref.dmx_inputselect,
                dmx_dmxfailure = SelmerelPref.dmx_failure,
                dmx_acfailure = SelmerelPref.ac_failure,
                dmx_pixels = SelmerelPref.dmx_pixels,
                alarm_siren = SelmerelPref.alarm_siren_state,
                alarm_sensitivity = SelmerelPref.alarm_sensitivity,
                alarm_permanent = SelmerelPref.alarm_permanent,
                alarm_blink = SelmerelPref.alarm_blink,
                alarm_armed = SelmerelPref.alarm_armed,
                antiflicker_fps = SelmerelPref.antiflicker_fps,
                antiflicker_pwm = SelmerelPref.antiflicker_pwm,
                scene_deletes_target_selection = SelmerelPref.scene_deletes_target_selection,
                tem = SelmerelPref.targets_tem,
                targets_mode = SelmerelPref.targets_view,
                custom_firmware_code_string = SelmerelPref.custom_firmware_code_string,
                auto_update = SelmerelPref.sp_auto_update,
                name_pages = SelmerelPref.name_pages,
                lock_buttons = SelmerelPref.lock_buttons,
                flash_buttons = SelmerelPref.flash_buttons,
                crmx_link_key = SelmerelPref.crmx_link_key,
                crmx_link_key_mode = SelmerelPref.crmx_link_key_mode,
                crmx_link_key_universe = SelmerelPref.crmx_link_key_universe,
                dmx_random_flashing = SelmerelPref.dmx_random_flashing,
            };
        }
    }
}
