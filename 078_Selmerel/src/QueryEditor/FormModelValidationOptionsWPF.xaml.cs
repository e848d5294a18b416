/*
 * Lets the user edit the options held in DataModelIntegrityValidationContextOptions: minimum
 * effective date, maximum expiry date, message level and the referential integrity check.
 * RefreshView copies the options into the controls, and each control's handler writes its value
 * straight back to the same object, so the object holds each edit as soon as it is made. The
 * handlers are attached on load and detached on unload, and _modifiedByRefresh makes them ignore
 * changes while RefreshView runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public partial class FormModelValidationOptionsWPF : OKCancelDialogFormWPF
{
	/// <summary>
	/// An object assigned here before the window loads is shown, because OnLoaded calls RefreshView
	/// again.
	/// </summary>
	public DataModelIntegrityValidationContext DataModelIntegrityValidationContextOptions { get; set; } = new DataModelIntegrityValidationContext();

	/// <summary>
	/// True only while RefreshView runs; each handler returns early while it is set, so copying
	/// values into the controls never writes them back.
	/// </summary>
	private bool _modifiedByRefresh;

	public FormModelValidationOptionsWPF()
	{
		InitializeComponent();
		Loaded += OnLoaded;
		Unloaded += OnUnloaded;
		// The constructor fills the controls from the default options; OnLoaded fills them again
		// from whatever object is set by then.
		Title = "Model Validation Options";
		RefreshView();
	}

	private void OnLoaded(object sender, RoutedEventArgs e)
	{
		ShowCustomButton = Visibility.Collapsed;
		RefreshView();
		// Handlers are hooked only after load, so the RefreshView calls above and in the constructor
		// cannot trigger them; they are removed again on unload.
		datePickerMaxExpiryDate.SelectedDateChanged += DateTimePickerMaxExpiryDate_ValueChanged;
		datePickerMinEffectiveDate.SelectedDateChanged += DateTimePickerMinEffectiveDate_ValueChanged;
		checkBoxCheckReferentialIntegrity.Click += CheckBoxCheckReferentialIntegrity_CheckedChanged;
		enumComboBoxMessageLevel.SelectionChanged += EnumComboBoxMessageLevel_SelectedIndexChanged;
	}

	private void OnUnloaded(object sender, RoutedEventArgs e)
	{
		datePickerMaxExpiryDate.SelectedDateChanged -= DateTimePickerMaxExpiryDate_ValueChanged;
		datePickerMinEffectiveDate.SelectedDateChanged -= DateTimePickerMinEffectiveDate_ValueChanged;
		checkBoxCheckReferentialIntegrity.Click -= CheckBoxCheckReferentialIntegrity_CheckedChanged;
		enumComboBoxMessageLevel.SelectionChanged -= EnumComboBoxMessageLevel_SelectedIndexChanged;
	}

	private void RefreshView()
	{
		_modifiedByRefresh = true;
		datePickerMinEffectiveDate.SelectedDate = DataModelIntegrityValidationContextOptions.IntegrityValidationDimModelVerification.MinEffectiveDateUser;
		datePickerMaxExpiryDate.SelectedDate = DataModelIntegrityValidationContextOptions.IntegrityValidationDimModelVerification.MaxExpiryDateUser;

		enumComboBoxMessageLevel.EnumType = typeof(ValidationMessageLevel);
		enumComboBoxMessageLevel.CurrentEnumValue = DataModelIntegrityValidationContextOptions.IntegrityValidationTargetOptions.MessageLevel;

		checkBoxCheckReferentialIntegrity.IsChecked = DataModelIntegrityValidationContextOptions.IntegrityValidationTargetOptions.CheckReferentialIntegrity;

		_modifiedByRefresh = false;
	}

	private void EnumComboBoxMessageLevel_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_modifiedByRefresh) return;
		DataModelIntegrityValidationContextOptions.IntegrityValidationTargetOptions.MessageLevel = (ValidationMessageLevel)enumComboBoxMessageLevel.CurrentEnumValue;
	}

	private void CheckBoxCheckReferentialIntegrity_CheckedChanged(object sender, EventArgs e)
	{
		if (_modifiedByRefresh) return;
		// An indeterminate (null) check state is stored as false.
		DataModelIntegrityValidationContextOptions.IntegrityValidationTargetOptions.CheckReferentialIntegrity = checkBoxCheckReferentialIntegrity.IsChecked == true;
	}

	private void DateTimePickerMinEffectiveDate_ValueChanged(object sender, EventArgs e)
	{
		if (_modifiedByRefresh) return;
		// Clearing the picker stores DateTime.MinValue.
		DataModelIntegrityValidationContextOptions.IntegrityValidationDimModelVerification.MinEffectiveDateUser = datePickerMinEffectiveDate.SelectedDate ?? DateTime.MinValue;
	}

	private void DateTimePickerMaxExpiryDate_ValueChanged(object sender, EventArgs e)
	{
		if (_modifiedByRefresh) return;
		// Clearing the picker stores DateTime.MaxValue, the opposite extreme to the cleared
		// minimum date.
		DataModelIntegrityValidationContextOptions.IntegrityValidationDimModelVerification.MaxExpiryDateUser = datePickerMaxExpiryDate.SelectedDate ?? DateTime.MaxValue;
	}
}
