using System;
using System.Collections.Generic;
using System.Linq;
using JaldaLin.Backup;
using Newtonsoft.Json;

namespace JaldaLin
{
    /// <summary>
    /// Applies a backup. Each part named in loadMode is restored; a part also named in
    /// overwriteMode replaces what the app holds, otherwise the backup's items are added to it.
    /// With loadMode NONE only the backup's header (name, date, counts, program pages) is read.
    /// </summary>
    public static class BackupReader
    {
        public static BackupInfo Read(jaldalin_backup backup, BackupMode loadMode, BackupMode overwriteMode)
        {
            var info = new BackupInfo
            {
                Name = backup.name,
                Timestamp = backup.timestamp,
                Mode = loadMode,
                Autobackup = backup.autobackup,
                ProgramCount = backup.program_block?.program?.Count ?? 0,
                ColorCount = backup.color_block?.color?.Count ?? 0,
                TargetCount = backup.target_block?.target?.Count ?? 0,
                IsRuntimeBackup = backup.runtime != null,
                RuntimeBridgeName = backup.runtime?.bridge_name,
                ProgramPages = backup.program_page_block?.program_page ?? new List<Xml_ProgramPage>(),
            };

            var settings = backup.system_settings;
            if (settings != null)
            {
                if (loadMode.HasFlag(BackupMode.RADIOPIN))
                    SelmerelPref.sp_radiopin = settings.radio_pin;
                if (loadMode.HasFlag(BackupMode.REGION))
                    SelmerelPref.sp_rf_region = settings.rf_region;
                if (loadMode.HasFlag(BackupMode.SETTINGS))
                    RestoreSettings(settings);
            }

            if (loadMode.HasFlag(BackupMode.BRIGHTNESS) && backup.brightness != null)
                RestoreBrightness(backup.brightness);

            if (loadMode.HasFlag(BackupMode.COLORS))
                RestoreColors(backup, overwriteMode.HasFlag(BackupMode.COLORS));

            if (loadMode.HasFlag(BackupMode.TARGETS))
                RestoreTargets(backup, overwriteMode.HasFlag(BackupMode.TARGETS));

            if (loadMode.HasFlag(BackupMode.PROGRAMS))
                RestorePrograms(backup, overwriteMode.HasFlag(BackupMode.PROGRAMS));

            if (loadMode == BackupMode.ALL && backup.runtime != null)
                RestoreRuntime(backup.runtime);

            return info;
        }

        private static void RestoreSettings(system_settings_type s)
        {
            SelmerelPref.talkbackplus = s.talkback_p;
            SelmerelPref.sp_expert_mode = s.expert_mode;
            SelmerelPref.runtime_send_to_all = s.runtime_send_to_all;
            SelmerelPref.no_auto_bpm = s.no_auto_bpm;
            SelmerelPref.screen_keepalive = s.scree_keep_alive;
            SelmerelPref.standby_on_mode = s.standby_on_mode;
            SelmerelPref.standby_on_hour = s.standby_on_hour;
            SelmerelPref.standby_on_minute = s.standby_on_minute;
            SelmerelPref.standby_off_mode = s.standby_off_mode;
            SelmerelPref.standby_off_hour = s.standby_off_hour;
            SelmerelPref.standby_off_minute = s.standby_off_minute;
            SelmerelPref.dmx_light_model = s.dmx_light_model;
            SelmerelPref.dmx_dimmer_curve = s.dmx_dimmer_curve;
            SelmerelPref.dmx_table = s.dmx_table;
            SelmerelPref.dmx_strobe = s.dmx_strobe;
            SelmerelPref.dmx_address = s.dmx_address;
            SelmerelPref.dmx_inputselect = s.dmx_inputselect;
            SelmerelPref.dmx_failure = s.dmx_dmxfailure;
            SelmerelPref.ac_failure = s.dmx_acfailure;
            SelmerelPref.dmx_pixels = s.dmx_pixels;
            SelmerelPref.alarm_siren_state = s.alarm_siren;
            SelmerelPref.alarm_sensitivity = s.alarm_sensitivity;
            SelmerelPref.alarm_permanent = s.alarm_permanent;
            SelmerelPref.alarm_blink = s.alarm_blink;
            SelmerelPref.alarm_armed = s.alarm_armed;
            SelmerelPref.antiflicker_fps = s.antiflicker_fps;
            SelmerelPref.antiflicker_pwm = s.antiflicker_pwm;
            SelmerelPref.scene_deletes_target_selection = s.scene_deletes_target_selection;
            SelmerelPref.targets_tem = s.tem;
            SelmerelPref.targets_view = s.targets_mode;
            SelmerelPref.custom_firmware_code_string = s.custom_firmware_code_string;
            SelmerelPref.sp_auto_update = s.auto_update;
            SelmerelPref.name_pages = s.name_pages;
            SelmerelPref.lock_buttons = s.lock_buttons;
            SelmerelPref.flash_buttons = s.flash_buttons;
            SelmerelPref.crmx_link_key = s.crmx_link_key;
            SelmerelPref.crmx_link_key_mode = s.crmx_link_key_mode;
            SelmerelPref.crmx_link_key_universe = s.crmx_link_key_universe;
            SelmerelPref.dmx_random_flashing = s.dmx_random_flashing;
        }

        /// <summary>
        /// runtime_h holds the runtime; older files carry it only in the whole-number runtime.
        /// </summary>
        private static void RestoreBrightness(brightness_type b)
        {
            SelmerelPref.sp_master_brightness = BrightnessConvert.Int100ToFloat(b.master);
            SelmerelPref.seamless_runtime = b.runtime_seamless;
            if (!float.IsNegativeInfinity(b.runtime_h))
                SelmerelPref.runtime = b.runtime_h;
            else if (b.runtime.HasValue)
                SelmerelPref.runtime = b.runtime.Value;
        }

        private static void RestoreColors(jaldalin_backup backup, bool overwrite)
        {
            var data = DataService.Instance;
            var colors = backup.color_block?.color ?? new List<Xml_ColorEntity>();
            if (overwrite)
                data.DeleteAllFavoriteColors();

            foreach (var xml in colors)
            {
                var color = xml.To();
                color.Id = 0;
                data.InsertFavoriteColor(color);
            }
        }

        private static void RestoreTargets(jaldalin_backup backup, bool overwrite)
        {
            var data = DataService.Instance;
            var block = backup.target_block;
            var targets = block?.target ?? new List<Xml_Target>();

            if (overwrite)
            {
                data.DeleteAllTargets();
                foreach (var xml in targets)
                    data.InsertTarget(xml.To());

                if (block != null)
                {
                    SelmerelPref.targets_page_count = block.page_count;
                    SelmerelPref.sp_last_used_target_id = block.current_target;
                }

                if (backup.maps?.Maps != null)
                {
                    MapService.Instance.Save(backup.maps.Maps.Select(m => m.To()).ToList());
                    MapService.Instance.Initialize();
                }
            }
            else
            {
                // Targets the app already holds (same UniqueId) are kept as they are.
                foreach (var xml in targets.Where(t => data.GetTarget(t.UniqueId) == null))
                {
                    var target = xml.To();
                    target.Id = 0;
                    data.AddTarget(target);
                }

                if (backup.maps?.Maps != null)
                {
                    var maps = MapService.Instance.Maps.ToList();
                    maps.AddRange(backup.maps.Maps.Where(m => maps.All(e => e.Name != m.Name)).Select(m => m.To()));
                    MapService.Instance.Save(maps);
                    MapService.Instance.Initialize();
                }
            }

            data.RefreshTargetObserver();
        }

        private static void RestorePrograms(jaldalin_backup backup, bool overwrite)
        {
            var data = DataService.Instance;
            var layers = (backup.layers_block?.layer ?? new List<Xml_Layer>()).Select(l => (ILayer)l.To()).ToList();
            var programs = (backup.program_block?.program ?? new List<Xml_ProgramEntity>()).Select(p => p.To()).ToList();
            var scenes = (backup.scene_block?.scene_programs ?? new List<Xml_SceneProgram>()).Select(s => s.To()).ToList();
            var lastPrograms = (backup.last_program_block?.last_program ?? new List<Xml_LastProgramEntity>()).Select(p => p.To()).ToList();
            var pages = (backup.program_page_block?.program_page ?? new List<Xml_ProgramPage>()).Select(p => p.To()).ToList();

            if (overwrite)
            {
                data.DeleteAllScenePrograms();
                data.DeleteAllPrograms();
                data.DeleteAllProgramPages();
                data.DeleteAllLastPrograms();

                data.RestoreLayers(layers, true);
                data.SavePrograms(programs, true);
                data.InsertOrUpdateProgramPages(pages, true);
                foreach (var scene in scenes)
                    data.AddSceneProgram(scene);
                data.InsertLastPrograms(lastPrograms);

                if (backup.program_block != null)
                    SelmerelPref.programs_page_count = backup.program_block.page_count;
                return;
            }

            // Added programs get free layer slots, new ids and the tile positions after the last
            // program; programs the app already holds (same UniqueId) are left out with their
            // scenes.
            var layerIds = data.RestoreLayers(layers, false) ?? new Dictionary<int, int>();
            var added = programs.Where(p => data.GetProgram(p.UniqueId) == null).ToList();
            var position = data.GetPrograms().Select(p => p.TilePosition).DefaultIfEmpty(-1).Max();
            var programIds = new Dictionary<int, int>();

            foreach (var program in added)
            {
                program.Layers = program.Layers.Select(id => layerIds.TryGetValue(id, out var newId) ? newId : id).ToList();
                var oldId = program.Id;
                program.Id = 0;
                program.TilePosition = ++position;
                data.SavePrograms(new[] { program });
                programIds[oldId] = program.Id;
            }

            foreach (var scene in scenes.Where(s => programIds.ContainsKey(s.ProgramId)))
            {
                scene.Id = 0;
                scene.ProgramId = programIds[scene.ProgramId];
                data.AddSceneProgram(scene);
            }

            int current = SelmerelPref.programs_current_page;
            int count = SelmerelPref.programs_page_count;
            data.GenerateProgramPages(SelmerelPref.small_tiles, ref current, ref count);
            SelmerelPref.programs_current_page = current;
            SelmerelPref.programs_page_count = count;
        }

        /// <summary>
        /// The running state handed over by pass-on-control: the lights, the editor and selected
        /// program and the filters.
        /// </summary>
        private static void RestoreRuntime(runtime_type runtime)
        {
            var data = DataService.Instance;

            if (runtime.light != null)
            {
                data.DeleteAllLights();
                data.AddLights(runtime.light.Select(l => l.To()).ToList());
            }

            if (!string.IsNullOrEmpty(runtime.light_filter))
                data.LightFilter = JsonConvert.DeserializeObject<LightFilter>(runtime.light_filter);

            if (!string.IsNullOrEmpty(runtime.target_filter))
                JsonConvert.DeserializeObject<TargetFilter>(runtime.target_filter)?.CloneTo(data.TargetFilter);

            var selected = data.GetProgram(runtime.selected_program);
            if (selected != null)
                data.SelectProgram(selected);

            if (runtime.editor_program != null)
                data.SetProgramForEditor(runtime.editor_program.To());
        }
    }
}
