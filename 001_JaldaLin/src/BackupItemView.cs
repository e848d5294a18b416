/*
 * Draws one row of the backup list: an icon spanning three rows on the left, the backup name and
 * creation date to its right, and a restore button. The restore button is visible only while the
 * bound item's `IsSelected` is true. When a new binding context arrives, the view loads file
 * details for items that have no name yet, then fills the labels on the main thread. It only does
 * so if the row still belongs to the same item, because the list reuses row views.
 */
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
    public class BackupItemView : Grid
    {
        private readonly Label _name;
        private readonly Label _date;
        private readonly SelmerelButton _apply;
        private readonly Image _icon;

        /// <summary>
        /// Bound to `BackupViewModel.IsSelected` in the constructor. A change shows or hides
        /// `_apply`.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
            nameof(IsSelected),
            typeof(bool),
            typeof(BackupItemView),
            false,
            propertyChanged: IsSelectedChanged);

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        private static void IsSelectedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (BackupItemView)bindable;
            view._apply.IsVisible = view.IsSelected;

            // A negative height means the button has not been laid out yet. It is then added to
            // the grid at (1, 2), the third row, which is sized `StandardHeight`.
            if (view._apply.Height < 0)
            {
                view.Children_Add(view._apply, 1, 2);
            }
        }

        public BackupItemView()
        {
            Padding = SelmerelSizes.Spacing;
            BackgroundColor = SelmerelColors.DefaultBackgroundColor;
            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition()
                {
                    Width = SelmerelSizes.Header,
                },
            };
            RowSpacing = SelmerelSizes.Spacing;
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{ Height = GridLength.Star},
                new RowDefinition{ Height = GridLength.Star},
                new RowDefinition{ Height = SelmerelSizes.StandardHeight}
            };

            _icon = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = SelmerelSizes.Header,
                Aspect = Aspect.AspectFit,
                Source = ResourceHelper.GetImageSource("ic_fa_database.png")
            };

            _name = new SelmerelLabel
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center
            };

            _date = new SelmerelLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
            };

            _apply = new SelmerelButton(false)
            {
                InputTransparent = false,
                IsVisible = false,
                Text = Localization.Current.backups_restore_backup
            };

            this.Children_Add(_icon, 0, 0);
            this.Children_Add(_name, 1, 0);
            this.Children_Add(_date, 1, 1);
            Grid.SetRowSpan(_icon, 3);

            // Both bindings resolve against the row's binding context, so the button runs the
            // item's `ApplyCommand`.
            this.SetBinding(IsSelectedProperty, nameof(BackupViewModel.IsSelected));
            _apply.SetBinding(Button.CommandProperty, nameof(BackupViewModel.ApplyCommand));
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as BackupViewModel;
            if (vm == null)
            {
                return;
            }

            // Details are read from the file only when the item has a path but no name. Items
            // created on the page already have their name and skip this step.
            if (string.IsNullOrEmpty(vm.Name) && !string.IsNullOrEmpty(vm.Path))
            {
                await vm.LoadBackupFileInfo();
            }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // While the load was being awaited, the recycled row may have been bound to
                // another item. In that case the labels are left for that newer binding to fill.
                if (!ReferenceEquals(BindingContext, vm))
                {
                    return;
                }

                _name.Text = vm.Name;
                // The date is formatted as day/month/year with 24-hour time, using
                // `Localization.CurrentCulture`.
                var dt = vm.Date.ToString("dd/MM/yyyy HH:mm", Localization.CurrentCulture);
                _date.Text = Localization.Current.backups_created_at + " " + dt;
            });
        }

    }
}
