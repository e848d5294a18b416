/*
 * A WPF control that edits one relationship between a parent action and a child action of a data
 * model document. Setting Relationship keeps the given object and makes an XML-serialization
 * clone, which receives every edit. RefreshView then loads the clone's values into the text boxes,
 * the relationship-type combo, the mandatory check box and a grid of parent/child field pairs.
 * Handlers attached on Loaded and removed on Unloaded write each user edit back to the clone and
 * raise PropertyChanged, while the _refreshing flag stops them from doing so during RefreshView.
 * FlowDocument must be set before Relationship, because filling the grid reads action metadata
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using static System.ComponentModel.DesignerSerializationVisibility;
using System.Windows.Documents;
using Selmerel.TransferControls;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Xml.Linq;
using System.Windows.Data;
using Grid = System.Windows.Controls.Grid;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.Collections;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Row model pairing a field name and a primary-key flag with its total, distinct and null
    /// counts (held as text) and its profile attributes.
    /// </summary>
    internal class PrimaryKeySelection
    {
        public bool IsPrimaryKey { get; set; }
        public string FieldName { get; set; }
        public string TotalCount { get; set; }
        public string DistinctCount { get; set; }
        public string NullCount { get; set; }
        public ProfileAttributeList ProfileAttributes { get; set; }
    }

    public partial class RelationshipFieldEditorControlWPF : BaseUserControlWPF, INotifyPropertyChanged
    {
        private const string StrRegex = @"[a-zA-Z_\.]+([0-9])*";
        private readonly Regex _aliasExpression = new Regex(StrRegex);
        /// <summary>
        /// Child field names offered in the child column's combo boxes; FillChildObjectComboBox
        /// refills it and UpdateComboSource appends names the user types.
        /// </summary>
        readonly ObservableCollection<string> _childFields = new ObservableCollection<string>();
        /// <summary>
        /// Layout fields of the parent action, refilled by FillParentObjectComboBox.
        /// </summary>
        private readonly ObservableCollection<DbLayoutField> _ParentFields = new ObservableCollection<DbLayoutField>();
        private const string ParentField = "Parent Field";
        private const string ChildField = "Child Field";
        private const string NAME = "Name";

        /// <summary>
        /// In design mode only the XAML is initialised: there is no enum setup and no event wiring.
        /// Otherwise the type combo offers just OneToMany and OneToOne.
        /// </summary>
        public RelationshipFieldEditorControlWPF()
        {
            InitializeComponent();

            if (DesignMode)
            {
                return;
            }
            comboBoxRelationshipType.EnumType = typeof(RelationshipType);
            comboBoxRelationshipType.EnumFilter = new List<object>() { RelationshipType.OneToMany, RelationshipType.OneToOne };
            // Edit handlers are attached only while the control is loaded; each Loaded
            // subscription is matched by a removal in Unloaded.
            Loaded += RelationshipFieldEditorControlWPF_Loaded;
            Unloaded += RelationshipFieldEditorControlWPF_Unloaded;
        }

        private void RelationshipFieldEditorControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            comboBoxRelationshipType.SelectionChanged += comboBoxRelationshipType_SelectedIndexChanged;
            textBoxAlias.TextChanged += TextBoxParentAlias_TextChanged;
            textBoxChildAlias.TextChanged += textBoxChildAlias_TextChanged;
            txtConstraints.TextChanged += TxtConstraints_TextChanged;
            textBoxVerb.TextChanged += TextBoxVerb_TextChanged;
            textBoxChildVerb.TextChanged += TextBoxChildVerb_TextChanged;
            // Click is used because ToggleButton raises it for user clicks but not when
            // RefreshView sets IsChecked in code.
            checkBoxMandatory.Click += checkBoxMandatory_CheckedChanged;
        }

        private void RelationshipFieldEditorControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            comboBoxRelationshipType.SelectionChanged -= comboBoxRelationshipType_SelectedIndexChanged;
            textBoxAlias.TextChanged -= TextBoxParentAlias_TextChanged;
            textBoxChildAlias.TextChanged -= textBoxChildAlias_TextChanged;
            txtConstraints.TextChanged -= TxtConstraints_TextChanged;
            textBoxVerb.TextChanged -= TextBoxVerb_TextChanged;
            textBoxChildVerb.TextChanged -= TextBoxChildVerb_TextChanged;
            checkBoxMandatory.Click -= checkBoxMandatory_CheckedChanged;
        }

        /// <summary>
        /// Supplies action metadata for the grid columns and the existing relationships used by the
        /// validation helpers.
        /// </summary>
        [DesignerSerializationVisibility(Hidden)]
        [System.ComponentModel.Browsable(false)]
        public DataModelDocument FlowDocument { get; set; }
        /// <summary>
        /// Grid-bound copy of the relationship's elements, replaced by a new collection on every
        /// FillGrid.
        /// </summary>
        ObservableCollection<FlowDocumentRelationshipElement> DataGridSource { get; set; }

        /// <summary>
        /// The object passed to the setter, kept only so ConstraintNameOK can tell the relationship
        /// under edit apart from the others.
        /// </summary>
        FlowDocumentItemRelationship _original;
        /// <summary>
        /// The clone that receives all edits; the getter returns it, and the control never writes
        /// to _original.
        /// </summary>
        FlowDocumentItemRelationship _relationship;
        [DesignerSerializationVisibility(Hidden)]
        [System.ComponentModel.Browsable(false)]
        public FlowDocumentItemRelationship Relationship
        {
            get { return _relationship; }
            set
            {
                _original = value;
                // Because this is a serialization clone, edits made here do not reach the caller's
                // object until the caller takes Relationship back.
                _relationship = value.CloneWithXmlSerialization<FlowDocumentItemRelationship>();
                RefreshView();
            }
        }

        /// <summary>
        /// True only inside RefreshView, so that TextChanged, SelectionChanged and
        /// CollectionChanged events raised by programmatic updates return early instead of writing
        /// back to _relationship.
        /// </summary>
        bool _refreshing;
        /// <summary>
        /// The text handlers share one pattern: copy the box text into the matching clone property,
        /// then raise PropertyChanged named after the handler.
        /// </summary>
        private void TextBoxVerb_TextChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }
            _relationship.VerbName = textBoxVerb.Text;
            OnPropertyChanged();
        }

        private void TextBoxChildVerb_TextChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }
            _relationship.ChildVerbName = textBoxChildVerb.Text;
            OnPropertyChanged();
        }

        private void TxtConstraints_TextChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }
            _relationship.ConstraintName = txtConstraints.Text;
            OnPropertyChanged();
        }

        [DesignerSerializationVisibility(Hidden)]
        [System.ComponentModel.Browsable(false)]
        private void textBoxChildAlias_TextChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }
            _relationship.ChildAlias = textBoxChildAlias.Text;

            OnPropertyChanged();
        }

        /// <summary>
        /// Besides storing the type, this enables Mandatory only for OneToMany; switching to
        /// OneToOne disables the box but keeps IsMandatory unchanged.
        /// </summary>
        private void comboBoxRelationshipType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }

            Relationship.RelationshipType = (RelationshipType)comboBoxRelationshipType.CurrentEnumValue;

            checkBoxMandatory.IsEnabled = (RelationshipType)comboBoxRelationshipType.CurrentEnumValue == RelationshipType.OneToMany;

            OnPropertyChanged();
        }

        /// <summary>
        /// Raises PropertyChanged named "UpdateElements" for grid edits, unless a refresh is
        /// running.
        /// </summary>
        private void UpdateElements()
        {
            if (_refreshing)
            {
                return;
            }

            OnPropertyChanged();
        }

        private void TextBoxParentAlias_TextChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }
            _relationship.ParentAlias = textBoxAlias.Text;

            OnPropertyChanged();
        }

        private void checkBoxMandatory_CheckedChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }
            // Reading Value assumes a two-state check box, since IsChecked is null only in
            // three-state mode.
            _relationship.IsMandatory = checkBoxMandatory.IsChecked.Value;
            OnPropertyChanged();
        }

        /// <summary>
        /// Fields are set in order with _refreshing held true, so no handler can overwrite the
        /// clone with half-loaded control values.
        /// </summary>
        private void RefreshView()
        {
            _refreshing = true;
            SetLabel();
            SetAlias();
            FillGrid();
            comboBoxRelationshipType.CurrentEnumValue = _relationship.RelationshipType;
            checkBoxMandatory.IsEnabled = _relationship.RelationshipType == RelationshipType.OneToMany;

            // A self relationship locks both controls. For example, a self relationship of type
            // OneToMany first gets Mandatory enabled by the line above, then disabled here.
            if (_relationship.IsSelfRelationship)
            {
                checkBoxMandatory.IsEnabled = comboBoxRelationshipType.IsEnabled = false;
            }
            else
            {
                comboBoxRelationshipType.IsEnabled = true;
            }

            // The stored flag is shown even when the box is disabled.
            checkBoxMandatory.IsChecked = _relationship.IsMandatory;
            _refreshing = false;
        }

        void SetLabel()
        {
            // For parent action "Order" and child "OrderLine", the header reads "Order to
            // OrderLine".
            labelHeader.Content = _relationship.ParentActionName + " to " + Relationship.ChildActionName;
        }

        void SetAlias()
        {
            textBoxAlias.Text = _relationship.ParentAlias;
            textBoxChildAlias.Text = _relationship.ChildAlias;
            txtConstraints.Text = _relationship.ConstraintName;
            textBoxVerb.Text = _relationship.VerbName;
            textBoxChildVerb.Text = _relationship.ChildVerbName;
        }

        Style _comboBoxStyle;
        /// <summary>
        /// Rebuilds the columns from scratch on each refresh: a parent text column bound to
        /// ParentElement (updated per keystroke), then the child combo column with every child
        /// field, because DataType.Unknown applies no filter.
        /// </summary>
        void FillGrid()
        {
            dataGridViewRelationshipFields.Columns.Clear();
            dataGridViewRelationshipFields.ItemsSource = null;
      
            dataGridViewRelationshipFields.AddTextColumn(ParentField, "ParentElement",
                    true, trigger: UpdateSourceTrigger.PropertyChanged);

            FillParentObjectComboBox();
            FillChildObjectComboBox(DataType.Unknown);

            // The grid edits a copy of the Elements list; rows added or removed in the grid are
            // copied back to _relationship.Elements by DataGridSource_CollectionChanged.
            DataGridSource =
                    new ObservableCollection<FlowDocumentRelationshipElement>(_relationship.Elements);
            dataGridViewRelationshipFields.ItemsSource = DataGridSource;
            // Only the new collection is tracked here; events from an earlier collection are
            // ignored through the sender check in the handler.
            DataGridSource.CollectionChanged += DataGridSource_CollectionChanged;
        }

        /// <summary>
        /// Any grid row add or remove replaces the clone's Elements with the grid's full list.
        /// During a refresh nothing is copied, and UpdateElements also returns early.
        /// </summary>
        private void DataGridSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!_refreshing && sender == DataGridSource)
            {
                _relationship.Elements.Clear();
                _relationship.Elements.AddRange(DataGridSource);
            }
            UpdateElements();
        }


        /// <summary>
        /// Leaves _ParentFields empty when the parent action name is empty or its metadata elements
        /// are not a LayoutFieldList.
        /// </summary>
        void FillParentObjectComboBox()
        {
            _ParentFields.Clear();
            var c = FlowDocument;

            if (!string.IsNullOrEmpty(Relationship.ParentActionName))
            {
                var layout = c.GetMeta(Relationship.ParentActionName).Elements as LayoutFieldList;

                if (layout != null)
                {
                    foreach (DbLayoutField field in layout)
                    {
                        _ParentFields.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the DataType of the element named parentField in the child action's metadata, then
        /// refills the child list filtered to that type.
        /// </summary>
        void FillChildObjectComboBox(string parentField)
        {
            var dataType = FlowDocument.GetMeta(Relationship.ChildActionName).Elements[parentField].DataType;
            FillChildObjectComboBox(dataType);
        }


        /// <summary>
        /// DataType.Unknown means no filter: every child field is offered. Any other type keeps
        /// only child fields whose DataType matches exactly.
        /// </summary>
        ObservableCollection<string> FillChildObjectComboBox(DataType parentFieldDatatype = DataType.Unknown)
        {
            _comboBoxStyle = new Style(typeof(ComboBox));

            _childFields.Clear();
            var SourceDocument = FlowDocument;

            // With no child action the method returns before adding any column, so the grid shows
            // only the parent column.
            if (string.IsNullOrEmpty(Relationship.ChildActionName)) { return _childFields; }
            var layout = SourceDocument.GetMeta(Relationship.ChildActionName).Elements as LayoutFieldList;

            if (layout != null)
            {
                foreach (DbLayoutField field in layout)
                {
                    // For example, a child layout of three fields where two match the requested
                    // type yields those two names; Unknown yields all three.
                    if (parentFieldDatatype == DataType.Unknown || field.DataType == parentFieldDatatype)
                        _childFields.Add(field.Name);
                }

                AddEditableComboBoxColumn(_childFields);
            }
            else
            {
                // Metadata that is not a LayoutFieldList still gets the editable column, but
                // without predefined items.
                AddEditableComboBoxColumn(null);
            }
            return _childFields;
        }

        /// <summary>
        /// Adds the editable combo column headed by the localized foreign-key caption and bound to
        /// ChildElement, then subscribes to the grid's combo selection event.
        /// </summary>
        void AddEditableComboBoxColumn(IEnumerable<string> _fields)
        {
            dataGridViewRelationshipFields.AddComboBoxColumnWithStaticTemplate(new ColumnHeaderWithTag(Strings.ForeignKeyOrKeys, null), _fields,
                    "ChildElement", true, DataGridComboBox_LostFocus);

            dataGridViewRelationshipFields.ComboBoxSelectionChanged += DataGridViewRelationshipFields_ComboBoxSelectionChanged;
        }


        private void DataGridViewRelationshipFields_ComboBoxSelectionChanged(object sender, ComboSelectionEventArgs e)
        {
            UpdateElements();
        }

        /// <summary>
        /// LostFocus also fires while focus moves inside the combo, for example into its edit box
        /// or drop-down. The IsKeyboardFocusWithin test acts only once focus has left the combo
        /// entirely.
        /// </summary>
        private void DataGridComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox comboBox) || comboBox.IsKeyboardFocusWithin) return;
            UpdateComboSource(sender);
            UpdateElements();
        }

        /// <summary>
        /// Typed text that is not blank and not already listed is appended to _childFields, the
        /// list handed to the column, and then selected. Contains is case-sensitive, so "Id" and
        /// "ID" are kept as two entries.
        /// </summary>
        void UpdateComboSource(object sender)
        {
            if (!(sender is ComboBox comboBox)) { return; }

            if (!string.IsNullOrWhiteSpace(comboBox.Text) && !_childFields.Contains(comboBox.Text))
            {
                _childFields.Add(comboBox.Text);
                comboBox.SelectedItem = comboBox.Text;
            }
        }

        /// <summary>
        /// Copies all five text boxes into the clone once more, so the clone matches them even for
        /// text entered while handlers were detached or suppressed. It always returns true.
        /// </summary>
        public bool OkToProceed()
        {
            _relationship.ParentAlias = textBoxAlias.Text;
            _relationship.ChildAlias = textBoxChildAlias.Text;
            _relationship.VerbName = textBoxVerb.Text;
            _relationship.ChildVerbName = textBoxChildVerb.Text;
            _relationship.ConstraintName = txtConstraints.Text;
            return true;
        }

        /// <summary>
        /// Shows a message and returns false when the parent alias box is empty or fails
        /// IsValidName; otherwise returns true.
        /// </summary>
        private bool AliasOK()
        {
            if (string.IsNullOrEmpty(textBoxAlias.Text) || !textBoxAlias.Text.IsValidName())
            {
                InfoBoxWPF.Show(Messages.AliasIsInvalid_ParentAliasMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacter.Text);
                return false;
            }

            if (FlowDocument.Relationships.Any(o => o.ParentAlias == Relationship.ParentAlias && o.ParentActionName == Relationship.ParentActionName
                        && o.ChildActionName == Relationship.ChildActionName))
            {
                var existing = ((List<FlowDocumentItemRelationship>)FlowDocument.Relationships)[FlowDocument.Relationships.IndexByParentAlias(Relationship)];
            }
            return true;
        }

        /// <summary>
        /// Fails only when another relationship already uses the clone's constraint name. The match
        /// found by IndexByAlias is compared with _original, so keeping the edited relationship's
        /// own name passes, while taking another relationship's name shows a message and returns
        /// false.
        /// </summary>
        private bool ConstraintNameOK()
        {
            if (FlowDocument.Relationships.Any(o => o.ConstraintName == Relationship.ConstraintName))
            {
                var existing =
                    ((List<FlowDocumentItemRelationship>)FlowDocument.Relationships)[
                        FlowDocument.Relationships
                                    .IndexByAlias(Relationship.ConstraintName, true)];

                if (!(existing.Equals(_original)))
                {
                    InfoBoxWPF.Show(Messages.SameConstraintNameIssue.Text);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rejects an empty or invalid child alias and one equal to the parent alias after
        /// trimming, so "Order " against "Order" fails. A passing alias is written to the clone.
        /// </summary>
        private bool ChildAliasOK()
        {
            if (string.IsNullOrEmpty(textBoxChildAlias.Text) || !textBoxChildAlias.Text.IsValidName())
            {
                InfoBoxWPF.Show(Messages.AliasIsInvalid_ChildAliasMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacter.Text);
                return false;
            }

            if (textBoxChildAlias.Text.Trim() == textBoxAlias.Text.Trim())
            {
                InfoBoxWPF.Show(Messages.ParentAndChildAliasCannotBeSamePrompt.Text);
                return false;
            }
            Relationship.ChildAlias = textBoxChildAlias.Text;

            FlowDocument.Relationships.Any(o => o.ChildAlias == Relationship.ChildAlias && o.ParentActionName == Relationship.ParentActionName);
            return true;
        }

        /// <summary>
        /// Sets the label captions from localized resources after the base class has localized its
        /// own strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelCardinality.Content = Localization.Localizable.Controls.labelRelationshipType;
            labelRelationship.Content = Localization.Localizable.Controls.labelRelationship;
            labelAlias.Content = Localization.Localizable.Controls.labelParentAlias;
            labelChildAlias.Content = Localization.Localizable.Controls.labelChildAlias;
            labelConstraints.Content = Localization.Localizable.Controls.labelConstraintName;
            labelVerb.Content = Localization.Localizable.Controls.labelRelationshipVerb;
            labelChildVerb.Content = Localization.Localizable.Controls.labelRelationshipChildVerb;
        }
        /// <summary>
        /// Raised for every user edit. The property name is the calling method's name, such as
        /// "TxtConstraints_TextChanged", so listeners should treat it as a general change signal.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName]string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
