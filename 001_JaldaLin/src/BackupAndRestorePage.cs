/*
 * Backs the page that lists backup files and lets the user create, share, delete or restore them.
 * Each time the page appears, `LoadData` rebuilds `_items` from the backups directory and binds it
 * to the list. Tapping a row moves the single selection to that row's `BackupViewModel`, and
 * `UpdateToolbar` then shows or hides the share and delete buttons. Those buttons, and the add
 * handler, act on `_items` and `_selectedItem`, so the list follows their changes without being
 * reloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Diagnostics;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class BackupAndRestorePage : SelmerelPage
    {
        /// <summary>
        /// Visible only while a row is selected; `UpdateToolbar` sets this together with
        /// `_deleteButton`.
        /// </summary>
        private readonly SelmerelImageButton _shareButton;
        private readonly SelmerelImageButton _deleteButton;
        private readonly ListView _listView;
        /// <summary>
        /// Replaced with a new collection on every `LoadData`. Because it is observable, later adds
        /// and removes show up in the bound list directly.
        /// </summary>
        private ObservableCollection<BackupViewModel> _items;
        /// <summary>
        /// The one row currently marked selected, or null. Share and delete act on this item.
        /// </summary>
        private BackupViewModel _selectedItem;

        public BackupAndRestorePage()
        {
            Title = Localization.Current.sidebar_backup_and_restore;
            _shareButton = new ToolbarButton(ToolbarButton.Type.Share) { IsVisible = false };
            _shareButton.Clicked += ShareClickedHandler;

            _deleteButton = new ToolbarButton("toolbar_ic_action_discard.png", false) { IsVisible = false };
            _deleteButton.Clicked += DeleteClickedHandler;

            var addButton = new ToolbarButton("toolbar_ic_action_new.png", false);
            addButton.Clicked += AddClickedHandler;

            AddNavigationBarItem(_shareButton);
            AddNavigationBarItem(_deleteButton);
            AddNavigationBarItem(addButton);

            var tap = new TapGestureRecognizer();
            tap.Tapped += OnItemTappedHandler;

            // Every row view gets the same tap recognizer, so `OnItemTappedHandler` receives the
            // tapped view as its sender and reads the item from that view's binding context.
            var bindTemplate = new DataTemplate(() =>
            {
                var view = new BackupItemView
                {
                    GestureRecognizers = { tap },
                };

                return new ViewCell
                {
                    AutomationId = "backup_list_item_view",
                    View = view
                };
            });



            // With `RecycleElement`, row views are reused for other items. `BackupItemView` has to
            // allow for this when it binds.
            _listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                RowHeight = (int)SelmerelSizes.StandardHeight * 3,
                BackgroundColor = Colors.Transparent,
                SeparatorColor = Colors.Black,
                ItemTemplate = bindTemplate
            };

            // The first row is auto-sized and holds nothing. The list fills the second, star-sized
            // row.
            var grid = new Grid()
            {
                Margin = new Thickness(10, 5),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                }
            };
            grid.Children_Add(_listView, 0, 1);

            SetContent(grid);
        }

        /// <summary>
        /// Only one item is selected at a time. The old one is cleared first, and the new one is
        /// marked only if the sender's binding context really is a `BackupViewModel`.
        /// </summary>
        private void OnItemTappedHandler(object sender, EventArgs e)
        {
            var view = sender as View;
            var item = view?.BindingContext as BackupViewModel;

            if (_selectedItem != null)
            {
                _selectedItem.IsSelected = false;
            }

            _selectedItem = item;

            // A tap on a view with no usable item just clears the selection, and the toolbar is
            // not refreshed in that case.
            if (_selectedItem == null)
            {
                return;
            }

            _selectedItem.IsSelected = true;
            UpdateToolbar();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        /// <summary>
        /// Only files that `IsBackupFile` accepts are listed, oldest creation time first. The
        /// `finally` block always binds and refreshes the toolbar, so after an error the list shows
        /// whatever was collected up to that point.
        /// </summary>
        private void LoadData()
        {
            _items = new ObservableCollection<BackupViewModel>();

            try
            {
                var directory = new DirectoryInfo(SelmerelFileTools.BackupsDirectory);
                foreach (var fileInfo in directory.GetFiles().OrderBy(x => x.CreationTime))
                {
                    var path = fileInfo.FullName;
                    if (!SelmerelFileTools.IsBackupFile(path))
                    {
                        continue;
                    }

                    var item = new BackupViewModel
                    {
                        Path = path
                    };
                    _items.Add(item);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
            finally
            {
                UpdateData(_items);
                UpdateToolbar();
            }
        }

        /// <summary>
        /// `ItemsSource` is always set on the main thread, since the list is a UI element.
        /// </summary>
        private void UpdateData(IEnumerable<BackupViewModel> items)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _listView.ItemsSource = items;
            });
        }

        private async void ShareClickedHandler()
        {
            await FileTransferHelper.ShareFile(_selectedItem.Path, _selectedItem.Name);
        }

        /// <summary>
        /// Only runs after the user confirms. The file is deleted before the item leaves `_items`,
        /// and the selection is cleared afterwards.
        /// </summary>
        private async void DeleteClickedHandler()
        {
            var confirm = await SelmerelNavigation.Current.DisplayConfirmationAlert(Localization.Current.backups_delete_desc);
            if (!confirm)
            {
                return;
            }

            System.IO.File.Delete(_selectedItem.Path);

            _items.Remove(_selectedItem);

            // If the deleted backup was the recorded latest autobackup, the preference falls back
            // to the newest remaining one. For example, with autobackups at 100 and 200 and the
            // preference at 200, deleting 200 sets it to 100. If none remain, it becomes 0.
            if (_selectedItem.TimeStamp == SelmerelPref.last_autobackup_timestamp && _selectedItem.Autobackup)
            {
                SelmerelPref.last_autobackup_timestamp = GetLastAutoBackupTimestamp();
            }

            _selectedItem = null;
            UpdateToolbar();
        }

        /// <summary>
        /// Reads `_items` after the removal, so it returns the largest timestamp among the
        /// remaining autobackups, or 0 when there are none.
        /// </summary>
        private long GetLastAutoBackupTimestamp()
        {
            var filtered = _items.Where(x => x.Autobackup);
            return filtered.Any() ? filtered.Max(x => x.TimeStamp) : 0;
        }

        /// <summary>
        /// A new backup is only added to the list if the popup returns OK and `CreateBackup` does
        /// not throw. A failure is shown to the user as an alert and nothing is added.
        /// </summary>
        private async void AddClickedHandler()
        {
            var popup = new NewBackupNameEntryPopup();
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
            {
                return;
            }

            var path = SelmerelFileTools.GenerateBackupFilePath();
            try
            {
                BackupManager.CreateBackup(path, popup.Name);
            }
            catch (Exception ex)
            {
                await SelmerelNavigation.Current.DisplayAlert(ex.Message);
                return;
            }

            var model = new BackupViewModel
            {
                Name = popup.Name,
                Path = path
            };

            // The model's date is set to the local creation time before the item is added. Its
            // file details are loaded afterwards.
            model.SetDate(DateTime.Now);

            _items.Add(model);

            await model.LoadBackupFileInfo();
        }

        /// <summary>
        /// If nothing in `_items` is flagged selected, `_selectedItem` is cleared, so the buttons
        /// stay hidden even after a reload or delete.
        /// </summary>
        private void UpdateToolbar()
        {
            if (!_items.Any(x => x.IsSelected))
            {
                _selectedItem = null;
            }

            var isShareEnabled = _selectedItem != null;
            _shareButton.IsVisible = _deleteButton.IsVisible = isShareEnabled;
        }
    }
}
