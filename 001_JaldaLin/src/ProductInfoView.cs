/*
 * Renders one ProductInfo as a fixed-height card: the product image on the left, title and info
 * text in the middle, and up to three action buttons stacked on the right. Each button's
 * visibility, enabled state and text are bound to its numbered Action and CanAction properties. A
 * click passes the button's number to ProductActions.DoStartAction. When not in select mode, a
 * FirmwareBroadcastView bound to the product's Broadcast is laid over the whole card, with its
 * stop and reboot commands routed to ProductActions.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class ProductInfoView : Grid
{
    public ProductInfoView(bool select)
    {
        // The cast truncates the product to whole units; a standard height of 44.5 gives 222.5,
        // which is stored as 222.
        HeightRequest = (int)(5 * SelmerelSizes.StandardHeight);
        HorizontalOptions = LayoutOptions.Fill;
        BackgroundColor = SelmerelColors.DefaultBackgroundColor;
        Padding = new Thickness(2);
        RowSpacing = 2;
        ColumnSpacing = 2;

        var logoSize = SelmerelSizes.StandardHeight;
        RowDefinitions =
        [
            new RowDefinition{Height = GridLength.Star},
            new RowDefinition{Height = GridLength.Auto}
        ];
        // The logo column is fixed at one standard height and the rest is split 2.8 to 3.2, so
        // with 600 units left the info column gets 280 and the action column 320.
        ColumnDefinitions =
        [
            new ColumnDefinition {Width = logoSize},
            new ColumnDefinition {Width = new GridLength(2.8, GridUnitType.Star)},
            new ColumnDefinition {Width = new GridLength(3.2, GridUnitType.Star)},
        ];

        var logoImage = new ProductImageView(true)
        {
            HeightRequest = logoSize,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
        };
        var titleLabel = new SelmerelLabel();
        var infoLabel = new SelmerelMicroLabel
        {
            VerticalTextAlignment = TextAlignment.Start,
            VerticalOptions = LayoutOptions.Start
        };
        var infoLayout = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Children = {titleLabel, infoLabel}
        };

        // Three equal star rows give each action button a third of the column height, less the
        // 2-unit gaps.
        var actionLayout = new Grid
        {
            RowSpacing = 2,
            ColumnSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
            },
        };
        // Each button carries its fixed number, 1 to 3, as the command parameter, and that number
        // is what StartCommandHandler receives.
        var actionButton1 = new ActionButton
        {
            Command = new Command<int>(StartCommandHandler),
            CommandParameter = 1,
        };
        actionLayout.Children_Add(actionButton1, 0, 0);
        var actionButton2 = new ActionButton
        {
            Command = new Command<int>(StartCommandHandler),
            CommandParameter = 2,
        };
        actionLayout.Children_Add(actionButton2, 0, 1);
        var actionButton3 = new ActionButton
        {
            Command = new Command<int>(StartCommandHandler),
            CommandParameter = 3,
        };
        actionLayout.Children_Add(actionButton3, 0, 2);
        this.Children_Add(logoImage, 0, 0);
        Grid.SetRowSpan(logoImage, 2);
        this.Children_Add(infoLayout, 1, 0);
        this.Children_Add(actionLayout, 2, 0);
        Grid.SetRowSpan(actionLayout, 2);

        // updating
        if (!select)
        {
            // Created with autoReboot false so that the reboot button is built. It is added after
            // the other children and spans all three columns and both rows, so it draws over the
            // card, and it hides itself while Broadcast is null.
            var broadcastProgress1 = new FirmwareBroadcastView(false)
            {
                RebootCommand = new Command(RebootCommandHandler),
                StopCommand = new Command(StopCommandHandler),
            };
            this.Children_Add(broadcastProgress1, 0, 0);
            Grid.SetColumnSpan(broadcastProgress1, 3);
            Grid.SetRowSpan(broadcastProgress1, 2);

            broadcastProgress1.SetBinding(BindingContextProperty, nameof(ProductInfo.Broadcast));
        }

        logoImage.SetBinding(ProductImageView.ProdKeyProperty, nameof(ProductInfo.Key));
        // These flags are fixed here rather than bound to the product.
        logoImage.IsConnected = false;
        logoImage.CanWifi = false;
        logoImage.CanBluetooth = false;

        titleLabel.SetBinding(Label.TextProperty, nameof(ProductInfo.Title));
        infoLabel.SetBinding(Label.TextProperty, nameof(ProductInfo.Info));

        // A button is visible only when its action text is non-null and non-empty, so products
        // offering fewer actions show fewer buttons.
        actionButton1.SetBinding(IsVisibleProperty, nameof(ProductInfo.Action1),
            converter: new FuncConverter<string, bool>(v => !string.IsNullOrEmpty(v)));
        actionButton1.SetBinding(SelmerelButton.IsEnabledProperty, nameof(ProductInfo.CanAction1));
        actionButton2.SetBinding(IsVisibleProperty, nameof(ProductInfo.Action2),
            converter: new FuncConverter<string, bool>(v => !string.IsNullOrEmpty(v)));
        actionButton2.SetBinding(SelmerelButton.IsEnabledProperty, nameof(ProductInfo.CanAction2));
        actionButton3.SetBinding(IsVisibleProperty, nameof(ProductInfo.Action3),
            converter: new FuncConverter<string, bool>(v => !string.IsNullOrEmpty(v)));
        actionButton3.SetBinding(SelmerelButton.IsEnabledProperty, nameof(ProductInfo.CanAction3));
        actionButton1.SetBinding(Button.TextProperty, nameof(ProductInfo.Action1));
        actionButton2.SetBinding(Button.TextProperty, nameof(ProductInfo.Action2));
        actionButton3.SetBinding(Button.TextProperty, nameof(ProductInfo.Action3));
    }

    private class ActionButton : SelmerelButton
    {
        public ActionButton()
            : base(true)
        {
            FontSize = SelmerelSizes.Small * 0.9;
            FontAttributes = FontAttributes.None;
            HeightRequest = SelmerelSizes.StandardHeight * 1.5;
        }
    }

    /// <summary>
    /// Does nothing unless the binding context is a ProductInfo; the product and the button number
    /// are passed on together.
    /// </summary>
    private void StartCommandHandler(int action)
    {
        if (BindingContext is ProductInfo pi)
            ProductActions.DoStartAction(pi, action);
    }

    /// <summary>
    /// Only checks that a product is bound; the product itself is not passed to ProductActions.
    /// </summary>
    private void RebootCommandHandler()
    {
        if (BindingContext is ProductInfo)
            ProductActions.DoRebootAction();
    }

    private void StopCommandHandler()
    {
        if (BindingContext is ProductInfo)
            ProductActions.DoStopAction();
    }
}
