/*
 * Edits one relationship between a parent and a child action of a virtual data model: the two
 * aliases, the relationship type, the cardinality and the field pairs. Setting Relationship keeps
 * the given object as _Original and loads a clone into the controls through RefreshView, and the
 * change handlers then write each edit into that clone. DataModel must be set before Relationship,
 * because filling the grid reads both actions' layouts from it. OkToProceed checks the aliases
 * against the model's other relationships and copies the aliases and complete field pairs into the
 * clone. It shows a message box and returns false when a check fails.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;

namespace Selmerel.TransferFlowUI
{
	public partial class RelationshipFieldEditorVirtualControlWPF : BaseUserControlWPF
	{


		public RelationshipFieldEditorVirtualControlWPF()
			: base()
		{
			//This call is required by the designer.
			InitializeComponent();

			// In design mode the constructor stops here, so no enum lists, handlers or grid
			// columns are set up.
			if (DesignMode) return;

			comboBoxCardinality.EnumType = typeof(RelationshipCardinality);
			comboBoxRelationshipType.EnumType = typeof(RelationshipType);
			
			// The type list is built from all RelationshipType values minus Join, so Join is never
			// offered in this box.
			comboBoxRelationshipType.EnumFilter = EnumProcessor.GetAllValues(typeof(RelationshipType)).Where(item => ((RelationshipType)item != RelationshipType.Join)).ToList();
			
			this.comboBoxRelationshipType.SelectionChanged += comboBoxRelationshipType_SelectedIndexChanged;
			this.comboBoxCardinality.SelectionChanged += ComboBoxCardinality_SelectedIndexChanged;
			
			this.textBoxParentAlias.TextChanged += textBoxAlias_TextChanged;
			this.textBoxChildAlias.TextChanged += textBoxChildAlias_TextChanged;
			// BuildGrid must run before any refresh, since the fill methods reach the two combo
			// columns by index 0 and 1.
			BuildGrid();
			
		    this.Unloaded += RelationshipFieldEditorVirtualControlWPF_Unloaded;
			
		    // Local handler that detaches the change handlers when the control is unloaded.
		    void RelationshipFieldEditorVirtualControlWPF_Unloaded(object sender, RoutedEventArgs e)
		    {
			    this.comboBoxRelationshipType.SelectionChanged -= comboBoxRelationshipType_SelectedIndexChanged;
			    this.comboBoxCardinality.SelectionChanged -= ComboBoxCardinality_SelectedIndexChanged;
			    this.textBoxParentAlias.TextChanged -= textBoxAlias_TextChanged;

		    }
		}

		void ComboBoxCardinality_SelectedIndexChanged(object sender, EventArgs e)
		{
			// _Refreshing is true while RefreshView loads values into the controls, so these
			// handlers skip writing back what was just read.
			if (_Refreshing) return;
			this._Relationship.Cardinality = (RelationshipCardinality)this.comboBoxCardinality.CurrentEnumValue;
		}


		void textBoxAlias_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			this._Relationship.ParentAlias = this.textBoxParentAlias.Text;
		}



		void textBoxChildAlias_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			this._Relationship.ChildAlias = this.textBoxChildAlias.Text;
		}

		void comboBoxRelationshipType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			this.Relationship.RelationshipType = (RelationshipType)this.comboBoxRelationshipType.CurrentEnumValue;

		}


		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FlowDocumentItemRelationship Relationship
		{
			get
			{
				return this._Relationship;
			}
			set
			{
				// _Original is kept for comparison with the model's entries in the alias checks,
				// while every edit goes to the clone from CloneWithXmlSerialization.
				this._Original = value;
				this._Relationship = value.CloneWithXmlSerialization();
				this.RefreshView();
			}
		}
		private ObservableCollection<FlowDocumentRelationshipElement> DataGridSource { get; set; }
		private FlowDocumentItemRelationship _Original = null;
		private FlowDocumentItemRelationship _Relationship = null;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataModelDocumentVirtual DataModel
		{
			get
			{
				return this._DataModel;
			}
			set
			{
				this._DataModel = value;
			}
		}
		private DataModelDocumentVirtual _DataModel = null;
		

		private bool _Refreshing = false;
		/// <summary>
		/// Matches letters, underscores or dots followed by optional digits; because the digit
		/// group repeats, group 1 holds only the last digit matched.
		/// </summary>
		private readonly Regex _AliasExpression = new Regex(STR_Regex);
		private const String STR_Regex = @"[a-zA-Z_\.]+([0-9])*";
		/// <summary>
		/// Order: header label, alias boxes, grid, then combo boxes; the flag is cleared only after
		/// all of them are set.
		/// </summary>
		private void RefreshView()
		{
			_Refreshing = true;
			this.SetLabel();
			SetAlias();
			this.FillGrid();
			this.comboBoxRelationshipType.CurrentEnumValue = Relationship.RelationshipType;

			this.comboBoxCardinality.CurrentEnumValue = Relationship.Cardinality;
			_Refreshing = false;
		}

		private void SetAlias()
		{
			// A stored alias of exactly "^@^" is shown as an empty box; any other value is shown
			// unchanged.
			this.textBoxParentAlias.Text = Relationship.ParentAlias == "^@^" 
												? String.Empty 
												:  Relationship.ParentAlias;
			this.textBoxChildAlias.Text  = Relationship.ChildAlias == "^@^"
												? String.Empty 
												: Relationship.ChildAlias;
		}

		private String GetNextAlias()
		{
			// With no parent alias there is nothing to number, so an empty string is returned.
			if (String.IsNullOrEmpty(Relationship.ParentAlias)) return String.Empty;
			Match match = _AliasExpression.Match(Relationship.ParentAlias);
			int nextnumber = 1;
			if (match.Captures.Count > 1)
			{
				int.TryParse(match.Captures[1].Value, out nextnumber);
			}
			return this.GetNextAlias(nextnumber);
		}
		
		private String GetNextAlias(Int32 nextnumber)
		{
			// Appends the number and retries upward while the model holds the result, e.g.
			// "Orders" with 1 gives "Orders1", and if that exists, "Orders2".
			String alias = Relationship.ParentAlias + nextnumber;
			if (DataModel.Relationships.Contains(alias)) return  GetNextAlias(nextnumber = nextnumber + 1);
			return Relationship.ParentAlias + nextnumber;
		}

		private void SetLabel()
		{
			// The header text is formatted here and not taken from the localized strings.
			this.labelHeader.Content = String.Format("{0} to {1}", Relationship.ParentActionName, Relationship.ChildActionName);
		}

		private void BuildGrid()
		{

			// Columns are rebuilt from scratch, each bound to the ParentElement or ChildElement
			// property of a row, at a fixed width of 185.
			this.dataGridViewRelationshipFields.Columns.Clear();

			var parentField = this.dataGridViewRelationshipFields.AddComboBoxColumn("Parent Field", null, "ParentElement", false);
			parentField.Width = 185;

			var ChildField = this.dataGridViewRelationshipFields.AddComboBoxColumn("Child Field", null, "ChildElement", false);
			ChildField.Width = 185;
			
			

		}

		private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			if (String.IsNullOrWhiteSpace(this.textBoxParentAlias.Text))
			{
			}


		}

		private void FillChildObjectComboBox()
		{
			if (String.IsNullOrEmpty(Relationship.ChildActionName)) return;
			// Column 1 is the child field column created by BuildGrid.
			DataGridComboBoxColumn column = this.dataGridViewRelationshipFields.Columns[1] as DataGridComboBoxColumn;
			
			DbLayout layout = this._DataModel.GetCacheInfo(Relationship.ChildActionName).VirtualModelLayout;
			column.Header = Relationship.ChildActionName + " " + Localizable.Strings.Field;
			// The old list is cleared before the new layout's fields are set, and each item is
			// shown by its Name.
			column.ItemsSource = null;
			column.ItemsSource = layout.Fields;
			column.DisplayMemberPath = "Name";
		}

		private void FillParentObjectComboBox()
		{
			// With no parent action name the column keeps its previous header and items.
			if (String.IsNullOrEmpty(Relationship.ParentActionName)) return;
			DataGridComboBoxColumn column = this.dataGridViewRelationshipFields.Columns[0] as DataGridComboBoxColumn;
			
			DbLayout layout = this._DataModel.GetCacheInfo(Relationship.ParentActionName).VirtualModelLayout;
			column.Header = Relationship.ParentActionName + " " + Localizable.Strings.Field;
			column.ItemsSource = null;
			column.ItemsSource = layout.Fields;
			column.DisplayMemberPath = "Name";


		}

		private void FillGrid()
		{
			// The grid is detached before its source is rebuilt.
			this.dataGridViewRelationshipFields.ItemsSource = null ;
			
			this.FillParentObjectComboBox();
			this.FillChildObjectComboBox();


			this.DataGridSource = new ObservableCollection<FlowDocumentRelationshipElement>();

			DbLayout parentlayout = this._DataModel.GetCacheInfo(Relationship.ParentActionName).VirtualModelLayout;
			DbLayout childlayout = this._DataModel.GetCacheInfo(Relationship.ChildActionName).VirtualModelLayout;

			// A field name not found in the current layout is blanked on the element itself, so
			// the row shows an empty cell instead of a field the layout lacks.
			foreach (var element in this.Relationship.Elements)
			{
				
				if (!parentlayout.Fields.Contains(element.ParentElement))
				{
					element.ParentElement = "";
				}
				if (!childlayout.Fields.Contains(element.ChildElement))
				{
					element.ChildElement = "";
				}
				
				// The grid holds the same element objects as the clone, so edits in the grid
				// change them in place.
				this.DataGridSource.Add(element);
			}
			this.dataGridViewRelationshipFields.ItemsSource = this.DataGridSource;
			
		}

		public bool OkToProceed()
		{
			if (!ParentAliasOK()) return false;
			if (!ChildAliasOK()) return false;
			
			// Aliases are written to the clone only after both checks pass.
			Relationship.ParentAlias = this.textBoxParentAlias.Text;
			Relationship.ChildAlias = this.textBoxChildAlias.Text;

			// Elements are rebuilt from the grid, keeping only rows with both sides set; e.g.
			// three rows with one missing its child field leave two elements.
			this.Relationship.Elements.Clear();
			
			foreach (var element in this.DataGridSource)
			{
				if (!string.IsNullOrEmpty(element.ParentElement) && !string.IsNullOrEmpty(element.ChildElement)) this.Relationship.Elements.Add(element);
			}
			// If no complete pair remains, the aliases written above stay in the clone but false
			// is returned.
			if (this.Relationship.Elements.Count == 0)
			{
				InfoBoxWPF.Show(Localization.Localizable.Messages.RelationshipMustContainAtLeastOneField.Text);
				return false;
			}
			return true;
		}


		private bool ParentAliasOK()
		{
			if (String.IsNullOrEmpty(textBoxParentAlias.Text) || !Selmerel.Core.Common.IsValidName(textBoxParentAlias.Text, false))
			{
				InfoBoxWPF.Show(Localizable.Messages.AliasIsInvalid_ParentAliasMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacter.Text);
				return false;
			}
			// No relationship with this parent alias between the same two actions means no
			// conflict; the test reads the clone's alias, which the text handler keeps in step
			// with the box.
			if (!this.DataModel.Relationships.Any(o => o.ParentAlias == Relationship.ParentAlias && o.ParentActionName == Relationship.ParentActionName && o.ChildActionName == Relationship.ChildActionName))
			{
				return true;
			}
			// A match is allowed only when the entry found by IndexByParentAlias equals _Original,
			// i.e. the relationship being edited.
			if (!this.DataModel.Relationships[this.DataModel.Relationships.IndexByParentAlias(Relationship)].Equals(_Original)) 
			{
					InfoBoxWPF.Show(Localizable.Messages.AnotherRelationshipBetweenTheseTwoObjectsAlreadyExistsInTheDataModel.Text);
					return false;
			}
			return true;
		}

		private bool ChildAliasOK()
		{
			if (String.IsNullOrEmpty(textBoxChildAlias.Text) || !Selmerel.Core.Common.IsValidName(textBoxChildAlias.Text, false))
			{
				InfoBoxWPF.Show(Localizable.Messages.AliasIsInvalid_ChildAliasMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacter.Text);
				return false;
			}

			// Aliases are compared after trimming, so "Ab" and "Ab " count as the same.
			if (this.textBoxChildAlias.Text.Trim() == this.textBoxParentAlias.Text.Trim())
			{
				InfoBoxWPF.Show(Localizable.Messages.ParentAndChildAliasCannotBeSamePrompt.Text);
				return false;
			}

			// Set before the check because the lambda reads the clone's ChildAlias; any other
			// relationship with the same child alias under the same parent action conflicts,
			// whatever its child action.
			this.Relationship.ChildAlias = this.textBoxChildAlias.Text;
            if (this.DataModel.Relationships.Any(o => o.ChildAlias == Relationship.ChildAlias && o.ParentActionName == Relationship.ParentActionName && !o.Equals(_Original)))
            {
					// The message's placeholder is filled with an article chosen from whether the
					// child box is empty.
					InfoBoxWPF.Show(string.Format(Localizable.Messages.AnotherChildAliasBetweenTheseTwoObjectsAlreadyExistsInTheDataModel_ThereforePleaseProvideP0AliasForThisRelationship.Text,
						String.IsNullOrEmpty(this.textBoxChildAlias.Text) ? "an" : "a different"));
					return false;
			}
			return true;
		}
		protected override void LocalizeStrings()
		{
			// The base class's strings are set first, then the labels that belong to this control.
			base.LocalizeStrings();
			this.labelParentAlias.Content = Selmerel.Localization.Localizable.Controls.labelParentAlias;
			this.labelChildAlias.Content = Selmerel.Localization.Localizable.Controls.labelChildAlias;
			this.labelRelations.Content = Selmerel.Localization.Localizable.Controls.labelRelationship;
			this.labelRelationshipType.Content = Selmerel.Localization.Localizable.Controls.labelRelationshipType;
			this.labelCardinality.Content = Selmerel.Localization.Localizable.Controls.labelRelationshipCardinality;
		}
	}
}
