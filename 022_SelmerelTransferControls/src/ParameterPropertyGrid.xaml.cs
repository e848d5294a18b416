/*
 * Hosts a property grid that edits the parameters of the current data-flow action through an
 * IPropertyEditorHelper. RefreshView gets a fresh helper from the action and wires a
 * PropertyGridAdapter and a validation handler into it. It then installs the model factory,
 * template selector and sort comparer before the data object, and hands the helper back to the
 * provider. The other handlers react to the grid and to templated editors (combo boxes, password
 * boxes, file-path controls, list buttons). They read the ParameterInfoDataModel from the sender's
 * DataContext and write values back to it. Most handlers catch exceptions and show them in an
 * error box instead of letting them propagate.
 */
namespace Selmerel.TransferControls;

using Selmerel.BaseControls;
using Selmerel.BaseControls.UIHelper;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Grids;
using QuaneniaSoftware.Windows.Controls.Grids.PropertyData;
using QuaneniaSoftware.Windows.Extensions;
using Application = System.Windows.Application;
using Selmerel.UserInterface.WPF;

public sealed partial class ParameterPropertyGrid : BaseDataFlowItemEditorControlWPF
{
	// needed for user controls not hosted by any window of the application
	// needed ONLY when running scripts outside of Application context
	private static bool _isAppInstanceCreated;

	/// <summary>
	/// Replaced on every RefreshView and null before the first one, which is why the handlers check
	/// it before use.
	/// </summary>
	public IPropertyEditorHelper Editor { get; set; }

	/// <summary>
	/// The cast throws if the current action does not implement IPropertyEditorProvider; inside
	/// RefreshView that exception is caught and shown.
	/// </summary>
	private IPropertyEditorProvider PropertyEditorProvider => (IPropertyEditorProvider)Action;

	public ParameterPropertyGrid()
	{
		// Must run before InitializeComponent so an Application instance exists while the XAML is
		// loaded outside a hosting application.
		EnsureApplicationResources();
		InitializeComponent();

		PropertyGrid.IsFilterActive = true;
		PropertyGrid.IsSummaryVisible = true;
		PropertyGrid.IsTextSearchEnabled = true;
		PropertyGrid.SelectionMode = SelectionMode.Single;
		PropertyGrid.MiscCategoryName = Localizable.Controls.MiscCategoryName;
		PropertyGrid.NameColumnMaxWidth = 230;

		PropertyGrid.SelectionChanged += PropertyGridOnSelectionChanged;
		PropertyGrid.LayoutUpdated    += PropertyGridOnLayoutUpdated;

		PropertyGrid.PreviewMouseWheel += ScrollViewer_PreviewMouseWheel;
	}

	private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
	{
		// While an open combo box holds mouse capture, the wheel is left to it so its drop-down
		// list scrolls instead of the surrounding view.
		if (Mouse.Captured is ComboBox comboBox
			&& comboBox.IsDropDownOpen)
			return;
		
		if (sender is UIElement uiElement)
		{
			var scrollViewer = uiElement.FindVisualParent<ScrollViewer>();

			if (scrollViewer != null)
			{
				// Delta is positive when the wheel rolls away from the user, so subtracting
				// scrolls up: a Delta of 120 at offset 300 moves to 180. Marking the event handled
				// stops the grid's own scrolling.
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
				e.Handled = true;
			}
		}
	}

	private void PropertyGridOnLayoutUpdated(object sender, EventArgs e)
	{
		try
		{
			// LayoutUpdated fires after every layout pass, so Restore is called many times; the
			// adapter's countdown decides which call actually acts.
			Editor?.UiElement?.Restore();
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	private void PropertyGridOnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		try
		{
			if (Editor == null) return;

			if (PropertyGrid.SelectedItem is not ParameterInfoDataModel model) return;

			Editor.CurrentlyEditedParameter = model.Info;
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	protected override void RefreshView()
	{
		try
		{
			object dataObject = PropertyEditorProvider.DataObject;
			Editor = PropertyEditorProvider.GetPropertyEditorHelper(PropertyEditorProvider.CreatePropertyEditorContext(DesignerContext));

			// Runs on each refresh against the newly created helper, so each helper gets its own
			// adapter and validation handler.
			SetDelegates(Editor);

			PropertyGrid.DataFactory = new PropertyModelFactory(Editor);
			PropertyGrid.ValueTemplateSelector = new ParameterValueTemplateSelector(PropertyGrid);
			PropertyGrid.SortComparer = new CategorySortComparer(Editor.GetCategoryOrder(), Editor.GetPropertyOrder());
			// Assigned only after the factory, selector and comparer are set, so they are in place
			// when the grid receives the object.
			PropertyGrid.DataObject = dataObject;
			PropertyEditorProvider.PropertyEditor = Editor;
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	private void SetDelegates(IPropertyEditorHelper editor)
	{
		var propertyGridAdapter = new PropertyGridAdapter(PropertyGrid);
		editor.UiElement = propertyGridAdapter;
		editor.ValidationEvent += (parameterName, message) =>
		{
			// Validation messages are shown as "parameterName: message".
			InfoBoxWPF.ShowValidation($"{parameterName}: {message}");
		};
	}

	private void FilePathTextBoxAndButtonControlWPF_OnFilePathChanged(object sender, EventArgs e)
	{
		try
		{
			_ = (sender as FilePathTextBoxAndButtonControlWPF)?.DataContext as ParameterInfoDataModel;
		}
		catch (System.Reflection.TargetInvocationException tie)
		{
			InfoBoxWPF.ShowError(tie.InnerException);
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	private void FilePathTextBoxAndButtonControlWPF_OnLoaded(object sender, RoutedEventArgs e)
	{
		try
		{
			// Only the cloud variant of the control receives the allowed file types; any other
			// sender returns here.
			if (sender is not FilePathTextBoxAndButtonWithCloudControlWPF control) return;
			if (control.DataContext is not ParameterInfoDataModel model) return;

			control.FileTypes = model.FileTypesAllowed;
		}
		catch (System.Exception ex)
		{

			InfoBoxWPF.ShowError(ex);
		}
	}

	private void BtnOpenListView_OnClick(object sender, RoutedEventArgs e)
	{
		try
		{
			if (sender is not FrameworkElement control) return;
			if (control.DataContext is not ParameterInfoDataModel model) return;

			// Asks the editor to fill the model's item source before it is read below.
			Editor?.InvokeItemSourceSet(model.Info);

			if (model.ItemSource is not IEnumerable<ISelectableItem> items) return;

			// Materialised once, reusing the array if it already is one, so the count check, the
			// dialog and the preselection all see the same items.
			var selectableItems = items as ISelectableItem[] ?? items.ToArray();

			IEnumerable<ISelectableItem> GetSelectedItems(IEnumerable<string> selectedItems)
			{
				// Items are matched by their text: the current value is split by the editor's
				// separators, and items whose ToString equals one of those parts are preselected.
				return selectableItems.Where(item => selectedItems.Contains(item.ToString()));
			}

			// An empty list raises a validation event instead of opening an empty dialog.
			if (selectableItems.Length == 0)
			{
				Editor?.RaiseValidationEvent(model.Name, "No items to select");
				return;
			}

			var form = new FormCustomizableSelectWPF(selectableItems)
			{
				Title = $"{GetLabel(model.Info.HumanLabel)} List"
			};

			var separator = Editor as IHasItemSeparators;
			// Without IHasItemSeparators there is no preselection, and confirming the dialog sets
			// the value to an empty string.
			if (separator != null)
				form.SelectedItems = GetSelectedItems(separator.GetItems(model.Value?.ToString() ?? string.Empty));

			// Cancelling or closing the dialog leaves the value unchanged.
			if (form.ShowDialog() != true) return;

			var resultItems = form.SelectedItems.ToList();
			model.Value = separator?.GetItemString(resultItems) ?? string.Empty;
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	private string GetLabel(string infoHumanLabel)
	{
		// Keeps the text after the last backslash: "Source\Tables" gives "Tables", and a label
		// with no backslash is returned whole.
		var splitLabel = infoHumanLabel.Split(@"\");
		return splitLabel[^1];
	}

	private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
	{
		if (sender is not PasswordBox passwordBox) return;
		if (passwordBox.DataContext is not ParameterInfoDataModel model) return;

		// Copies the plain password text into the model on every change.
		model.Value = passwordBox.Password;
	}

	private void PasswordBox_OnLoaded(object sender, RoutedEventArgs e)
	{
		try
		{
			if (sender is PasswordBox passwordBox
			    && passwordBox.DataContext is ParameterInfoDataModel model
			    && model.Value is EncryptedString encryptedString)
			{
			    // Only an EncryptedString value is shown; any other value leaves the box empty.
			    passwordBox.Password = encryptedString?.Value;
			}
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	private static void EnsureApplicationResources()
	{
		static void CreateApplicationInstance()
		{
			_isAppInstanceCreated = true;
			// The instance is not stored, but constructing it sets Application.Current;
			// OnExplicitShutdown stops it from shutting down when windows close.
			Application app = new()
			{
				ShutdownMode = ShutdownMode.OnExplicitShutdown
			};
		}

		// WPF allows one Application per AppDomain, so the flag and the Current check keep a
		// second one from being created.
		if (!_isAppInstanceCreated && Application.Current == null)
		{
			CreateApplicationInstance();
		}
	}

	private void PropertyGrid_OnItemExpanded(object sender, TreeListBoxItemExpansionEventArgs e)
	{
		// Continues only when the grid's item count is exactly zero; a null Items collection also
		// returns here.
		if (sender is not PropertyGrid grid || grid.Items?.Count != 0) return;

		if (e.Item is CategoryModel model)
		{
			// The expansion state comes from the editor by category name and defaults to collapsed
			// when there is no editor.
			model.IsExpanded = Editor?.GetExpandedState(model.Name) ?? false;
		}
	}

	private void ComboBoxOpening(object sender, MouseButtonEventArgs eventArgs)
	{
		try
		{
			if (sender is not FrameworkElement element) return;
			if (element.DataContext is not ParameterInfoDataModel model) return;
			if (sender is not ComboBox comboBox) return;
			if (Editor == null) return;
			
			// The item source is rebuilt each time the combo box is opened, so the list reflects
			// the current state of the other parameters.
			Editor.InvokeItemSourceSet(model.Info);
			comboBox.ItemsSource = model.ItemSource;
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	private void ComboBoxLoaded(object sender, RoutedEventArgs e)
	{
		try
		{
			if (sender is not FrameworkElement element) return;
			if (element.DataContext is not ParameterInfoDataModel model) return;
			if (sender is not ComboBox comboBox) return;

			// Until the list is first filled on opening, an empty combo box gets a one-element
			// source holding the current value so it can display it; a null or empty value leaves
			// it empty.
			if (comboBox.Items.Count == 0)
			{
				if (!string.IsNullOrEmpty(model.Value?.ToString()))
				{
					var value = new ObservableCollection<object> { model.Value};
					comboBox.ItemsSource = value;
				}
			}
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	private void FilePathTextBoxAndButtonControlWPF_OnFocusChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			// Refresh records selection and category expansion and requests a grid refresh; the
			// control's path is then copied into the model.
			Editor?.UiElement?.Refresh();
			var control = sender as FilePathTextBoxAndButtonControlWPF;
			if (control?.DataContext is not ParameterInfoDataModel model) return;
			model.Value = control.FilePath;
		}
		catch (System.Reflection.TargetInvocationException tie)
		{
			InfoBoxWPF.ShowError(tie.InnerException);
		}
		catch (System.Exception ex)
		{

			InfoBoxWPF.ShowError(ex);
		}
	}
}
