/*
 * Lets the user pick one source record type and one destination record type, plus a database
 * provider when the chosen type needs one. Each side's radio buttons sit in their own group box,
 * so checking one unchecks the rest of that side. Each button's CheckedChanged handler stores its
 * RecordType in a backing field and shows or hides the provider combo boxes. The SourceType and
 * DestinationType setters work the other way round: they store the value, then check the matching
 * button while _ChangeByProgram mutes the handlers. The combo boxes feed SourceProviderType and
 * DestinationProviderType through SelectedIndexChanged, and those setters write the value back
 * into the combos, so one source provider value is shared by the Database Table and SQL Query
 * combos.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    public partial class LayoutTypesPickerControl : BaseUserControl
    {
        /// <summary>
        /// Keys into the shared ImageList built by CreateImageList. SetImages assigns them as
        /// ImageKey, so each key used there must match an entry added in CreateImageList or the
        /// button shows no icon.
        /// </summary>
        private const string DatabaseImage = "DatabaseImage";
        private const string ExcelImage = "ExcelImage";
        private const string CSVImage = "CSVImage";
        private const string FixedImage = "FixedImage";
        private const string SQLImage = "SQLImage";
        private const string XMLImage = "XMLImage";
        private const string DataModelImage = "ModelImage";
        private const string CobolImage = "CobolImage";
        private const string QuickBooksImage = "QuickBooksImage";
        private const string PowerBIImage = "PowerBIImage";

        /// <summary>
        /// Raised while the SourceType or DestinationType setter checks a button. Every
        /// CheckedChanged handler returns at once while this is set. Checking a button from code
        /// therefore does not change the stored type. The setters sync the visibility of the
        /// provider combo boxes themselves.
        /// </summary>
        private bool _ChangeByProgram = false;
        /// <summary>
        /// Provider for the Database Table destination, set from destinationDatabasecomboBox or by
        /// callers. It keeps its last value when another destination type is chosen.
        /// </summary>
        private DataProviderType _DestinationProviderType;

        /// <summary>
        /// Holds the destination type from the last click or from the DestinationType setter. Click
        /// handlers write this field directly, so the button sync in the setter does not run again.
        /// </summary>
        private RecordType _DestinationType;
        /// <summary>
        /// One provider value serves both the Database Table and SQL Query source combo boxes.
        /// </summary>
        private DataProviderType _SourceProviderType;
        /// <summary>
        /// Holds the source type, written directly by the source click handlers for the same reason
        /// as _DestinationType.
        /// </summary>
        private RecordType _SourceType;

        //Constructor
        public LayoutTypesPickerControl()
        {
            // Must run first, because it creates every control used below. It also already
            // subscribes the QuickBooks source, COBOL and QuickBooks destination handlers.
            InitializeComponent();

            // Subscribes only the source buttons the designer does not wire. Adding one of the
            // designer-wired handlers here too would make it run twice per change.
            radioButtonDbTableSource.CheckedChanged += radioButtonDatabaseTableSource_CheckedChanged;
            radioButtonSqlQuerySource.CheckedChanged += radioButtonSqlQuerySource_CheckedChanged;
            radioButtonDelimitedFileSource.CheckedChanged += radioButtonDelimitedFileSource_CheckedChanged;
            radioButtonFixedLengthFileSource.CheckedChanged += radioButtonFixedLengthFile_CheckedChanged;
            radioButtonExcelWorksheetSource.CheckedChanged += radioButtonExcelWorksheetSource_CheckedChanged;
            radioButtonXmlSource.CheckedChanged += radioButtonXmlSource_CheckedChanged;
            radioButtonSQLQueryBuilderSource.CheckedChanged += radioButtonSQLQueryBuilderSource_CheckedChanged;
            radioButtonWebservice.CheckedChanged += radioButtonWebservice_CheckedChanged;


            // Destination subscriptions; the QuickBooks destination handler is wired in
            // InitializeComponent.
            radioButtonDbTableDestination.CheckedChanged += radioButtonDatabaseTableDestination_CheckedChanged;
            radioButtonDelimitedFileDestination.CheckedChanged += radioButtonDelimitedFileDestination_CheckedChanged;
            radioButtonExcelWorksheetDestination.CheckedChanged += radioButtonExcelWorksheetDestination_CheckedChanged;
            radioButtonFixedLengthFileDestination.CheckedChanged +=
                radioButtonFixedLengthFileDestination_CheckedChanged;
            radioButtonXmlDestination.CheckedChanged += radioButtonXmlDestination_CheckedChanged;
            radioButtonDataModelDestination.CheckedChanged += radioButtonDataModelDestination_CheckedChanged;

            // All provider combos start hidden. Only the Database Table and SQL Query source
            // buttons and the Database Table destination button ever show one.
            sqlQueryComboBox.Visible = false;
            sourceDatabasecomboBox.Visible = false;
            destinationDatabasecomboBox.Visible = false;

            // Each combo lists DataProviderType values, narrowed by EnumFilter below to the
            // providers Common reports as supported.
            sqlQueryComboBox.EnumType = typeof(DataProviderType);
            sourceDatabasecomboBox.EnumType = typeof(DataProviderType);
            destinationDatabasecomboBox.EnumType = typeof(DataProviderType);

            // Fetched once and reused for all three combos.
            var supportedProviderTypes = Common.GetFilterForSupportedProviders();
            // EnumFilter holds objects, so ConvertAll boxes each enum value through
            // ConvertDataProviderTypeToObject. It is called once per combo box.
            sqlQueryComboBox.EnumFilter = supportedProviderTypes.ConvertAll(ConvertDataProviderTypeToObject);
            sourceDatabasecomboBox.EnumFilter = supportedProviderTypes.ConvertAll(ConvertDataProviderTypeToObject);
            destinationDatabasecomboBox.EnumFilter = supportedProviderTypes.ConvertAll(ConvertDataProviderTypeToObject);

            // Anything SelectedIndexChanged raises while EnumType and EnumFilter fill the lists
            // above happens before these subscriptions, so it does not reach the provider
            // properties.
            sqlQueryComboBox.SelectedIndexChanged += sqlQueryComboBox_SelectedIndexChanged;
            sourceDatabasecomboBox.SelectedIndexChanged += sourceDatabasecomboBox_SelectedIndexChanged;
            destinationDatabasecomboBox.SelectedIndexChanged += destinationDatabasecomboBox_SelectedIndexChanged;

            // SetImages gives the type buttons their icons; without it they show text only.
            if (!DesignMode)
                SetImages();

            // Hiding this button means a click cannot select RecordType.Webservice.
            // SetSourceLayoutTypeButton has no case for that value either.
            radioButtonWebservice.Visible = false;
        }

        /// <summary>
        /// Converter for the ConvertAll calls above; returns the enum value as a boxed object so it
        /// fits EnumFilter.
        /// </summary>
        private object ConvertDataProviderTypeToObject(DataProviderType dataProviderType)
        {
            return dataProviderType;
        }

        /// <summary>
        /// All buttons share one ImageList, and source and destination buttons of the same type use
        /// the same key.
        /// </summary>
        private void SetImages()
        {
            var images = CreateImageList();

            radioButtonDbTableSource.ImageList = images;
            radioButtonDbTableSource.ImageKey = DatabaseImage;
            radioButtonDbTableDestination.ImageList = images;
            radioButtonDbTableDestination.ImageKey = DatabaseImage;

            radioButtonDelimitedFileDestination.ImageList = images;
            radioButtonDelimitedFileDestination.ImageKey = CSVImage;
            radioButtonDelimitedFileSource.ImageList = images;
            radioButtonDelimitedFileSource.ImageKey = CSVImage;

            radioButtonXmlSource.ImageList = images;
            radioButtonXmlSource.ImageKey = XMLImage;
            radioButtonXmlDestination.ImageList = images;
            radioButtonXmlDestination.ImageKey = XMLImage;

           
            radioButtonCobol.ImageList = images;
            radioButtonCobol.ImageKey = CobolImage;

            radioButtonExcelWorksheetDestination.ImageList = images;
            radioButtonExcelWorksheetDestination.ImageKey = ExcelImage;
            radioButtonExcelWorksheetSource.ImageList = images;
            radioButtonExcelWorksheetSource.ImageKey = ExcelImage;


            radioButtonFixedLengthFileDestination.ImageList = images;
            radioButtonFixedLengthFileDestination.ImageKey = FixedImage;
            radioButtonFixedLengthFileSource.ImageList = images;
            radioButtonFixedLengthFileSource.ImageKey = FixedImage;

            radioButtonSqlQuerySource.ImageList = images;
            radioButtonSqlQuerySource.ImageKey = SQLImage;
            radioButtonSQLQueryBuilderSource.ImageList = images;
            // The Data Model source button uses the same image as the Data Model destination
            // button. The source button sets RecordType.Query, while the
            // destination button sets RecordType.DataModel.
            radioButtonSQLQueryBuilderSource.ImageKey = DataModelImage;
            radioButtonDataModelDestination.ImageList = images;
            radioButtonDataModelDestination.ImageKey = DataModelImage;
            
            radioButtonQuickBooksSource.ImageList = images;
            radioButtonQuickBooksSource.ImageKey = QuickBooksImage;
            radioButtonQuickBooksDestination.ImageList = images;
            radioButtonQuickBooksDestination.ImageKey = QuickBooksImage;
        }

        /// <summary>
        /// Builds a new 16 by 16, 32-bit ImageList on each call. Each constant key maps to an icon
        /// that WinFormsIconManager loads from a Localizable image. SetImages calls this once.
        /// </summary>
        private System.Windows.Forms.ImageList CreateImageList()
        {
            //Depending on the type of source or destination, we'll show the corresponding icon for the file.
            return new System.Windows.Forms.ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = new Size(16, 16),
                Images =
                {
                    { DatabaseImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.Database16) },
                    { ExcelImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.Excel16) },
                    { PowerBIImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.PowerBI16) },
                    { FixedImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.FixedFile16) },
                    { SQLImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.SQL16) },
                    { CSVImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.CSV16_Image) },
                    { XMLImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.XmlFile16) },
                    { CobolImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.Cobol16) },
                    { DataModelImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.DataModel16) },
                    { QuickBooksImage, WinFormsIconManager.GetImage(Selmerel.Localization.Localizable.Images.Quickbooks16) }
                }
            };
        }

        /// <summary>
        /// Setting this checks the matching source button and syncs the source combos. Reading it
        /// returns the last value set here or by a click.
        /// </summary>
        public RecordType SourceType
        {
            get { return _SourceType; }
            set
            {
                _SourceType = value;
                // Runs after the field is written, because SetSourceLayoutTypeButton switches on
                // the property value.
                SetSourceLayoutTypeButton();
            }
        }

        /// <summary>
        /// Setting this checks the matching destination button and syncs
        /// destinationDatabasecomboBox.
        /// </summary>
        public RecordType DestinationType
        {
            get { return _DestinationType; }
            set
            {
                _DestinationType = value;
                SetDestinationLayoutTypeButton();
            }
        }

        /// <summary>
        /// Writing this selects the value in both source combos, since Database Table and SQL Query
        /// share one source provider.
        /// </summary>
        public DataProviderType SourceProviderType
        {
            get { return _SourceProviderType; }
            set
            {
                _SourceProviderType = value;
                sourceDatabasecomboBox.CurrentEnumValue = value;
                sqlQueryComboBox.CurrentEnumValue = value;
            }
        }

        /// <summary>
        /// Also selects the value in destinationDatabasecomboBox. The combo's own handler routes
        /// back through this setter.
        /// </summary>
        public DataProviderType DestinationProviderType
        {
            get { return _DestinationProviderType; }
            set
            {
                _DestinationProviderType = value;
                destinationDatabasecomboBox.CurrentEnumValue = value;
            }
        }

        /// <summary>
        /// Source handler pattern: ignore changes made by the setters, act only when this button
        /// became checked (CheckedChanged also fires on the button losing its check), store the
        /// type in the field, then hide both source provider combos.
        /// </summary>
        private void radioButtonExcelWorksheetSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonExcelWorksheetSource.Checked)
            {
                _SourceType = RecordType.ExcelSheet;
                DisableSourceDatabase();
            }
        }

        /// <summary>
        /// Follows the same pattern for Fixed Length; DisableSourceDatabase hides both combos.
        /// </summary>
        private void radioButtonFixedLengthFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonFixedLengthFileSource.Checked)
            {
                _SourceType = RecordType.FixedLength;
                DisableSourceDatabase();
            }
        }

        private void radioButtonDelimitedFileSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonDelimitedFileSource.Checked)
            {
                _SourceType = RecordType.Delimited;
                DisableSourceDatabase();
            }
        }

        /// <summary>
        /// Hides both source combos inline, with the same effect as DisableSourceDatabase.
        /// </summary>
        private void radioButtonXmlSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonXmlSource.Checked)
            {
                _SourceType = RecordType.Xml;
                sourceDatabasecomboBox.Visible = false;
                sqlQueryComboBox.Visible = false;
            }
        }

        /// <summary>
        /// The constructor hides this button, so a click cannot reach this handler. It records
        /// RecordType.Webservice only when the button is checked while _ChangeByProgram is clear.
        /// </summary>
        private void radioButtonWebservice_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonWebservice.Checked)
            {
                _SourceType = RecordType.Webservice;
                sourceDatabasecomboBox.Visible = false;
                sqlQueryComboBox.Visible = false;
            }
        }

        /// <summary>
        /// This button is labelled Data Model but records Query as the source type.
        /// </summary>
        private void radioButtonSQLQueryBuilderSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonSQLQueryBuilderSource.Checked)
            {
                _SourceType = RecordType.Query;
                sourceDatabasecomboBox.Visible = false;
                sqlQueryComboBox.Visible = false;
            }
        }

        /// <summary>
        /// SQL Query needs a provider, so this shows sqlQueryComboBox and hides the table combo.
        /// Example: choosing Database Table and then SQL Query leaves only sqlQueryComboBox
        /// visible, and SourceProviderType keeps the last combo selection.
        /// </summary>
        private void radioButtonSqlQuerySource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonSqlQuerySource.Checked)
            {
                _SourceType = RecordType.SQLQuery;
                sourceDatabasecomboBox.Visible = false;
                sqlQueryComboBox.Visible = true;
            }
        }

        /// <summary>
        /// Mirror of the SQL Query handler: shows sourceDatabasecomboBox and hides
        /// sqlQueryComboBox.
        /// </summary>
        private void radioButtonDatabaseTableSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonDbTableSource.Checked)
            {
                _SourceType = RecordType.Database;
                sourceDatabasecomboBox.Visible = true;
                sqlQueryComboBox.Visible = false;
            }
        }

        /// <summary>
        /// Wired in InitializeComponent rather than the constructor.
        /// </summary>
        private void radioButtonQuickBooksSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonQuickBooksSource.Checked)
            {
                _SourceType = RecordType.QuickBooks;
                sourceDatabasecomboBox.Visible = false;
                sqlQueryComboBox.Visible = false;
            }
        }

        /// <summary>
        /// Destination handlers follow the source pattern, but this side has only
        /// destinationDatabasecomboBox to hide. This one is wired in InitializeComponent.
        /// </summary>
        private void radioButtonQuickBooksDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonQuickBooksDestination.Checked)
            {
                _DestinationType = RecordType.QuickBooks;
                HideDestinationDatabase();
            }
        }

        private void radioButtonExcelWorksheetDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonExcelWorksheetDestination.Checked)
            {
                _DestinationType = RecordType.ExcelSheet;
                HideDestinationDatabase();
            }
        }

        private void radioButtonDelimitedFileDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonDelimitedFileDestination.Checked)
            {
                _DestinationType = RecordType.Delimited;
                HideDestinationDatabase();
            }
        }

        /// <summary>
        /// Database Table is the only destination that shows the provider combo. No other
        /// destination combo exists, so nothing else needs hiding.
        /// </summary>
        private void radioButtonDatabaseTableDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonDbTableDestination.Checked)
            {
                _DestinationType = RecordType.Database;
                destinationDatabasecomboBox.Visible = true;
            }
        }

        private void radioButtonFixedLengthFileDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonFixedLengthFileDestination.Checked)
            {
                _DestinationType = RecordType.FixedLength;
                HideDestinationDatabase();
            }
        }

        /// <summary>
        /// COBOL is source-only and wired in InitializeComponent; no destination button maps to it.
        /// </summary>
        private void radioButtonCobol_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonCobol.Checked)
            {
                _SourceType = RecordType.Cobol;
                DisableSourceDatabase();
            }
        }

        private void radioButtonXmlDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonXmlDestination.Checked)
            {
                _DestinationType = RecordType.Xml;
                HideDestinationDatabase();
            }
        }

        private void radioButtonDataModelDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
                return;

            if (radioButtonDataModelDestination.Checked)
            {
                _DestinationType = RecordType.DataModel;
                HideDestinationDatabase();
            }
        }

        /// <summary>
        /// Hides both source provider combos. Used by the Excel, Fixed Length, Delimited and COBOL
        /// source handlers.
        /// </summary>
        private void DisableSourceDatabase()
        {
            sqlQueryComboBox.Visible = false;
            sourceDatabasecomboBox.Visible = false;
        }

        /// <summary>
        /// Used by every destination handler except Database Table.
        /// </summary>
        private void HideDestinationDatabase()
        {
            destinationDatabasecomboBox.Visible = false;
        }

        /// <summary>
        /// Copies the combo selection into DestinationProviderType through its setter, which writes
        /// the same value back to the combo.
        /// </summary>
        private void destinationDatabasecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DestinationProviderType = (DataProviderType)destinationDatabasecomboBox.CurrentEnumValue;
        }

        /// <summary>
        /// Either source combo updates the shared SourceProviderType. The setter then copies the
        /// value into the other combo, so switching between Database Table and SQL Query keeps the
        /// same provider selected.
        /// </summary>
        private void sourceDatabasecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceProviderType = (DataProviderType)sourceDatabasecomboBox.CurrentEnumValue;
        }

        /// <summary>
        /// Same path as the table combo; both end in the one SourceProviderType field.
        /// </summary>
        private void sqlQueryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceProviderType = (DataProviderType)sqlQueryComboBox.CurrentEnumValue;
        }

        /// <summary>
        /// Checks the source button for SourceType with the handlers muted, then sets combo
        /// visibility from the checked buttons.
        /// </summary>
        private void SetSourceLayoutTypeButton()
        {
            // Must be set before any Checked assignment. Checking a button raises CheckedChanged
            // on it and on the button it unchecks, and without the flag those handlers would
            // rewrite _SourceType.
            _ChangeByProgram = true;

            // Values with no case here, such as Webservice and DataModel, check no button, so the
            // button checked before stays checked and its combo state is reapplied below.
            switch (SourceType)
            {
                case RecordType.Delimited:
                    radioButtonDelimitedFileSource.Checked = true;
                    break;
                case RecordType.FixedLength:
                    radioButtonFixedLengthFileSource.Checked = true;
                    break;
                case RecordType.ExcelSheet:
                    radioButtonExcelWorksheetSource.Checked = true;
                    break;
                case RecordType.SQLQuery:
                    radioButtonSqlQuerySource.Checked = true;
                    break;
                case RecordType.Query:
                    radioButtonSQLQueryBuilderSource.Checked = true;
                    break;
                case RecordType.Database:
                    radioButtonDbTableSource.Checked = true;
                    break;
                case RecordType.Xml:
                    radioButtonXmlSource.Checked = true;
                    break;
                case RecordType.QuickBooks:
                radioButtonQuickBooksSource.Checked = true;
                break;
                case RecordType.Cobol:
                    radioButtonCobol.Checked = true;
                    break;
            }

            // Visibility comes from the buttons rather than from SourceType, because the handlers
            // that would set it were muted. Example: SourceType = Database checks the table
            // button, so sourceDatabasecomboBox shows and sqlQueryComboBox hides.
            sourceDatabasecomboBox.Visible = radioButtonDbTableSource.Checked;
            sqlQueryComboBox.Visible = radioButtonSqlQuerySource.Checked;
            // Cleared only after all Checked changes, so later user clicks reach the handlers
            // again.
            _ChangeByProgram = false;
        }

        /// <summary>
        /// Checks the destination button that matches DestinationType, with the handlers muted.
        /// SQLQuery, Query, Cobol and Webservice have no destination button. For those,
        /// the current check stays.
        /// </summary>
        private void SetDestinationLayoutTypeButton()
        {
            _ChangeByProgram = true;

            switch (DestinationType)
            {
                case RecordType.Delimited:
                    radioButtonDelimitedFileDestination.Checked = true;
                    break;
                case RecordType.ExcelSheet:
                    radioButtonExcelWorksheetDestination.Checked = true;
                    break;
                case RecordType.FixedLength:
                    radioButtonFixedLengthFileDestination.Checked = true;
                    break;
                case RecordType.Database:
                    radioButtonDbTableDestination.Checked = true;
                    break;
                case RecordType.Xml:
                    radioButtonXmlDestination.Checked = true;
                    break;
                case RecordType.DataModel:
                    radioButtonDataModelDestination.Checked = true;
                    break;
                case RecordType.QuickBooks:
                    radioButtonQuickBooksDestination.Checked = true;
                    break;
            }

            // Same rule as the source side: the combo is visible exactly when the Database Table
            // destination button is checked.
            destinationDatabasecomboBox.Visible = radioButtonDbTableDestination.Checked;
            _ChangeByProgram = false;
        }

        /// <summary>
        /// Replaces the fixed English texts from InitializeComponent with localized strings, after
        /// the base implementation runs.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox1.Text = Localizable.Controls.LayoutTypesPickerControl_groupBox1_Text;
            radioButtonQuickBooksSource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonQuickBooksSource_Text;
            // The hidden Webservice button still gets its localized text.
            radioButtonWebservice.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonWebservice_Text;
            radioButtonCobol.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonCobol_Text;
            radioButtonSQLQueryBuilderSource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonSQLQueryBuilderSource_Text;
            radioButtonXmlSource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonXmlSource_Text;
            radioButtonSqlQuerySource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonSqlQuerySource_Text;
            radioButtonDbTableSource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonDbTableSource_Text;
            radioButtonFixedLengthFileSource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonFixedLengthFileSource_Text;
            radioButtonExcelWorksheetSource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonExcelWorksheetSource_Text;
            radioButtonDelimitedFileSource.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonDelimitedFileSource_Text;
            groupBox2.Text = Localizable.Controls.LayoutTypesPickerControl_groupBox2_Text;
            radioButtonQuickBooksDestination.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonQuickBooksDestination_Text;
            radioButtonDataModelDestination.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonDataModelDestination_Text;
            radioButtonXmlDestination.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonXmlDestination_Text;
            radioButtonFixedLengthFileDestination.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonFixedLengthFileDestination_Text;
            radioButtonDbTableDestination.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonDbTableDestination_Text;
            radioButtonExcelWorksheetDestination.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonExcelWorksheetDestination_Text;
            radioButtonDelimitedFileDestination.Text = Localizable.Controls.LayoutTypesPickerControl_radioButtonDelimitedFileDestination_Text;

        }
    }
}
