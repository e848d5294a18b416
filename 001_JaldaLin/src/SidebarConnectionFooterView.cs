using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	public class SidebarConnectionFooterView : Grid
	{
		private readonly SelmerelLabel _manage;

		private readonly BoxView line1, line2;

		private readonly SidebarButton _radiopin;
		private readonly SidebarButton _pair;

		private readonly SelmerelLabel _count;
		private readonly StackLayout _lights;

		public bool Connected;
		public bool Paired;
		public SidebarConnectionFooterView()
		{
			VerticalOptions = LayoutOptions.Start;

			const int s = 22;
			const int sh = s * 2;

			const int w = 10;

			RowSpacing = w;

			ColumnDefinitions.Add(new ColumnDefinition { Width = sh });
			ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

			RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight });
			RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight });
			RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight });
			RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight });
			RowDefinitions.Add(new RowDefinition { Height = sh });

			line1 = new BoxView
			{
				WidthRequest = w,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Fill,
				Margin = new Thickness(0, 0, 0, s)
			};

			line2 = new BoxView
			{
				HeightRequest = w,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Fill,
				Margin = new Thickness(s, 0, 0, 0)
			};

			// manage

			_manage = new SelmerelLabel
			{
				Text = Localization.Current.sidebar_manage_btbs + "...",
				TextDecorations = TextDecorations.Underline,
				TextColor = SelmerelColors.LinkColor,
				HorizontalOptions = LayoutOptions.End,
				AutomationId = "manage_bridges"
			};

			var tgr = new TapGestureRecognizer();
			tgr.Tapped += ManageBridgesHandler;
			_manage.GestureRecognizers.Add(tgr);

			// radio

			_radiopin = new SidebarButton();

			// pair lights

			_pair = new SidebarButton { Text = Localization.Current.sidebar_pair_with_lights };

			// count

			_count = new SelmerelLabel
			{
				TextColor = SelmerelColors.LinkColor,
				TextDecorations = TextDecorations.Underline
			}.Bind(Label.TextProperty, nameof(LightsVMCollection.Count), BindingMode.Default, null, null, "{0} " + Localization.Current.sidebar_lights_in_range_link, DataService.Instance.LightsVmCollection);

			var tgr2 = new TapGestureRecognizer();
			tgr2.Tapped += LightCountHandler;
			_count.GestureRecognizers.Add(tgr2);

			// 5 icons

			_lights = new StackLayout
			{
				Spacing = 6,
				Orientation = StackOrientation.Horizontal,

			};

			for (var i = 0; i < 5; i++)
			{
				var lamp = new BoxView
				{
					WidthRequest = sh,
					HeightRequest = sh,
					CornerRadius = s,
					Color = SelmerelColors.GrayColor,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				};

				_lights.Children.Add(lamp);
			}

			// start

			this.Children_Add(line1, 0, 0);
			Grid.SetRowSpan(line1, 5);

			this.Children_Add(line2, 0, 1);
			Grid.SetColumnSpan(line2, 3);

			// manage

			this.Children_Add(_manage, 1, 0);
			Grid.SetColumnSpan(_manage, 2);

			// radio

			this.Children_Add(_radiopin, 2, 1);

			// pair lights

			this.Children_Add(_pair, 2, 2);

			// count

			this.Children_Add(_count, 1, 3);
			Grid.SetColumnSpan(_count, 2);

			// 5 icons

			this.Children_Add(_lights, 0, 4);
			Grid.SetColumnSpan(_lights, 3);

			// events

			_radiopin.Clicked += RadioPinButtonHandler;
			_pair.Clicked += LightsPairButtonHandler;
		}

		/*
		 * refresh
		 */

		public void Refresh()
		{
			if (!SystemInfo.Current.IsForeground)
			{
#if DEBUG
				System.Diagnostics.Debugger.Break();
#endif
				return;
			}

			_manage.IsVisible = Paired;

			// radio pin

			var pin = SelmerelPref.sp_radiopin;
			_radiopin.Text = $"{Localization.Current.sidebar_radio_pin} {pin:0000}";

			// pair

			_pair.IsEnabled = Connected;
			var lineColor = Connected ? SelmerelColors.DarkGrayColor : Color.FromUint(0xffdddddd);
			line1.BackgroundColor = line2.BackgroundColor = lineColor;

			var children = _lights.Children;
			for (var i = 0; i < children.Count; i++)
			{
				var view = (BoxView)children[i];
				view.IsVisible = Connected || i < 3;
				view.Color = lineColor;
			}

			_count.IsVisible = Connected;
		}

		/*
		 * events
		 */

		private void ManageBridgesHandler(object sender, EventArgs e)
		{
			var page = new ManageBridgesPage();
			SelmerelNavigation.Current.PushAsync(page);
		}

		private async void RadioPinButtonHandler(object sender, EventArgs e)
		{
			await RadioPinHelper.ShowRadioPinPopup(true);
			Refresh();
		}

		private async void LightsPairButtonHandler(object sender, EventArgs e)
		{
			if (AppModeHelper.CheckForOfflineMode())
			{
#if DEBUG
				System.Diagnostics.Debugger.Break();
#endif
				return;
			}

			await RadioPinHelper.ShowPairLightsPopup();
		}

		private async void LightCountHandler(object sender, EventArgs e)
		{
			await Task.Delay(100);
			SelmerelNavigation.Current.ShowTab(0);
		}
	}
}
