/*
 * Editor for one relationship's parent and child aliases, relationship type and parent/child field
 * pairs. Setting Relationship keeps the passed object as the original and edits a new
 * DbRelationship made from it. The setter then builds the two field combo columns from DataModel
 * and refreshes the controls. The change handlers write into that working relationship unless a
 * refresh is running. OkToProceed validates the alias and the field pairs and only then copies
 * them back into the original. DataModel has to be set before Relationship.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.DataModelUI.Diagram
{
    /// <summary>
    /// Edits the aliases, cardinality and field pairs of a relationship.
    /// </summary>
    public partial class RelationshipFieldEditorWPF : BaseUserControlWPF
    {
        const string STR_Regex = @"[a-zA-Z_\.]+([0-9])*";
        #region Instance Variables
        /// <summary>
        /// The relationship passed in by the caller; this control writes to it only in
        /// CopyChangesToOriginal.
        /// </summary>
        DbRelationship _Original;
        /// <summary>
        /// True while RefreshView fills the controls, so the change handlers ignore those
        /// programmatic updates.
        /// </summary>
        bool _Refreshing;
        DbRelationship _Relationship;
        readonly Regex _AliasExpression = new Regex(STR_Regex);
        #endregion

        #region Ctors
        public RelationshipFieldEditorWPF()
        {
            InitializeComponent();

            if (DesignMode)
                return;

            comboBoxRelationshipType.EnumType = typeof(RelationshipType);
            this.comboBoxRelationshipType.SelectionChanged += comboBoxRelationshipType_SelectedIndexChanged;
            // BuildGrid reads DataModel and Relationship, which are both unset in a freshly
            // constructed control, so columns are built when Relationship is set.
        }
        #endregion

        #region Properties
        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DbRelationship Relationship
        {
            get => _Relationship;
            set
            {
                // Edits go to this new instance; unless OkToProceed succeeds, this control never
                // writes to _Original.
                _Relationship = new DbRelationship(value);
                _Original = value;
                // BuildGrid runs before RefreshView, so the combo columns are in place when
                // FillGrid binds the field list.
                BuildGrid();
                RefreshView();
            }
        }

        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DbDataModel DataModel { get; set; }

        #endregion

        #region Event Handlers
        void comboBoxRelationshipType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
                return;

            Relationship.RelationshipType = (RelationshipType)comboBoxRelationshipType.CurrentEnumValue;
        }

        
        void textBoxChildAlias_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
                return;

            Relationship.ChildAlias = textBoxChildAlias.Text;
        }
        #endregion
            
        #region Methods
        protected override void RefreshView()
        {
            _Refreshing = true;

            SetLabel();
            SetAlias();
            FillGrid();

            // Set while _Refreshing is still true, so the combo's SelectionChanged handler does
            // not write the value back.
            comboBoxRelationshipType.CurrentEnumValue = Relationship.RelationshipType;
            _Refreshing = false;
        }

        void SetAlias()
        {
            // If the alias is already used by a different relationship in the model, a fresh
            // numbered alias replaces it; an alias that belongs to _Original itself is kept.
            if (DataModel.Relationships.Contains(Relationship.ParentAlias))
                if (DataModel.Relationships[Relationship.ParentAlias] != _Original)
                    Relationship.ParentAlias = GetNextAlias();

            textBoxParentAlias.Text = Relationship.ParentAlias;
            textBoxChildAlias.Text = Relationship.ChildAlias;
        }

        string GetNextAlias()
        {
            // An empty alias stays empty instead of becoming a bare number.
            if (string.IsNullOrEmpty(Relationship.ParentAlias))
                return string.Empty;

            Match m = _AliasExpression.Match(Relationship.ParentAlias);
            // The search starts from 1 unless a parsed capture replaces it.
            int nextnumber = 1;

            if (m.Captures.Count > 1)
                int.TryParse(m.Captures[1].Value, out nextnumber);

            return GetNextAlias(nextnumber);
        }

        private string GetNextAlias(int nextnumber)
        {
            // Recurses upward until an unused alias is found: with ParentAlias "Order" and
            // "Order1" taken, "Order2" is returned.
            var nextalias = Relationship.ParentAlias + nextnumber;
            if (DataModel.Relationships.Contains(nextalias))
                return GetNextAlias(nextnumber = nextnumber + 1);

            return Relationship.ParentAlias + nextnumber;
        }

        void SetLabel()
        {
            labelHeader.Content = $"{Relationship.ParentObjectName} to {Relationship.ChildObjectName}";
        }

        void BuildGrid()
        {
            // Both indexer lookups need the parent and child object names to exist in
            // DataModel.MetaObjects.
            DbMetaObject child = DataModel.MetaObjects[Relationship.ChildObjectName];
            DbMetaObject parent = DataModel.MetaObjects[Relationship.ParentObjectName];

            // Clearing first stops columns from an earlier relationship from piling up when
            // Relationship is set again.
            dataGridViewRelationshipFields.Columns.Clear();

            dataGridViewRelationshipFields.AddComboBoxColumn("Parent Field", parent.Elements, "Name", false, null);
            dataGridViewRelationshipFields.AddComboBoxColumn("Child Field", child.Elements, "Name", false, null);
        }

        void FillGrid()
        {
            // Resetting to null before rebinding makes the grid reload even when the same Fields
            // list is assigned again.
            dataGridViewRelationshipFields.ItemsSource = null;
            dataGridViewRelationshipFields.ItemsSource = Relationship.Fields;

        }
		
        public bool OkToProceed()
		{
            if (!ParentAliasOK())
                return false;

            Relationship.ParentAlias = textBoxParentAlias.Text;
            // ItemsSource is Relationship.Fields itself, so the rows are copied into a list before
            // Clear empties the list they come from.
            var rows = dataGridViewRelationshipFields.ItemsSource.Cast<object>().ToList();
            Relationship.Fields.Clear();
            foreach (object item in rows)
            {
                var fields = item as DbRelationshipField;

                // Only rows with both a parent and a child field chosen are kept; half-filled rows
                // are dropped.
                if(!string.IsNullOrEmpty(fields.ParentElementName) && !string.IsNullOrEmpty(fields.ChildElementName))
                    Relationship.Fields.Add(fields);
            }
            
            // If every row was half-filled or the grid was empty, the relationship would have no
            // pairs, so it is refused.
            if (Relationship.Fields.Count == 0)
            {
                InfoBoxWPF.Show(Localizable.Messages.RelationshipMustContainAtLeastOneField.Text);
                return false;
            }

            CopyChangesToOriginal();

            return true;
        }

        void CopyChangesToOriginal()
        {
            // Writes the working copy's fields, aliases and type into the caller's object, then
            // points _Relationship at it so later reads see the object the caller holds.
            _Original.Fields.Clear();
            _Original.Fields.AddRange(Relationship.Fields);
            _Original.ParentAlias = Relationship.ParentAlias;
            _Original.ChildAlias = Relationship.ChildAlias;
            _Original.RelationshipType = Relationship.RelationshipType;
            _Relationship = _Original;
        }

        bool ParentAliasOK()
        {
            const bool isvalidmustalwaysbelower = false;

            // An empty alias passes this check; a non-empty one must satisfy Common.IsValidName.
            if (!string.IsNullOrEmpty(textBoxParentAlias.Text) && !Common.IsValidName(textBoxParentAlias.Text, isvalidmustalwaysbelower))
            {
                InfoBoxWPF.Show(Localizable.Messages.ParentAliasIsInvalid_ParentAliasMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacter.Text);
                return false;
            }

            Relationship.ParentAlias = textBoxParentAlias.Text;
            // The alias must not belong to another relationship in the model; reusing _Original's
            // own alias is allowed.
            if (DataModel.Relationships.Contains(Relationship.ParentAlias))
            {
                if (DataModel.Relationships[Relationship.ParentAlias] != _Original)
                {
                    InfoBoxWPF.Show(Localizable.Messages.AnotherRelationshipBetweenTheseTwoObjectsAlreadyExistsInTheDataModel_ThereforePleaseProvideAUniqueAliasForThisRelationship.Text);
                    return false;
                }
            }

            return true;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label5.Text = Localization.Localizable.Controls.RelationshipFieldEditor_label5_Text;
            label4.Text = Localization.Localizable.Controls.RelationshipFieldEditor_label4_Text;
            label3.Text = Localization.Localizable.Controls.RelationshipFieldEditor_label3_Text;
            label2.Content = Localization.Localizable.Controls.RelationshipFieldEditor_label2_Text;
            labelCardinality.Content = Localization.Localizable.Controls.RelationshipFieldEditor_labelCardinality_Text;
            label1.Content = Localization.Localizable.Controls.RelationshipFieldEditor_label1_Text;
            labelParentAlias.Content = Localization.Localizable.Controls.RelationshipFieldEditor_labelParentAlias_Text;
            // SetLabel replaces this text with the parent and child object names on every
            // RefreshView.
            labelHeader.Content = Localization.Localizable.Controls.RelationshipFieldEditor_labelHeader_Text;
        }
        #endregion
    }
}
