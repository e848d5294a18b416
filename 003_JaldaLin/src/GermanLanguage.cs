/*
 * Provides German user-interface text through a subclass of EnglishLanguage whose constructor
 * overwrites inherited string fields with German literals. Construction runs in a fixed order. The
 * base constructor receives the language code first, then the body makes one plain assignment per
 * field, so every field assigned here holds its German text before the object is handed back. No
 * method here reads or combines the strings. Some of them carry composite-format slots such as {0}
 * and {1}, embedded newlines or escaped quotes, and these matter to whatever formats or displays
 * them. The public constant ID holds the same code as the constructor's default argument.
 */
using System;

namespace JaldaLin
{
    /// <summary>
    /// Supplies the German values for the text fields inherited from EnglishLanguage. The only member
    /// with logic is the constructor, which fills every field. Any field left unassigned here keeps
    /// whatever value EnglishLanguage gives it.
    /// </summary>
    public class GermanLanguage : EnglishLanguage
    {
        /// <summary>
        /// A const is a compile-time value, so other assemblies that read GermanLanguage.ID copy
        /// "de" into their own code and only see a changed value after they are recompiled. The
        /// constructor's default argument is a separate "de" literal and is not tied to this
        /// constant. If ID were changed to "de-AT" alone, calling GermanLanguage() with no argument
        /// would still pass "de" to the base constructor.
        /// </summary>
        public const string ID = "de";

        /// <summary>
        /// The id is forwarded to EnglishLanguage before any text field is assigned. Passing a
        /// different code reuses these German texts under that code.
        /// </summary>
        public GermanLanguage(string id = "de") : base(id)
        {
            // Every assignment in this body runs after base(id) has returned, so each one replaces
            // whatever EnglishLanguage stored in that field. The statements do not depend on each
            // other. Their order would only matter if the same field were assigned twice, and then
            // the later line wins. A subclass of GermanLanguage would run this whole body before
            // its own constructor body, so it can still replace any of these values.
            this.about_asia = "Asien";
            this.about_europe = "Europa";
            this.about_general_manager = "Geschäftsführer";
            this.about_germany = "Deutschland";
            this.about_munich = "München";
            this.about_north_america = "Nordamerika";
            // This value is English wording, but it is still an assignment, so it pins this field
            // for German. If the EnglishLanguage text for the same field later changes, this
            // instance keeps "Release Notes" unless this line changes too.
            this.about_show_release_notes = "Release Notes";
            this.about_technical_support = "Technische Hotline";
            // A single long literal with no placeholders and no escapes, so it can be shown as is
            // without any formatting step. The frame-rate unit in the text is written out, not
            // taken from general_fps further down.
            this.antiflicker_description = "Die PWM Frequenz von Lampen der X-Serie (außer PixelTubes) kann stufenlos eingestellt werden, um Flackern bei Kameraaufnahmen zu vermeiden. Wählen Sie die gewünschte Framerate (fps) und nehmen Sie wenn nötig eine Feineinstellung vor.";
            // The "\n" escape is one newline character, so the label shows on two lines. "High
            // Speed PWM" is on the first line and the parenthesised note is on the second.
            this.antiflicker_highspeed_pwm = "High Speed PWM\n(nur in AX5 wirksam)";
            this.antiflicker_title = "Anti Flicker";
            // The backups fields hold button labels, headings and dialog text for creating,
            // deleting and restoring a backup. backups_restore_backup and backups_restore_headline
            // differ only in the capital W of the second word. They are separate fields, so
            // editing one leaves the other as it is.
            this.backups_createbackup = "Neue Sicherung erstellen";
            this.backups_created_at = "Sicherung erstellt am";
            this.backups_delete_desc = "Sind Sie sicher, dass Sie diese Sicherung löschen möchten?";
            this.backups_new_backup = "Neue Sicherung";
            this.backups_restore_add = "Hinzufügen";
            this.backups_restore_backup = "Sicherung wiederherstellen";
            // One label covers two kinds of data, brightness and minimum runtime, in a single
            // restore option.
            this.backups_restore_brightness = "Helligkeit und Mindestlaufzeit";
            this.backups_restore_colors = "Meine Farben";
            this.backups_restore_complete = "Alles Wiederherstellen";
            this.backups_restore_headline = "Sicherung Wiederherstellen";
            // Hinzufügen at backups_restore_add and Ersetzen here form the add/replace pair for a
            // restore. The same add-versus-replace wording returns in layers_restore_backup_failed
            // further down.
            this.backups_restore_overwrite = "Ersetzen";
            this.backups_restore_programs = "Programme";
            this.backups_restore_settings = "Einstellungen";
            this.backups_restore_targets = "Ziele";
            // The warning starts with an upper-case "ACHTUNG:" stored directly in the literal. No
            // case conversion is needed to get that emphasis.
            this.backups_restore_warning = "ACHTUNG: Sie sind im Begriff, Ihre derzeitigen Einstellungen und Programme zu überschreiben!";
            // general_of, general_from and targets_of all get the same word "von". They are still
            // three independent fields, so changing the wording for one context leaves the other
            // two untouched.
            this.general_of = "von";
            // Three "\n" escapes split this text into four lines: the failure, the required
            // version, the suggested route and the OK instruction. The version number is plain
            // text inside the literal and is not computed from any value.
            this.obsolete_box_update_artfw2old = "Das Update Ihrer Bluetooth Bridge ist nicht möglich.\nDafür ist mindestens Version 5.7.23 erforderlich.\nUpdaten Sie Ihre Bluetooth Bridge zunächst mit der Android-JaldaLin.\nDrücken Sie OK, um zu Ihrer JaldaLin zurückzukehren.";
            // "\n\n" is two newline characters, which leave one empty line between the
            // confirmation request and the note about the update restarting.
            this.bridge_update_break_message = "Bitte bestätigen Sie, dass Sie das Update wirklich abbrechen wollen.\n\nNach dem nächsten Verbindungsaufbau mit dieser Bluetooth Bridge wird das Update erneut starten.";
            this.bridge_update_desc = "Bitte warten Sie, während die neueste Firmware auf Ihre Bluetooth Bridge geladen wird...";
            this.box_update_fileerror = "Fehler beim Lesen der Datei.";
            this.general_from = "von";
            // The header keeps the English words. As with the release-notes label, assigning it
            // here still stops changes to the EnglishLanguage value from showing in German.
            this.bridge_update_header = "Bluetooth Bridge Update";
            // The text tells the user to press OK. That word is written into this literal and is
            // not read from general_ok, so renaming the button label would leave this instruction
            // as it is.
            this.bridge_update_powercycle = "Bitte schalten Sie Ihre Bluetooth Bridge aus und wieder an. Danach drücken Sie bitte OK.";
            this.bridge_update_rebooting = "Ihre Bluetooth Bridge startet neu...";
            // The 50cm distance is written into the sentence. No field or constant supplies it.
            this.bridge_update_try_again = "Bitte versuchen Sie es erneut und stellen Sie sicher, dass die Bluetooth Bridge mindestens 50cm von Ihrem Gerät entfernt ist.";
            // The three box_update_error_* texts are short, each a complete phrase ending in a
            // period, so they can stand alone as a status line.
            this.box_update_error_crc = "CRC Fehler.";
            this.box_update_error_timeout = "Zeitüberschreitung.";
            this.box_update_error_write = "Fehler beim Schreiben.";
            this.general_to = "nach";
            // This entry starts in lower case and has no ending period. It is a single past
            // participle and does not form a complete sentence by itself.
            this.box_update_transmitted = "übertragen";
            this.box_update_userbreak = "Der Nutzer hat das Update abgebrochen.";
            // The brightness heading is stored in upper case. Other headers below, such as
            // lights_dmx_settings_header and lights_sort_header, follow the same pattern.
            this.brightness_header = "HELLIGKEIT";
            this.brightness_master = "Master";
            this.brightness_master_desc = "Die Masterhelligkeit beeinflusst alle Programme, die gesendet werden.";
            // The two master-brightness descriptions are separate fields. One speaks of all
            // programs being sent, the other of all sets.
            this.brightness_master_desc_submaster = "Die Masterhelligkeit beeinflusst alle Sets.";
            this.brightness_standby_later = "Später";
            this.close_app_confirmation_desc = "Sind Sie sicher, dass Sie die JaldaLin verlassen möchten?";
            this.color_selmerel_rgb = "SelmerelRGB";
            this.color_background = "Hintergrund";
            this.color_black = "Schwarz";
            this.color_choose_gel_type = "Filtertyp Aussuchen";
            // The name of the colour standard stays as "CIE 1931". The popup text at
            // color_cie_popup_message names the same standard again in its own copy.
            this.color_cie = "CIE 1931";
            this.color_cie_popup_message = "Geben Sie eine CIE 1931 Koordinate ein:";
            // "F{0}" holds a composite-format slot. string.Format(color_indexed, 7) gives "F7",
            // and an index of 12 gives "F12". Passing no argument makes string.Format throw a
            // FormatException. A literal brace in this text would have to be doubled as "{{" or
            // "}}".
            this.color_indexed = "F{0}";
            this.color_lightness = "Lichtintensität";
            // The button label is spelled "S-RGB", while color_srgb_popup_message writes "sRGB".
            // They are separate literals, so a spelling change has to be made in each one.
            this.color_srgb = "S-RGB";
            this.color_srgb_popup_message = "Geben Sie eine sRGB Farbe ein:";
            this.color_toaddacolor = "um eine Farbe hinzuzufügen";
            // The dmx_channel_* fields hold one name per channel function. Several words here also
            // appear in other fields: "Stroboskop" in dmx_channel_strobe,
            // dmx_settings_strobes_title, editor_strobe and lights_dmx_strobe, and "Überblenden"
            // in dmx_channel_fade, editor_crossfade and effect_group_fade. Each copy has to be
            // edited where it stands.
            this.dmx_channel_amber = "Amber";
            this.dmx_channel_blue = "Blau";
            this.dmx_channel_brightness = "Helligkeit";
            this.dmx_channel_cct = "Farbtemperatur";
            this.dmx_channel_dimmer = "Dimmer";
            this.dmx_channel_dimmer_curve = "Dimmerkurve";
            this.dmx_channel_direction = "Laufrichtung";
            this.dmx_channel_fade = "Überblenden";
            this.dmx_channel_green = "Grün";
            this.dmx_channel_index_color = "Index Farbe";
            this.dmx_channel_offset = "Verschiebung";
            this.dmx_channel_program = "Programm";
            this.dmx_channel_red = "Rot";
            this.dmx_channel_restart_program = "Programm neu starten";
            this.dmx_channel_size = "Größe";
            this.dmx_channel_speed = "Geschwindigkeit";
            this.dmx_channel_strobe = "Stroboskop";
            this.dmx_channel_white = "Weiß";
            this.dmx_profile_search_page_title = "Dmx-Profilsuche";
            this.dmx_search_button = "Profile nach Nr.";
            this.dmx_settings_ac_failure_title = "Stromausfall";
            // dmx_settings_sending_1 and dmx_settings_sending_2 are two separate sentences. The
            // first states what the lights in range do and the second states what the user must
            // press. dmx_settings_send_instuction repeats the button instruction in its own
            // wording.
            this.dmx_settings_sending_1 = "Alle Leuchten in Reichweite flackern.";
            this.dmx_settings_sending_2 = "Drücken Sie AN/AUS bzw. ENTER an den Lampen, auf die Sie diese Einstellungen übertragen möchten.";
            this.dmx_settings_input_source_app_control = "Fernbedienung";
            this.dmx_settings_input_source_auto = "Automatisch";
            this.dmx_settings_input_source_crmx = "CRMX Funk DMX";
            // "Standalone" is kept in English for the input-source option here, for the failure
            // option at dmx_settings_on_failure_standalone, and in upper case for
            // lights_input_standalone.
            this.dmx_settings_input_source_standalone = "Standalone";
            this.dmx_settings_input_source_title = "Eingangsquelle";
            this.dmx_settings_input_source_wired_dmx = "WiredDMX";
            // The ignore, blackout, emergency-light, hold, power-off and standalone texts are the
            // labels for the failure reactions. The headings for the two failure kinds are
            // dmx_settings_ac_failure_title and dmx_settings_on_failure_title.
            this.dmx_settings_on_ac_failure_option_ignore = "Nichts unternehmen";
            this.dmx_settings_on_failure_blackout = "Blackout";
            this.dmx_settings_on_failure_emergency_light = "Notbeleuchtung";
            this.dmx_settings_on_failure_hold = "Einfrieren";
            this.dmx_settings_on_failure_power_off = "Ausschalten";
            this.dmx_settings_on_failure_standalone = "Standalone";
            this.dmx_settings_on_failure_title = "DMX Ausfall";
            this.dmx_settings_pixel_order_title = "Belegung";
            this.dmx_settings_pixel_type = "Lampen Typ";
            this.dmx_settings_pixels_title = "Pixel";
            this.dmx_settings_send_instuction = "Während des Sendens müssen Sie die AN/AUS- bzw ENTER-Taste an jenen Lampen drücken, welche diese Einstellungen übernehmen sollen.";
            this.dmx_settings_send_wait_message = "Sende, bitte warten...";
            this.dmx_settings_start_from_title = "DMX Adresse";
            this.dmx_settings_strobes_title = "Stroboskop";
            // The five strobe labels give a title plus the options separate, off, on and single.
            // Each is a short word so it fits a selector.
            this.dmx_settings_strobes_title_multiple = "Separat";
            this.dmx_settings_strobes_title_none = "Aus";
            this.dmx_settings_strobes_title_on = "An";
            this.dmx_settings_strobes_title_single = "Einzeln";
            this.dmx_warning_titan_wired_dmx_3 = "Nicht anwendbar für Titans im WiredDMX-Modus.";
            // The listed start addresses are 128 apart: 1 + 128 = 129, 129 + 128 = 257 and 257 +
            // 128 = 385. The numbers are written into the sentence, so any change to the allowed
            // addresses has to be copied here by hand.
            this.dmx_warning_titan_wired_dmx_address_2 = "Für Titans im WiredDMX-Modus nur auf den Startadressen 1, 129, 257 und 385 möglich.";
            this.edit_flow_proceed = "Wollen Sie fortfahren?";
            this.editor_brightness = "Helligkeit";
            // "AUTO BPM" appears again inside sidebar_disable_auto_bpm, in a separate literal that
            // ends with a period.
            this.editor_chaser_bpm = "AUTO BPM";
            this.editor_chaser_emphasis = "Betonung";
            this.editor_chaser_movement = "BEWEGUNG";
            this.editor_chaser_softness = "Weichheit";
            this.editor_chaser_title = "FARBWECHSLER";
            this.editor_crossfade = "Überblenden";
            this.editor_fadein = "Einblenden";
            this.editor_flash = "Funktion";
            // The flash entries come in pairs. editor_flash_flash goes with
            // editor_flash_text_flash, and editor_flash_latch goes with editor_flash_text_latch.
            // The first of each pair is the option label and the second explains it.
            // editor_flash_release is the label for the delay setting.
            this.editor_flash_flash = "Flash-Taste";
            this.editor_flash_latch = "Normal";
            this.editor_flash_release = "Abfallverzögerung";
            this.editor_flash_text_flash = "Der Effekt ist aktiv solange die Kachel berührt wird und stoppt nach der eingestellten Zeit.";
            this.editor_flash_text_latch = "Der Effekt bleibt aktiv auch wenn die Kachel nicht mehr berührt wird.";
            this.editor_speed = "Geschwindigkeit";
            this.editor_strobe = "Stroboskop";
            // The three speed variants repeat "Zufällig" plus an adjective instead of combining
            // strings at run time, so each label can be reworded on its own.
            this.editor_strobe_random = "Zufällig";
            this.editor_strobe_random_fast = "Zufällig schnell";
            this.editor_strobe_random_medium = "Zufällig mittel";
            this.editor_strobe_random_slow = "Zufällig langsam";
            // The effect_* names and the effect_group_* names are independent. Some share text:
            // effect_group_random_moving and effect_moving_random both read "Bewegter
            // Farbwechsel", and effect_group_random_moving_with_bg and
            // effect_ramdom_with_background both read "Farbwechsel mit Hintergrund".
            this.effect_double = "Doppeltes Lauflicht";
            this.effect_doubleflag = "Doppeltes Flaggen-Lauflicht";
            // The fade, spiral and static names spell out the colour count as a German number
            // word, such as "Einfarbiges" or "Zweifarbiges", instead of inserting a digit. No
            // placeholder is involved.
            this.effect_fade1color = "Einfarbiges Überblenden";
            this.effect_fade2colors = "Zweifarbiges Überblenden";
            this.effect_fade3colors = "Dreifarbiges Überblenden";
            this.effect_fade4colors = "Vierfarbiges Überblenden";
            this.effect_flag = "Flaggen-Lauflicht";
            this.effect_fourcolor_random = "Farbwechsel von vier Seiten";
            this.effect_group_fade = "Überblenden";
            this.effect_group_fire = "Feuer";
            this.effect_group_rainbow = "Regenbogen";
            this.effect_group_random_moving = "Bewegter Farbwechsel";
            this.effect_group_random_moving_with_bg = "Farbwechsel mit Hintergrund";
            this.effect_group_random_simple = "Statischer Farbwechsel";
            this.effect_group_runner = "Lauflicht";
            this.effect_group_spiral = "Spirale";
            this.effect_group_static = "Statisch";
            this.effect_moving_random = "Bewegter Farbwechsel";
            this.effect_moving_strobe_with_background = "Bewegtes Stroboskop mit Hintergrund";
            this.effect_onecolor_random = "Farbwechsel von einer Seite";
            this.effect_ramdom_with_background = "Farbwechsel mit Hintergrund";
            this.effect_random_moving_strobe = "Bewegtes Stroboskop";
            this.effect_simple = "Einfaches Lauflicht";
            this.effect_spiral2color = "Zweifarbige Spirale";
            this.effect_spiral4color = "Vierfarbige Spirale";
            this.effect_static1color = "Statisch einfarbig";
            this.effect_static2colors = "Statisch zweifarbig";
            this.effect_static3colors = "Statisch dreifarbig";
            this.effect_static4colors = "Statisch vierfarbig";
            this.effect_twocolor_random = "Farbwechsel von zwei Seiten";
            this.effect_twocolors = "Zweifarbiges Lauflicht";
            // The general_* fields hold short shared words such as cancel, yes, no, save and send.
            // Any text elsewhere that repeats one of these words holds its own copy and does not
            // follow changes made here.
            this.general_cancel = "Abbrechen";
            this.general_confirmation = "Sind Sie sicher, dass Sie fortfahren möchten?";
            this.general_done = "Fertig";
            this.general_failed = "Fehlgeschlagen!";
            this.general_fps = "fps";
            this.general_hz = "Hz";
            this.general_light_s = "Lampe(n)";
            this.general_name = "Name";
            this.general_next = "Weiter";
            this.general_no = "Nein";
            // On and off are stored in upper case as "AN" and "AUS". Several instruction texts
            // below write "AN/AUS" into their own sentences.
            this.general_off = "AUS";
            this.general_ok = "OK";
            this.general_on = "AN";
            // This literal ends with the single ellipsis character "…".
            // dmx_settings_send_wait_message and sidebar_connecting use three separate periods, so
            // the two forms differ in character count.
            this.general_please_wait = "Bitte warten…";
            this.general_prev = "Zurück";
            this.general_retry = "Wiederholen";
            this.general_save = "Speichern";
            this.general_send = "Senden";
            this.general_success = "Erfolgreich";
            // The time units come in pairs: short forms "Min" and "Sek" next to full forms
            // "Minuten" and "Sekunden". None of them holds a number slot.
            this.general_time_minute_short = "Min";
            this.general_time_minutes = "Minuten";
            this.general_time_second_short = "Sek";
            this.general_time_seconds = "Sekunden";
            this.general_timeout = "Keine Antwort";
            this.general_yes = "Ja";
            this.grid_arrange_tiles = "Kacheln anordnen";
            this.grid_edit = "Bearbeiten";
            this.grid_edit_tile = "Kachel Bearbeiten";
            this.grid_insert_page_left = "Seite links einfügen";
            this.grid_insert_page_right = "Seite rechts einfügen";
            this.grid_position_auto_place = "automatisch";
            // The "\n" puts the question on its own line. The question repeats the
            // general_confirmation text as a separate copy, so rewording one does not reword the
            // other.
            this.grid_remove_not_empty_page_confirmation = "Diese Seite ist nicht leer. Wird sie entfernt, werden alle Kacheln gelöscht.\nSind Sie sicher, dass Sie fortfahren möchten?";
            this.grid_remove_page = "Seite entfernen";
            this.grid_remove_selected_tiles = "Markierte Kacheln entfernen";
            this.grid_remove_tile = "Kachel entfernen";
            this.grid_rename_tile = "Kachel Umbenennen";
            // The hint_* texts are instructions of the form "Hier drücken, um …". Each is a
            // complete sentence with no placeholders.
            this.hint_backup = "Hier drücken, um eine neue Sicherung zu erstellen.";
            this.hint_close_colorpicker = "Hier drücken um den Farbkreis wieder zu schließen";
            this.hint_connect_btb = "Hier drücken, um mit einer Bluetooth Bridge zu verbinden.";
            this.hint_connect_open_launcher = "Hier drücken, um Lampen zu steuern.";
            this.hint_doubletap_slider = "Doppelt auf einen Fader tippen und Wert eingeben.";
            this.hint_editor = "Hier drücken um den Farbkreis zu öffnen";
            this.hint_multi_target = "Wenn Sie mehrere Ziele gleichzeitig auswählen kann es bei Lampen mit alter Firmware zu Verzögerungen in der Übertragung kommen.";
            this.hint_programs = "Auf eine Kachel drücken um ein Programm an Ihre Lampen zu senden.";
            // Two "\n\n" pairs split this hint into paragraphs, each with a blank line before it.
            // The Tap Sync name inside the text is a literal, not a reference to
            // program_tile_tapsync.
            this.hint_tapsync = "Programme mit Tänzer-Symbol sind für Tanzflächenbeleuchtung konzipiert.\n\nDie Bluetooth Bridge passt sie automatisch der Geschwindigkeit der Musik an. Durch Tippen auf die Tap Sync Taste können Sie die Geschwindigkeit manuell anpassen.";
            // "\n\n" separates the statement about the current target from the instruction to tap.
            this.hint_targets = "Derzeit senden Sie an alle Lampen.\n\nDrücken Sie hier um Lampen gezielt anzusteuern.";
            this.hint_useditor = "Hier drücken, um Farben und Effekte anzupassen.";
            // The message names both restore modes in its own words, as add mode and replace mode.
            // It does not use backups_restore_add or backups_restore_overwrite.
            this.layers_restore_backup_failed = "Wiederherstellen der Programme im Hinzufügemodus ist nicht möglich, da die maximal mögliche Layers-Anzahl überschritten würde. Bitte löschen Sie Layers oder wählen den Ersetzungsmodus.";
            this.lights_ac_fail = "Bei Netzausfall";
            this.lights_ac_failed = "NETZ AUSGEFALLEN";
            this.lights_autoaddress = "Auto-Adressierung";
            // The label ends with a colon, so a value placed after it reads as "Akkuzyklen:
            // <value>".
            this.lights_battery_cycles = "Akkuzyklen:";
            this.lights_change_master_pin_headline = "Master PIN ändern";
            this.lights_change_master_pin_text = "Mit Hilfe der Master PIN ist es möglich, schnell mehrere Lampen zu resetten, sogar während der Alarm eingeschaltet ist. Das funktioniert sogar, wenn die Funk PIN der Lampen unbekannt ist.";
            this.lights_change_name_header = "Lampen-Namen Ändern";
            this.lights_change_name_text = "Der Lampen-Name wird direkt in der Lampe gespeichert und bleibt auch nach dem Zurücksetzen erhalten.";
            this.lights_connected_lights = "VERBUNDENE LAMPEN";
            this.lights_crmx_not_paired = "CRMX nicht verbunden";
            this.lights_crmx_unpair_headline = "CRMX-Link aufheben";
            // "\n\n" separates the confirmation request from the paragraph on re-linking. The
            // whole text is one literal with no format slots.
            this.lights_crmx_unpair_text = "Bitte bestätigen Sie, dass Sie den CRMX-Link wirklich aufheben wollen.\n\nUm erneut einen Link herzustellen, müssen die Lampen zuerst entweder nach einer Eingangsquelle suchen oder fest auf CRMX eingestellt sein. Danach drücken Sie bitte den Link-Knopf am DMX Sender.";
            this.lights_current_master_pin = "Aktuelle Master PIN";
            this.lights_dmx_address = "Adresse";
            this.lights_dmx_failure = "DMX Ausfall";
            this.lights_dmx_preview = "Vorschau";
            this.lights_dmx_report = "Bericht";
            this.lights_dmx_settings_header = "DMX EINSTELLUNGEN";
            this.lights_dmx_strobe = "Stroboskop";
            this.lights_dmx_table = "Belegung";
            this.lights_dmx_wizard_address = "Startadresse";
            this.lights_dmx_wizard_enter_address = "Bitte zuerst Startadresse eingeben.";
            this.lights_dmx_wizard_headline = "Sequentielle Adressierung";
            this.lights_dmx_wizard_success = "Adressen erfolgreich zugewiesen!";
            this.lights_enter_master_pin = "Master PIN";
            this.lights_filter_header = "FILTERN";
            // Status and section labels in this group, from the service-info toggle to the input
            // states, are stored in upper case. Each upper-case word is typed directly into the
            // literal.
            this.lights_hide_service_info = "SERVICEINFORMATIONEN VERBERGEN";
            this.lights_input_app_control = "APP STEUERUNG";
            this.lights_input_crmx_no_dmx = "KEIN DMX";
            this.lights_input_crmx_no_signal = "KEIN SIGNAL";
            this.lights_input_crmx_not_paired = "NICHT VERBUNDEN";
            this.lights_input_crmx_not_supported = "NICHT UNTERSTÜTZT";
            this.lights_input_crmx_signal = "SIGNAL";
            this.lights_input_crmx_standby = "BEREITSCHAFT";
            this.lights_input_crmx_updating = "UPDATE";
            this.lights_input_detecting_input_source = "EINGANGSQUELLE WIRD GESUCHT";
            this.lights_input_standalone = "STANDALONE";
            this.lights_master_pin_change = "Master Pin ändern";
            // The PIN error texts end in "!". They are short enough to show inline next to an
            // input field.
            this.lights_master_pin_dont_match = "PINs sind nicht gleich!";
            this.lights_master_pin_failed = "Aktuelle PIN falsch!";
            // This sentence joins two statements without punctuation between them. It has no
            // placeholder for a PIN value.
            this.lights_master_pin_not_set = "Master pin nicht gesetzt! Drücken zum Setzen";
            this.lights_new_master_pin = "Neue Master PIN";
            this.lights_new_master_pin_confirm = "Neue Master PIN Wiederholen";
            this.lights_powered_off = "AUSGESCHALTET";
            this.lights_pwm_freq = "PWM Frequenz";
            this.lights_reset_headline = "Auf Werkseinstellungen zurücksetzen";
            this.lights_reset_text = "Bitte bestätigen Sie, dass Sie wirklich auf Werkseinstellungen zurücksetzen wollen.";
            this.lights_selected = "Lampen ausgewählt";
            this.lights_sending_to_lights = "Sende an Lampen";
            this.lights_sort_header = "SORTIEREN NACH";
            this.lights_talkback_hint = "Schalten Sie talkback+ ein, um verbundene Lampen anzuzeigen.";
            this.lights_update_auto = "Auto Update";
            this.lights_update_disable_autoupdate = "Ein breits laufendes automatisches Update kann problemlos abgebrochen werden.";
            this.lights_update_disable_autoupdate_headline = "Automatisches Lampenupdate ausschalten";
            this.lights_update_enable_autoupdate = "Ein bereits laufendes manuelles Update wird zunächst abgeschlossen.";
            this.lights_update_enable_autoupdate_headline = "Automatisches Lampenupdate einschalten";
            this.lights_update_legacy_description = "Bitte wählen Sie ein Produkt aus, das Sie updaten wollen:";
            this.lights_update_legacy_finished_info = "Update ist vollständig übertragen. Wenn Ihre Lampe nicht wieder eingeschaltet hat, drücken Sie den Start button um das Update noch einmal zu übertragen.";
            // "{0}" sits inside the sentence. string.Format(lights_update_legacy_hw, "V2")
            // produces "... Wenn Sie dort V2 lesen können ...". Calling string.Format with no
            // argument throws a FormatException.
            this.lights_update_legacy_hw = "Bitte lesen öffnen Sie die Seriennummernanzeige im LCD Menü unter INFO. Wenn Sie dort {0} lesen können, wählen Sie bitte diese Version.";
            // The "\n\n" after the first sentence and the later "\n" break this long text into a
            // short call to action followed by the warning paragraphs.
            this.lights_update_legacy_loaded = "Drücken Sie Weiter um Ihre Lampen upzudaten.\n\nSie starten ein manuelles Firmwareupdate. Dies sollte nur gemacht werden, wenn eine Lampe nicht mehr reagiert oder auf ausdrückliche Aufforderung durch unseren Kundendienst. Bitte nutzen Sie in allen anderen Fällen das Backgroundupdate (Schalten Sie talkback+ ein, um diese Option sichtbar zu machen.)\nBitte seien Sie sich im Klaren darüber, dass das manuelle Update üblicher Weise lange dauert und dass die Lampen ihre gewohnte Funktion erst dann wieder ausüben werden, wenn es erfolgreich abgeschlossen ist.";
            // The legacy update texts come in two sets of four: a start text and a wait text for
            // each of al6, ax, onebutton and onebutton_ax. Adding a hardware variant means adding
            // both a start and a wait field.
            this.lights_update_legacy_start_al6 = "Schalten Sie die Lampe(n) aus, entfernen Sie das Netzkabel und schließen Sie es wieder an. Die Lampe(n) werden nicht normal einschalten sondern komplett dunkel bleiben. Evtl. leuchtet das LCD Display.\nDrücken Sie auf Weiter wenn Sie die Lampe(n) angeschlossen haben.";
            this.lights_update_legacy_start_ax = "Schalten Sie die Lampe(n) aus und wieder an. Im Display wird dann BOOTCODE angezeigt. Warten Sie bis die Lampe zum Update auffordert und drücken Sie dann auf Weiter.";
            this.lights_update_legacy_start_onebutton = "Schalten Sie die Lampe(n) aus und wieder an. Die Lampe(n) werden nicht normal einschalten sondern komplett dunkel bleiben. Evtl. leuchtet die Indikator-LED.\nDrücken Sie auf Weiter, wenn Sie die Lampe(n) eingeschaltet haben.";
            this.lights_update_legacy_start_onebutton_ax = "Schalten Sie die Lampe(n) aus und wieder an. Die Lampe wird auf Grün schalten. Nach ein paar Sekunden wird Rot angezeigt und dann blinkt sie grün. Drücken Sie dann bitte auf Weiter.";
            this.lights_update_legacy_talkback = "Lampen mit talkback+ werden im Hintergrund automatisch upgedated. Um Lampen ohne talkback+ upzudaten, bitte zuerst talkback+ ausschalten.";
            // Each wait text ends with "\n\nDie Lampe wird wieder normal einschalten ...". That
            // closing sentence is copied into all four wait literals, so changing it means editing
            // each one.
            this.lights_update_legacy_wait_al6 = "Während des Updates wird das LCD Display flackern oder ganz aus bleiben. Ihre Bluetooth Bridge sollte sich nah bei den Lampen befinden.\n\nDie Lampe wird wieder normal einschalten wenn das Update beendet ist.";
            this.lights_update_legacy_wait_ax = "Während des Updates wird ein Fortschrittsbalken angezeigt. Wenn er stehenbleibt, betätigen Sie hier den Zurückspul-Knopf oder starten Sie das Update noch einmal. Ihre Bluetooth Bridge sollte sich nah bei den Lampen befinden.\n\nDie Lampe wird wieder normal einschalten wenn das Update beendet ist.";
            this.lights_update_legacy_wait_onebutton = "Während des Updates wird die Indikator-LED flackern oder ganz aus bleiben. Ihre Bluetooth Bridge sollte sich nah bei den Lampen befinden.\n\nDie Lampe wird wieder normal einschalten wenn das Update beendet ist.";
            this.lights_update_legacy_wait_onebutton_ax = "Während des Updates wird die Lampe grün/orange flackern. Sollte das Flackern aufhören, drücken Sie bitte den Zurückspul-Knopf oder starten Sie das Update neu. Ihre Bluetooth Bridge sollte sich nah bei den Lampen befinden.\n\nDie Lampe wird wieder normal einschalten wenn das Update beendet ist.";
            // The update-state labels are mostly lower-case fragments that describe a single
            // light's state.
            this.lights_update_to_reset = "Update bereit";
            this.lights_update_to_update = "erwarten Update";
            this.lights_update_up_to_date = "aktuell";
            this.lights_update_uploading = "Übertrage Update";
            this.lights_updating_lights_failed = "Lampe(n) konnte(n) nicht erreicht werden.";
            this.menu_manuals = "BEDIENUNGSANLEITUNGEN";
            this.not_connected_dialog_desc = "Bitte verbinden Sie mit einer Bluetooth Bridge und versuchen Sie es erneut.";
            // The PIN 0000 is written into the text. sidebar_connect_radio_pin_zero names the same
            // value in its own copy.
            this.pref_alarm_pin_dialog_desc = "Um den Alarm einzuschalten, müssen Sie vorher Ihre Lampen auf eine andere Funk PIN als 0000 einstellen.\nDiese PIN wird dann benötigt, um den Alarm wieder auszuschalten. Ohne diese PIN können die Lampen später nicht einmal mehr ausgeschaltet werden.";
            this.pref_alarm_pin_dialog_title = "Funk PIN verändern";
            this.program_scene_edit = "Scene Bearbeiten";
            // The program_tile_* fields give the display names of tiles.
            // program_tile_fade_white_flash and program_tile_spiral_white_flash both read "Weißer
            // Flash", and program_tile_hold_to_flash and program_tile_latched use upper case for
            // the key word.
            this.program_tile_2_2_fast = "Hell/Dunkel Schnell";
            this.program_tile_2_2_time = "Hell/Dunkel";
            this.program_tile_4_4_fast = "4/4 Schnell";
            this.program_tile_4_4_time = "4/4 Takt";
            this.program_tile_blackbeat = "Blackbeat";
            this.program_tile_blackout = "Blackout";
            this.program_tile_blue_flash = "Blaues Blinken";
            this.program_tile_blue_pulse = "Pulsierendes Blau";
            this.program_tile_break = "Break langsam";
            this.program_tile_break_red_blue = "Pause Rot/Blau";
            this.program_tile_colored_flash = "Bunter Flash";
            this.program_tile_colored_strobe = "Stroboskop bunt";
            this.program_tile_colorful = "Bunt";
            this.program_tile_fade_white_flash = "Weißer Flash";
            this.program_tile_fast_strobe = "Stroboskop schnell";
            this.program_tile_fire = "Feuer";
            this.program_tile_garden = "Garten";
            this.program_tile_hold_to_flash = "Halten zum FLASHEN";
            this.program_tile_ice = "Eis";
            this.program_tile_just_red = "Statisches Rot";
            this.program_tile_latched = "VERRIEGELT";
            this.program_tile_pulse = "Pulse";
            this.program_tile_rainbow = "Regenbogen";
            this.program_tile_screaming_slow = "Langsam grell";
            this.program_tile_slow_movements = "Sanfte Bewegung";
            this.program_tile_slow_strobe = "Stroboskop langsam";
            this.program_tile_spiral_white_flash = "Weißer Flash";
            this.program_tile_strobe_flash = "Stroboskop";
            this.program_tile_strobeflash = "Stroboskop-Flash";
            this.program_tile_swipe_to_change_speed = "Geschwindigkeit durch Schieben";
            this.program_tile_swipe_to_latch = "Hochschieben zum Verriegeln";
            this.program_tile_tapsync = "Tap Sync";
            this.program_tile_techno = "Techno";
            this.program_tile_universal_party = "Party";
            this.program_tile_universal_slow = "Langsam";
            this.program_tile_wedding = "Hochzeit";
            this.programs_add_captured = "Aktuellen Effekt speichern";
            this.programs_add_captured_description = "Speichert den aktuellen Effekt und alle Einstellungen als neue Kachel.";
            this.programs_add_function = "FUNKTIONSKACHEL HINZUFÜGEN";
            // \" inserts a literal double quote, so the tile name shows in quotation marks. The
            // quoted name matches program_tile_just_red but is a separate copy, so it has to be
            // edited along with that field.
            this.programs_add_new_description = "Erstellt eine neue Programmkachel mit dem Effekt \"Statisches Rot\". Um das Programm zu ändern, wählen Sie es aus und öffnen Sie dann den Editor.";
            this.programs_add_program = "PROGRAMM HINZUFÜGEN";
            this.programs_blackout = "Blackout";
            this.programs_blackout_description = "Eine Blackout Kachel ermöglicht es, Blackout schnell ein- und auszuschalten.";
            this.programs_new_program = "Neues Programm";
            this.programs_select_position_desc = "Wählen Sie eine Position!";
            this.programs_static_red_program = "Statisches Rot Programm";
            this.programs_strobe_flash = "Stroboskop Flash";
            // The description is a single literal. The speed behaviour it describes is stated in
            // words only, with no value inserted.
            this.programs_strobe_flash_description = "Mit einer Stroboskop Flash-Kachel kann das laufende Programm mit einem Stroboskopeffekt überlagert werden. Die Geschwindigkeit läßt sich durch Wegstreichen von der Kachel erhöhen.";
            this.programs_tap_sync = "Tap Sync";
            this.programs_tap_sync_description = "Eine Tap Sync Kachel ermöglicht es, die Beats pro Minute aller Programme, die BPM unterstützen, anzupassen.";
            this.reset_lights_button = "Lampe(n) Zurücksetzen";
            this.reset_lights_crmx_unpair = "CRMX-Link aufheben";
            // The text ends with "\n". Anything displayed directly after it starts on a new line.
            this.reset_lights_desc = "Es wird empfohlen, Ihre Lampen nach jeder Veranstaltung zurückzusetzen. Eine eingestellte FUNK PIN bleibt erhalten.\n";
            this.reset_lights_headline = "Lampe(n) Zurücksetzen";
            // "\n\nTIPP:\n" starts a separate tip section: a blank line, the heading, then the tip
            // on the next line. The same layout is used in targets_create_flow_description and
            // targets_create_sync_description.
            this.reset_lights_instruction = "Alle Lampen sollten jetzt flackern. Drücken Sie die AN/AUS (oder Enter) Taste aller Leuchten, die Sie zurücksetzen wollen.\n\nTIPP:\nSie können statt dessen auch mit der ON Taste auf der Infrarotfernbedienung bestätigen.";
            this.reset_lights_reset_settings = "Einstellungen zurücksetzen";
            // "MHz" is a bare unit with no number slot. The rf_region_option_* fields are the
            // region names in German.
            this.rf_region_mhz = "MHz";
            this.rf_region_option_eu = "Europa";
            this.rf_region_option_is = "Israel";
            this.rf_region_option_ru = "Russland";
            this.rf_region_option_si = "Singapur";
            this.rf_region_option_us = "USA, Australien";
            this.rf_region_popup_title = "Funk Region";
            this.rf_region_russian_box_warning = "Diese Bluetooth Bridge kann man nur in Russland verwenden";
            this.rf_region_title = "Wählen Sie Ihre Region";
            // rf_region_warning1 and rf_region_warning2 are two separate sentences, each ending
            // with a period. The second one names the Cancel button in its own words.
            this.rf_region_warning1 = "Eine falsche Auswahl kann gegen nationale Gesetze verstoßen. Benutzung auf eigene Gefahr.";
            this.rf_region_warning2 = "Sollten Sie sich nicht sicher sein, wählen Sie bitte Abbrechen und kontaktieren Sie ihren Selmerel Händler.";
            this.scenes_add_scene = "SCENE HINZUFÜGEN";
            this.scenes_edit_scene = "Scene editieren";
            this.scenes_new_scene_name = "Neue Scene";
            // The create and edit descriptions for scenes both refer to the icons on the left and
            // the sun symbols as literal text, with no placeholders.
            this.scenes_page_create_description = "Wählen Sie jene Targets, welche zur Scene hinzugefügt werden sollen, durch Tippen auf die  Icons auf der linken Seite. Wollen Sie auch die Helligkeit eines Targets speichern, tippen Sie auf dessen Sonne.";
            this.scenes_page_create_not_possible = "Sie müssen zunächst ein Set erstellen, um eine Szene erstellen zu können.";
            this.scenes_page_create_title = "Erzeuge neue Scene";
            // "\n\n" separates the instructions from the note that changes are discarded when the
            // page is left without confirming.
            this.scenes_page_edit_description = "Ändern Sie die Auswahl der zur Scene gehörenden Targets durch Tippen auf die Icons zur Linken. Die zu speichernden Helligkeiten wählen Sie mittels der Sonnen auf der rechten Seite.\n\nDie gemachten Änderungen können Sie verwerfen, indem Sie die Seite verlassen, ohne das Häckchen oben rechts zu tippen.";
            this.scenes_page_edit_title = "Scene editieren";
            this.scenes_program_linked = "verknüpft";
            this.scenes_program_modified = "geändert";
            // The hour steps "5h/8h/12h" appear twice in this literal. HINWEIS: comes after a "\n"
            // and its text after another "\n".
            this.seamless_dialog_description = "Mit Hilfe der stufenlosen Laufzeit ist es möglich, Einstellungen über die 5h/8h/12h hinaus in Intervallen von einer Stunde vorzunehmen.\nHINWEIS:\nNur Lampen der X-Serie mit mindestend Firmware Version 5.2.0 unterstützen diese Funktion!\n\nAlle anderen Lampen werden automatisch auf die jeweils passende 5h/8h/12h Einstellung gestellt.";
            this.sidebar_about = "Über JaldaLin";
            this.sidebar_actions_for_all_lights = "AKTIONEN FÜR ALLE LAMPEN";
            this.sidebar_add_asterabox = "Tippen Sie hier, um eine SelmerelBox hinzuzufügen";
            this.sidebar_add_btb_light = "Tippen Sie hier, um eine Lampe als BTB hinzuzufügen.";
            this.sidebar_advanced_actions = "ERWEITERTE OPTIONEN";
            this.sidebar_allow_seamless_runtime = "Stufenlose Laufzeit freischalten";
            this.sidebar_antenna_test_description = "Sie senden jetzt die Testsequenz. Alle Lampen in Reichweite sollten ihre Farbe einmal pro Sekunde ändern. Ändern die Lampen bei einem Abstand von weniger als 5m die Farbe nicht, liegt ein Problem vor und Sie sollten ihren Selmerel Händler oder ihr Selmerel Kundenzentrum kontaktieren.";
            this.sidebar_antenna_test_title = "Empfangstest";
            this.sidebar_app_settings = "APP EINSTELLUNGEN";
            this.sidebar_backup_and_restore = "Sichern und Wiederherstellen";
            this.sidebar_btb_floating_menu_disconnect = "Trennen";
            this.sidebar_btb_floating_menu_manage = "Verwalten";
            this.sidebar_btb_floating_menu_unbond = "Bonding aufheben";
            this.sidebar_btb_floating_menu_delete = "Dieses BTB löschen";
            this.sidebar_btb_floating_menu_unbond_and_delete = "Bonding aufheben und dieses BTB löschen";
            this.sidebar_connecting = "Verbinde...";
            this.sidebar_connect_bluemode = "Sie müssen Ihre Lampe erneut in den Blaumodus versetzen, um verbinden zu können. Halten Sie dazu deren Einschalter gedrückt.";
            // string.Format allows the same index more than once, so every "{0}" receives the
            // first argument. With "Box1" and "" as arguments, each occurrence becomes "Box1" and
            // "{1}" becomes empty, so step 3 reads "... erneut. Löschen Sie zuvor Box1 ...". At
            // least two arguments are needed, or string.Format throws a FormatException.
            this.sidebar_connect_failed = "Das Verbinden mit {0} schlug fehl.\n\nDie folgenden Schritte werden Ihnen helfen, das Problem zu lösen. Beginnen Sie mit dem ersten und machen nur nach einem erfolglosen Verbindungsversuch weiter:\n1) Stellen Sie sicher, dass {0} eingeschaltet ist.\n2) Schalten Sie {0} Aus und wieder Ein.\n3) Unbonden und Bonden Sie {0} erneut. {1}Löschen Sie zuvor {0} aus den Bluetooth-Einstellungen Ihres Gerätes.\n4) Starten Sie Ihr Mobilgerät neu (dies wird einen \"stuck Bluetooth stack\" aufräumen).";
            // The literal ends with a space after "und". Whatever text follows it directly can
            // start with its first word and needs no separator of its own.
            this.sidebar_connect_failed_btb_addendum = "Bringen Sie sie in den Blaumodus und ";
            this.sidebar_connect_radio_pin_zero = "Wir empfehlen, nicht mit der Standard Funk PIN 0000 zu arbeiten. Sie sollten sie vor dem Pairing der Lampen ändern, um unerwünschte Wechselwirkungen mit anderen Systemen in Reichweite zu vermeiden.";
            this.sidebar_disable_auto_bpm = "AUTO BPM abschalten.";
            this.sidebar_dmx_configuration = "DMX Konfiguration";
            this.sidebar_dmx_configurator = "DMX Konfigurator";
            this.sidebar_enter_standby = "In Bereitschaft gehen";
            this.sidebar_enter_standby_title = "BEREITSCHAFTSMODUS";
            this.sidebar_factory_reset = "JaldaLin auf Werkseinstellung zurücksetzen.";
            this.sidebar_factory_reset_description = "Drücken Sie OK, um ihre JaldaLin auf Werkseinstellungen zurückzusetzen. Sind Sie sicher, dass Sie fortfahren wollen?";
            this.sidebar_keep_screen_on = "Bildschirm anlassen";
            this.sidebar_leave_standby = "Bereitschaft verlassen";
            this.sidebar_lights_background_update = "Hintergrundupdate Lampen";
            this.sidebar_lights_in_range_link = "Lampe(n) verbunden...";
            // The "\n" sets the alternative method apart on its own line below the pairing
            // instructions.
            this.sidebar_lights_pair_message = "Vor dem Pairen müssen sich Ihre Lampen im BLAU-MODUS befinden; halten Sie dazu die AN/AUS Taste an der Lampe gedrückt bis die Lampe blau blinkt. Danach drücken Sie hier auf OK.\nAlternativ können Sie die Pin auch direkt an der Lampe einstellen, sofern sie über ein Menü verfügt.";
            this.sidebar_lights_pair_title = "Mit Lampen pairen";
            this.sidebar_manage_btb = "Bluetoothgerät verwalten";
            this.sidebar_manage_btbs = "Bluetoothgeräte verwalten";
            this.sidebar_manual_for_dmx = "DMX Werte für Standardfarben V3";
            this.sidebar_master_reset_lights_message = "Mit dem Master Reset werden Lampen auf Werkseinstellungen zurückgesetzt, sogar wenn deren Funk Pin unbekannt ist.\nGeben Sie zuerst die Master Pin der Lampen ein, die Sie zurücksetzen wollen.";
            // "\n\n" splits this into three parts: the flashing notice, the confirmation blink,
            // and "HINWEIS:" with its text on the next line.
            this.sidebar_master_reset_lights_progress_message = "Alle Lampen mit einer übereinstimmenden Master Pin flackern jetzt. Drücken Sie nun die AN/AUS (oder ENTER) Tasten an den Lampen, die Sie zurücksetzen wollen.\n\nDie Lampen blinken zur Bestätigung kurz weiß.\n\nHINWEIS:\nAlternativ können Sie auch die ON Taste auf der Infrarotfernbedienung benutzen.";
            this.sidebar_master_reset_lights_title = "Lampen Master Reset";
            this.sidebar_minimum_runtime = "MINDESTLAUFZEIT";
            // The whole sentence is stored in upper case, including the instruction to tap.
            this.sidebar_no_btb_paired_button_text = "ES SIND KEINE BLUETOOTHGERÄTE GEBONDET. TIPPEN SIE HIER, UM WELCHE HINZUZUFÜGEN.";
            this.sidebar_pair_with_lights = "Mit Lampen pairen";
            this.sidebar_radio_pin = "Funk PIN";
            // The description names a four-digit PIN. The length is stated as text only, with no
            // number inserted.
            this.sidebar_radio_pin_description = "Um Störungen durch andere Funkkontroller zu vermeiden, können Sie einen vierstelligen PIN einstellen. Nur Geräte mit gleichem PIN kommunizieren miteinander. Stellen Sie einen Funk PIN ein und synchronisieren Sie danach mit ihren Lampen.";
            this.sidebar_reset_lights_unpair_crmx = "Zurücksetzen / DMX-Link aufheben";
            this.sidebar_runtime_desc = "Im Batteriebetrieb passt jede Leuchte ihre Leistung an, um die Mindestlaufzeit zu erreichen.";
            this.sidebar_scene_deletes_target_selection = "Scene löscht Targetauswahl";
            this.sidebar_searching_bridges = "Alle Bridges in Reichweite werden gesucht...";
            this.sidebar_send_to_all_lights = "An alle Lampen schicken";
            this.sidebar_show_quickstart = "Schnellstart anzeigen";
            // A single preposition with no time slot. Any time shown next to it is not placed
            // inside this string.
            this.sidebar_standby_at = "Um";
            this.sidebar_standby_desc = "Um Batterie zu sparen, können sie Ihre Lampen vor der Veranstaltung in den Bereitschaftsmodus schalten. Sie können einstellen, wann Ihre Bluetooth Bridge die Lampen wieder einschalten soll und sogar, ob diese nach der Veranstaltung erneut in den Bereitschaftsmodus gebracht werden sollen. Denken Sie daran, die Lampen beim Abbau dann vollständig auszuschalten.";
            this.sidebar_standby_description = "Um Akku zu sparen können Sie Ihre Lampen automatisch in den Bereitschaftsmodus schalten und ihn auch wieder automatisch verlassen. Ihre Bluetooth Bridge erledigt dies, Sie können also bedenkenlos das Mobilgerät entfernen.";
            // "Nie" is also stored in theft_alarm_permanent_never, as a separate field.
            this.sidebar_standby_disabled = "Nie";
            this.sidebar_standby_now = "Jetzt";
            this.sidebar_standby_title_off = "Später in Bereitschaft gehen";
            this.sidebar_standby_title_on = "Später Bereitschaft verlassen";
            this.sidebar_stop_alarm = "Alarm stoppen";
            this.sidebar_talkback_message_disable = "Während der Umschaltung sind Ihre Lampen bis zu eine Minute lang nicht ansprechbar.";
            this.sidebar_talkback_message_enable = "Ihre Lampen benötigen mindestens Firmware V5.5 um talkback+ zu nutzen. Bitte führen Sie, wenn nötig, vorher ein Update durch.\n\nWährend der Umschaltung sind Ihre Lampen bis zu eine Minute lang nicht ansprechbar.";
            this.sidebar_talkback_plus = "talkback+";
            this.sidebar_talkback_title_disable = "talkback+ ausschalten";
            this.sidebar_talkback_title_enable = "talkback+ einschalten";
            this.sidebar_tap_to_connect = "Tippen zum Verbinden";
            this.sidebar_tap_to_pair = "Tippen zum Binden";
            this.sidebar_theft_alarm_off = "Diebstahl Alarm AUS";
            this.sidebar_theft_alarm_on = "Diebstahl Alarm AN";
            this.sidebar_update_lights = "Lampen Update";
            this.target_all_lights = "Alle Lampen";
            // The "\n" breaks this short label into "Lampen in" and "Position" on two lines.
            this.target_light_count_in_position = "Lampen in\nPosition";
            this.target_too_old_description = "Diese Bluetooth Bridges sind veraltet. Wollen Sie wirklich eine solche ansprechen?";
            this.targets_add_new_target = "Neues Ziel hinzufügen";
            this.targets_add_set_show_legacy_features = "Legacy-Funktionen anzeigen";
            this.targets_advanced = "ERWEITERTE OPTIONEN";
            this.targets_all_lights_desc = "Sendet immer an alle Lampen in Reichweite.";
            this.targets_create_flow_description = "Alle Lampen in Reichweite flackern. Drücken Sie die AN/US bzw. ENTER an den Lampen, die Sie dem Lauf-Set hinzufügen möchten. Es besteht die Möglichkeit, mehr als eine Lampe pro Position auszuwählen. Bestätigen Sie einfach an allen Lampen, die Sie dieser Position hinzufügen möchten, bevor Sie Weiter drücken.\n\nTIPP:\nSie können auch mit der ON Taste auf der Infrarotfernbedienung bestätigen.";
            // The position limit and the "-1" and "+1" button names are written into the sentence.
            // Changing the limit elsewhere would not update this text.
            this.targets_create_flow_description_size = "Ein Lauf Set hat bis zu 32 Positionen. Wählen Sie zuerst die Anzahl der Positionen mit der -1 und +1 Taste, drücken Sie dann BESTÄTIGEN um fortzufahren. Sobald Sie die Anzahl der Positionen bestätigt haben kann diese nicht mehr geändert werden.";
            this.targets_create_sync_description = "Alle Lampen in Reichweite flackern. Drücken Sie die AN/AUS bzw. ENTER an den Lampen, die Sie dem Sync Set hinzufügen möchten.\n\nTIPP:\nSie können statt dessen auch mit der ON Taste auf der Infrarotfernbedienung bestätigen.";
            this.targets_deleted = "gelöscht";
            // targets_desc_talkback_off and targets_desc_talkback_on share most of their wording.
            // They differ in the sentence on how many sets a light can belong to, one versus up to
            // 4, so edits to the shared part must be made in both.
            this.targets_desc_talkback_off = "Hier können Sie Sets erzeugen. In einem Set können Sie eine oder mehrere Lampen zusammenfassen und dann gezielt ansteuern. Es gibt zwei Arten von Sets, Sync-Set und Flow-Set (siehe unten). Jede Lampe kann nur in einem Set gleichzeitig sein. Sie können aber mehrere Sets gleichzeitig ansteuern. Im Helligkeits-Tab erscheinen dann Set-Master Fader für das bequeme Einstellen der Helligkeiten der Sets.";
            this.targets_desc_talkback_on = "Hier können Sie Sets erzeugen. In einem Set können Sie eine oder mehrere Lampen zusammenfassen und dann gezielt ansteuern. Es gibt zwei Arten von Sets, Sync-Set und Flow-Set (siehe unten). Jede Lampe kann in bis zu 4 Sets gleichzeitig sein. Sie können mehrere Sets gleichzeitig ansteuern. Im Helligkeits-Tab erscheinen dann Set-Master Fader für das bequeme Einstellen der Helligkeiten der Sets.";
            this.targets_edit_add_lights_from_list = "Fügen Sie Lampen hinzu indem Sie deren AN/AUS bzw. ENTER Taste drücken.";
            // These three targets_edit_flow_* messages each end with "\n". Joined one after the
            // other, each would begin on its own line. For example, the first two together give
            // two lines with a newline at the end.
            this.targets_edit_flow_light_get_overwritten = "Lampe(n) sind bereits 4 Sets zugewiesen, eine andere Zuweisung wird überschrieben!\n";
            this.targets_edit_flow_max_4_sets = "Jede Lampe kann höchstens 4 Sets gleichzeitig zugewiesen sein.\n";
            this.targets_edit_flow_primary_set_already_assigned = "Lampe(n) ist bereits ein Set zugewiesen. Nur über das zuletzt zugewiesene Set kann die Helligkeit einer Lampe gesteuert werden.\n";
            this.targets_edit_flow_set_add_lights = "Bitte wählen Sie die Lampen aus, die Sie hinzufügen wollen und drücken Sie dann auf OK.";
            this.targets_edit_flow_set_add_lights_headline = "Lampen hinzufügen";
            this.targets_edit_flow_set_add_positions_headline = "Positionen hinzufügen";
            this.targets_edit_flow_set_auto_finished_headline = "Set Erstellt";
            this.targets_edit_flow_set_auto_finished_msg = "Ein Lauf-Set wurde erfolgreich erstellt!\n\nWollen Sie auf dem neuen Set eine Test-Sequenz abspielen?";
            this.targets_edit_flow_set_note = "HINWEIS:\nEin Lauf-Set kann bis zu 128 Positionen haben.\nSie können jeder Position eine oder mehrere Lampen hinzufügen.";
            this.targets_edit_flow_set_option1 = "Legen Sie zuerst die Anzahl der Positionen fest und fügen Sie dann Lampen hinzu.";
            this.targets_edit_flow_set_option2 = "Suchen Sie Lampen aus der Liste aus und die JaldaLin wird automatisch die Anzahl der Positionen festlegen.";
            this.targets_edit_option_remove_light = "Lampe entfernen";
            this.targets_edit_sync_set_headline = "Lampen in diesem Sync-Set";
            // Set types come as name, description and short name: targets_name_flow_set,
            // targets_desc_flow_set and targets_name_flow_set_short. The sync set uses the same
            // triple, while the solo set and tapping have a name and a description only.
            this.targets_name_flow_set = "Lauf-Set";
            this.targets_desc_flow_set = "Um Effekte über mehrere Leuchten laufen zu lassen. Die Lampen bilden zusammen eine virtuelle große Lampe mit vielen Pixeln.";
            this.targets_name_flow_set_short = "Lauf";
            this.targets_lights = "LEUCHTEN";
            this.targets_of = "von";
            this.targets_positions = "Anzahl Positionen:";
            this.targets_program_edit_with_several_sets_selected_desc = "Es sind mehrere Sets selektiert. Das aktuelle Programm wird allen zugewiesen.";
            this.targets_restore = "Wiederherstellen";
            this.targets_restore_lights_not_found_desc = "Die Lampe wurde nicht gefunden. Die Wiederherstellung ist nicht möglich. Ein neues Target erstellen?";
            this.targets_select_position_desc = "Wählen Sie eine Position!";
            this.targets_sets = "SETS";
            this.targets_name_solo_set = "Einzelne Lampen";
            this.targets_desc_solo_set = "Erzeugt ein Sync Set für jede einzelne Lampe damit sie individuell gesteuert werden kann.";
            this.targets_name_sync_set = "Sync-Set";
            this.targets_desc_sync_set = "Um die Effekte mehrerer Leuchten zu synchronisieren. Die Lampen zeigen alle immer genau das gleiche an.";
            this.targets_name_sync_set_short = "Sync";
            this.targets_name_tapping = "Einzelauswahl";
            this.targets_desc_tapping = "Lampen übernehmen Einstellungen nur, wenn diese direkt an der Lampe bestätigt werden durch Drücken von AN/AUS bzw ENTER.";
            this.theft_alarm_blink = "Einschalten mit kurzem Blinken bestätigen";
            this.theft_alarm_permanent = "Daueralarm";
            this.theft_alarm_permanent_after2mins = "Nach 2 min";
            this.theft_alarm_permanent_never = "Nie";
            this.theft_alarm_sensitivity = "Empfindlichkeit";
            // This field has no group prefix, unlike the theft_alarm_* fields around it, even
            // though the text belongs with them.
            this.siren = "Sirene";
            this.theft_alarm_siren_delayed = "VERZÖGERT";
            this.theft_alarm_title = "Diebstahl Alarm";
            this.todo_update_firmware_upload = "Bitte schließen Sie die App jetzt nicht!";
            this.todo_update_firmware_broadcast = "Sie können die App jetzt schließen und den Status des Updates später überprüfen.";
            // "\n\n" splits the reason from the steps. \" puts quotation marks around the settings
            // section name.
            this.location_services_permission = "Die Anwendung benötigt die Erlaubnis, Standortdienste zu nutzen, um verfügbare Selmerel-Geräte im Netzwerk zu erkennen und sich mit ihnen zu verbinden.\n\nBitte aktivieren Sie die Standortdienste im Abschnitt \"Datenschutz und Sicherheit\" der iOS-Geräteeigenschaften und geben Sie der App die Erlaubnis, diese zu nutzen.";
            // A single word with no trailing space. Any text joined to it has to supply its own
            // separator.
            this.all_target_prefix = "Alle";
            // This is the last assignment. Once it runs, the constructor returns and the object
            // holds the German text in every field set above.
            this.legacy_features_use_alert = "Bitte beachten Sie, dass die App ausschließlich eine Helligkeitssteuerung für Alle Lampen (und nicht für einzelne Sets) bietet, wenn Sie eine der Legacy Funktionen verwenden.";
        }
    }
}
