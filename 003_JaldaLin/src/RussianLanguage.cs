/*
 * Supplies the Russian text for the app's user-facing strings by subclassing the English string
 * table and overwriting its inherited text members in the constructor. The constructor hands an
 * identifier to the base constructor first, and only after that returns does its body run,
 * assigning one string literal per member. Nothing is computed here: there is no branching, lookup
 * or formatting. The assignments do not depend on each other, so their order has no effect unless
 * the same member were assigned twice, in which case the later line would win. Some texts carry
 * escape sequences or {0} placeholders that shape how they display.
 */
namespace JaldaLin
{
    /// <summary>
    /// Russian string table for the app. It only fills in the text members inherited from
    /// EnglishLanguage; it adds no logic of its own. Any member not assigned here keeps whatever value
    /// EnglishLanguage gives it.
    /// </summary>
    public class RussianLanguage : EnglishLanguage
    {
        /// <summary>
        /// The "new" modifier hides EnglishLanguage.ID instead of overriding it. Code that reads ID
        /// through the EnglishLanguage type still gets the base value, and only code that names
        /// RussianLanguage.ID gets "ru".
        /// </summary>
        public new const string ID = "ru";
        /// <summary>
        /// Inside this class the simple name ID binds to the hiding constant, so the default
        /// argument is "ru", not the base class's ID. C# copies an optional parameter's default
        /// value into each call site at compile time, so callers built against an earlier value of
        /// ID keep passing it until they are recompiled. A caller may pass another id: new
        /// RussianLanguage("xx") sends "xx" to the base but still gets every Russian text below. A
        /// null argument is passed through unchanged, and the base constructor decides what happens
        /// to it.
        /// </summary>
        public RussianLanguage(string id = ID) : base(id)
        {
            // The body runs only after base(id) has finished, and C# allows no assignment before
            // that call, so every line here replaces whatever value the base constructor put into
            // the member. The lines roughly follow the member-name prefixes (about_, backups_,
            // box_update_ and so on), but a few sit out of sequence. Placement has no effect on
            // the result, because each member is chosen by its name, not by its position.
            about_asia = "Азия";
            about_europe = "Европа";
            about_general_manager = "Главный управляющий";
            about_germany = "Германия";
            about_munich = "Мюнхен";
            about_north_america = "Северная Америка";
            about_show_release_notes = "Примечания к релизу";
            about_technical_support = "Техподдержка";
            // The text talks about the camera's frame rate and the PWM frequency, but the unit
            // labels shown elsewhere are separate members (general_fps and general_hz in the
            // general_ block). Changing a unit word inside this sentence does not change those
            // labels, and changing them does not change this sentence.
            antiflicker_description = "Частота ШИМ ламп серии X (кроме PixelTubes) может быть настроена для соответствия различным типам камер. Выберите частоту кадров (fps) вашей камеры, а затем отрегулируйте частоту, если требуется.";
            antiflicker_highspeed_pwm = "Высокоскоростная ШИМ (работает только в AX5)";
            antiflicker_title = "Защита от мерцания";
            backups_createbackup = "Создать новую резервную копию";
            backups_created_at = "Резервная копия создана";
            backups_delete_desc = "Вы уверены, что хотите удалить эту резервную копию?";
            backups_new_backup = "Новая резервная копия";
            backups_restore_add = "Добавить";
            // backups_restore_backup and backups_restore_headline hold identical text but are
            // distinct members. Editing one leaves the other unchanged, so a screen that shows
            // both needs both edited.
            backups_restore_backup = "Восстановление резервной копии";
            backups_restore_brightness = "Яркость и время работы";
            backups_restore_colors = "Любимые цвета";
            backups_restore_complete = "Восстановить все";
            backups_restore_headline = "Восстановление резервной копии";
            backups_restore_overwrite = "Заменить";
            backups_restore_programs = "Программы";
            backups_restore_settings = "Настройки";
            backups_restore_targets = "Цели";
            backups_restore_warning = "ВНИМАНИЕ! Возможна перезапись ваших текущих настроек!";
            // general_of, general_from and targets_of all hold the same word. They stay separate
            // members, so each can take a different Russian form where the grammar calls for it,
            // and a change to one never reaches the others.
            general_of = "из";
            // Each \n escape becomes a newline character at compile time, so this dialog shows
            // three separate lines. The required bridge version is written only inside this prose,
            // so if that requirement changes, the string must be edited by hand.
            obsolete_box_update_artfw2old = "Не удается обновить Bluetooth Bridge до последней версии!\nНеобходима версия 5.7.23. Обновите свой Bluetooth Bridge до этой версии с помощью приложения для Android.\nНажмите OK, чтобы вернуться в JaldaLin.";
            // The doubled \n\n leaves an empty line between the two paragraphs. A single \n would
            // only start a new line with no gap, so both escapes are needed to keep the paragraphs
            // visually apart.
            bridge_update_break_message = "Пожалуйста, подтвердите, что вы действительно хотите прервать обновление вашего Bluetooth Bridge.\n\nПосле следующего подключения к Bluetooth Bridge обновление начнется снова.";
            bridge_update_desc = "Пожалуйста, подождите, пока ваш Bluetooth Bridge обновляется до последней версии прошивки...";
            box_update_fileerror = "Ошибка чтения файла";
            general_from = "из";
            bridge_update_header = "Обновление Bluetooth Bridge";
            bridge_update_powercycle = "Пожалуйста, выключите и снова включите Bluetooth Bridge и нажмите ОК.";
            bridge_update_rebooting = "Ваш Bluetooth Bridge теперь перезагружается ...";
            // The minimum distance in this hint is literal text with no link to any value in code.
            // Changing the advice means editing the string itself.
            bridge_update_try_again = "Пожалуйста, попробуйте еще раз и убедитесь, что ваш Bluetooth Bridge находится на расстоянии не менее 50 см от мобильного устройства.";
            box_update_error_crc = "CRC ошибка.";
            box_update_error_timeout = "Ошибка тайм-аута.";
            box_update_error_write = "Ошибка записи.";
            // general_of, general_from and general_to sit among the bridge and box_update_ lines
            // instead of with the other general_ members. Because each line is an independent
            // assignment, this placement does not change any value.
            general_to = "до";
            // Unlike the error messages just above, which are full sentences ending in a full
            // stop, this value starts in lower case and has no closing punctuation. It does not
            // read as a sentence on its own, so any rewording should keep that shape if it is
            // shown after other text.
            box_update_transmitted = "передано";
            box_update_userbreak = "Обновление отменено пользователем";
            // Several headings, like this one, are stored already in capital letters rather than
            // being upper-cased here at display time. The same holds for the
            // dmx_settings_dimmer_curve_ names and many sidebar_, lights_ and targets_ headings,
            // so the translation itself has to supply the capitals.
            brightness_header = "УПРАВЛЕНИЕ ЯРКОСТЬЮ";
            brightness_master = "Мастер-фейдер";
            // The two master-fader descriptions differ only in what the fader applies to: the
            // selected fixtures or all groups. They are separate members, so the choice between
            // them is made by whatever reads them, not in this class.
            brightness_master_desc = "Мастер-фейдер применяется ко всем выбранным приборам.";
            brightness_master_desc_submaster = "Мастер-фейдер применяется ко всем группам.";
            brightness_standby_later = "Позже";
            close_app_confirmation_desc = "Вы действительно хотите выйти из JaldaLin?";
            // A few values, like this one, the CIE and S-RGB labels and color_lightness, are
            // Latin-script text assigned explicitly. They still replace the base value, so a later
            // change to the English table does not reach them.
            color_selmerel_rgb = "SelmerelRGB";
            color_background = "Фон";
            color_black = "Черный";
            color_choose_gel_type = "Выберите тип гелевого фильтра";
            color_cie = "CIE 1931";
            color_cie_popup_message = "Введите значение цвета CIE 1931 ниже:";
            // {0} is a composite-format placeholder. Formatting this text with string.Format and
            // the argument 3 gives "С 3". At least one argument must be supplied. Adding a stray
            // single brace here would make string.Format throw a FormatException, so a literal
            // brace has to be doubled.
            color_indexed = "С {0}";
            color_lightness = "Lightness";
            color_srgb = "S-RGB";
            color_srgb_popup_message = "Введите цвет sRGB ниже:";
            color_toaddacolor = "добавить цвет";
            connection_bluetooth_disabled = "Интерфейс Bluetooth отключен. Включить его?";
            // Each dmx_channel_ member is a single word or short phrase naming one channel
            // function. dmx_channel_strobe repeats the text of editor_strobe, lights_dmx_strobe
            // and dmx_settings_strobes_title, but each is still an independent member and can be
            // reworded on its own.
            dmx_channel_amber = "Янтарный";
            dmx_channel_blue = "Синий";
            dmx_channel_brightness = "Яркость";
            dmx_channel_cct = "Цветовая температура";
            dmx_channel_dimmer = "Диммер";
            dmx_channel_dimmer_curve = "Кривая диммера";
            dmx_channel_direction = "Направление";
            dmx_channel_fade = "Затухание";
            dmx_channel_green = "Зеленый";
            dmx_channel_index_color = "Цвет фильтра Lee";
            dmx_channel_offset = "Смещение";
            dmx_channel_program = "Программа";
            dmx_channel_red = "Красный";
            dmx_channel_restart_program = "Перезапустить программу";
            dmx_channel_size = "Размер";
            dmx_channel_speed = "Скорость";
            dmx_channel_strobe = "Строб";
            dmx_channel_white = "Белый";
            // lights_ac_fail holds exactly the same text as this title further down. The two are
            // unrelated members, so keeping them consistent is a manual job.
            dmx_settings_ac_failure_title = "Отсутствует питание 220В";
            dmx_settings_dimmer_curve_fast = "БЫСТРО";
            dmx_settings_dimmer_curve_halogen = "ГАЛОГЕН";
            dmx_settings_dimmer_curve_standard = "СТАНДАРТ";
            dmx_settings_dimmer_curve_theater = "ТЕАТР";
            dmx_settings_dimmer_curve_tv = "ТВ";
            dmx_settings_sending_1 = "Все доступные приборы должны начать мигать сейчас.";
            // The same physical button wording, ON / OFF with ENTER in parentheses, is repeated
            // verbatim in dmx_settings_send_instuction, reset_lights_instruction,
            // sidebar_master_reset_lights_progress_message, targets_create_flow_description,
            // targets_create_sync_description and targets_edit_add_lights_from_list. If the button
            // naming changes, each of these literals needs the same edit.
            dmx_settings_sending_2 = "Нажмите кнопку ON / OFF (или ENTER) на тех лампах, для которых вы хотите применить эти настройки.";
            dmx_settings_input_source_app_control = "Управление Приложением";
            dmx_settings_input_source_art3_dmx = "ART3 DMX";
            dmx_settings_input_source_auto = "Авто";
            dmx_settings_input_source_crmx = "CRMX Wireless DMX";
            dmx_settings_input_source_standalone = "Автономно";
            dmx_settings_input_source_title = "Выбор входа";
            dmx_settings_input_source_wired_dmx = "WiredDMX";
            dmx_settings_on_ac_failure_option_ignore = "Игнорировать";
            dmx_settings_on_failure_blackout = "Затемнение";
            dmx_settings_on_failure_emergency_light = "Аварийный свет";
            dmx_settings_on_failure_hold = "Держать";
            dmx_settings_on_failure_power_off = "Выключение";
            dmx_settings_on_failure_standalone = "Автономный";
            dmx_settings_on_failure_title = "Отказ DMX";
            dmx_settings_pixel_order_title = "Таблица";
            dmx_settings_pixel_type = "Тип лампы";
            dmx_settings_pixels_title = "Пиксели";
            dmx_settings_send_instuction = "После отправки вам нужно будет нажать кнопку ON / OFF (или ENTER) на тех лампах, для которых вы хотите применить эти настройки.";
            dmx_settings_send_wait_message = "Передача. Пожалуйста, подождите ...";
            dmx_settings_start_from_title = "DMX Адрес";
            dmx_settings_strobes_title = "Строб";
            dmx_settings_strobes_title_multiple = "Множественный";
            dmx_settings_strobes_title_none = "Нет";
            dmx_settings_strobes_title_on = "Вкл";
            dmx_settings_strobes_title_single = "Один";
            dmx_warning_titan_wired_dmx_3 = "Невозможно применить для Titan в режиме WiredDMX.";
            // The start addresses listed in this message are spaced 128 apart: 1, then 1+128=129,
            // 129+128=257, 257+128=385. They exist only as prose, so if the rule they describe
            // changes, the message must be rewritten, because nothing here computes them.
            dmx_warning_titan_wired_dmx_address_2 = "Режим WiredDMX для Titan может применяться только с начальными адресами 1, 129, 257 и 385.";
            edit_flow_proceed = "Вы хотите продолжить?";
            editor_brightness = "Яркость";
            editor_chaser_bpm = "Авто от датчика ритма";
            editor_chaser_emphasis = "Акцент";
            editor_chaser_movement = "ДВИЖЕНИЕ";
            editor_chaser_softness = "Мягкость";
            editor_chaser_title = "ЧЕЙЗЕР ЦВЕТА";
            editor_crossfade = "Кроссфэйд";
            editor_fadein = "Появление";
            // editor_flash_flash and editor_flash_latch name two modes, and the editor_flash_text_
            // pair below explains each in a full sentence. Only manual editing keeps a label and
            // its explanation in step.
            editor_flash = "Кнопка";
            editor_flash_flash = "Вспышка";
            editor_flash_latch = "Залипание";
            editor_flash_release = "Задержка освобождения";
            editor_flash_text_flash = "Эффект активен, пока элемент удерживается, и заканчивается после выбранной задержки.";
            editor_flash_text_latch = "Эффект остается активным, даже когда элемен больше не удерживается.";
            editor_speed = "Скорость";
            editor_strobe = "Строб";
            editor_strobe_random = "Случайный строб";
            editor_strobe_random_fast = "Случайный быстрый строб";
            editor_strobe_random_medium = "Случайный средний строб";
            editor_strobe_random_slow = "Случайный медленный строб";
            // Some effect_ names repeat each other's wording, for example
            // effect_group_random_moving and effect_moving_random, or
            // effect_group_random_moving_with_bg and effect_ramdom_with_background. As separate
            // members, each can be changed without affecting its twin.
            effect_double = "Двойной бегущий";
            effect_doubleflag = "Двойной бегущий флаг";
            effect_fade1color = "Один исчезающий цвет";
            effect_fade2colors = "Два исчезающий цвета";
            effect_fade3colors = "Три исчезающих цвета";
            effect_fade4colors = "Четыре исчезающих цвета";
            effect_flag = "Бегущий флаг";
            effect_fourcolor_random = "Четырехпозиционный чейзер";
            effect_group_fade = "Затухание";
            effect_group_fire = "Огонь";
            effect_group_rainbow = "Радуга";
            effect_group_random_moving = "Динамичный чейзер";
            effect_group_random_moving_with_bg = "Чейзер с фоном";
            effect_group_random_simple = "Статический чейзер";
            effect_group_runner = "Бегущий";
            effect_group_spiral = "Спираль";
            effect_group_static = "Статический";
            effect_moving_random = "Динамичный чейзер";
            effect_moving_strobe_with_background = "Динамичный строб с фоном";
            effect_onecolor_random = "Чейзер одной позиции";
            effect_ramdom_with_background = "Чейзер с фоном";
            effect_random_moving_strobe = "Динамичный строб";
            effect_simple = "Простойбегущий";
            effect_spiral2color = "Двуцветная спираль";
            effect_spiral4color = "Четырехцветная спираль";
            effect_static1color = "Один статичный цвет";
            effect_static2colors = "Два статичных цвета";
            effect_static3colors = "Три статичных цвета";
            effect_static4colors = "Четыре статичных цвета";
            effect_twocolor_random = "Двухпозиционный чейзер";
            effect_twocolors = "Двухцветный бегущий";
            // The app name is assigned as-is rather than translated. It still overrides the base
            // value, so any change to it in the English table is not picked up here.
            general_jaldalin = "JaldaLin";
            general_cancel = "Отмена";
            general_confirmation = "Вы уверены, что хотите продолжить?";
            general_done = "Готово";
            general_failed = "Не удалось!";
            // general_fps keeps the Latin abbreviation, while general_hz is the Cyrillic unit.
            // Both are bare unit words with no leading space, so any text that puts a number in
            // front must supply the space itself.
            general_fps = "fps";
            general_hz = "Гц";
            general_light_s = "лампа(ы)";
            general_name = "Имя";
            general_next = "Далее";
            general_no = "Нет";
            general_off = "ВЫКЛ";
            general_ok = "OK";
            general_on = "ВКЛ";
            // This value ends in a single ellipsis character (U+2026), while other waiting texts
            // such as dmx_settings_send_wait_message and sidebar_connecting use three full stops.
            // These are different characters, so a text search for one will not find the other.
            general_please_wait = "Пожалуйста, подождите…";
            general_prev = "Предыдущий";
            general_retry = "Повторить";
            general_save = "Сохранить";
            general_send = "Послать";
            general_speed_stop = "Остановлено";
            general_stop = "Остановить";
            general_success = "Успешно";
            // The long forms below use the Russian ending that fits counts such as 2 to 4, so "2
            // минуты" reads correctly but "5 минуты" does not. No plural selection happens in this
            // class, and any count-dependent wording must come from the code that shows these
            // words.
            general_time_minute_short = "мин";
            general_time_minutes = "минуты";
            general_time_second_short = "сек";
            general_time_seconds = "секунды";
            general_timeout = "Тайм-аут";
            general_yes = "Да";
            grid_arrange_tiles = "Расставить элементы";
            grid_edit = "Редактировать";
            grid_edit_tile = "Редактировать элемент";
            grid_insert_page_left = "Вставить страницу слева";
            grid_insert_page_right = "Вставить страницу справа";
            // The doubled newline separates the warning from the closing question. That question
            // repeats general_confirmation word for word, but the two are separate literals, so
            // rewording one does not update the other.
            grid_remove_not_empty_page_confirmation = "Эта страница не пуста. Если вы удалите ее, все программы на ней будут удалены!\n\nВы уверены, что хотите продолжить?";
            grid_remove_page = "Удалить страницу";
            grid_remove_selected_tiles = "Удалить выбранные элементы";
            grid_remove_tile = "Удалить элемент";
            grid_rename_tile = "Переименовать элемент";
            hint_backup = "Нажмите здесь, чтобы создать новую резервную копию.";
            hint_close_colorpicker = "Нажмите здесь, чтобы снова закрыть палитру цветов.";
            hint_connect_btb = "Нажмите здесь, чтобы подключиться к Bluetooth Bridge.";
            hint_connect_open_launcher = "Нажмите здесь, чтобы контролировать свои лампы.";
            hint_doubletap_slider = "Дважды нажмите фейдер, чтобы ввести значение.";
            hint_editor = "Нажмите здесь, чтобы открыть палитру цветов.";
            hint_multi_target = "Если выбрано более одного таргета, могут возникнуть задержки при использовании ламп с более старой прошивкой.";
            hint_programs = "Нажмите любой элемент, чтобы отправить свою программу на ваши лампы.";
            // This hint and hint_targets contain \n\n paragraph breaks, while the other hint_
            // texts are single sentences. The speed button and the tapping described here are
            // named only in prose, with no reference to program_tile_tapsync or programs_tap_sync.
            hint_tapsync = "Программы с символом танцора предназначены для освещения танцпола.\n\nBluetooth Bridge автоматически подстраивает их скорость под музыку. Чтобы вручную отрегулировать скорость, используйте кнопку синхронизации и нажмите ритм.";
            hint_targets = "В настоящее время вы отправляете эффекты на все лампы.\n\nНажмите здесь, чтобы выбрать лампы.";
            hint_useditor = "Нажмите здесь, чтобы настроить цвет и эффект.";
            layers_add_layer = "ДОБАВИТЬ СЛОЙ";
            layers_burn_duration = "Продолжительность горения";
            layers_color_change_speed = "Скорость изменения цвета";
            layers_crossfade_speed = "Скорость перехода";
            layers_delete_layer = "Удалить слой";
            layers_delete_this_layer = "УДАЛИТЬ ЭТОТ СЛОЙ";
            layers_edge = "Финал";
            layers_edge_fade = "Затухание финала";
            layers_effect_parameters = "ПАРАМЕТРЫ ЭФФЕКТА";
            layers_fade = "Затухание";
            layers_flicker = "Мерцание";
            layers_last_active_layer_delete_alert = "Последний активный слой не может быть удален";
            layers_layer_geometry = "ГЕОМЕТРИЯ СЛОЯ";
            layers_length = "Длина";
            layers_loop = "Петля";
            layers_never = "Никогда";
            layers_pattern = "Шаблон";
            layers_phase = "Фаза";
            layers_photographer_count = "Количество фотографов";
            layers_post_delay = "Задержка";
            layers_repeat = "Повторение";
            // The capitalised option names in this message refer to the restore modes whose labels
            // are backups_restore_add and backups_restore_overwrite near the top. If either label
            // is reworded, this message should change with it, or it will name an option the user
            // cannot find.
            layers_restore_backup_failed = "Невозможно восстановить программы с опцией ДОБАВЛЕНИЕ, так как будет превышено максимальное количество слоев. Пожалуйста, удалите слои или измените метод восстановления на ЗАМЕНА.";
            layers_segment_count = "Количество сегментов";
            layers_start = "Начало";
            layers_startup = "Запуск";
            layers_sync = "Синхронизация";
            layers_sync_segments = "Синхронизация сегментов";
            layers_use_pallet = "Использовать палитру";
            layers_user_colors = "Пользовательские цвета";
            lights_ac_fail = "Отсутствует питание 220В";
            lights_ac_failed = "Отсутствует питания 220В";
            lights_autoaddress = "Авто адрессация";
            // lights_battery_cycles and targets_positions end in a colon that is part of the text,
            // so whatever places a value after them gets the colon for free and should not add
            // another.
            lights_battery_cycles = "Циклы аккумулятора:";
            lights_change_master_pin_headline = "Изменить Мастер ПИН";
            // The radio PIN is written in capitals here but as "Радио ПИН" in sidebar_radio_pin
            // and several other texts. The term is repeated as literal text in many members, so
            // renaming it means editing each of them.
            lights_change_master_pin_text = "Мастер ПИН позволяет быстро сбросить некоторые настройки ламп, даже если защита включена. Это даже работает, если РАДИО ПИН лампы неизвестен.";
            lights_change_name_header = "Изменить имя лампы";
            lights_change_name_text = "Имя хранится внутри лампы, поэтому оно остается неизменным при использовании другого мобильного устройства с JaldaLin.";
            lights_connected_lights = "ПОДКЛЮЧЕННЫЕ ЛАМПЫ";
            lights_crmx_not_paired = "CRMX не сопряжен";
            lights_crmx_unpair_headline = "Разоржвать сопряжение";
            // Two paragraphs separated by \n\n. The second names the input modes in prose that
            // corresponds to lights_input_detecting_input_source and lights_input_crmx, but it
            // holds no reference to those members.
            lights_crmx_unpair_text = "Пожалуйста, подтвердите, что вы действительно хотите отключиться от передатчика DMX.\n\nДля повторного сопряжения сначала убедитесь, что ваши лампы находятся либо в режиме обнаружения входа, либо в режиме CRMX, а затем нажмите кнопку сопряжения на передатчике.";
            lights_current_master_pin = "Текущий Мастер ПИН";
            lights_dmx_address = "Адрес";
            lights_dmx_failure = "Отказ DMX";
            lights_dmx_preview = "Предварительный просмотр";
            lights_dmx_report = "Отчет";
            lights_dmx_settings_header = "НАСТРОЙКИ DMX";
            lights_dmx_strobe = "Строб";
            lights_dmx_table = "Таблица";
            lights_dmx_wizard_address = "Стартовый адрес";
            lights_dmx_wizard_enter_address = "Пожалуйста, сначала введите стартовый адрес.";
            lights_dmx_wizard_headline = "Последовательная адресация";
            lights_dmx_wizard_success = "Адреса успешно назначены!";
            lights_enter_master_pin = "Мастер ПИН";
            lights_filter_header = "ФИЛЬТР";
            lights_hide_service_info = "СКРЫТЬ СЕРВИСНУЮ ИНФОРМАЦИЮ";
            lights_input_app_control = "Управление ПРИЛОЖЕНИЕМ";
            lights_input_selmerel_wireless_dmx = "SELMEREL WIRELESS DMX";
            lights_input_crmx = "CRMX";
            // The lights_input_crmx_ status words are all capitals and have no punctuation, in the
            // same style as lights_input_standalone and lights_powered_off, so they read as short
            // status badges rather than sentences.
            lights_input_crmx_no_dmx = "НЕТ DMX";
            lights_input_crmx_no_signal = "НЕТ СИГНАЛА";
            lights_input_crmx_not_paired = "НЕ СОПРЯЖЕН";
            lights_input_crmx_not_supported = "НЕ ПОДДЕРЖИВАЕТСЯ";
            lights_input_crmx_signal = "СИГНАЛ";
            lights_input_crmx_standby = "ОЖИДАНИЕ";
            lights_input_crmx_updating = "ОБНОВЛЕНИЕ";
            lights_input_detecting_input_source = "ОБНАРУЖЕНИЕ ИСТОЧНИКА ВХОДА";
            lights_input_standalone = "АВТОНОМНО";
            lights_input_xlr_dmx = "XLR DMX";
            lights_master_pin_change = "Изменить Мастер ПИН";
            lights_master_pin_dont_match = "ПИН-коды не совпадают";
            lights_master_pin_failed = "Неверный текущий ПИН-код!";
            lights_master_pin_not_set = "Мастер ПИН не установлен! Нажмите, чтобы установить";
            lights_new_master_pin = "Новый Мастер ПИН";
            lights_new_master_pin_confirm = "Подтвердите новый Мастер ПИН";
            lights_powered_off = "ВЫКЛЮЧЕН";
            lights_pwm_freq = "Частота ШИМ";
            lights_reset_headline = "Сбросить настройки";
            lights_reset_text = "Пожалуйста, подтвердите, что вы действительно хотите сбросить настройки ламп(ы).";
            // lights_runtime_hour holds the singular word, so next to a number it reads correctly
            // only for counts such as 1 or 21. A value such as 5 would need a different ending,
            // which this class does not provide.
            lights_runtime_hour = "час";
            lights_runtime_max = "МАКС";
            lights_selected = "Выбрано приборов";
            lights_sending_to_lights = "Передача приборам";
            lights_sort_header = "СОРТИРОВАТЬ ПО";
            // The feature name talkback+ appears literally in many texts and also as its own
            // member, sidebar_talkback_plus. None of these copies is linked to the others, so a
            // rename must touch each one.
            lights_talkback_hint = "Чтобы получить список всех подключенных ламп, включите talkback+";
            lights_update_auto = "Автоматическое обновление";
            lights_update_disable_autoupdate = "Загружаемое обновление будет остановлено. Это не приводит к повреждению ламп.\n\nВы можете запустить его снова, когда это уместно!";
            lights_update_disable_autoupdate_headline = "Отключение автообновления";
            lights_update_enable_autoupdate = "Обновление устаревших ламп начнется примерно через одну минуту.";
            lights_update_enable_autoupdate_headline = "Включение автообновления";
            lights_update_legacy_description = "Пожалуйста, выберите продукт, который вы хотите обновить из вариантов ниже:";
            lights_update_legacy_finished_info = "Обновление завершено. Если ваша лампа не включилась снова, нажмите кнопку Start или переместите в положение, в котором остановилось обновление.";
            // {0} marks where a single value is inserted. Formatting with "B" would put B into the
            // sentence at that point, and the same brace rules as color_indexed apply.
            lights_update_legacy_hw = "Пожалуйста, проверьте серийный номер в меню INFO. Если вы можете прочитать {0} справа, выберите эту версию.";
            // The longest text here mixes \n\n and \n breaks. The following
            // lights_update_legacy_start_ and lights_update_legacy_wait_ texts come in pairs by
            // suffix (al6, ax, onebutton, onebutton_ax). The start text and the wait text with the
            // same suffix describe one procedure, so editing a step for one suffix usually means
            // editing its partner too.
            lights_update_legacy_loaded = "Вы готовы обновить свои лампы. Нажмите Далее, чтобы продолжить.\n\nВы собираетесь запустить обновление прошивки вручную. Это может быть сделано только в том случае, если лампа зависает во время загрузки при включения или запрошено нашим сервисом по другой причине. В любом другом случае, используйте фоновое обновление! (Включите tackback+, чтобы увидеть эту кнопку).\nИмейте в виду, что ручное обновление обычно занимает много времени, и если оно выполнено неправильно, лампы перестанут работать до тех пор, пока оно не будет выполнено должным образом.";
            lights_update_legacy_start_al6 = "Выключите лампу, отсоедините и снова соедините источник питания. Лампа не запустится как обычно; может быть включен только ЖК-дисплей. Затем нажмите Далее.";
            lights_update_legacy_start_ax = "Выключите лампу(ы), затем включите. Индикатор на лампе отобразит сообщение BOOTCODE, сотрет его, вспыхнет и затем попросит продолжить обновление. Затем нажмите Далее.";
            lights_update_legacy_start_onebutton = "Выключите лампу(ы), затем включите. Лампа не запустится как обычно; будет включен только индикатор. Затем нажмите Далее.";
            lights_update_legacy_start_onebutton_ax = "Выключите лампу(ы), затем включите. Устройство включится с красным светом. Через несколько секунд начнет мигать зеленым. Затем нажмите Далее.";
            lights_update_legacy_talkback = "Лампы с функцией talkback+ будут автоматически обновляться в фоновом режиме. Чтобы обновить лампы, у которых нет функции talkback+, сначала отключите talkback+.";
            lights_update_legacy_wait_al6 = "Во время обновления ЖК-дисплей может мигать. Если ЖК-дисплей медленно мигает после завершения обновления, просто запустите его снова. Вы также можете переместить Bluetooth Bridge ближе к лампе. После завершения обновления лампа включится нормально.";
            lights_update_legacy_wait_ax = "Во время обновления вы можете увидеть индикатор на дисплее продукта. Если он останавливается, нажимайте кнопку перемотки, пока обновление не продолжится. Вы также можете переместить Bluetooth Bridge ближе к лампе. После завершения обновления лампа включится нормально.";
            lights_update_legacy_wait_onebutton = "Во время обновления светодиодный индикатор будет мигать. Если светодиодный индикатор медленно мигает после завершения обновления, просто запустите его снова. Вы также можете переместить Bluetooth Bridge ближе к лампе. После завершения обновления лампа включится нормально.";
            lights_update_legacy_wait_onebutton_ax = "Во время обновления лампа мигает зеленым и оранжевым. Если обновление останавливается, нажимайте кнопку перемотки, пока оно не продолжится. Вы также можете переместить Bluetooth Bridge ближе к лампе. После завершения обновления лампа включится нормально.";
            // lights_update_to_reset, lights_update_to_update and lights_update_up_to_date start
            // in lower case and have no full stop, so they are fragments rather than standalone
            // sentences.
            lights_update_to_reset = "нужно перезапустить";
            lights_update_to_update = "устаревшие";
            lights_update_up_to_date = "актуальны";
            lights_update_uploading = "Загрузка обновления";
            lights_updating_lights_failed = "Не удалось связаться с прибором (-ами)";
            menu_manuals = "РУКОВОДСТВА";
            not_connected_dialog_desc = "Вы не подключены к Bluetooth Bridge. Пожалуйста, подключитесь и попробуйте снова.";
            // The \n splits the request from the warning. The PIN value mentioned in the text is
            // only prose, and this class enforces nothing about it.
            pref_alarm_pin_dialog_desc = "Для того, чтобы использовать Alarm, пожалуйста, сначала установите Радио ПИН, отличный от 0000.\nПИН понадобится для отключения alarm позже. Без вашего ПИН никто не сможет отключить alarm позже; лампа даже не может быть выключены.";
            pref_alarm_pin_dialog_title = "Установить Радио ПИН";
            program_scene_edit = "Править сцену";
            // Several program_tile_ names stay in English while their neighbours are translated.
            // Each is still an explicit assignment, so these values are fixed here whatever the
            // English table later holds.
            program_tile_2_2_fast = "2/2 Fast";
            program_tile_2_2_time = "2/2 Time";
            program_tile_4_4_fast = "4/4 Fast";
            program_tile_4_4_time = "4/4 Time";
            program_tile_blackbeat = "Blackbeat";
            program_tile_blackout = "Blackout";
            program_tile_blue_flash = "Синяя вспышка";
            program_tile_blue_pulse = "Синяя пульсация";
            program_tile_break = "Остановка";
            program_tile_break_red_blue = "Остановка Красный/Синий";
            program_tile_colored_flash = "Цветная вспышка";
            program_tile_colored_strobe = "Цветной строб";
            program_tile_colorful = "Полноцветный";
            program_tile_fast_strobe = "Быстрый строб";
            program_tile_fire = "Огонь";
            program_tile_garden = "Сад";
            program_tile_hold_to_flash = "Держать для вспышки";
            program_tile_ice = "Лед";
            program_tile_just_red = "Только красный";
            program_tile_latched = "Заблокирован";
            program_tile_pulse = "Пульсация";
            program_tile_rainbow = "Радуга";
            program_tile_screaming_slow = "Screaming Slow";
            program_tile_slow_movements = "Медленное движение";
            program_tile_slow_strobe = "Медленный строб";
            program_tile_spiral_white_flash = "Белая вспышка";
            // program_tile_strobe_flash and program_tile_strobeflash differ only in the separator,
            // a space versus a hyphen, and programs_strobe_flash repeats the first form. All three
            // are independent members.
            program_tile_strobe_flash = "Строб Вспышка";
            program_tile_strobeflash = "Строб-Вспышка";
            program_tile_swipe_to_change_speed = "Проведите, чтобы настроить скорость";
            program_tile_swipe_to_latch = "Проведите для блокировки";
            program_tile_tapsync = "Синхронизация нажатием";
            program_tile_techno = "Техно";
            program_tile_universal_party = "Универсальный (вечеринка)";
            program_tile_universal_slow = "Универсальный (медленно)";
            program_tile_wedding = "Свадьба";
            programs_add_captured = "Захватить текущий эффект";
            programs_add_captured_description = "Скопируются текущие эффекты на всех таргетированных лампах и сохранится в новом элементе.";
            programs_add_function = "ДОБАВИТЬ ФУНКЦИЮ";
            // This description quotes the default tile name and effect in prose.
            // programs_new_program holds the tile name as its own member, so renaming one requires
            // editing the other by hand. The same applies to programs_blackout_description and
            // programs_blackout.
            programs_add_new_description = "Будет создан новый элемент Новая программа с эффектом Статический Красный. Чтобы изменить / персонализировать программу, просто выберите ее и перейдите в редактор.";
            programs_add_program = "ДОБАВИТЬ ПРОГРАММУ";
            programs_blackout = "Blackout";
            programs_blackout_description = "Добавление функции Blackout позволит вам быстро переключаться между режимом затемнения и отключением режима затемнения.";
            programs_new_program = "Новая программа";
            programs_static_red_program = "Static Red программа";
            programs_strobe_flash = "Строб Вспышка";
            programs_strobe_flash_description = "Добавление функции Строб Вспышка позволит вам быстро наложить любой бегущий эффект с помощью стробоскопа. Вы можете регулировать скорость, проводя пальцем от элемента.";
            programs_tap_sync = "Синхронизация нажатием";
            programs_tap_sync_description = "Добавление функции Синхронизация нажатием позволит вам эффективно управлять частотой ударов в минуту всех программ, поддерживающих BPM.";
            reset_lights_button = "Перезангрузить приборы";
            reset_lights_crmx_unpair = "Unpair CRMX";
            // The text ends with a \n, so it carries a line break after the last sentence, and
            // anything shown right after it starts on a new line.
            // targets_edit_flow_primary_set_already_assigned ends the same way.
            reset_lights_desc = "Рекомендуется сбросить ваши лампы между событиями. Заданный Радио ПИН остается неизменным.\n";
            reset_lights_headline = "Сбросить / отключить лампу(ы)";
            // The infrared-remote tip at the end appears again, with small wording differences, in
            // sidebar_master_reset_lights_progress_message, targets_create_flow_description and
            // targets_create_sync_description.
            reset_lights_instruction = "Все приборы должны сейчас начать мигать. Нажмите кнопку ON/OFF (или ENTER) на тех, которые вы хотите сбросить.\n\nСОВЕТ: Вместо этого вы также можете использовать кнопку ON на инфракрасном пульте дистанционного управления.";
            reset_lights_reset_settings = "Сбросить настройки";
            // rf_region_mhz is a bare unit word like general_hz. The rf_region_option_ values are
            // only area names and carry no frequencies in their text.
            rf_region_mhz = "МГц";
            rf_region_option_eu = "Европа";
            rf_region_option_is = "Израиль";
            rf_region_option_jp = "Япония";
            rf_region_option_ko = "Корея";
            rf_region_option_ru = "Россия";
            rf_region_option_si = "Сингапур";
            rf_region_option_us = "США, Австралия";
            rf_region_popup_title = "Регион радиовещания";
            rf_region_russian_box_warning = "Данный Bluetooth Bridge можно использовать только в России";
            rf_region_title = "Настройте свое местоположение";
            rf_region_warning1 = "Неправильная настройка может привести к нарушению правил радиовещания в вашей стране. Используйте на свой риск.";
            // This warning tells the user to press Cancel, using the same word as general_cancel.
            // If the button label changes, this sentence should follow so that it names the button
            // the user actually sees.
            rf_region_warning2 = "Если вы не уверены, нажмите Отмена и обратитесь за помощью к Selmerel.";
            scenes_page_create_description = "Выберите, какие таргеты добавить в новую сцену, нажимая значки слева. Нажатием на значки солнца также могут быть сохранены уровни яркости.";
            scenes_page_create_not_possible = "Для создания сцены, сначала добавьте SET таргеты.";
            scenes_page_create_title = "Создание новой сцены";
            // The \n\n break separates the instructions from the note. The note refers to a check
            // mark in a screen corner, which is layout described in prose, so it has to be edited
            // if that control moves.
            scenes_page_edit_description = "Выберите или отмените выбор таргетов для сцены, нажимая значки слева. Нажатием на значки солнца также можно изменить сохранение уровней яркостей.\n\nОтменить изменения, можно вернувшись назад, не нажимая галочку в правом верхнем углу.";
            scenes_page_edit_title = "Редактирование сцены";
            // The runtime choices and their one-hour step are written only in this prose, and so
            // is the firmware requirement. Nothing in this class limits the choices or checks the
            // firmware.
            seamless_dialog_description = "При неприрывном режиме работы можно изменить время работы приборов 5 часов / 8 часов / 12 часов с интервалом в один час.\n\nВНИМАНИЕ: Эта функция поддерживается только приборами серии X с прошивкой 5.2.0 или более поздней. Все остальные приборы будут автоматически установлены на 5, 8 или 12 часов работы. Убедитесь, что приборы полностью заряжены перед использованием. Прибор не может сохранить выбранное время выполнения, если она не полностью заряжена. Время работы отсчитывается от первого включения после зарядки.";
            sidebar_about = "О Программе";
            sidebar_actions_for_all_lights = "ДЕЙСТВИЯ ДЛЯ ВСЕХ ЛАМП";
            sidebar_advanced_actions = "ДОПОЛНИТЕЛЬНЫЕ ДЕЙСТВИЯ";
            sidebar_allow_seamless_runtime = "Разрешить бесшовное время выполнения";
            sidebar_antenna_test_description = "Сейчас вы отправляете последовательность для проверки антенны, и все лампы в диапазоне должны менять цвет раз в секунду. Медленно отойдите от ламп и понаблюдайте, на каком расстоянии они перестают менять цвет. Если ниже 5 м, антенна, вероятно, сломана, и вам следует обратиться к вашему дилеру Selmerel или в сервисный центр Selmerel.";
            sidebar_antenna_test_title = "Тест антенны";
            sidebar_app_settings = "НАСТРОЙКИ ПРИЛОЖЕНИЯ";
            sidebar_backup_and_restore = "Резервное копирование и восстановление";
            sidebar_connecting = "Подключение ...";
            sidebar_disable_auto_bpm = "Отключить автоматический BPM.";
            sidebar_dmx_configuration = "Конфигурация DMX";
            sidebar_dmx_configurator = "DMX Конфигуратор";
            sidebar_enter_standby = "Вход в режим ожидания";
            sidebar_enter_standby_title = "НАЧАЛО РЕЖИМА ОЖИДАНИЯ";
            sidebar_factory_reset = "Сброс JaldaLin до заводских настроек";
            sidebar_factory_reset_description = "Нажатие ОК восстановит исходные заводские настройки JaldaLin. Вы уверены, что хотите продолжить?";
            sidebar_keep_screen_on = "Оставлять экран включенным";
            sidebar_leave_standby = "Выход из режима ожидания";
            sidebar_lights_background_update = "Фоновое обновление ПО приборов";
            sidebar_lights_pair_message = "Перед сопряжением ламп убедитесь, что лампы, которые вы хотите подключить, находятся в РЕЖИМЕ СОПРЯЖЕНИЯ. Для входа в РЕЖИМ СОПРЯЖЕНИЯ, удерживайте кнопку ВКЛ на приборах в течение 3-5 секунд (приборы начнут мигать синим цветом). После того, как все выбранные приборы будут переведены в режим сопряжения, нажмите OK.\n\nКроме того, вы можете установить Радио ПИН также непосредственно в меню прибора.";
            sidebar_lights_pair_title = "Сопряжение с приборами";
            sidebar_manual_for_dmx = "Значения DMX для общих цветов V3";
            sidebar_master_reset_lights_message = "ПОЛНОЕ ОБНУЛЕНИЕ позволяет быстро сбросить настройки несколько приборов до заводских, даже если их Радио ПИНы неизвестны.\nДля начала введите Мастер ПИН приборов, которые вы хотите сбросить.";
            sidebar_master_reset_lights_progress_message = "Все приборы с соответствующим Мастер ПИНом теперь начинают мерцать. Нажмите кнопку ON / OFF (или ENTER) на тех приборах, которые вы хотите сбросить.\n\nПриборы будут мигать ярко-белым, чтобы подтвердить сброс.\n\nПРИМЕЧАНИЕ:\nВы также можете использовать кнопку ON на ИК-пульте дистанционного управления.";
            sidebar_master_reset_lights_title = "ПОЛНОЕ ОБНУЛЕНИЕ приборов";
            sidebar_minimum_runtime = "ВРЕМЯ НЕПРЕРЫВНОЙ РАБОТЫ";
            sidebar_pair_with_lights = "Сопряжение с приборами";
            sidebar_radio_pin = "Радио ПИН";
            // The four-digit length of the PIN is stated only in prose. No length check exists in
            // this class.
            sidebar_radio_pin_description = "Установите уникальный 4-значный Радио ПИН, чтобы обеспечить возможность управления выбранным контроллером. Радио ПИН для приборов и контроллера должен совпадать. Установите Радио ПИН, а затем произведите сопряжение.";
            sidebar_reset_lights_unpair_crmx = "Перезагрузить приборы / Разорвать соединение CRMX";
            sidebar_runtime_desc = "Во время работы от батареи каждый прибор регулирует свою мощность, чтобы достичь выбранного времени работы.";
            sidebar_scene_deletes_target_selection = "Сцена удаляет выбор Целей";
            sidebar_searching_bridges = "Поиск всех доступных устройств Bridge ...";
            sidebar_send_to_all_lights = "Передать приборам";
            sidebar_show_quickstart = "Показать подсказки";
            // sidebar_standby_at holds only a one-letter preposition with no trailing space, so
            // whatever puts a time after it must add the space itself.
            sidebar_standby_at = "В";
            sidebar_standby_desc = "Чтобы продлить время работы от батареи, вы можете установить прибор в режим ожидания до начала события. Ваш Bluetooth Bridge может снова включить их в запланированное время и даже автоматически отключить после события. Но не забудьте физически отключить их, прежде чем, упаковать их.";
            sidebar_standby_description = "Чтобы продлить срок службы батареи, вы можете запланировать, чтобы ваши приборы уходили или переходили в режим ожидания в определенное время. Вы можете безопасно забрать свое устройство Android, но оставьте Bluetooth Bridge близко к приборам и оставьте его включенным.";
            sidebar_standby_disabled = "Отключено";
            sidebar_standby_now = "Сейчас";
            sidebar_standby_title_off = "Войти в режим ожидания позже";
            sidebar_standby_title_on = "Покинуть Режим ожидания позже";
            sidebar_stop_alarm = "Отключить тревогу";
            sidebar_talkback_message_disable = "Это может занять до одной минуты, пока ваши лампы снова не станут управляемыми.";
            sidebar_talkback_message_enable = "Только если прошивка ваших ламп не ниже 5.5, вы можете использовать talkback+. При необходимости, пожалуйста, обновите ваши лампы, прежде чем включать функцию talkback+. Это может занять до одной минуты, пока ваши лампы снова не станут управляемыми.";
            sidebar_talkback_plus = "talkback+";
            sidebar_talkback_title_disable = "Отключение talkback+";
            sidebar_talkback_title_enable = "Включение talkback+";
            sidebar_tap_to_connect = "Нажмите для подключения";
            sidebar_tap_to_pair = "Нажмите для сопряжения";
            sidebar_theft_alarm_off = "Сигнализация кражи ВЫКЛ";
            sidebar_theft_alarm_on = "Сигнализация кражи ВКЛ";
            sidebar_update_lights = "Обновление приборов";
            target_all_lights = "Все приборы";
            target_light_count_in_position = "Прибор размещен";
            target_too_old_description = "Эти Bluetooth Bridges устрели. Вы действительно хотите подключить их?";
            targets_add_new_target = "Добавить новую цель";
            targets_add_set_show_legacy_features = "Показать устаревшие функции";
            targets_advanced = "ADVANCED";
            targets_all_lights_desc = "Используя эту цель, вы всегда контролируете все доступные приборы.";
            targets_create_flow_description = "Все приборы в диапазоне начнут мигать. Нажмите кнопку ON / OFF (или ENTER) на тех, которые вы хотите добавить в ЦЕПЬ. Можно назначить более одного прибора на позицию. Просто выберете столько приборов, сколько вы хотите назначить на эту позицию, прежде чем нажимать Далее. СОВЕТ: Вместо этого вы также можете использовать кнопку ON на инфракрасном пульте дистанционного управления.";
            // The maximum number of positions is given as prose here, and
            // targets_edit_flow_set_note states a figure of its own. Each text holds its limit
            // independently, and neither is read from a constant.
            targets_create_flow_description_size = "ЦЕПЬ может иметь до 32 позиций. Вы можете назначить приборы для каждой позиции. Во-первых, выберите количество позиций с помощью кнопок -1 и +1 ниже, затем нажмите ПОДТВЕРДИТЬ, чтобы продолжить. Как только вы подтвердите количество позиций, это не может быть изменено далее.";
            targets_create_sync_description = "Все доступные приборы начнут мигать. Нажмите кнопку ON / OFF (или ENTER) на тех, кого вы хотите добавить в СИНХРО.\n\nСОВЕТ:\nВместо этого вы также можете использовать кнопку ON на инфракрасном пульте дистанционного управления.";
            // The talkback_off and talkback_on descriptions share their opening sentences and
            // differ in how many groups one fixture may join. The on-variant's limit of four
            // matches targets_edit_flow_max_4_sets and targets_edit_flow_light_get_overwritten, so
            // those three texts should change together.
            targets_desc_talkback_off = "На этой странице вы можете объединять приборы в группы. Группа - это несколько приборов, которым могут быть назначены программы. Есть два вида Групп - СИНХРО и ЦЕПЬ (см. ниже). Группа может содержать один или несколько приборов. Но каждый прибор может быть только в одной Группе. Несколько Групп могут быть активны одновременно, и на вкладке «Яркость» можно настроить яркость отдельных Групп.";
            targets_desc_talkback_on = "На этой странице вы можете объединять приборы в группы. Группа - это несколько приборов, которым могут быть назначены программы. Есть два вида Групп - СИНХРО и ЦЕПЬ (см. ниже). Группа может содержать один или несколько приборов. Каждый прибор может находиться максимум в 4 группах. Несколько Групп могут быть активны одновременно, и на вкладке «Яркость» можно настроить яркость отдельных Групп.";
            targets_edit_add_lights_from_list = "Чтобы добавить приборы, нажмите кнопку ON / OFF (или ENTER).";
            targets_edit_flow_light_get_overwritten = "Прибор(ы) уже находятся в 4 группах. Очередное назначение будет перезаписано!";
            targets_edit_flow_max_4_sets = "Каждый прибор может быть может находится одновременно максимум в 4 группах.";
            targets_edit_flow_primary_set_already_assigned = "Прибор(ы) уже добавлены в эту группу. Можно управлять яркостью только той группой, которая стала последней для прибора, в которую он был назначен.\n";
            targets_edit_flow_set_add_lights = "Пожалуйста, выберите приборы, которые вы хотите добавить, затем нажмите OK.";
            targets_edit_flow_set_add_lights_headline = "Добавить приборы";
            targets_edit_flow_set_add_positions_headline = "Добавить позиции";
            targets_edit_flow_set_auto_finished_headline = "Группа создана";
            targets_edit_flow_set_auto_finished_msg = "ЦЕПЬ была успешно создана.\n\nХотите запустить тестовую программу, чтобы проверить правильность расположения?";
            targets_edit_flow_set_note = "ПРИМЕЧАНИЕ:\nЦЕПЬ может иметь до 128 позиций.\nВы можете добавить один или несколько приборов на каждую позицию.";
            targets_edit_flow_set_option1 = "Сначала установите счетчик позиций, затем добавьте приборы.";
            targets_edit_flow_set_option2 = "Выберите приборы из списка и позвольте JaldaLin автоматически установить количество позиций.";
            targets_edit_option_remove_light = "Удалить прибор";
            targets_edit_sync_set_headline = "Приборов в этом СИНХРО";
            // The full and short names of the flow and sync set types hold the same text in this
            // language. They stay separate members, so one can be changed without the other.
            targets_name_flow_set = "ЦЕПЬ";
            targets_desc_flow_set = "Растягивание эффекта на несколько приборов. Приборы создают большую виртуальную линейку с множеством пикселей.";
            targets_name_flow_set_short = "ЦЕПЬ";
            targets_lights = "ПРИБОР(Ы)";
            targets_of = "из";
            targets_positions = "Всего позиций:";
            targets_sets = "ГРУППЫ";
            targets_name_solo_set = "Индивидуальные приборы";
            targets_desc_solo_set = "Добавляет СИНХРО для каждой лампы, чтобы ими можно было управлять индивидуально.";
            targets_name_sync_set = "СИНХРО";
            targets_desc_sync_set = "Синхронизация эффектов на нескольких приборах. Приборы показывают одну и туже стадию выбранного вами эффекта.";
            targets_name_sync_set_short = "СИНХРО";
            targets_name_tapping = "Управление нажатием";
            targets_desc_tapping = "Усовершенствованный инструмент таргетинга для быстрой настройки отдельных приборов.";
            theft_alarm_blink = "Короткая вспышка показывает, что режим охраны активизирован";
            theft_alarm_permanent = "Постоянная тревога";
            theft_alarm_permanent_after2mins = "Через 2 минуты";
            theft_alarm_permanent_never = "Никогда";
            theft_alarm_sensitivity = "Чувствительность";
            // siren lacks the theft_alarm_ prefix of its neighbours but is assigned the same way.
            // Its member name, not its position among the alarm lines, decides which inherited
            // member receives the text.
            siren = "Сирена";
            theft_alarm_siren_delayed = "С ЗАДЕРЖКОЙ";
            theft_alarm_title = "Сигнализация кражи";
            // The \" escapes put literal quotation marks around the settings names, and \n\n
            // separates the two paragraphs. Dropping one of those backslashes would end the string
            // early and the file would not compile.
            location_services_permission = "Приложению необходимо разрешение на использование служб определения местоположения для обнаружения и подключения к доступным устройствам Selmerel в сети.\n\nПожалуйста, включите \"Службы определения местоположения\" в разделе \"Конфиденциальность и безопасность\" в свойствах устройства iOS и дайте приложению разрешение на их использование.";
            // all_target_prefix holds one word with no trailing space, so code that joins it to a
            // target name must insert the separator itself.
            all_target_prefix = "Все";
            // This warning mentions brightness control in its own words. It does not use
            // brightness_header or any other member, so edits to those do not reach it.
            legacy_features_use_alert = "Обратите внимание, что приложение не будет обеспечивать управление яркостью, если вы используете любую из этих устаревших функций.";
        }
    }
}
