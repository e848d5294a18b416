/*
 * Defines a base type whose instances carry a fixed ID and a large set of public, writable string
 * fields, each one a single text entry named by the field itself. Every field starts out equal to
 * the shared private DefaultString, so an instance that is never written to holds that same value
 * in all of them. The constructor is protected, so instances come only from derived types. A
 * derived type passes the ID up, then overwrites whichever fields it supplies, either in its own
 * constructor or later through the public fields. No member of the class reads, checks, groups or
 * falls back between the fields, so whatever consumes them does so from outside the class.
 */
using System;

namespace JaldaLin
{
    /// <summary>
    /// The class is neither abstract nor sealed. The protected constructor is what stops code
    /// outside the hierarchy from writing new Language(...), while derived types may still add
    /// members or expose public constructors of their own. Every text field is public and not
    /// readonly, so any holder of a reference can change a shared instance, and every other holder
    /// of that reference sees the change.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// A get-only auto-property has a compiler-generated readonly backing field, so the
        /// constructor is the only place it can be set. Derived types can pass a value through the
        /// constructor but cannot change it afterwards. The value is stored exactly as given, with
        /// no check for null, empty text or the same ID being used by another instance.
        /// </summary>
        public string ID { get; }
        /// <summary>
        /// Instance field initializers like this one run before the Language constructor body. For
        /// a derived type, they run after the derived type's own initializers but before the
        /// derived constructor body. As a result, any value a derived constructor assigns always
        /// replaces DefaultString. A derived field initializer cannot set these fields, because C#
        /// initializers cannot refer to the instance being built.
        /// </summary>
        public string program_scene_edit = DefaultString;

        /// <summary>
        /// The two dmx_warning_ fields with numeric suffixes are independent fields. Nothing in
        /// this class joins them, orders them or falls back from one to the other, so a derived
        /// type must assign each one separately.
        /// </summary>
        public string dmx_warning_titan_wired_dmx_address_2 = DefaultString;
        public string dmx_warning_titan_wired_dmx_3 = DefaultString;

        /// <summary>
        /// dmx_search_button and dmx_profile_search_page_title sit apart from the dmx_channel_ and
        /// dmx_settings_ blocks further down. Where they sit makes no difference: every initializer
        /// here reads the same static value, so declaration order never changes any field's
        /// starting value.
        /// </summary>
        public string dmx_search_button = DefaultString;
        public string dmx_profile_search_page_title = DefaultString;

        /// <summary>
        /// These are the eight about_ fields. A field that a derived type never assigns keeps
        /// DefaultString, which is a non-null string, so code reading it gets a string object even
        /// when nothing was supplied.
        /// </summary>
        public string about_asia = DefaultString;
        public string about_europe = DefaultString;
        public string about_general_manager = DefaultString;
        public string about_germany = DefaultString;
        public string about_munich = DefaultString;
        public string about_north_america = DefaultString;
        public string about_show_release_notes = DefaultString;
        public string about_technical_support = DefaultString;

        /// <summary>
        /// The three antiflicker_ fields. Two of the initializers have extra spaces around the =
        /// sign; C# ignores such whitespace, so they start out exactly like every other field.
        /// </summary>
        public string antiflicker_description =  DefaultString;
        public string antiflicker_highspeed_pwm =  DefaultString;
        public string antiflicker_title  = DefaultString;

        /// <summary>
        /// These are the fifteen backups_ fields, from backups_createbackup through
        /// backups_restore_warning. The eleven backups_restore_ entries are separate fields with no
        /// link in code, so assigning backups_restore_headline leaves each of the others at
        /// DefaultString.
        /// </summary>
        public string backups_createbackup = DefaultString;
        public string backups_created_at = DefaultString;
        public string backups_delete_desc = DefaultString;
        public string backups_new_backup = DefaultString;
        public string backups_restore_add = DefaultString;
        public string backups_restore_backup = DefaultString;
        public string backups_restore_brightness = DefaultString;
        public string backups_restore_colors = DefaultString;
        public string backups_restore_complete = DefaultString;
        public string backups_restore_headline = DefaultString;
        public string backups_restore_overwrite = DefaultString;
        public string backups_restore_programs = DefaultString;
        public string backups_restore_settings = DefaultString;
        public string backups_restore_targets = DefaultString;
        public string backups_restore_warning = DefaultString;

        /// <summary>
        /// general_of here, and general_from and general_to further down, are declared among the
        /// update fields, not in the main general_ block. Searching by prefix finds all three, but
        /// reading only that block misses them. targets_of is a separate field, and assigning one
        /// of the two has no effect on the other.
        /// </summary>
        public string general_of = DefaultString;
        
        /// <summary>
        /// From here down to box_update_error_write, obsolete_box_update_, bridge_update_ and
        /// box_update_ fields are mixed together with general_from and general_to. The mixing is
        /// only in the text: each field is initialized on its own from DefaultString, so fields can
        /// be regrouped without changing any starting value.
        /// </summary>
        public string obsolete_box_update_artfw2old = DefaultString;

        /// <summary>
        /// bridge_update_break_message and bridge_update_try_again are plain fields. This class
        /// imposes no order of use on them, and neither one depends on the other being assigned.
        /// </summary>
        public string bridge_update_break_message = DefaultString;
        public string bridge_update_try_again = DefaultString;

        /// <summary>
        /// box_update_error_crc, box_update_fileerror, box_update_error_timeout and
        /// box_update_error_write are four separate fields. Nothing in this class maps any
        /// condition to one of them; choosing among them is left to whatever code reads them.
        /// </summary>
        public string box_update_error_crc = DefaultString;

        public string bridge_update_desc = DefaultString;

        public string box_update_fileerror = DefaultString;
        public string general_from = DefaultString;

        /// <summary>
        /// The bridge_update_ header, powercycle and rebooting fields share a prefix with
        /// bridge_update_desc and the two fields above, but they are unrelated members. Assigning
        /// one never fills another.
        /// </summary>
        public string bridge_update_header = DefaultString;
        public string bridge_update_powercycle = DefaultString;
        public string bridge_update_rebooting = DefaultString;

        public string box_update_error_timeout = DefaultString;
        public string general_to = DefaultString;

        /// <summary>
        /// box_update_transmitted and box_update_userbreak complete the six box_update_ fields in
        /// this region, not counting obsolete_box_update_artfw2old, which has a different prefix
        /// and is its own field.
        /// </summary>
        public string box_update_transmitted = DefaultString;
        public string box_update_userbreak = DefaultString;

        public string box_update_error_write = DefaultString;

        /// <summary>
        /// These are the five brightness_ fields. brightness_master_desc_submaster is a separate
        /// field, not derived from brightness_master_desc, so supplying one leaves the other at
        /// DefaultString.
        /// </summary>
        public string brightness_header = DefaultString;
        public string brightness_master = DefaultString;
        public string brightness_master_desc = DefaultString;
        public string brightness_master_desc_submaster = DefaultString;
        public string brightness_standby_later = DefaultString;

        /// <summary>
        /// A single field with the close_app_ prefix; no other field shares it.
        /// </summary>
        public string close_app_confirmation_desc = DefaultString;

        /// <summary>
        /// These are the eleven color_ fields. color_cie_popup_message and color_srgb_popup_message
        /// are separate from color_cie and color_srgb, so each of the four must be assigned on its
        /// own.
        /// </summary>
        public string color_selmerel_rgb = DefaultString;
        public string color_background = DefaultString;
        public string color_black = DefaultString;
        public string color_choose_gel_type = DefaultString;
        public string color_cie = DefaultString;
        public string color_cie_popup_message = DefaultString;
        public string color_indexed = DefaultString;
        public string color_lightness = DefaultString;
        public string color_srgb = DefaultString;
        public string color_srgb_popup_message = DefaultString;
        public string color_toaddacolor = DefaultString;

        /// <summary>
        /// The only field with the connection_ prefix.
        /// </summary>
        public string connection_bluetooth_disabled = DefaultString;
        
        /// <summary>
        /// These are the eighteen dmx_channel_ fields, amber through white, in alphabetical order.
        /// The order has no meaning to the code, so new entries can be inserted anywhere in the
        /// block without affecting the existing ones.
        /// </summary>
        public string dmx_channel_amber = DefaultString;
        public string dmx_channel_blue = DefaultString;
        public string dmx_channel_brightness = DefaultString;
        public string dmx_channel_cct = DefaultString;
        public string dmx_channel_dimmer = DefaultString;
        public string dmx_channel_dimmer_curve = DefaultString;
        public string dmx_channel_direction = DefaultString;
        public string dmx_channel_fade = DefaultString;
        public string dmx_channel_green = DefaultString;
        public string dmx_channel_index_color = DefaultString;
        public string dmx_channel_offset = DefaultString;
        public string dmx_channel_program = DefaultString;
        public string dmx_channel_red = DefaultString;
        public string dmx_channel_restart_program = DefaultString;
        public string dmx_channel_size = DefaultString;
        public string dmx_channel_speed = DefaultString;
        public string dmx_channel_strobe = DefaultString;
        public string dmx_channel_white = DefaultString;
        
        /// <summary>
        /// These are the thirty-three dmx_settings_ fields. The input_source_, on_failure_,
        /// dimmer_curve_ and strobes_title_ entries are flat fields, not collections, so nothing
        /// here lists or counts the choices their names describe. dmx_settings_sending_1 and
        /// dmx_settings_sending_2 are likewise two independent fields.
        /// </summary>
        public string dmx_settings_ac_failure_title = DefaultString;
        public string dmx_settings_dimmer_curve_fast = DefaultString;
        public string dmx_settings_dimmer_curve_halogen = DefaultString;
        public string dmx_settings_dimmer_curve_standard = DefaultString;
        public string dmx_settings_dimmer_curve_theater = DefaultString;
        public string dmx_settings_dimmer_curve_tv = DefaultString;
        public string dmx_settings_sending_1 = DefaultString;
        public string dmx_settings_sending_2 = DefaultString;
        public string dmx_settings_input_source_app_control = DefaultString;
        public string dmx_settings_input_source_art3_dmx = DefaultString;
        public string dmx_settings_input_source_auto = DefaultString;
        public string dmx_settings_input_source_crmx = DefaultString;
        public string dmx_settings_input_source_standalone = DefaultString;
        public string dmx_settings_input_source_title = DefaultString;
        public string dmx_settings_input_source_wired_dmx = DefaultString;
        public string dmx_settings_on_ac_failure_option_ignore = DefaultString;
        public string dmx_settings_on_failure_blackout = DefaultString;
        public string dmx_settings_on_failure_emergency_light = DefaultString;
        public string dmx_settings_on_failure_hold = DefaultString;
        public string dmx_settings_on_failure_power_off = DefaultString;
        public string dmx_settings_on_failure_standalone = DefaultString;
        public string dmx_settings_on_failure_title = DefaultString;
        public string dmx_settings_pixel_order_title = DefaultString;
        public string dmx_settings_pixel_type = DefaultString;
        public string dmx_settings_pixels_title = DefaultString;
        /// <summary>
        /// These two fields are referenced only by their exact names. Renaming either one means
        /// changing every place that reads it, because no alias or mapping exists in this class.
        /// </summary>
        public string dmx_settings_send_instuction = DefaultString;
        public string dmx_settings_send_wait_message = DefaultString;
        public string dmx_settings_start_from_title = DefaultString;
        public string dmx_settings_strobes_title = DefaultString;
        public string dmx_settings_strobes_title_multiple = DefaultString;
        public string dmx_settings_strobes_title_none = DefaultString;
        public string dmx_settings_strobes_title_on = DefaultString;
        public string dmx_settings_strobes_title_single = DefaultString;

        /// <summary>
        /// A single field with the edit_flow_ prefix; it has no connection to the
        /// targets_edit_flow_ fields further down.
        /// </summary>
        public string edit_flow_proceed = DefaultString;

        /// <summary>
        /// These are the twenty-four editor_ fields, including the chaser_, flash_, strobe_random_
        /// and hsi_ subsets. editor_flash, editor_flash_flash and editor_flash_text_flash are three
        /// distinct fields, each with its own value.
        /// </summary>
        public string editor_brightness = DefaultString;
        public string editor_chaser_bpm = DefaultString;
        public string editor_chaser_emphasis = DefaultString;
        public string editor_chaser_movement = DefaultString;
        public string editor_chaser_softness = DefaultString;
        public string editor_chaser_title = DefaultString;
        public string editor_crossfade = DefaultString;
        public string editor_fadein = DefaultString;
        public string editor_flash = DefaultString;
        public string editor_flash_flash = DefaultString;
        public string editor_flash_latch = DefaultString;
        public string editor_flash_release = DefaultString;
        public string editor_flash_text_flash = DefaultString;
        public string editor_flash_text_latch = DefaultString;
        public string editor_speed = DefaultString;
        public string editor_strobe = DefaultString;
        public string editor_strobe_random = DefaultString;
        public string editor_strobe_random_fast = DefaultString;
        public string editor_strobe_random_medium = DefaultString;
        public string editor_strobe_random_slow = DefaultString;
        public string editor_hsi_green = DefaultString;
        public string editor_hsi_hue = DefaultString;
        public string editor_hsi_saturation = DefaultString;
        public string editor_hsi_dimming = DefaultString;

        /// <summary>
        /// These are the thirty-one effect_ fields, including the nine effect_group_ entries. The
        /// extra spaces in some initializers do not affect the starting value.
        /// </summary>
        public string effect_double =  DefaultString;
        public string effect_doubleflag  = DefaultString;
        public string effect_fade1color = DefaultString;
        public string effect_fade2colors = DefaultString;
        public string effect_fade3colors = DefaultString;
        public string effect_fade4colors = DefaultString;
        public string effect_flag  = DefaultString;
        public string effect_fourcolor_random = DefaultString;
        public string effect_group_fade = DefaultString;
        public string effect_group_fire = DefaultString;
        public string effect_group_rainbow = DefaultString;
        public string effect_group_random_moving = DefaultString;
        public string effect_group_random_moving_with_bg = DefaultString;
        public string effect_group_random_simple = DefaultString;
        public string effect_group_runner = DefaultString;
        public string effect_group_spiral  = DefaultString;
        public string effect_group_static = DefaultString;
        public string effect_moving_random = DefaultString;
        public string effect_moving_strobe_with_background = DefaultString;
        public string effect_onecolor_random = DefaultString;
        public string effect_ramdom_with_background  = DefaultString;
        public string effect_random_moving_strobe = DefaultString;
        public string effect_simple = DefaultString;
        public string effect_spiral2color = DefaultString;
        public string effect_spiral4color = DefaultString;
        public string effect_static1color = DefaultString;
        public string effect_static2colors = DefaultString;
        public string effect_static3colors = DefaultString;
        public string effect_static4colors = DefaultString;
        public string effect_twocolor_random = DefaultString;
        public string effect_twocolors = DefaultString;

        /// <summary>
        /// This general_ block holds twenty-nine fields. Together with general_of, general_from and
        /// general_to, declared earlier, the class has thirty-two general_ fields in all.
        /// </summary>
        public string general_jaldalin = DefaultString;
        public string general_cancel = DefaultString;
        public string general_confirmation = DefaultString;
        public string general_done = DefaultString;
        public string general_failed = DefaultString;
        public string general_fps  = DefaultString;
        public string general_hz = DefaultString;
        public string general_light_s  = DefaultString;
        public string general_name = DefaultString;
        public string general_next = DefaultString;
        public string general_no = DefaultString;
        public string general_off = DefaultString;
        public string general_ok = DefaultString;
        public string general_unit_percent = DefaultString;
        public string general_on = DefaultString;
        public string general_please_wait = DefaultString;
        public string general_prev = DefaultString;
        public string general_retry = DefaultString;
        public string general_save = DefaultString;
        public string general_send = DefaultString;
        public string general_speed_stop = DefaultString;
        public string general_stop = DefaultString;
        public string general_success = DefaultString;
        public string general_time_minute_short = DefaultString;
        public string general_time_minutes = DefaultString;
        public string general_time_second_short = DefaultString;
        public string general_time_seconds = DefaultString;
        public string general_timeout = DefaultString;
        public string general_yes = DefaultString;

        /// <summary>
        /// These are the eleven grid_ fields. The insert_page_left and insert_page_right entries
        /// are separate and are never derived from each other.
        /// </summary>
        public string grid_arrange_tiles = DefaultString;
        public string grid_edit = DefaultString;
        public string grid_edit_tile = DefaultString;
        public string grid_remove_not_empty_page_confirmation = DefaultString;
        public string grid_remove_page = DefaultString;
        public string grid_remove_selected_tiles = DefaultString;
        public string grid_remove_tile = DefaultString;
        public string grid_rename_tile = DefaultString;
        public string grid_insert_page_left = DefaultString;
        public string grid_insert_page_right = DefaultString;
        public string grid_position_auto_place = DefaultString;

        /// <summary>
        /// These are the eleven hint_ fields. hint_useditor and hint_editor are different fields,
        /// and assigning one does not change the other.
        /// </summary>
        public string hint_backup = DefaultString;
        public string hint_close_colorpicker = DefaultString;
        public string hint_connect_btb = DefaultString;
        public string hint_connect_open_launcher = DefaultString;
        public string hint_doubletap_slider = DefaultString;
        public string hint_editor = DefaultString;
        public string hint_multi_target = DefaultString;
        public string hint_programs = DefaultString;
        public string hint_tapsync = DefaultString;
        public string hint_targets = DefaultString;
        public string hint_useditor = DefaultString;

        /// <summary>
        /// These are the forty-two layers_ fields, ending with the eleven layers_fx_ entries.
        /// layers_delete_layer and layers_delete_this_layer are separate fields.
        /// </summary>
        public string layers_add_layer = DefaultString;
        public string layers_burn_duration = DefaultString;
        public string layers_color_change_speed = DefaultString;
        public string layers_crossfade_speed = DefaultString;
        public string layers_delete_layer = DefaultString;
        public string layers_delete_this_layer = DefaultString;
        public string layers_edge = DefaultString;
        public string layers_edge_fade = DefaultString;
        public string layers_effect_parameters = DefaultString;
        public string layers_fade = DefaultString;
        public string layers_flicker = DefaultString;
        public string layers_last_active_layer_delete_alert = DefaultString;
        public string layers_layer_geometry = DefaultString;
        public string layers_length = DefaultString;
        public string layers_loop = DefaultString;
        public string layers_never = DefaultString;
        public string layers_pattern = DefaultString;
        public string layers_phase = DefaultString;
        public string layers_photographer_count = DefaultString;
        public string layers_post_delay = DefaultString;
        public string layers_repeat = DefaultString;
        public string layers_restore_backup_failed = DefaultString;
        public string layers_segment_count = DefaultString;
        public string layers_start = DefaultString;
        public string layers_startup = DefaultString;
        public string layers_sync = DefaultString;
        public string layers_sync_segments = DefaultString;
        public string layers_use_pallet = DefaultString;
        public string layers_user_colors = DefaultString;
        public string layers_one_pixel = DefaultString;
        public string layers_layered_effects = DefaultString;
        public string layers_fx_chaser = DefaultString;
        public string layers_fx_police = DefaultString;
        public string layers_fx_fluorescent = DefaultString;
        public string layers_fx_paparazzi = DefaultString;
        public string layers_fx_welding = DefaultString;
        public string layers_fx_fire = DefaultString;
        public string layers_fx_random_color = DefaultString;
        public string layers_fx_fireworks = DefaultString;
        public string layers_fx_tv = DefaultString;
        public string layers_fx_gradient = DefaultString;
        public string layers_fx_zebra = DefaultString;

        public string lights_ac_fail = DefaultString;
        public string lights_ac_failed = DefaultString;
        public string lights_autoaddress = DefaultString;
        public string lights_battery_cycles = DefaultString;
        public string lights_change_master_pin_headline = DefaultString;
        public string lights_change_master_pin_text = DefaultString;
        public string lights_change_name_header = DefaultString;
        public string lights_change_name_text = DefaultString;
        public string lights_connected_lights = DefaultString;
        public string lights_crmx_not_paired = DefaultString;
        public string lights_crmx_unpair_headline = DefaultString;
        public string lights_crmx_unpair_text = DefaultString;
        public string lights_current_master_pin = DefaultString;
        public string lights_dmx_address = DefaultString;
        public string lights_dmx_failure = DefaultString;
        public string lights_dmx_preview = DefaultString;
        public string lights_dmx_report = DefaultString;
        public string lights_dmx_settings_header = DefaultString;
        public string lights_dmx_strobe = DefaultString;
        public string lights_dmx_table = DefaultString;
        public string lights_dmx_wizard_address = DefaultString;
        public string lights_dmx_wizard_enter_address = DefaultString;
        public string lights_dmx_wizard_headline = DefaultString;
        public string lights_dmx_wizard_success = DefaultString;
        /// <summary>
        /// TranslationComment is applied only to this field. An attribute is metadata stored in the
        /// assembly and is seen only through reflection, so it does not change the field's starting
        /// value or how the field behaves. The attribute stays attached to whichever declaration
        /// follows it, so moving or renaming the field carries the attribute along only if both are
        /// moved together.
        /// </summary>
        [TranslationComment("05.02.20 kt - todo - rename to just master_pin")]
        public string lights_enter_master_pin = DefaultString;
        public string lights_filter_header = DefaultString;
        public string lights_hide_service_info = DefaultString;
        /// <summary>
        /// The thirteen lights_input_ fields, eight of them lights_input_crmx_ entries. Nothing in
        /// code links them to the dmx_settings_input_source_ fields above.
        /// </summary>
        public string lights_input_app_control = DefaultString;
        public string lights_input_selmerel_wireless_dmx = DefaultString;
        public string lights_input_crmx = DefaultString;
        public string lights_input_crmx_no_dmx = DefaultString;
        public string lights_input_crmx_no_signal = DefaultString;
        public string lights_input_crmx_not_paired = DefaultString;
        public string lights_input_crmx_not_supported = DefaultString;
        public string lights_input_crmx_signal = DefaultString;
        public string lights_input_crmx_standby = DefaultString;
        public string lights_input_crmx_updating = DefaultString;
        public string lights_input_detecting_input_source = DefaultString;
        public string lights_input_standalone = DefaultString;
        public string lights_input_xlr_dmx = DefaultString;
        public string lights_master_pin_change = DefaultString;
        public string lights_master_pin_dont_match = DefaultString;
        public string lights_master_pin_failed = DefaultString;
        public string lights_master_pin_not_set = DefaultString;
        public string lights_new_master_pin = DefaultString;
        public string lights_new_master_pin_confirm = DefaultString;
        public string lights_powered_off = DefaultString;
        public string lights_pwm_freq = DefaultString;
        public string lights_reset_headline = DefaultString;
        public string lights_reset_text = DefaultString;
        public string lights_runtime_hour = DefaultString;
        public string lights_runtime_max = DefaultString;
        public string lights_selected = DefaultString;
        public string lights_sending_to_lights = DefaultString;
        public string lights_sort_header = DefaultString;
        public string lights_talkback_hint = DefaultString;
        /// <summary>
        /// These are the twenty-two lights_update_ fields, thirteen of them lights_update_legacy_.
        /// The _ax, _al6 and _onebutton variants are each separate fields, so supplying one variant
        /// does not cover the others.
        /// </summary>
        public string lights_update_auto = DefaultString;
        public string lights_update_disable_autoupdate = DefaultString;
        public string lights_update_disable_autoupdate_headline = DefaultString;
        public string lights_update_enable_autoupdate = DefaultString;
        public string lights_update_enable_autoupdate_headline = DefaultString;
        public string lights_update_legacy_description = DefaultString;
        public string lights_update_legacy_finished_info = DefaultString;
        public string lights_update_legacy_hw = DefaultString;
        public string lights_update_legacy_loaded = DefaultString;
        public string lights_update_legacy_start_al6 = DefaultString;
        public string lights_update_legacy_start_ax = DefaultString;
        public string lights_update_legacy_start_onebutton = DefaultString;
        public string lights_update_legacy_start_onebutton_ax = DefaultString;
        public string lights_update_legacy_talkback = DefaultString;
        public string lights_update_legacy_wait_al6 = DefaultString;
        public string lights_update_legacy_wait_ax = DefaultString;
        public string lights_update_legacy_wait_onebutton = DefaultString;
        public string lights_update_legacy_wait_onebutton_ax = DefaultString;
        public string lights_update_to_reset = DefaultString;
        public string lights_update_to_update = DefaultString;
        public string lights_update_up_to_date = DefaultString;
        public string lights_update_uploading = DefaultString;
        public string lights_updating_lights_failed = DefaultString;

        /// <summary>
        /// menu_manuals, not_connected_dialog_desc and the two pref_alarm_pin_dialog_ fields below
        /// are single-purpose fields with no prefix group of their own.
        /// </summary>
        public string menu_manuals = DefaultString;

        public string not_connected_dialog_desc = DefaultString;

        public string pref_alarm_pin_dialog_desc = DefaultString;
        public string pref_alarm_pin_dialog_title = DefaultString;

        /// <summary>
        /// These are the forty-eight program_tile_ fields. program_tile_strobe_flash and
        /// program_tile_strobeflash are two distinct fields, as is programs_strobe_flash further
        /// down, so each needs its own value.
        /// </summary>
        public string program_tile_2_2_fast = DefaultString;
        public string program_tile_2_2_time = DefaultString;
        public string program_tile_4_4_fast = DefaultString;
        public string program_tile_4_4_time = DefaultString;
        public string program_tile_blackbeat = DefaultString;
        public string program_tile_blackout = DefaultString;
        public string program_tile_blue_flash = DefaultString;
        public string program_tile_blue_pulse = DefaultString;
        public string program_tile_break = DefaultString;
        public string program_tile_break_red_blue = DefaultString;
        public string program_tile_colored_flash = DefaultString;
        public string program_tile_colored_strobe = DefaultString;
        public string program_tile_colorful = DefaultString;
        public string program_tile_fast_strobe = DefaultString;
        public string program_tile_fire = DefaultString;
        public string program_tile_garden = DefaultString;
        public string program_tile_ice = DefaultString;
        public string program_tile_just_red = DefaultString;
        public string program_tile_pulse = DefaultString;
        public string program_tile_rainbow = DefaultString;
        public string program_tile_screaming_slow = DefaultString;
        public string program_tile_slow_movements = DefaultString;
        public string program_tile_slow_strobe = DefaultString;
        public string program_tile_strobe_flash = DefaultString;
        public string program_tile_strobeflash = DefaultString;
        public string program_tile_tapsync = DefaultString;
        public string program_tile_techno = DefaultString;
        public string program_tile_hold_to_flash = DefaultString;
        public string program_tile_latched = DefaultString;
        public string program_tile_swipe_to_change_speed = DefaultString;
        public string program_tile_swipe_to_latch = DefaultString;
        public string program_tile_universal_party = DefaultString;
        public string program_tile_universal_slow = DefaultString;
        public string program_tile_wedding = DefaultString;
        public string program_tile_spiral_white_flash = DefaultString;
        public string program_tile_fade_white_flash = DefaultString;
        /// <summary>
        /// The twelve program_tile_layers_ fields follow the same rule as the rest of
        /// program_tile_. They are separate from the layers_fx_ fields even where the names
        /// overlap.
        /// </summary>
        public string program_tile_layers_police = DefaultString;
        public string program_tile_layers_police_eu = DefaultString;
        public string program_tile_layers_paparezzi = DefaultString;
        public string program_tile_layers_process = DefaultString;
        public string program_tile_layers_process_with_static = DefaultString;
        public string program_tile_layers_process_red_lights = DefaultString;
        public string program_tile_layers_fluorescent_tube = DefaultString;
        public string program_tile_layers_fireworks = DefaultString;
        public string program_tile_layers_television = DefaultString;
        public string program_tile_layers_kit = DefaultString;
        public string program_tile_layers_gradient = DefaultString;
        public string program_tile_layers_multi_layers = DefaultString;

        /// <summary>
        /// These are the fourteen programs_ fields. programs_blackout is separate from
        /// program_tile_blackout, and programs_tap_sync is separate from program_tile_tapsync.
        /// </summary>
        public string programs_add_captured = DefaultString;
        public string programs_add_captured_description = DefaultString;
        public string programs_add_function = DefaultString;
        public string programs_add_new_description = DefaultString;
        public string programs_add_program = DefaultString;
        public string programs_blackout = DefaultString;
        public string programs_blackout_description = DefaultString;
        public string programs_new_program = DefaultString;
        public string programs_static_red_program = DefaultString;
        public string programs_strobe_flash = DefaultString;
        public string programs_strobe_flash_description = DefaultString;
        public string programs_tap_sync = DefaultString;
        public string programs_tap_sync_description = DefaultString;
        public string programs_select_position_desc = DefaultString;

        /// <summary>
        /// These are the six reset_lights_ fields. They are distinct from lights_reset_headline,
        /// lights_reset_text and sidebar_reset_lights_unpair_crmx, despite the overlapping words.
        /// </summary>
        public string reset_lights_button = DefaultString;
        public string reset_lights_crmx_unpair = DefaultString;
        public string reset_lights_desc = DefaultString;
        public string reset_lights_headline = DefaultString;
        public string reset_lights_instruction = DefaultString;
        public string reset_lights_reset_settings = DefaultString;

        /// <summary>
        /// These are the thirteen rf_region_ fields, seven of them _option_ entries.
        /// rf_region_warning1 and rf_region_warning2 are independent fields; nothing here joins
        /// them in order.
        /// </summary>
        public string rf_region_mhz = DefaultString;
        public string rf_region_option_eu = DefaultString;
        public string rf_region_option_is = DefaultString;
        public string rf_region_option_jp = DefaultString;
        public string rf_region_option_ko = DefaultString;
        public string rf_region_option_ru = DefaultString;
        public string rf_region_option_si = DefaultString;
        public string rf_region_option_us = DefaultString;
        public string rf_region_popup_title = DefaultString;
        public string rf_region_russian_box_warning = DefaultString;
        public string rf_region_title = DefaultString;
        public string rf_region_warning1 = DefaultString;
        public string rf_region_warning2 = DefaultString;

        /// <summary>
        /// A single seamless_ field; it has no code link to sidebar_allow_seamless_runtime.
        /// </summary>
        public string seamless_dialog_description = DefaultString;

        /// <summary>
        /// These are the ten scenes_ fields. program_scene_edit, the first field in the class, is
        /// separate from scenes_edit_scene and scenes_page_edit_title.
        /// </summary>
        public string scenes_page_create_title = DefaultString;
        public string scenes_page_create_not_possible = DefaultString;
        public string scenes_page_edit_title = DefaultString;
        public string scenes_page_create_description = DefaultString;
        public string scenes_page_edit_description = DefaultString;
        public string scenes_new_scene_name = DefaultString;
        public string scenes_add_scene = DefaultString;
        public string scenes_edit_scene = DefaultString;
        public string scenes_program_linked = DefaultString;
        public string scenes_program_modified = DefaultString;

        /// <summary>
        /// These are the sixty-eight sidebar_ fields. Near-identical names such as
        /// sidebar_manage_btb and sidebar_manage_btbs, or sidebar_standby_desc and
        /// sidebar_standby_description, are separate members, each starting at DefaultString.
        /// </summary>
        public string sidebar_about = DefaultString;
        public string sidebar_actions_for_all_lights = DefaultString;
        public string sidebar_add_asterabox = DefaultString;
        public string sidebar_add_btb_light = DefaultString;
        public string sidebar_advanced_actions = DefaultString;
        public string sidebar_allow_seamless_runtime = DefaultString;
        public string sidebar_antenna_test_description = DefaultString;
        public string sidebar_antenna_test_title = DefaultString;
        public string sidebar_app_settings = DefaultString;
        public string sidebar_backup_and_restore = DefaultString;
        public string sidebar_btb_floating_menu_disconnect = DefaultString;
        public string sidebar_btb_floating_menu_manage = DefaultString;
        public string sidebar_btb_floating_menu_unbond = DefaultString;
        public string sidebar_btb_floating_menu_delete = DefaultString;
        public string sidebar_btb_floating_menu_unbond_and_delete = DefaultString;
        public string sidebar_connecting = DefaultString;
        public string sidebar_connect_bluemode = DefaultString;
        public string sidebar_connect_failed = DefaultString;
        public string sidebar_connect_failed_btb_addendum = DefaultString;
        public string sidebar_connect_radio_pin_zero = DefaultString;
        public string sidebar_disable_auto_bpm = DefaultString;
        public string sidebar_dmx_configuration = DefaultString;
        public string sidebar_dmx_configurator = DefaultString;
        public string sidebar_enter_standby = DefaultString;
        public string sidebar_enter_standby_title = DefaultString;
        public string sidebar_factory_reset = DefaultString;
        public string sidebar_factory_reset_description = DefaultString;
        public string sidebar_keep_screen_on = DefaultString;
        public string sidebar_leave_standby = DefaultString;
        public string sidebar_lights_background_update = DefaultString;
        public string sidebar_lights_in_range_link = DefaultString;
        public string sidebar_lights_pair_message = DefaultString;
        public string sidebar_lights_pair_title = DefaultString;
        public string sidebar_manage_btb = DefaultString;
        public string sidebar_manage_btbs = DefaultString;
        public string sidebar_manual_for_dmx = DefaultString;
        public string sidebar_master_reset_lights_message = DefaultString;
        public string sidebar_master_reset_lights_progress_message = DefaultString;
        public string sidebar_master_reset_lights_title = DefaultString;
        public string sidebar_minimum_runtime = DefaultString;
        public string sidebar_no_btb_paired_button_text = DefaultString;
        public string sidebar_pair_with_lights = DefaultString;
        public string sidebar_radio_pin = DefaultString;
        public string sidebar_radio_pin_description = DefaultString;
        public string sidebar_reset_lights_unpair_crmx = DefaultString;
        public string sidebar_runtime_desc = DefaultString;
        public string sidebar_scene_deletes_target_selection = DefaultString;
        public string sidebar_searching_bridges = DefaultString;
        public string sidebar_send_to_all_lights = DefaultString;
        public string sidebar_show_quickstart = DefaultString;
        public string sidebar_standby_at = DefaultString;
        public string sidebar_standby_desc = DefaultString;
        public string sidebar_standby_description = DefaultString;
        public string sidebar_standby_disabled = DefaultString;
        public string sidebar_standby_now = DefaultString;
        public string sidebar_standby_title_off = DefaultString;
        public string sidebar_standby_title_on = DefaultString;
        public string sidebar_stop_alarm = DefaultString;
        public string sidebar_talkback_message_disable = DefaultString;
        public string sidebar_talkback_message_enable = DefaultString;
        public string sidebar_talkback_plus = DefaultString;
        public string sidebar_talkback_title_disable = DefaultString;
        public string sidebar_talkback_title_enable = DefaultString;
        public string sidebar_tap_to_connect = DefaultString;
        public string sidebar_tap_to_pair = DefaultString;
        public string sidebar_theft_alarm_off = DefaultString;
        public string sidebar_theft_alarm_on = DefaultString;
        public string sidebar_update_lights = DefaultString;

        /// <summary>
        /// The three target_ fields use the singular prefix. Searching for targets_ does not find
        /// them.
        /// </summary>
        public string target_all_lights = DefaultString;
        public string target_light_count_in_position = DefaultString;
        public string target_too_old_description = DefaultString;

        /// <summary>
        /// These are the forty-two targets_ fields. The _short variants, such as
        /// targets_name_flow_set_short, are separate from their longer counterparts and are not
        /// derived from them.
        /// </summary>
        public string targets_add_new_target = DefaultString;
        public string targets_add_set_show_legacy_features = DefaultString;
        public string targets_advanced = DefaultString;
        public string targets_all_lights_desc = DefaultString;
        public string targets_create_flow_description = DefaultString;
        public string targets_create_flow_description_size = DefaultString;
        public string targets_create_sync_description = DefaultString;
        public string targets_desc_talkback_off = DefaultString;
        public string targets_desc_talkback_on = DefaultString;
        public string targets_edit_add_lights_from_list = DefaultString;
        public string targets_edit_flow_light_get_overwritten = DefaultString;
        public string targets_edit_flow_max_4_sets = DefaultString;
        public string targets_edit_flow_primary_set_already_assigned = DefaultString;
        public string targets_edit_flow_set_add_lights = DefaultString;
        public string targets_edit_flow_set_add_lights_headline = DefaultString;
        public string targets_edit_flow_set_add_positions_headline = DefaultString;
        public string targets_edit_flow_set_auto_finished_headline = DefaultString;
        public string targets_edit_flow_set_auto_finished_msg = DefaultString;
        public string targets_edit_flow_set_note = DefaultString;
        public string targets_edit_flow_set_option1 = DefaultString;
        public string targets_edit_flow_set_option2 = DefaultString;
        public string targets_edit_option_remove_light = DefaultString;
        public string targets_edit_sync_set_headline = DefaultString;
        public string targets_name_flow_set = DefaultString;
        public string targets_desc_flow_set = DefaultString;
        public string targets_name_flow_set_short = DefaultString;
        public string targets_lights = DefaultString;
        public string targets_of = DefaultString;
        public string targets_positions = DefaultString;
        public string targets_sets = DefaultString;
        public string targets_name_solo_set = DefaultString;
        public string targets_desc_solo_set = DefaultString;
        public string targets_name_sync_set = DefaultString;
        public string targets_desc_sync_set = DefaultString;
        public string targets_name_sync_set_short = DefaultString;
        public string targets_deleted = DefaultString;
        public string targets_restore = DefaultString;
        public string targets_select_position_desc = DefaultString;
        public string targets_restore_lights_not_found_desc = DefaultString;
        public string targets_program_edit_with_several_sets_selected_desc = DefaultString;
        public string targets_name_tapping = DefaultString;
        public string targets_desc_tapping = DefaultString;

        /// <summary>
        /// The theft_alarm_ block holds eight fields: seven with the prefix, plus siren, which has
        /// none. A prefix search therefore misses siren.
        /// </summary>
        public string theft_alarm_blink = DefaultString;
        public string theft_alarm_permanent = DefaultString;
        public string theft_alarm_permanent_after2mins = DefaultString;
        public string theft_alarm_permanent_never = DefaultString;
        public string theft_alarm_sensitivity = DefaultString;
        public string siren = DefaultString;
        public string theft_alarm_siren_delayed = DefaultString;
        public string theft_alarm_title  = DefaultString;

        public string todo_add_bluetoothbridge  = DefaultString;
        public string todo_file_is_not_recognized = DefaultString;
        public string todo_direct_update = DefaultString;
        public string todo_import_firmware = DefaultString;
        public string todo_deactivate_talkback = DefaultString;
        public string todo_firmware_version_already_exists = DefaultString;
        public string todo_crmx_coexistence_settings = DefaultString;
        public string todo_crmx_pattern = DefaultString;
        public string todo_crmx_fade = DefaultString;
        public string todo_crmx_rgb_chase = DefaultString;
        public string todo_crmx_speed = DefaultString;
        public string todo_crmx_address = DefaultString;
        public string todo_crmx_dmx_tester = DefaultString;
        public string todo_crmx_manual = DefaultString;
        public string todo_crmx_auto = DefaultString;
        public string todo_crmx_dont_link = DefaultString;
        public string todo_crmx_link_with_lights = DefaultString;
        public string todo_crmx = DefaultString;
        public string todo_crmx_tx_mode = DefaultString;
        public string todo_crmx_rx_mode = DefaultString;
        public string todo_crmx_status = DefaultString;
        public string todo_crmx_universe_color = DefaultString;
        public string todo_crmx_universe_name = DefaultString;
        public string todo_crmx_unlink_from_transmitter = DefaultString;
        public string todo_crmx_receiving_dmx  = DefaultString;
        public string todo_crmx_unlink_all_lights  = DefaultString;
        public string todo_crmx_reset_to_default = DefaultString;
        public string todo_crmx_press_to_unlink = DefaultString;
        public string todo_crmx_unlink  = DefaultString;
        public string todo_crmx_updating = DefaultString;
        public string todo_crmx_not_installed  = DefaultString;
        public string todo_crmx_not_powered = DefaultString;
        public string todo_crmx_not_paired = DefaultString;
        public string todo_crmx_no_dmx  = DefaultString;
        public string todo_crmx_no_signal = DefaultString;
        public string todo_choose_new_pin = DefaultString;
        public string todo_bluetoothbridge_update_ready = DefaultString;
        public string todo_onboard_lights  = DefaultString;
        public string todo_old_masterpin  = DefaultString;
        public string todo_new_masterpin  = DefaultString;
        public string todo_confirm_new_masterpin  = DefaultString;
        public string todo_scan_barcode  = DefaultString;
        public string todo_barcode  = DefaultString;
        public string todo_prefix  = DefaultString;
        public string todo_suffix = DefaultString;
        public string todo_name_currently_sent  = DefaultString;
        public string todo_set_and_lock_name  = DefaultString;
        public string todo_skip = DefaultString;
        public string todo_detecting_region  = DefaultString;
        public string todo_remote_control  = DefaultString;
        public string todo_auto_start  = DefaultString;
        public string todo_active  = DefaultString;
        public string todo_disable_random_flashing  = DefaultString;
        public string todo_fixture_number  = DefaultString;
        public string todo_link_by_key  = DefaultString;
        public string todo_download_log_file  = DefaultString;
        public string todo_pins_notification  = DefaultString;
        public string todo_fixture_number_assistant  = DefaultString;
        public string todo_start_name  = DefaultString;
        public string todo_increment  = DefaultString;
        public string todo_preview  = DefaultString;
        public string todo_firmware_too_old  = DefaultString;
        public string todo_locked_name = DefaultString;
        public string todo_name = DefaultString;
        public string todo_unlock_locked_name = DefaultString;
        public string todo_enter_masterpin_unlock_name = DefaultString;
        public string todo_selmerel_recommendation_pin = DefaultString;
        public string todo_selmerel_recommendation_connection = DefaultString;
        public string todo_selmerel_recommendation_box = DefaultString;
        public string todo_disconnecting = DefaultString;
        public string todo_reading_firmware_version = DefaultString;
        public string todo_setting_up_security = DefaultString;
        public string todo_label = DefaultString;
        public string todo_save_radiopin = DefaultString;
        public string todo_tap_add_bluetoothbridge = DefaultString;
        public string todo_global_parameters = DefaultString;
        public string todo_select_all = DefaultString;
        public string todo_deselect_all = DefaultString;
        public string todo_turn_off_identify = DefaultString;
        public string todo_search_new_lights = DefaultString;
        public string todo_required_permission_not_granted = DefaultString;
        public string todo_crmx_signal = DefaultString;
        public string todo_directly_connected = DefaultString;
        public string todo_update_to = DefaultString;
        public string todo_turn_by = DefaultString;
        public string todo_this_take_one_minute = DefaultString;
        public string todo_my_bridges = DefaultString;
        public string todo_other_bridges = DefaultString;
        public string todo_upload_consequences = DefaultString;
        public string todo_update_firmware_upload = DefaultString;
        public string todo_update_firmware_broadcast = DefaultString;
        /// <summary>
        /// The last eight fields share no prefix; they are location_services_permission through
        /// legacy_features_use_alert. Each has to be found by its full name.
        /// </summary>
        public string location_services_permission  = DefaultString;
        public string fan_by_dmx = DefaultString;
        public string todo_highlight = DefaultString;
        public string todo_lock_control_panel = DefaultString;
        public string todo_unlock_control_panel = DefaultString;
        public string reboot_and_install_update = DefaultString;
        public string all_target_prefix = DefaultString;
        public string legacy_features_use_alert = DefaultString;

        /// <summary>
        /// The constructor body runs after every field initializer in this class, so by the time ID
        /// is set, all text fields already hold DefaultString. For example, a derived constructor
        /// that calls base("en") and then assigns general_ok produces an instance whose ID is "en"
        /// and whose general_ok holds the assigned text, while every field it did not assign keeps
        /// DefaultString.
        /// </summary>
        protected Language(string id)
        {
            ID = id;
        }

        /// <summary>
        /// Being static readonly, this field is set once when the type is initialized. That always
        /// happens before any instance initializer reads it, so even though it is declared last, no
        /// text field ever starts out null. Because it is private, derived types cannot read it;
        /// any check of whether a field has been assigned must compare against the same value some
        /// other way.
        /// </summary>
        private static readonly string DefaultString = String.Empty;
    }
}
