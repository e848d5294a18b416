/*
 * Tracks the hint views currently shown and records, in the static HintsTracking table, which
 * hints have been dismissed. ShowHint skips hints already shown or used. CloseHint marks a hint
 * used and removes it. GlobalTouchHandler closes all shown hints on a touch outside them but marks
 * none as used. HintsTracking.Reset must run before IsHintUsed or SetHintUsed, because the table
 * is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class HintsMixin
	{
		private readonly List<HintView> _shown;

		private StackLayout _container;

		public HintsMixin()
		{
			_shown = new List<HintView>();
		}

		public void RaiseHints()
		{
			foreach(HintView view in _shown)
			{
				if(view.Parent is Layout layout)
				{
					layout.RaiseChild(view);
				}
			}
		}

		public void GlobalTouchHandler(ContentPage page, double x, double y)
		{
			if(!_shown.Any())
			{
				return;
			}

			var hitView = ViewSearchHelper.FindViewUnderPoint<HintView>(page, new(x, y));
			if (hitView != null)
			{
				return;
			}

			foreach(var view in _shown)
			{
				view.Close();
			}
			_shown.Clear();
		}

		public void CloseHint(HintView view)
		{
			HintsTracking.SetHintUsed(view.Hint);

            view.Close();
			_shown.Remove(view);
		}

		public async void ShowHint(Hint hint, SelmerelBasePage page, object anchor = null)
		{
			if(_shown.Any(v => v.Hint == hint))
			{
				return;
			}

			if(HintsTracking.IsHintUsed(hint))
			{
				return;
			}

			// The centred container is created once and added to the first page passed in; later
			// calls reuse it.
			if(_container == null)
			{
				_container = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
				page.AddView(_container);
			}

			var view = new HintView(this, hint, anchor);
			// The view joins the list before the 300 ms delay, so a repeat call for the same hint
			// during the wait is ignored.
			_shown.Add(view);

            await Task.Delay(300);

			if(anchor == null)
			{
				_container.Children.Add(view);
			}
			else
			{
				page.AddView(view);				
			}
		}
	}

	public static class HintsTracking
	{
		private static readonly Hint[] All = new Hint[]
		{
			Hint.Launcher,
			Hint.Editor,
			Hint.CloseColorPicker,
			Hint.TapSync,
			Hint.Backup,
			Hint.UseEditor,
			Hint.Targets,
			Hint.ConnectBridge,
			Hint.OpenLauncher,
			Hint.MultiTarget,
			Hint.Slider,
			Hint.LayersRefresh,
			Hint.LayersTalkback,
			Hint.LayersFirmware,
			Hint.ManageBridgesAddBridge,
		};

		private static Dictionary<Hint, bool> _usedHints;

		public static void Reset(bool active)
		{
			_usedHints = new Dictionary<Hint, bool>();

			foreach(Hint hint in All)
			{
				// Reset(true) marks every hint unused so all of them can show; Reset(false) marks
				// every hint used, which suppresses them all.
				_usedHints.Add(hint, active == false);
			}
		}

		public static bool IsHintUsed(Hint hint)
		{
			_usedHints.TryGetValue(hint, out bool result);
			return result;
		}

		public static void SetHintUsed(Hint hint)
		{
			if(!_usedHints.ContainsKey(hint))
			{
				System.Diagnostics.Debugger.Break();
			}

			_usedHints[hint] = true;
		}
	}
}
