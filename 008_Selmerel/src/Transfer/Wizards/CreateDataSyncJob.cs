/*
 * A dialog lets the user pick a source provider and a destination for a data synchronization
 * batch, and remembers those picks between uses. The destination can be a database provider, an
 * Excel worksheet or a delimited file. The choices live in two radio-button group boxes, and the
 * CheckedChanged handlers pass control to two methods. Each of those reads its whole group, sets
 * the public properties and saves the choice to DefaultManager as enum names. On Load the saved
 * names are parsed back and the matching buttons are checked, which raises the same handlers
 * again.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

public class CreateDataSyncJob : OKCancelDialogForm
{
    /// <summary>
    /// Keys into the one ImageList built by CreateImageList. SetImages assigns these same keys to
    /// the buttons, so a key must appear in both places or the button shows no icon.
    /// </summary>
    private const string MSSqlServerImage = "MSSqlServerImage";
    private const string OracleImage = "OracleImage";
    private const string SybaseImage = "SybaseImage";
    private const string DB2Image = "DB2Image";
    private const string MySqlImage = "MySqlImage";
    private const string ODBCImage = "ODBCImage";
    private const string DelimitedImage = "DelimitedImage";
    private const string SalesforceImage = "SalesforceImage";
    private const string AccessImage = "AccessImage";
    private const string ExcelImage = "ExcelImage";

    /// <summary>
    /// Keys under which DefaultManager stores the last choices, as enum member names. For example,
    /// picking Oracle as the source stores "Oracle" under DbBatchSourceTypeTag, and the next Load
    /// parses that back to DataProviderType.Oracle.
    /// </summary>
    private const string DbBatchSourceTypeTag = "DbBatchSourceTypeTag";
    private const string DbBatchDestinationDbTypeTag = "DbBatchDestinationDbTypeTag";
    private const string DbBatchDestinationRecordTypeTag = "DbBatchDestinationRecordTypeTag";
    /// <summary>
    /// Backing fields for the public properties. Only the two HandleUserSelected methods assign
    /// them from the form; callers read them after the dialog closes.
    /// </summary>
    private DataProviderType _DestinationDbDataProviderType;
    private DbBatchDestinationType _DestinationRecordType;

    private DataProviderType _SourceDbDataProviderType;

    private GroupBox groupBoxDestiantion;
    private GroupBox groupBoxSOurce;
    private RadioButton radioButtonAccess;
    private RadioButton radioButtonAccessDestination;
    private RadioButton radioButtonDelimitedFileDestination;
    private RadioButton radioButtonExcelWorksheetDestination;
    private RadioButton radioButtonIBMDB2;
    private RadioButton radioButtonIBMDB2Destination;
    private RadioButton radioButtonMySQL;
    private RadioButton radioButtonMySQLDestination;
    private RadioButton radioButtonODBC;
    private RadioButton radioButtonOracle;
    private RadioButton radioButtonOracleDestination;
    private RadioButton radioButtonSQLServer;
    private RadioButton radioButtonSQLServerDestination;
    private RadioButton radioButtonSalesforce;
    private RadioButton radioButtonSybase;
    private RadioButton radioButtonSybaseDestiantion;

    public CreateDataSyncJob()
    {
        InitializeComponent();

        // Images are loaded through WinFormsIconManager only at run time, so the designer can open the
        // form without it.
        if (!DesignMode) SetImages();

        // Defaults are restored at Load, after InitializeComponent has wired the CheckedChanged
        // handlers. Checking a button then runs the same path as a user click.
        Load += CreateDataSyncJob_Load;
    }

    /// <summary>
    /// Set by HandleUserSelectedSOurceType to the provider of the checked source button; it is not
    /// read back into the UI.
    /// </summary>
    public DataProviderType SourceDbDataProviderType
    {
        get => _SourceDbDataProviderType;
        set => _SourceDbDataProviderType = value;
    }

    public DataProviderType DestinationDbDataProviderType
    {
        get => _DestinationDbDataProviderType;
        set => _DestinationDbDataProviderType = value;
    }

    /// <summary>
    /// Says whether the destination is a database, an Excel worksheet or a delimited file.
    /// DestinationDbDataProviderType matters only when this is Database.
    /// </summary>
    public DbBatchDestinationType DestinationRecordType
    {
        get => _DestinationRecordType;
        set => _DestinationRecordType = value;
    }

    /// <summary>
    /// The source is restored before the destination. Each restore sets Checked, which raises
    /// CheckedChanged, so the handlers rewrite the saved defaults with the values just read.
    /// </summary>
    private void CreateDataSyncJob_Load(object sender, System.EventArgs e)
    {
        var sourceType = DefaultManager.GetDefault(DbBatchSourceTypeTag);

        // Only a null or empty stored value skips the restore. Enum.Parse throws ArgumentException
        // for a name that is not a member of the enum.
        if (!string.IsNullOrEmpty(sourceType))
            AssignDefaultSourceType((DataProviderType)System.Enum.Parse(typeof(DataProviderType), sourceType));

        var destinationRecordType = DefaultManager.GetDefault(DbBatchDestinationRecordTypeTag);
        if (!string.IsNullOrEmpty(destinationRecordType))
            AssignDefaultDestinationType((DbBatchDestinationType)System.Enum.Parse(typeof(DbBatchDestinationType),
                destinationRecordType));
    }

    /// <summary>
    /// For Database, the provider is read from a second key by AssignDestinationDbTypes. Excel and
    /// Delimited need only the record type. Any other value leaves the designer's choice in place.
    /// </summary>
    private void AssignDefaultDestinationType(DbBatchDestinationType dbBatchDestinationType)
    {
        switch (dbBatchDestinationType)
        {
            case DbBatchDestinationType.Database:
                AssignDestinationDbTypes();
                break;
            case DbBatchDestinationType.Excel:
                radioButtonExcelWorksheetDestination.Checked = true;
                break;
            case DbBatchDestinationType.Delimited:
                radioButtonDelimitedFileDestination.Checked = true;
                break;
        }
    }

    /// <summary>
    /// This key is read only when the stored record type is Database. Here the value goes to
    /// Enum.Parse without an empty check.
    /// </summary>
    private void AssignDestinationDbTypes()
    {
        var destinationType = DefaultManager.GetDefault(DbBatchDestinationDbTypeTag);

        // Only the six database providers that have a destination button are matched. Any other
        // parsed value, such as ODBC, checks nothing.
        switch ((DataProviderType)System.Enum.Parse(typeof(DataProviderType), destinationType))
        {
            case DataProviderType.SqlServer:
                radioButtonSQLServerDestination.Checked = true;
                break;
            case DataProviderType.Oracle:
                radioButtonOracleDestination.Checked = true;
                break;
            case DataProviderType.DB2IBM:
                radioButtonIBMDB2Destination.Checked = true;
                break;
            case DataProviderType.MSAccess:
                radioButtonAccessDestination.Checked = true;
                break;
            case DataProviderType.Sybase:
                radioButtonSybaseDestiantion.Checked = true;
                break;
            case DataProviderType.MySql:
                radioButtonMySQLDestination.Checked = true;
                break;
        }
    }

    /// <summary>
    /// Maps a stored provider to its source button. A provider without a case here keeps the
    /// designer default, SQL Server, checked.
    /// </summary>
    private void AssignDefaultSourceType(DataProviderType dataProviderType)
    {
        switch (dataProviderType)
        {
            case DataProviderType.SqlServer:
                radioButtonSQLServer.Checked = true;
                break;
            case DataProviderType.Oracle:
                radioButtonOracle.Checked = true;
                break;
            case DataProviderType.DB2IBM:
                radioButtonIBMDB2.Checked = true;
                break;
            case DataProviderType.MSAccess:
                radioButtonAccess.Checked = true;
                break;
            case DataProviderType.Sybase:
                radioButtonSybase.Checked = true;
                break;
            case DataProviderType.MySql:
                radioButtonMySQL.Checked = true;
                break;
            case DataProviderType.ODBC:
                radioButtonODBC.Checked = true;
                break;
            case DataProviderType.Salesforce:
                radioButtonSalesforce.Checked = true;
                break;
        }
    }

    /// <summary>
    /// One ImageList instance is shared by every button in both groups, so matching source and
    /// destination buttons show the same icon through the same key.
    /// </summary>
    private void SetImages()
    {
        var imageList = CreateImageList();
        radioButtonSQLServer.ImageList = radioButtonSQLServerDestination.ImageList = imageList;
        radioButtonSQLServer.ImageKey = radioButtonSQLServerDestination.ImageKey = MSSqlServerImage;

        radioButtonOracle.ImageList = radioButtonOracleDestination.ImageList = imageList;
        radioButtonOracle.ImageKey = radioButtonOracleDestination.ImageKey = OracleImage;

        radioButtonSybase.ImageList = radioButtonSybaseDestiantion.ImageList = imageList;
        radioButtonSybase.ImageKey = radioButtonSybaseDestiantion.ImageKey = SybaseImage;

        radioButtonIBMDB2.ImageList = radioButtonIBMDB2Destination.ImageList = imageList;
        radioButtonIBMDB2.ImageKey = radioButtonIBMDB2Destination.ImageKey = DB2Image;

        radioButtonMySQL.ImageList = radioButtonMySQLDestination.ImageList = imageList;
        radioButtonMySQL.ImageKey = radioButtonMySQLDestination.ImageKey = MySqlImage;

        radioButtonODBC.ImageList = radioButtonODBC.ImageList = imageList;
        radioButtonODBC.ImageKey = radioButtonODBC.ImageKey = ODBCImage;

        radioButtonDelimitedFileDestination.ImageList = imageList;
        radioButtonDelimitedFileDestination.ImageKey = DelimitedImage;

        radioButtonSalesforce.ImageList = imageList;
        radioButtonSalesforce.ImageKey = SalesforceImage;

        radioButtonExcelWorksheetDestination.ImageList = imageList;
        radioButtonExcelWorksheetDestination.ImageKey = ExcelImage;

        radioButtonAccess.ImageList = radioButtonAccessDestination.ImageList = imageList;
        radioButtonAccess.ImageKey = radioButtonAccessDestination.ImageKey = AccessImage;
    }

    /// <summary>
    /// Builds 16x16, 32-bit images and adds each under its key constant. For example, the
    /// MSSqlServerImage key holds the Windows16 image, and the SQL Server buttons use that key.
    /// </summary>
    private ImageList CreateImageList()
    {
        return new ImageList
        {
            ColorDepth = ColorDepth.Depth32Bit,
            ImageSize = new System.Drawing.Size(16, 16),
            Images =
            {
                {MSSqlServerImage, WinFormsIconManager.GetImage(Localizable.Images.Windows16)},
                {OracleImage, WinFormsIconManager.GetImage(Localizable.Images.Oracle16)},
                {SybaseImage, WinFormsIconManager.GetImage(Localizable.Images.Sybase16)},
                {DB2Image, WinFormsIconManager.GetImage(Localizable.Images.IBM16)},
                {MySqlImage, WinFormsIconManager.GetImage(Localizable.Images.MySQL16)},
                {ODBCImage, WinFormsIconManager.GetImage(Localizable.Images.ODBC16)},
                {DelimitedImage, WinFormsIconManager.GetImage(Localizable.Images.CSV16_Image)},
                {ExcelImage, WinFormsIconManager.GetImage(Localizable.Images.Excel16)},
                {SalesforceImage, WinFormsIconManager.GetImage(Localizable.Images.Salesforce16)},
                {AccessImage, WinFormsIconManager.GetImage(Localizable.Images.Access16)},
            }
        };
    }

    /// <summary>
    /// Designer-generated layout. Radio buttons are mutually exclusive within each GroupBox, so
    /// source and destination each keep one checked button. SQL Server is set Checked before its
    /// CheckedChanged handler is attached, so that initial state runs no handler and writes no
    /// default.
    /// </summary>
    private void InitializeComponent()
    {
        this.groupBoxDestiantion = new System.Windows.Forms.GroupBox();
        this.radioButtonMySQLDestination = new System.Windows.Forms.RadioButton();
        this.radioButtonIBMDB2Destination = new System.Windows.Forms.RadioButton();
        this.radioButtonSybaseDestiantion = new System.Windows.Forms.RadioButton();
        this.radioButtonOracleDestination = new System.Windows.Forms.RadioButton();
        this.radioButtonSQLServerDestination = new System.Windows.Forms.RadioButton();
        this.radioButtonExcelWorksheetDestination = new System.Windows.Forms.RadioButton();
        this.radioButtonDelimitedFileDestination = new System.Windows.Forms.RadioButton();
        this.groupBoxSOurce = new System.Windows.Forms.GroupBox();
        this.radioButtonSalesforce = new System.Windows.Forms.RadioButton();
        this.radioButtonODBC = new System.Windows.Forms.RadioButton();
        this.radioButtonMySQL = new System.Windows.Forms.RadioButton();
        this.radioButtonIBMDB2 = new System.Windows.Forms.RadioButton();
        this.radioButtonSybase = new System.Windows.Forms.RadioButton();
        this.radioButtonOracle = new System.Windows.Forms.RadioButton();
        this.radioButtonSQLServer = new System.Windows.Forms.RadioButton();
        this.radioButtonAccess = new System.Windows.Forms.RadioButton();
        this.radioButtonAccessDestination = new System.Windows.Forms.RadioButton();
        this.panelBody.SuspendLayout();
        this.panelBotom.SuspendLayout();
        this.groupBoxDestiantion.SuspendLayout();
        this.groupBoxSOurce.SuspendLayout();
        this.SuspendLayout();
        // 
        // bitmapButtonOK
        // 
        this.bitmapButtonOK.BackColor = System.Drawing.SystemColors.Window;
        this.bitmapButtonOK.Location = new System.Drawing.Point(345, 0);
        this.bitmapButtonOK.Size = new System.Drawing.Size(70, 23);
        this.bitmapButtonOK.UseVisualStyleBackColor = false;
        // 
        // bitmapButtonCancel
        // 
        this.bitmapButtonCancel.BackColor = System.Drawing.SystemColors.Window;
        this.bitmapButtonCancel.Location = new System.Drawing.Point(415, 0);
        this.bitmapButtonCancel.UseVisualStyleBackColor = false;
        // 
        // panelBody
        // 
        this.panelBody.BackColor = System.Drawing.SystemColors.Window;
        this.panelBody.Controls.Add(this.groupBoxSOurce);
        this.panelBody.Controls.Add(this.groupBoxDestiantion);
        this.panelBody.Size = new System.Drawing.Size(485, 232);
        // 
        // panelBotom
        // 
        this.panelBotom.BackColor = System.Drawing.SystemColors.Window;
        this.panelBotom.Location = new System.Drawing.Point(0, 232);
        this.panelBotom.Size = new System.Drawing.Size(485, 23);
        // 
        // groupBoxDestiantion
        // 
        this.groupBoxDestiantion.BackColor = System.Drawing.SystemColors.Window;
        this.groupBoxDestiantion.Controls.Add(this.radioButtonAccessDestination);
        this.groupBoxDestiantion.Controls.Add(this.radioButtonMySQLDestination);
        this.groupBoxDestiantion.Controls.Add(this.radioButtonIBMDB2Destination);
        this.groupBoxDestiantion.Controls.Add(this.radioButtonSybaseDestiantion);
        this.groupBoxDestiantion.Controls.Add(this.radioButtonOracleDestination);
        this.groupBoxDestiantion.Controls.Add(this.radioButtonSQLServerDestination);
        this.groupBoxDestiantion.Controls.Add(this.radioButtonExcelWorksheetDestination);
        this.groupBoxDestiantion.Controls.Add(this.radioButtonDelimitedFileDestination);
        this.groupBoxDestiantion.Location = new System.Drawing.Point(247, 1);
        this.groupBoxDestiantion.Name = "groupBoxDestiantion";
        this.groupBoxDestiantion.Size = new System.Drawing.Size(231, 230);
        this.groupBoxDestiantion.TabIndex = 2;
        this.groupBoxDestiantion.TabStop = false;
        this.groupBoxDestiantion.Text = "Destination";
        // 
        // radioButtonMySQLDestination
        // 
        this.radioButtonMySQLDestination.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonMySQLDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonMySQLDestination.Location = new System.Drawing.Point(31, 119);
        this.radioButtonMySQLDestination.Name = "radioButtonMySQLDestination";
        this.radioButtonMySQLDestination.Size = new System.Drawing.Size(122, 26);
        this.radioButtonMySQLDestination.TabIndex = 10;
        this.radioButtonMySQLDestination.Text = "MySQL";
        this.radioButtonMySQLDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonMySQLDestination.UseVisualStyleBackColor = false;
        this.radioButtonMySQLDestination.CheckedChanged += new System.EventHandler(this.radioButtonMySQLDestination_CheckedChanged);
        // 
        // radioButtonIBMDB2Destination
        // 
        this.radioButtonIBMDB2Destination.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonIBMDB2Destination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonIBMDB2Destination.Location = new System.Drawing.Point(31, 67);
        this.radioButtonIBMDB2Destination.Name = "radioButtonIBMDB2Destination";
        this.radioButtonIBMDB2Destination.Size = new System.Drawing.Size(163, 26);
        this.radioButtonIBMDB2Destination.TabIndex = 9;
        this.radioButtonIBMDB2Destination.Text = "IBM DB2";
        this.radioButtonIBMDB2Destination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonIBMDB2Destination.UseVisualStyleBackColor = false;
        this.radioButtonIBMDB2Destination.CheckedChanged += new System.EventHandler(this.radioButtonIBMDB2Destination_CheckedChanged);
        // 
        // radioButtonSybaseDestiantion
        // 
        this.radioButtonSybaseDestiantion.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonSybaseDestiantion.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonSybaseDestiantion.Location = new System.Drawing.Point(31, 93);
        this.radioButtonSybaseDestiantion.Name = "radioButtonSybaseDestiantion";
        this.radioButtonSybaseDestiantion.Size = new System.Drawing.Size(122, 26);
        this.radioButtonSybaseDestiantion.TabIndex = 8;
        this.radioButtonSybaseDestiantion.Text = "Sybase";
        this.radioButtonSybaseDestiantion.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonSybaseDestiantion.UseVisualStyleBackColor = false;
        this.radioButtonSybaseDestiantion.CheckedChanged += new System.EventHandler(this.radioButtonSybaseDestiantion_CheckedChanged);
        // 
        // radioButtonOracleDestination
        // 
        this.radioButtonOracleDestination.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonOracleDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonOracleDestination.Location = new System.Drawing.Point(31, 41);
        this.radioButtonOracleDestination.Name = "radioButtonOracleDestination";
        this.radioButtonOracleDestination.Size = new System.Drawing.Size(163, 26);
        this.radioButtonOracleDestination.TabIndex = 7;
        this.radioButtonOracleDestination.Text = "Oracle";
        this.radioButtonOracleDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonOracleDestination.UseVisualStyleBackColor = false;
        this.radioButtonOracleDestination.CheckedChanged += new System.EventHandler(this.radioButtonOracleDestination_CheckedChanged);
        // 
        // radioButtonSQLServerDestination
        // 
        this.radioButtonSQLServerDestination.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonSQLServerDestination.Checked = true;
        this.radioButtonSQLServerDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonSQLServerDestination.Location = new System.Drawing.Point(31, 15);
        this.radioButtonSQLServerDestination.Name = "radioButtonSQLServerDestination";
        this.radioButtonSQLServerDestination.Size = new System.Drawing.Size(163, 26);
        this.radioButtonSQLServerDestination.TabIndex = 6;
        this.radioButtonSQLServerDestination.TabStop = true;
        this.radioButtonSQLServerDestination.Text = "SQL Server";
        this.radioButtonSQLServerDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonSQLServerDestination.UseVisualStyleBackColor = false;
        this.radioButtonSQLServerDestination.CheckedChanged += new System.EventHandler(this.radioButtonSQLServerDestination_CheckedChanged);
        // 
        // radioButtonExcelWorksheetDestination
        // 
        this.radioButtonExcelWorksheetDestination.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonExcelWorksheetDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonExcelWorksheetDestination.Location = new System.Drawing.Point(31, 197);
        this.radioButtonExcelWorksheetDestination.Name = "radioButtonExcelWorksheetDestination";
        this.radioButtonExcelWorksheetDestination.Size = new System.Drawing.Size(154, 26);
        this.radioButtonExcelWorksheetDestination.TabIndex = 1;
        this.radioButtonExcelWorksheetDestination.Text = "Excel Worksheet";
        this.radioButtonExcelWorksheetDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonExcelWorksheetDestination.UseVisualStyleBackColor = false;
        this.radioButtonExcelWorksheetDestination.CheckedChanged += new System.EventHandler(this.radioButtonExcelWorksheetDestination_CheckedChanged);
        // 
        // radioButtonDelimitedFileDestination
        // 
        this.radioButtonDelimitedFileDestination.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonDelimitedFileDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonDelimitedFileDestination.Location = new System.Drawing.Point(31, 171);
        this.radioButtonDelimitedFileDestination.Name = "radioButtonDelimitedFileDestination";
        this.radioButtonDelimitedFileDestination.Size = new System.Drawing.Size(154, 26);
        this.radioButtonDelimitedFileDestination.TabIndex = 0;
        this.radioButtonDelimitedFileDestination.Text = "Delimited File";
        this.radioButtonDelimitedFileDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonDelimitedFileDestination.UseVisualStyleBackColor = false;
        this.radioButtonDelimitedFileDestination.CheckedChanged += new System.EventHandler(this.radioButtonDelimitedFileDestination_CheckedChanged);
        // 
        // groupBoxSOurce
        // 
        this.groupBoxSOurce.BackColor = System.Drawing.SystemColors.Window;
        this.groupBoxSOurce.Controls.Add(this.radioButtonAccess);
        this.groupBoxSOurce.Controls.Add(this.radioButtonSalesforce);
        this.groupBoxSOurce.Controls.Add(this.radioButtonODBC);
        this.groupBoxSOurce.Controls.Add(this.radioButtonMySQL);
        this.groupBoxSOurce.Controls.Add(this.radioButtonIBMDB2);
        this.groupBoxSOurce.Controls.Add(this.radioButtonSybase);
        this.groupBoxSOurce.Controls.Add(this.radioButtonOracle);
        this.groupBoxSOurce.Controls.Add(this.radioButtonSQLServer);
        this.groupBoxSOurce.Location = new System.Drawing.Point(8, 1);
        this.groupBoxSOurce.Name = "groupBoxSOurce";
        this.groupBoxSOurce.Size = new System.Drawing.Size(231, 230);
        this.groupBoxSOurce.TabIndex = 3;
        this.groupBoxSOurce.TabStop = false;
        this.groupBoxSOurce.Text = "Source";
        // 
        // radioButtonSalesforce
        // 
        this.radioButtonSalesforce.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonSalesforce.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonSalesforce.Location = new System.Drawing.Point(28, 173);
        this.radioButtonSalesforce.Name = "radioButtonSalesforce";
        this.radioButtonSalesforce.Size = new System.Drawing.Size(163, 26);
        this.radioButtonSalesforce.TabIndex = 7;
        this.radioButtonSalesforce.Text = "Salesforce ";
        this.radioButtonSalesforce.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonSalesforce.UseVisualStyleBackColor = false;
        this.radioButtonSalesforce.CheckedChanged += new System.EventHandler(this.radioButtonSalesforce_CheckedChanged);
        // 
        // radioButtonODBC
        // 
        this.radioButtonODBC.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonODBC.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonODBC.Location = new System.Drawing.Point(28, 147);
        this.radioButtonODBC.Name = "radioButtonODBC";
        this.radioButtonODBC.Size = new System.Drawing.Size(163, 26);
        this.radioButtonODBC.TabIndex = 6;
        this.radioButtonODBC.Text = "ODBC";
        this.radioButtonODBC.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonODBC.UseVisualStyleBackColor = false;
        this.radioButtonODBC.CheckedChanged += new System.EventHandler(this.radioButtonODBC_CheckedChanged);
        // 
        // radioButtonMySQL
        // 
        this.radioButtonMySQL.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonMySQL.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonMySQL.Location = new System.Drawing.Point(28, 121);
        this.radioButtonMySQL.Name = "radioButtonMySQL";
        this.radioButtonMySQL.Size = new System.Drawing.Size(163, 26);
        this.radioButtonMySQL.TabIndex = 5;
        this.radioButtonMySQL.Text = "MySQL";
        this.radioButtonMySQL.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonMySQL.UseVisualStyleBackColor = false;
        this.radioButtonMySQL.CheckedChanged += new System.EventHandler(this.radioButtonMySQL_CheckedChanged);
        // 
        // radioButtonIBMDB2
        // 
        this.radioButtonIBMDB2.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonIBMDB2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonIBMDB2.Location = new System.Drawing.Point(28, 69);
        this.radioButtonIBMDB2.Name = "radioButtonIBMDB2";
        this.radioButtonIBMDB2.Size = new System.Drawing.Size(163, 26);
        this.radioButtonIBMDB2.TabIndex = 4;
        this.radioButtonIBMDB2.Text = "IBM DB2";
        this.radioButtonIBMDB2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonIBMDB2.UseVisualStyleBackColor = false;
        this.radioButtonIBMDB2.CheckedChanged += new System.EventHandler(this.radioButtonIBMDB2_CheckedChanged);
        // 
        // radioButtonSybase
        // 
        this.radioButtonSybase.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonSybase.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonSybase.Location = new System.Drawing.Point(28, 95);
        this.radioButtonSybase.Name = "radioButtonSybase";
        this.radioButtonSybase.Size = new System.Drawing.Size(122, 26);
        this.radioButtonSybase.TabIndex = 3;
        this.radioButtonSybase.Text = "Sybase";
        this.radioButtonSybase.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonSybase.UseVisualStyleBackColor = false;
        this.radioButtonSybase.CheckedChanged += new System.EventHandler(this.radioButtonSybase_CheckedChanged);
        // 
        // radioButtonOracle
        // 
        this.radioButtonOracle.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonOracle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonOracle.Location = new System.Drawing.Point(28, 43);
        this.radioButtonOracle.Name = "radioButtonOracle";
        this.radioButtonOracle.Size = new System.Drawing.Size(163, 26);
        this.radioButtonOracle.TabIndex = 1;
        this.radioButtonOracle.Text = "Oracle";
        this.radioButtonOracle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonOracle.UseVisualStyleBackColor = false;
        this.radioButtonOracle.CheckedChanged += new System.EventHandler(this.radioButtonOracle_CheckedChanged);
        // 
        // radioButtonSQLServer
        // 
        this.radioButtonSQLServer.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonSQLServer.Checked = true;
        this.radioButtonSQLServer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonSQLServer.Location = new System.Drawing.Point(28, 17);
        this.radioButtonSQLServer.Name = "radioButtonSQLServer";
        this.radioButtonSQLServer.Size = new System.Drawing.Size(163, 26);
        this.radioButtonSQLServer.TabIndex = 0;
        this.radioButtonSQLServer.TabStop = true;
        this.radioButtonSQLServer.Text = "SQL Server";
        this.radioButtonSQLServer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonSQLServer.UseVisualStyleBackColor = false;
        this.radioButtonSQLServer.CheckedChanged += new System.EventHandler(this.radioButtonSQLServer_CheckedChanged);
        // 
        // radioButtonAccess
        // 
        this.radioButtonAccess.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonAccess.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonAccess.Location = new System.Drawing.Point(28, 199);
        this.radioButtonAccess.Name = "radioButtonAccess";
        this.radioButtonAccess.Size = new System.Drawing.Size(163, 26);
        this.radioButtonAccess.TabIndex = 8;
        this.radioButtonAccess.Text = "MS Access";
        this.radioButtonAccess.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonAccess.UseVisualStyleBackColor = false;
        // 
        // radioButtonAccessDestination
        // 
        this.radioButtonAccessDestination.BackColor = System.Drawing.SystemColors.Window;
        this.radioButtonAccessDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.radioButtonAccessDestination.Location = new System.Drawing.Point(31, 145);
        this.radioButtonAccessDestination.Name = "radioButtonAccessDestination";
        this.radioButtonAccessDestination.Size = new System.Drawing.Size(154, 26);
        this.radioButtonAccessDestination.TabIndex = 11;
        this.radioButtonAccessDestination.Text = "MS Access";
        this.radioButtonAccessDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.radioButtonAccessDestination.UseVisualStyleBackColor = false;
        // 
        // CreateDataSyncJob
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.ClientSize = new System.Drawing.Size(485, 255);
        this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
        this.Name = "CreateDataSyncJob";
        this.helpProvider.SetShowHelp(this, true);
        this.Text = "Data Synchronization Batch";
        this.panelBody.ResumeLayout(false);
        this.panelBotom.ResumeLayout(false);
        this.groupBoxDestiantion.ResumeLayout(false);
        this.groupBoxSOurce.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Reads the group's current state rather than the sender, so it gives the same result
    /// whichever button raised the event. The first checked button in this order wins, and if none
    /// is checked the property keeps its previous value.
    /// </summary>
    private void HandleUserSelectedSOurceType()
    {
        if (radioButtonIBMDB2.Checked) SourceDbDataProviderType = DataProviderType.DB2IBM;
        else if (radioButtonMySQL.Checked) SourceDbDataProviderType = DataProviderType.MySql;
        else if (radioButtonODBC.Checked) SourceDbDataProviderType = DataProviderType.ODBC;
        else if (radioButtonOracle.Checked) SourceDbDataProviderType = DataProviderType.Oracle;
        else if (radioButtonSQLServer.Checked) SourceDbDataProviderType = DataProviderType.SqlServer;
        else if (radioButtonSybase.Checked) SourceDbDataProviderType = DataProviderType.Sybase;
        else if (radioButtonSalesforce.Checked) SourceDbDataProviderType = DataProviderType.Salesforce;
        else if (radioButtonAccess.Checked) SourceDbDataProviderType = DataProviderType.MSAccess;

        // Runs after every CheckedChanged in the group, including the event for the button being
        // unchecked. The saved default therefore tracks the current property value.
        DefaultManager.SetDefault(DbBatchSourceTypeTag, SourceDbDataProviderType.ToString());
    }

    /// <summary>
    /// Same pattern as the source method, with two outputs. Database buttons set both the provider
    /// and the record type to Database. Excel and Delimited set only the record type.
    /// </summary>
    private void HandleUserSelectedDestinationType()
    {
        if (radioButtonIBMDB2Destination.Checked)
        {
            DestinationDbDataProviderType = DataProviderType.DB2IBM;
            DestinationRecordType = DbBatchDestinationType.Database;
        }
        else if (radioButtonMySQLDestination.Checked)
        {
            DestinationDbDataProviderType = DataProviderType.MySql;
            DestinationRecordType = DbBatchDestinationType.Database;
        }
        else if (radioButtonOracleDestination.Checked)
        {
            DestinationDbDataProviderType = DataProviderType.Oracle;
            DestinationRecordType = DbBatchDestinationType.Database;
        }
        else if (radioButtonSQLServerDestination.Checked)
        {
            DestinationDbDataProviderType = DataProviderType.SqlServer;
            DestinationRecordType = DbBatchDestinationType.Database;
        }
        else if (radioButtonSybaseDestiantion.Checked)
        {
            DestinationDbDataProviderType = DataProviderType.Sybase;
            DestinationRecordType = DbBatchDestinationType.Database;
        }
        else if (radioButtonAccessDestination.Checked)
        {
            DestinationDbDataProviderType = DataProviderType.MSAccess;
            DestinationRecordType = DbBatchDestinationType.Database;
        }
        else if (radioButtonExcelWorksheetDestination.Checked)
        {
            DestinationRecordType = DbBatchDestinationType.Excel;
        }
        else if (radioButtonDelimitedFileDestination.Checked)
        {
            DestinationRecordType = DbBatchDestinationType.Delimited;
        }

        // Both keys are written every time. After choosing Excel, the saved provider is still the
        // last database provider picked, and AssignDestinationDbTypes reads it again only if
        // Database is chosen later.
        DefaultManager.SetDefault(DbBatchDestinationDbTypeTag, DestinationDbDataProviderType.ToString());
        DefaultManager.SetDefault(DbBatchDestinationRecordTypeTag, DestinationRecordType.ToString());
    }


    /// <summary>
    /// Each source handler does the same work. The whole group is re-read, so one shared method is
    /// enough.
    /// </summary>
    private void radioButtonSQLServer_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedSOurceType();
    }

    private void radioButtonOracle_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedSOurceType();
    }

    private void radioButtonIBMDB2_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedSOurceType();
    }

    private void radioButtonSybase_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedSOurceType();
    }

    private void radioButtonMySQL_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedSOurceType();
    }

    private void radioButtonODBC_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedSOurceType();
    }

    /// <summary>
    /// Each destination handler calls the shared method, which re-reads the whole destination group
    /// and saves both destination keys.
    /// </summary>
    private void radioButtonDelimitedFileDestination_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedDestinationType();
    }

    private void radioButtonExcelWorksheetDestination_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedDestinationType();
    }

    private void radioButtonSQLServerDestination_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedDestinationType();
    }

    private void radioButtonOracleDestination_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedDestinationType();
    }

    private void radioButtonIBMDB2Destination_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedDestinationType();
    }

    private void radioButtonSybaseDestiantion_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedDestinationType();
    }

    private void radioButtonMySQLDestination_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedDestinationType();
    }

    private void radioButtonSalesforce_CheckedChanged(object sender, System.EventArgs e)
    {
        HandleUserSelectedSOurceType();
    }

    /// <summary>
    /// Replaces the designer's literal texts with localized strings after the base class localizes
    /// its own controls.
    /// </summary>
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        groupBoxDestiantion.Text = Localizable.Controls.CreateDataSyncJob_groupBoxDestiantion_Text;
        radioButtonMySQLDestination.Text = Localizable.Controls.CreateDataSyncJob_radioButtonMySQLDestination_Text;
        radioButtonIBMDB2Destination.Text = Localizable.Controls.CreateDataSyncJob_radioButtonIBMDB2Destination_Text;
        radioButtonSybaseDestiantion.Text = Localizable.Controls.CreateDataSyncJob_radioButtonSybaseDestiantion_Text;
        radioButtonOracleDestination.Text = Localizable.Controls.CreateDataSyncJob_radioButtonOracleDestination_Text;
        radioButtonSQLServerDestination.Text = Localizable.Controls.CreateDataSyncJob_radioButtonSQLServerDestination_Text;
        radioButtonExcelWorksheetDestination.Text = Localizable.Controls.CreateDataSyncJob_radioButtonExcelWorksheetDestination_Text;
        radioButtonDelimitedFileDestination.Text = Localizable.Controls.CreateDataSyncJob_radioButtonDelimitedFileDestination_Text;
        groupBoxSOurce.Text = Localizable.Controls.CreateDataSyncJob_groupBoxSOurce_Text;
        radioButtonSalesforce.Text = Localizable.Controls.CreateDataSyncJob_radioButtonSalesforce_Text;
        radioButtonODBC.Text = Localizable.Controls.CreateDataSyncJob_radioButtonODBC_Text;
        radioButtonMySQL.Text = Localizable.Controls.CreateDataSyncJob_radioButtonMySQL_Text;
        radioButtonIBMDB2.Text = Localizable.Controls.CreateDataSyncJob_radioButtonIBMDB2_Text;
        radioButtonSybase.Text = Localizable.Controls.CreateDataSyncJob_radioButtonSybase_Text;
        radioButtonOracle.Text = Localizable.Controls.CreateDataSyncJob_radioButtonOracle_Text;
        radioButtonSQLServer.Text = Localizable.Controls.CreateDataSyncJob_radioButtonSQLServer_Text;
        radioButtonAccess.Text = Localizable.Controls.CreateDataSyncJob_radioButtonAccess_Text;
        radioButtonAccessDestination.Text = Localizable.Controls.CreateDataSyncJob_radioButtonAccessDestination_Text;
        this.Text = Localizable.Controls.CreateDataSyncJob_Text;
    }
}
