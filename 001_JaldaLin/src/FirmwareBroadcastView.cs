/*
 * Shows the live state of one firmware broadcast: a status message, progress bars and a stop or
 * reboot button, all bound to a FirmwareBroadcast used as the binding context. Row 0 holds the
 * buttons in the right column, row 1 holds the message on the left, and row 2 holds the progress
 * bars across both columns. The two commands are bindable properties set by the host. The whole
 * view hides itself when there is no broadcast.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class FirmwareBroadcastView : Grid
{
    public FirmwareBroadcastView(bool autoReboot = false)
    {
        VerticalOptions = LayoutOptions.Fill;
        HorizontalOptions = LayoutOptions.Fill;
        ColumnDefinitions =
        [
            new ColumnDefinition {Width = GridLength.Star},
            new ColumnDefinition {Width = GridLength.Star}
        ];
        RowDefinitions =
        [
            new RowDefinition {Height = SelmerelSizes.StandardHeight * 1.5},
            new RowDefinition {Height = GridLength.Star},
            new RowDefinition {Height = GridLength.Auto}
        ];

        var frame = new BoxView
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Color = SelmerelColors.DefaultBackgroundColor,
        };
        // A box in the default background color fills the right column across all three rows,
        // giving the buttons a solid backdrop over whatever the host places beneath this view.
        this.Children_Add(frame, 1, 0);
        Grid.SetRowSpan(frame, 3);

        var messageLabel = new SelmerelMicroLabel
        {
            VerticalOptions = LayoutOptions.End,
            LineBreakMode = LineBreakMode.WordWrap,
        };
        this.Children_Add(messageLabel, 0, 1);

        var progressGrid = new Grid
        {
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill,
            ColumnDefinitions =
            [
                new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0.75, GridUnitType.Star) }
            ]
        };
        this.Children_Add(progressGrid, 0, 2);
        Grid.SetColumnSpan(progressGrid, 2);
        var broadcastProgressBar = new BroadcastProgressBar();
        var uploadProgressBar = new BroadcastProgressBar();
        // With the upload-progress feature on, the upload bar takes a quarter of the width and the
        // broadcast bar three quarters; otherwise the broadcast bar spans both columns alone.
        if (AppFeatures.Dev.FirmwareBroadcastUploadProgress)
        {
            progressGrid.Children_Add(uploadProgressBar, 0, 0);
            progressGrid.Children_Add(broadcastProgressBar, 1, 0);
        }
        else
        {
            progressGrid.Children_Add(broadcastProgressBar, 0, 0);
            Grid.SetColumnSpan(broadcastProgressBar, 2);
        }

        var stopButton = new SelmerelButton(false)
        {
            Text = Localization.Current.general_stop,
            HeightRequest = SelmerelSizes.StandardHeight * 1.5,
        }.Bind(Button.CommandProperty, nameof(StopCommand), source: this);
        stopButton.Bind(IsVisibleProperty, nameof(FirmwareBroadcast.State),
            converter: new FuncConverter<FirmwareBroadcastState, bool>(s=>s.IsProgress()));
        // Shares cell (1, 0) with the reboot button; their State-based visibility bindings decide
        // which one appears.
        this.Children_Add(stopButton, 1, 0);

        // The reboot button exists only when the view is not in auto-reboot mode, and it shows
        // only once the broadcast State is Completed.
        if (!autoReboot)
        {
            var rebootButton = new SelmerelButton(false)
            {
                Text = Localization.Current.reboot_and_install_update,
                HeightRequest = SelmerelSizes.StandardHeight * 1.5,
            }.Bind(Button.CommandProperty, nameof(RebootCommand), source: this);
            rebootButton.Bind(IsVisibleProperty, nameof(FirmwareBroadcast.State),
                converter: new FuncConverter<FirmwareBroadcastState, bool>(state => state == FirmwareBroadcastState.Completed));
            this.Children_Add(rebootButton, 1, 0);
        }

        messageLabel.SetBinding(Label.TextProperty, nameof(FirmwareBroadcast.Info));
        uploadProgressBar.SetBinding(BroadcastProgressBar.ProgressProperty, nameof(FirmwareBroadcast.UploadProgress));
        broadcastProgressBar.SetBinding(BroadcastProgressBar.ProgressProperty, nameof(FirmwareBroadcast.BroadcastProgress));
        progressGrid.SetBinding(IsVisibleProperty, nameof(FirmwareBroadcast.State),
            converter: new FuncConverter<FirmwareBroadcastState, bool>(s=>s.IsProgress()));

        // Binding to "." passes the context itself to the converter, so the view is visible only
        // while a broadcast object is assigned.
        this.SetBinding(IsVisibleProperty, ".",
            converter: new FuncConverter<FirmwareBroadcast, bool>(b => b != null));
    }

    /// <summary>
    /// Defaults to null, which leaves the stop button with no command until a host sets one.
    /// </summary>
    public static readonly BindableProperty StopCommandProperty = BindableProperty.Create(nameof(StopCommand),
        typeof(ICommand), typeof(FirmwareBroadcastView));

    public ICommand StopCommand
    {
        get => (ICommand)GetValue(StopCommandProperty);
        set => SetValue(StopCommandProperty, value);
    }

    public static readonly BindableProperty RebootCommandProperty = BindableProperty.Create(nameof(RebootCommand),
        typeof(ICommand), typeof(FirmwareBroadcastView));

    public ICommand RebootCommand
    {
        get => (ICommand)GetValue(RebootCommandProperty);
        set => SetValue(RebootCommandProperty, value);
    }
}
