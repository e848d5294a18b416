using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace JaldaLin
{
    public static class Localization
    {
        /// <summary>
        /// Treats a short time pattern without the AM/PM designator "tt" as 24-hour; valid only
        /// after Init has set the culture.
        /// </summary>
        public static bool Time24Format => !_culture.DateTimeFormat.ShortTimePattern.Contains("tt");

        public static string ShortTimePattern => _culture.DateTimeFormat.ShortTimePattern;

        public static Language Current => _current;

        private static Language _current;

        public static CultureInfo CurrentCulture => _culture;

        private static CultureInfo _culture;

        public static void Init(string lastSelectedLanguageId, string systemLanguageId)
        {
            // if current ID is empty, there is no previously chosen language, use the system language if supported
            var id = lastSelectedLanguageId;
            // An empty or null saved choice falls back to the device language, except Chinese,
            // which is then left to the default branch and ends up as English; Chinese is used
            // only when it was chosen explicitly.
            if (string.IsNullOrEmpty(id))
                if (systemLanguageId != ChineseLanguage.ID)
                    id = systemLanguageId;

            switch (id)
            {
                case GermanLanguage.ID:
                    _current = new GermanLanguage(GermanLanguage.ID);
                    break;
                case FrenchLanguage.ID:
                    _current = new FrenchLanguage(FrenchLanguage.ID);
                    break;
                case SpainLanguage.ID:
                    _current = new SpainLanguage(SpainLanguage.ID);
                    break;
                case RussianLanguage.ID:
                    _current = new RussianLanguage(RussianLanguage.ID);
                    break;
                case ChineseLanguage.ID:
                    _current = new ChineseLanguage(ChineseLanguage.ID);
                    break;
                case JapaneseLanguage.ID:
                    _current = new JapaneseLanguage(JapaneseLanguage.ID);
                    break;
                default:
                    _current = new EnglishLanguage(EnglishLanguage.ID);
                    break;
            }

            // The culture is built from the chosen language's ID, so every ID must be a name
            // CultureInfo accepts, or Init throws.
            _culture = new CultureInfo(_current.ID);
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _culture;
        }

        public static string Localize(string key)
        {
            if (key == null)
                return string.Empty;

            var translated = GetFieldValue(key);

            // mapping should be fixed, but fall back to older algorithm otherwise
            // in order not to crash here if resx doesn't contain something we refer to
            // it will not be translated, but still shown in output in its original form
            if (translated == null)
            {
                if (key.StartsWith("program_"))
                {
                    var start = key.IndexOf('_');
                    var end = key.LastIndexOf('_');
                    if (start >= 0 && end >= 0)
                    {
                        // Rebuilds the key as "program_tile" plus the text from the first
                        // underscore up to, but not including, the last one; e.g. "program_wash_3"
                        // becomes "program_tile_wash". If both underscores are the same one, the
                        // middle part is empty.
                        key = "program_tile" + key.Substring(start, end - start);
                        translated = GetFieldValue(key);
                    }
                }
                if (translated == null)
                {
                    translated = key;
                }
            }
            return translated;
        }

        private static string GetFieldValue(string key)
        {
            // Each translation is a public field of the current language type, looked up by the
            // key as its exact name; Init must run first, since Current is null until then.
            var info = Current.GetType().GetField(key);
            if (info == null)
                return null;
            // A field that holds null yields null here, so Localize treats it as missing and falls
            // back.
            return (string)Current.GetType().InvokeMember(info.Name, BindingFlags.GetField, null, Current, null);
        }

        /// <summary>
        /// Fails-safe version of string.Format.
        /// If parameters is incompatible with formatString, returns formatString.
        /// </summary>
        /// <param name="formatString"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string Format(string formatString, params object[] parameters)
        {
            try
            {
                return string.Format(formatString, parameters);
            }
            catch (Exception)
            {
                // Stops an attached debugger so a mismatched format string is noticed during
                // development; without a debugger the unformatted string is returned.
                Debugger.Break();
                return formatString;
            }
        }

    }

    /// <summary>
    /// Comments containing TODO are to mark places that actually need to be changed so that certain resource is localized.
    /// These extensions allow to easily find such - use ReSharper to find the usages of TODO() - all strings requiring localization will be marked.
    /// </summary>
    public static class LocalizationTodo
    {
        /// <summary>
        /// Returns the string unchanged; exists only so that untranslated strings can be found
        /// through their calls.
        /// </summary>
        public static string DevTODO(this string me)
        {
            return me;
        }

        public static string TODO(this string me)
        {
            return me;
        }

        /// <summary>
        /// Fixed English texts that are not looked up through Localize.
        /// </summary>
        public static string feature_not_supported = "This feature is not supported by you device. Please contact us for help.";
        public static string enabling_bluetooth_interface = "Enabling Bluetooth interface...";
        public static string failed_to_enable_bluetooth_interface = "Failed to enable Bluetooth interface.";
        public static string bluetooth_interface_is_disabled_or_permission_to_it_not_granted = "Bluetooth interface is disabled or permission to it not granted.";
        public static string location_switched_off_on_this_device = "Location is switched off on this device. JaldaLin may not find any BT peripherals in this state. Open device settings to fix it?";
        public static string target_edit_remove_flow_set_position_confirmation = "Remove this position from flow set?";
    }
}
