/*
 * Holds every sidebar section in a vertical stack. The connection view is built at once, the other
 * sections sit in expanders, and at the end are buttons for About and for the give and take
 * control pages. Each expander's ContentTemplate creates its view and stores it in a nullable
 * field, so a field stays null until its template has run. Two sections receive this container, so
 * their actions can trigger RefreshViews across all the others.
 */
using JaldaLin.Pages;
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class SidebarContainer : StackLayout, ISidebarContainer
    {
        private readonly SidebarConnectionView _connection;
        /// <summary>
        /// Null until the matching expander's ContentTemplate runs; RefreshViews skips it while
        /// null.
        /// </summary>
        private SidebarMinimumRuntimeView? _minimumRuntime;
        private SidebarFresnelFanModeView? _fresnelFanMode;
        private SidebarEnterStandbyView? _enterStandby;
        private SidebarActionsForAllLightsView? _actionsForAllLights;
        private SidebarAdvancedView? _advanced;
        private SidebarSettingsView? _settings;

        public SidebarContainer()
        {
            Spacing = SelmerelSizes.Spacing;

            // Built eagerly, so it is the only section that OnSidebarShown and RefreshViews call
            // without a null check.
            _connection = new SidebarConnectionView();
            Children.Add(_connection);

            var minimumRuntimeExpander = new SelmerelExpander(Localization.Current.sidebar_minimum_runtime, false)
            {
                ContentTemplate = () => _minimumRuntime = new SidebarMinimumRuntimeView()
            };
            Children.Add(minimumRuntimeExpander);

            // Should always be collapsed by default.
            var fresnelFanExpander = new SelmerelExpander(LocalizationTodo.TODO("FAN MODE"), false)
            {
                ContentTemplate = () => _fresnelFanMode = new SidebarFresnelFanModeView()
            };
            Children.Add(fresnelFanExpander);

            var enterStandbyExpander = new SelmerelExpander(Localization.Current.sidebar_enter_standby_title, false)
            {
                ContentTemplate = () => _enterStandby = new SidebarEnterStandbyView()
            };
            Children.Add(enterStandbyExpander);

            // Receives this container, so its alarm and lock actions can refresh every section.
            var actionsForAllLightsExpander = new SelmerelExpander(Localization.Current.sidebar_actions_for_all_lights, false)
            {
                ContentTemplate = () => _actionsForAllLights = new SidebarActionsForAllLightsView(this)
            };
            Children.Add(actionsForAllLightsExpander);

            var advancedExpander = new SelmerelExpander(Localization.Current.sidebar_advanced_actions, false)
            {
                ContentTemplate = () => _advanced = new SidebarAdvancedView()
            };
            Children.Add(advancedExpander);

            var appSettingsExpander = new SelmerelExpander(Localization.Current.sidebar_app_settings, false)
            {
                ContentTemplate = () => _settings = new SidebarSettingsView(this)
            };
            Children.Add(appSettingsExpander);

            // The manuals view is not kept in a field, so RefreshViews never reaches it.
            var manualsExpander = new SelmerelExpander(Localization.Current.menu_manuals, false)
            {
                ContentTemplate = () => new SidebarManualsView()
            };
            Children.Add(manualsExpander);

            var aboutButton = new SidebarButton
            {
                Text = AppInfo.ToNext(Localization.Current.sidebar_about)
            };
            aboutButton.Clicked += (a, b) =>
            {
                var page = new AboutPage();
                SelmerelNavigation.Current.PushAsync(page);
            };
            Children.Add(aboutButton);

            var passControlGiveButton = new SidebarButton
            {
                Text = "Give Control",
                Command = new Command(() => PassOnControl(true))
            };
            var passControlTakeButton = new SidebarButton
            {
                Text = "Take Control",
                Command = new Command(() => PassOnControl(false))
            };
            Children.Add(passControlGiveButton);
            Children.Add(passControlTakeButton);
        }

        /// <summary>
        /// Called from SelmerelSidebar.OnShown; only the connection view is told the sidebar
        /// opened.
        /// </summary>
        public void OnSidebarShown()
        {
            _connection.SidebarOpenedHandler();
        }

        /// <summary>
        /// The connection view is refreshed every time; each other section is refreshed only if its
        /// template has already created it.
        /// </summary>
        public void RefreshViews()
        {
            _connection.Refresh();
            _minimumRuntime?.Refresh();
            _fresnelFanMode?.Refresh();
            _enterStandby?.Refresh();
            _actionsForAllLights?.Refresh();
            _advanced?.Refresh();
            _settings?.Refresh();
        }

        /// <summary>
        /// Both control buttons route here. Storage permission must be granted first, or nothing is
        /// pushed. True selects PassControlGiverPage and false selects PassControlTakerPage.
        /// </summary>
        private async void PassOnControl(bool giveControl)
        {
            if (!await PermissionChecker.CheckStoragePermission())
            {
                return;
            }

            SelmerelPage nextPage;
            if (giveControl)
            {
                nextPage = new PassControlGiverPage();
            }
            else
            {
                nextPage = new PassControlTakerPage();
            }
            await SelmerelNavigation.Current.PushAsync(nextPage);
        }
    }
}
