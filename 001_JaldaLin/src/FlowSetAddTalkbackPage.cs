/*
 * Talkback variant of creating a flow set, with two paths. The positions button sets SetSize from
 * its count and opens SetEditTalkbackPage. The lights button lets the user pick lights and builds
 * the whole set from that selection. Both paths first copy the header name into the target.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class FlowSetAddTalkbackPage : BaseTargetPage
	{
		private readonly SetHeaderView _header;
		private readonly FlowSetButton _positionsButton;
		private readonly FlowSetButton _lightsButton;

		public FlowSetAddTalkbackPage(ITarget target) : base(target)
		{
			Title = Localization.Current.targets_name_flow_set;
			var content = new Grid
			{
				RowSpacing = 20,
				Padding = new Thickness(20, 10)
			};

			content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			int row = 0;
			_header = new SetHeaderView();
			_positionsButton = new FlowSetButton(null);
			_positionsButton.Clicked += PositionsButtonClickedHandler;
			_lightsButton = new FlowSetButton("icon_lights_list.png");
			_lightsButton.Clicked += LightsButtonClickedHandler;
			var notes = new SelmerelLabel
			{
				Text = Localization.Current.targets_edit_flow_set_note,
				VerticalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.WordWrap,
			};
			ViewExtensions.Children_Add(content, _header, 0, row++);
			ViewExtensions.Children_Add(content, _positionsButton, 0, row++);
			ViewExtensions.Children_Add(content, _lightsButton, 0, row++);
			ViewExtensions.Children_Add(content, notes, 0, row++);

			SetScrollContent(content);
		}

		/// <summary>
		/// Refreshes the header from the target, so a name changed on a pushed page shows here on
		/// return.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			_header.Name = _target.Name;
		}

		private void PositionsButtonClickedHandler()
		{
			_target.Name = _header.Name;
			_target.SetSize = _positionsButton.GetPositionsCount();
			ShowEditPage();
		}

		/// <summary>
		/// SetSize is reset to 0, then set to the number of chosen lights once the selection
		/// finishes. The target is stored before the lights are checked. If the check fails, the
		/// callback stops without sending setup commands or leaving the page. On success it sends
		/// the commands, runs SetCommon.TestUI, and returns to the root.
		/// </summary>
		private async void LightsButtonClickedHandler()
		{
			_target.Name = _header.Name;
			_target.SetSize = 0;
			var pageBridge = new SetLightSelectionPage(_target.SetAddress);
			pageBridge.Finished += async (lights) =>
			{
				_target.SetSize = lights.Count();
				DataService.Instance.AddSetTarget(_target);
				SetHelper.CleanLights(lights, _target.SetAddress);
				if (!await SetCommon.CheckLights(lights))
					return;
				await MultiUuidSenderAsync.SendCommands(SetHelper.CreateSetupSetsCommands(lights, _target.SetAddress, _target.SetSize));
				await SetCommon.TestUI(_target);
				await SelmerelNavigation.Current.PopToRootAsync();
			};

			await SelmerelNavigation.Current.PushAsync(pageBridge);
		}

		/// <summary>
		/// Passes DeletedTarget along so the edit page can finalize a restore when it saves.
		/// </summary>
		private async void ShowEditPage()
		{
			var page = new SetEditTalkbackPage(_target) { DeletedTarget = DeletedTarget };
			await SelmerelNavigation.Current.PushAsync(page);
		}
	}
}
