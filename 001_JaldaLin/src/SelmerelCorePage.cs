/*
 * Hosts the main screen: a navbar, the contextual banner, five tabs with a tab bar, an optional
 * blackout banner, and a sidebar toggled by a hamburger button. The tab bar buttons form a radio
 * group whose value is the tab index. Every tab switch, whether by tap, back button or ShowTab,
 * goes through TabButtonsValueChangedHandler, which shows the tab, rebuilds the navbar toolbar and
 * refreshes the banner. Global touches are forwarded to hints, the topmost tab and the current
 * slider. On appearing, the page restores or picks a tab and reloads the online icon, the blackout
 * banner and the sidebar.
 */
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Grid = Microsoft.Maui.Controls.Grid;

namespace JaldaLin
{
    public class SelmerelCorePage : SelmerelBasePage, IGlobalTouchHandler, INavigationOnlineElement, INavigationDataElement, ISelmerelCorePage
    {
        private readonly RadioGroup<int, SelmerelImageButton> _tabButtons;
        private readonly SelmerelImageButton _lightsButton;

        private readonly SelmerelCoreTabContainer _tabs;
        private readonly SelmerelPageContent _content;
        private readonly Grid _layout;

        private readonly CoreNavbar _navbar;
        private readonly Hamburger _hamburger;

        private readonly HintsMixin _hints;

        private BlackoutBanner _blackout;

        private SelmerelSidebar _sidebar;

        public SelmerelCorePage()
        {
            _hints = new HintsMixin();
            bool phone = SystemInfo.Current.IsPhone;
            // The two columns split the page width 1:2 on tablets and 1:8 on phones. The main
            // layout spans both columns, while the sidebar and hamburger sit in the wider right
            // column.
            _content = new SelmerelPageContent
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition{ Height = GridLength.Star },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition{ Width = new GridLength(phone ? 8 : 2, GridUnitType.Star) },
                },
            };

            // Rows are 0 navbar, 1 tab bar on other platforms, 2 banner, 3 tabs, 4 blackout banner
            // and 5 tab bar on iOS. Row 1 collapses to zero on iOS and row 5 collapses elsewhere,
            // so the tab bar ends up at the top or the bottom.
            _layout = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = Colors.Black,
                RowDefinitions =
                {
                    new RowDefinition{ Height = SelmerelSizes.Header },
                    new RowDefinition{ Height = SystemInfo.Current.IsIOS ? 0 : SelmerelSizes.Header },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Star },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = SystemInfo.Current.IsIOS ? GridLength.Auto : 0 },
                },
            };

            _navbar = new CoreNavbar();
            _layout.Children_Add(_navbar, 0, 0);

            SidebarCreate();

            var banner = new CoreBanner();
            _layout.Children_Add(banner, 0, 2);

            var tabBar = new Grid
            {
                ColumnSpacing = 1,
                HeightRequest = SelmerelSizes.StandardHeight,
                BackgroundColor = SelmerelColors.DarkGrayColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Star },
                }
            };
            _lightsButton = new SelmerelImageButton
            {
                HorizontalOptions = LayoutOptions.Fill,
                Source = ResourceHelper.GetImageSource("ic_action_lights_list_offline.png"),
                AutomationId = "lightstab_button",
            };
            var targetsButton = new SelmerelImageButton
            {
                HorizontalOptions = LayoutOptions.Fill,
                Source = ResourceHelper.GetImageSource("ab_device_access_location_found.png"),
                AutomationId = "targetstab_button",
            };
            var programsButton = new SelmerelImageButton
            {
                HorizontalOptions = LayoutOptions.Fill,
                Source = ResourceHelper.GetImageSource("ic_action_view_as_grid.png"),
                AutomationId = "programstab_button"
            };
            var editorButton = new SelmerelImageButton
            {
                HorizontalOptions = LayoutOptions.Fill,
                Source = ResourceHelper.GetImageSource("ic_action_editor_new.png"),
                StyleId = HintAnchors.EditorButton,
                AutomationId = "editortab_button"
            };
            var brightnessButton = new SelmerelImageButton
            {
                HorizontalOptions = LayoutOptions.Fill,
                Source = ResourceHelper.GetImageSource("ic_action_brightness_high.png"),
                AutomationId = "brightnesstab_button"
            };
            tabBar.Children_Add(_lightsButton, 0, 0);
            tabBar.Children_Add(targetsButton, 1, 0);
            tabBar.Children_Add(programsButton, 2, 0);
            tabBar.Children_Add(editorButton, 3, 0);
            tabBar.Children_Add(brightnessButton, 4, 0);
            // The keys match the container's tab indices, so a Value of 2 selects the programs
            // tab.
            _tabButtons = new RadioGroup<int, SelmerelImageButton>
            {
                Buttons = new Dictionary<int, SelmerelImageButton>
                {
                    [0] = _lightsButton,
                    [1] = targetsButton,
                    [2] = programsButton,
                    [3] = editorButton,
                    [4] = brightnessButton,
                },
            };
            _tabButtons.ValueChanged += TabButtonsValueChangedHandler;
            _layout.Children_Add(tabBar, 0, SystemInfo.Current.IsIOS ? 5 : 1);

            // The container holds as many tabs as there are buttons, and the tabs are built by
            // SelmerelCoreTabContainer.CreateTab.
            _tabs = new SelmerelCoreTabContainer(5);
            _layout.Children_Add(_tabs, 0, 3);

            _layout.BindingContext = this;
            _content.Children_Add(_layout, 0, 0);
            Grid.SetColumnSpan(_layout, 2);

            _hamburger = new Hamburger
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                StyleId = HintAnchors.Hamburger,
                HeightRequest = SelmerelSizes.StandardHeight,
                WidthRequest = SelmerelSizes.StandardHeight,
            };
            _content.Children_Add(_hamburger, 1, 0);
            // The hamburger is added after the layout, so it is drawn above the layout in the
            // shared right column.
            _hamburger.Command = new Command(SidebarSwitch);

            SetPageContent(_content);
        }

        /// <summary>
        /// Hints see every touch, but the page claims a touch only when the topmost object is the
        /// targets tab and that tab accepts the point.
        /// </summary>
        bool IGlobalTouchHandler.GlobalTouchShouldReceive(double x, double y)
        {
            _hints.GlobalTouchHandler(this, x, y);

            return AppNavigationTools.GetTopObject() is TargetsTab targetsTab && targetsTab.CanTouch(x, y);
        }

        void IGlobalTouchHandler.GlobalTouchHandler(TouchActionType type, double x, double y)
        {
            _hints.GlobalTouchHandler(this, x, y);

            var obj = AppNavigationTools.GetTopObject();
            if (obj is TargetsTab targetsTab)
            {
                targetsTab.GlobalTouchHandler(type, x, y);
            }
            else if (obj is EditorTab editorTab)
            {
                editorTab.GlobalTouchHandler(type, x, y);
            }


            // The current slider receives every touch type, whichever tab is on top.
            BaseSlider.Current?.GlobalTouchHandler(type, x, y);
        }

        private void TabButtonsValueChangedHandler(object sender, ValueChangedEventArgsT<int> e)
        {
            int index = e.NewValue;
            // A false result from the container stops the switch and leaves the toolbar and banner
            // unchanged.
            if (!_tabs.ShowTab(index))
            {
                return;
            }

            // Index 3 is the editor tab; leaving it lets DataService reset the editor program.
            if (e.OldValue == 3)
            {
                DataService.Instance.ResetEditorProgramIfNeeded();
            }

            if (_tabs.CurrentTab is not CoreTab tab)
            {
                Debugger.Break();
                return;
            }
            var commands = tab.GetToolbarButtons();
            // The toolbar for this tab index is cleared and rebuilt each time the tab is shown.
            _navbar.ClearToolbar(_tabs.CurrentTabIndex);
            _navbar.AddTabToolbarButtons(_tabs.CurrentTabIndex, commands);
            _navbar.ActivateTabToolbar(_tabs.CurrentTabIndex);

            CoreBanner.Update();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                GlobalTouchHandlerHelper.OnAppearing(this);

                // A negative index means no tab has been shown yet. In that case hints are raised
                // and the start tab is chosen: lights during blackout, programs otherwise.
                if (_tabs.CurrentTabIndex >= 0)
                {
                    _tabs.CurrentTab
                        .Appearing();
                }
                else
                {
                    _hints.RaiseHints();
                    if (Blackout.IsActive)
                    {
                        ShowTab(0);
                    }
                    else
                    {
                        ShowTab(2);
                    }
                }

                // These steps run on every appearance, so the online icon, the blackout banner and
                // the banner state catch up with changes made on other pages.
                RefreshOnOnlineChange();
                ReloadData();

                var importer = SelmerelContainer.Current.Resolve<IImporter>();
                importer.CheckForImport("SelmerelCorePage.OnAppearing");

                SidebarRefresh();
            }
            catch (Exception ex)
            {
                Tiamat.ShitHappens(ex);
            }
        }

        protected override void OnDisappearing()
        {
            // если уходим со страницы, то подчищаем глобальные обработчики
            GlobalTouchHandlerHelper.OnDisappearing();
            _tabs.CurrentTab?.Disappearing();
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // The back press is always consumed, and the steps run later on the main thread. Each
            // step ends the handling: close an open popup, else hide the sidebar, else return to
            // the programs tab, else ask to quit.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var popup = UIUtils
                .Find<IPopup>(this)
                .FirstOrDefault();
                if (popup != null)
                {
                    SelmerelNavigation.Current.ClosePopup(popup);
                    return;
                }

                if (SidebarIsVisible())
                {
                    SidebarHide();
                    return;
                }

                if (_tabs.CurrentTab is not ProgramsTab)
                {
                    ShowTab(2);
                    return;
                }

                if (!await SelmerelNavigation.Current.DisplayConfirmationAlert(Localization.Current.close_app_confirmation_desc))
                {
                    return;
                }

                Application.Current.Quit();
            });

            return true;
        }

        private void RefreshOnOnlineChange()
        {
            try
            {
                string icon = SystemInfo.Current.IsOnline ? "ic_action_lights_list.png" : "ic_action_lights_list_offline.png";
                _lightsButton.Source = ResourceHelper.GetImageSource(icon);
            }
            catch (Exception ex)
            {
                Tiamat.ShitHappens(ex);
            }
        }

        private void ReloadData()
        {
            // The blackout banner is created once and kept in row 4 while blackout lasts, then
            // removed when it ends, so repeated reloads add no duplicates.
            if (Blackout.IsActive)
            {
                if (_blackout == null)
                {
                    _blackout = new BlackoutBanner();
                    _layout.Children_Add(_blackout, 0, 4);
                }
            }
            else
            {
                if (_blackout != null)
                {
                    _layout.Children.Remove(_blackout);
                    _blackout = null;
                }
            }

            CoreBanner.Update();
        }

        void INavigationOnlineElement.OnMessage(bool online)
        {
            RefreshOnOnlineChange();
        }

        void INavigationDataElement.OnMessage()
        {
            ReloadData();
        }

        void ISelmerelCorePage.ShowHint(Hint hint, object anchor)
        {
            // Hints are suppressed while the sidebar is open.
            if (SidebarIsVisible())
            {
                return;
            }

            _hints.ShowHint(hint, this, anchor);
        }

        void ISelmerelCorePage.ShowTab(int index)
        {
            // The sidebar is hidden first so the requested tab is not left covered.
            SidebarHide();
            ShowTab(index);
        }

        private void ShowTab(int index)
        {
            // The switch itself happens in TabButtonsValueChangedHandler, reached through the
            // radio group's ValueChanged event.
            _tabButtons.Value = index;
        }

        private void SidebarCreate()
        {
            _sidebar = new SelmerelSidebar(_content);
            _content.Children_Add(_sidebar, 1, 0);
            // The sidebar reports its visibility through this callback, so the hamburger animates
            // with it.
            _sidebar.ShowHideSidebarAction = SidebarAnimatingAction;
        }

        private void SidebarSwitch()
        {
            // Taps during the hamburger animation are ignored, so a show and a hide cannot
            // overlap.
            if (_hamburger.IsAnimating())
            {
                return;
            }

            if (!_sidebar.IsVisible)
            {
                SidebarShow();
            }
            else
            {
                SidebarHide();
            }
        }

        public async void SidebarShow()
        {
            // The storage permission check is awaited before the sidebar opens.
            await PermissionChecker.CheckStoragePermission();
            _sidebar.Show();
        }

        private void SidebarHide()
        {
            _sidebar.Hide();
        }

        private bool SidebarIsVisible()
        {
            return _sidebar.IsVisible;
        }

        private void SidebarRefresh()
        {
            if (SidebarIsVisible())
            {
                _sidebar.Refresh();
            }
        }

        private void SidebarAnimatingAction(bool isVisible)
        {
            // When the sidebar hides, the hamburger is raised above the other children of the
            // content grid before it animates.
            if (!isVisible)
            {
                _content.RaiseChild(_hamburger);
                _hamburger.RunAnimation(true);
            }
            else
            {
                _hamburger.RunAnimation(false);
            }
        }
    }
}
