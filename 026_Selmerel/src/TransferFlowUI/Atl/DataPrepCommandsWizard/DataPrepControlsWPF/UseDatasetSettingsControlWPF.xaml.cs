using Selmerel.BaseControls;
using Selmerel.Parsers.Atl;
using Selmerel.Localization;
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
	/// <summary>
	/// Interaction logic for UseDatasetSettingsControlWPF.xaml
	/// </summary>
	public partial class UseDatasetSettingsControlWPF : BaseDataFlowItemEditorControlWPF
	{
		private UseDatasetProperties _UseDatasetSettings;
		
		/// <summary>
		/// This control allows the user to select which dataset to use for the DataPrep command.
		/// </summary>
		public UseDatasetSettingsControlWPF()
		{
			InitializeComponent();
			CustomInitialization();
		}
		
		private void CustomInitialization()
		{
			LocalizeStrings();
			SetEventsToControls();
		}
		
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
		}
		
		public UseDatasetProperties UseDatasetProperties
		{
			get => _UseDatasetSettings;
			set
			{
				_UseDatasetSettings = value;
				// Assigning the properties object rebuilds the combo box items and reselects the
				// stored dataset, so the property must not be set before DatasetInfoList is
				// filled.
				UpdateComboBox();
			}
		}
		
		private void SetEventsToControls()
		{
			DatasetComboBox.SelectionChanged += DatasetComboBox_SelectionChangeCommitted;
		}
		
		/// <summary>
		/// Updates the dataset when the combo box selection changes
		/// </summary>
		private void DatasetComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// A cleared selection (index -1) leaves the stored dataset name untouched and skips
			// validation.
			if (DatasetComboBox.SelectedIndex == -1)
				return;

			// SelectedItem is cast with "as string", so a non-string item would produce an
			// identifier built from null.
			UseDatasetProperties.DatasetName = new AeIdentifier(DatasetComboBox.SelectedItem as string);
			
			ValidateDataset();
		}
		
		private void UpdateComboBox()
		{
			PopulateComboBoxItems();
			SetCurrentDataset();
		}

		/// <summary>
		/// Populates the dataset combo box with unique dataset names.
		/// </summary>
		private void PopulateComboBoxItems()
		{
			DatasetComboBox.Items.Clear();

			var uniqueDatasetNames = new List<string>();
			foreach (AtlDatasetInfo datasetInfo in UseDatasetProperties.DatasetInfoList)
			{
				var datasetName = datasetInfo.Name;

				// Names that fail dataset validation are dropped and repeats are kept once, in
				// first-seen order, so the combo box never lists the same dataset twice.
				if (IsDatasetValid(datasetName) && !uniqueDatasetNames.Contains(datasetName))
				{
					uniqueDatasetNames.Add(datasetName);
				}
			}

			foreach (var name in uniqueDatasetNames)
			{
				DatasetComboBox.Items.Add(name);
			}
		}
		
		/// <summary>
		/// Sets the current dataset value to the combo box
		/// </summary>
		private void SetCurrentDataset()
		{
			var currentDataset = UseDatasetProperties.DatasetName.Token;
			
			// An invalid stored name is not written to the combo box, which then keeps whatever
			// text or selection it already had.
			if (IsDatasetValid(currentDataset))
			{
				DatasetComboBox.Text = currentDataset;
			}
		}

		/// <summary>
		/// Checks if a dataset is valid.
		/// </summary>
		private bool IsDatasetValid(string datasetName) 
			=> DataPrepValidations.ValidateDatasetName(datasetName);
		
		/// <summary>
		/// Validates the dataset selection
		/// </summary>
		public bool ValidateDataset()
		{
			// Focus is moved to the panel before checking so the combo box leaves edit mode and
			// the check reads its final value.
			GridPanel.Focus();
			string errorMessage = Localizable.Messages.ErrorUseDataset.Text;
			
			return DataPrepValidations.ValidateComboBoxSelection(
				DatasetComboBox, 
				DatasetErrorProvider, 
				errorMessage
			);
		}
		
		public void OnCancelRemoveError()
		{
			DataPrepValidations.ClearError(DatasetErrorProvider);
			GridPanel.Focus();
		}
	}
	
	/// <summary>
	/// Carries the chosen dataset name and the list of datasets offered, and the editor writes the
	/// new choice straight back into DatasetName.
	/// </summary>
	public class UseDatasetProperties
	{
		public AtlDatasetInfoList DatasetInfoList;
		public AeIdentifier DatasetName;
		
		public UseDatasetProperties(AeIdentifier datasetName, AtlDatasetInfoList atlDatasetInfoList)
		{
			DatasetName = datasetName;
			DatasetInfoList = atlDatasetInfoList;
		}
	}
}
