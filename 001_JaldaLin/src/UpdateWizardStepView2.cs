/*
 * Second wizard page: lists the known products from the shared data service and offers Previous,
 * Next and Discover Lights buttons. Previous returns to step 1 and Next goes on to step 3; the
 * page writes nothing into the wizard's data.
 */
using System;

namespace JaldaLin;

public class UpdateWizardStepView2 : UpdateWizardStepView
{
    public UpdateWizardStepView2()
    {
        Title = "STEP2. Please make sure your lights are paired to the app. <explanation on how to pair them right now>";

		SelmerelButton discoverLights;

		// The star row takes the leftover height; the two auto rows fit their content, so the
		// bottom row sits at the page's foot.
		RowDefinitions =
		[
			new RowDefinition { Height = GridLength.Star },
			new RowDefinition { Height = GridLength.Auto },
			new RowDefinition { Height = GridLength.Auto }
        ];

		// Two equal columns put Previous and Next side by side, each half the width.
		ColumnDefinitions =
		[
			new ColumnDefinition { Width = GridLength.Star },
			new ColumnDefinition { Width = GridLength.Star }
		];

        // ItemsSource is bound by name to DataService.Instance.ProductsInfos, so the list follows
        // that property whenever the service raises a change for it.
        var productsInfos = new CollectionView
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 },
			ItemTemplate = new DataTemplate(typeof(ProductInfoTemplate))
        }.Bind(ItemsView.ItemsSourceProperty, nameof(DataService.ProductsInfos), source: DataService.Instance);

		discoverLights = new SelmerelButton
        {
            TextColor = Colors.White,
            Text = "Discover Lights",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };

        var next = new SelmerelButton
        {
            TextColor = Colors.White,
            Text = "Next",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };

        var previous = new SelmerelButton
        {
            TextColor = Colors.White,
            Text = "Previous",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };

        discoverLights.Clicked += DiscoverLightsClickedHandler;
        previous.Clicked += PreviousClickedHandler;
        next.Clicked += NextClickedHandler;

        Grid.SetRow(productsInfos, 1);
        // Spanning both columns lets the list and Discover Lights use the full width instead of
        // one half.
        Grid.SetColumnSpan(productsInfos, 2);

        Grid.SetRow(discoverLights, 1);
        Grid.SetColumnSpan(discoverLights, 2);

        Grid.SetRow(previous, 2);
        Grid.SetColumn(previous, 0);

        Grid.SetRow(next, 2);
        Grid.SetColumn(next, 1);

        Children.Add(productsInfos);

        Children.Add(discoverLights);
        Children.Add(previous);
        Children.Add(next);
	}

    private void PreviousClickedHandler(object sender, EventArgs e)
    {
        Wizard.Step = UpdateWizardStep.Step1_Question1;
    }

    private void NextClickedHandler(object sender, EventArgs e)
	{
		Wizard.Step = UpdateWizardStep.Step3_Question3;
	}

	private void DiscoverLightsClickedHandler(object sender, EventArgs e)
	{
        SelmerelNavigation.Current.DisplayAlert("Not implemented");
	}
}
