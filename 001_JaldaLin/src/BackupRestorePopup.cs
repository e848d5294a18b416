/*
 * Builds the restore popup, where the user picks which parts of a backup to load and whether to
 * add to or overwrite existing data, and turns those picks into a BackupConfig. Each option is a
 * Row, a switch with an optional add/overwrite button, whose callbacks flip flags in a private
 * Data object. The Refresh methods then work out from those flags which nested option groups are
 * visible and how tall the scroll area is. The caller shows the popup, checks PopupResult and only
 * then calls GetConfig, so GetConfig reads the flags as they stood when OK closed the popup.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin 
{
    public class BackupRestorePopup : SelmerelPopup
    {
        /// <summary>
        /// Height used while only the warning and the "complete" switch show; RefreshOptions
        /// switches to nine standard heights once the detailed options appear.
        /// </summary>
        private static readonly double DefaultHeight = SelmerelSizes.StandardHeight * 2.1;

        private readonly StackLayout _options;
        private readonly StackLayout? _programOptions;
        /// <summary>
        /// Assigned only when the model has program pages, which is why RefreshProgramPages checks
        /// it for null.
        /// </summary>
        private readonly StackLayout? _programPages;
        /// <summary>
        /// Every flag starts false except RestoreAll and RestoreAllPages, so the popup opens in the
        /// restore-everything state.
        /// </summary>
        private readonly Data _data;
        private readonly BackupViewModel _model;
        private readonly ScrollView _scrollView;

        public BackupRestorePopup(BackupViewModel model)
        {
            // Left indent that makes nested option groups appear under their parent switch.
            var margin = new Thickness(10, 0, 0, 0);

            _scrollView = new ScrollView
            {
                HeightRequest = DefaultHeight,
                VerticalOptions = LayoutOptions.Center
            };

            this._model = model;
            _data = new Data();

            Title = Localization.Current.backups_restore_headline;

            var use = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            _options = new StackLayout
            {
                Margin = margin
            };

            // Always created here but added to _options only when the model has program pages;
            // RefreshProgramOptions relies on it being non-null.
            _programOptions = new StackLayout
            {
                
                Margin = margin,
            };

            var warning = new SelmerelLabel
            {
                Text = Localization.Current.backups_restore_warning,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.Center
            };

            use.Children.Add(warning);

            // Each callback flips its flag instead of reading the switch, so flag and switch stay
            // in step only because both start from the value passed as isToggled.
            var row = new Row(Localization.Current.backups_restore_complete, _data.RestoreAll, () =>
            {
                _data.RestoreAll = !_data.RestoreAll;
                RefreshOptions();
            });

            use.Children.Add(row);

            // The second callback flips ReplacePrograms, which GetConfig turns into the PROGRAMS
            // overwrite bit.
            row = new Row(Localization.Current.backups_restore_programs, _data.RestorePrograms, () =>
            {
                _data.RestorePrograms = !_data.RestorePrograms;
                RefreshProgramOptions();
            }, _data.ReplacePrograms, () => _data.ReplacePrograms = !_data.ReplacePrograms);

            _options.Children.Add(row);

            if (model.ProgramPages != null)
            {
                row = new Row("Restore all Pages", _data.RestoreAllPages, () =>
                {
                    _data.RestoreAllPages = !_data.RestoreAllPages;
                    RefreshProgramPages();
                });

                _programOptions.Children.Add(row);

                _programPages = new StackLayout
                {
                    Margin = margin
                };

                // Each page toggle flips RestoreEnabled on the model's own page object, the same
                // list GetConfig hands on as ProgramPages.
                foreach (var programPage in model.ProgramPages) 
                {
                    var pageRow = new Row(programPage.Name, true, () => programPage.RestoreEnabled = !programPage.RestoreEnabled);
                    _programPages.Children.Add(pageRow);
                }

                _programOptions.Children.Add(_programPages);
                _options.Children.Add(_programOptions);
            }
            row = new Row(Localization.Current.backups_restore_targets, _data.RestoreTargets, () =>
            {
                _data.RestoreTargets = !_data.RestoreTargets;
            }, _data.ReplacePrograms, () => _data.ReplaceTargets= !_data.ReplaceTargets);

            _options.Children.Add(row);

            row = new Row(Localization.Current.backups_restore_colors, _data.RestoreColors, () =>
            {
                _data.RestoreColors = !_data.RestoreColors;
            }, _data.ReplacePrograms, () => _data.ReplaceColors= !_data.ReplaceColors);

            _options.Children.Add(row);

            row = new Row(Localization.Current.backups_restore_brightness, _data.RestoreBrightness, () =>
            {
                _data.RestoreBrightness = !_data.RestoreBrightness;
            });

            _options.Children.Add(row);

            row = new Row(Localization.Current.sidebar_radio_pin, _data.RestorePin, () =>
            {
                _data.RestorePin = !_data.RestorePin;
            });
            _options.Children.Add(row);

            row = new Row(Localization.Current.backups_restore_settings, _data.RestoreSettings, () =>
            {
                _data.RestoreSettings = !_data.RestoreSettings;
            });

            _options.Children.Add(row);

            use.Children.Add(_options);

            // Applies the starting flags: with RestoreAll true, _options is hidden and the scroll
            // height stays DefaultHeight.
            RefreshProgramPages();
            RefreshProgramOptions();
            RefreshOptions();

            _scrollView.Content = use;

            Content = _scrollView;

            AddButton(Localization.Current.general_cancel, CancelHandler);
            AddButton(Localization.Current.general_ok, OkHandler);
        }

        private void RefreshProgramPages() 
        {
            // The page list appears only for a partial restore with programs chosen and all-pages
            // off; for example RestoreAll false, RestorePrograms true, RestoreAllPages true keeps
            // it hidden.
            if(_programPages != null)
                _programPages.IsVisible = !_data.RestoreAll && _data.RestorePrograms && !_data.RestoreAllPages;
        }

        private void RefreshProgramOptions() 
        {
            // Also refreshes the page list, because its visibility depends on the same flags plus
            // RestoreAllPages.
            _programOptions!.IsVisible = !_data.RestoreAll && _data.RestorePrograms;
            RefreshProgramPages();
        }

        private void RefreshOptions()
        {
            // With a standard height of 40, for example, this gives 84 while collapsed and 360
            // while the options are shown.
            var height = _data.RestoreAll ? DefaultHeight : SelmerelSizes.StandardHeight * 9;
            _scrollView.HeightRequest = height;
            _options.IsVisible = !_data.RestoreAll;
        }

        private void OkHandler(object? sender, EventArgs e)
        {
            // On a full or all-pages restore every page is marked for restore before closing, so
            // GetConfig sees them all enabled; otherwise each page keeps the state set by its row.
            if (_model.ProgramPages != null)
            {
                if (_data.RestoreAllPages || _data.RestoreAll) 
                {
                    _model.ProgramPages.ForEach(x => x.RestoreEnabled = true);
                }
            }
                
            // Set before closing so the awaiting caller reads the right result.
            this.PopupResult = PopupResult.OK;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        private void CancelHandler(object? sender, EventArgs e)
        {
            this.PopupResult = PopupResult.Cancel;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        public BackupConfig GetConfig() 
        {

            // When RestoreAll is true, both modes stay ALL and no individual flag is read.
            var loadMode = BackupMode.ALL;
            var replaceMode = BackupMode.ALL;

            if (!_data.RestoreAll)
            {
                // Starts from NONE and ORs in one bit per chosen flag. For example, programs and
                // colors chosen with ReplaceColors on gives loadMode PROGRAMS|COLORS and
                // replaceMode COLORS.
                loadMode = replaceMode = BackupMode.NONE;

                if (_data.RestorePrograms)
                    loadMode |= BackupMode.PROGRAMS;

                if (_data.RestoreTargets) 
                    loadMode |= BackupMode.TARGETS;

                if (_data.RestoreColors)
                    loadMode |= BackupMode.COLORS;

                if (_data.RestoreBrightness)
                    loadMode |= BackupMode.BRIGHTNESS;

                if (_data.RestorePin)
                    loadMode |= BackupMode.RADIOPIN;

                if (_data.RestoreSettings)
                    loadMode |= BackupMode.SETTINGS;

                // Overwrite bits exist only for programs, targets and colors, and each is set from
                // its replace flag alone, whatever its load flag is.
                if (_data.ReplacePrograms)
                    replaceMode |= BackupMode.PROGRAMS;

                if (_data.ReplaceTargets)
                    replaceMode |= BackupMode.TARGETS;

                if (_data.ReplaceColors)
                    replaceMode |= BackupMode.COLORS;
            }
            
            var config = new BackupConfig
            {
                LoadMode = loadMode,
                OverwriteMode = replaceMode,
                ProgramPages = this._model.ProgramPages,
            };

            return config;
        }

        /// <summary>
        /// One line of the option list, with columns sized 2:5:4 for the switch, the label and the
        /// add/overwrite button.
        /// </summary>
        private class Row : Grid
        {
            public Row(string text, bool isToggled, Action toggled, bool replace = false, Action? replaceChanged = null)
            {
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(2, GridUnitType.Star)
                });

                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(5, GridUnitType.Star)
                });

                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(4, GridUnitType.Star)
                });

                // Declared before Refresh so the local function can capture it; it stays null for
                // rows without a replace callback, which makes Refresh do nothing.
                SelmerelButton? button = null;

                var control = new SelmerelSwitch
                {
                    IsToggled = isToggled,
                    HeightRequest = SelmerelSizes.StandardHeight
                };

                void Refresh()
                {
                    if (button != null) 
                    {
                        // The button shows only while the switch is on, and its text reflects the
                        // row's current replace value.
                        button.IsVisible = control.IsToggled;
                        button.Text = replace ? Localization.Current.backups_restore_overwrite : Localization.Current.backups_restore_add;
                    }
                }

                control.Toggled += (_, _) =>
                {
                    // Updates the button before the callback runs; the callback is not told the
                    // new switch state.
                    Refresh();
                    toggled();
                    
                };

                Children.Add(control);

                var label = new SelmerelLabel 
                {
                    Text = text,
                    VerticalOptions = LayoutOptions.Center
                };

                ViewExtensions.Children_Add(this, label, 1, 0);

                if (replaceChanged == null)
                {
                    // Without a replace button, the label also takes the button's column.
                    label.SetValue(ColumnSpanProperty, 2);
                }
                else 
                {
                    button = new SelmerelButton(false);
                    Refresh();

                    button.Clicked += (_, _) =>
                    {
                        // Flips the captured parameter so the button text follows each click,
                        // separately from the flag that replaceChanged flips.
                        replace = !replace;
                        Refresh();
                        replaceChanged();
                    };

                    ViewExtensions.Children_Add(this, button, 2, 0);
                }
            }
        }

        private class Data
        {
            public bool RestorePrograms;
            public bool RestoreTargets;
            public bool RestoreColors;
            public bool RestoreBrightness;
            public bool RestorePin;
            public bool RestoreSettings;
            public bool ReplacePrograms;
            public bool ReplaceTargets;
            public bool ReplaceColors;

            public bool RestoreAll = true;
            public bool RestoreAllPages = true;
        }
    }
}
