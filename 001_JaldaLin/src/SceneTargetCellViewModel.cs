/*
 * Holds the selection state for one scene target row: whether the target is part of the scene,
 * whether its brightness is linked and whether its last program is kept. Commands from the cell
 * toggle these flags. Selecting a target derives the last-program flag from the target's existing
 * program, and the owning list is told about each selection change.
 */
using System;
using System.Windows.Input;

namespace JaldaLin
{
	public class SceneTargetCellViewModel : ViewModelBase
	{
		public ITarget Target { get; }
		public string Text { get; }
		public string Detail
		{
			get => _detail;
			set => SetProperty(ref _detail, value);
		}

		private string _detail;

		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				// Selecting presets the last-program flag. When no scene is being edited, it
				// follows IsLastProgramSelectable; otherwise the existing program is looked up
				// again and must be a tile. Deselecting always clears the flag.
				SetProperty(ref _isSelected, value);
				if (value)
				{
					if (DataService.Instance.EditedScene == null)
						IsLastProgramSelected = IsLastProgramSelectable;
					else
					{
						var existing = DataService.Instance.GetExistingLastProgram(Target);
						IsLastProgramSelected = existing != null && existing.IsTile;
					}
				}
				else IsLastProgramSelected = false;
			}
		}

		private bool _isSelected;

		public bool IsBrightnessSelected
		{
			get => _isBrightnessSelected;
			set => SetProperty(ref _isBrightnessSelected, value);
		}

		private bool _isBrightnessSelected;

		public bool IsLastProgramSelected
		{
			get => _isIsLastProgramSelected;
			set => SetProperty(ref _isIsLastProgramSelected, value);
		}

		public IProgram ExistingLastProgram { get; }

		public readonly ICommand TargetTappedCommand;
		public readonly ICommand BrightnessTappedCommand;
		public readonly ICommand ProgramTappedCommand;

		private readonly SceneTargetsListView _list;

		private bool _isIsLastProgramSelected;

		private bool IsLastProgramSelectable => ExistingLastProgram != null && ExistingLastProgram.IsTile;

		public SceneTargetCellViewModel(SceneTargetsListView list, ITarget target)
		{
			_list = list;

			Target = target;
			Text = Localization.Localize(target.Name);

			// Looked up once; IsLastProgramSelectable and the cell's program label both rely on
			// this value.
			ExistingLastProgram = DataService.Instance.GetExistingLastProgram(Target);

			IsLastProgramSelected = false;

			UpdateDetail();

			TargetTappedCommand = new Microsoft.Maui.Controls.Command(TargetTappedHandler);
			BrightnessTappedCommand = new Microsoft.Maui.Controls.Command(BrightnessTappedHandler);
			ProgramTappedCommand = new Microsoft.Maui.Controls.Command(ProgramTappedHandler);
		}

		/// <summary>
		/// Only sets get a percentage text, and P0 formats it with no decimals, e.g. 0.5 becomes
		/// " 50 %". The " (linked)" suffix is added when brightness is selected.
		/// </summary>
		private void UpdateDetail()
		{
			if (Target.Type != TargetTypes.Set)
				Detail = "";
			else
			{
				var master = Target.Type == TargetTypes.Product ? TargetsObserver.CurrentMaster : Target.Submaster;
				Detail = $" {master:P0}";
			}

			Detail = IsBrightnessSelected ? Detail + " (linked)" : Detail;
		}

		private void ProgramTappedHandler()
		{
			// The toggle works only for a selected target whose existing program is a tile; any
			// other tap does nothing.
			if (IsLastProgramSelectable && IsSelected)
				IsLastProgramSelected = !IsLastProgramSelected;
		}

		private void BrightnessTappedHandler()
		{
			IsBrightnessSelected = !IsBrightnessSelected;
		}

		private void TargetTappedHandler()
		{
			// Notifies the list after the flag changes, so the list sees the new selection.
			IsSelected = !IsSelected;
			_list.OnSelectionChanged();
		}
	}
}
