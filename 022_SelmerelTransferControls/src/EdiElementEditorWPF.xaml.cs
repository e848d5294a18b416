/*
 * Edits one EDI element's metadata. RefreshView copies the element's name, lengths, value bounds,
 * description, pattern, data type and code list into the controls, and the change handlers write
 * each user edit straight back onto the element. The shared _ModifiedByRefresh flag stays raised
 * for the whole refresh, so the handlers ignore the change events that the refresh itself fires.
 * Codes are edited in a grid bound to a separate collection of EdiCode copies. After each
 * committed cell edit or collection change, the element's code list is rebuilt from those copies.
 * EdiPersister must be set before a refresh, because the data-type list comes from its dialect
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;
using DataType = Selmerel.Core.DataType;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for EdiElementEditorWPF.xaml
    /// </summary>
    public partial class EdiElementEditorWPF : BaseControl_WPF, IControlHasEdiPersister
    {
        /// <summary>
        /// The element being edited is the base control's CurrentInstance cast to an EDI element;
        /// the cast throws if CurrentInstance holds a different kind of object.
        /// </summary>
        private Selmerel.Edi.EdiElement EdiElementMeta => (Selmerel.Edi.EdiElement)CurrentInstance;
        /// <summary>
        /// Starts true, so every handler ignores events until the first RefreshView has finished
        /// and cleared it.
        /// </summary>
        private bool _ModifiedByRefresh = true;

        /// <summary>
        /// Holds the grid-side copies of the element's codes. FillEdiCodes replaces this collection
        /// on each refresh, and edits reach the element only through GetEdiCodes.
        /// </summary>
        private ObservableCollection<EdiCode> ediCodeCollection = new ObservableCollection<EdiCode>();

        /// <summary>
        /// FillEdiCodes passes these names to the grid when it rebuilds the columns.
        /// LocalizeStrings overwrites them, so new names show only after the next refresh.
        /// </summary>
        private string _idColumnName = "ID";
        private string _definitionColumnName = "Definition";
        private string _commentsColumnName = "Comments";
        private string _notUsedColumnName = "NotUsed";

        public EdiElementEditorWPF()
        {
            InitializeComponent();


            // This handler is attached once, here, and stays attached across unload and reload,
            // unlike the handlers managed in OnLoaded and OnUnloaded.
            comboBoxEdiDataType.SelectionChanged += comboBoxEdiDataType_SelectionChanged;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each subscription here has a matching removal in OnUnloaded, so a load/unload cycle
            // never leaves a handler attached twice.
            textBoxName.TextChanged += textBoxName_TextChanged;
            numericUpDownMinLength.ValueChanged += numericUpDownMinLength_ValueChanged;
            numericUpDownMaxLength.ValueChanged += numericUpDownMaxLength_ValueChanged;
            textBoxMinValue.TextChanged += textBoxMinValue_TextChanged;
            textBoxMaxValue.TextChanged += textBoxMaxValue_TextChanged;
            textBoxPurpose.TextChanged += textBoxPurpose_TextChanged;
            textBoxPattern.TextChanged += textBoxPattern_TextChanged;
            dataGridEdiCodes.CellEditEnding += DataGridEdiCodesOnCellEditEnding;

        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            textBoxName.TextChanged -= textBoxName_TextChanged;
            numericUpDownMinLength.ValueChanged -= numericUpDownMinLength_ValueChanged;
            numericUpDownMaxLength.ValueChanged -= numericUpDownMaxLength_ValueChanged;
            textBoxMinValue.TextChanged -= textBoxMinValue_TextChanged;
            textBoxMaxValue.TextChanged -= textBoxMaxValue_TextChanged;
            textBoxPurpose.TextChanged -= textBoxPurpose_TextChanged;
            textBoxPattern.TextChanged -= textBoxPattern_TextChanged;
            dataGridEdiCodes.CellEditEnding -= DataGridEdiCodesOnCellEditEnding;
        }

        /// <summary>
        /// Its dialect provider's DataTypes fill the combo box and are used to find the element's
        /// stored type name during RefreshView.
        /// </summary>
        public EdiPersister EdiPersister { get; set; }

        void comboBoxEdiDataType_SelectionChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || EdiElementMeta == null)
            {
                return;
            }

            // Only the type's name is stored on the element; RefreshView later uses that name as
            // the key into DataTypes.
            var type = (Selmerel.Edi.EdiType)comboBoxEdiDataType.SelectedItem;

            EdiElementMeta.EdiDataType = type.Name;
            labelEdiDataType1.Content = $"({type.DataType})";

            // The code grid is offered only when the element's resulting DataType is String. For
            // any other type the group box collapses, but this handler leaves the stored codes in
            // place.
            ediCodesGroupBox.Visibility = EdiElementMeta.DataType == DataType.String ? Visibility.Visible : Visibility.Collapsed;
        }

        void textBoxName_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || EdiElementMeta == null)
            {
                return;
            }

            EdiElementMeta.Name = textBoxName.Text;
        }

        void numericUpDownMinLength_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || EdiElementMeta == null)
            {
                return;
            }

            // Assumes the control holds a value, because reading Value on an empty nullable
            // throws.
            EdiElementMeta.MinLength = (int)numericUpDownMinLength.Value.Value;
          
        }

        void numericUpDownMaxLength_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || EdiElementMeta == null)
            {
                return;
            }

            EdiElementMeta.MaxLength = (int)numericUpDownMaxLength.Value.Value;
        }

        void textBoxMinValue_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            EdiElementMeta.MinValue = textBoxMinValue.Text;
        }

        void textBoxMaxValue_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            EdiElementMeta.MaxValue = textBoxMaxValue.Text;
        }

        void textBoxPurpose_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            EdiElementMeta.Description = textBoxPurpose.Text;
        }

        void textBoxPattern_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            EdiElementMeta.Pattern = textBoxPattern.Text;
        }

        /// <summary>
        /// Committed edits in the code grid resynchronize the element's code list. Cancelled edits
        /// return early without touching the element.
        /// </summary>
        private void DataGridEdiCodesOnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (e.EditAction != DataGridEditAction.Commit)
            {
                return;
            }

            // A checkbox edit copies IsChecked into the row's copy before the rebuild, so the new
            // NotUsed value is included. An indeterminate (null) state counts as false.
            if (e.EditingElement is CheckBox checkBox)
            {
                // The row index is used as a position in ediCodeCollection, which is the grid's
                // ItemsSource.
                var rowIndex = e.Row.GetIndex();

                if (ediCodeCollection[rowIndex] == null)
                {
                    return;
                }

                ediCodeCollection[rowIndex].NotUsed = checkBox.IsChecked.GetValueOrDefault(false);
            }

            // Rebuilds the whole code list instead of patching only the edited entry.
            GetEdiCodes();
        }

        /// <summary>
        /// Runs when the collection's membership changes, for example when a row is added or
        /// removed through the grid, and rebuilds the element's codes to match.
        /// </summary>
        private void EdiCodeCollectionOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

          
            GetEdiCodes();
        }

        private void FillEdiDataType()
        {
            comboBoxEdiDataType.ItemsSource = new ObservableCollection<Selmerel.Edi.EdiType>(EdiPersister.DialectProvider.DataTypes);
            comboBoxEdiDataType.DisplayMemberPath = nameof(Selmerel.Edi.EdiType.Name);
        }

        /// <summary>
        /// Clears the element's codes, then re-adds one converted entry per non-null row in grid
        /// order. For example, rows A, null, B leave the element with A, then B.
        /// </summary>
        private void GetEdiCodes()
        {
            EdiElementMeta.Codes.Clear();

            foreach (var item in ediCodeCollection)
            {
                if (item != null)
                {
                    AddItemToEdiElementMeta(item);
                }
            }
        }

        private void FillEdiCodes()
        {
            // Columns are cleared first so that repeated refreshes don't stack duplicate columns.
            dataGridEdiCodes.Columns.Clear();
            dataGridEdiCodes.AddTextColumn(_idColumnName, "ID", false, DataType.String, UpdateSourceTrigger.PropertyChanged).Width = new DataGridLength(80);
            dataGridEdiCodes.AddTextColumn(_definitionColumnName, "Definition", false, DataType.String, UpdateSourceTrigger.PropertyChanged).Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGridEdiCodes.AddTextColumn(_commentsColumnName, "Comments", false, DataType.String, UpdateSourceTrigger.PropertyChanged).Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGridEdiCodes.AddCheckBoxColumn(_notUsedColumnName, "NotUsed").Width = new DataGridLength(1, DataGridLengthUnitType.Auto);

            // Each code is copied into a new EdiCode, so grid edits change only these copies until
            // GetEdiCodes writes them back.
            ediCodeCollection =
                new ObservableCollection<EdiCode>(EdiElementMeta.Codes.Select(x => new EdiCode()
                {
                    ID = x.ID,
                    Definition = x.Definition,
                    Comments = x.Comments,
                    NotUsed = x.NotUsed
                }));

            // The handler is attached before the collection becomes the ItemsSource.
            // _ModifiedByRefresh is still true at this point, so no rebuild happens during the
            // refresh.
            ediCodeCollection.CollectionChanged += EdiCodeCollectionOnCollectionChanged;

            dataGridEdiCodes.ItemsSource = ediCodeCollection;
        }

        /// <summary>
        /// Null strings from blank cells become empty strings on the stored code. A row with ID "A"
        /// and no definition stores Definition as an empty string.
        /// </summary>
        private void AddItemToEdiElementMeta(EdiCode item)
        {
            EdiElementMeta.Codes.Add(new Selmerel.Edi.EdiCode()
            {
                ID = item.ID ?? string.Empty,
                Definition = item.Definition ?? string.Empty,
                Comments = item.Comments ?? string.Empty,
                NotUsed = item.NotUsed
            });
        }

        protected override void RefreshView()
        {
            // Setting the controls below raises their change events; this flag makes those
            // handlers return without writing anything back.
            _ModifiedByRefresh = true;

            textBoxName.Text = EdiElementMeta.Name;
            numericUpDownMinLength.Value = EdiElementMeta.MinLength;
            numericUpDownMaxLength.Value = EdiElementMeta.MaxLength;
            textBoxMinValue.Text = EdiElementMeta.MinValue;
            textBoxMaxValue.Text = EdiElementMeta.MaxValue;
            textBoxPurpose.Text = EdiElementMeta.Description;
            textBoxPattern.Text = EdiElementMeta.Pattern;
            labelEdiDataType1.Content = $"({EdiElementMeta.DataType})";

            // Must run before the selection below, so the combo box already holds the dialect's
            // list.
            FillEdiDataType();
            // Selects the dialect's data type whose key is the type name stored on the element.
            comboBoxEdiDataType.SelectedItem = EdiPersister.DialectProvider.DataTypes[EdiElementMeta.EdiDataType];

            ediCodesGroupBox.Visibility = EdiElementMeta.DataType == DataType.String ? Visibility.Visible : Visibility.Collapsed;
            // The code grid is rebuilt even when collapsed, so it is ready if the data type later
            // changes to String.
            FillEdiCodes();

            // Cleared last, after every control and the grid hold the element's values, so user
            // edits write back from here on.
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Sets label and group captions and the grid column names from localized resources, after
        /// the base class's own localization.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelName.Content = Localizable.Controls.EdiElementEditor_labelName_Text;
            labelMinLength.Content = Localizable.Controls.EdiElementEditor_label1_Text;
            labelMaxLength.Content = Localizable.Controls.EdiElementEditor_label2_Text;
            labelMinValue.Content = Localizable.Controls.EdiElementEditor_label3_Text;
            labeMaxValue.Content = Localizable.Controls.EdiElementEditor_label4_Text;
            labelPurpose.Content = Localizable.Controls.EdiElementEditor_label5_Text;
            labelEdiDataType.Content = Localizable.Controls.EdiElementEditor_labelEdiDataType_Text;
            ediCodesGroupBox.Header = Localizable.Controls.EdiElementEditor_groupBox1_Text;
            labelPattern.Content = Localizable.Controls.EdiElementEditor_label6_Text;

            _idColumnName = Localizable.Controls.EdiElementEditor_ColumnId_HeaderText;
            _definitionColumnName = Localizable.Controls.EdiElementEditor_ColumnDescription_HeaderText;
            _commentsColumnName = Localizable.Controls.EdiElementEditor_ColumnComments_HeaderText;
            _notUsedColumnName = Localizable.Controls.EdiElementEditor_ColumnNotUsed_HeaderText;
        }
    }

    /// <summary>
    /// Grid row model for one code. ID, Definition and Comments raise PropertyChanged only when
    /// their value actually changes, which lets bound cells refresh.
    /// </summary>
    public class EdiCode: System.ComponentModel.INotifyPropertyChanged
    {
        private string _id;

        public string ID
        {
            get => _id;
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged();
            }
        }

        private string _definition;

        public string Definition
        {
            get => _definition;
            set
            {
                if (_definition == value)
                {
                    return;
                }
                _definition = value;
                OnPropertyChanged();
            }
        }

        private string _comments;

        public string Comments
        {
            get => _comments;
            set
            {
                if (_comments == value)
                {
                    return;
                }
                _comments = value;
                OnPropertyChanged();
            }
        }

        private bool _notUsed;

        /// <summary>
        /// Unlike the string properties, this setter raises no PropertyChanged; CellEditEnding
        /// copies the checkbox state into it directly.
        /// </summary>
        public bool NotUsed
        {
            get => _notUsed;
            set
            {
                if (_notUsed == value)
                {
                    return;
                }
                _notUsed = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so each setter can
        /// call this without arguments.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
