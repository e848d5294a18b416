/*
 * Provides two firmware-broadcast views: a progress row that pairs a whole-percent label with a
 * progress bar, and a list that shows the broadcast scheduler's queue. BroadcastProgressBar copies
 * its bindable Progress into both child controls from the property-changed callback.
 * FirmwareBroadcastTaskListView renders each queued item with a FirmwareBroadcastTaskView inside a
 * recycled cell.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class BroadcastProgressBar : Grid
    {
        private readonly Label _label;
        private readonly ProgressBar _bar;

        public BroadcastProgressBar()
        {
            // The first column sizes itself to the percent text, and the second column takes the
            // remaining width for the bar.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    Width = GridLength.Auto,
                },
                new ColumnDefinition
                {
                    Width = GridLength.Star,
                },
            };
            ColumnSpacing = 10;
            _label = new SelmerelMicroLabel
            {
                VerticalOptions = LayoutOptions.Center,
            };
            _bar = new ProgressBar
            {
                IsEnabled = false,
                Progress = 0,
                HorizontalOptions = LayoutOptions.Fill,
                ProgressColor = SelmerelColors.AccentColor,
                VerticalOptions = LayoutOptions.Center,
            };
            ViewExtensions.Children_Add(this, _label, 0, 0);
            ViewExtensions.Children_Add(this, _bar, 1, 0);
        }

        /// <summary>
        /// The change callback fires only when the stored value actually changes, so the label
        /// stays blank until Progress first moves off its default.
        /// </summary>
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(Double), typeof(BroadcastProgressBar), null, BindingMode.OneWay, null, OnProgressPropertyChanged);

        [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
        private static void OnProgressPropertyChanged(BindableObject bindable, Object oldvalue, Object newvalue)
        {
            ((BroadcastProgressBar)bindable).SetProgress();
        }

        public Double Progress
        {
            get => (Double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        private void SetProgress()
        {
            // The value is truncated, not rounded: a Progress of 0.456 becomes 45.6, is cast to 45
            // and shows as "45%", while the bar receives the raw fraction.
            _label.Text = $"{(Int32)(Progress * 100)}%";
            _bar.Progress = Progress;
        }
    }

    public class FirmwareBroadcastTaskListView : ListView
    {
        public FirmwareBroadcastTaskListView()
            : base(ListViewCachingStrategy.RecycleElement)
        {
            RowHeight = (Int32)(6 * SelmerelSizes.StandardHeight);
            BackgroundColor = Colors.Black;
            SeparatorVisibility = SeparatorVisibility.None;
            SeparatorColor = Colors.Transparent;
            SelectionMode = ListViewSelectionMode.None;
            Effects.Add(new TransparentBackgroundEffect());
            Effects.Add(new AllowsSelectionEffect());
            // With RecycleElement caching, cells made by this template are reused across queue
            // items, so FirmwareBroadcastTaskView has to refresh itself from its changing binding
            // context.
            ItemTemplate = new DataTemplate(() =>
            {
                var view = new FirmwareBroadcastTaskView();
                var cell = new ViewCell { View = view };
                return cell;
            });
            ItemsSource = FirmwareBroadcastScheduler.Current.Queue;
        }
    }
}
