/*
 * Supplies the Spanish user-interface texts by subclassing EnglishLanguage and overwriting its
 * text members with Spanish strings. The constructor passes an id to the base constructor, which
 * runs first. The body then assigns each member once, in groups by name prefix, and never reads
 * any of them back. Callers holding an EnglishLanguage reference see the Spanish values, because
 * the body assigns the inherited members and declares none of its own. The only new member is the
 * ID constant. Any text member not assigned in the body keeps whatever the base constructor left
 * in it.
 */
namespace JaldaLin
{
    /// <summary>
    /// Inherits every text member from EnglishLanguage and changes only their values. Because these
    /// are the same inherited members, code that knows only the base type still reads the Spanish
    /// text. A member that the base class adds later and this constructor never assigns shows its
    /// base value in a Spanish session.
    /// </summary>
    public class SpainLanguage : EnglishLanguage
    {
        /// <summary>
        /// The new modifier hides EnglishLanguage.ID rather than overriding it. Code that reads ID
        /// through the EnglishLanguage type still gets the base value. Because this is a const,
        /// callers compile the literal "es" into their own code, so changing it means rebuilding
        /// them.
        /// </summary>
        public new const string ID = "es";

        /// <summary>
        /// The id parameter defaults to the literal "es" and is only forwarded to the base
        /// constructor; the body never reads it. new SpainLanguage("xx") therefore still fills in
        /// Spanish texts but reports "xx" to the base. The default is a separate literal from the
        /// ID constant. The two agree only because both are written as "es", so changing one leaves
        /// the other unchanged.
        /// </summary>
        public SpainLanguage(string id = "es") : base(id)
        {
            // Each line is an independent assignment and none reads another member, so their order
            // does not matter. For example, general_from appears inside the bridge update lines
            // and still behaves like any other line. Place names such as Múnich and Alemania use
            // their Spanish forms. The accented letters are ordinary characters in the C# string,
            // so the source file must be saved in an encoding that keeps them.
            about_asia = "Asia";
            about_europe = "Europa";
            about_general_manager = "Gerente General";
            about_germany = "Alemania";
            about_munich = "Múnich";
            about_north_america = "América del Norte";
            about_show_release_notes = "Notas de lanzamiento";
            about_technical_support = "Soporte Técnico";

            // This value repeats, word for word, the last sentence of seamless_dialog_description
            // further down. Each member holds its own literal, so editing one of them leaves the
            // other text unchanged.
            antiflicker_description = "Todas las demás lámparas se configuran automáticamente en el ajuste adecuado de 5 h / 8 h / 12 h";
            antiflicker_highspeed_pwm = "Alta velocidad  de PWM(solo funciona en AX5)";
            antiflicker_title = "Anti-parpadeo";

            // backups_restore_backup and backups_restore_headline are assigned the same text. They
            // are still two separate members, so a screen that reads one is unaffected by a change
            // to the other.
            backups_createbackup = "Crear una nueva copia";
            backups_created_at = "Copia de seguridad creada en";
            backups_delete_desc = "Está seguro que desea borrar esta copia";
            backups_new_backup = "Nueva Copia";
            backups_restore_add = "Agregar";
            backups_restore_backup = "Restaurar copia de seguridad";
            backups_restore_brightness = "Luminosidad y tiempo de uso";
            backups_restore_colors = "Colores favoritos";
            backups_restore_complete = "Restaurar todo";
            backups_restore_headline = "Restaurar copia de seguridad";
            // The option label is lowercase "reemplazar". layers_restore_backup_failed spells the
            // mode as "REEMPLAZAR" inside its own literal. Renaming this option therefore does not
            // update that message, and both must be edited together to keep the wording aligned.
            backups_restore_overwrite = "reemplazar";
            backups_restore_programs = "Programas";
            backups_restore_settings = "Ajustes";
            backups_restore_targets = "Objetivos";
            backups_restore_warning = "PRECAUCIÓN Esta acción puede sobre-escribir la configuración actual";

            // general_of, general_from and general_to are single words with no leading or trailing
            // space. Any spacing around them has to come from wherever they are joined to other
            // text. targets_of is assigned the same "de" as a separate member.
            general_of = "de";

            // Although the name starts with obsolete_, this member is assigned exactly like every
            // other one; nothing in this constructor treats it differently.
            obsolete_box_update_artfw2old = "No se puede actualizar la nueva versión de tu Bluetooth Bridge";

            // The "\n" escape starts the second sentence on a new line wherever the text is shown
            // with line breaks honoured. Removing it merges the two sentences into one paragraph.
            bridge_update_break_message = "Por favor confirma que realmente deseas interrumpir la actualización de tu Bluetooth Bridge.\nLa actualización se realizará nuevamente en la siguiente conexión";
            bridge_update_desc = "Por favor espere mientras tu Bluetooth Bridge es actualizada con la última versión";
            // The box_update_ error texts are short labels. The CRC message keeps the abbreviation
            // untranslated and ends with a period, as written.
            box_update_fileerror = "Error de lectura de archivo";
            general_from = "desde";
            bridge_update_header = "Actualizando Bluetooth Bridge";
            // The instruction names the button "OK", matching the text of general_ok. The word is
            // typed into this literal and not taken from general_ok, so relabelling that button
            // does not change this sentence.
            bridge_update_powercycle = "Apague y encienda su Bluetooth Bridge en este momento y presione OK.";
            bridge_update_rebooting = "Tu Bluetooth Bridge está reiniciando…";
            // The distance stated here exists only in this text; nothing in this class measures or
            // enforces it.
            bridge_update_try_again = "Por favor intenta nuevamente asegurandote que la Bluetooth Bridge esté al menos 50cm separada de tu dispositivo.";
            box_update_error_crc = "CRC error.";
            box_update_error_timeout = "Error de tiempo de espera.";
            box_update_error_write = "Error de escritura.";
            general_to = "para";
            box_update_transmitted = "Transmitido";
            box_update_userbreak = "Actualización cancelada por el usuario";

            // brightness_master_desc and brightness_master_desc_submaster differ only in what the
            // master level applies to: the selected lamps or all groups.
            brightness_header = "Control de luminosidad";
            brightness_master = "Maestro";
            brightness_master_desc = "La intensidad maestra está aplicada a todas las lámparas seleccionadas.";
            brightness_master_desc_submaster = "La intensidad maestra está aplicada a todos los grupos.";
            brightness_standby_later = "Después";

            // This text refers to the app by the brand name Selmerel, while other texts use
            // JaldaLin. Each string is shown as written.
            close_app_confirmation_desc = "¿Está seguro que desea salirse de la applicación de Selmerel?";

            // Several color_ values are proper names or standard names kept as is (a brand name,
            // CIE 1931, S-RGB). Only the descriptive words around them are translated.
            color_selmerel_rgb = "Selmerel RGB";
            color_background = "Fondo";
            color_black = "Negro";
            color_choose_gel_type = "Elija el tipo de Gel";
            // color_cie and color_cie_popup_message name the CIE 1931 colour space. This class
            // only supplies the label and the prompt asking for a coordinate; no parsing of the
            // entered value happens here.
            color_cie = "CIE 1931";
            color_cie_popup_message = "A continuación introduzca una coordenada de color CIE 1931:";
            // "{0}" is a .NET composite-format placeholder. If the string is passed to
            // string.Format with the value 7, the result is "C7". Removing the braces would make
            // every indexed colour show the same label.
            color_indexed = "C{0}";
            color_lightness = "Claridad";
            color_srgb = "S-RGB";
            color_srgb_popup_message = "Ingresar uno de los colores sRGB de abajo:";
            color_toaddacolor = "agregar un color";

            // The value begins with a space, and that space is part of the stored string.
            connection_bluetooth_disabled = " Bluetooth desconectado. Conectar?";

            // The dmx_channel_ values name the function of each DMX channel.
            // dmx_channel_index_color keeps a proper name and is not translated.
            dmx_channel_amber = "Ámbar";
            dmx_channel_blue = "Azul";
            dmx_channel_brightness = "Luminosidad";
            dmx_channel_cct = "Temperatura del Color";
            dmx_channel_dimmer = "Regulador de intensidad";
            dmx_channel_dimmer_curve = "Curva del regulador de intensidad";
            dmx_channel_direction = "Dirección";
            dmx_channel_fade = "Desvanecer";
            dmx_channel_green = "Verde";
            dmx_channel_index_color = "Lee Color";
            dmx_channel_offset = "Desplazamiento";
            dmx_channel_program = "Programa";
            dmx_channel_red = "Rojo";
            dmx_channel_restart_program = "Reiniciar programa";
            dmx_channel_size = "Tamaño";
            dmx_channel_speed = "Velocidad";
            dmx_channel_strobe = "Estrobo";
            dmx_channel_white = "Blanco";

            // The page title and the search button label are separate members; the button text
            // uses the abbreviation "núm." for number.
            dmx_profile_search_page_title = "Buscar perfil DMX";
            dmx_search_button = "Perfiles por núm.";

            dmx_settings_ac_failure_title = "Fallo de AC";

            // The dimmer curve labels keep the capitalisation shown, with "RÁPIDO" in capitals and
            // the others not. This constructor does no case conversion, so each label is displayed
            // exactly as written.
            dmx_settings_dimmer_curve_fast = "RÁPIDO";
            dmx_settings_dimmer_curve_halogen = "Halogeno";
            dmx_settings_dimmer_curve_standard = "Estándar";
            dmx_settings_dimmer_curve_theater = "Teatro";
            dmx_settings_dimmer_curve_tv = "TV";

            // The sending message is split into two members, one per sentence.
            // dmx_settings_send_instuction below repeats the content of the second sentence as its
            // own literal, with a "\n" placed inside it.
            dmx_settings_sending_1 = "Todas las luces en el rango deberían comenzar a parpadear ahora.";
            dmx_settings_sending_2 = "Presione el botón ON / OFF (o ENTER) en las luces a las que desea aplicar estos ajustes.";

            // The input-source labels mix translated words with technical names kept as written,
            // such as "ART3 DMX" and "WiredDMX".
            dmx_settings_input_source_app_control = "Control de la App";
            dmx_settings_input_source_art3_dmx = "ART3 DMX";
            dmx_settings_input_source_auto = "Automático";
            dmx_settings_input_source_crmx = "CRMX inalambrico DMX";
            // dmx_settings_input_source_standalone and dmx_settings_on_failure_standalone both
            // hold "autónomo". They are still two independent members.
            dmx_settings_input_source_standalone = "autónomo";
            dmx_settings_input_source_title = "Ingrese selección";
            dmx_settings_input_source_wired_dmx = "WiredDMX";

            dmx_settings_on_ac_failure_option_ignore = "Ignorar";

            // These are the labels for what a lamp does when its DMX signal fails. Only the text
            // is set here; the behaviour behind each option lives elsewhere.
            dmx_settings_on_failure_blackout = "Oscurecimiento";
            dmx_settings_on_failure_emergency_light = "Luz de emergencia";
            dmx_settings_on_failure_hold = "Detenido";
            dmx_settings_on_failure_power_off = "Apagado";
            dmx_settings_on_failure_standalone = "autónomo";

            dmx_settings_on_failure_title = "Falla de DMX";

            // dmx_settings_pixel_order_title holds "Tabla", the same text as lights_dmx_table, as
            // a separate literal.
            dmx_settings_pixel_order_title = "Tabla";
            dmx_settings_pixel_type = "Tipo de lámpara";
            dmx_settings_pixels_title = "Pixeles";
            // The "\n" breaks the instruction after "el", so "botón ON / OFF" starts the second
            // line.
            dmx_settings_send_instuction = "Después de enviar; deberá presionar el \nbotón ON / OFF (o ENTER) en las luces a las que desea aplicar estas configuraciones.";
            dmx_settings_send_wait_message = "Transmitiendo; por favor espera…";
            dmx_settings_start_from_title = "Dirección de DMX";
            dmx_settings_strobes_title = "Estrobo";
            // The strobe option labels are Multiple, Ninguno, ENCENDIDO and Individual.
            dmx_settings_strobes_title_multiple = "Multiple";
            dmx_settings_strobes_title_none = "Ninguno";
            // "ENCENDIDO" equals general_on. Changing one does not change the other.
            dmx_settings_strobes_title_on = "ENCENDIDO";
            dmx_settings_strobes_title_single = "Individual";

            // The two warning members cover different cases: one says the setting cannot be
            // applied at all in the wired mode, the other lists the start addresses where it can
            // be applied.
            dmx_warning_titan_wired_dmx_3 = "Para el Titan en modo WiredDMX no se puede aplicar.";
            // The listed start addresses are 128 apart: 1 + 128 = 129, 129 + 128 = 257 and 257 +
            // 128 = 385. They appear only in this text and are not computed from anything here.
            dmx_warning_titan_wired_dmx_address_2 = "Para el Titan en modo WiredDMX solo se puede aplicar en las direcciones de inicio 1, 129, 257 y 385.";

            edit_flow_proceed = "¿Quiére proceder?";

            editor_brightness = "Luminosidad";
            // The editor_chaser_ labels name the controls of the colour chaser editor: automatic
            // BPM, emphasis, movement, softness and the title.
            editor_chaser_bpm = "BPM automático";
            editor_chaser_emphasis = "énfasis";
            editor_chaser_movement = "Movimiento";
            editor_chaser_softness = "Blandura";
            editor_chaser_title = "Cazador de Color";
            // "Crossfade" is kept in English here, and layers_crossfade_speed holds the same word
            // as its own literal.
            editor_crossfade = "Crossfade";
            editor_fadein = "Fundirse";
            // editor_flash is the label for the button setting, and editor_flash_flash and
            // editor_flash_latch are its two modes. The texts at editor_flash_text_flash and
            // editor_flash_text_latch explain each mode.
            editor_flash = "Botón";
            editor_flash_flash = "Flash";
            editor_flash_latch = "Asegurar";
            editor_flash_release = "Retraso de Actualización";
            // These two texts describe the mode behaviour: flash stays active while the tile is
            // pressed and ends after the chosen delay, while latch stays active after release.
            // They only describe that behaviour; nothing here implements it.
            editor_flash_text_flash = "El efecto está activo mientras la pestaña es presionada y acaba después del retraso seleccionado.";
            editor_flash_text_latch = "El efecto está activo incluso cuando la pestaña no se encuentra presionada.";
            editor_hsi_dimming = "Atenuar";
            editor_hsi_green = "Verde";
            editor_hsi_hue = "Tonalidad";
            editor_hsi_saturation = "Saturación";
            editor_speed = "Velocidad";
            editor_strobe = "Estrobo";
            // editor_strobe_random is the label for random strobe, and the three entries after it
            // are its fast, normal and slow speeds.
            editor_strobe_random = "Estrobo al Azar";
            editor_strobe_random_fast = "Aleatorio rápido";
            editor_strobe_random_medium = "Aleatorio normal";
            editor_strobe_random_slow = "Aleatorio lento";

            // Some effect_ members repeat each other's text. effect_group_random_moving and
            // effect_moving_random both read "Chaser en movimiento", and
            // effect_group_random_moving_with_bg and effect_ramdom_with_background both read
            // "Chaser con fondo". Each copy must be edited on its own.
            effect_double = "Corrida doble";
            effect_doubleflag = "Movimiento de dos banderas";
            effect_fade1color = "Desvanecido de un color";
            effect_fade2colors = "Desvanecido de dos colores";
            effect_fade3colors = "Desvanecido de tres colores";
            effect_fade4colors = "Desvanecido de cuatro colores";
            effect_flag = "Corrida de bandera";
            effect_fourcolor_random = "Chaser de cuatro posiciones";
            // effect_group_fade holds "Desvanecer", the same text as dmx_channel_fade and
            // layers_fade, each as an independent literal.
            effect_group_fade = "Desvanecer";
            effect_group_fire = "Fuego";
            effect_group_rainbow = "Arcoiris";
            effect_group_random_moving = "Chaser en movimiento";
            effect_group_random_moving_with_bg = "Chaser con fondo";
            effect_group_random_simple = "Chaser estátitco";
            effect_group_runner = "trabajando";
            effect_group_spiral = "Espiral";
            effect_group_static = "Fija";
            effect_moving_random = "Chaser en movimiento";
            effect_moving_strobe_with_background = "Estrobe en movimiento con fondo";
            effect_onecolor_random = "Chaser de un posición";
            effect_ramdom_with_background = "Chaser con fondo";
            effect_random_moving_strobe = "Estrobe en movimiento";
            effect_simple = "Corrida simple";
            effect_spiral2color = "Espiral de dos colores";
            effect_spiral4color = "Espiral de cuatro colores";
            effect_static1color = "Un color estático";
            effect_static2colors = "dos colores estáticos";
            effect_static3colors = "Tres colores estáticos";
            effect_static4colors = "Cuatro colores estáticos";
            effect_twocolor_random = "Chaser de dos posiciones";
            effect_twocolors = "Movimiento de dos colores";

            // general_jaldalin keeps the product name untranslated.
            general_jaldalin = "JaldaLin";
            general_cancel = "Cancelar";
            general_confirmation = "Está seguro que desea proceeder";
            general_done = "Terminado";
            general_failed = "Falló!";
            // The value of general_fps is a sentence about which lamps and firmware support a
            // feature. The same sentence appears again inside seamless_dialog_description as a
            // separate copy.
            general_fps = "¡Solo las lámparas de la serie X con al menos la versión de firmware 5.2.0 admiten esta función!";
            general_hz = "Hz";
            general_light_s = "Luces";
            general_name = "Nombre";
            general_next = "Siguiente";
            general_no = "No";
            // general_off and lights_powered_off both hold "APAGADO"; general_on further down
            // holds "ENCENDIDO". Both are capitalised as written.
            general_off = "APAGADO";
            general_ok = "OK";
            general_on = "ENCENDIDO";
            general_please_wait = "Por favor espere…";
            general_prev = "Anterior";
            general_retry = "Intentar nuevamente";
            general_save = "Guardar";
            general_send = "Enviar";
            // general_speed_stop and general_stop are both "Parar" as two separate literals, so a
            // screen can change one without affecting the other.
            general_speed_stop = "Parar";
            general_stop = "Parar";
            general_success = "Exitoso";
            // The short time units "min" and "seg" pair with the long forms "Minutos" and
            // "Segundos" below them. lights_runtime_hour uses "Hra." as its own abbreviation.
            general_time_minute_short = "min";
            general_time_minutes = "Minutos";
            general_time_second_short = "seg";
            general_time_seconds = "Segundos";
            general_timeout = "Tiempo terminado";
            general_yes = "Si";

            // In the grid_ texts a tile is called "pestaña", the same word the hint_ and programs_
            // texts use for a tile.
            grid_arrange_tiles = "Organizar pestañas";
            grid_edit = "Editar";
            grid_edit_tile = "Editar pestaña";
            grid_insert_page_left = "Añadir página a la izquierda";
            grid_insert_page_right = "Añadir página a la derecha";
            grid_position_auto_place = "Autoajustar";
            // The "\n\n" puts an empty line between the warning and the question, so the question
            // appears as its own paragraph.
            grid_remove_not_empty_page_confirmation = "Esta página no está vacia. Si la elimina, todos los programas que contiene se perderán.\n\nEstá seguro que desea continuar?";
            grid_remove_page = "Quitar página";
            grid_remove_selected_tiles = "Quitar pestañas seleccionadas";
            grid_remove_tile = "Remover Título";
            grid_rename_tile = "Renombrar Título";

            // The hint_ texts are instructions for the first-use hints. Each one addresses the
            // user directly and stands alone.
            hint_backup = "Toque aquí para crear una nueva copia de seguridad.";
            hint_close_colorpicker = "Toque aquí para cerrar el selector de color nuevamente.";
            hint_connect_btb = "Toque aquí para conectarte a tu Bluetooth Bridge";
            hint_connect_open_launcher = "Toque aquí para controlar sus lámparas.";
            hint_doubletap_slider = "Presione dos veces el fader para introducir un valor";
            hint_editor = "Toque aquí para abrir el selector de color.";
            // The "\n" starts the part about delays with older firmware on a second line.
            hint_multi_target = "Si se seleccionan más de un objetivo; \npueden generarse retrasos al utilizar luces con firmware más antiguos.";
            hint_programs = "Toque cualquier pestaña para enviar el programa a las lámparas.";
            // This long hint has no line breaks, so the whole paragraph is a single line of text.
            hint_tapsync = "Los programas con un símbolo de bailarina están diseñados para la iluminación de pistas de baile. El Bluetooth Bridge ajusta la velocidad automáticamente en función a la música.Para ajustar manualmente la velocidad, use el botón de sincronización de toque y toque el ritmo.";
            // The "\n" splits the hint into a statement about the current target and an
            // instruction.
            hint_targets = "Actualmente estás mandando efectos a todas las lámparas.\nPresiona aquí para seleccionar un grupo de lámparas.";
            hint_useditor = "Toque aquí para personalizar el color y el efecto.";

            // The layers_ headings layers_add_layer, layers_delete_this_layer,
            // layers_effect_parameters and layers_layer_geometry are written in capitals as
            // literals. layers_delete_layer, with the same meaning, is not capitalised.
            layers_add_layer = "AGREGAR CAPA";
            layers_burn_duration = "Duración de quema";
            layers_color_change_speed = "Velocidad de cambio de color";
            layers_crossfade_speed = "Crossfade";
            layers_delete_layer = "Borrar capa";
            layers_delete_this_layer = "BORRAR ESTA CAPA";
            layers_edge = "Borde";
            layers_edge_fade = "Desvanecer Borde";
            layers_effect_parameters = "PARAMETROS DE EFECTO";
            layers_fade = "Desvanecer";
            layers_flicker = "Parpadear";
            layers_fx_chaser = "Luz secuencial";
            layers_fx_fire = "Fuego";
            layers_fx_fireworks = "Fuegos Artificiales";
            layers_fx_fluorescent = "Fluorescente";
            layers_fx_gradient = "Gradiente";
            layers_fx_paparazzi = "Paparazzi";
            layers_fx_police = "Policial";
            layers_fx_random_color = "Color Aleatorio";
            layers_fx_tv = "Gradual";
            layers_fx_welding = "Soldadura";
            layers_fx_zebra = "Zebra";
            layers_last_active_layer_delete_alert = "No se puede borrar la última capa activa del programa";
            layers_layer_geometry = "GEOMETRÍA DE CAPA";
            layers_layered_effects = "Efectos en capas";
            layers_length = "Largo";
            layers_loop = "Circular";
            layers_never = "Nunca";
            layers_one_pixel = "Un píxel";
            layers_pattern = "Patrón";
            layers_phase = "Fase";
            layers_photographer_count = "Cantidad de fotógrafos";
            layers_post_delay = "Retraso posterior";
            layers_repeat = "Repetir";
            // The message names the restore modes "ADD" and "REEMPLAZAR" inside the literal.
            // Neither word is read from backups_restore_add or backups_restore_overwrite.
            layers_restore_backup_failed = "No se puede restaurar programas con la opción ADD ya que la capacidad máxima de capas será excedida. Remueve capas o cambia el modo de restauración a REEMPLAZAR.";
            layers_segment_count = "Cantidad de segmentos";
            layers_start = "Empezar";
            layers_startup = "Inicializar";
            layers_sync = "Sincronizar";
            layers_sync_segments = "Sincronizar segmentos";
            layers_use_pallet = "Usar paleta de colores";
            layers_user_colors = "Colores de usuario";

            // lights_ac_fail and lights_ac_failed hold the same text, which also matches
            // dmx_settings_ac_failure_title.
            lights_ac_fail = "Fallo de AC";
            lights_ac_failed = "Fallo de AC";
            lights_autoaddress = "Dirección automática";
            lights_battery_cycles = "Ciclos de la batería";
            // lights_change_master_pin_headline and lights_master_pin_change are both "Cambiar PIN
            // maestro" as two separate members.
            lights_change_master_pin_headline = "Cambiar PIN maestro";
            lights_change_master_pin_text = "El PIN maestro le permite restablecer rápidamente varias configuraciones de la lámpara, incluso si la alarma está activada. Eso aún funciona si se desconoce el RADIO PIN de la lámpara.";
            lights_change_name_header = "Cambiar el nombre de la lámpara";
            lights_change_name_text = "El nombre de la lámpara se almacena dentro de la misma, por lo tanto, sigue utilizando el mismo nombre incluso cuando se usa otro dispositivo que ejecute el JaldaLin.";
            lights_connected_lights = "Luces conectadas";
            lights_crmx_not_paired = "CRMX sin emparejar";
            lights_crmx_unpair_headline = "Desligar Lámparas";
            // The "\n\n" leaves an empty line between the confirmation and the reconnection steps.
            lights_crmx_unpair_text = "Por favor confirma que realmente deseas desconectarte del transmisor de DMX.\n\nPara conectarte nuevamente por favor asegurate que la lámpara se encuentre en mode de detección de entrada o modo CRMX. Ahora se puede presionar el botón de conectar en el transmisor.";
            lights_current_master_pin = "Master PIN Actúal";
            lights_dmx_address = "Dirección";
            lights_dmx_failure = "Falla de DMX";
            lights_dmx_preview = "Avance";
            lights_dmx_report = "reportar";
            lights_dmx_settings_header = "Ajustes de DMX";
            lights_dmx_strobe = "Estrobo";
            lights_dmx_table = "Tabla";
            lights_dmx_wizard_address = "Dirección inicial";
            lights_dmx_wizard_enter_address = "Por favor primero escribe la dirección inicial";
            lights_dmx_wizard_headline = "Direccionamiento secuencial";
            lights_dmx_wizard_success = "Dirección assignada exitosamente";
            lights_enter_master_pin = "PIN Maestro";
            lights_filter_header = "Filtro";
            lights_hide_service_info = "Ocultar información de servicio";
            lights_input_app_control = "App Controlada";
            // The lights_input_ status labels mix capitalised Spanish words with some labels kept
            // in English, such as "NO DMX" and "NO SIGNAL", exactly as written.
            lights_input_selmerel_wireless_dmx = "SELMEREL DMX INALÁMBRICO";
            lights_input_crmx = "CRMX";
            lights_input_crmx_no_dmx = "NO DMX";
            lights_input_crmx_no_signal = "NO SIGNAL";
            lights_input_crmx_not_paired = "Sin emparejar";
            lights_input_crmx_not_supported = "No suportada";
            lights_input_crmx_signal = "Señal";
            lights_input_crmx_standby = "ESPERA";
            lights_input_crmx_updating = "Actualizando";
            lights_input_detecting_input_source = "Detectando fuente de entrada";
            lights_input_standalone = "AUTÓNOMO";
            lights_input_xlr_dmx = "XLR DMX";
            lights_master_pin_change = "Cambiar PIN maestro";
            lights_master_pin_dont_match = "PINes no coinciden";
            lights_master_pin_failed = "PIN actual incorrecto";
            lights_master_pin_not_set = "PIN Maestro no se ha seleccionado! Presione para seleccionar uno";
            lights_new_master_pin = "Nuevo PIN Maestro";
            lights_new_master_pin_confirm = "Confirmar nuevo PIN Maestro";
            lights_powered_off = "APAGADO";
            lights_pwm_freq = "Frecuencia PWM";
            // lights_reset_headline and reset_lights_reset_settings both hold "Resetear Ajustes"
            // as separate literals.
            lights_reset_headline = "Resetear Ajustes";
            lights_reset_text = "Por favor confirma que realmente deseas resetear la configuración de la lámpara(s)";
            lights_runtime_hour = "Hra.";
            lights_runtime_max = "Max";
            lights_selected = "Luces seleccionadas";
            lights_sending_to_lights = "Enviando a las luces";
            lights_sort_header = "Organizar por";
            lights_talkback_hint = "Para ver las luces conectadas; activa el modo Talkback+";
            lights_update_auto = "Actualización automática";
            // The "\n" puts the reassurance sentences on a second line under the interruption
            // notice.
            lights_update_disable_autoupdate = "La actualización será interrumpida.\nEsto no causa ningún daño a las lámparas. ¡Puedes comenzar de nuevo cuando sea apropiado!";
            lights_update_disable_autoupdate_headline = "Apagando la opción de actualización automática";
            lights_update_enable_autoupdate = "La actualización de luces que no se han actualizado comenzará en aproximádamente un minuto";
            lights_update_enable_autoupdate_headline = "Prendiendo la opción de actualización automática";
            lights_update_legacy_description = "Por favor seleccione de la siguiente lista; el producto que desea actualizar:";
            lights_update_legacy_finished_info = "La actualización ha terminado, si tu luz no ha encendido nuevamente, presiona el botón de tocar o deslizate hasta la posición donde la actualización ha parado.";
            // "{0}" is a composite-format placeholder. Formatted with a serial text, that value
            // replaces it inside the sentence. Without an argument the braces would show as typed.
            lights_update_legacy_hw = "Por favor verifica el número de serie en el menu INFO. Si puedes leer {0}; utiliza esa versión.";
            // This long text uses "\n\n" to open a paragraph about the manual update and a single
            // "\n" before the closing warning, so it shows three blocks.
            lights_update_legacy_loaded = "Estás listo para actualizar tus lámparas. Presiona siguiente para proceder.\n\nEstá a punto de ejecutar una actualización de firmware manual. Esto solo debe hacerse si una luz se atascó en su gestor de arranque o si nuestro servicio lo solicitó por otra razón. En cualquier otro caso, utilice la actualización en segundo plano (cambie Tackback+ para ver este botón).\nTenga en cuenta que la actualización manual suele tardar mucho y, si no se realiza correctamente, las luces dejarán de funcionar hasta que se ejecute correctamente.";
            // The legacy update texts come in start/wait pairs, one pair per suffix: al6, ax,
            // onebutton and onebutton_ax. That makes four start texts and four wait texts, and
            // each member carries only its own instructions.
            lights_update_legacy_start_al6 = "Apaga la lámpara; desconecta y conecta AC nuevamente. La luz no prendera de forma normal; \nsolamente el display LCD estará prendido. Después presiona Siguiente.";
            lights_update_legacy_start_ax = "Apaga la lámpara(s); después Préndela.\nLa lámpara mostrará un mensaje de BOOTCODE; borrará su memoria y luego preguntará si procede con la actualización. Después presiona Siguiente.";
            lights_update_legacy_start_onebutton = "Apaga la lámpara y préndela nuevamente. La lámpara no encenderá de forma normal; \nsolamente el display LCD estará prendido. Después presiona Siguiente.";
            lights_update_legacy_start_onebutton_ax = "Apague la(s) luz(s), luego PRENDALA. La unidad se encenderá con luz roja.Después de unos segundos, comenzará a parpadear en verde. A continuación presione Siguiente.";
            lights_update_legacy_talkback = "Luces con talkback+ serán actualizadas automáticamente. Para actualizar luces que no tienen talkback+ por favor primero deshabilite la función de talkback+.";
            lights_update_legacy_wait_al6 = "Durante la actualización; la pantalla LCD puede parpadear. Si la pantalla LCD parpadea lentamente cuando la actualización ha finalizado; simplemente vuelva a iniciarla. También puede mover el Bluetooth Bridge más cerca de la luz.\n\nLa luz se encenderá normalmente una vez que finalice la actualización .";
            lights_update_legacy_wait_ax = "Durante la actualización; puede ver una barra de progreso en la pantalla del producto. Si se detiene; toque el botón de rebobinado hasta que continúe. También puede mover el Bluetooth Bridge más cerca de la luz.\n\nLa luz se encenderá normalmente una vez que finalice la actualización .";
            lights_update_legacy_wait_onebutton = "Durante la actualización; el LED indicador parpadeará. Si el LED indicador parpadea lentamente cuando la actualización ha finalizado; simplemente vuelva a iniciarlo. También puede mover el Bluetooth Bridge más cerca de la luz. La luz se encenderá normalmente una vez que finalice la actualización .";
            lights_update_legacy_wait_onebutton_ax = "Durante la actualización; la luz parpadea en verde y naranja. Si se detiene; toque el botón de rebobinado hasta que continúe. También puede mover el Bluetooth Bridge más cerca de la luz.\n\nLa luz se encenderá normalmente una vez que finalice la actualización .";
            // The three update-state labels lights_update_to_reset, lights_update_to_update and
            // lights_update_up_to_date are short status words for a lamp's firmware state.
            lights_update_to_reset = "necesita REINICIAR";
            lights_update_to_update = "expirada";
            lights_update_up_to_date = "Actualizada";
            lights_update_uploading = "Cargando Actualización";
            lights_updating_lights_failed = "Lámpara(s) fuera de rango";

            menu_manuals = "Manuales";

            not_connected_dialog_desc = "No te encuentras conectado a ninguna Bluetooth Bridge. Por favor conéctate y prueba nuevamente.";

            // The "\n" separates the requirement for a non-default radio pin from the explanation
            // of what the pin is needed for.
            pref_alarm_pin_dialog_desc = "Para poder usar la Alarma es necesario configurar las luces con un Radio Pin distinto de 0000.\nEl pin va a ser requirido para deshabilitar la alarma. Sin el pin nadie puede deshabilitar la alarma; la lampara no podrá ser incluso apagada.";
            pref_alarm_pin_dialog_title = "Establecer Radio Pin";

            program_scene_edit = "Editar escena";
            // The program_tile_ members are the display names of the built-in program tiles. Some
            // keep their original names, such as "Blackbeat", "Kit" and "Paparazzi".
            program_tile_2_2_fast = "2/2 rápido";
            program_tile_2_2_time = "Tiempo 2/2";
            program_tile_4_4_fast = "4/4 Rápido";
            program_tile_4_4_time = "Tiempo 4/4";
            program_tile_blackbeat = "Blackbeat";
            program_tile_blackout = "Oscurecimiento";
            program_tile_blue_flash = "Relámpago azul";
            program_tile_blue_pulse = "Pulso Azul";
            program_tile_break = "Interrupción";
            program_tile_break_red_blue = "Interrupción Rojo/Azul";
            program_tile_colored_flash = "Flash de color";
            program_tile_colored_strobe = "Estrobo coloreado";
            program_tile_colorful = "Colorido";
            // program_tile_fade_white_flash and program_tile_spiral_white_flash both read
            // "Relámpago blanco", so two different tiles show the same name.
            program_tile_fade_white_flash = "Relámpago blanco";
            program_tile_fast_strobe = "Estrobo rápido";
            program_tile_fire = "Fuego";
            program_tile_garden = "Jardín";
            program_tile_hold_to_flash = "Detener para flashear";
            program_tile_ice = "Hielo";
            program_tile_just_red = "Solo Rojo";
            program_tile_latched = "Asegurado";
            program_tile_layers_fireworks = "Fuegos Artificiales";
            program_tile_layers_fluorescent_tube = "Tubo Fluorescente";
            program_tile_layers_gradient = "Gradiente";
            program_tile_layers_kit = "Kit";
            program_tile_layers_multi_layers = "Capas múltiples";
            program_tile_layers_paparezzi = "Paparazzi";
            program_tile_layers_police = "Policía";
            program_tile_layers_police_eu = "Policía EU";
            program_tile_layers_process = "Proceso";
            program_tile_layers_process_red_lights = "Proceso luces rojas";
            program_tile_layers_process_with_static = "Proceso con estática";
            program_tile_layers_television = "Televisión";
            program_tile_pulse = "Pulso";
            program_tile_rainbow = "Arcoíris";
            program_tile_screaming_slow = "Gritando lentamente";
            program_tile_slow_movements = "Movimientos lentos";
            program_tile_slow_strobe = "Estrobo lento";
            program_tile_spiral_white_flash = "Relámpago blanco";
            program_tile_strobe_flash = "Estrobo relámpago";
            program_tile_strobeflash = "Flash-estroboscópico";
            program_tile_swipe_to_change_speed = "Deslizar para ajustar velocidad";
            program_tile_swipe_to_latch = "Deslice hacia arriba para asegurar";
            program_tile_tapsync = "Tocar para sincronizar";
            program_tile_techno = "Tecno";
            program_tile_universal_party = "Fiesta Universal";
            program_tile_universal_slow = "Lento Universal";
            program_tile_wedding = "Boda";

            // Each programs_add_ option has a label and a longer description. The description
            // explains what the new tile will contain.
            programs_add_captured = "Capturar el efecto actual";
            programs_add_captured_description = "Esto grabará el efecto actual en todas las lámparas seleccionadas y lo salvará como una nueva pestaña";
            programs_add_function = "Agregar Función";
            programs_add_new_description = "Esto creará una nueva pestaña con el efecto de rojo estático. Para cambiar/personalizar el programa simplemente seleccionelo y vaya al editor";
            programs_add_program = "Agregar programa";
            programs_blackout = "Oscurecimiento";
            programs_blackout_description = "Agregar un pestaña de función de Oscurecimiento te permitirá que cambies rápidamente entre apagar y encender el modo de Oscurecimiento";
            programs_new_program = "Nuevo Programa";
            programs_select_position_desc = "Nueva posición";
            programs_static_red_program = "Programa de rojo estático";
            programs_strobe_flash = "Flash estroboscópico";
            programs_strobe_flash_description = "Agregar strobe flash function";
            programs_tap_sync = "Toque para sincronizar";
            programs_tap_sync_description = "Agregar una función de toque para sincronizar te permitirá manejar correctamente los latidos por minuto de todos los progamas BPM habilitados";

            // reset_lights_button, reset_lights_crmx_unpair and reset_lights_reset_settings label
            // the actions, and reset_lights_desc and reset_lights_instruction explain them.
            reset_lights_button = "Resetear Luces";
            reset_lights_crmx_unpair = "Desligar CRMX";
            reset_lights_desc = "Se sugiere resetear las luces entre eventos. La configuración del Radio Pin no cambia.";
            reset_lights_headline = "Restablecer / desvincular luz (s)";
            // The "\n" starts the press-the-button instruction on its own line after the blinking
            // notice.
            reset_lights_instruction = "Todas las luces deberían comenzar a parpadear ahora.\nPresione el botón  ON/OFF (o ENTER) en las que desee restablecer. Sugerencia: Puede utilizar el botón ON del control remoto desde su lugar.";
            reset_lights_reset_settings = "Resetear Ajustes";

            rf_region_mhz = "MHz";
            // rf_region_option_eu holds "Europa", the same text as about_europe, as a separate
            // literal. The region names carry no frequency. rf_region_mhz supplies only the unit
            // text.
            rf_region_option_eu = "Europa";
            rf_region_option_is = "Israel";
            rf_region_option_jp = "Japón";
            rf_region_option_ko = "Corea";
            rf_region_option_ru = "Rusia";
            rf_region_option_si = "Singapur";
            rf_region_option_us = "USA; Australia";
            rf_region_popup_title = "Región RF";
            rf_region_russian_box_warning = "Esta Bluetooth Bridge solamente puede ser usada en Rusia";
            rf_region_title = "Configura tu ubicación";
            // The "\n" is placed inside the first sentence, after "puede", so the sentence wraps
            // at that point.
            rf_region_warning1 = "Una configuración incorrecta puede \nviolar las regulaciones de RF de su país. Úselo bajo su propio riesgo.";
            rf_region_warning2 = "Si no estás seguro; presiona Cancelar y busca la ayuda de Selmerel";

            scenes_add_scene = "AGREGAR ESCENA";
            scenes_edit_scene = "Editar escena:";
            scenes_new_scene_name = "Nueva escena";
            scenes_page_create_description = "Seleccione qué objetivos quieres agregar a la nueva escena presionando los iconos a la izquierda. Los niveles de brillo también se pueden guardar, toque los soles.";
            scenes_page_create_not_possible = "Primero debe crear un conjunto para crear una escena.";
            scenes_page_create_title = "Crear nueva escena";
            // The "\n\n" separates how to edit the scene from how to discard the changes.
            scenes_page_edit_description = "Seleccione o anule la selección de objetivos para la escena presionando los iconos a la izquierda. La selección de los brillos también se puede cambiar tocando los soles.\n\nDescarte los cambios, volviendo sin tocar la marca de verificación en la parte superior derecha.";
            scenes_page_edit_title = "Editar escena";
            scenes_program_linked = "Conectado";
            scenes_program_modified = "Modificado";

            // The "\n\n" splits the explanation from the note. The note's text also appears
            // separately as general_fps, and its last sentence as antiflicker_description.
            seamless_dialog_description = "Con el tiempo de ejecución infinito, es posible realizar ajustes más allá de las 5h / 8h / 12h en intervalos de una hora. \n\nNOTA: ¡Solo las lámparas de la serie X con al menos la versión de firmware 5.2.0 admiten esta función! Todas las demás lámparas se configuran automáticamente en el ajuste adecuado de 5 h / 8 h / 12 h.";

            sidebar_about = "Acerca";
            sidebar_actions_for_all_lights = "ACCIONES PARA  TODAS LAS LÁMPARAS";
            sidebar_add_asterabox = "Presione aquí si desea agregar un SelmerelBox.";
            sidebar_add_btb_light = "Presione aquí si desea agregar una luz BTB para el control.";
            sidebar_advanced_actions = "Acciones avanzadas";
            sidebar_allow_seamless_runtime = "Permitir ejecutar indefinidamente";
            // The 5 m threshold in this text is read only by the user; nothing here measures
            // range.
            sidebar_antenna_test_description = "Ahora está enviando la secuencia de prueba para la antena por lo que todas las luces deben cambiar de color una vez por segundo. Aléjese lentamente de las luces y deténgase una vez que dejen de cambiar de color. Si está por debajo de 5 m, la antena está probablemente rota. Debe comunicarse con su distribuidor de Selmerel o con el Centro de Servicio de Selmerel.";
            sidebar_antenna_test_title = "Examen de Antena";
            sidebar_app_settings = "Ajustes de la App";
            sidebar_backup_and_restore = "Restauración y Copia de seguridad";
            sidebar_btb_floating_menu_disconnect = "Desconectar";
            sidebar_btb_floating_menu_manage = "Gestionar este BTB";
            sidebar_btb_floating_menu_unbond = "Desunir este BTB";
            sidebar_btb_floating_menu_delete = "Borrar este BTB";
            sidebar_btb_floating_menu_unbond_and_delete = "Desvincular y eliminar este BTB";
            sidebar_connecting = "Conectando";
            sidebar_disable_auto_bpm = "deshabilitar BPM automático";
            // sidebar_dmx_configuration and sidebar_dmx_configurator are both "Configuración DMX",
            // just as sidebar_manage_btb and sidebar_manage_btbs below are both "Administrar BTB".
            sidebar_dmx_configuration = "Configuración DMX";
            sidebar_dmx_configurator = "Configuración DMX";
            sidebar_enter_standby = "Entrar a modo de espera";
            sidebar_enter_standby_title = "Entrar en modo de espera";
            sidebar_factory_reset = "Reseteo de Fábrica JaldaLin";
            sidebar_factory_reset_description = "Si presiona OK tu JaldaLin será restaurada con los valores originales de fabrica. Estás seguro que deseas proceder?";
            sidebar_keep_screen_on = "Mantener la pantalla encendida";
            sidebar_leave_standby = "Salirse de en espera";
            sidebar_lights_background_update = "Actualizar fondo de Luces";
            sidebar_lights_in_range_link = "luces conectadas...";
            sidebar_lights_pair_message = "Antes de emparejar las luces; asegúrese \nde que las luces que desea emparejar estén en MODO AZUL. Para comenzar el MODO AZUL; mantenga presionado el botón ENCENDIDO / APAGADO durante aproximadamente 3 segundos en las luces seleccionadas (comenzarán a parpadear en azul); luego presione OK.";
            sidebar_lights_pair_title = "Emparejar luces";
            sidebar_manage_btb = "Administrar BTB";
            sidebar_manage_btbs = "Administrar BTB";
            sidebar_manual_for_dmx = "Valores DMX para colores comunes V3";
            sidebar_master_reset_lights_message = "El Reseteo Maestro te permite resetear rápidamente muchas luces; incluso si el Radio Pin no es conocido.";
            // The string uses "\n" and "\n\n" to build paragraphs, and it ends with a trailing
            // "\n" that is part of the value.
            sidebar_master_reset_lights_progress_message = "Todas las luces con el mismo Master Pin comenzarán a parpadear. \nPresiona el botón ONOFF (o ENTER) de las luces que desees resetear.\n\nLa lámpara parpadeará blanco intenso para mostrar que fué reseteada exitosamente.\n\nNOTA:\nTambién se puede utilizar el botón ON en el control remoto IR.\n";
            sidebar_master_reset_lights_title = "Reseteo Maestro de Luces";
            sidebar_minimum_runtime = "Tiempo mínimo";
            sidebar_no_btb_paired_button_text = "NO HAY BTB ADHERIDOS. TOCA AQUÍ PARA AÑADIR ALGUNOS.";
            sidebar_pair_with_lights = "Emparejar luces";
            sidebar_radio_pin = "Radio PIN";
            sidebar_radio_pin_description = "Para garantizar que la configuración de la iluminación esté protegida contra interferencias, configure un Radio PIN de 4 dígitos exclusivo para protegerlo de otros usuarios que se encuentren cerca utilizando un controlador similar. El Radio PIN de la luz y el controlador deben ser el mismo. Primero establezca el Radio PIN, luego empareje el controlador con las luces.";
            sidebar_reset_lights_unpair_crmx = "Restablecer Luces desparear CRMX";
            sidebar_runtime_desc = "Cuando se está usando la bateria, cada lámpara ajusta su salida para alcanzar un tiempo mínimo de ejecución.";
            sidebar_scene_deletes_target_selection = "La escena elimina la selección de destino";
            sidebar_searching_bridges = "Buscando todos los dispositivos Bridge en rango ...";
            sidebar_send_to_all_lights = "Enviar a todas las luces";
            sidebar_show_quickstart = "Mostrar inicio rápido";
            sidebar_standby_at = "A";
            sidebar_standby_description = "Para preservar la vida útil de la batería, puede programar sus luces para que se active o desactive el modo de espera a horas determinadas. Puede retirar su dispositivo Android de forma segura, pero deje el Bluetooth Bridge cerca de las luces y encendido.";
            sidebar_standby_desc = "Para extender el tiempo de duración de la batería, puede configurar sus luces en espera hasta que comience el evento. Su Bluetooth Bridge puede encenderlas nuevamente a una hora programada e incluso apagarlas automáticamente después de que termine el evento. Pero recuerde que tiene que apagarlas físicamente antes de empacarlas nuevamente.";
            sidebar_standby_disabled = "deshabilitado";
            // The immediate standby option is labelled "Ahorita", while sidebar_standby_at
            // supplies "A" for the scheduled time.
            sidebar_standby_now = "Ahorita";
            sidebar_standby_title_off = "Entrar a modo de espera más tarde";
            sidebar_standby_title_on = "Dejar modo de espera para después";
            sidebar_stop_alarm = "Apagar Alarma";
            sidebar_talkback_message_disable = "Puede tardar hasta un minuto para que tus lámaras puedan ser controladas nuevamente.";
            // The enable and disable messages for the talkback+ option are separate members, each
            // paired with its own title.
            sidebar_talkback_message_enable = "La función Talkback+ solo funciona con firmware de 5.5 en adelante. En caso de ser necesario; por favor actualiza tu lámpara antes de encender la opción Talkback+";
            sidebar_talkback_plus = "talkback+";
            sidebar_talkback_title_disable = "Apagar Talkback+";
            sidebar_talkback_title_enable = "Encender Talkback+";
            sidebar_tap_to_connect = "Presionar para conectar";
            sidebar_tap_to_pair = "Presionar para hacer Pair";
            sidebar_theft_alarm_off = "Alarma de robo apagada";
            sidebar_theft_alarm_on = "Alarma de robo encendida";
            sidebar_update_lights = "Actualizar Luces";

            target_all_lights = "Todas las luces";
            target_light_count_in_position = "Luces  en posición";
            target_too_old_description = "Estás Bluetooth Bridges son muy viejas. Estás seguro que quieres conectarlas?";

            targets_add_new_target = "Agregar un nuevo Objetivo";
            targets_add_set_show_legacy_features = "Mostrar carácterísticas heredadas";
            targets_advanced = "avanzado";
            targets_all_lights_desc = "Usando este objetivo; siempre controlas todas las luces dentro del rango";
            // targets_create_flow_description and targets_create_sync_description are the same
            // text except for the name of the set being built. Any edit to shared wording has to
            // be made in both.
            targets_create_flow_description = "Todas las luces en el rango comenzarán a parpadear. Presione el botón ON/OFF (o ENTER) en aquellas luces que desee agregar a este conjunto de Flujo. Es posible asignar más de una luz por posición. Simplemente presione tantas luces como desee para asignar a esa posición antes de pulsar Siguiente. Sugerencia: Puede utilizar el botón ON del control remoto desde su lugar";
            // The position limit and the "\n" layout exist only in this text; nothing in this
            // class checks the count of positions.
            targets_create_flow_description_size = "Un grupo de flujo tiene hasta 32 posiciones. \nPuede asignar luces a cada posición. Primero; elija el número de posiciones con los botones -1 y +1; luego presione CONFIRMAR para continuar. Una vez que confirma el número de posiciones; esto no se puede cambiar una vez que se encuentre en la siguiente página.";
            targets_create_sync_description = "Todas las luces en el rango comenzarán a parpadear. Presione el botón ON/OFF (o ENTER) en aquellas luces que desee agregar a este conjunto de sincronización. Es posible asignar más de una luz por posición. Simplemente presione tantas luces como desee para asignar a esa posición antes de pulsar Siguiente. Sugerencia: Puede utilizar el botón ON del control remoto desde su lugar";
            targets_deleted = "Borrado";
            // targets_desc_talkback_off and targets_desc_talkback_on differ only in the sentence
            // about set membership: one set per light with the option off, up to 4 sets with it
            // on.
            targets_desc_talkback_off = "En esta página, puede crear conjuntos. Los conjuntos son selecciones de luces a las que se pueden dirigir y enviar programas. Hay dos tipos de conjunto; SYNC SET y FLOW SET (ver más abajo). Un conjunto puede ser una o varias luces. Pero cada luz solo puede estar en un conjunto. Se pueden apuntar varios conjuntos al mismo tiempo, y en la pestaña Brillo, es posible ajustar el brillo de los conjuntos individuales.";
            targets_desc_talkback_on = "En esta página, puede crear conjuntos. Los conjuntos son selecciones de luces a las que se pueden dirigir y enviar programas. Hay dos tipos de conjunto; SYNC SET y FLOW SET (ver más abajo). Un conjunto puede ser una o varias luces. Cada luz puede estar en hasta 4 sets. Se pueden apuntar varios conjuntos al mismo tiempo, y en la pestaña Brillo, es posible ajustar el brillo de los conjuntos individuales.";
            targets_edit_add_lights_from_list = "Para agregar luces presione su botón ON/OFF o (ENTER)";
            // The limit of 4 sets per light in these two messages is stated in the text only; it
            // is not enforced here.
            targets_edit_flow_light_get_overwritten = "La lámpara(s) ya han sido asignadas a 4 conjuntos. Un conjunto mas será sobre-escrito.";
            targets_edit_flow_max_4_sets = "Cada luz solo puede ser asignada a 4 grupos a la vez.";
            targets_edit_flow_primary_set_already_assigned = "La lámpara(s) han sido asignadas a un conjunto. Solamente el último conjunto asignado puede controlar la intensidad de la luz.";
            targets_edit_flow_set_add_lights = "Por favor primero seleccione las luces que desea agregar y después presione OK.";
            targets_edit_flow_set_add_lights_headline = "Agregar luces";
            targets_edit_flow_set_add_positions_headline = "Agregar nueva posición";
            targets_edit_flow_set_auto_finished_headline = "Grupo creado";
            targets_edit_flow_set_auto_finished_msg = "Grupo de flujo creado exitósamente.";
            targets_edit_flow_set_note = "Nota:\nUn conjunto de flujo puede tener hasta 128 posiciones.\nPuedes agregar una o mas luces en cada posición.";
            targets_edit_flow_set_option1 = "Primero establezca la posición de conteo y luego agrege las luces.";
            targets_edit_flow_set_option2 = "Elija las luces de la lista y deje que JaldaLin ajuste automáticamente la posición de conteo.";
            targets_edit_option_remove_light = "Quitar lámpara";
            targets_edit_sync_set_headline = "Conjunto de luces en esta sincronización";
            // Each set type has a targets_name_ member and a matching targets_desc_ member, and
            // flow and sync also have a _short name.
            targets_name_flow_set = "Conjunto de flujo";
            targets_desc_flow_set = "Para alargar/pasar los efectos a través de varias luces. Las luces construyen juntas una gran luz virtual con muchos píxeles.";
            targets_name_flow_set_short = "Flujo";
            targets_lights = "luz";
            targets_of = "de";
            targets_positions = "Posiciones totales:";
            targets_program_edit_with_several_sets_selected_desc = "Varios sets seleccionados. El efecto actual será aplicad a todos.";
            targets_restore = "Restaurar";
            targets_restore_lights_not_found_desc = "Luces no encontradas. Restauración no es posible. Crear con luces? ";
            targets_select_position_desc = "Seleccionar nueva posición";
            targets_sets = "Conjuntos";
            targets_name_solo_set = "Luces individuales";
            // The "\n" breaks the solo set description after "para".
            targets_desc_solo_set = "Agrega un conjunto de sincronización para \nque cada luz se pueda controlar individualmente.";
            targets_name_sync_set = "Sincronizar grupo";
            targets_desc_sync_set = "Para sincronizar efectos de varias luces. Las luces muestran el mismo escenario de tu efecto elegido.";
            targets_name_sync_set_short = "Sincronizar";
            targets_name_tapping = "Control de grabación";
            targets_desc_tapping = "Herramienta de orientación avanzada para realizar ajustes rápidos a luces individuales.";

            theft_alarm_blink = "Rápido brillo para indicar que la alarma está activada";
            theft_alarm_permanent = "Alarma permanente";
            theft_alarm_permanent_after2mins = "Después de 2 minutos";
            theft_alarm_permanent_never = "Nunca";
            theft_alarm_sensitivity = "Sensibilidad";
            // siren has no prefix in its name but is assigned in the theft_alarm_ group like the
            // others. It can be reached only by that exact name.
            siren = "Sirena";
            theft_alarm_siren_delayed = "Retrazado";
            theft_alarm_title = "Alarma de robo";

            // The "\n\n" separates why the permission is needed from where to grant it.
            location_services_permission = "La aplicación necesita permiso para utilizar los servicios de localización para detectar y conectarse a los dispositivos Selmerel disponibles en la red.\n\nActive los servicios de localización en la sección Privacidad y seguridad de las propiedades del dispositivo iOS y dé permiso a la aplicación para utilizarlos.";

            // "Todas las" is feminine plural and has no trailing space. It agrees with feminine
            // plural nouns such as "luces", as in target_all_lights "Todas las luces".
            all_target_prefix = "Todas las";

            // The warning states that brightness control for sets is lost with the legacy
            // features. This class only provides the text.
            legacy_features_use_alert = "Ten en cuenta que la aplicación no proporcionará ningún control de brillo para los sets si utilizas alguna de estas carácterísticas heredadas.";
        }
    }
}
