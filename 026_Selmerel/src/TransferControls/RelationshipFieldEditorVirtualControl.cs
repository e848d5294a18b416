/*
 * Edits a working copy of a relationship between a parent and a child action. The Relationship
 * setter keeps the assigned object for later comparison, clones it with XML serialization, and
 * redraws the header label, alias boxes, field grid and the two enum pickers. Change handlers
 * write edits into the clone, but the _Refreshing flag silences them while RefreshView pushes
 * values into the controls. OkToProceed checks both aliases against the other relationships in
 * DataModel, rebuilds the element list from grid rows that hold both fields, and refuses when none
 * remain. DataModel has to be set before Relationship, because refreshing looks up field layouts
 * in it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using DataGridViewColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode;
using System.Text.RegularExpressions;
using RelationshipType = Selmerel.Core.RelationshipType;

namespace Selmerel.TransferControls
{
    public partial class RelationshipFieldEditorVirtualControl : BaseUserControl
    {
        /// <summary>
        /// Matches a run of letters, underscores or dots followed by optional digits; GetNextAlias
        /// reads the digits from its match.
        /// </summary>
        const string STR_Regex = "[a-zA-Z_\\.]+([0-9])*";

        /// <summary>
        /// The object exactly as passed to the setter, never written by this control; the alias
        /// checks compare model entries to it with Equals to tell this relationship's own entry
        /// from another one.
        /// </summary>
        FlowDocumentItemRelationship _Original;
        /// <summary>
        /// The clone that receives every edit; callers read it back through Relationship once
        /// OkToProceed returns true.
        /// </summary>
        private FlowDocumentItemRelationship _Relationship;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlowDocumentItemRelationship Relationship
        {
            get
            {
                return _Relationship;
            }
            set
            {
                _Original = value;
                // Because edits land on the copy, the caller's object stays unchanged if the
                // caller drops the result.
                _Relationship = XmlConverter.CloneWithXmlSerialization(value);
                RefreshView();
            }
        }

        private DataModelDocumentVirtual _DataModel;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataModelDocumentVirtual DataModel
        {
            get => _DataModel;
            set => _DataModel = value;
        }

        /// <summary>
        /// True only while RefreshView runs, so change events raised by filling controls from code
        /// are not written back into the relationship.
        /// </summary>
        bool _Refreshing;

        readonly Regex _AliasExpression = new Regex(STR_Regex);

        public RelationshipFieldEditorVirtualControl()
        {
            InitializeComponent();
            if (DesignMode) return;

            comboBoxCardinality.EnumType = typeof(RelationshipCardinality);
            comboBoxRelationshipType.EnumType = typeof(RelationshipType);
            // The type picker offers every RelationshipType value except OneToSingle.
            comboBoxRelationshipType.EnumFilter =
                EnumProcessor.GetAllValues(typeof(RelationshipType)).Where(item => (RelationshipType)item != RelationshipType.OneToSingle).ToList();
            comboBoxRelationshipType.SelectedIndexChanged += comboBoxRelationshipType_SelectedIndexChanged;
            comboBoxCardinality.SelectedIndexChanged += ComboBoxCardinality_SelectedIndexChanged;
            textBoxParentAlias.TextChanged += textBoxAlias_TextChanged;
            textBoxChildAlias.TextChanged += textBoxChildAlias_TextChanged;

            // Creates the two combo columns that later code reaches by index: 0 for the parent
            // field, 1 for the child field.
            BuildGrid();
        }

        private void ComboBoxCardinality_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            _Relationship.Cardinality = (RelationshipCardinality)comboBoxCardinality.CurrentEnumValue;
        }

        private void textBoxAlias_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            _Relationship.ParentAlias = textBoxParentAlias.Text;
        }
        
        private void textBoxChildAlias_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            _Relationship.ChildAlias = textBoxChildAlias.Text;
        }

        private void comboBoxRelationshipType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._Refreshing) return;

            Relationship.RelationshipType = (RelationshipType)comboBoxRelationshipType.CurrentEnumValue;
        }

        void RefreshView()
        {
            // The flag must be raised before any control is written: setting the alias Text raises
            // TextChanged, and setting CurrentEnumValue may raise SelectedIndexChanged.
            _Refreshing = true;

            SetLabel();
            SetAlias();
            FillGrid();

            comboBoxRelationshipType.CurrentEnumValue = Relationship.RelationshipType;
            comboBoxCardinality.CurrentEnumValue = Relationship.Cardinality;

            _Refreshing = false;
        }

        void SetAlias()
        {
            // When a stored alias equals the fixed marker string, the box is left empty, so the
            // user has to type an alias; the alias checks refuse an empty one.
            textBoxParentAlias.Text = Relationship.ParentAlias == "^@^" ? string.Empty : Relationship.ParentAlias;
            textBoxChildAlias.Text = Relationship.ChildAlias == "^@^" ? string.Empty : Relationship.ChildAlias;
        }

        /// <summary>
        /// Returns empty when the parent alias is empty. Otherwise it starts at 1, or at the number
        /// parsed from the regex match when the match has more than one capture, and asks the
        /// overload for the first free suffix.
        /// </summary>
        string GetNextAlias()
        {
            if (string.IsNullOrEmpty(Relationship.ParentAlias))
                return string.Empty;

            var match = _AliasExpression.Match(Relationship.ParentAlias);
            var number = 1;
            if (match.Captures.Count > 1)
                int.TryParse(match.Captures[1].Value, out number);

            return GetNextAlias(number);
        }

        /// <summary>
        /// Appends the number to the parent alias and retries with the next number for as long as
        /// DataModel.Relationships.Contains reports that string. For example, with alias "Order",
        /// where "Order1" is taken and "Order2" is free, it returns "Order2".
        /// </summary>
        private string GetNextAlias(int nextnumber)
        {
            var strComparison = Relationship.ParentAlias + nextnumber.ToString();
            if (DataModel.Relationships.Contains(strComparison))
                return GetNextAlias(nextnumber += 1);

            return Relationship.ParentAlias + nextnumber.ToString();
        }

        private void SetLabel()
        {
            labelHeader.Text = $@"{Relationship.ParentActionName} to {Relationship.ChildActionName}";
        }

        /// <summary>
        /// Clears the columns, attaches the grid's event handlers, then adds the parent and child
        /// combo columns, both showing each item's Name. The constructor is its only caller, so the
        /// handlers are attached once.
        /// </summary>
        void BuildGrid()
        {
            dataGridViewRelationshipFields.Columns.Clear();
            dataGridViewRelationshipFields.EditingControlShowing += DataGridViewRelationshipFields_EditingControlShowing;
            dataGridViewRelationshipFields.CellEnter += DataGridViewRelationshipFields_CellEnter;
            var comboColumn = new DataGridViewComboBoxColumn
            {
                DisplayMember = "Name",
                Name = "Parent Field",
                SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic,
                Width = 185            
            };
            dataGridViewRelationshipFields.Columns.Add(comboColumn);
             comboColumn = new DataGridViewComboBoxColumn
            {
                DisplayMember = "Name",
                Name = "Child Field",
                SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic,
                Width = 185
            };
            dataGridViewRelationshipFields.Columns.Add(comboColumn);
        }

        /// <summary>
        /// Hooks SelectedIndexChanged only on child-column (index 1) combo editors. The grid reuses
        /// its editing control, so the handler is removed before it is added again, which keeps a
        /// single subscription.
        /// </summary>
        private void DataGridViewRelationshipFields_EditingControlShowing(object sender, 
            DataGridViewEditingControlShowingEventArgs e)
        {
            dataGridViewRelationshipFields.BeginEdit(true);
            if (dataGridViewRelationshipFields.CurrentCell.ColumnIndex == 1)
            {
                if (e.Control is ComboBox)
                {
                    var combobox = (ComboBox)e.Control;
                    if (combobox != null)
                    {
                        combobox.SelectedIndexChanged -= ComboBox_SelectedIndexChanged;
                        combobox.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
                    }
                }
            }
        }

        /// <summary>
        /// When an editing control already exists, entering a cell restarts edit mode and opens the
        /// combo's list, so a value can be picked without another click.
        /// </summary>
        private void DataGridViewRelationshipFields_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if ((ComboBox)dataGridViewRelationshipFields.EditingControl != null)
            {
                dataGridViewRelationshipFields.BeginEdit(true);
                ((ComboBox)dataGridViewRelationshipFields.EditingControl).DroppedDown = true;
            }
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            if (string.IsNullOrWhiteSpace(textBoxParentAlias.Text))
            {
                return;
            }
        }

        /// <summary>
        /// Does nothing when the child action name is empty. Otherwise column 1 is headed by the
        /// action name plus the localized word for field, and its items become the fields of that
        /// action's cached layout.
        /// </summary>
        void FillChildObjectComboBox()
        {
            if (string.IsNullOrEmpty(Relationship.ChildActionName))
                return;

            var col = dataGridViewRelationshipFields.Columns[1] as DataGridViewComboBoxColumn;
            var layout = DataModel.GetCacheInfo(Relationship.ChildActionName).VirtualModelLayout;

            col.HeaderText = Relationship.ChildActionName + " " + Localizable.Strings.Field;
            col.DataSource = null;
            col.DataSource = layout.Fields;
            col.DisplayMember = "Name";
        }

        /// <summary>
        /// Mirrors FillChildObjectComboBox for the parent action and column 0.
        /// </summary>
        void FillParentObjectComboBox()
        {
            if (string.IsNullOrEmpty(Relationship.ParentActionName))
                return;

            var col = dataGridViewRelationshipFields.Columns[0] as DataGridViewComboBoxColumn;
            var layout = DataModel.GetCacheInfo(Relationship.ParentActionName).VirtualModelLayout;

            col.HeaderText = Relationship.ParentActionName + " " + Localizable.Strings.Field;
            col.DataSource = null;
            col.DataSource = layout.Fields;
            col.DisplayMember = "Name";
        }

        /// <summary>
        /// Clears the rows, rebinds both columns, then adds one row per element. A stored field
        /// that is missing from the current layout becomes an empty string in its cell, and
        /// OkToProceed later drops that pair because it skips empty values.
        /// </summary>
        void FillGrid()
        {
            dataGridViewRelationshipFields.Rows.Clear();

            FillParentObjectComboBox();
            FillChildObjectComboBox();

            var parentLayout = DataModel.GetCacheInfo(Relationship.ParentActionName).VirtualModelLayout;
            var childLayout = DataModel.GetCacheInfo(Relationship.ChildActionName).VirtualModelLayout;

            foreach (var x in Relationship.Elements)
                dataGridViewRelationshipFields.Rows.Add(parentLayout.Fields.Contains(x.ParentElement) ? x.ParentElement : "",
                    childLayout.Fields.Contains(x.ChildElement) ? x.ChildElement : "");
        }

        /// <summary>
        /// Returns true only when both aliases pass and at least one complete field pair remains. A
        /// false result can leave the copy partly updated: ChildAliasOK may already have written
        /// ChildAlias, and a grid without complete rows leaves Elements empty.
        /// </summary>
        public bool OkToProceed()
        {
            if (!ParentAliasOK()) return false;
            if (!ChildAliasOK()) return false;

            Relationship.ParentAlias = textBoxParentAlias.Text;
            Relationship.ChildAlias = textBoxChildAlias.Text;

            // Elements is rebuilt from scratch, so grid row order becomes element order and
            // deleted rows drop out.
            Relationship.Elements.Clear();
            foreach (DataGridViewRow item in dataGridViewRelationshipFields.Rows)
            {
                var x = new FlowDocumentRelationshipElement();

                // Skips any row missing a value, which includes the grid's trailing new row;
                // rows after such a gap are still read.
                if (item.Cells[0] == null || item.Cells[1] == null || item.Cells[0].Value == null)
                    continue;
                if (item.Cells[1].Value == null)
                    continue;

                x.ParentElement = item.Cells[0].Value.ToString();
                x.ChildElement = item.Cells[1].Value.ToString();

                // A pair is kept only when both values are non-empty, which filters out the blank
                // cells FillGrid writes for unknown fields.
                if (!string.IsNullOrEmpty(x.ParentElement) && !string.IsNullOrEmpty(x.ChildElement))
                    Relationship.Elements.Add(x);
            }

            if (Relationship.Elements.Count == 0)
            {
                InfoBox.Show(Localizable.Messages.RelationshipMustContainAtLeastOneField.Text);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs non-empty text that passes Common.IsValidName(text, false). It then looks for a
        /// model relationship with the same parent alias and the same parent and child actions; the
        /// lookup reads Relationship.ParentAlias, which the TextChanged handler keeps in step with
        /// the box. A match is accepted only when the entry at IndexByParentAlias equals _Original,
        /// meaning the user is editing that same relationship.
        /// </summary>
        bool ParentAliasOK()
        {
            if (string.IsNullOrEmpty(textBoxParentAlias.Text) || !Common.IsValidName(textBoxParentAlias.Text, false))
            {
                InfoBox.Show(Localizable.Messages.AliasIsInvalid_ParentAliasMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacter.Text);
                return false;
            }

            var found = DataModel.Relationships.Any(o => o.ParentAlias == Relationship.ParentAlias && o.ParentActionName == Relationship.ParentActionName && o.ChildActionName == Relationship.ChildActionName);
            if (!found) return true;
            if (!DataModel.Relationships[DataModel.Relationships.IndexByParentAlias(Relationship)].Equals(_Original))
            {
                InfoBox.Show(Localizable.Messages.AnotherRelationshipBetweenTheseTwoObjectsAlreadyExistsInTheDataModel.Text);
                return false;
            }

            return true;
        }
     
        /// <summary>
        /// Applies the same validity check as the parent alias, then refuses a child alias that
        /// equals the parent alias once both are trimmed, so " Ord" and "Ord " collide.
        /// </summary>
        bool ChildAliasOK()
        {
            if (string.IsNullOrEmpty(textBoxChildAlias.Text) || !Common.IsValidName(textBoxChildAlias.Text, false))
            {
                InfoBox.Show(Localizable.Messages.AliasIsInvalid_ChildAliasMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacter.Text);
                return false;
            }

            if (textBoxChildAlias.Text.Trim() == textBoxParentAlias.Text.Trim())
            {
                InfoBox.Show(Localizable.Messages.ParentAndChildAliasCannotbeSamePrompt.Text);
                return false;
            }

            // Written before the lookup so the search uses the text just entered.
            Relationship.ChildAlias = textBoxChildAlias.Text;

            // Refuses when any other relationship, one not equal to _Original, with the same
            // parent action already uses this child alias; the child action is not compared.
            if (DataModel.Relationships.Any(o => o.ChildAlias == Relationship.ChildAlias && o.ParentActionName == Relationship.ParentActionName && !o.Equals(_Original)))
            {
                InfoBox.Show(string.Format(Localizable.Messages.AnotherChildAliasBetweenTheseTwoObjectsAlreadyExistsInTheDataModel_ThereforePleaseProvideP0AliasForThisRelationship.Text, string.IsNullOrEmpty(textBoxChildAlias.Text) ? "an" : "a different"));
                return false;
            }

            return true;
        }


        /// <summary>
        /// Replaces the designer label texts with localized ones. labelHeader is left alone because
        /// SetLabel fills it from the two action names.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelParentAlias.Text = Localizable.Controls.labelParentAlias;
            labelChildAlias.Text = Localizable.Controls.labelChildAlias;
            labelRelations.Text = Localizable.Controls.labelRelationship;
            labelRelationshipType.Text = Localizable.Controls.labelRelationshipType;
            labelCardinality.Text = Localizable.Controls.labelRelationshipCardinality;
        }

    }
}
