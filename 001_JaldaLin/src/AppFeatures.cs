/*
 * Keeps two sets of on/off switches, developer and logging, and stores each set in a preference
 * string of enabled names joined with "&". Init builds both sets and adds the named logging
 * categories. It then restores the saved states, pushes the enabled logging names into
 * Logger.ActiveCategories and copies developer mode into SystemInfo. A switch is either a bool
 * property marked with FeatureAttribute or an entry added at runtime with RegisterFeature.
 * FeaturesPopup reflects over both kinds to show one switch each and writes the switches back only
 * when OK is pressed.
 */
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Timer = System.Threading.Timer;

namespace JaldaLin
{
    /// <summary>
    /// The number at the start of each title is part of the text the popup shows next to the
    /// switch.
    /// </summary>
    public class DevFeatures : Features
    {
        [Feature("1 Developer mode")]
        public bool DeveloperMode { get; set; }

        [Feature("2 Developer pin 9999")]
        public bool DeveloperPin9999 { get; set; }

        [Feature("4 BT: Disable bin mode")]
        public bool BinModeDisable { get; set; }

        [Feature("5 COMMAND DEBUGGER")]
        public bool BleDebug { get; set; }

        [Feature("6 Geo")]
        public bool Geo { get; set; }

        [Feature("7 Map")]
        public bool Map { get; set; }

        [Feature("8 Firmware broadcast upload progress")]
        public bool FirmwareBroadcastUploadProgress { get; set; }

        [Feature("9 Debug colors")]
        public bool ShowDebugColors { get; set; }

        [Feature("10 SimulateBridge")]
        public bool SimulateBridge { get; set; }

        [Feature("11 Preserve log on start")]
        public bool PreserveLogOnStart { get; set; }

    }

    public class FeatureAttribute : System.Attribute
    {
        public string Title { get; }
        public FeatureAttribute(string title)
        {
            Title = title;
        }
    }

    public static class AppFeatures
    {
        /// <summary>
        /// Null until Init runs, so Init must come before any read of Dev or Reporting.
        /// </summary>
        public static DevFeatures Dev { get; private set; }
        public static ReportingFeatures Reporting { get; private set; }

        public static void Init()
        {
            Dev = new DevFeatures();
            Reporting = new ReportingFeatures();

            // Registration happens before LoadFeatures so the saved values of these named
            // categories are restored too.
            Reporting.RegisterFeature("ArtNet")
                     .RegisterFeature("Simulation")
                     .RegisterFeature("Connection")
                     .RegisterFeature("CoreService")
                     .RegisterFeature("Wifi")
                     .RegisterFeature("RemoteControl")
                     .RegisterFeature("Tiamat")
                     .RegisterFeature("FirmwareBroadcast")
                     .RegisterFeature("FirmwareBroadcastScheduler")
                     .RegisterFeature("KeypadLogging")
                     .RegisterFeature("Wheel");

            LoadFeatures(Dev, SelmerelPref.dev_features);
            LoadFeatures(Reporting, SelmerelPref.reporting_features);

            // Runs after loading so the logger sees the restored states, not the defaults.
            UpdateLoggerActiveCategories();

            SystemInfo.Current.DeveloperMode = Dev.DeveloperMode;
        }

        private static void UpdateLoggerActiveCategories()
        {
            // The active categories are the names of every enabled switch, both properties and
            // registered entries, with empty pieces dropped.
            Logger.ActiveCategories = SaveFeatures(Reporting).Split('&').Where(x => !string.IsNullOrEmpty(x)).ToList();
        }

        /// <summary>
        /// Changes are saved only on OK. The splash flow is then started again so the rest of the
        /// app is rebuilt with the new developer settings.
        /// </summary>
        public async static void ConfigureDevFeatures()
        {
            var popup = new FeaturesPopup(Dev)
            {
                Title = "Dev Features"
            };

            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
                return;

            SelmerelPref.dev_features = SaveFeatures(Dev);
            SystemInfo.Current.DeveloperMode = Dev.DeveloperMode;
            AppNavigation.Current.StartSplash(null);
        }

        /// <summary>
        /// Unlike the developer switches, logging changes apply at once through
        /// UpdateLoggerActiveCategories, without a restart.
        /// </summary>
        public async static void ConfigureLoggingFeatures()
        {
            var popup = new FeaturesPopup(Reporting)
            {
                Title = "Logging Features"
            };

            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
                return;

            SelmerelPref.reporting_features = SaveFeatures(Reporting);
            UpdateLoggerActiveCategories();
        }

        private static void LoadFeatures(Features features, string data)
        {
            // An empty string gives an empty list, so every switch is loaded as false.
            var list = data.Split('&').Where(x => !string.IsNullOrEmpty(x)).ToList();

            // Every public property is assigned, not only those marked with FeatureAttribute. A
            // property is true exactly when its name is in the list. For example,
            // "DeveloperMode&Geo" turns on those two and turns off the rest.
            var properties = features.GetType().GetProperties();
            foreach (var prop in properties)
            {
                bool value = list.Contains(prop.Name);
                prop.SetValue(features, value);
            }

            var feats = features.GetRegisteredFeatures();
            if (feats != null)
            foreach (var feat in feats)
            {
                var value = list.Contains(feat.Name);
                feat.Value = value;
            }
        }

        private static string SaveFeatures(Features features)
        {
            var list = new List<string>();

            var properties = features.GetType().GetProperties();
            foreach (var prop in properties)
            {
                // Only the first custom attribute is checked, so a property counts only when that
                // attribute is a FeatureAttribute.
                var attr = prop.GetCustomAttributes(true).FirstOrDefault() as FeatureAttribute;
                if (attr != null)
                    if ((bool)prop.GetValue(features))
                        list.Add(prop.Name);
            }

            var feats = features.GetRegisteredFeatures();
            if (feats != null)
                foreach (var feat in feats)
                {
                    if (feat.Value)
                        list.Add(feat.Name);
                }

            // Properties come first, then registered entries, for example "DeveloperMode&Map". If
            // nothing is on, the result is an empty string.
            var result = string.Join("&", list);
            return result;
        }
    }

    /// <summary>
    /// The switches hold their own toggled state, so the Features object changes only in OkHandler.
    /// Cancel leaves it as it was.
    /// </summary>
    public class FeaturesPopup : SelmerelPopup, IScrollPopup
    {
        private readonly Features _features;
        private readonly List<FeatureSwitch> _controls;

        public FeaturesPopup(Features features)
        {
            _features = features;
            _controls = new List<FeatureSwitch>();

            var layout = new StackLayout {Spacing = SelmerelSizes.Spacing};

            var properties = features.GetType().GetProperties();
            foreach (var prop in properties)
            {
                var attr = prop.GetCustomAttributes(true).FirstOrDefault() as FeatureAttribute;
                if (attr != null)
                {
                    var value = (bool)prop.GetValue(features);
                    var fc = new PropertyFeatureSwitch(prop, attr.Title, value);
                    _controls.Add(fc);
                }
            }

            var feats = features.GetRegisteredFeatures();
            if (feats != null)
            foreach (var feat in feats)
            {
                // Registered entries are listed after the attribute properties and use their name
                // as the title.
                var fc = new RegisteredFeatureSwitch(feat, feat.Name, feat.Value);
                _controls.Add(fc);
            }

            foreach (var control in _controls)
                layout.Children.Add(control);

            SetScrollContent(layout);
            AddButton(Localization.Current.general_ok, OkHandler);
            AddButton(Localization.Current.general_cancel, CancelHandler);
        }

        /// <summary>
        /// Each switch writes its value back before PopupResult is set to OK, so the awaiting
        /// caller reads the updated object.
        /// </summary>
        private void OkHandler(object sender, System.EventArgs e)
        {
            foreach (var c in _controls)
                c.Save(_features);
            PopupResult = PopupResult.OK;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        private void CancelHandler(object sender, System.EventArgs e)
        {
            // PopupResult is left unset here, and the callers treat anything other than OK as a
            // cancel.
            SelmerelNavigation.Current.ClosePopup(this);
        }

        private abstract class FeatureSwitch : SwitchWithLabel
        {
            protected FeatureSwitch(string title, bool value) : base(title, value)
            {
                Label.TextColor = Microsoft.Maui.Graphics.Colors.White;
                Label.FontAttributes = FontAttributes.Bold;
            }

            /// <summary>
            /// The base does nothing, so only the two subclasses persist values.
            /// </summary>
            public virtual void Save(Features features)
            {
            }
        }

        private class PropertyFeatureSwitch : FeatureSwitch
        {
            private readonly PropertyInfo _property;

            public PropertyFeatureSwitch(PropertyInfo property, string title, bool value) : base(title, value)
            {
                _property = property;
            }

            public override void Save(Features features)
            {
                // Writes by reflection to the property captured when the popup was built, so the
                // features argument must be the same object.
                _property.SetValue(features, Switch.IsToggled);
            }
        }

        private class RegisteredFeatureSwitch : FeatureSwitch
        {
            private readonly Features.Feature _feature;

            /// <summary>
            /// The trailing asterisk marks registered entries apart from attribute properties in
            /// the list.
            /// </summary>
            public RegisteredFeatureSwitch(Features.Feature feature, string title, bool value) : base(title + "*", value)
            {
                _feature = feature;
            }

            public override void Save(Features features)
            {
                // Writes to the captured Feature object, and the features argument is not used.
                _feature.Value = Switch.IsToggled;
            }
        }
    }
}
