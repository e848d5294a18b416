/*
 * Zooms the selected dataprep result grid by scaling its font from a toolbar combo box. Picking a
 * preset, typing a percentage, or choosing the zoom-in or zoom-out entry sets CurrentZoom.
 * SetZoomAmountAndPerform turns CurrentZoom into a factor, and Perform applies that factor to the
 * base font size. ChangedProgrammatically stops the change handler from reacting while the code
 * itself updates the combo box.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
	public class AtlCommandZoomCustom : AtlToolbarCommandBase
	{
		private const string DefaultSize = "100%";
		private const float MinZoomValue = 25;
		private const float MaxZoomValue = 300;
		private const int DefaultFontSize = 12;

		private float ZoomAmount { get; set; } = 1;
		private bool ChangedProgrammatically { get; set; }
		/// <summary>
		/// Zoom level in percent; the factor applied to the font is CurrentZoom / 100.
		/// </summary>
		private float CurrentZoom { get; set; } = 100;

		public AtlGridZoomComboBox ComboBox { get; }

		public override bool Enabled => IsEnabled();

		public AtlCommandZoomCustom()
		{
			Descriptor = Localizable.Commands.DiagramCommandZoomCustom;
			ComboBox = new AtlGridZoomComboBox(this);
			ComboBox.SelectedIndexChanged += ComboBox_ControlValueChanged;
			SetComboBoxToDefaultSelection();
		}

		private bool IsEnabled()
		{
			return GetAtlResultGrid() is not null;
		}

		private Selmerel.WindowsControls.AtlDataGridWPF GetAtlResultGrid()
		{
			return (IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF)?.AtlResult.Grid;
		}

		private void SetComboBoxToDefaultSelection()
		{
			ChangedProgrammatically = true;
			// Depends on the combo list holding the exact text "100%".
			var indexOfDefaultSize = ComboBox.Items.IndexOf(DefaultSize);
			ComboBox.SelectedIndex = indexOfDefaultSize;
			ChangedProgrammatically = false;
		}

		private void ComboBox_ControlValueChanged(object sender, EventArgs eventArgs)
		{
			// Ignores changes the code makes itself, so setting the value programmatically does
			// not re-enter this handler.
			if (ChangedProgrammatically || sender == null)
			{
				return;
			}

			var command = (ISelmerelBarComboBoxCommand)sender;

			if (command.SelectedItem is not string selectedItem)
			{
				return;
			}

			if (selectedItem == AtlGridZoomComboBox.ZoomIn)
			{
				ZoomIn();
			}
			else if (selectedItem == AtlGridZoomComboBox.ZoomOut)
			{
				ZoomOut();
			}
			else
			{
				SetCustomZoomValue(command, selectedItem);
			}

			SetZoomAmountAndPerform();
		}

		private void SetCustomZoomValue(ISelmerelBarComboBoxCommand command, string selectedItem)
		{
			var caseSensitiveStringComparison = JaldaLinContext.Comparers.CaseSensitiveStringComparison;
			// Looks for the "%" taken from DefaultSize; -1 means the user typed a bare number.
			var indexOfPct = selectedItem.IndexOf(DefaultSize.Substring(DefaultSize.Length - 1), caseSensitiveStringComparison);

			int SetIndexOfPct()
			{
				ChangedProgrammatically = true;
				// Appends "%" to typed input such as "80". The original selectedItem does not gain
				// the sign, so the whole of it is taken as the number.
				command.ControlValue += DefaultSize.Substring(DefaultSize.Length - 1);
				ChangedProgrammatically = false;
				indexOfPct = selectedItem.Length;
				return indexOfPct;
			}

			void UpdateCurrentZoom()
			{
				// A failed parse leaves 0, which SetZoomAmountAndPerform maps to a factor of 1.
				// Example: "150%" has "%" at index 3, so "150" parses to 150.
				float.TryParse(selectedItem.Substring(0, indexOfPct), out var zoomAmount);
				CurrentZoom = zoomAmount;
			}

			if (indexOfPct < 0)
			{
				indexOfPct = SetIndexOfPct();
			}

			UpdateCurrentZoom();
		}

		private void SetZoomAmountAndPerform()
		{
			// Example: CurrentZoom 150 gives 1.5, and 0 or a negative value falls back to 1.
			var zoomAmount = CurrentZoom / 100;
			if (zoomAmount <= 0)
			{
				zoomAmount = 1;
			}

			ZoomAmount = zoomAmount;
			Perform();
		}

		private void SetComboValue(float zoomAmount)
		{
			var comboBoxControlValue = $"{zoomAmount}{DefaultSize.Substring(DefaultSize.Length - 1)}";
			if (comboBoxControlValue != ComboBox.ControlValue)
			{
				ComboBox.ControlValue = comboBoxControlValue;
			}
		}

		private void ZoomIn()
		{
			// Steps up by 10 only while below MaxZoomValue; for example, 100 becomes 110 and the
			// combo box shows "110%".
			if (CurrentZoom < MaxZoomValue)
			{
				CurrentZoom += 10;
			}
			SetComboValue(CurrentZoom);
		}

		private void ZoomOut()
		{
			// Steps down by 10 only while above MinZoomValue; for example, 100 becomes 90.
			if (CurrentZoom > MinZoomValue)
			{
				CurrentZoom -= 10;
			}
			SetComboValue(CurrentZoom);
		}

		protected override void Perform()
		{
			var activeDoc = IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

			if (activeDoc?.AtlResult.Grid == null)
			{
				return;
			}

			// Resetting to DefaultFontSize first keeps zooms from compounding: 1.5 gives 18, and a
			// later 1.1 gives 13.2 rather than 19.8.
			activeDoc.AtlResult.Grid.FontSize = DefaultFontSize;
			activeDoc.AtlResult.Grid.FontSize *= ZoomAmount;
		}

	}
}
