/*
 * Shows one dismissible hint bubble: a rounded, bordered background, the hint text, a close icon
 * and an arrow aimed at an anchor view. The view starts fully transparent. Each size allocation
 * goes through the SizeAllocatedMixin, which calls back into UpdateHintPosition; that method
 * places the bubble above or below the anchor and only then makes it opaque. Tapping the close
 * icon hands the view to HintsMixin.CloseHint, which calls Close to detach it.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	public class HintView : Grid, ISizeAllocatedMixinClient
	{
		private readonly object _anchor;
		private readonly Image _arrow;
		private readonly double ArrowHeight;

		private readonly SizeAllocatedMixin _sizer;
		private readonly HintsMixin _mixin;

        public Hint Hint { get; }

        public HintView(HintsMixin mixin, Hint hint, object anchor = null)
		{
			ArrowHeight = SelmerelSizes.Spacing * 2;

			_mixin = mixin;
			Hint = hint;
			_anchor = anchor;

			_sizer = new SizeAllocatedMixin(this, 20);

			Opacity = 0;
			ColumnSpacing = 0;
			RowSpacing = 0;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Start;
			InputTransparent = false;
			
			ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition { Width = GridLength.Star},
				new ColumnDefinition { Width = SelmerelSizes.StandardHeight},
			};
			RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = GridLength.Auto }, };

			// A Button serves only as the rounded, bordered background, and because it is input
			// transparent it takes no taps.
			var border = new Button
			{
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				BackgroundColor = SelmerelColors.White,
				CornerRadius = 5,
				BorderColor = SelmerelColors.SilverColor,
				BorderWidth = 1,
				InputTransparent = true,
			};
			
			var text = new SelmerelLabel
			{
				LineBreakMode = LineBreakMode.WordWrap,
				MaxLines = -1,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Fill,
				TextColor = SelmerelColors.Black,
				Margin = SelmerelSizes.Spacing,
				Text = HintToString(Hint)
			};

			var close = new Image
			{
				BackgroundColor = SelmerelColors.Transparent,
				VerticalOptions = LayoutOptions.Start,
				Source = ResourceHelper.GetImageSource("ic_action_cancel_light.png"),
				HeightRequest = SelmerelSizes.StandardHeight,
				WidthRequest = SelmerelSizes.StandardHeight,
			};

			_arrow = new Image
			{
				Source = ResourceHelper.GetImageSource("arrow_up_white.png"),				
				HeightRequest = ArrowHeight,
				WidthRequest = ArrowHeight * 1.6,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
			};

			var recognizer = new TapGestureRecognizer();
			close.GestureRecognizers.Add(recognizer);
			recognizer.Tapped += (a, b) =>
			{
				_mixin.CloseHint(this);
			};

			// Add order sets the drawing order: the background first, then the text and close icon
			// over it, then the arrow last; the background and the arrow span both columns.
			this.Children_Add(border, 0, 0);
			this.Children_Add(text, 0, 0);
			this.Children_Add(close, 1, 0);
			this.Children_Add(_arrow, 0, 0);

			Grid.SetColumnSpan(_arrow, 2);
			Grid.SetColumnSpan(border, 2);
		}

		public void Close()
		{
			IsVisible = false;
			
			// The view is detached only from a Grid or StackLayout parent; under any other parent
			// it is just hidden.
			if(Parent is Grid grid)
			{
				grid.Children.Remove(this);
			}
			else
			{
				if(Parent is StackLayout stackLayout)
				{
					stackLayout.Children.Remove(this);
				}
			}			
		}		

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			_sizer.OnSizeAllocated();
		}

		private void UpdateHintPosition()
		{
			View targetView = null;
            Page page = UIUtils.GetSuperParent<Page>(this);
			// A string anchor is looked up by name in the enclosing page, while a View anchor is
			// used directly. If the name is not found, an attached debugger breaks here.
			if (_anchor is string elementName)
			{
				targetView = UIUtils.FindChild(page, elementName) as View;
				if (targetView == null)
				{
					System.Diagnostics.Debugger.Break();
				}
			}
			else
			{
                if (_anchor is View knownView)
                {
                    targetView = knownView;
                }
            }

			// With no target, the arrow is hidden and the method returns before Opacity is raised.
			if(targetView == null)
			{
				_arrow.IsVisible = false;
				return;
			}

            Point loc = UIUtils.GetLocationOnPage(targetView);

			// if target is above page center, hint goes down
			bool isDown = loc.Y < page.Height / 2;


			// Example with ArrowHeight 16 on an 800-high page: a target at Y 300 with height 40
			// lies above the middle, so y is 356; a target at Y 600 with a 100-high hint gives y
			// 484.
			double y;
			if(isDown)
			{
				y = loc.Y + targetView.Height + ArrowHeight;
			}
			else
			{
				y = loc.Y - ArrowHeight - Height;
			}

			TranslationY = y;
			// Centres the arrow on the target: target X 100 and width 60 with a 25.6-wide arrow
			// give x 117.2.
			double x = loc.X + targetView.Width / 2 - _arrow.Width / 2;
			UpdateArrowPosition(isDown, x);
			
			Opacity = 1;
		}

		private void UpdateArrowPosition(bool isDown, double x)
		{
			// When the hint sits below the target, the arrow goes on top pointing up, lifted by
			// ArrowHeight less one so it overlaps the border by one unit. Otherwise it is flipped
			// with ScaleY -1 and lowered by the same amount.
			if(isDown)
			{
				_arrow.VerticalOptions = LayoutOptions.Start;
				_arrow.TranslationY = -ArrowHeight + 1;
				_arrow.ScaleY = 1;
			}
			else
			{
				_arrow.VerticalOptions = LayoutOptions.End;
				_arrow.TranslationY = ArrowHeight - 1;
				_arrow.ScaleY = -1;
			}
			
			_arrow.TranslationX = x;
		}

		/// <summary>
		/// Maps each Hint to its display text; an unlisted value breaks into an attached debugger
		/// and yields an empty string.
		/// </summary>
		private static string HintToString(Hint hint)
		{
			switch(hint)
			{
				case Hint.Launcher:
					return Localization.Current.hint_programs;
				case Hint.Editor:
					return Localization.Current.hint_editor;
				case Hint.CloseColorPicker:
					return Localization.Current.hint_close_colorpicker;
				case Hint.TapSync:
					return Localization.Current.hint_tapsync;
				case Hint.Backup:
					return Localization.Current.hint_backup;
				case Hint.UseEditor:
					return Localization.Current.hint_useditor;
				case Hint.Targets:
					return Localization.Current.hint_targets;
				case Hint.ConnectBridge:
					return Localization.Current.hint_connect_btb;
				case Hint.OpenLauncher:
					return Localization.Current.hint_connect_open_launcher;
				case Hint.MultiTarget:
					return Localization.Current.hint_multi_target;
				case Hint.Slider:
					return Localization.Current.hint_doubletap_slider;
                case Hint.LayersRefresh:
                    return "Layers data might be out of sync with lamps. Tap refresh button on toolbar to start broadcast.";
                case Hint.LayersTalkback:
                    return "Layers function works only if talkback+ is ON";
                case Hint.LayersFirmware:
                    return "Layers function works only with latest lamps firmware. Some of your lamps are not updated.";
                case Hint.ManageBridgesAddBridge:
                    return Localization.Current.todo_tap_add_bluetoothbridge;
                default:
					System.Diagnostics.Debugger.Break();
					return "";
			}
		}

        void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
        {
            UpdateHintPosition();
        }

        double ISizeAllocatedMixinClient.Height => Height;
    }
}
