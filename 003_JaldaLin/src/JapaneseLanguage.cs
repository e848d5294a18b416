/*
 * Supplies the Japanese text for the app's user-interface strings. It is a subclass of the English
 * language class, and its constructor assigns a Japanese or Latin-script value to each inherited
 * text member, grouped by screen and dialog. The base constructor runs first with the given id,
 * and then every assignment here runs. Any value the base constructor gave one of these members is
 * therefore replaced, while members not named here keep whatever the base supplied. There is no
 * logic beyond this: the hidden ID constant and the constructor are the only members declared
 * here.
 */
using System;

namespace JaldaLin
{
	/// <summary>
	/// Every name assigned in the constructor must already be declared in the base class or above
	/// it. Adding a new key means declaring it there first, or the assignment below will not
	/// compile.
	/// </summary>
	public class JapaneseLanguage : EnglishLanguage
	{
		/// <summary>
		/// The new modifier hides the base class ID constant. Code that reads ID through a
		/// EnglishLanguage-typed expression gets the base value, not "ja".
		/// </summary>
		public new const string ID = "ja";

		/// <summary>
		/// The id goes straight to the base constructor before any string is set. Its default is a
		/// separate "ja" literal rather than the ID constant, so editing ID alone leaves this
		/// default unchanged. A caller can pass another id, such as new JapaneseLanguage("ja-JP"),
		/// and still receive exactly these Japanese strings.
		/// </summary>
		public JapaneseLanguage (string id = "ja") : base (id)
		{
			//////////////////////////////
			// About Screen 
			//////////////////////////////
			about_asia = "アジア";
			about_europe = "ヨーロッパ";
			about_general_manager = "ゼネラルマネージャー";
			about_germany = "ドイツ";
			about_munich = "ミュンヘン";
			about_north_america = "北アメリカ";
			about_show_release_notes = "リリース情報";
			about_technical_support = "テクニカルサポート";

			//////////////////////////////
			// Anti Flicker Screen 
			//////////////////////////////
			antiflicker_description     = "Xシリーズライト（PixelTubeを除く）のPWM周波数はカメラごとに調整することが可能です。ご使用のカメラのフレームレート（fps）を選択し、調整してください。";
			antiflicker_highspeed_pwm   = "ハイスピードPWM（AX5のみ使用可能）";
			antiflicker_title           = "アンチフリッカー";

			//////////////////////////////
			// Backups Screen 
			//////////////////////////////
			backups_createbackup = "新しいバックアップを作成";
			// This value begins with the particle で, so it reads correctly only when the date or
			// time it refers to is placed in front of it. That is the reverse of the English word
			// order, where the value follows the phrase.
			backups_created_at   = "で作成されたバックアップ";
			backups_delete_desc  = "バックアップを削除しますか？";
			backups_new_backup   = "新しいバックアップを作成";
			backups_restore_add        = "追加";
			backups_restore_backup     = "バックアップを復元";
			backups_restore_brightness = "明るさとランタイム";
			backups_restore_colors     = "お気に入り";
			backups_restore_complete   = "全てを復元";
			backups_restore_headline   = "バックアップを復元";
			backups_restore_overwrite  = "削除";
			backups_restore_programs   = "プログラム";
			backups_restore_settings   = "設定";
			backups_restore_targets    = "ターゲット";
			// The gap after 注意 is a single full-width space character (U+3000), not two ASCII
			// spaces. Replacing it changes the string's length and its visual width.
			backups_restore_warning    = "注意　現在の設定を上書きしますか？";

			//////////////////////////////
			// Bluetooth Bridge Fw Updrade
			//////////////////////////////
			obsolete_box_update_artfw2old          = "Bluetooth Bridgeが最新バージョンにアップデートできません！\nバージョンが5.7.23である必要があります。\nAndroidAppからバージョンのアップデートを行ってください。\nOKでJaldaLinに戻る";
			// The \n\n pair leaves one blank line between the question and the note about retrying
			// on the next connection.
			bridge_update_break_message            = "Bluetooth Bridgeのアップデートを中断しますか？\n\n次回Bluetooth Bridgeを接続後に再度アップデートが行われます。";
			bridge_update_desc                     = "Bluetooth Bridgeが最新バージョンにアップデートされるまでお待ちください...";
			// The four box_update error and file texts are short labels with no placeholders. CRC
			// stays as the Latin abbreviation.
			box_update_error_crc                   = "CRCエラー";
			box_update_error_timeout               = "タイムアウトエラー";
			box_update_error_write                 = "書き込みエラー";
			box_update_fileerror                   = "ファイル読み込みエラー";
			bridge_update_header                   = "Bluetooth Bridgeのアップデート";
			bridge_update_powercycle               = "一度Bluetooth Bridgeの電源を入れ直してOKを押してください。";
			bridge_update_rebooting                = "Bluetooth Bridgeを再起動しています...";
			box_update_transmitted                 = "転送済み";
			// The distance uses the single square-unit character ㎝ rather than the two letters c
			// and m. Searches or comparisons for "cm" will not match it.
			bridge_update_try_again                = "もう一度やり直してください。Bluetooth Bridgeが端末から最低でも50㎝離れていることを確認してください。";
			box_update_userbreak                   = "ユーザーによる中断されたアップデート";

			//////////////////////////////
			// Brightness Dialog 
			//////////////////////////////
			brightness_header             = "光量をコントロール";
			// brightness_master keeps the Latin word Master, while the two descriptions below
			// write the same word in katakana as マスター.
			brightness_master             = "Master";
			brightness_master_desc        = "マスター光量は全てのターゲット選択されたライトに適用されます。";
			// This variant names sets instead of target-selected lights. Each of the two
			// descriptions is a complete sentence of its own.
			brightness_master_desc_submaster = "マスター光量は全てのセットに適用されます。";
			brightness_standby_later      = "後で";

			//////////////////////////////
			// Close App Confirmation Dialog
			//////////////////////////////
			close_app_confirmation_desc   = "JaldaLinからログアウトしますか？";

			//////////////////////////////
			// Color Picker
			//////////////////////////////
			color_selmerel_rgb               = "SelmerelRGB";
			color_background               = "バックグラウンド";
			color_black                    = "Black";
			color_choose_gel_type          = "フィルターの種類を選択";
			color_cie                      = "CIE 1931";
			color_cie_popup_message        = "以下のCIE 1931カラーコーディネートに入ります：";
			// color_indexed is the only value in this constructor with a composite-format
			// placeholder. Passed to string.Format with an index of 3, it yields "C3". Any
			// rewording must keep the {0}, or the index disappears from the output.
			color_indexed                  = "C{0}";
			color_lightness                = "明度";
			color_srgb                     = "S-RGB";
			color_srgb_popup_message       = "以下のsRGBカラーに入ります：";
			color_toaddacolor              = "カラーを追加する";

			//////////////////////////////
			// Colors Activity
			//////////////////////////////
			connection_bluetooth_disabled  = "Bluetoothが無効になっています。有効にしますか？";

			//////////////////////////////
			// Encoder Labels
			//////////////////////////////
			dmx_channel_amber              = "Amber";
			dmx_channel_blue               = "Blue";
			dmx_channel_brightness         = "明るさ";
			dmx_channel_cct                = "色温度";
			dmx_channel_dimmer             = "ディマー";
			dmx_channel_dimmer_curve       = "ディマーカーブ";
			dmx_channel_direction          = "方向";
			dmx_channel_fade               = "フェード";
			dmx_channel_green              = "Green";
			dmx_channel_index_color        = "Lee Color";
			dmx_channel_offset             = "オフセット";
			dmx_channel_program            = "プログラム";
			dmx_channel_red                = "Red";
			dmx_channel_restart_program    = "プログラムのリスタート";
			dmx_channel_size               = "サイズ";
			dmx_channel_speed              = "スピード";
			dmx_channel_strobe             = "ストロボ";
			dmx_channel_white              = "White";

			//////////////////////////////
			// Dmx Profile Search Activity
			//////////////////////////////
			dmx_profile_search_page_title        = "DMXプロファイル検索";
			dmx_search_button                    = "番号からDMXプロファイルを探す";

			//////////////////////////////
			// DMX Main Settings Dialog
			//////////////////////////////
			dmx_settings_ac_failure_title  = "AC";
			// The five dimmer curve names stay as uppercase Latin words, and the AC title above is
			// also Latin only.
			dmx_settings_dimmer_curve_fast    = "FAST";
			dmx_settings_dimmer_curve_halogen = "HALOGEN";
			dmx_settings_dimmer_curve_standard = "STANDARD";
			dmx_settings_dimmer_curve_theater = "THEATER";
			dmx_settings_dimmer_curve_tv      = "TV";
			//overlays
			dmx_settings_sending_1        = "接続済みのライトがフラッシュします。";
			dmx_settings_sending_2        = "設定を適用したいライトのON/OFF（またはENTER）ボタンを押します。";

			// The text App制御 also appears in lights_input_app_control. ライト側設定 is likewise repeated
			// in dmx_settings_on_failure_standalone and lights_input_standalone, and each copy
			// must be edited separately.
			dmx_settings_input_source_app_control = "App制御";
			dmx_settings_input_source_art3_dmx    = "ART3 DMX";
			dmx_settings_input_source_auto        = "Auto";
			dmx_settings_input_source_crmx        = "CRMX Wireless DMX";
			dmx_settings_input_source_standalone  = "ライト側設定";
			dmx_settings_input_source_title       = "入力切替";
			dmx_settings_input_source_wired_dmx   = "DMX有線";

			dmx_settings_on_ac_failure_option_ignore     = "自動DC切替";
			// dmx_settings_on_failure_blackout shares 消灯 with program_tile_blackout and
			// programs_blackout further down.
			dmx_settings_on_failure_blackout         = "消灯";
			dmx_settings_on_failure_emergency_light  = "非常点灯";
			dmx_settings_on_failure_hold             = "動作を持続";
			dmx_settings_on_failure_power_off        = "電源OFF";
			dmx_settings_on_failure_standalone       = "ライト側設定";
			dmx_settings_on_failure_title            = "DMX消失";
			dmx_settings_pixel_order_title           = "Table";
			dmx_settings_pixel_type                  = "ランプの種類";
			dmx_settings_pixels_title                = "ピクセル";
			dmx_settings_send_instuction             = "送信後に設定を適用したいライトのON/OFF（またはENTER）ボタンを押します。";
			dmx_settings_send_wait_message           = "送信中です。お待ちください...";
			dmx_settings_start_from_title            = "DMXアドレス";
			dmx_settings_strobes_title               = "ストロボ";
			dmx_settings_strobes_title_multiple      = "マルチプル";
			dmx_settings_strobes_title_none          = "なし";
			dmx_settings_strobes_title_on            = "On";
			dmx_settings_strobes_title_single        = "シングル";

			//dmx echoes
			dmx_warning_titan_wired_dmx_3             = "有線制御されたライトは適用されません";
			// The listed start addresses step by 128 each time: 1+128=129, 129+128=257 and
			// 257+128=385. That gives four fixed blocks written into the text.
			dmx_warning_titan_wired_dmx_address_2     = "スタートアドレス1、129、257、385の有線DMX制御されたライトのみ適用";

			//////////////////////////////
			// Edit Flow Helper Dialog
			//////////////////////////////
			edit_flow_proceed              = "これでよろしいですか？";

			//////////////////////////////
			// HSI/CHSV/HSV editor
			//////////////////////////////
			editor_brightness              = "明るさ";
			editor_chaser_bpm              = "Auto BPM";
			editor_chaser_emphasis         = "強調";
			editor_chaser_movement         = "ムーブメント";
			editor_chaser_softness         = "ソフト";
			editor_chaser_title            = "カラーを追加するチェイサー";
			editor_crossfade               = "クロスフェード";
			editor_fadein                  = "フェードイン";
			editor_flash                   = "ボタン";
			editor_flash_flash             = "フラッシュ";
			// editor_flash_latch and program_tile_latched both read 継続. The two description
			// strings further down explain the flash and latch behaviours as a pair.
			editor_flash_latch             = "継続";
			editor_flash_release           = "リリースディレイ";
			// This description refers to the release delay set by editor_flash_release, which is
			// described as a running time that ends with the configured delay.
			editor_flash_text_flash        = "エフェクトはタイルがタップし続けられている間動作します。設定されたディレイにあわせて停止します。";
			editor_flash_text_latch        = "タイルをタップし続けなくてもエフェクトが動作します。";
			editor_hsi_dimming             = "ディミング";
			editor_hsi_green               = "Green";
			editor_hsi_hue                 = "色相";
			editor_hsi_saturation          = "彩度";
			editor_speed                   = "スピード";
			editor_strobe                  = "ストロボ";
			editor_strobe_random           = "ランダムストロボ";
			// The random strobe speeds join the katakana ランダム to Latin words. FAST is uppercase,
			// while Medium and Slow are in title case.
			editor_strobe_random_fast      = "ランダムFAST";
			editor_strobe_random_medium    = "ランダムMedium";
			editor_strobe_random_slow      = "ランダムSlow";

			//////////////////////////////
			// Effect names
			//////////////////////////////
			effect_double                     = "Double Running";
			effect_doubleflag                 = "Double Flag Running";
			effect_fade1color                 = "One Color Fade";
			effect_fade2colors                = "Two Color Fade";
			effect_fade3colors                = "Three Color Fade";
			effect_fade4colors                = "Four Color Fade";
			effect_flag                       = "Flag Running";
			effect_fourcolor_random           = "Four Positions Chaser";
			effect_group_fade                 = "Fade";
			effect_group_fire                 = "Fire";
			effect_group_rainbow              = "Rainbow";
			effect_group_random_moving        = "Moving Chaser";
			effect_group_random_moving_with_bg = "Chaser with Background";
			effect_group_random_simple        = "Static Chaser";
			effect_group_runner               = "Running";
			effect_group_spiral               = "Spiral";
			effect_group_static               = "Static";
			effect_moving_random              = "Moving Chaser";
			// The tab before this value is whitespace in the source only. The string itself starts
			// directly with the letter M.
			effect_moving_strobe_with_background =	"Moving Strobe with Background";
			effect_onecolor_random            = "One Position Chaser";
			effect_ramdom_with_background     = "Chaser with Background";
			effect_random_moving_strobe       = "Moving Strobe";
			effect_simple                     = "Simple Running";
			effect_spiral2color               = "Spiral Two Colors";
			effect_spiral4color               = "Spiral Four Colors";
			effect_static1color               = "One Color Static";
			effect_static2colors              = "Two Color Static";
			effect_static3colors              = "Three Color Static";
			effect_static4colors              = "Four Color Static";
			effect_twocolor_random            = "Two Positions Chaser";
			effect_twocolors                  = "Two Color Running";

			//////////////////////////////
			// General
			//////////////////////////////
			general_jaldalin             = "JaldaLin";
			// Several general values repeat. general_speed_stop and general_stop are both 停止. The
			// minute and second pairs give the same text for the short and the plural forms,
			// because Japanese does not inflect these words.
			general_cancel                 = "取消";
			general_confirmation           = "これでよろしいですか？";
			general_done                   = "決定";
			general_failed                 = "失敗しました";
			general_fps                    = "fps";
			// general_from, general_of and general_to are bare particles. Text built as noun plus
			// particle reads naturally, but a pattern that puts them before the noun, as English
			// from, of and to do, will read out of order.
			general_from                   = "から";
			general_hz                     = "Hz";
			general_light_s                = "ライト";
			general_name                   = "名前";
			general_next                   = "次へ";
			general_no                     = "いいえ";
			general_of                     = "の";
			general_off                    = "OFF";
			general_ok                     = "OK";
			general_on                     = "ON";
			general_please_wait            = "お待ちください...";
			general_prev                   = "前";
			general_retry                  = "リトライ";
			general_save                   = "セーブ";
			general_send                   = "送信";
			general_speed_stop             = "停止";
			general_stop                   = "停止";
			general_success                = "成功";
			general_time_minute_short      = "分";
			general_time_minutes           = "分";
			general_time_second_short      = "秒";
			general_time_seconds           = "秒";
			general_timeout                = "タイムアウト";
			general_to                     = "へ";
			general_yes                    = "はい";

			//////////////////////////////
			// Grid Edit Screen
			//////////////////////////////
			grid_arrange_tiles             = "タイルを移動";
			grid_edit                      = "編集";
			grid_edit_tile                 = "タイルを編集";
			grid_insert_page_left          = "左にページを挿入";
			grid_insert_page_right         = "右にページを挿入";
			grid_position_auto_place       = "自動配置";
			// The \n\n separates the warning that every program on the page will be erased from
			// the final yes/no question.
			grid_remove_not_empty_page_confirmation = "ページにプログラムがあります。削除を選択するとページ上のプログラムは全て消去されます！\n\n削除しますか？";
			grid_remove_page               = "ページを削除";
			grid_remove_selected_tiles     = "選択されたタイルを削除";
			grid_remove_tile               = "タイルを削除";
			grid_rename_tile               = "タイル名編集";

			//////////////////////////////
			// Color Programs Screen
			//////////////////////////////
			hint_backup                    = "新規バックアップを作成";
			hint_close_colorpicker         = "カラーピッカーを閉じる";
			hint_connect_btb               = "Bluetooth Bridgeを接続";
			hint_connect_open_launcher     = "ライトをコントロール";
			hint_doubletap_slider          = "フェーダーをダブルタップ";
			// The tab padding here is layout only, like the spaces used elsewhere, and does not
			// become part of the value.
			hint_editor					   = "カラーピッカーを展開";
			hint_multi_target              = "古いファームウェアをご使用で複数のターゲットを選択している場合、ラグが起こる可能性があります。";
			hint_programs                  = "ライトにプログラムを送るにはタイルをタップしてください。";
			// The \n\n splits the dancer-tile explanation into two paragraphs. Tap Sync is kept in
			// Latin script, matching program_tile_tapsync and programs_tap_sync.
			hint_tapsync                   = "ダンサーマークのプログラムはダンスフロアでのライティングのために用意されています。\n\nBluetooth Bridgeは音楽に合わせて自動的にスピードを調整します。手動でスピードを調整するにはTap Syncボタンを使用します。";
			hint_targets                   = "全ライトにエフェクトを送信しています。\n\nこちらをタップして選択したライトをターゲットにします。";
			hint_useditor				   = "カラーとエフェクトをカスタマイズ";

			//////////////////////////////
			// Layering Screen
			//////////////////////////////
			layers_add_layer               = "レイヤーの追加";
			layers_burn_duration           = "動作間隔";
			layers_color_change_speed      = "カラーチェンジスピード";
			layers_crossfade_speed         = "クロスフェードスピード";
			layers_delete_layer            = "レイヤーの削除";
			layers_delete_this_layer       = "このレイヤーを削除する";
			layers_edge                    = "エッジ";
			layers_edge_fade               = "エッジフェード";
			// layers_effect_parameters and layers_layer_geometry are uppercase English headings.
			// The layers_fx effect names are likewise left in English.
			layers_effect_parameters       = "EFFECT PARAMETERS";
			layers_fade                    = "フェード";
			layers_flicker                 = "フリッカー";
			layers_fx_chaser               = "Chaser";
			layers_fx_fire                 = "Fire";
			layers_fx_fireworks            = "Fireworks";
			layers_fx_fluorescent          = "Fluorescent";
			layers_fx_gradient             = "Gradient";
			layers_fx_paparazzi            = "Paparazzi";
			layers_fx_police               = "Police";
			layers_fx_random_color         = "Random Color";
			layers_fx_tv                   = "TV";
			layers_fx_welding              = "Welding";
			layers_fx_zebra                = "Zebra";
			layers_last_active_layer_delete_alert = "最後に動作したプログラムレイヤーが削除できません";
			layers_layer_geometry          = "LAYER GEOMETRY";
			layers_layered_effects         = "レイヤーエフェクト";
			layers_length                  = "長さ";
			layers_loop                    = "ループ";
			// layers_never uses なし, the same text as dmx_settings_strobes_title_none.
			layers_never                   = "なし";
			layers_one_pixel               = "One Pixel";
			layers_pattern                 = "パターン";
			layers_phase                   = "フェイズ";
			layers_photographer_count      = "フォトグラファーカウント";
			layers_post_delay              = "ポストディレイ";
			layers_repeat                  = "リピート";
			// This is one long message with no line breaks. It names three remedies in a row:
			// fewer layers, deleting, or saving another way.
			layers_restore_backup_failed   = "最大レイヤー数を超えたため、追加機能でプログラムの保存ができません。レイヤーを減らすか、削除を行って別の方法で保存してください。";
			layers_segment_count           = "セグメントカウント";
			layers_start                   = "スタート";
			layers_startup                 = "スタートアップ";
			layers_sync                    = "Sync";
			layers_sync_segments           = "Sync segment";
			layers_use_pallet              = "パレットを使用する";
			layers_user_colors             = "User colors";

			//////////////////////////////
			// Lights Screen
			//////////////////////////////
			lights_ac_fail                 = "AC消失";
			// lights_ac_fail is the short label, while lights_ac_failed is a full sentence about
			// the same event.
			lights_ac_failed               = "ACの信号が消失しました";
			lights_autoaddress             = "Auto Address";
			lights_battery_cycles          = "バッテリーサイクル：";
			// lights_change_master_pin_headline, lights_enter_master_pin and
			// lights_master_pin_change carry identical text ending in a full-width colon.
			lights_change_master_pin_headline = "Master PINの変更：";
			lights_change_master_pin_text  = "Master PINは盗難防止アラームがオンでもライトの設定の一部を素早くリセットできます。Radio PINが不明でも機能します。";
			lights_change_name_header      = "ライト名変更";
			lights_change_name_text        = "ライト名はライト内部に保存されるため、他のデバイスでJaldaLinを使用しても名前は変わりません。";
			lights_connected_lights        = "接続済みのライト";
			lights_crmx_not_paired         = "CRMXが繋がっていません";
			lights_crmx_unpair_headline    = "ライトの接続を切る";
			// The \n\n puts the relinking instructions in a separate paragraph after the unlink
			// question.
			lights_crmx_unpair_text        = "DMX送信機からアンリンクしますか？\n\n再度リンクする場合はインプットを検出モードかCRMXモードに設定後、送信機側のリンクボタンを押して下さい。";
			lights_current_master_pin      = "現在のMaster PIN";

			//Dialogs
			lights_dmx_address             = "Address";
			// lights_dmx_failure repeats DMX消失 from dmx_settings_on_failure_title.
			lights_dmx_failure             = "DMX消失";
			lights_dmx_preview             = "プレビュー";
			lights_dmx_report              = "レポート";
			lights_dmx_settings_header     = "DMX設定";
			lights_dmx_strobe              = "ストロボ";
			lights_dmx_table               = "テーブル";

			lights_dmx_wizard_address      = "スタートアドレス";
			// The wizard strings read in sequence: enter a start address, then the headline about
			// assigning addresses in order, then the success message.
			lights_dmx_wizard_enter_address = "最初にスタートアドレスを入力してください。";
			lights_dmx_wizard_headline     = "順番にアドレスを割り当てる";
			lights_dmx_wizard_success      = "アドレスが割り当てられました！";

			lights_enter_master_pin        = "Master PINの変更：";
			lights_filter_header           = "フィルター";
			lights_hide_service_info       = "サービス情報を閉じる";

			lights_input_app_control               = "App制御";
			lights_input_selmerel_wireless_dmx       = "SELMEREL WIRELESS DMX";
			lights_input_crmx                      = "CRMX";
			// The lights_input_crmx status labels are short nouns with no placeholders, so any of
			// them can stand alone.
			lights_input_crmx_no_dmx               = "DMXが見つかりません";
			lights_input_crmx_no_signal            = "信号がありません";
			lights_input_crmx_not_paired           = "接続されていません";
			lights_input_crmx_not_supported        = "対応していません";
			lights_input_crmx_signal               = "信号";
			lights_input_crmx_standby              = "スタンバイ";
			lights_input_crmx_updating             = "アップデート";
			lights_input_detecting_input_source    = "インプットソースの検出";
			lights_input_standalone                = "ライト側設定";
			lights_input_xlr_dmx                   = "XLR DMX";

			lights_master_pin_change       = "Master PINの変更：";
			lights_master_pin_dont_match   = "PIN";
			lights_master_pin_failed       = "PINが違います！";
			lights_master_pin_not_set      = "Master PINが設定されていません！タップで設定";
			lights_new_master_pin          = "新規Master PIN";
			lights_new_master_pin_confirm = "新規Master PINを確認";
			lights_powered_off             = "電源OFF";
			lights_pwm_freq                = "PWM周波数";

			lights_reset_headline          = "リセット";
			lights_reset_text              = "ライトの設定をリセットしますか？";
			lights_runtime_hour            = "時間";
			lights_runtime_max             = "MAX";
			lights_selected                = "選択されたライト";
			lights_sending_to_lights       = "ライトに送信";
			// で分類 is a suffix. The sort key has to come before it to form a phrase meaning sorted
			// by that key.
			lights_sort_header             = "で分類";
			lights_talkback_hint           = "接続済みのライトを表示するにはtalkback+をONにする必要があります。";

			//Legacy Firmware Updrade
			lights_update_auto             = "Auto Update";
			// The \n\n separates the note that stopping will not harm the light from the note that
			// the update can resume at any time.
			lights_update_disable_autoupdate= "実行中のアップデートを中断します。ライトにダメージをあたえることはありません。\n\nアップデートはいつでも再開可能です。";
			lights_update_disable_autoupdate_headline = "Auto Updateオフ";
			lights_update_enable_autoupdate = "ライトのアップデートが間もなく始まります。";
			lights_update_enable_autoupdate_headline = "Auto Updateオン";

			lights_update_legacy_description = "以下のライトからアップデートを行いたいものを選択してください：";

			lights_update_legacy_finished_info = "アップデートが終了しました。ライトが再点灯しない場合、再生ボタンを押すか、アップデートが止まった位置までスライドさせてください。";
			lights_update_legacy_hw        = "INFOメニューからシリアルナンバーを確認してください。｛0｝の右側が読める場合はこのバージョンを選択してください。";

			// One \n\n and then a single \n split this text into three blocks. The first block
			// says the light is ready; the other two explain when manual updating should be used
			// and what happens if it fails.
			lights_update_legacy_loaded    = "ライトのアップデート準備が完了しました。次へを押して進みます。\n\n手動ファームウェアアップデートを行います。この機能はライトがブートローダーで動かなくなった場合、または別の理由で当社のサービスから要求された場合にのみ使用してください。それ以外の場合は、バックグラウンドアップデートを使用してください。（talkback+をオンにすることでこのボタンが表示されます）\n手動アップデートは通常時間がかかります。また、適切に行われなかった場合、再度適切に実行されるまでライトが機能しなくなりますのでご注意ください。";
			lights_update_legacy_start_al6 = "ライトの電源をオフにし、AC電源を抜き、再度差し込んでください。ライトは通常通りに起動しません。;LCDディスプレイのみオンになることがあります。\n進むには次へを押します。";
			lights_update_legacy_start_ax  = "ライトの電源をオフにし、再度オンにします。ライトのディスプレイにBOOTCODEメッセージが表示され、フラッシュが消え、アップデートを続行するように求められます。\n進むには次へを押します。";
			lights_update_legacy_start_onebutton = "ライトの電源をオフにし、再度オンにします。ライトは通常通りに起動しません。;インジケーターLEDのみがオンになることがあります。\n進むには次へを押します。";
			lights_update_legacy_start_onebutton_ax = "ライトの電源をオフにし、再度オンにします。ライトは赤で点灯します。その後、緑で点滅を開始します。\n進むには次へを押します。";
			lights_update_legacy_talkback  = "talkback+が搭載されたライトはバックグラウンドで自動的にアップデートが行われます。talkback+が搭載されていないライトをアップデートするには、最初にtalkback+をオフにしてください。";

			// The four lights_update_legacy_wait messages are per device variant, and each ends
			// with the same closing sentence after \n\n. A change to that sentence has to be
			// repeated in all four.
			lights_update_legacy_wait_al6  = "アップデートの間はLCDディスプレイにフリッカーが起こる場合があります。アップデートが終わった後にLCDディスプレイがゆっくりと点滅する場合はもう一度行ってください。ライトのそばにBluetooth Bridgeを置くこともお試しください。\n\nアップデートが終了すると、ライトは通常通り点灯します。";
			lights_update_legacy_wait_ax   = "アップデートの間はライトのディスプレイに表示されるプログレスバーを確認することも可能です。プログレスバーが止まった場合、再開されるまで巻き戻しボタンをタップします。ライトのそばにAsteraBoxを置くこともお試しください。\n\nアップデートが終了すると、ライトは通常通り点灯します。";
			lights_update_legacy_wait_onebutton = "アップデートの間はLCDディスプレイにフリッカーが起こります。アップデートが終わった後にLCDディスプレイがゆっくりと点滅する場合はもう一度行ってください。ライトのそばにAsteraBoxを置くこともお試しください。\n\nアップデートが終了すると、ライトは通常通り点灯します。";
			lights_update_legacy_wait_onebutton_ax = "アップデートの間はライトは緑とオレンジで点滅します。止まった場合は再開されるまで巻き戻しボタンをタップしてください。ライトのそばに Bluetooth Bridgeを置くこともお試しください。\n\nアップデートが終了すると、ライトは通常通り点灯します。";

			// These four values are the update status labels: reset needed, older, current and
			// uploading.
			lights_update_to_reset         = "再起動が必要です";
			lights_update_to_update        = "過去";
			lights_update_up_to_date       = "最新";
			lights_update_uploading        = "アップデート中";
			lights_updating_lights_failed  = "ライトに送信できませんでした。";

			// The this qualifier does not change what is assigned. This line sets an inherited
			// member exactly as the bare assignments do.
			this.menu_manuals = "マニュアル";

			//////////////////////////////
			// MainActivity
			//////////////////////////////
			not_connected_dialog_desc      = "Bluetooth Bridgeが接続されていません。接続後、もう一度お試しください。";
			// The \n splits the alarm text into two lines. The PIN 0000 is named literally as the
			// value that is not allowed.
			pref_alarm_pin_dialog_desc     = "アラームを使用するにはまずライトに0000以外のRadio PINを設定してください。\nRadio PINは後でアラームを無効にする際に必要になります。Radio PINがなければ、後でアラームを無効ができず、ライトの電源を正常にオフにすることもできません。";
			pref_alarm_pin_dialog_title    = "Radio PINを設定";
			program_scene_edit             = "シーン編集";
			// Program tile names are mostly kept in English. program_tile_fade_white_flash and
			// program_tile_spiral_white_flash share the text "White Flash".
			program_tile_2_2_fast          = "2/2 Fast";
			program_tile_2_2_time          = "2/2 Time";
			program_tile_4_4_fast          = "4/4 Fast";
			program_tile_4_4_time          = "4/4 Time";
			program_tile_blackbeat         = "Blackbeat";
			program_tile_blackout          = "消灯";
			program_tile_blue_flash        = "Blue Flash";
			program_tile_blue_pulse        = "Blue Pulse";
			program_tile_break             = "Break";
			program_tile_break_red_blue    = "Break Red/Blue";
			program_tile_colored_flash     = "Colored Flash";
			program_tile_colored_strobe    = "Colored Strobe";
			program_tile_colorful          = "Colorful";
			program_tile_fade_white_flash  = "White Flash";
			program_tile_fast_strobe       = "Fast Strobe";
			program_tile_fire              = "Fire";
			program_tile_garden            = "Garden";
			program_tile_hold_to_flash     = "エフェクト動作中";
			program_tile_ice               = "Ice";
			program_tile_just_red          = "Just Red";
			program_tile_latched           = "継続";
			program_tile_layers_fireworks  = "Fireworks";
			program_tile_layers_fluorescent_tube = "蛍光灯";
			program_tile_layers_gradient   = "Gradient";
			program_tile_layers_kit        = "Kit";
			program_tile_layers_multi_layers = "マルチレイヤー";
			program_tile_layers_paparezzi  = "Paparazzi";
			program_tile_layers_police     = "Police";
			program_tile_layers_police_eu  = "Police EU";
			program_tile_layers_process    = "Process";
			program_tile_layers_process_red_lights = "Process Red Lights";
			program_tile_layers_process_with_static = "Process with Static";
			program_tile_layers_television = "Television";
			program_tile_pulse             = "Pulse";
			program_tile_rainbow           = "Rainbow";
			program_tile_screaming_slow    = "Screaming Slow";
			program_tile_slow_movements    = "Slow Movements";
			program_tile_slow_strobe       = "Slow Strobe";
			program_tile_spiral_white_flash = "White Flash";
			program_tile_strobe_flash      = "Strobe Flash";
			program_tile_strobeflash       = "Strobe-Flash";
			// The two swipe hints describe gestures on program tiles: a swipe to change speed, and
			// an upward swipe to latch.
			program_tile_swipe_to_change_speed = "スワイプでスピード調整";
			program_tile_swipe_to_latch    = "上にスワイプで継続";
			program_tile_tapsync           = "Tap Sync";
			program_tile_techno            = "Techno";
			program_tile_universal_party   = "Universal Party";
			program_tile_universal_slow    = "Universal Slow";
			program_tile_wedding           = "Wedding";
			programs_add_captured          = "現在のエフェクトを複製";
			programs_add_captured_description = "選択中のエフェクトをコピーして新規タイルとして保存します。";
			programs_add_function          = "機能を追加";
			programs_add_new_description   = "赤のスタティックエフェクトで新規プログラムを作成します。プログラムを変更するには選択後にエディターを開きます。";
			programs_add_program           = "プログラムを追加";
			programs_blackout              = "消灯";
			programs_blackout_description  = "消灯の機能のタイルを追加します。タップでライトの消灯、再点灯が可能です。";

			programs_new_program           = "新規プログラム";
			programs_select_position_desc  = "新規プログラムの位置を選択";
			programs_static_red_program    = "Static Red Program";
			programs_strobe_flash          = "ストロボフラッシュ";
			programs_strobe_flash_description= "ストロボフラッシュの機能のタイルを追加します。ランニングエフェクトにストロボを足すことが可能です。タイルをスワイプすることでスピード調整も可能です。";
			programs_tap_sync              = "Tap Sync";
			programs_tap_sync_description  = "Taq Syncの機能のタイルを追加します。BPMに対応したプログラムを効果的に管理できるようになります。";
			reset_lights_button            = "ライトのリセット";
			reset_lights_crmx_unpair       = "CRMXのアンリンク";
			// This value ends with a trailing \n, so anything joined after it starts on a new
			// line.
			reset_lights_desc              = "イベントの終了後、都度リセットをかけることをおすすめします。Radio PINは変わりません。\n";
			reset_lights_headline          = "ライトのリセット/アンリンク";
			// After \n\n, the ヒント： label is followed by its own \n, which places the
			// remote-control tip on a separate line.
			reset_lights_instruction       = "全てのライトがフラッシュします。リセットを行いたいライトのON/OFFボタン（またはENTER）ボタンを押してください。\n\nヒント：\n赤外線リモコンのONボタンを押すことも可能です。";
			reset_lights_reset_settings    = "リセット";

			// rf_region_mhz is a bare unit label. The rf_region_option values are country or
			// region names only.
			rf_region_mhz                  = "MHz";
			rf_region_option_eu            = "ヨーロッパ";
			rf_region_option_is            = "イスラエル";
			rf_region_option_jp            = "日本";
			rf_region_option_ko            = "韓国";
			rf_region_option_ru            = "ロシア";
			rf_region_option_si            = "シンガポール";
			rf_region_option_us            = "アメリカ、オーストラリア";
			rf_region_popup_title          = "無線使用地域";
			rf_region_russian_box_warning  = "このBluetooth Bridgeはロシアでのみ使用できます";
			rf_region_title                = "地域を選択";
			rf_region_warning1             = "設定を間違えると国ごとの電波法に抵触する可能性があります。ご注意ください。";
			rf_region_warning2             = "ご不明の場合はキャンセルをタップし、Asteraにお問い合わせください。";

			scenes_add_scene               = "シーンを追加";
			// Both scenes_edit_scene and targets_positions end with a full-width colon, so
			// whatever is appended follows it directly without a space.
			scenes_edit_scene              = "シーンを編集：";
			scenes_new_scene_name          = "新規シーンを作成";
			scenes_page_create_description = "左側のアイコンをタップしてシーンに追加するターゲットを選択します。太陽アイコンをタップして明るさのレベルを保存することも可能です。";
			scenes_page_create_not_possible = "シーンを作成するには、最初にセットを作成してください。";
			scenes_page_create_title       = "新規シーンを作成";
			scenes_page_edit_description   = "左側のアイコンをタップしてターゲットの選択もしくは選択解除をします。太陽アイコンをタップして明るさ選択を変えることも可能です。\n\n右上のチェックマークをタップせずに戻って変更の破棄をします。";
			scenes_page_edit_title         = "シーンを編集";
			scenes_program_linked          = "リンク済";
			scenes_program_modified        = "変更済";

			// The two \n\n pairs make three paragraphs: the feature, a note limiting it to
			// firmware 5.2.0 or later, and the fallback runtimes of 5, 8 and 12 hours.
			seamless_dialog_description    = "Seamless Runtimeランタイムを設定することで、5時間/8時間/12時間の設定を超えて1時間間隔でライトの最小ランタイムを変更できます。\n\n注意:\nファームウェアバージョンの5.2.0以降のXシリーズのライトのみがこの機能に対応します。\n\n他の全てのライトは、最適な5時間、8時間、12時間のランタイムが自動的に設定されます。使用前にライトが完全に充電されていることをご確認ください。完全に充電されていない場合、ライトが設定したランタイムに達成できないことがあります。ランタイムは充電後の最初の電源投入からカウントされます。";

			//Sidebar
			sidebar_about                  = "About";
			// The sidebar section headings are uppercase English, while the sidebar entries beside
			// them are translated.
			sidebar_actions_for_all_lights = "ACTIONS FOR ALL LIGHTS";
			sidebar_add_asterabox          = "SelmerelBoxを追加する";
			sidebar_add_btb_light          = "BTBライトを追加する";
			sidebar_advanced_actions       = "ADVANCED ACTIONS";
			sidebar_allow_seamless_runtime = "Seamless Runtimeランタイムを許可する";

			//Antenna Test
			sidebar_antenna_test_description = "アンテナテストシーケンスを送信中です。電波の範囲内の全ライトは1秒ごとに色が変わります。ライトからゆっくりと離れて、どの距離でライトの色の変化が止まるか確認してください。5ｍ以下で止まった場合、アンテナが壊れていることが考えれらます。Asteraの販売店か、Asteraのサービスセンターにお問い合わせ管い。";
			sidebar_antenna_test_title     = "アンテナテスト";
			sidebar_app_settings           = "APP設定";
			sidebar_backup_and_restore     = "バックアップと復元";
			sidebar_btb_floating_menu_disconnect = "切断";
			sidebar_btb_floating_menu_manage = "このブリッジを管理";
			sidebar_btb_floating_menu_unbond = "このブリッジを切断";
			sidebar_btb_floating_menu_delete = "このBTBを削除する";
			sidebar_btb_floating_menu_unbond_and_delete = "このBTBをアンバインドして削除する";
			sidebar_connect_bluemode       = "接続のためにはライトを再度ブルーモードにする必要があります。電源ボタンを長押ししてください。";

			sidebar_connect_failed         = "｛0｝の接続に失敗しました。\n\n以下の手順が問題解決に役立ちます。一つずつ実行してください。それでも接続が機能しない場合は、次の手順に進みます。:\n1)｛0｝の電源がオンになっていることを確認する\n2)｛0｝の電源をオフにしてから再度オンにし、接続を再度押す:\n3)｛0｝の接続を解除し、再度接続する｛1｝最初にBluetoothの設定画面から削除する\n4)デバイスの再起動を行う（Bluetoothの不具合が改善されます）";
			sidebar_connect_failed_btb_addendum = "ブルーモードに設定してください、";

			sidebar_connect_radio_pin_zero = "ライトを接続する前に定期的にRadio PINをデフォルトの0000から変更していただくことをおすすめします。これにより電波の範囲内の他のシステムとの干渉を防ぐことができます。";
			sidebar_connecting             = "接続中...";

			sidebar_disable_auto_bpm       = "オートBPMを無効にする";
			sidebar_dmx_configuration      = "DMX設定";
			sidebar_dmx_configurator       = "DMX設定";
			sidebar_enter_standby          = "スタンバイモードに移行";
			sidebar_enter_standby_title    = "ENTER STANDBY";
			sidebar_factory_reset          = "JaldaLinファクトリーリセット";
			sidebar_factory_reset_description = "OKを選択するとJaldaLinを初期設定に戻します。よろしいですか？";
			sidebar_keep_screen_on		   = "Keep Screen On";
			sidebar_leave_standby          = "スタンバイモード解除";
			sidebar_lights_background_update = "ライトバックグラウンドアップデート";
			// This value starts with の, so the number or name of the lights being linked has to be
			// placed in front of it.
			sidebar_lights_in_range_link   = "のライトと接続中";
			sidebar_lights_pair_message    = "ペアリングの前に、ライトがブルーモードになっていることをご確認ください。ブルーモードにするには接続を行うライトのON/OFFボタンを3秒ほど長押しします。（青のフラッシュが始まります）次にOKを押します。\n\n代わりにライト側のメニューから直接Radio PINを設定することも可能です。";
			sidebar_lights_pair_title      = "ライトの接続";
			sidebar_manage_btb             = "Bluetooth Bridgeの管理";
			sidebar_manage_btbs            = "複数のBluetooth Bridgeの管理";
			sidebar_manual_for_dmx         = "V3の共通カラー用のDMXバリュー";
			// The \n separates the description of master reset from the instruction to enter the
			// Master PIN.
			sidebar_master_reset_lights_message = "マスターリセットはRadio PINが不明でも複数台のライトを素早くリセットさせることが可能です。\n始めるにはリセットを行いたいライトのMaster PINを入力します。";
			sidebar_master_reset_lights_progress_message = "Master PINがマッチしたすべてのライトが点滅します。リセットを行いたいライトのON/OFF（またはENTER）ボタンを押してください。\n\nリセットを確認するためにライトが明るい白色の点滅をします。\n\n注意：\n\n赤外線リモコンのONボタンを代わりに使用することも可能です。";
			sidebar_master_reset_lights_title = "マスターリセットライト";
			sidebar_minimum_runtime        = "MINIMUM RUNTIME";

			sidebar_no_btb_paired_button_text = "接続されているBluetooth Bridgeがみつかりません。接続するにはタップしてください。";
			sidebar_pair_with_lights       = "ライトを接続";
			sidebar_radio_pin              = "Radio PIN";
			// The description asks for a four-digit Radio PIN that must match on the lights and
			// the controller. It is text only, and nothing here checks the length.
			sidebar_radio_pin_description  = "ライトのセットアップを類似干渉から守るため、4桁のRadio PINを設定してください。ライトとコントローラーのRadio PINは同一である必要があります。Radio PINを設定した後にコントローラーとライトのペアを行います。";

			//Sidebar reset lights unpair CRMX
			sidebar_reset_lights_unpair_crmx = "ライトをリセット / CRMXをアンリンク";

			//runtime
			sidebar_runtime_desc           = "バッテリーで駆動させると、ランタイムに併せて光量を調整します。";

			sidebar_scene_deletes_target_selection = "ターゲットセレクションからシーンを消します。";

			sidebar_searching_bridges      = "近くの Bridgeを探しています...";

			sidebar_send_to_all_lights     = "全ライトに送信";
			sidebar_show_quickstart        = "クイックスタートをみる";
			// sidebar_standby_at is the bare particle で. It follows a time value, so the time has
			// to come before it.
			sidebar_standby_at             = "で";
			sidebar_standby_desc           = "バッテリーランタイムを延長するにはイベントの開始までにライトをスタンバイさせておくことができます。Bluetooth Bridgeによりスケジュールされた時間に点灯させたり、イベントの終了後に自動的に消灯させることも可能です。最後に充電した時と比べて充電量が減る点にご注意ください。";
			sidebar_standby_description    = "バッテリーの消耗を防ぐために決められた時間でスタンバイに移行させたり、解除させることが可能です。Androidデバイスを安全に持ち運ぶことができますが、Bluetooth Bridgeをライトの近くに置き、電源を入れた状態にしたください。";
			sidebar_standby_disabled       = "無効";
			sidebar_standby_now            = "Now";
			sidebar_standby_title_off      = "あとでスタンバイモードに移行";
			sidebar_standby_title_on       = "あとでスタンバイモードを解除";
			sidebar_stop_alarm             = "アラームを止める";
			sidebar_talkback_message_disable = "ライトがコントロールできるまで1分ほどかかります。";
			// The text after \n\n is the same sentence as sidebar_talkback_message_disable, so
			// changes to that sentence must be made in both members.
			sidebar_talkback_message_enable = "ファームウェアバージョンが5.5以降のライトのみtalkback+を使用できます。必要であればtalkback+を有効にする前にライトのアップデートを行ってください。\n\nライトがコントロールできるまで1分ほどかかります。";
			sidebar_talkback_plus          = "talkback+";

			//btb talkback popup
			sidebar_talkback_title_disable = "talkback+をオフ";
			sidebar_talkback_title_enable  = "talkback+をオン";

			sidebar_tap_to_connect         = "再接続";
			sidebar_tap_to_pair            = "新規接続";
			sidebar_theft_alarm_off        = "盗難防止アラーム OFF";
			sidebar_theft_alarm_on         = "盗難防止アラーム ON";
			sidebar_update_lights          = "ライトのアップデート";

			//////////////////////////////
			// Target class (Solo Target, Flow set, Sync set)
			//////////////////////////////
			target_all_lights                  = "全ライト";
			// The value begins with \n, so when it is joined after a number or name, the rest of
			// the text starts on a new line.
			target_light_count_in_position     = "\n番目のライト";
			target_too_old_description         = "これらのBluetooth Bridgeは最新ではありません。接続しますか？";

			//////////////////////////////
			// Targets Screen
			//////////////////////////////
			targets_add_new_target         = "新規ターゲットを追加";
			targets_add_set_show_legacy_features = "過去の機能をみる";
			targets_advanced               = "ADVANCED";
			targets_all_lights_desc        = "ターゲットを使用します。電波が届く距離でコントロールを行ってください。";
			targets_create_flow_description = "範囲内のすべてのライトが点滅します。このFlow Setに組み込みたいライトのON/OFF（またはENTER）ボタンを押してください。1つのポジションにつき、1台以上のライトを組み込むことが可能です。ポジションに組み込みたいライトだけ押し、次へを押します。\n\nヒント:\n赤外線リモコンのONボタンを代わりに使用することもできます。";
			targets_create_flow_description_size = "Flow Setは最大32ポジションまで組み込むことができ、それぞれのポジションにライトの割り当てが可能です。先ず、ポジションの番号を下の-1と+1ボタンを使用して選択し、次に確認を押して進みます。一度ポジション番号を決定すると次のページでは変えることができません。";
			targets_create_sync_description = "範囲内のすべてのライトが点滅します。このSync Setに組み込みたいライトのON/OFF（またはENTER）ボタンを押してください。\n\nヒント:\n赤外線リモコンのONボタンを代わりに使用することもできます。";
			targets_deleted                = "削除済み";
			targets_desc_flow_set          = "複数台のライトにわたってエフェクトを拡張させます。これにより多くのピクセルを持った実質的な大きなライトになります。";
			targets_desc_solo_set          = "個別制御のためにそれぞれのライトをSync Setに追加する";
			targets_desc_sync_set          = "複数のライトのエフェクトを同期します。ライトは選択したエフェクトを同じタイミングで流します。";
			// This text and targets_desc_talkback_on are identical except for the limit on sets
			// per light: one set here and four in the next member. The four also appears in
			// targets_edit_flow_light_get_overwritten and targets_edit_flow_max_4_sets.
			targets_desc_talkback_off      = "このページではセットの作成が可能です。ターゲティングされ、プログラムが送られるライトを選択します。セットにはSync SetとFlow Set（下をご覧ください）の2種類があります。セットは1台のライトもしくは複数台のライトで構成されますが、それぞれのライトは1つのセットにだけ組み込めます。いくつかのセットは同時にターゲティングすることが可能です。明るさのタブではそれぞれのセットの明るさの調整が可能です。";
			targets_desc_talkback_on       = "このページではセットの作成が可能です。ターゲティングされ、プログラムが送られるライトを選択します。セットにはSync SetとFlow Set（下をご覧ください）の2種類があります。セットは1台のライトもしくは複数台のライトで構成されますが、それぞれのライトは4つのセットまで組み込めます。いくつかのセットは同時にターゲティングすることが可能です。明るさのタブではそれぞれのセットの明るさの調整が可能です。";
			targets_desc_tapping           = "個別のライトを素早く調整するためのアドバンス・ターゲティング・ツール";
			targets_edit_add_lights_from_list = "ライトを選択するにはON/OFF（またはENTER）ボタンを押します。";
			targets_edit_flow_light_get_overwritten = "ライトはすでに4つのセットに組み込まれています。さらにセットを組み込む場合は既存のものに上書きされます！";

			targets_edit_flow_max_4_sets   = "ライトは同時に4つのセットまで組み込めます。";
			targets_edit_flow_primary_set_already_assigned = "すでにライトがセットに組み込まれています。最後に割り当てられたセットによってのみライトの明るさの制御が可能です。\n";
			targets_edit_flow_set_add_lights = "追加したいライトを選択後、OKを押してください。";
			targets_edit_flow_set_add_lights_headline = "ライトを追加";
			targets_edit_flow_set_add_positions_headline = "ポジションを追加";
			targets_edit_flow_set_auto_finished_headline = "作成済みセット";
			targets_edit_flow_set_auto_finished_msg = "Flow Setが作成されました。\n\nチェックのためにエフェクトを流しますか？";
			targets_edit_flow_set_note     = "注意：\nFlow Setは最大128ポジションまで組み込むことができます。\nそれぞれのポジションにつき、1台または複数台のライトを追加できます。";
			targets_edit_flow_set_option1  = "ポジションをセットしてからライトを加えます。";
			targets_edit_flow_set_option2  = "リストの中からライトを選択し、JaldaLinが自動的にポジションを決めます。";
			targets_edit_option_remove_light = "ライトを削除する";
			targets_edit_sync_set_headline = "Sync Setに組み込まれたライト";
			targets_lights                 = "ライト";
			targets_name_flow_set          = "Flow Set";
			// The _short forms Flow and Sync are trimmed versions of targets_name_flow_set and
			// targets_name_sync_set.
			targets_name_flow_set_short    = "Flow";
			targets_name_solo_set          = "個別ライト";
			targets_name_sync_set          = "Sync Set";
			targets_name_sync_set_short    = "Sync";
			targets_name_tapping           = "Tapping Control";
			// targets_of holds the same particle as general_of. Each member has to be edited
			// separately.
			targets_of                     = "の";
			targets_positions              = "トータルポジション：";

			targets_program_edit_with_several_sets_selected_desc = "複数のセットが選択されています。現在のエフェクトはコピーされます。";
			targets_restore                = "復元";
			targets_restore_lights_not_found_desc = "ライトが見つかりませんでした。復元ができません。新たに作成しますか？";

			targets_select_position_desc   = "新しいターゲットポジションを選択";
			targets_sets                   = "SETS";

			//////////////////////////////
			// Theft Alarm SettName
			//////////////////////////////
			theft_alarm_blink              = "盗難防止アラーム有効時にフラッシュ";
			theft_alarm_permanent          = "Permanent Alarm";
			// The two-minute delay is literal text, and theft_alarm_permanent_never reuses the
			// wording of sidebar_standby_disabled.
			theft_alarm_permanent_after2mins = "2分後";
			theft_alarm_permanent_never    = "無効";
			theft_alarm_sensitivity        = "感度";
			siren						   = "Siren";
			theft_alarm_siren_delayed      = "DELAYED";
			theft_alarm_title              = "盗難防止アラーム";

			//////////////////////////////
			// PERMISSIONS
			//////////////////////////////
			location_services_permission         = "アプリケーションは、ネットワーク上の利用可能なAsteraデバイスを検出し接続するために、位置情報サービスを使用する許可が必要です。\n\niOSデバイスのプロパティのプライバシーとセキュリティの項目で位置情報サービスをオンにし、アプリに使用許可を与えてください。";
			// This is the last assignment in the constructor. After it, the object holds the base
			// values overlaid with every Japanese value above.
			legacy_features_use_alert 		 	 = "これらのレガシー機能を使用している場合、アプリはセットの輝度コントロールを一切提供しませんのでご注意ください。";
		}
	}
}
