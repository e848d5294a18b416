/*
 * Builds the page for choosing what kind of target to add, and sends each choice into its own
 * creation flow. The constructor stacks an optional all-lights button, an expander holding the set
 * buttons, and a button that reveals legacy sections on request. Set buttons go through
 * BasicTargetSelected into the solo, sync or flow flows; product tiles and the all-lights and
 * tapping buttons save a target directly and return to the root page. When a deleted target is
 * given, the page leaves out the all-lights, legacy and solo choices. That target is then handed
 * to each set edit page through PresentEditPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class AddTargetPage : SelmerelPage
	{
		/// <summary>
		/// Target being restored; when non-null, the page offers only the sync and flow set
		/// choices.
		/// </summary>
		private readonly ITarget _deletedTarget;

		private readonly StackLayout _content;
		private readonly SelmerelButton _showLegacyFeaturesButton;

		/// <summary>
		/// The order of the Init calls decides the vertical order of the sections in _content.
		/// </summary>
		public AddTargetPage(ITarget deletedTarget = null)
		{
			_deletedTarget = deletedTarget;
			Title = Localization.Current.targets_add_new_target;

			_content = new StackLayout { Padding = new Thickness(20, 10) };
			var name = new SelmerelMicroLabel
			{
				Text = SelmerelPref.talkbackplus
					   ? Localization.Current.targets_desc_talkback_on
					   : Localization.Current.targets_desc_talkback_off,
				LineBreakMode = LineBreakMode.WordWrap
			};

			_content.Children.Add(name);

			if (_deletedTarget == null)
			{
				InitAllLights();
			}
			InitBasicTargets();
			if (_deletedTarget == null)
			{
				_showLegacyFeaturesButton = new SelmerelButton(false)
				{
					BackgroundColor = SelmerelColors.GrayColor,
					TextColor = Colors.Silver,
					Text = Localization.Current.targets_add_set_show_legacy_features,
					VerticalOptions = LayoutOptions.Center,
				};
				_showLegacyFeaturesButton.Clicked += ShowLegacyFeaturesButtonHandler;
				_content.Children.Add(_showLegacyFeaturesButton);
			}

			// The restore variant uses non-scrolling content, while the normal page scrolls.
			if (deletedTarget == null)
			{
				SetScrollContent(_content);
			}
			else
			{
				SetContent(_content);
			}
		}

		/// <summary>
		/// Runs once per page: after the user confirms, the handler detaches itself and removes the
		/// button. The product and advanced sections are then appended below the existing content.
		/// If the user cancels, nothing changes and the button stays.
		/// </summary>
		private async void ShowLegacyFeaturesButtonHandler(object sender, EventArgs e)
		{
			bool confirm = await SelmerelNavigation.Current.DisplayConfirmationAlert(
					Localization.Current.legacy_features_use_alert
					);

			if (!confirm)
				return;

			_showLegacyFeaturesButton.Clicked -= ShowLegacyFeaturesButtonHandler;
			UIUtils.RemoveFromParent(_showLegacyFeaturesButton);
			InitProductTargets();
			InitAdvancedTargets();
		}

		/// <summary>
		/// Adds the all-lights choice only when no stored target of type All exists yet, so at most
		/// one can be created from here.
		/// </summary>
		private void InitAllLights()
		{
			var hasAllLightTarget = DataService.Instance.GetTargets().ToList().Any(x => x.Type == TargetTypes.All);
			if (hasAllLightTarget)
				return;

			var allTarget = TargetFactory.Create();
			allTarget.Name = Localization.Current.target_all_lights;
			allTarget.Type = TargetTypes.All;

			var allButton = new TargetGoldButton(allTarget)
			{
				Description = Localization.Current.targets_all_lights_desc
			};

			allButton.TargetSelected += AdvancedTargetSelectedHandler;
			_content.Children.Add(allButton);
		}

		/// <summary>
		/// Each set target is tagged by SetSize (0 solo, 1 sync, 5 flow), and BasicTargetSelected
		/// switches on that tag. These prototypes are not saved; the flows build fresh targets.
		/// </summary>
		private void InitBasicTargets()
		{
			var soloTarget = TargetFactory.Create();
			soloTarget.Name = Localization.Current.targets_name_solo_set;
			soloTarget.Type = TargetTypes.Set;
			soloTarget.SetSize = 0;

			var syncTarget = TargetFactory.Create();
			syncTarget.Name = Localization.Current.targets_name_sync_set;
			syncTarget.Type = TargetTypes.Set;
			syncTarget.SetSize = 1;

			var flowTarget = TargetFactory.Create();
			flowTarget.Name = Localization.Current.targets_name_flow_set;
			flowTarget.Type = TargetTypes.Set;
			flowTarget.SetSize = 5;

			var syncButton = new TargetGoldButton(syncTarget)
			{
				AutomationId = "sync_button",
				Description = Localization.Current.targets_desc_sync_set
			};
			syncButton.TargetSelected += BasicTargetSelected;

			var flowButton = new TargetGoldButton(flowTarget)
			{
				AutomationId = "flow_button",
				Description = Localization.Current.targets_desc_flow_set
			};
			flowButton.TargetSelected += BasicTargetSelected;

			var soloButton = new TargetGoldButton(soloTarget)
			{
				AutomationId = "solo_button",
				Description = Localization.Current.targets_desc_solo_set
			};
			soloButton.TargetSelected += BasicTargetSelected;

			var spacing = SelmerelSizes.Spacing;

			var expander = new SelmerelExpander(Localization.Current.targets_sets)
			{
				IsExpanded = true
			};
			var innerContent = new StackLayout { Padding = new Thickness(0, spacing) };

			innerContent.Children.Add(syncButton);
			innerContent.Children.Add(flowButton);
			// The solo choice needs both the talkbackplus preference and the non-restore mode.
			if (SelmerelPref.talkbackplus && _deletedTarget == null)
			{
				innerContent.Children.Add(soloButton);
			}

			expander.Content = innerContent;
			_content.Children.Add(expander);
		}

		/// <summary>
		/// Lists the USB and wireless lights together, minus those that already have a target. Each
		/// one becomes a tile whose target carries the product id and name.
		/// </summary>
		private void InitProductTargets()
		{
			var expander = new SelmerelExpander(Localization.Current.targets_lights);

			var grid = new TargetGrid
			{
				Padding = new Thickness(0, SelmerelSizes.Spacing)
			};

			var usbLights = ProductRepositoryHelper.GetLights(true);
			var wirelessLights = ProductRepositoryHelper.GetLights(false);

			var allLights = usbLights.Union(wirelessLights);
			allLights = DataService.Instance.ExcludeWithExistingTargets(allLights);

			var targets = allLights.Select(p => TargetFactory.CreateForProduct(p.Key.ProdId, p.Name));

			grid.LoadData(targets, true);
			grid.TileClicked += ProductTargetClickedHandler;

			expander.Content = grid;
			_content.Children.Add(expander);
		}

		/// <summary>
		/// Like InitAllLights, shows the tapping choice only when no stored Tapping target exists.
		/// </summary>
		private void InitAdvancedTargets()
		{
			var hasTappingTarget = DataService.Instance.GetTargets().ToList().Any(x => x.Type == TargetTypes.Tapping);
			if (hasTappingTarget)
				return;

			var innerContent = new StackLayout { Padding = new Thickness(0, SelmerelSizes.Spacing) };

			var tappingTarget = TargetFactory.Create();
			tappingTarget.Name = Localization.Current.targets_name_tapping;
			tappingTarget.Type = TargetTypes.Tapping;

			var tappingButton = new TargetGoldButton(tappingTarget)
			{
				Description = Localization.Current.targets_desc_tapping
			};
			tappingButton.TargetSelected += AdvancedTargetSelectedHandler;

			innerContent.Children.Add(tappingButton);

			var expander = new SelmerelExpander(Localization.Current.targets_advanced)
			{
				Content = innerContent
			};
			_content.Children.Add(expander);
		}

		/// <summary>
		/// Product ids 101 and 25 need an extra confirmation; any other id is added straight away.
		/// Declining leaves the page open with nothing saved.
		/// </summary>
		private async void ProductTargetClickedHandler(ITarget target)
		{
			bool confirm = true;
			if (target.ProdId == 101 || target.ProdId == 25)
			{
				confirm = await SelmerelNavigation.Current.DisplayConfirmationAlert(
					Localization.Current.target_too_old_description
					);
			}

			if (!confirm)
				return;

			DataService.Instance.AddProductTarget(target, target.ProdId, target.Name);
			await SelmerelNavigation.Current.PopToRootAsync();
		}

		/// <summary>
		/// A SetSize other than 0, 1 or 5 matches no case and is ignored.
		/// </summary>
		private void BasicTargetSelected(ITarget target)
		{
			switch (target.SetSize)
			{
				case 0:
					AddSoloSet();
					break;
				case 1:
					AddSyncSet();
					break;
				case 5:
					AddFlowSet();
					break;
			}
		}

		/// <summary>
		/// Any target not of type All is treated as a tapping target; only those two buttons use
		/// this handler.
		/// </summary>
		private async void AdvancedTargetSelectedHandler(ITarget target)
		{
			if (target.Type == TargetTypes.All)
				DataService.Instance.AddAllLightsTarget(target);
			else
				DataService.Instance.AddTappingTarget(target);

			await SelmerelNavigation.Current.PopToRootAsync();
		}

		/// <summary>
		/// The Finished callback does all the work. It assigns solo addresses to the chosen lights
		/// and cleans them. If SetCommon.CheckLights fails, it stops without sending commands or
		/// leaving the page. Otherwise it sends the solo set commands and returns to the root.
		/// </summary>
		private async void AddSoloSet()
		{
			var lightSelectionPage2 = new LightSelectionPage2(null);
			lightSelectionPage2.Finished += async (IEnumerable<ILight> lights) =>
			{
				var addresses = SetHelper.CreateSoloTargets(lights);
				SetHelper.CleanLights(lights, addresses);
				if (!await SetCommon.CheckLights(lights))
					return;
				await MultiUuidSenderAsync.SendCommands(SetHelper.CreateSoloSetCommands(lights, addresses));
				await SelmerelNavigation.Current.PopToRootAsync();
			};

			await SelmerelNavigation.Current.PushAsync(lightSelectionPage2);
		}

		/// <summary>
		/// The flow button's tag of 5 only routes here. The new target starts at SetSize 2, the
		/// lower bound enforced in FlowSetAddPage.
		/// </summary>
		private void AddFlowSet()
		{
			var target = SetHelper.CreateForAdd();
			target.SetSize = 2;
			target.Name = Localization.Current.targets_name_flow_set_short;
			if (SelmerelPref.talkbackplus)
			{
				var page = new FlowSetAddTalkbackPage(target);
				PresentEditPage(page);
			}
			else
			{
				var page = new FlowSetAddPage(target);
				PresentEditPage(page);
			}
		}

		/// <summary>
		/// Only the talkback path names the target and sets SetSize 1 here. SyncSetPage receives
		/// the target exactly as SetHelper.CreateForAdd returned it.
		/// </summary>
		private void AddSyncSet()
		{
			ITarget target = SetHelper.CreateForAdd();

			if (SelmerelPref.talkbackplus)
			{
				target.Name = Localization.Current.targets_name_sync_set_short;
				target.SetSize = 1;
				var page = new SetEditTalkbackPage(target);
				PresentEditPage(page);
			}
			else
			{
				var page = new SyncSetPage(target);
				PresentEditPage(page);
			}
		}

		/// <summary>
		/// Copying DeletedTarget lets BaseTargetEditPage.SaveData finalize the restore when the new
		/// set is first stored.
		/// </summary>
		private void PresentEditPage(BaseTargetPage page)
		{
			page.DeletedTarget = _deletedTarget;
			SelmerelNavigation.Current.PushAsync(page);
		}
	}
}
