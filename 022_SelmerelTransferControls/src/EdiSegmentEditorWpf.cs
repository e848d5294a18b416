/*
 * Shows and edits the validation rules of the EDI segment held by the base editor's
 * CurrentInstance, in a group box with a toolbar and a read-only grid. Each refresh of the base
 * view rebuilds the grid rows from the segment's Validations, and each row keeps its model rule in
 * Tag. AddValidation, EditValidation and DeleteValidation change the segment's list first and then
 * rebuild the rows. The toolbar is built at runtime by EdiMenuBuilder, which gets this editor and
 * so can reach these internal methods.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Summary description for EdiSegmentEditorWpf, the WPF editor for an EDI segment and its validation rules.
	/// </summary>
	public class EdiSegmentEditorWpf : EdiNodeMetaEditorWpf
	{
		/// <summary>
		/// Bound to the grid as its ItemsSource; being observable, the grid updates as
		/// ShowValidations clears and refills it, with no rebinding.
		/// </summary>
		private ObservableCollection<ValidationRuleViewModel> _validationRules;

		private WPFToolbar          _selmerelToolbarValidations;
		private GroupBox            _groupBoxValidations;
		private SelmerelDataGridWpf   _selmerelDataGridView1;

		private bool _modifiedByRefresh;

		#region ■■■■■■■■■■■■■■■■■■■■ Construction ■■■■■■■■■■■■■■■■■■■■

		public EdiSegmentEditorWpf()
		{
			InitializeUIComponent();
			InitializeDataGrid();
			AddToolbar();
		}

		private void InitializeUIComponent()
		{
			// The fixed header is replaced by the localized text in LocalizeStrings.
			_groupBoxValidations = new GroupBox{ Header = "Validations", Name = "groupBoxValidations" };

			// Row 0 sizes to the toolbar's height and row 1 gives the grid all remaining space.
			var layout = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
				}
			};

			// Validations
			_selmerelToolbarValidations = new WPFToolbar { Name = "selmerelToolbarValidations" };
			Grid.SetRow(_selmerelToolbarValidations, 0);
			Grid.SetColumn(_selmerelToolbarValidations, 0);
			Grid.SetColumnSpan(_selmerelToolbarValidations, 2);

			// Columns are declared by hand, so only ValidationType and RuleDescription of each row
			// model are shown.
			_selmerelDataGridView1 = new SelmerelDataGridWpf
			{
				Name = "selmerelDataGridView1",
				Margin = new System.Windows.Thickness(5),
				AutoGenerateColumns = false
			};

			_selmerelDataGridView1.Columns.Add(new DataGridTextColumn
			{
				Header = Localizable.Controls.EdiSegmentEditor_ColumnType_HeaderText,
				IsReadOnly = true,
				Width = 120,
				Binding = new System.Windows.Data.Binding("ValidationType")
			});
			_selmerelDataGridView1.Columns.Add(new DataGridTextColumn
			{
				Header = Localizable.Controls.EdiSegmentEditor_ColumnValidations_HeaderText,
				Width = new DataGridLength(1, DataGridLengthUnitType.Star),
				IsReadOnly = true,
				Binding = new System.Windows.Data.Binding("RuleDescription")
			});

			Grid.SetRow(_selmerelDataGridView1, 1);
			Grid.SetColumn(_selmerelDataGridView1, 0);

			layout.Children.Add(_selmerelToolbarValidations);
			layout.Children.Add(_selmerelDataGridView1);
			_groupBoxValidations.Content = layout;
			// ValidationContent comes from the base editor and is the slot where this
			// segment-specific panel is placed.
			this.ValidationContent.Content = _groupBoxValidations;
		}

		private void InitializeDataGrid()
		{
			_validationRules = new ObservableCollection<ValidationRuleViewModel>();
			_selmerelDataGridView1.ItemsSource = _validationRules;
		}

		/// <summary>
		/// Throws InvalidCastException if the base editor holds anything other than an EdiSegment.
		/// </summary>
		private EdiSegment EdiSegment => (EdiSegment)CurrentInstance;

		private void AddToolbar()
		{
			// In the designer no toolbar commands are built, so the validations toolbar stays
			// empty there.
			if (DesignMode)
				return;

			var ediMenuBuilder = new EdiMenuBuilder(this);
			ediMenuBuilder.BuildValidationsToolbar(_selmerelToolbarValidations);
		}
		#endregion

		#region ■■■■■■■■■■■■■■■■■■■■ Methods ■■■■■■■■■■■■■■■■■■■■

		protected override void RefreshView()
		{
			// The base view is refreshed first, then the validation rows are rebuilt for the
			// current segment.
			base.RefreshView();
			ShowValidations();
		}

		private void ShowValidations()
		{
			// Raised for the length of the rebuild.
			_modifiedByRefresh = true;
			_validationRules.Clear();

			foreach (var rule in EdiSegment.Validations)
			{
				var viewModel = new ValidationRuleViewModel
				{
					ValidationType = rule.ValidationType.ToString(),
					RuleDescription = $"{rule}",
					Tag = rule
				};

				_validationRules.Add(viewModel);
			}

			_modifiedByRefresh = false;
		}

		internal bool CanEditOrDelete()
		{
			// True when at least one grid row is selected; edit and delete act only on the first
			// selected row.
			return _selmerelDataGridView1.SelectedItems.Count > 0;
		}

		internal void DeleteValidation()
		{
			var selectedRule = (ValidationRuleViewModel)_selmerelDataGridView1.SelectedItems[0];
			if (selectedRule != null)
			{
				// Matches the row to the segment's rule through the object kept in Tag; if nothing
				// matches, nothing is removed and the grid is left as it is.
				var rule = EdiSegment.Validations.FirstOrDefault(r => r == selectedRule.Tag);
				if (rule != null)
				{
					EdiSegment.Validations.Remove(rule);
					ShowValidations();
				}
			}
		}

		internal void EditValidation()
		{
			// Gets the model rule of the first selected row, or null if that row is not a
			// ValidationRuleViewModel.
			var rule = (_selmerelDataGridView1.SelectedItems[0] as ValidationRuleViewModel)?.Tag as EdiValidationRule;
			var form = new FormValidationRuleWPF {WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen }; 
			List<string> names = new List<string>();
			foreach (EdiElementRef element in EdiSegment.Elements)
			{
				names.Add(element.Name);
			}
			// Elements must be set before Rule, because setting Rule refreshes the dialog and
			// fills its element list from Elements.
			form.Elements = names;
			form.Rule = rule;
			// On OK the old rule is removed and the dialog's rule is added in its place.
			if (form.ShowDialog() == true)
			{
				EdiSegment.Validations.Remove(rule);
				EdiSegment.Validations.Add(form.Rule);
			}
			// Rebuilt after either result, because the dialog changes the rule object directly
			// while the user edits.
			ShowValidations();
		}

		internal void AddValidation()
		{
			// A fresh rule is handed to the dialog and added to the segment only if the dialog
			// returns true.
			var rule = new EdiValidationRule();
			var form = new FormValidationRuleWPF { WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen };
			List<string> names = new List<string>();
			foreach (EdiElementRef element in EdiSegment.Elements)
			{
				names.Add(element.Name);
			}
			form.Elements = names;
			form.Rule = rule;
			if (form.ShowDialog() == true)
				EdiSegment.Validations.Add(form.Rule);

			ShowValidations();
		}
		#endregion


		#region ■■■■■■■■■■■■■■■■■■■■ Localizable Strings ■■■■■■■■■■■■■■■■■■■■

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			// Replaces the construction-time "Validations" header with the localized one.
			_groupBoxValidations.Header = Localizable.Controls.EdiSegmentEditor_groupBoxValidations_Text;
			_selmerelToolbarValidations.Text = Localizable.Controls.EdiSegmentEditor_selmerelToolbarValidations_Text;
		}

		#endregion
	}

}
