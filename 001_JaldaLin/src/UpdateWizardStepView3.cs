/*
 * Third wizard page: the user picks one product type from the shared list, and it becomes the
 * wizard's Data.Info for the later steps. Each item's tap is bound to this page's SelectCommand,
 * which moves the single selection flag, stores the choice and enables Next. Next jumps to step 5,
 * and Previous returns to step 2.
 */
using System.Windows.Input;
using System;

namespace JaldaLin;

public class UpdateWizardStepView3 : UpdateWizardStepView
{
    public UpdateWizardStepView3()
    {
        Title = "STEP3. Please choose a type of light";

        RowDefinitions =
        [
            new RowDefinition { Height = GridLength.Star },
            new RowDefinition { Height = GridLength.Auto },
        ];

        ColumnDefinitions =
        [
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Star },
        ];

        // Items come from a factory so each one can bind its TapCommand to this page's
        // SelectCommand and its IsSelected to its own ProductInfo's IsSelected.
        var productsInfos = new CollectionView
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 },
			ItemTemplate = new DataTemplate(() =>
                new ProductInfoTemplate()
                    .Bind(
                        ProductInfoTemplate.TapCommandProperty,
                        SelectCommandProperty.PropertyName,
                        source: this)
                    .Bind(
                        ProductInfoTemplate.IsSelectedProperty,
                        nameof(ProductInfoTemplate.IsSelected))),
			Footer = new SelmerelLabel{
				Text = "the quantities may not be accurate, still the update will work",
				HorizontalTextAlignment = TextAlignment.Center
			}
		}.Bind(ItemsView.ItemsSourceProperty, nameof(DataService.ProductsInfos), source: DataService.Instance);

        // Starts disabled and is enabled only by SelectCommand, so this page cannot move on
        // without a chosen product.
        var next = new SelmerelButton
        {
            TextColor = Colors.White,
            Text = "Next",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill,
            IsEnabled = false
        };
        var previous = new SelmerelButton
        {
            TextColor = Colors.White,
            Text = "Previous",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };
        previous.Clicked += PreviousClickedHandler;
        next.Clicked += NextClickedHandler;

        Grid.SetRow(productsInfos, 0);
        Grid.SetColumnSpan(productsInfos, 2);

        Grid.SetRow(previous, 1);
        Grid.SetColumn(previous, 0);

        Grid.SetRow(next, 1);
        Grid.SetColumn(next, 1);

        Children.Add(productsInfos);
        Children.Add(previous);
        Children.Add(next);

        // SelectCommand is a bindable property, so the item bindings pick up the command when it
        // is assigned here after the list is built.
        SelectCommand = new Command<ProductInfo>(info =>
        {
            // Clearing the old choice first keeps at most one product flagged; tapping the same
            // product again clears it and then sets it, so it stays selected.
            if (Wizard.Data.Info != null)
            {
                Wizard.Data.Info.IsSelected = false;
            }

            info.IsSelected = true;
            Wizard.Data.Info = info;
            next.IsEnabled = true;
        });
	}

	public static readonly BindableProperty SelectCommandProperty = BindableProperty.Create(
		nameof(SelectCommand), typeof(ICommand), typeof(UpdateWizardStepView), null, BindingMode.TwoWay);

	public ICommand SelectCommand
	{
		get => (ICommand)GetValue(SelectCommandProperty);
		set => SetValue(SelectCommandProperty, value);
	}

	private void PreviousClickedHandler(object sender, EventArgs e)
	{
		Wizard.Step = UpdateWizardStep.Step2_Question2;
	}

	private void NextClickedHandler(object sender, EventArgs e)
	{
		Wizard.Step = UpdateWizardStep.Step5_Question5_OnlyVersionGroupsWithBulbs;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// Every flag is cleared on entry because each visit builds a new page whose Next starts
		// disabled, which needs a fresh tap.
		foreach (var info in DataService.Instance.ProductsInfos)
		{
			info.IsSelected = false;
		}
	}
}
