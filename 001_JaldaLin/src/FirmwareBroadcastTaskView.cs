/*
 * Lays out one queued firmware broadcast task as a card. The product image, title and result text
 * sit in the left column, a settings button sits on the right, and a FirmwareBroadcastView is
 * stretched over the whole card. The card's binding context is expected to be a
 * FirmwareBroadcastTask, and the overlay is rebound to that task's Broadcast. The settings button
 * routes to UpdateQueueTools and the stop command to FirmwareBroadcastScheduler.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class FirmwareBroadcastTaskView : Grid
{
    public FirmwareBroadcastTaskView()
    {
        var spacing = SelmerelSizes.Spacing;
        BackgroundColor = SelmerelColors.DefaultBackgroundColor;
        // Horizontal padding is the shared spacing and vertical padding is one unit more, so a
        // spacing of 8 gives 8 left and right and 9 top and bottom.
        Padding = new Thickness(spacing, spacing + 1);
        Margin = new Thickness(0, 1);
        RowSpacing = 10;
        ColumnSpacing = SelmerelSizes.Spacing;

        RowDefinitions =
        [
            new RowDefinition{Height = SelmerelSizes.StandardHeight},
            new RowDefinition{Height = GridLength.Auto},
            new RowDefinition{Height = GridLength.Star},
            new RowDefinition{Height = GridLength.Auto}
        ];

        ColumnDefinitions =
        [
            new ColumnDefinition {Width = GridLength.Star},
            new ColumnDefinition {Width = GridLength.Star}
        ];

        var productImageView = new ProductImageView(true)
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start
        };
        this.Children_Add(productImageView, 0, 0);

        var titleLabel = new SelmerelLabel
        {
            VerticalTextAlignment = TextAlignment.Start,
            VerticalOptions = LayoutOptions.Start,
        };
        this.Children_Add(titleLabel, 0, 1);

        var infoLabel = new SelmerelLabel
        {
            VerticalTextAlignment = TextAlignment.Start,
            VerticalOptions = LayoutOptions.Start,
        };
        this.Children_Add(infoLabel, 0, 2);
        Grid.SetRowSpan(infoLabel, 2);


        var actionsOpenButton = new SelmerelImageButton("ic_fa_settings.png", false, false)
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End,
        };
        actionsOpenButton.Clicked += ActionsOnClickedHandler;
        this.Children_Add(actionsOpenButton, 1, 0);
        // Spanning three rows keeps the button in the right column beside the image, title and
        // info rows.
        Grid.SetRowSpan(actionsOpenButton, 3);

        var broadcastView = new FirmwareBroadcastView(true)
        {
            StopCommand = new Command(StopHandler),
        };
        // Added last and spanning all four rows and both columns, so it is drawn above the other
        // children; it hides itself while the task's Broadcast is null.
        this.Children_Add(broadcastView, 0, 0);
        Grid.SetColumnSpan(broadcastView, 2);
        Grid.SetRowSpan(broadcastView, 4);

        broadcastView.SetBinding(BindingContextProperty, nameof(FirmwareBroadcastTask.Broadcast));

        productImageView.SetBinding(ProductImageView.ProdKeyProperty, nameof(FirmwareBroadcastTask.Key));

        titleLabel.SetBinding(Label.TextProperty, nameof(FirmwareBroadcastTask.Info));
        infoLabel.SetBinding(Label.TextProperty, nameof(FirmwareBroadcastTask.ResultInfo));
        infoLabel.SetBinding(Label.TextColorProperty, nameof(FirmwareBroadcastTask.ResultState),
            converter: new ResultStateToColorConverter());
    }

    private void ActionsOnClickedHandler()
    {
        if (BindingContext is not FirmwareBroadcastTask task)
        {
            // Breaks into the debugger and returns when the context is not a task, so the actions
            // menu never opens without one.
            System.Diagnostics.Debugger.Break();
            return;
        }

        UpdateQueueTools.DisplayUpdateQueuePageItemActions(task);
    }

    /// <summary>
    /// Static and independent of this card's task: it stops whatever broadcast the scheduler
    /// currently holds.
    /// </summary>
    private static void StopHandler()
    {
        // cancel the broadcast
        FirmwareBroadcastScheduler.Current.Stop();
    }
}
