/*
 * Holds the English text for the product's messages, labels, progress and log lines, plus fixed
 * literals such as HTML, CSS and script fragments, SQL templates, regular expressions and protocol
 * tokens, all as public mutable string fields. Creating a LocLiterals instance runs every
 * initializer in declaration order, so a new instance starts with these values. Any code holding
 * the instance can overwrite a field, and the change affects only that instance. Values with {n}
 * items are composite format templates for string.Format, and the index, not the field name,
 * decides where each argument lands. Values with bare braces are meant for concatenation only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

namespace Selmerel.Localization
{
    public partial class LocLiterals
	{
		/// <summary>
		/// These are instance fields with initializers, not const or static members, so each
		/// LocLiterals object carries its own set and any field can be reassigned at run time. A
		/// const would be copied into calling assemblies at build time and could not be swapped
		/// later. Two fields with equal text stay independent: assigning to one leaves its twins
		/// unchanged.
		/// </summary>
		public string UpdatedBy = "Updated By";
		public string CreatedBy = "Created By";
		/// <summary>
		/// This is a .NET custom numeric format string, not display text. With ToString(_0),
		/// 1234567 becomes "1,234,567" under a culture whose group separator is a comma. Zero
		/// prints as "0" because the last symbol is a '0' placeholder, while each '#' is dropped
		/// when there is no digit. The separator comes from the formatting culture, and the pattern
		/// has no decimal part, so fractions are rounded to a whole number.
		/// </summary>
		public string _0 = "###,###,###,##0";
		/// <summary>
		/// The leading parenthesis lets this be appended directly after a product or build label.
		/// </summary>
		public string _64Bit = "(64 bit)";
		/// <summary>
		/// The leading underscore makes this a name suffix: "Sales" + _Cache gives "Sales_Cache".
		/// _Olap works the same way.
		/// </summary>
		public string _Cache = "_Cache";
		public string _Olap = "_Olap";
		public string Aborted = "Aborted";
		/// <summary>
		/// Names ending in P0, P1 and so on mark composite format items: string.Format(AboutP0,
		/// "Studio") yields "About Studio". The digit inside the braces decides placement, so a
		/// translation may move an item anywhere as long as each index still refers to the same
		/// argument.
		/// </summary>
		public string AboutP0 = "About {0}";
		public string AccessKey = "Access Key:";
		public string AccessTokenCopied = "Server Access Token copied to clipboard.";
		public string AccessTokenP0 = "Access Token: {0}";
		public string AccessTokenUrlIsNotProvided = "Access Token Url is not provided";
		public string Action = "Action";
		/// <summary>
		/// The text only reports that the user excluded the item. Whatever the field name suggests,
		/// {0} is its single argument.
		/// </summary>
		public string Action0HasEitherBeenMarkedToBeExcludedOrIsIneligible = "{0} was excluded from pushdown by user.";
		public string ActionAlias = "Action Alias";
		public string ActionErrors = "Action Errors";
		public string ActionName = "Action Name";
		public string ActionP0 = "Action {0}";
		/// <summary>
		/// The trailing "; " lets repeated results be chained: formatting "Load" and then "Save"
		/// and concatenating gives "Action: Load; Action: Save; ". ActionP0 on the line before has
		/// no separator.
		/// </summary>
		public string ActionP01 = "Action: {0}; ";
		public string ActionP0CouldNotBePushedDown = "Action {0} could not be pushed down.";
		public string ActionP0Skipped = "Action {0} skipped.";
		public string ActionTemplate = "Action Template";
		public string ActionType = "Action Type";
		/// <summary>
		/// Takes two arguments in the order type, then name: ("Filter", "F1") gives "Action type
		/// Filter. Name F1".
		/// </summary>
		public string ActionTypeP0_NameP1 = "Action type {0}. Name {1}";
		public string Activated = "Activated";
		public string ActivatedLong = "This license has been activated.";
		public string Activating = "Activating";
		/// <summary>
		/// Several licensing messages come in two variants, one with a support contact written into
		/// the text and one without it (see ActivatingErrorNoContact). The contact is plain literal
		/// text, not a format item, so it cannot be filled in at run time.
		/// </summary>
		public string ActivatingError = "There was an error while activating on the license server. Please contact Selmerel support at support@vendor.example.";
		public string ActivatingErrorNoContact = "There was an error while activating on the license server.";
		public string ActivatingOfflineError = "Invalid activation code. Please contact Selmerel support at support@vendor.example.";
		public string ActivatingSuccess = "License successfully activated.";
		public string ActivationInvalid = "This product key is no longer valid. Please contact Selmerel support at support@vendor.example.";
		public string ActivationMultiple = "Surpassed the maximum allowed number of concurrent activations";
		public string AddingDrivenKeys = "Adding driven keys";
		public string Active = "Active";
		public string AddingRecordHashKey = "Adding Record Hash Key";
		public string HashDiff = "HashDiff";
		/// <summary>
		/// {0} is the API and {1} is wrapped in escaped double quotes. ("Orders", "Prod") gives:
		/// Active API Orders retrieved from deployment "Prod" to generate Testflow.
		/// NoActiveDeploymentRetrieved further down uses the same argument order.
		/// </summary>
		public string ActiveDeploymentRetrieved = "Active API {0} retrieved from deployment \"{1}\" to generate Testflow.";
		public string Add = "Add";
		public string AddActionsAsSharedActionToProject = "Add actions as shared action to project";
		public string AddCurrentRecordDesignator = "Add Current Record Designator";
		public string AddEffectiveDate = "Add Effective Date";
		public string AddEffectiveExpirationRange = "Add Effective Expiration Range";
		public string AddElement = "Add element";
		public string AddHubBusinessKeysToBridge = "Add Hub Business Keys to Bridge";
		public string AddExistingItems = "Add Existing Items";
		public string AddPdfAsRmds = "Add Pdfs and Rmds";
		public string AddExpiryDate = "Add Expiry Date";
		public string AddExportLayout = "Add Export Layout";
		public string AddFieldP0 = "Add field {0}";
		/// <summary>
		/// The argument appears inside single quotes. AddingCapi and AddingSact on the next lines
		/// follow the same pattern, so ("Billing") gives "Adding 'Billing' CAPI File to the
		/// project."
		/// </summary>
		public string AddingActionToCapi = "Adding '{0}' Action to the CAPI File.";
		public string AddingCapi = "Adding '{0}' CAPI File to the project.";
		public string AddingSact = "Adding '{0}' Shared connection to the project.";
		public string AddItemsToViewP0 = "Add item(s) to view {0}";
		public string AdditionalInfoP0 = "Additional Info: {0}";
		/// <summary>
		/// Only help text; nothing here parses it. The pairs it describes look like
		/// "audience=api,prompt=none", and the leading asterisk is part of the displayed text.
		/// </summary>
		public string AdditionalParameters = "*Please enter Parameters in the format ( key=value ) and separated by comma. These Parameters will be made part of request URL as query parameters while requesting token.";
		/// <summary>
		/// {0} and {1} are the two ends joined by "-&gt;" with no spaces. ("Src.Id", "Dst.Id")
		/// gives "Add Link Src.Id-&gt;Dst.Id". AddMapP0P1 and the later RemoveLinkP0P1 and
		/// RemoveMapP0P1 use the same order.
		/// </summary>
		public string AddLinkP0P1 = "Add Link {0}->{1}";
		public string AddMapP0P1 = "Add Map {0}->{1}";
		public string AddNewView = "Add New View";
		public string AddP0 = "Add {0}";
		public string AddParameter = "Add Parameter";
		public string AddRegionP0 = "Add region {0}";
		public string AddRelationship = "Add Relationship";
		public string AddSurrogateKey = "Add Surrogate Key";
		public string SurrogateKey = "SurrogateKey";
		public string AddTables = "Add Entities";
		public string AddVersionNumber = "Add Version Number";
		public string AddViewP0 = "Add view {0}";
		public string MoveViewP0 = "Move view {0}";
		public string AddWorkspace = "Add Workspace";
		/// <summary>
		/// The trailing ": " makes this a prefix. Adm + "Sales" gives "Adm: Sales".
		/// </summary>
		public string Adm = "Adm: ";
		public string ADO_NETP0 = "ADO .NET: {0}";
		public string AdvancedTooltip = "Check this to enable addtional connection information fields in the RequestInfo node.";
		public string AdvancedTransformationsModuleName = "Advanced Transformations";
		public string AgentFailedToRespond = "Agent failed to provide response.";
		public string AgentSwaggerGenerated = "Agent Swagger successfully generated.";
		public string Aggregate = "Aggregate";
		public string AGLCancelBox = "AGL Cancel";
		/// <summary>
		/// The value is spelled differently from the field name, so a text search for one spelling
		/// will not find the other.
		/// </summary>
		public string AggregatePlaeHolder = "AggregatePlaceHolder";
		public string AGLDependencyError = "The target client does not have python and/or Java runtime installed. Please contact your network administrator to have those components enabled.";
		public string AGLHeaderSpanUpdated = "AGL Header Span Updated";
		/// <summary>
		/// Unlike AGLHeaderSpanUpdated above, this variant takes the region name as {0} and wraps
		/// it in single quotes.
		/// </summary>
		public string ACTHeaderSpanUpdated = "Update header span for '{0}'";
		public string AGLRegionAdded = "AGL Region Added";
		public string AGLSelectionTableRegionAdded = "AGL Table Region Added";
		public string ACTSelectionTableRegionAdded = "Auto create table for selected lines";
		/// <summary>
		/// This separator has spaces around the arrow, unlike the "-&gt;" inside AddLinkP0P1:
		/// "Customer" + separator + "Order" gives "Customer -&gt; Order".
		/// </summary>
		public string AliasSeparatorInRelationshipLink = " -> ";
		public string Alignment = "Alignment";
		public string AlignP0 = "Align {0}";
		public string All = "All";
		public string AllTransformations = "All Transformations";
		public string SetTransformations = "Set Transformations";
		public string DocumentPaths = "DocumentPaths";
		public string DataBaseName = "DataBaseName";
		public string DataBaseServerInfo = "DataBase Server Info";
		public string AllItems = "All Items";
		public string AllMessages = "All Messages";
		public string AllServers = "All Servers";
		/// <summary>
		/// The angle brackets set this apart from ordinary item names. The same device is used by
		/// NewWithLtGt, ShowAll, Recent and SelectAll1.
		/// </summary>
		public string AllWithLtGt = "<All>";
		public string AlternateAuditKey = "Alternate Audit Key";
		public string AnchorBetweenP0AndP1 = "Anchor between {0} and {1}";
		/// <summary>
		/// Lowercase joining word, for lists built as "A, B and C".
		/// </summary>
		public string and = "and";
		public string ApiLogFiles = "ApiLog Files";
		public string ApplyElementChangeToOtherEntities = "Apply Element Change to Other Entities";
		public string ApplyMapToAllGroups = "Apply Map to All Groups";
		public string ApplyMapToSimilarlyNamedElementsInAllGroups = "Apply Map to Similarly Named Elements in All Groups";
		public string PleaseProvideAValidPath = "Please provide a valid path.";
		public string ArchiveBuild = "Archive Build";
		public string ArchiveFilePath = "Archive File Path";
		public string AS2Listener = "AS2 Listener";
		/// <summary>
		/// Starts with "(" and needs no leading space from the caller, so a space must already
		/// separate it from the text before it.
		/// </summary>
		public string AsACommaSeparatedList = "(as a comma separated list)";
		public string SelmerelNotification= "Selmerel Notification";
		public string Atl = "Atl";
		public string CatalogFile = "Catalog File";
		public string ChangedDocumentDescription = "Changed Document Description";
		public string AtlExceptions = "ATL exceptions";
		public string AttachedToField = "Attached To Field";
		/// <summary>
		/// Ends with three ASCII dots, not a single ellipsis character; matching on the exact text
		/// depends on that.
		/// </summary>
		public string AttemptingConnection="Attempting Connection...";
		public string AuditKey = "Audit Key";
		public string AutoCreateFieldsForP0 = "Auto create fields for {0}";
		/// <summary>
		/// Count first, target second: (12, "Header") gives "12 Fields Created for Header".
		/// AutoCreateFieldsForP0 on the line before takes only the target.
		/// </summary>
		public string AutoCreateField = "{0} Fields Created for {1}";
		public string AutoDetermineLengthForFieldP0 = "Auto determine length for field {0}";
		public string AutoGenerate = "Auto Generate";
		public string AutoGeneratedIndex = "Auto Generated Index";
		public string AutoGeneratedIndexes = "Auto Generated Indexes";
		public string AutomaticallyCalculateColumns = "Automatically Calculate Columns";
		public string ARoleWithSameNameExists = "A Role with the same name already exists.";
		public string AApiProductWithSameNameExists = "An API Product with same name already exists";
		public string AutoGenerateLayout = "Auto Generate Layout";
		public string AutoGenerateTable = "Auto Generate Table";
		public string AutoLayoutOnStartMessage = "Auto Generate Layout  in progress.";
		/// <summary>
		/// This is a yes/no question. The layout is overwritten only after the caller acts on a
		/// positive answer; this field does nothing itself.
		/// </summary>
		public string AutoLayoutExistingRegionDeletionMessage = "This will overwrite your existing layout. Do you want to continue?";
		public string AutoLayoutFieldCreationError = "{0} failed to create data fields. Increasing header span may resolve this issue.";
		public string AutoLayoutHeaderSpanUpdated = "{0} region header span is updated.";
		/// <summary>
		/// {0} is the number of header rows: (3) gives "...header spanning over 3 rows...". The
		/// sentence has no final period.
		/// </summary>
		public string AutoLayoutHeaderSpanIncreaseIssue = "A suitable pattern could not be found for header spanning over {0} rows. Please define a pattern manually or decrease the header rows";
		public string AutoLayoutHeaderSpanSupported = "Header span is supported only for layouts with fixed Line count.";
		public string AutoLayoutCancelOperation = "The operation was cancelled by the user.";
		public string AutoLayoutPatternIdentifyError = "Auto Generate Layout failed to identify any pattern for main data region. Please define a pattern manually.";
		/// <summary>
		/// {0} names the feature, for example ("Table") gives "Auto Generate Table is only
		/// supported for PDF files."
		/// </summary>
		public string AutoLayoutFileSupport = "Auto Generate {0} is only supported for PDF files.";
		public string AutoLayoutFailedException = "Auto Generate Layout failed to detect any {0} region.";
		public string AutoCreateFieldSingleInstanceWarningMessage = "To use Auto Create Fields feature, please select an area with field values first.";
		/// <summary>
		/// Takes minutes, seconds and milliseconds as three separate arguments. A 75,250 ms run
		/// passed as 1, 15, 250 gives "Total duration: 1 min: 15 sec: 250 ms". The text does no
		/// arithmetic, so the caller must split the duration itself.
		/// </summary>
		public string AutoLayoutTotalTime = "Total duration: {0} min: {1} sec: {2} ms";
		public string AutoLayoutsuccessfulCreationMessage = "{0} created successfully. It contains {1} fields and {2} records.";
		public string AutoLayoutsuccessfulEntityCreationMessage = "{0} created successfully. The region spans from line {1} to line {2}. It contains {3} fields.";
		public string AutoLayoutNoNewChanges = "No new changes detected in {0} region.";
		/// <summary>
		/// {1} is the change list. Each of the next three templates ends with a space, so results
		/// appended back to back stay separated, for example "Region Line count increased to 5 New
		/// field added : Total ".
		/// </summary>
		public string AutoLayoutNewChanges = "Following new changes are detected and updated in {0} region {1} ";
		public string AutoLayoutLineCountUpdate = "Region Line count increased to {0} ";
		public string AutoLayoutPatternUpdate = "Pattern text changed to {0} ";
		public string AutoLayoutNewFieldAdded = "New field added : {0} ";
		/// <summary>
		/// Three arguments are joined by single spaces with no punctuation, so any separator must
		/// come from the values themselves.
		/// </summary>
		public string AutoLayoutWarningInfoMessage = "Warning found when Generating {0} {1} {2}";
		public string AutoLayoutPyhtonScriptErrorMessage = "Errors found when Generating {0} {1}";
		public string AutoLayoutCreateSingleFields = "Auto Create Fields is successful. It contains {0} Fields";
		public string AutoLayoutPopUpTableCreationMessage = "Creating Table regions.";
		public string AutoLayoutPopUpEntityCreationMessage = "Creating Data regions.";
		public string AutoLayoutSelectionTableError = "Auto Generate Table failed to generate any table region. Selecting header while creating table may resolve the issue.";
		public string AS2Setup = "AS2 Setup";
		public string AS2Partner = "AS2 Partner";
		public string AS2Partners = "AS2 Partners";
		public string AS2To = "AS2 To";
		public string AS2From = "AS2 From";
		public string AzureSqlServer = "Azure SQL Server: ";
		public string AzureSynapse = "Azure Synapse: ";
		/// <summary>
		/// The text says "Integration Server API Path" regardless of the product name in the field
		/// name; {0} is the path.
		/// </summary>
		public string LorlaviaServerApiPathP0 = "Integration Server API Path: {0}";
		public string Back = "Back";
		public string BaseUrl = "Base URL";
		public string BasicDatabaseConnectorsModuleName = "Basic Database Connectors";
		public string BasicSourceConnectorsModuleName = "Basic Source Connectors Module";
		public string Batch = "Batch";
		public string BatchPlugins = "Batch Plugins";
		/// <summary>
		/// The trailing newline puts the per-status lines that follow on their own rows. Those are
		/// CompletedSuccessfullytP0n, DidNotRuntP0n, FailedtP0n and TotalTransferstP0n.
		/// </summary>
		public string BatchSummaryn = "Batch Summary:\n";
		public string BIConnectors = "BIConnectors";
		/// <summary>
		/// Statistics labels come in pairs: a "%" caption for the share and a "Count" caption for
		/// the absolute number. Examples are Distinct %/DistinctCount, Duplicates
		/// %/DuplicatesCount, Null %/NullCount and Zero %/ZeroCount.
		/// </summary>
		public string Blank = "Blank %";
		public string BlankCount = "Blank Count";
		/// <summary>
		/// The label gets three spaces before and two after: ("owns") gives "   owns  ". Editing
		/// the spaces changes how far the label sits from the link line.
		/// </summary>
		public string LabelVerbOnRelationshipLink = "   {0}  ";
		/// <summary>
		/// A visible bracket pair shown for an empty alias, so the slot never renders as blank.
		/// </summary>
		public string EmptyAliasPlaceHolder = "[ ]";
		public string BuildingDataModelEntities = "Building data model entities...";
		/// <summary>
		/// Differs from BuildingDataModelEntities only by ending in "." instead of "...";
		/// BuildingRelationships and BuildingRelationships1 pair up the same way.
		/// </summary>
		public string BuildingDataModelEntities1 = "Building data model entities.";
		public string BuildingFromTheSourceLayoutOfTheSetting = "Building from the Source Layout of the Setting";
		public string BuildingRelationships = "Building relationships...";
		public string BuildingQuery = "Building query";
		public string BuildingRelationships1 = "Building relationships.";
		public string CachingStatus = "Cache Status";
		public string CalculatedFieldProperties = "Calculated Field Properties";
		public string CannotRenameABucket = "Cannot rename a bucket";
		public string ContainerMissingFromCPPath = "Container is missing from CP Path";
		public string Caption = "Caption";
		public string CardinalityChange = "Cardinality Change";
		public string CDCModuleName = "CDC";
		/// <summary>
		/// Fields whose names start with Lorlavia show the product display name "Data Pipeline
		/// Builder". It is literal text, not a format item, so renaming the product means editing
		/// each such value separately.
		/// </summary>
		public string LorlaviaArchiveFile = "Data Pipeline Builder Archive File";
		/// <summary>
		/// Two arguments and a trailing space. ("Orders", "(dbo)") gives "Data Pipeline Builder
		/// Bulk Delete for Table Orders (dbo) ".
		/// </summary>
		public string LorlaviaBulkDeleteForTableP0P1 = "Data Pipeline Builder Bulk Delete for Table {0} {1} ";
		public string LorlaviaBulkInsert = "Data Pipeline Builder Bulk Insert";
		public string LorlaviaBulkInsertForP0P1 = "Data Pipeline Builder bulk insert for {0} {1}";
		public string LorlaviaDataMapForP0P1 = "Data Pipeline Builder data map for {0} - {1}";
		/// <summary>
		/// The product name is not written into this value; {0} supplies it, so ("Sales") gives
		/// "Sales Files".
		/// </summary>
		public string LorlaviaFiles = "{0} Files";
		public string DateModified = "Date Modified";
		public string RestApiConnection = "Connection";
		public string GitConnection = "Git Connection";
		public string GitConnectionInfo = "GitConnectionInfo";
		public string CommittedFiles = "Committed Files";
		public string EDIFileNotProvided = "EDI File is not provided.";
		public string NameIsNotProvided = "Name is not provided";
		public string FromIsNotProvided = "'From' is not provided";
		public string ToIsNotProvided = "'To' is not provided";
		public string DestinationIsNotProvided = "Destination URL is not provided";
		public string ReceipentIsNotProvided = "Receipent Certificate is not provided";
		public string SigningIsNotProvided = "Signing Certificate is not provided";
		public string ManageAllowedUsers = "Manage Allowed Users";
		public string BaseUrlIsNotProvided = "Base URL is not provided.";
		public string FromAddressIsNotProvided = "From Address is not provided";
		public string BaseUrlIsNotValidUrl = "Base URL is not valid URL.";
		public string KeyIsNotProvided = "Key is not provided";
		public string ValueIsNotProvided = "Value is not provided";
		public string LorlaviaImportFileForTableP0P1 = "Data Pipeline Builder Import File for Table {0} {1} ";
		/// <summary>
		/// Three arguments: job, end time and result. The text asserts UTC, so the caller must pass
		/// a UTC time. LorlaviaServerP0StartedAtP1UTC on the next line takes only the first two.
		/// </summary>
		public string LorlaviaServerP0EndedAtP1UTC_ResultP2 = "Data Pipeline Builder Server - {0} ended at {1} UTC. Result: {2}";
		public string LorlaviaServerP0StartedAtP1UTC = "Data Pipeline Builder Server - {0} started at {1} UTC";
		public string ChangeConnection = "Change Connection";
		public string ChangeConnection16 = "ChangeConnection";
		public string ChangeFilePathForSharedActionP0 = "Change file path for shared action {0}.";
		public string ChangeMappingMode = "Change Mapping Mode";
		public string ChangeObjectRoleForP0ToP1 = "Change Object Role for {0} to {1}";
		public string ChangeOutput = "ChangeOutput";
		public string ChangeRegistrationDetails = "Change registration details.";
		public string Changeset = "Changeset:";
		public string CheckboxRelationshipKeyConflictControl = "One or more foreign key elements already exist in the child entity. Please select the appropriate action below:";
		public string Child = "Child";
		public string ClearFilter = "Clear Date Filter";
		public string CleanseDataset = "Cleanse Dataset";
		/// <summary>
		/// A trailing digit does not mean a variant of the same text: Child is "Child" but Child1
		/// is "Foreign Keys", and Parent1 further down is "Primary/Unique Keys". Choose fields by
		/// their value, not by the name stem.
		/// </summary>
		public string Child1 = "Foreign Keys";
		public string ForeignKeyOrKeys = "Foreign Key(s)";
		public string ChildElement = "Child Element";
		public string ChildElementName = "Child Element Name";
		public string NewName = "New Name";
		public string ChildElementOverwrite = "Child Element Overwrite";
		public string ResolutionType = "Resolution Type: Add A Foreign Key";
		public string ChildField = "Child Field";
		public string ChooseTables = "Choose Tables";
		public string ChooseTheBaseObjectInAnExistingDataModel = "Choose the base object in an existing data model";
		public string ClickToMoveToPreviousStep = "Click to move to previous step";
		public string ClickToMoveToTheNextStep = "Click to move to the next step";
		public string CloudConnectorsModuleName = "Cloud Connectors";
		/// <summary>
		/// The captions differ from the names: ClusterEvents shows "Server Log" and ClusterJobs
		/// shows "Job Monitor".
		/// </summary>
		public string ClusterEvents = "Server Log";
		public string ClusterJobs = "Job Monitor";
		public string ClusterSettings = "Cluster Settings";
		public string CobolCopybook = "Cobol Copybook";
		public string CobolCopybook1 = "CobolCopybook";
		public string CodeLookup = "Code Lookup";
		public string Column = "Column";
		public string ColumnNames = "Column Name(s)";
		/// <summary>
		/// Holds a lone "{", so passing it to string.Format as the format throws FormatException.
		/// It is only usable by concatenation; CurrentMappingSet has the same limit.
		/// </summary>
		public string Columns = "Columns { ";
		public string CommandCompletedSuccessfully = "Command completed successfully.";
		public string CommandDidNotGenerateAnyDataRecords = "Command did not generate any data records.";
		public string CommandLineModuleName = "Command Line Interface";
		public string Comment = "Comment";
		/// <summary>
		/// The label is exactly 22 characters, and the labels of DidNotRuntP0n, FailedtP0n and
		/// TotalTransferstP0n are padded with spaces to the same 22 before the tab. "Failed"
		/// carries 16 spaces, so the counts line up in a column.
		/// </summary>
		public string CompletedSuccessfullytP0n = "Completed successfully\t{0}\n";
		public string ComponentSeparator = "Component separator";
		public string CompositeParsing = "CompositeParsing";
		public string ConfigFilePath = "Config File Path";
		public string ConfigureServer = "Configure Server";
		public string ConflictType = "Conflict Type";
		public string Connecting = "Connecting...";
		public string Redirecting = "Redirecting...";
		public string Connect = "Connect";
		/// <summary>
		/// {0} is the connection and {1} the path, and both sit between commas in the sentence.
		/// </summary>
		public string ConnectionP0UsedInFilePathP1IsNotSetupProperly = "Cloud Connection, {0}, used in file path {1} is not setup properly.";
		public string P0IsNotSet = "{0} is not set.";
		public string ReportModelConnectsToACloudStorageProvider = "Report model connects to a Cloud storage provider. Cloud paths are only supported for report models that are part of a project with shared Cloud connections";
		/// <summary>
		/// Values ending in " - " are title prefixes: ConnectionProperties + "Orders" gives
		/// "Connection Properties - Orders". The same shape is used by EventInfos,
		/// ServerAdministration, ServerInfo, ServerProfiles and SqlServerCE.
		/// </summary>
		public string ConnectionProperties = "Connection Properties - ";
		public string ConnectionURLNotProvided = "Connection URL not provided.";
		public string ConnectToDateDimension = "Connect to date dimension";
		public string ConnectToTimeDimension = "Connect to time dimension";
		public string ExtractElements = "Extract Elements";
		public string ConnectToServer = "Connect to Server";
		public string Continuous = "Continuous";
		public string Copy = "Copy";
		public string CopyElements = "Copy Elements";
		public string CopyingSourceFilesToServerStagingDirectoryP0 = "Copying source file(s) to server staging directory {0}.";
		/// <summary>
		/// CopyOf has no space and suits identifiers: "CopyOf" + "Sales" gives "CopyOfSales". The
		/// next field, CopyOf1, gives the readable "Copy of Sales".
		/// </summary>
		public string CopyOf = "CopyOf";
		public string CopyOf1 = "Copy of ";
		public string CopyTable = "Copy Table";
		public string CopyTableP0 = "Copy Table: {0}";
		public string CopyTerminatedByUser_TransferNotStarted = "Copy terminated by user. Transfer not started.";
		public string CopyTerminatedDueToError_P0 = "Copy terminated due to error. {0}";
		public string CopyToClipboard = "Copy to Clipboard";
		public string CouldNotLoadEditorControlForTemplateP0P1 = "Could not load editor control for template '{0}':{1}";
		/// <summary>
		/// Starts with two spaces and a parenthesis, so it can trail an option caption without
		/// further padding.
		/// </summary>
		public string CreateANewTableAndOverwriteIfOneExists="  (Create a new table and overwrite if one exists)";
		public string CreateNewFolder = "Create New Folder:  ";
		public string FolderName = "Folder Name:  ";
		public string FolderLabel = "Folder:  ";
		public string CreateRelationshipP0P1 = "Create relationship {0}->{1}";
		public string createStarSchema = "create star schema";
		public string CreatingCDCTableScripts = "Creating CDC table scripts...";
		public string CreatingDatabaseSequenceP0 = "Creating database sequence {0}.";
		public string CreatingDestinationSchema = "Creating scripts for destination schema...";
		public string CreatingIndexOnTemporaryTableForSCD = "Creating index on temporary table for SCD.";
		/// <summary>
		/// {0} is glued to "table", so argument 0 must carry its own trailing space or be empty.
		/// ("temp ", "T1") gives "Creating temp table T1. " and ("", "T1") gives "Creating table
		/// T1. ". P2CreatingP0tableP1 further down follows the same rule.
		/// </summary>
		public string CreatingP0tableP1 = "Creating {0}table {1}. ";
		public string CreatingParameterFile = "Creating file for parameters...";
		public string CreatingTemporaryTableForListLookupP0 = "Creating temporary table for list lookup {0}.";
		public string CreatingTemporaryTableForSCD = "Creating temporary table for SCD.";
		public string CreatingTemporaryTable = "Creating temporary table.";
		public string CreationOfBucketsIsntAllowed = "Creation of buckets isn't allowed";
		public string CRMModuleName = "CRM";
		public string Culture = "Culture";
        public string CurrentField = "Current Field";
        /// <summary>
        /// The relative-period labels come in families (This/Next/Previous Week, Month, Quarter,
        /// Year and their Fiscal forms). Each is a separate field, so a translation must cover each
        /// one.
        /// </summary>
        public string CurrentFiscalQuarter = "Current Fiscal Quarter";
		public string CurrentFiscalYear = "Current Fiscal Year";
		public string CurrentLineAndColumnPositionInCommandPanel = "Current line and column position in command panel";
		public string CurrentlyConnectedDatabase = "Currently connected database";
		public string CurrentlyConnectedServer = "Currently connected server";
		public string CurrentlyConnectedHost = "Currently connected host";
		public string ChangeDataCaptureStatusChanged = "Changed Data Capture (CDC) status changed.";
		/// <summary>
		/// Ends with a lone "{"; like Columns, it cannot be the format argument of string.Format
		/// without throwing FormatException.
		/// </summary>
		public string CurrentMappingSet = "(Current Mapping Set {";
		public string CurrentValue = "Current Value";
		public string CustomApi = "Custom API";
		public string Cut = "Cut";
		public string Daily = "Daily";
		/// <summary>
		/// When a value equals its own field name, it reads as an identifier rather than a
		/// sentence. Changing such a value changes any exact-text comparison made against it.
		/// </summary>
		public string DailyScheduleEveryDayInvalidStartTime = "DailyScheduleEveryDayInvalidStartTime";
		public string Data = "Data";
		public string DATA_TYPE = "DATA_TYPE";
		public string Database = "Database";
		public string DatabaseName = "Database Name";
		public string DatabaseAction = "Database Action";
		public string DatabaseConnection = "Database Connection";
		public string DatabaseConnectionInfo = "Database Connection Info";
		public string DatabaseConnectorsModuleName = "Additional Database Connectors";
		/// <summary>
		/// The DataBaseInfo_ captions are plain nouns with no colon, unlike the colon-terminated
		/// labels (Database1 "Database:", ServerName "Server Name:") used for reports.
		/// </summary>
		public string DataBaseInfo_Database = "Database";
		public string DataBaseInfo_NetworkUser = "Network User";
		public string DataBaseInfo_Provider = "Provider";
		public string DataBaseInfo_Server = "Server";
		public string DataBaseInfo_User = "User";
		public string DataBaseInfo_Keyspace = "Keyspace";
		public string DatabaseModel = "DatabaseModel";
		public string DatabaseProvider = "Database Provider";
		public string Role = "Role";
		public string DatabaseReverseEngineeringCompletedSuccessfully = "Database reverse engineering completed successfully.";
		public string DatabaseReverseEngineeringCanceledByUser = "Database reverse engineering was canceled by user.";
		public string UpdatingLayout = "Updating Layout...";
		public string DatabaseTableRecords = "Database Table Records";
		public string DatabaseTableStructure = "Database Table Structure";
		public string DatabaseUpdateConditions = "Database Update Conditions";
		public string DataElementSeparator = "Data element separator";
		public string DataFileLocation = " Data File Location";
		/// <summary>
		/// Differs from Dataflow1 ("Dataflow") only by the leading '&amp;'. Code that compares
		/// against the plain word must use the twin, because the ampersand is part of this value.
		/// </summary>
		public string Dataflow = "&Dataflow";
		public string RawVault = "Raw Vault";
		public string BusinessVault = "Business Vault";
		public string DataflowJob = "Dataflow Job";
		public string ApiEndpoint = "API Endpoint";
		public string DataflowModuleName = "DataflowModule";
		public string DataflowParameters = "Dataflow Parameters";
		public string DataflowToolBar = "Dataflow ToolBar";
		public string DataMappingOptions = "Data Mapping Options";
		public string DataMarts = "Data Marts";
		public string DataMartSettings = "Data Mart Settings";
		public string DataMartSettingsFor = "Data Mart Settings for ";
		public string DataModel = "DataModel";
		/// <summary>
		/// DataModel1 is "&amp;Data Model" with a space, while DataModelDiagram is "&amp;DataModel"
		/// without one. The three ampersand captions here are not interchangeable.
		/// </summary>
		public string DataModel1 = "&Data Model";
		public string VirtualModel = "&Virtual Model";
		public string DataModelDiagram = "&DataModel";
		public string DataModelDocumentVirtual = "DataModelDocumentVirtual";
		public string DataModelFilePathMustBeProvided = "Data model file path must be provided.";
		/// <summary>
		/// The fixed Facts and Dimensions texts say "in ADM Database", while the parameterized
		/// DataModelThisDropdownShowsTablesMarkedAsP0 says "in data model". Formatting the template
		/// with "Facts" does not reproduce this line.
		/// </summary>
		public string DataModelThisDropdownShowsTablesMarkedAsFacts = "(This dropdown shows tables marked as Facts in ADM Database.)";
		public string DataModelThisDropdownShowsTablesMarkedAsP0 = "(This dropdown shows tables marked as {0} in data model.)";
		public string DataModelThisDropdownShowsTablesMarkedAsDimensions = "(This dropdown shows tables marked as Dimensions in ADM Database.)";
		public string DataModelThisDropdownShowsLoadableEntities = "(This dropdown shows all loadable entities in data model.)";
		/// <summary>
		/// The parameter name is wrapped in angle brackets: ("page") gives "Pagination Parameter
		/// &lt;page&gt; not found in the response headers."
		/// </summary>
		public string PaginationParameterNotFoundInResponseHeadersP0 = "Pagination Parameter <{0}> not found in the response headers.";
		public string DataModelModuleName = "Data Model";
		/// <summary>
		/// The leading space and the Name=value form let this be appended to an existing
		/// description: ("Sales") gives " Virtual Database=Sales". DatabaseP0 on the next line
		/// gives " Database=Sales".
		/// </summary>
		public string VirtualDatabaseP0 = " Virtual Database={0}";
		public string DatabaseP0 = " Database={0}";
		public string DataModelPage = "DataModelPage";
		public string DataModelType = "DataModelType";
		public string Dataprep = "Dataprep";
		public string Dataprep1 = "&Dataprep";
		public string DataPreparation = "Data Preparation";
		public string DataQuality = "Data Quality";
		public string DataQualityAndProfilingModuleName = "Data Quality and Profiling";
		public string DataQualityProfileSplitterHeight = "Data Quality Profile Splitter Height";
		public string DataQualityRule = "Data Quality Rule";
		public string DataQualityRuleNoSpace = "DataQualityRule";
		public string DataQualityStatisticsByRule = "Data Quality Statistics By Rule - ";
		public string DataSource1 = "DataSource1";
		public string DataSources = "Data Sources";
		public string DataTableLoadingOptions = "Data Table Loading Options";
		public string DataTransferProfile_prof = "Data Transfer Profile (*.prof)";
		public string DataType = "Data Type";
		public string DataType1 = "DataType";
		/// <summary>
		/// Date carries a colon ("Date:") and Date1 further down does not; pick the one that
		/// matches the layout.
		/// </summary>
		public string Date = "Date:";
		public string dateOrTimestamp = "date or timestamp";
		/// <summary>
		/// Three arguments: server, database and user. ("h1", "SALES", "admin") gives "DB2 -
		/// Legacy: h1. DB: SALES User: admin.". The _UserP1 form drops the database. The Oracle and
		/// Teradata templates follow the same argument order, and Teradata uses ";" after the
		/// server.
		/// </summary>
		public string DB2LegacyP0_DBP1UserP2 = "DB2 - Legacy: {0}. DB: {1} User: {2}.";
		public string DB2LegacyP0_UserP1 = "DB2 - Legacy: {0}. User: {1}.";
		public string DBCName = "DBCName:";
		public string DbSyncUpdates = "DbSync Updates";
		public string DbType = "Db Type";
		public string Default = "Default";
		public string DefaultValue = "Default Value";
		public string DefaultContextMenu_AutoHide = "Auto-Hide";
		public string DefaultContextMenu_Dockable = "Dockable";
		public string DefaultContextMenu_Floating = "Floating";
		public string DefaultContextMenu_Hide = "Hide";
		public string DefaultContextMenu_TabbedDocument = "Tabbed Document";
		public string DefaultDriverAttributes = "Default Driver Attributes";
		public string DefaultLayoutBuildingUsingSourceLocation = "Default Layout Building using source location";
		/// <summary>
		/// All uppercase. Comparisons with ordinal string equality treat "Default" as a different
		/// profile name.
		/// </summary>
		public string DefaultServerProfileName = "DEFAULT";
        public string ParameterPath = "Parameter Path";
        /// <summary>
        /// The leading space is part of the value, so trimming it before comparing changes the
        /// match.
        /// </summary>
        public string DefaultRestErrorHandler= " <Default>";
        public string DefineExtractionSettingForReport = "Define extraction setting for report";
		public string Delete = "Delete";
		public string DeleteConnection = "Delete Connection";
        public string Deleted = "Deleted";
		public string DeleteElementAndSubsequentDestinations = "Delete element and subsequent destinations";
		public string DeleteP0 = "Delete {0}";
        public string RenameP0ToP1 = "Rename {0} to {1}";
        /// <summary>
        /// The template has two items even though the name mentions one. ("Sort1", true) gives
        /// "Exclude action Sort1 from being pushed down set to True", because bool.ToString()
        /// yields "True".
        /// </summary>
        public string ExcludeActionFromPushdownP0 = "Exclude action {0} from being pushed down set to {1}";
        public string SetActionP0ToLocal = "Set action {0} to local";
        public string SaveActionP0AsSharedAction = "Save action {0} as shared action";
        public string RemoveP0 = "Remove {0}";
        public string MapP0ToNewElementP1 = "Map {0} to new element {1}";
        public string RemoveElementP0 = "Remove element {0}";
        public string RemoveElements = "Remove elements";
        public string RemoveMultipleElements = "Remove multiple elements";
        public string RemoveAllElementsInP0 = "Remove all elements in {0}";
        /// <summary>
        /// Joins two parts with a dot: ("Orders", "Id") gives "Orders.Id".
        /// </summary>
        public string ElementPathP0P1 = "{0}.{1}";
        public string RemoveAllInboundMapsForP0 = "Remove all inbound maps for {0}";
        public string PasteLayout = "Paste Layout";
        public string RemoveObjectP0 = "Remove object {0}";
        public string RemoveMapP0P1 = "Remove Map {0}->{1}";
        public string RemoveLinkP0P1 = "Remove Link {0}->{1}";
        public string ModifyP0 = "Modify {0}";
        public string Variables = "Variables";
        public string HideTreeNodesForP0 = "Hide tree nodes for {0}.";
        public string RemoveItemsFromViewP0 = "Remove item(s) from view {0}";
        public string ChangeCurrentViewToP0 = "Change current view to {0}";
        public string MoveItemsInViewP0 = "Move items in view {0}";
        public string RemoveViewP0 = "Remove view {0}";
        /// <summary>
        /// No space before the number, so ViewP0 with 2 gives "View2"; that suits generated default
        /// names.
        /// </summary>
        public string ViewP0 = "View{0}";
        public string RenameViewP0ToP1 = "Rename view {0} to {1}";
        public string Paste = "Paste";
        public string FlowLevelFunctions = "Flow Level Functions";
        public string SetsTheFlowVariableToTheSpecifiedValue = "Sets the flow variable to the specified value.";
        /// <summary>
        /// Inside a set accessor, the implicit parameter named value hides this field, so any
        /// property setter in LocLiterals must write this.value to reach it. The field value12
        /// further down holds the same text.
        /// </summary>
        public string value = "value";
        public string SetsTheFlowVariableToTheMinimumOfTheCurrentValueAndTheSpecifiedValue = "Sets the flow variable to the minimum of the current value and the specified value.";
        public string SetsTheFlowVariableToTheMaximumOfTheCurrentValueAndTheSpecifiedValue = "Sets the flow variable to the maximum of the current value and the specified value.";
        public string IncrementsTheFlowVariableByOne = "Increments the flow variable by one.";
		public string ErrorMessage = "ErrorMessage";
		public string ErrorWarningOrInfo = "ErrorWarningOrInfo";
        /// <summary>
        /// ErrorP0, ErrorP0n and ERRORP0n are distinct fields because C# names are case-sensitive.
        /// They differ in text too: "Error : " with a space before the colon, an added newline, and
        /// "ERROR:  " with two spaces after the colon.
        /// </summary>
        public string ErrorP0 = "Error : {0}";
		public string ReplaceParameters = "Replace Parameters";
		public string MergeEntities = "Merge Entities" ;
		public string RemoveElementFromMultipleEntities = "Remove Element from Multiple Entities." ;
		public string RemoveAllRelationships = "Remove All Relationships" ;
		public string ResetAllPrimaryKeys = "Reset All Primary Keys";
		public string IdentifyPrimaryKeys = "Identify Primary Keys";
		public string IdentifyForeignKeys = "Identify Foreign Keys";
		public string CopyDatabaseTables = "Copy Database Tables";
		public string TruncateAllTables = "Truncate All Tables";
		public string DataModelUnion = "Data Model Union";
		public string DataModelConsolidation = "Data Model Consolidation";
		/// <summary>
		/// {0} is used twice, so three arguments fill four slots. ("Orders", "Qty", "Quantity")
		/// gives "Rename Orders.Qty to Orders.Quantity".
		/// </summary>
		public string RenameP0_P1ToP0_P2 = "Rename {0}.{1} to {0}.{2}";
		public string PrimaryKeyFieldP0AddedToP1 = "Primary key field {0} added to {1}";
        public string PrimaryKeyFieldP0ToggledInP1 = "Primary key field {0} toggled in {1}";
		public string DeleteElementP0 = "Delete element {0}";
		public string DeleteExportLayout = "Delete Export Layout";
		public string DeleteField = "Delete field";
		public string DeleteRegionP0 = "Delete region {0}";
		public string DeleteRelationshipP0P1 = "Delete relationship {0}->{1}";
		public string DeletingDataFromP0 = "Deleting data from {0}";
		public string DeployedJob = "Deployed Job";
		public string Deployment = "Deployment";
        public string FileTransfer = "File Transfer";
        public string DeploymentFiles = "Deployment Files";
		public string DeploymentLog = "Deployment Log";
		public string DeploymentLogForP0 = "Deployment log for {0}";
		public string DeploymentP0 = "Deployment - {0}";
        public string FileTransferP0 = "File Transfer - {0}";
        public string DeploymentConfigP0 = "Deployment Config- {0}";
        public string Description = "Description";
		public string Destination = "Destination";
		public string DestinationConnectorsModuleName = "Destination Connectors Module";
		public string DestinationDirectory = "Destination Directory";
		public string DestinationField = "Destination Field";
		public string DestinationFields = "Destination Fields";
		public string DestinationRecord = "Destination Record";
		public string DestinationRules = "Destination Rules";
		public string DestinationType = "Destination Type";
		public string DetailsOfTheP0 = "Details of the {0}";
		public string Diagram = "Diagram";
		public string DiagramToolbar = "DiagramToolbar";
		/// <summary>
		/// The label "Did not run" is padded to 22 characters before the tab so its count lines up
		/// with the other summary lines.
		/// </summary>
		public string DidNotRuntP0n = "Did not run           \t{0}\n";
		public string DimDate1 = "DateDimension";
		public string DimTime1 = "TimeDimension";
		/// <summary>
		/// Inside LocLiterals, the simple name Directory resolves to this string field before the
		/// System.IO type from the using directive. Code added to any part of this class must write
		/// System.IO.Directory. File, Path, Type, Action, Attribute, TimeSpan, Boolean, Index and
		/// Calendar hide their framework types the same way.
		/// </summary>
		public string Directory = "Directory";
		public string DirectoryToDelete = "Directory to Delete";
		public string DisableIdentityGenerationOnP0 = "Disable identity generation on {0}";
        public string DisableIndexesOnTableP0 = "Disable indexes on table {0}";
		public string DisablingIndexesOnTableP0 = "Disabling indexes on table {0}";
		public string Distinct = "Distinct %";
		public string DistinctCount = "Distinct Count";
		public string DistinctParameter = "Distinct Parameters";
		public string DistinctParameterAndConsolidated = "Distinct And Consolidated Parameters";
		public string DistinctValueExpression = "Distinct Value Expression";
		/// <summary>
		/// Pre-DML (PreDMLSQLCommands) and Post-DML (PostDMLSQLCommands) captions go with this one.
		/// Their hyphenated texts differ from this unhyphenated one.
		/// </summary>
		public string DMLSQLCommands = "DML SQL Commands";		
		public string DontHaveASerialNumberClickHereToGetAnEvaluationKey = "Don't have a serial number?  Click here to get an evaluation key.";
		public string DoThisForAllItems = "Do this for all items";
		public string DotNetApisModuleName = ".Net APIs";
		/// <summary>
		/// The argument comes first, then a newline, then the question: ("Collection changed")
		/// gives two lines. CollectionNotExistsDoYouWantToKeppExistingLayout writes the same
		/// question with a fixed first line.
		/// </summary>
		public string DoYouWantToKeppExistingLayout = "{0}\nDo you want to keep existing layout?";
		public string CollectionNotExistsDoYouWantToKeppExistingLayout = "Collection does not exist.\nDo you want to keep existing layout?";
		/// <summary>
		/// The effectivity satellite messages are in step order: create the temp table, insert
		/// active records into it, insert into the satellite, expire active records, then drop the
		/// temp table.
		/// </summary>
		public string CreateTempTableForEffectivitySatellite = "Create temp table for effectivity satellite.";
		public string InsertIntoEffectivitySatelliteTempTable = "Inserting active records into temp table for effectivity satellite.";
		public string InsertIntoEffectivitySatellite = "Inserting active records into effectivity satellite.";
		public string ExpiringActiveRecords = "Expiring active records.";
		public string DropEffectivitySatelliteTempTable = "Dropping temp table for effectivity satellite.";
		/// <summary>
		/// The file name is wrapped in escaped double quotes: ("a.csv") gives: File "a.csv" already
		/// exists, do you want to replace it?
		/// </summary>
		public string DoYouWantToReplaceTheFile = "File \"{0}\" already exists, do you want to replace it?";
		public string DoYouWantToSaveThisFileP0 = "Do you want to save the file {0}?";
		public string DriverFieldValue = "Driver Field Value";
		public string DroppingDatabaseSequenceP0 = "Dropping database sequence {0}.";
		public string DroppingStagingTable = "Dropping staging table";
		public string Staging = "Staging";
		public string DeleteRequest = "DeleteRequest";
		public string DroppingStagingTableP0 = "Dropping staging table {0}";
		public string CreatingStagingTableP0 = "Creating staging table {0}";
		public string InsertingDataIntoStagingTable = "Inserting data into staging table {0}";
		public string SequenceUpdateCommands = "Sequence Update Commands";
		public string PostDMLSQLCommands = "Post-DML SQL Commands";
		public string PleaseEnterAValidStringForPageFilter = "Please Enter A Valid String For Page Filter";

		public string EnablingIndexesOnTableP0 = "Enabling indexes on table {0}";
		public string UpsertingMergingDataInP0 = "Upserting/Merging data in {0}";
		public string UpdatingDataInP0 = "Updating data in {0}";
		public string UpdatingCdcTable = "Updating data in Change Data Capture Tables";
		public string InsertingDataInP0 = "Inserting data in {0}";
		public string InsertingDataIntoP0 = "Inserting data into {0}";
		public string DroppingTemporaryTableForListLookupP0 = "Dropping temporary table for list lookup {0}.";
		public string DroppingTempTable = "Dropping temp table.";
		public string Duplicates = "Duplicates %";
		public string DuplicatesCount = "Duplicates Count";
		public string Duration = "Duration";
		public string EdiCustomRepository = "Edi Custom Repository";
		public string EDIDestination = "EDI Destination";
		public string EdiModuleName = "EDIConnect";
        /// <summary>
        /// Each edit caption has a plain form and a P0 form that appends " ({0})": ("Orders") gives
        /// "Edit Parameters (Orders)". The Input Layout and Output Layout pairs follow the same
        /// pattern.
        /// </summary>
        public string EditRestParameters = "Edit Parameters"; 
        public string EditRestParametersP0 = "Edit Parameters ({0})";
        public string EditInputLayout = "Edit Input Layout";
        public string EditInputLayoutP0 = "Edit Input Layout ({0})";
        public string EditOutputLayout = "Edit Output Layout";
        public string EditOutputLayoutP0 = "Edit Output Layout ({0})";
		public string Edit1 = "Edit";
		public string EditExportLayout = "Edit Export Layout";
		public string EditField = "Edit field properties";
		public string EditIndex = "Edit Index";
		public string Editing = "Editing:";
		/// <summary>
		/// The argument appears inside angle brackets: ("Customer") gives "Editing elements for
		/// &lt;Customer&gt;". EditingServerProfileP0 uses the same brackets.
		/// </summary>
		public string EditingElementsForP0 = "Editing elements for <{0}>";
		public string EditingMapForField = "Editing Map for Field: ";
		public string EditingServerProfileP0 = "Editing Server Profile <{0}>";
        public string NoServerProfileSelected = "No Server Profile selected";
		public string EditingValueFor = "Editing Value for ";
		public string EditOptions = "Edit report options";
		public string EditorPagesAreNotSpecifiedForTemplateTypeP0 = "Editor pages are not specified for template type '{0}'.";
		/// <summary>
		/// The argument is wrapped in escaped double quotes, so ("Orders") gives: Edit "Orders".
		/// </summary>
		public string EditP0 = "Edit \"{0}\"";
		public string EdiTradePartnerProfile = "Edi Trade Partner Profile";
		public string EditRegion = "Edit region properties";
		public string EditRule = "Edit Rule";
		public string ElapsedTime = "Elapsed time";
		public string Element = "Element";
		public string ELTModuleName = "ELT";
		/// <summary>
		/// Empty and Empty2 differ only in letter case ("&lt;empty&gt;" and "&lt;Empty&gt;"), so an
		/// ordinal comparison treats them as different values.
		/// </summary>
		public string Empty = "<empty>";
		public string Empty2 = "<Empty>";
        public string EnableIdentityGenerationOnTableP0 = "Enable identity generation on table {0}";
        public string EnableIndexesOnTableP0 = "Enable indexes on table {0}";
		public string Encoding1 = "Encoding:";
		public string Ended = "Ended";
		public string EndMailSent = "End mail sent";
		public string entireFile = "entire file";
		public string Entities = "Entities";
		public string EntityLayout = "EntityLayout";
		public string EntityLayoutVerificationForFE = "EntityLayoutVerificationForFE";
		public string EntityMapSettings = "Entity Map Settings";
		public string EntityMapSettingsForP0 = "Entity Map Settings for {0}";
		public string EntitySettings = "Entity Settings";
		public string EntitySettingsFor = "Entity Mappings";
		public string Error = "Error";
		public string Error1 = "Error %";
		public string ErrorConnectingToTheProvider = "Error connecting to the provider.";
		public string ErrorImportingCapi = "Error importing the CAPI file. Please verify the XML files.";
		/// <summary>
		/// The trailing space lets an exception message be appended directly after the sentence.
		/// </summary>
		public string ErrorCopyingSourceFileP0ToLocalStagingDirectory="Error copying source file {0} to local staging directory. ";
		public string ErrorCount = "Error Count";
		public string ErrorCount1 = "ErrorCount";
		public string ErrorCreatingDirectory = "Error creating directory";
		public string ErrorCreatingFolderP0P1DoYouWantToRetry = "Error creating folder {0}\n{1}\nDo you want to retry?";
		public string ErrorDeletingTheFile = "Error deleting the file";
		/// <summary>
		/// A two-part "{0} - {1}" layout: ("S3", "Access denied") gives "S3 - Access denied".
		/// </summary>
		public string CloudConnectionError = "{0} - {1}";
		public string ConnectionNotAvailableP0 = "{0} connection not available.";
		public string ErrorDescriptionP0 = "Error Description : {0}";
		public string ErrorInCheckingAndCreatingRegistryForTheQBOEAccessP0 = "Error in checking and creating registry for the QBOE access :{0}";
		public string ErrorInExpression_P0 = "Error in expression. {0}";
		public string ErrorMessage1 = "Error Message";
		public string ErrorOrStatusMessage = "Error or status message.";
		public string ErrorP0n = "Error : {0}\n";
		public string ERRORP0n = "ERROR:  {0}\n";
		public string ErrorPastingFile = "Error pasting file";
		public string ErrorPastingFileP0P1DoYouWantToRetry = "Error pasting file {0} - {1} Do you want to retry?";
		/// <summary>
		/// Captions for an error prompt that offers to ignore all, ignore once or retry.
		/// ErrorPastingFileP0P1DoYouWantToRetry and ErrorCreatingFolderP0P1DoYouWantToRetry are the
		/// matching questions.
		/// </summary>
		public string ErrorOccured = "Error Occured";
		public string IgnoreAll = "Ignore all";
		public string Ignore = "Ignore";
		public string Retry = "Retry";
		public string ErrorReadingSourceDataModel = "Error Reading Source Data Model.";
		public string ErrorReadingTableSchema = "Error reading table schema.";
		public string ErrorRenamingTheFile = "Error renaming the file";
		public string Errors = "Errors";
		public string ErrorStartingJob_P0 = "Error starting job. {0}";
		public string EventDrivenDataflow = "Event Driven Dataflow";
		public string EventInfos = "Event Infos - ";
		public string EventListener = "Event Listener";
		public string EventListeners = "Event Listeners - ";
		public string EventSubscribers = "Event Subscribers - ";		
		public string ExceptionClassNameP0 = "Exception Class Name: {0}";
		public string ExceptionMessageP0 = "Exception Message: {0}";
		/// <summary>
		/// Ends in "\r\n", while most of the newline-terminated templates in this part end in "\n"
		/// alone. Code that splits on line breaks must accept both.
		/// </summary>
		public string ExceptionTypern = "Exception type: \r\n";
		public string ExecutingQueryForSourceP0 = "Executing query for source {0}.";
		public string Exit = "Exit";
		/// <summary>
		/// The trailing space makes this a prefix for a date string: Expires + "soon" gives
		/// "Expires soon".
		/// </summary>
		public string Expires = "Expires ";
		public string Explanation = "Explanation";
		public string Export = "Export";
		public string ExportLogs = "Export Log";
		public string ExportLayoutEditor = "Export Layout Editor";
		public string ExportLayoutEditor1 = "ExportLayoutEditor";
		public string ExportProfileToExcel = "Export Profile to Excel";
		public string ExportSourceRecordsToCSVFile = "Export Source Records to CSV File";
		public string ExportSourceRecordsToExcel = "Export Source Records to Excel";
		public string Expression = "Expression";
		public string ExpressionCannotBeNull = "Expression cannot be null.";
		public string Extend = "&Extend";
		public string Factory = "Factory";
		public string Failed = "Failed";
		/// <summary>
		/// "% Failed" and "% Passed" put the percent sign first, unlike "Blank %" and "Error %",
		/// which put it last.
		/// </summary>
		public string Failed1 = "% Failed";
		public string FailedToRetrieveBucketList = "Failed to retrieve bucket list: ";
		public string FailedToStart = "Failed to start";
		public string FailedToStartEmailSent = "Failed to start email sent";
		/// <summary>
		/// "Failed" plus 16 spaces fills the same 22-character width as the other summary labels.
		/// </summary>
		public string FailedtP0n = "Failed                \t{0}\n";
		public string Exist = "Existing";
		public string Integer = "Integer";
		public string String = "String";
		/// <summary>
		/// Within LocLiterals this field hides System.Boolean, so Boolean.Parse written inside the
		/// class binds to the string and does not compile. Use bool or System.Boolean there.
		/// </summary>
		public string Boolean = "Boolean";
		public string Real = "Real";
		public string Field = "Field";
		/// <summary>
		/// Field_P0 and Field1 produce the same result by two routes: string.Format(Field_P0, 3)
		/// and Field1 + 3 both give "Field_3".
		/// </summary>
		public string Field_P0 = "Field_{0}";
		public string Field1 = "Field_";
		/// <summary>
		/// Field2 ends with a space and Field3 also starts with one, so Field3 can follow other
		/// text without a separator: "Source" + Field3 + "Amount" gives "Source Field : Amount".
		/// </summary>
		public string Field2 = "Field : ";
		public string Field3 = " Field : ";
		public string FieldLevelDataProfile = "Field Level Data Profile - ";
		public string FieldName = "Field Name";
		public string FieldP0NotFoundInP1 = "Field {0} not found in {1}";
		public string FieldProfileSplitterWidth = "Field Profile Splitter Width";
		public string FieldProperties = "Field Properties";
		public string FieldStatisticsLevel = "Field Statistics Level";
		public string FieldtoField = "Field-to-Field";
		/// <summary>
		/// Within LocLiterals this field hides System.IO.File, even though System.IO is imported.
		/// File.Exists inside the class does not compile; write System.IO.File.Exists.
		/// </summary>
		public string File = "File";
		public string File0AlreadyExistsIn1 = "File {0} already exists in {1}. Do you want to replace it?";
		/// <summary>
		/// The argument goes at the end, after the sentence: ("x.csv") gives "Invalid file path or
		/// file does not exist x.csv".
		/// </summary>
		public string File0DoesNotExist = "Invalid file path or file does not exist {0}";
		public string FileP0AlreadyExists = "File {0} already exists";
        public string FileDoesNotExistInRequest = "Request does not contain file to be uploaded.";
		/// <summary>
		/// The two "already exists" templates place the argument differently: "{0} file already
		/// exists." gives "CSV file already exists.", while FileAlreadyExist gives "File a.csv
		/// already exists.".
		/// </summary>
		public string FileAlreadyExisits = "{0} file already exists.";
		public string FileAlreadyExist = "File {0} already exists.";
		public string FileAlreadyExists = "File already exists";
		public string FileContextIsNull = "File context is null";
		public string FileDoesNotExist = "File does not exist";
		public string CertificateIsNotSelected = "Certificate is not Selected"; 
		public string FileExportedSuccessfully = "Export was successful.";
		public string FileLocation = "File Location";
		public string FileLocation1 = "File Location:";
		/// <summary>
		/// FileName ends in ": " for use as a prefix, FileName1 is the one-word "Filename", and
		/// FileName2 is "File Name"; the three are not interchangeable.
		/// </summary>
		public string FileName = "File Name: ";
		public string FileName1 = "Filename";
		public string FileName2 = "File Name";
		public string ScheduledJobID = "Scheduled Job ID";
		public string FileP0CopiedToStagingDirectory = "File {0} copied to staging directory.";
		public string FilePath = "FilePath";
		public string FilePathP0UsesSharedCloudConnectionHoweverFileContextIsNull = "File path {0} uses shared cloud connection. However, file context is null.";
		public string FileSourceConnectorsModuleName = "File Source Connectors";
		public string FileToBeRenamed = "File to be Renamed";
		public string FileToDelete = "File to Delete";
		/// <summary>
		/// The concatenated form and the template give the same text: Filter + "x" equals
		/// string.Format(FilterP0, "x"), both "Filter : x".
		/// </summary>
		public string Filter = "Filter : ";
		public string Filtered = " (Filtered...)";
		public string FilterExpression = "Filter Expression";
		public string FilterP0 = "Filter : {0}";
		public string FileNode = "FileNode";
        public string FileFilter = "File filter (e.g. *.txt):";
        public string DocumentNode = "DocumentNode";
        /// <summary>
        /// Lowercase so it can end a sentence: ("50") gives "first 50 records in file". It is the
        /// counterpart of entireFile.
        /// </summary>
        public string firstP0RecordsInFile = "first {0} records in file";
		public string FitToWindow = "Fit to Window";
		public string FlowGenerationOptions = "Flow Generation Options";
		public string Folder = "Folder";
		public string FolderAlreadyExist = "Folder already exists.";
		public string FolderP0AlreadyExist = "Folder {0} already exists.";
		public string FolderOpenIconStudio = "FolderOpenIconStudio";
		public string ForBulkUploadPleaseProvideS3Credentials = "For bulk upload, please provide S3 credentials.";
		public string ForceDirectedLayout = "Force Directed Layout";
		/// <summary>
		/// The leading space lets it trail a message: "Invalid value" + format with ("Amount")
		/// gives "Invalid value for field &lt;Amount&gt;".
		/// </summary>
		public string ForFieldP0 = " for field <{0}>";
		public string ForHelpUnlockingReadThis = "For help unlocking, read this.";
		public string Format = "Format";
		public string FormatFile = "Format File";
		public string Formats = "Formats";
		public string formula = "formula";
		public string From = "From:";
		public string FormGenerateOLTP = "Generate OLTP Model";
		public string GenerateDDL = "Generate DDL";
		public string From1 = "From";
		public string FunctionalAcknowledgement = "Functional Acknowledgement";
		public string FunctionalGroup = "Functional group";
		public string GeneralOptions = "General Options";
		public string GenerateCDCTables = "Generate CDC Tables";
		public string GenerateLoadDataflows = "Generate Load Dataflows";
		public string GenerateLoadWorkflow = "Generate Load Workflow";
		/// <summary>
		/// The argument comes after the ellipsis: ("3/10") gives "Generating data flows... 3/10".
		/// GeneratingWorkflow on the next line matches it.
		/// </summary>
		public string GeneratingDataFlows = "Generating data flows... {0}";
		public string GeneratingWorkflow = "Generating workflow... {0}";
		public string GetNewAccessToken = "Get New Access Token";
		public string GetRequest = "GetRequest";
		public string GetStartedWithAnalyticsWorkbench = "To get started with Workbench, drag and drop an item from Toolbox here on this designer";
		public string GettingCurrentValue_TableP0 = "Getting current value. Table: {0}.";
		public string GetTrialKey = "Get Trial Key";
		/// <summary>
		/// The ampersand sits before the "B" of "Back" and is part of the value.
		/// </summary>
		public string GoBack = "Go &Back";
		public string Group = "Group:";
		public string HeadRequest = "HeadRequest";
		public string OptionsRequest = "OptionsRequest";
		public string Header = "Header";
		public string HeaderName = "Header Name";
		public string HideDetail = "Hide Detail";
		public string Hourly = "Hourly";
		public string hovering = "hovering";
		public string IconSize = "Icon Size";
		public string ID1 = "ID";
		public string CopyingSurrogateKeyAndOtherValuesToTemp = "Copying surrogate key and other values to temporary table.";
		/// <summary>
		/// The format indexes follow the order written in the text: (5, 2, @"C:\in", true) gives
		/// "Id=5, ListenerId=2, FilePath=C:\in, Active=True".
		/// </summary>
		public string IdP0ListenerIdP1FilePathP2ActiveP3 = "Id={0}, ListenerId={1}, FilePath={2}, Active={3}";
		/// <summary>
		/// Here {3} comes first in the text even though it is the fourth argument. ("Created",
		/// @"C:\in", true, 7) gives "Id=7, EventType=Created, FilePath=C:\in, Active=True".
		/// </summary>
		public string IdP3EventTypeP0FilePathP1ActiveP2 = "Id={3}, EventType={0}, FilePath={1}, Active={2}";
		public string IFlowActionEditorPage = "IFlowActionEditorPage";
		public string Impact = "Impact";
		/// <summary>
		/// Both values are wrapped in single quotes: ("Orders", "today") gives "Impact for
		/// 'Orders', Dated 'today'". LineageForP0DateP1 uses the same layout.
		/// </summary>
		public string ImpactForP0DateP1 = "Impact for '{0}', Dated '{1}'";
		public string ImportDatasetToGetStartedWithDataprep = "To begin data preparation, simply drop a file onto the canvas or chat with the Dataprep Agent in the Selmerel AI Chat.";
		public string ClickPreviewToPreviewOutput = "Please click preview icon or Ctrl + Enter to preview the output.";
		public string ImportErwinDataModel = "Import Erwin data model";
		public string Inbound = "Inbound";
		public string IncludedDestinationEntities = "Included Destination Entities";
		public string IncludedEntities = "Included Entities";
		public string Index = "Index";
		public string IndexedRecordWriterSet = "IndexedRecordWriterSet";
		public string InferRelationships = "Infer Relationships";
		public string InferingRelationships = "Infering relationship ...";
		public string infoIsANONPRODUCTIONEditionNotToBeUsedInAProductionEnvironment = "info is a NON-PRODUCTION edition, not to be used in a production environment.";
		public string information = "information";
		public string InOrderToUseThisCopyOfEDIConnectPleaseEnterTheSerialNumberGivenToYouAtTheTimeOfPurchase_IfYouAreEvaluatingThisSoftwarePleaseEnterTheTrialSerialNumber_YouCanClickTheLinkBelowToGetOne = "In order to use this copy of EDIConnect, please enter the serial number given to you at the time of purchase.  If you are evaluating this software, please enter the trial serial number.  You can click the link below to get one.";
		public string InProcServerModuleName = "In Proc Server";
		/// <summary>
		/// The leading space lets it be appended to a verb phrase: "Running" + InPushdownMode gives
		/// "Running in Pushdown Mode".
		/// </summary>
		public string InPushdownMode = " in Pushdown Mode";
		public string Input = "Input";
		public string InputItemName = "Input Item Name";
		public string InputLayout = "Input Layout";
		/// <summary>
		/// The leading "--" makes this text a SQL line comment if it is written into a script.
		/// </summary>
		public string Insert = "--Insert";
		public string InsertActionP0 = "Insert action {0}";
		public string Inserted = "Inserted";
		public string InsertingNewRecordsInTableP0 = "Inserting new records in table {0}";
		public string InsertingSCD1AndSCD2AndSCD6Records = "Inserting SCD 1, SCD 2, and SCD 6 records.";
		public string InsertingSourceDataIntoTempTable = "Inserting source data into temp table";
		public string InsertSnippet = "Insert Snippet:";
		public string Interchange = "Interchange";
		public string InternalDiagnosticInformationForOpenConnections = "**Internal Diagnostic Information for Open Connections...........";
		public string InternalKey = "InternalKey";
		public string InvalidChangeTypeP0 = "Invalid change type <{0}>.";
		public string InvalidFilePathP0 = "Invalid file path {0}";
		/// <summary>
		/// {0} is the path that failed the check. The message states the rule: a path using a
		/// shared connection needs at least two nodes.
		/// </summary>
		public string InvalidFilePathP0FilePathsUsingSharedConnectionMustHaveTwoOrMoreNodes = "Invalid file path {0}. File paths using shared connection must have two or more nodes.";
		public string InvalidOrUnsupportedSchemaCollection_P0 = "Invalid or unsupported schema collection. {0}";
		public string TableNameMustBeProvided = "Table name must be provided for the column collection.";
		public string InvalidPathP0InOrderByElement_P1 = "Invalid path <{0}> in order by element. <{1}>";
		public string InvalidValueP0ForDataTypeP1 = "Invalid value {0} for data type {1}.";
		public string IsDescending = "Is Descending";
		public string IsElse = "Is Else";
		/// <summary>
		/// The leading space lets it follow a name: "Orders" + IsNotIncluded gives "Orders is not
		/// included.".
		/// </summary>
		public string IsNotIncluded = " is not included.";
		public string ItemName = "Item Name";
		public string IveReceivedMyRegistrationEmailAndClickedOnTheLinkInside = "I've received my registration email and clicked on the link inside.";
		/// <summary>
		/// Builds a hyphenated name: ("orders") gives "orders-config", and JumpStartEndpoint on the
		/// next line gives "orders-endpoint".
		/// </summary>
		public string JumpStartConfig = "{0}-config";
		public string JumpStartEndpoint = "{0}-endpoint";
		/// <summary>
		/// Three arguments with elapsed time last: ("12:00", "Load", "00:03") gives "12:00: Load
		/// Job ended. Elapsed Time: 00:03".
		/// </summary>
		public string JobEndedElapsedTime = "{0}: {1} Job ended. Elapsed Time: {2}";
		public string JobFilePathOptions = "Job File Path Options";
		/// <summary>
		/// Starts and ends with spaces so it can sit between other fragments. JobIdP0 on the next
		/// line writes the same fact as "JobId={0}" with no spaces.
		/// </summary>
		public string JobId = " Job Id : ";
		public string JobIdP0 = "JobId={0}";
		public string JobP0 = "Job {0}: ";
		public string Join = "Join";
		public string JobSettings = "Job Settings";
		public string JobStarted = "{0}: Job has been started. {1}";
		/// <summary>
		/// The text needs four arguments and prints them in the order 0, 2, 3, 1. {2} and {3} are
		/// joined with nothing between them, so any separator must be inside the values, and
		/// argument 1 comes last after ". ".
		/// </summary>
		public string JobStartedOnServer = "{0}: Job started on server {2}{3}. {1}";
		/// <summary>
		/// JobTerminatedByUser and JobTerminatedDueToError put a space before the first colon,
		/// while JobStarted and JobEndedElapsedTime do not. Log lines from the two groups differ at
		/// that point.
		/// </summary>
		public string JobTerminatedByUser = "{0} : {1} Job terminated by user. ";
		public string JobTerminatedDueToError = "{0} : {1} Job terminated due to error. {2}";
		/// <summary>
		/// Same three-argument layout as JobEndedElapsedTime, but with " : " spacing like the
		/// termination messages.
		/// </summary>
		public string JobSurpassedTheTimeLimit = "{0} : {1} Job surpassed the time limit. Elapsed Time: {2}";
		public string Key1 = "Key 1";
		public string Key2 = "Key 2";
		public string Key3 = "Key 3";
		public string KeyField = "Key Field";
		public string Keys = "Keys";
		public string PK = "PK";
		public string FK = "FK";
		public string Label = "Label:";
		public string LastEvent = "LastEvent";
		public string Layout = "Layout";
		public string layoutAndMappers = "layout and mappers";
		public string LeftField = "Left Field";
		public string Length = "Length";
		/// <summary>
		/// Three arguments, each in angle brackets: (12, "ABCDEFGHIJKL", 10) gives "Length
		/// &lt;12&gt; of data &lt;ABCDEFGHIJKL&gt; is larger than the field size &lt;10&gt;.".
		/// </summary>
		public string LengthP0OfDataP1IsLargerThanTheFieldSizeP2 = "Length <{0}> of data <{1}> is larger than the field size <{2}>.";
		public string LengthPrecision = "Length/Precision";
		public string LicenseAlert = "License Alert";
		public string Licensed = "Licensed";
		public string LicenseFileVersionP0 = "License file version: {0}";
		public string Licensing = "Licensing";
		/// <summary>
		/// The leading space and parentheses make this a suffix: "License" + format with (3) gives
		/// "License (lic ver. 3)".
		/// </summary>
		public string licVer_P0 = " (lic ver. {0})";
		public string Lineage = "Lineage";
		public string LineageForP0DateP1 = "Lineage for '{0}', Dated '{1}'";
		/// <summary>
		/// This uses the same dashed banner style as RebuildingLineage and UpdatingLineage, so the
		/// three lines stand out in a log.
		/// </summary>
		public string LineageGraphReady = "----------Lineage graph ready------------";
		public string LinkP0 = "Link {0}";
		/// <summary>
		/// (12, 4) gives "Ln 12 Col 4".
		/// </summary>
		public string LnP0ColP1 = "Ln {0} Col {1}";
		/// <summary>
		/// Loading ("Loading:"), Loading1 ("Loading...") and PlaceHolderForLoading ("Loading...")
		/// are separate fields. The last two share their text, but editing one does not update the
		/// other.
		/// </summary>
		public string Loading = "Loading:";
		public string Loading1 = "Loading...";
		public string LoadingExcelFileP0AndInitializingRecordProcessor = "Loading excel file <{0}> and initializing record processor...";
		public string LoadingSchemaForTableP0 = "Loading schema for table {0}.";
		/// <summary>
		/// The build steps that follow (database source, SQL query source, destination, parameter,
		/// lookup, save) each log one line in the order the code calls them.
		/// </summary>
		public string BuildingDataflowToPopulatePiT = "Building dataflow document for populating point in time table";
		public string DatabaseSourceActionAdded = "Added database source action";
		public string SQLQuerySourceActionAdded = "Added sql query source action";
		public string DatabaseDestinationActionAdded = "Added database destination action";
		public string ParameterWithVariableP0CreatedAndValueP1 = "Created parameter action with variable {0} and value {1}";
		public string CreateDbLookupActionP0 = "Creating DbLookup action {0}";
		public string SavedDataflow = "Saved dataflow document";
		public string LoadingTableListFromDatabase = "Loading table list from database...";
		public string LoadingTableListFromDatabase1 = "Loading table list from database.";
		public string LoadSchema = "Load Schema...";
		public string Schema = "Schema";
		public string LoadSetting = "LoadSetting";
		public string LoadSettings = "LoadSettings";
		/// <summary>
		/// The value is singular ("&amp;Load Setting") despite the plural field name; LoadSetting1
		/// further down holds the same text.
		/// </summary>
		public string LoadSettings1 = "&Load Setting";
		public string LoadSubflow = "LoadSubflow";
		public string LocalPath = "Local Path: ";
		public string LockingCdcTable = "Locking the Cdc table";
		public string LogFilePath = "Log File Path";
		public string LogLevel = "Log Level";
		public string LogLevelP0 = "Log Level: {0}";
		public string LookupListDoesNotContainValueP0ForFieldP1 = "Lookup list does not contain value <{0}> for field <{1}>.";
		public string LoopThroughAllTheFilesInAFolder = "Loop Through All The Files In A Folder";
		/// <summary>
		/// Starts with two spaces so the label is indented under an import caption.
		/// </summary>
		public string LabelForImportUrl = "  URL:";
		public string Map = "Map";
		public string MapDetails = "Map Details";
		public string MapP0 = "Map {0}";
		public string Mapping = "Mapping: ";
		public string MapType = "Map Type";
		public string MatchingFields = "Matching Fields";
		public string MaxDistinctCountExceeded = "Max Distinct Count Exceeded";
		public string MaximumStringLength = "Maximum String Length";
		public string MaximumValue = "Maximum Value";
		public string MaxLength = "Max Length";
		public string Mean = "Mean";
		public string Median = "Median";
		public string Merge = "Merge";
		public string Message = "Message";
		public string MessageP0 = "Message : {0}";
		public string Messages = "Messages";
		public string MessageType = "Message Type";
		/// <summary>
		/// The parentheses mark this as a hint placed next to a line-count box.
		/// </summary>
		public string MinimumNumberOfLinesCoveredByTheRegion = "(Minimum number of lines covered by the region)";
		public string MinimumStringLength = "Minimum String Length";
		public string MinimumValue = "Minimum Value";
		public string GeneratingDataContext = "Generating Data Context...";
		public string MinLength = "Min Length";
		public string Mode = "Mode";
		public string Modify = "Modify";
		public string SettingCacheScheduleP0 = "Setting cache schedule for {0}";
		public string Min = "Min";
		public string Max = "Max";
		public string ModifyCacheP0 = "Modify cache properties of {0}";
		public string EnableCacheWithDefaultValuesP0 = "Enable cache with default values for {0}";
		public string EnableCacheWithDefaultValues = "Enable cache with default values for multiple entities.";
		public string RefreshADMAndCacheLayoutsP0 = "Refresh virtual and cache layouts for {0}";
		public string EnableCacheP0 = "Enable cache properties of {0}";
		public string DisableCacheP0 = "Disable cache properties of {0}";
		public string EnableCDCP0 = "Enable CDC properties of {0}";
		public string DisableCDCP0 = "Disable CDC properties of {0}";
		/// <summary>
		/// The trailing space lets a name be appended: ("Orders") gives "Edit Elements for Orders".
		/// </summary>
		public string ModifyingElementsFor = "Edit Elements for ";
        public string ModifyRelationship = "Modify Relationship(s)";
        public string ModifiedOneOrMoreRelationships = "Modified One Or More Relationships";
        public string RemoveRelationship = "Remove Relationship(s)";
        public string RemoveRelationshipWithFK = "Remove Relationship(s) with Foreign Keys";
        public string CreateMiniDimensionWithOutrigger = "Create mini dimension with outrigger";
		public string CreateMiniDimension = "Create mini dimension";
		public string Monitoring = "Monitoring ";
		public string Monthly = "Monthly";
		public string FillPointInTimeEntityP0 = "Filling point in time entity {0}";
		/// <summary>
		/// The "&gt;&gt;" is part of the caption.
		/// </summary>
		public string More = "More >>";
		public string MoveField = "Move field";
		public string MoveMarkersForAllFields = "Move Markers For All Fields";
		public string MoveMarkersForFieldP0 = "Move markers for field {0}";
		public string FieldStatusForFieldP0 = "Changed status for field {0}";
		public string MoveRegion = "Move region";
		/// <summary>
		/// The trailing space expects an object name to follow: MoveResize + "Header" gives
		/// "Move/Resize Header".
		/// </summary>
		public string MoveResize = "Move/Resize ";
		public string SetFieldTypesAndSizes = "Set Field Types and Sizes";
		public string MovingCommaSeparatedFileDataToADatabaseTable = "Moving Comma Separated file data to a Database table";
		public string MovingExcelSheetToADatabaseTable = "Moving Excel Sheet to a Database table";
		public string MovingFixedLengthFileToADatabaseTable = "Moving Fixed Length file to a Database table";
		public string MSAccessP0 = "MS Access: {0}";
		public string MultiColumnRegionProperties = "Multi Column Region Properties";
		public string MultipleColumnLookup = "Multiple Column Lookup";
		/// <summary>
		/// A newline before and after: appended to a message body, ("id=4") adds a separate
		/// "Additional Data : id=4" line. nDestinationP0 and nSourceP0 start with a newline but do
		/// not end with one.
		/// </summary>
		public string nAdditionalDataP0n = "\nAdditional Data : {0}\n";
		public string Name1 = "Name";
		public string NameCannotBeEmptyOrWhiteSpace = "Name cannot be empty or white space.";
		public string nDestinationP0 = "\nDestination : {0}";
		public string nErrorAccessingAttachmentFileP0_n = "\nError accessing attachment file <{0}>.\n";
		/// <summary>
		/// nErrorDetailn starts with one newline, while nnErrorDetailn starts with two and so
		/// leaves a blank line above the heading.
		/// </summary>
		public string nErrorDetailn = "\nError Detail:\n";
		/// <summary>
		/// A suffix marking unsaved items: "Profile" + New gives "Profile - &lt;New&gt;".
		/// </summary>
		public string New = " - <New>";
		public string New1 = "New";
		public string NewFolder = "New Folder: ";
		public string NewFolder1 = "New Folder";
		public string NewMember = "<New Member>";
		public string NewLink = "<New Link>";
		public string NewProjectFile = "New Project File";
        public string NewModelFile = "New Model File";
        public string NewServerConnection = "New Server Connection";
		public string NewWithLtGt = "<New>";
		public string Next = "Next";
		public string NextFiscalQuarter = "Next Fiscal Quarter";
		public string NextFiscalYear = "Next Fiscal Year";
		public string NextMonth = "Next Month";
		public string NextQuarter = "Next Quarter";
		public string NextWeek = "Next Week";
		public string NextYear = "Next Year";
		public string nFlowVariables = "\nFlow Variables";
		public string nLogIsWrittenToP0 = "\nLog is written to: {0}";
		public string nnErrorDetailn = "\n\nError Detail:\n";
		public string nNoTableInformationIsProvided = "\nNo table information is provided.";
		public string No = "No";
		public string NoDataMartSelected = "No data model selected.";
		public string NoDatabaseConnection = "No Database Connection" ;
		public string NoDirectory = "No directory";
		public string NoEntitySelected = "No entity selected in Data Model Browser";        
		public string NoFontSpecified = "No Font Specified";
		public string None = "None";
		public string NoSourceEntityMapAssigned = "No Source Entity Map assigned.";
        public string NotApplicableForRestMethodGet = "Not Applicable for Method Get";
		public string NotACloudPath = "Not a valid cloud path";
		public string NotCompiled = "Not Compiled";
		public string NotConnectedP0 = "Not connected - {0}";
		/// <summary>
		/// NotInstalled (" (Not Installed)") is a suffix with a leading space, notInstalled ("not
		/// installed") is a lowercase phrase, and both exist as separate fields because names are
		/// case-sensitive.
		/// </summary>
		public string NotInstalled = " (Not Installed)";
		public string notInstalled = "not installed";
		/// <summary>
		/// Three spellings of the same status: " (Not Licensed)" as a suffix, "Not-Licensed"
		/// hyphenated, and "Not licensed" in sentence case.
		/// </summary>
		public string NotLicensed = " (Not Licensed)";
		public string NotLicensed1 = "Not-Licensed";
		public string NotLicensed2 = "Not licensed";
		public string NotSelected = "Not Selected";
        public string NewColumnName = "NewColumnName";
        public string ColumnName = "ColumnName";
		public string  NovariablesaredefinedinprojectortheflowParameterreplacementwillnottakeplace = "No variables are defined in project or the flow. Parameter replacement will not take place.";
		public string nSourceP0 = "\nSource : {0}";
		/// <summary>
		/// Starts with a newline: ("09:00", "09:05") gives a new line reading "Transfer started
		/// 09:00. Ended 09:05.".
		/// </summary>
		public string nTransferStartedP0_EndedP1 = "\nTransfer started {0}. Ended {1}.";
		public string Null = "Null";
		public string Null1 = "Null %";
		public string NullCount = "Null Count";
		public string ObjectPath = "Object Path";
		public string OCRModuleName = "OCR";
		public string OLEDBP0 = "OLE DB: {0}";
		public string Once = "Once";
		public string OAuth2FilePath = "OAuth 2 File Path:";
		public string Open = "Open";
		public string OpenFileDetails = "Open File Details";
		public string Options = "Options.";
		/// <summary>
		/// Options ("Options.") ends in a dot, while Options1 starts with a space: "Transfer" +
		/// Options1 gives "Transfer Options".
		/// </summary>
		public string Options1 = " Options";
		public string OptionsForCollection = "Options for Collection";
		public string OptionsForElement = "Options for Element";
		public string OracleLegacyP0_DBP1UserP2 = "Oracle - Legacy: {0}. DB: {1} User: {2}.";
		public string OracleLegacyP0_UserP1 = "Oracle - Legacy: {0}. User: {1}.";
		public string OracleP0_DBP1UserP2 = "Oracle: {0}. DB: {1} User: {2}.";
		public string OracleP0_UserP1 = "Oracle: {0}. User: {1}.";
		public string OriginalConnection = "Original Connection";
		public string OrSpecify = "Or Specify -";
		public string OtherOptions = "OtherOptions";
		public string Outbound = "Outbound";
		public string Output = "Output";
		public string OutputFile = "Output file";
		public string OutputLayout = "Output Layout";
		/// <summary>
		/// ("srv", "Sales") gives " srv; DB: Sales. ". The regular expression in DB1 further down
		/// ("DB:([^.]+)\.") captures " Sales" from such text, including the leading space, so the
		/// two must keep the same "DB:" and period shape.
		/// </summary>
		public string P0_DBP1 = " {0}; DB: {1}. ";
		/// <summary>
		/// (42) gives "(42% Complete)". The percent sign is literal text and has no formatting
		/// effect here.
		/// </summary>
		public string P0Complete = "({0}% Complete)";
		/// <summary>
		/// The leading space lets it be appended: ("Source", "Amount") gives " Source Field
		/// &lt;Amount&gt;". P0RuleP1 further down follows the same layout with "Rule".
		/// </summary>
		public string P0FieldP1 = " {0} Field <{1}>";
		/// <summary>
		/// The name sits in single quotes and the text ends with a space, so several such messages
		/// can be concatenated.
		/// </summary>
		public string P0IsRequired = "'{0}' is required. ";
		/// <summary>
		/// Starts with ": ", so it follows a name: "Orders" + format with (120) gives "Orders: 120
		/// records".
		/// </summary>
		public string P0Records = ": {0} records";
		public string P0RuleP1 = " {0} Rule <{1}>";
        /// <summary>
        /// The arguments are printed in reverse order: ("K-1", "Server") gives "Server License
        /// (Key: K-1)".
        /// </summary>
        public string P1LicenseKeyP0 = "{1} License (Key: {0})";
        /// <summary>
        /// The text prints {1}, then {0}, then {2}: ("a.csv", 40, 2048) gives "40% of file : a.csv
        /// transfered. (2048 bytes )".
        /// </summary>
        public string P1OfFileP0Transfered_P2Bytes = "{1}% of file : {0} transfered. ({2} bytes )";
		/// <summary>
		/// The time is printed first, then the ID and the status with no spaces: (15, "Running",
		/// "10:04") gives "10:04 UTC:JobId=15;Status=Running".
		/// </summary>
		public string P2UTCJobIdP0StatusP1 = "{2} UTC:JobId={0};Status={1}";
		public string PackageFile = "Package File";
		public string Parent = "Parent";
		/// <summary>
		/// The value is "Primary/Unique Keys", matching Child1's "Foreign Keys"; neither value
		/// relates to the name stem.
		/// </summary>
		public string Parent1 = "Primary/Unique Keys";
		public string Partner = "Partner: ";
		public string PartnerNotProvided = "AS2 Partner is not provided.";
		/// <summary>
		/// A suffix with a leading space: "Orders" + Preview gives "Orders (Preview)".
		/// </summary>
		public string Preview = " (Preview)";
        public string ParentElement = "Parent Element";
		public string ParentField = "Parent Field";
		public string EntityField = "Entity Field";
        public string Passed = "Passed";
		public string Passed1 = "% Passed";
		/// <summary>
		/// Within LocLiterals this field hides System.IO.Path, so Path.Combine written inside the
		/// class binds to the string and does not compile. Use System.IO.Path there. Path1
		/// ("Path:") and Path11 ("Path") are separate fields.
		/// </summary>
		public string Path = "Path";
		public string PathCannotBeEmpty = "Path cannot be empty.";
		public string UnsupportedDockerCommandType = "Unsupported Docker Command type";
		public string UnsupportedFileType = "Unsupported filetype";
		public string PathCannotBeEmptyAndMustContainConnection = "Path cannot be empty and must contain a connection.";
		public string PathMappingsFile = "Path Mappings File";
		public string PauseCaching = "Pause Caching";
		public string Performing = "Performing ";
		/// <summary>
		/// Both values appear in single quotes: ("Seq1", 42) gives "Persisted sequence 'Seq1'
		/// current value updated to '42'.".
		/// </summary>
		public string PersistedSequenceP0CurrentValueUpdatedToP1 = "Persisted sequence '{0}' current value updated to '{1}'.";
		public string PickingBaseObjectInformation = "Picking base object information";
		public string PickingSourceObjectInformation = "Picking source object information";
		public string PickTablePage = "PickTablePage";
		public string PickTheFilePath = "Pick the file path";
		/// <summary>
		/// These wizard texts contain typographic quotes (‘ and ’), and the currency lists further
		/// down contain £, € and ¥. The source file must keep an encoding that preserves these
		/// characters, or the displayed text becomes garbled.
		/// </summary>
		public string PickYourSourceFile_ClickOnTheOpenButtonToLocateTheCommaSeparatedValueCSVFileYouWantToUseAsYourSourceFile = "Pick your source file. Click on the ‘Open’ button to locate the Comma-Separated-Value (CSV) file you want to use as your source file.";
		public string PickYourSourceFile_ClickOnTheOpenButtonToLocateTheFixedlengthFileYouWantToUseAsYourSourceFile = "Pick your source file. Click on the ‘Open’ button to locate the Fixed-length file you want to use as your source file.";
		public string PickYourSourceFile_ClickOnTheOpenButtonToLocateTheMicrosoftExcelFileYouWantToUseAsYourSourceFile = "Pick your source file. Click on the ‘Open’ button to locate the Microsoft Excel file you want to use as your source file.";
        public string VirtualModelCommandIsAvailableForVirtualModelsThatArePartOfAProject_PleaseAddTheVirtualModelToAProjectAndReopenItBeforeDeploying = "Virtual model command is available for virtual models that are part of a Project. Please add the virtual model to a project and reopen it before using this command.";
        /// <summary>
        /// The text has two items even though the name mentions one: ("a.csv", "Orders") names both
        /// the file and the entity that references it.
        /// </summary>
        public string FileP0isnotaPartOfTheProject_AllReferencedFilesMustBeAPartOfTheProject= "File <{0}> is not a part of the project, but used as a referenced file in entity <{1}>. All the referenced files must be a part of the project.";
        public string ReferencedFiles = "Referenced Files";
		public string PlaceHolderForLoading = "Loading...";
		public string VirtualModelDeploymentIsAvailableForVirtualModelsThatArePartOfAProject_PleaseAddTheVirtualModelToAProjectAndReopenItBeforeDeploying = "Data model deployment is available for virtual models that are part of a Project. Please add the data model to a project and reopen it before deploying.";
		/// <summary>
		/// The "Deployments are only available for..." family shares one sentence shape. Each one
		/// names a different artifact (API flows here, shared connections, graph flows, dashboards,
		/// plots), so a wording change must be repeated in each.
		/// </summary>
		public string PleaseAddTheFlowToAProjectAndReopenItBeforeDeploying = "Deployments are only available for API flows that are part of a project. Please add this flow to a project and reopen it before deploying.";
		public string PleaseAddTheSharedConnectionToAProjectAndReopenItBeforeDeploying = "Deployments are only available for Shared Connections that are part of a project. Please add this Shared Connection to a project and reopen it before deploying.";
		public string PleaseClickOnTheAddButtonToCreateANewServerProfile = "Please click on the Add button to create a new Server Profile";
		public string PleaseAddAServerProfileFirst = "Please add a server profile before configuring the publishing settings.";
		public string PleaseEnterValidCharacters = "Please enter valid characters";
		public string PleaseSelectConnectionInLeftWindow = "Please select a connection in the left window.";
		public string PleasePickTheSourceObject = "Please pick the source object.";
        public string PleaseProvideValidFileOptions = "Please provide valid file options";
        public string PleaseSelectALocationMappingForThisItemInSourceControl = "Please select a location mapping for this item in source control.";
		public string PleaseSelectKeysForEachOfTheTransfersForMatchingRecords = "Please select keys for each of the transfers for matching records:";
		public string PleaseSelectTheFilePath = "Please select the file path";
		public string PleaseSelectValidPath = "Please select a valid non-empty path";
		public string PleaseSpecifyTheAuditFieldsForEachOfTheTransfers = "Please specify the audit fields for each of the transfers :";
		public string PleaseSpecifyTheKeysForReadingSourceRecordsForEachOfTheTransfers = "Please specify the keys for reading source records for each of the transfers :";
		public string PluginName = "Plugin Name";
		public string PluginsForTheBatchP0 = "Plugins for the batch <{0}>";
		public string PluginsForTheTransferSettingP0 = "Plugins for the Transfer Setting <{0}>";
		public string PortCanOnlyContainDigits = "Port can only contain digits.";
		public string PortalModuleName = "Portal";
		public string PortmanteauTestDescription = "Computes the Portmanteau test statistic for examining the null hypothesis of independence in a given time series.";
		public string PostmanBaseUrlIsNull = "Base URL variable must be defined in Postman Collection.";
		public string PostmanInvalidCollection = "Cannot import collection, Please provide a valid v2.1 Postman Collection.";
		/// <summary>
		/// {0} is the feature name: ("Auto Layout") gives "To use Auto Layout feature, please make
		/// sure the document is loaded.".
		/// </summary>
		public string PleaseMakeSureTheDocumentIsLoadedP0 = "To use {0} feature, please make sure the document is loaded.";
		public string PostmanMultipleBaseUrls = "Postman Collection contains multiple BaseURLs.";
		public string PostRequest = "PostRequest";
		public string PreDMLSQLCommands = "Pre-DML SQL Commands";
		public string Prev = "Prev";
		public string PreviewCancelledByUser = "Preview cancelled by user.";
		public string PreviewGrid = "PreviewGrid";
        public string PreviewRawDataPopupMenu = "PreviewRawDataPopupMenu";
        public string LogsGrid = "LogsGrid";
		public string Previous = "Previous";
		public string PreviousFiscalQuarters = "Previous Fiscal Quarters";
		public string PreviousFiscalYear = "Previous Fiscal Year";
		public string PreviousMonth = "Previous Month";
		public string PreviousQuarter = "Previous Quarter";
		public string PreviousTwoQuarters = "Previous Two Quarters";
		public string PreviousWeek = "Previous Week";
		public string PreviousYear = "Previous Year";
		public string PrimaryKey = "PrimaryKey";
		public string Processed = "Processed";
		/// <summary>
		/// (1000, 3) gives "Processed: 1000, Errors: 3".
		/// </summary>
		public string ProcessedP0ErrorsP1 = "Processed: {0}, Errors: {1}";
		public string ProcessFilePath = "Process file path";
		public string Processing = "Processing...";
        public string GeneratedLayoutSuccessfully = "Generated the layout successfully.";
		public string ProcessingP0 = "Processing {0}";
		public string ProcessingStep = "Processing Step";
		public string ProcessIsP0 = "Process is {0}";
		public string ProfileExport = "ProfileExport";
		public string ProfileExportCsv = "ProfileExportCsv";
		public string ProfileExportExcel = "ProfileExportExcel";
		public string Profiler = "Profiler";
		public string ProjectFile = "Project File";
		public string Multitenant_Deployment_Staging_Root_Directory = "Multitenant Deployment and Staging Root Directory";
		public string ProjectFolderDataModel = "Data Models";
		public string ProjectFolderLoadSettings = "Load Settings";
		public string ProjectFolderParameters = "Parameters";
		public string ProjectFolderVirtualDataModel = "Virtual Data Models";
		public string ProjectFolderRestApis = "APIs";
		public string RestAPIFlow = "API Flow";
		public string ProjectParameters = "Project Parameters";
		public string PropertyChangeP0 = "Property change {0}";
		public string ChangeDocumentProperty = "Change Document Property";
		public string ViewActionP0 = "View action  {0}";
		public string ProviderOrConnectionCannotBeNull = "Provider or connection cannot be null";
		public string PatchRequest = "PatchRequest";
        public string PutRequest = "PutRequest";
		public string QAModuleName = "QA";
		public string QBOEConnectorIsNotInstalled_ThisConnectorIsRequiredToConnectToQuickBooksOnline_PleaseInstallTheConnectorAndTryAgain = "QBOE Connector is not installed. This connector is required to connect to QuickBooks online. Please install the connector and try again.";
		public string Query = "Query";
		public string QueryBatchCompleted = "Query Batch Completed";
		public string QueryBatchRunning = "Query Batch Running...";
		public string QueryDidNotGenerateAnyDataRecord = "Query did not generate any data records";
		public string QueryParameterDoesNotExist = "Query parameter does not exist in the request.";
		public string Queued = "Queued";
		public string QuickProfile = "Quick Profile";
		public string StatisticalTests = "Statistical Tests";
		public string RDSClientIsNotInstalled_ThisClientIsRequiredToConnectToQuickBooksRemotely_PleaseInstallTheClientToEstablishTheConnection = "RDS Client is not installed. This client is required to connect to QuickBooks remotely. Please install the client to establish the connection.";
		public string RDSClientIsNotInstalled_ThisClientIsRequiredToConnectToQuickBooksRemotely_PleaseInstallTheConnectorAndTryAgain = "RDS Client is not installed. This client is required to connect to QuickBooks remotely. Please install the connector and try again.";
		/// <summary>
		/// The "#" prefix marks count columns: "# Read", "# Rejected", "# Written", "# With
		/// Warnings" and "# Skipped - Source Filter Failed".
		/// </summary>
		public string Read = "# Read";
		public string ReaderOptions = "ReaderOptions";
		public string Reading = "Reading";
		public string ReadingSchemaForTableP0 = "Reading schema for table <{0}>...";
		public string ReadingSQLSchemaToDetermineDataTypes = "Reading SQL schema to determine data types.";
		public string RealtimeServerJobs = "Realtime Server Jobs - ";
		public string ReasonP0 = "Reason: {0}";
		public string RebuildingLineage = "----------Re-building lineage------------";
		public string Recent = "<Recent>";
		/// <summary>
		/// ("Files") gives "Recent Files".
		/// </summary>
		public string RecentP0 = "Recent {0}";
		public string Recents = "Recents";
		public string Reconcile = "Reconcile";
		public string ReconcileLogItem = "ReconcileLogItem";
		public string ReconciliationSetting = "Reconciliation Setting";
        public string Flowname = "Flow Name";
        public string APIPath = "API Path";
        public string APIFiles = "API Files";
        public string APIFileBroswer = "API File Broswer";
        public string RelativePath = "Relative Path";
        public string Method = "Method";
        public string ErrorHandler = "Error Handler";
        public string Record = "Record";
		public string Record_Status = "Record_Status";
		public string RecordDetailFilter = "Record Detail Filter";
		public string RecordIndex = "Record Index";
		public string RecordLevelInformation = "Record Level Information";
		public string RecordNumber = "Record Number";
		public string RecordProcessedCountP0 = "Record Processed Count: {0}";
		/// <summary>
		/// The leading space completes a sentence: "Reading 500" + RecordsAtATime gives "Reading
		/// 500 records at a time.".
		/// </summary>
		public string RecordsAtATime = " records at a time.";
		/// <summary>
		/// Four counts in a fixed order, each in parentheses, with a trailing space for whatever
		/// follows: (100, 98, 2, 0) gives "Records read (100). Written (98). Errors (2). Warnings
		/// (0). ".
		/// </summary>
		public string RecordsReadP0_WrittenP1_ErrorsP2_WarningsP3 = "Records read ({0}). Written ({1}). Errors ({2}). Warnings ({3}). ";
		public string RecordsReturnedprocessedByTheLatestOperation = "Records returned/processed by the latest operation";
		public string RecordStatus = "Record Status";
		public string RecordsWithErrors = "Records with errors";
		/// <summary>
		/// The digit suffix does not follow one pattern: RecordsWithErrors is the plain caption and
		/// RecordsWithErrors1 is the "%" one, but RecordsWithWarnings is the "%" caption and
		/// RecordsWithWarnings1 the plain one.
		/// </summary>
		public string RecordsWithErrors1 = "% Records With Errors";
		public string RecordsWithErrorsP0 = "Records with errors {0}.";
		public string RecordsWithWarnings = "% Records With Warnings";
		public string RecordsWithWarnings1 = "Records With Warnings";
		public string Refresh = "Refresh";
		public string RegionProperties = "Region Properties";
		public string RegionPropertyChange = "Region Property Change";
		/// <summary>
		/// Register, Renew and Unlock all carry an ampersand before their first letter as part of
		/// the value.
		/// </summary>
		public string Register = "&Register";
		public string RegressionResultsP0 = "Regression Results - {0}";
		public string RegressionResultP0 = "Regression Result - {0}";
		public string RegressionResultsPopulated = "All results have been populated";
		public string Rejected = "# Rejected";
		public string Relationship = "Relationship";
		public string RelationshipP0 = "Relationship {0}";
		public string RemoveActionAndRerouteMaps = "Remove actions and reroute maps";
		/// <summary>
		/// The plural RemoveActionAndRerouteMaps is a fixed caption, while this singular form takes
		/// the action name.
		/// </summary>
		public string RemoveActionAndRerouteMapsP0 = "Remove action and reroute maps {0}";
		public string RemovingGeneralEntities = "Removing general entities";
		public string RenameItemP0ToP1 = "Rename item {0} to {1}";
		public string Renew = "&Renew";
		public string RepetitionSeparator = "Repetition separator";
		public string ReplacementConnection = "Replacement Connection";
		public string ReportMinerDoesNotSupportP0Files = "ReportMiner does not support {0} files.";
		public string ReportMinerHelpP0 = "ReportMiner Help : {0}";
		public string ReportMiningAskIfLoadFileWithOCR = "Do you want to load file with OCR?";
		public string ReportMiningAskIfRemoveOCR = "Are you sure you want to remove OCR?";
		public string ReportMining = "Report Mining";
		public string ReportMiningModuleName = "Report Mining";
		public string ReportOptions = "ReportOptions";
		public string ReportOptions1 = "Report Options";
		public string RepositoryDatabase = "Repository Database";
		public string ResetLicense = "Reset License";
		public string Resource = "Resource";
		public string RestrictedTo = "Restricted to ";
		public string RESTService = "Service";
		public string Results = "Results";
		public string ReverseEngineer = "Reverse engineer";
		public string ReverseEngineer1 = "Reverse Engineer";
        public string LoadingErwinDataModelP0 = "Loading ERWin model {0}";
        public string ReverseEngineering = "Reverse Engineering";
        public string SelectElement = "Select Elements";
        public string SelectPrimaryKey = "Select Primary Key";
        public string ExtractNewEntity = "Extract New Entity";
        public string SplitSatellite = "Split Satellite";
        public string ReverseEngineerProgress = "Reverse Engineer Progress";
        public string AddPointInTimeEntity = "Add Point-in-Time entity";
		public string RefreshPointInTime = "Refresh Point-in-Time entity";
		public string AddDataVaultBridgeEntity = "Add Data Vault Bridge entity";
		public string AddDataVaultEffectivitySatellite = "Add Data Vault Effectivity Satellite";
		public string AddStatusTrackingSatellite = "Add Status Tracking Satellite";
		public string RefreshDataVaultBridgeEntity = "Refresh Data Vault Bridge entity";
		public string CreateDataVaultModel = "Auto-create Data Vault model";
		public string CreatingDataVaultModelWithP0Entities = "Creating Data Vault model with {0} entities";
		public string TransformingP0IntoLink = "Transforming {0} into link";
		public string DataVaultModelCreatedSuccessfully = "Data Vault model generated successfully";
		public string DataVault = "Data Vault";
        public string InformationVault = "Information Vault";
		public string NoActionsToCleanup = "No compatible entities found to build data vault model on.";
		public string GettingLeafActions = "Getting tables with no dependents";
		public string CateringSelfRelationshipForActionP0 = "Catering self relationship for action {0}";
		public string GettingSatelliteP0Parent = "Getting satellite {0}'s parent";
		public string RecreateP0Entity = "Refresh {0} entity";
		public string RightField = "Right Field";
		public string RuleDescription = "Rule Description";
		public string RuleElement16 = "RuleElement16";
		public string RuleName = "Rule Name";
		public string RuleP0 = "Rule {0}";
		public string ConditionP0 = "Condition {0}";
		public string Run16 = "Run16";
		public string RunContinuously = "Run Continuously";
		/// <summary>
		/// (15) gives "Hourly: Run every 15 minutes". The WithRange form takes three arguments:
		/// (15, 8, 17) gives "Hourly: Run every 15 minutes, between hours 8 and 17.".
		/// </summary>
		public string RunEveryP0Minutes = "Hourly: Run every {0} minutes";
		public string RunEveryP0MinutesWithRange = "Hourly: Run every {0} minutes, between hours {1} and {2}.";
		public string RunProgramTask = "Run Program";
		public string RunSSISTask = "Run SSIS Package";
		public string RunWhenAFileIsDroppedInP0 = "Run when a file is dropped in {0}";
		public string RunWhenAFileIsReceivedInEmailP0 = "Run when a file is received in Email <{0}>";
		public string RunWhenAFileIsSubmitted = "Run when a file is submitted via the customer portal";
		public string RestPath = "RestPath";
		public string RootNode = "RootNode";
		public string RestParameterProperty = "RestParameterProperty";
		/// <summary>
		/// Starts with '&amp;', like the other document-type captions such as Subflow and Extend.
		/// </summary>
		public string Sact = "&Shared Action";
		public string SampleConnectionStrings = "Sample Connection Strings";
		/// <summary>
		/// Save, Save1 and SavePerm all read "Save" but are separate fields; translating one leaves
		/// the others in English.
		/// </summary>
		public string Save = "Save";
		public string Save1 = "Save";
		public string SaveFlowColors = "Save Flow Colors";
		public string SaveInitFile = "Save Init File";
		public string SaveJsonBodyDilog = "Save JSON Body";
		public string SaveXmlBodyDilog = "Save XML Body";
        public string SaveModel = "Save Model";
        public string SavePerm = "Save";
        public string SavePlot = "Save Plot";
		public string SaveScripts = "Save Scripts";
		/// <summary>
		/// Same quoting as AddingCapi: ("Billing") gives "Saving 'Billing' CAPI File to the
		/// project.".
		/// </summary>
		public string SavingCapi = "Saving '{0}' CAPI File to the project.";
		public string Scale = "Scale";
		public string DecimalLength = "decimal length";
		public string TransactionDateKey = "Transaction Date Key";
		public string ScanningFileToDetermineDataTypesAndSizes = "Scanning File To Determine Data Types and Sizes";
		/// <summary>
		/// The second value sits in angle brackets: ("file", "a.csv") gives "Scanning file
		/// &lt;a.csv&gt;".
		/// </summary>
		public string ScanningP0P1 = "Scanning {0} <{1}>";
		public string Schedule = "Schedule";
		/// <summary>
		/// Starts with ". " so it can follow a sentence that has no final period: "Job queued" +
		/// format with (8) gives "Job queued. Scheduled Job Id: 8.".
		/// </summary>
		public string ScheduledJobIdP0 = ". Scheduled Job Id: {0}.";
		public string ScheduledP0 = "Scheduled ({0})";
		public string ScheduledTask = "Scheduled Task";
		/// <summary>
		/// ScheduleFile holds the same text as Schedule.
		/// </summary>
		public string ScheduleFile = "Schedule";
		public string Scheduler = "Scheduler";
		/// <summary>
		/// Scheduler1 + "Main" and string.Format(SchedulerP0, "Main") both give "Scheduler - Main".
		/// </summary>
		public string Scheduler1 = "Scheduler - ";
		public string SchedulerBatchP0CompletedSuccessfully = "Scheduler: Batch {0} completed successfully";
		public string SchedulerBatchP0StartedAtP1 = "Scheduler: Batch {0} Started at {1}";
		/// <summary>
		/// {1} is glued to "successfully", so argument 1 must bring its own separator: ("Nightly",
		/// ": timeout") gives "Scheduler: ERROR -- Batch Nightly did not complete successfully:
		/// timeout".
		/// </summary>
		public string SchedulerERRORBatchP0DidNotCompleteSuccessfullyP1 = "Scheduler: ERROR -- Batch {0} did not complete successfully{1}";
		public string SchedulerERRORBatchP0EndedWithError = "Scheduler: ERROR -- Batch {0} ended with error";
		/// <summary>
		/// Three arguments: ("Batch", "Nightly", "Access denied") gives "Scheduler: ERROR -- Batch
		/// Nightly failed to start. Access denied".
		/// </summary>
		public string SchedulerERRORP0P1FailedToStart_P2 = "Scheduler: ERROR -- {0} {1} failed to start. {2}";
		public string SchedulerFiles = "Scheduler Files";
		public string SchedulerModuleName = "Scheduler";
		public string SchedulerP0 = "Scheduler - {0}";
		public string SchedulerTransferP0Ended_ResultP1 = "Scheduler: Transfer {0} Ended. Result: {1}";
		public string SchedulerTransferP0StartedAtP1 = "Scheduler: Transfer {0} Started at {1}";
		public string SchemaFileP0LoadedSuccessfully_ClickOnTheButtonAtBottomLeftToSeeAllLoadedSchemaFiles = "Schema file {0} loaded successfully. Click on the button at bottom left to see all loaded schema files.";
		public string SchemaFilePath = "Schema File Path";
		public string SchemaOutputFile = "Schema Output File";
        public string SchemaSuccessfullyGeneratedAndLoaded = "Schema successfully generated and loaded.";
		public string ScriptFile = "Script file";
		/// <summary>
		/// The script name is wrapped in escaped double quotes: ("load.sql") gives: "load.sql"
		/// script has been added.
		/// </summary>
		public string ScriptHasBeenAdded = "\"{0}\" script has been added.";
		public string Search = "Search";
		/// <summary>
		/// Starts with a slash so it can follow a number: "120" + Second gives "120/Second".
		/// </summary>
		public string Second = "/Second";
		public string SegmentTerminator = "Segment terminator";
		public string SelectAnEntity = "<Select an Entity>";
		public string SelectANodeToModify = "Select a node to modify:";
		public string SelectAParameterToEdit = "Select a Parameter to Edit.";
		public string SelectedColumns = "Selected Columns";
		public string SelectedEntities = "Selected Entities";
		public string SelectMultipleEntities = "Select Multiple Entities";
		/// <summary>
		/// Lowercase with a final period so it can end a sentence: "Remove element from " +
		/// MultipleEntities gives "Remove element from multiple entities.".
		/// </summary>
		public string MultipleEntities = "multiple entities.";
		public string SelectReportForDefiningDataExtractionSetting = "Select report for defining data extraction setting";
		/// <summary>
		/// The Point-in-Time load steps run in this order: date series tally CTE, last-loaded-date
		/// CTE, record creation, then the merge into the table named by {0}.
		/// </summary>
		public string CreateDateSeriesTallyTableCte = "Create Date Series Tally Table CTE";
		public string CreatePitLastLoadDateTableCte = "Create PIT Last Loaded Date Table CTE";
		public string CreatePointInTimeLoadCte = "Creating records for Point-In-Time load";
		public string MergePointInTimeTableP0 = "Inserting new records and updating existing records in {0}";
		public string SelectTheSourceEntityAndRelatedEntitiesForMapping = "(Select the Source Entity and related Entities for mapping)";
		public string SendEmail = "Send Email";
		public string Sequences = "Sequences";
		public string Packages = "Package Installation";
		public string Server = "Server";
		public string ServerAdministration = "Server Administration - ";
		public string ServerClusterMonitor = "Server Cluster Monitor - ";
		public string ServerConnectionPropertiesP0="Server Properties - {0}";
		public string ServerConnectionProperties="Server Properties";
		public string ServerConnected = "Server Connected";
		public string ServerConnections = "Server Connections";
		public string ServerDisconnected = "Server Disconnected";
		public string ServerGroup = "ServerGroup";
		public string ServerInfo = "Server Info - ";
		public string BotDeployment = "Bot Deployment";
		public string GeneralSettings = "General Settings";
		public string ServerIsDisconnected = "Server is disconnected";
		public string ServerListeningAtP0 = "Server listening at {0}";
		public string ServerProfile = "ServerProfile";
		public string ServerProfiles = "Server Profiles - ";
		public string ServerProperties = "Server Properties";
		public string Session = "Session";
		/// <summary>
		/// The leading dot makes this a file-name suffix: "Orders" + SettingTemplate_xls gives
		/// "Orders.SettingTemplate.xls".
		/// </summary>
		public string SettingTemplate_xls = ".SettingTemplate.xls";
		public string SharedActionFilePath = "Shared Action File Path";
		public string SharedLayout = "Shared Layout";
		/// <summary>
		/// Sheet reads "Worksheet" (as does Worksheet), while Sheet1 reads "Sheet 1".
		/// </summary>
		public string Sheet = "Worksheet";
		public string Sheet1 = "Sheet 1";
		public string ShowAll = "<Show All>";
		public string ShowDetails = "Show Details..";
		public string ShowEntityCache = "Entity Cache Details..";
		public string ShowLineageAtDepth = "Show Lineage at Depth";
		public string ShowThisWarningInFuture = "Show this warning in future";
		/// <summary>
		/// The unit is part of the caption, so values shown under it must be byte counts.
		/// </summary>
		public string Size = "Size (Bytes)";
		public string Skipped = "Skipped";
		public string SkippedDestinationIdentical = "Skipped - Destination Identical";
		public string SkippedSourceFilterFailed = "# Skipped - Source Filter Failed";
		public string SkippedUpdateConditionFailed = "Skipped - Update Condition Failed";
		public string SOAPService = "SOAP Service";
		public string SortOrder = "Sort Order";
		public string Source = "Source";
		public string Source_Folder = "Source_Folder";
		/// <summary>
		/// This value is Source_Folder followed by ".FullPath". A change to one of the two must be
		/// made to the other, or the dotted path no longer matches its base.
		/// </summary>
		public string Source_Folder_FullPath = "Source_Folder.FullPath";
		public string SourceColumn = "Source Column";
		public string SourceControlExplorer = "Source Control Explorer";
		public string SourceDataFolder = "Source Data Folder";
		public string SourceDataModelObject = "Source Data Model Object";
		public string SourceDirectorydirectoryToBeMoved = "Source Directory (directory to be moved)";
		public string SourceField = "Source Field";
		public string SourceFieldP0LookupValuesP1 = "Source Field = {0}, Lookup Values = {1} ";
		/// <summary>
		/// Four arguments in a fixed order: ("Code", "Lookup", "Key", "Name") gives "Source Field =
		/// Code, Table = Lookup, Lookup Column = Key, Result Column = Name".
		/// </summary>
		public string SourceFieldP0TableP1LookupColumnP2ResultColumnP3 = "Source Field = {0}, Table = {1}, Lookup Column = {2}, Result Column = {3}";
		public string SourceFields = "Source Fields";
		public string SourceFile = "Source file";
		public string SourceFile1 = "Source File";
		public string SourceOptions = "Source Options";
		public string SourceRecord = "Source Record";
		public string SourceRecords = "Source Records";
		public string SourceRules = "Source Rules";
		public string SourceType = "Source Type";
		public string SpecifyYourBaseObject = "Specify your base object.";
		public string SQLiteP0 = "SQLite : {0}";
		public string SQLScriptFile = "SQL Script file";
		public string SQLScriptFile1 = "SQL Script File";
		public string SQLServer = "SQL Server: ";
		public string SqlServerCE = "Sql Server CE - ";
		public string SQLSnippets = "SQL Snippets";
		public string SQLStatementP0 = "SQL statement: {0}";
		public string StacktraceP0 = "Stacktrace: {0}";
		/// <summary>
		/// Ends with "\r\n", so the stack trace appended after it starts on a new line.
		/// </summary>
		public string StackTracern = "Stack Trace :\r\n";
		public string StandardDeviation = "Standard Deviation";
		public string StandardTransformationsModuleName = "Standard Transformations";
		public string StartAddress = "Start Address";
		public string Started = "Started";
		public string StartMailSent = "Start mail sent";
		/// <summary>
		/// (1, 5, 3, 20) gives "Start=1,5, End=3,20". Within each pair the comma has no space, so
		/// only the space after it separates the two pairs.
		/// </summary>
		public string StartP0P1EndP2P3 = "Start={0},{1}, End={2},{3}";
		public string StartPage = "Start Page";
		public string StartPageDocumentName = "DocumentWindowStartPage";
		public string StartPosition = "Start Position";
		public string Status = "Status";
		public string Style1 = "Style:";
		public string Subflow = "&Subflow";
		public string SubflowFile = "Subflow file";
		public string SubflowFilePath = "Subflow file Path";
		public string Submission = "Submission";
		public string Successful = "Successful";
		public string Sum = "Sum";
        public string Summary = "Summary";
        /// <summary>
        /// "item(s)" covers both counts with one template: (1) gives "Are you sure you want to
        /// delete 1 item(s)?".
        /// </summary>
        public string SureYouWantToDeleteFile = "Are you sure you want to delete {0} item(s)?";
		/// <summary>
		/// The suffixes carry no separator: "Customer" + SuffixEffectiveDate gives
		/// "CustomerEffectiveDate". A caller that wants "Customer_EffectiveDate" must add the
		/// underscore itself.
		/// </summary>
		public string SuffixEffectiveDate = "EffectiveDate";
		public string SuffixExpirationDate = "ExpirationDate";
		public string SuffixVersionNumber = "VersionNumber";
		public string SuffixCurrentRecordDesignator = "CurrentRecordDesignator";
		public string SureYouWantToCloseWindow = "Are you sure you want to cancel?";
		public string EditRoleResourceFor = "Edit Resources of {0}";
		public string TreeNotExistAfterGivenDepType = "Tree Not Exist After Given Dep Type";
		public string SureYouWantToDeleteTheSelectedItems = "Are you sure you want to delete the selected item(s)?";
		public string SynchronizationDiffBuilder = "Synchronization Diff Builder";
		public string SyncSettings = "SyncSettings";
		public string SystemError = "System Error";
		public string SystemGenerated = "System Generated Key";
		public string Table = "Table";
		public string TableCopyOptions = "Table Copy Options";
		public string TableLookup = "Table Lookup";
		/// <summary>
		/// A leading space, square brackets and a final period: ("dbo.Orders") gives " Table:
		/// [dbo.Orders].".
		/// </summary>
		public string TableP0 = " Table: [{0}].";
		public string TableP0_OutputColumnP1 = "Table : {0}. OutputColumn : {1}. ";
		public string TableP01 = "Table {0}";
		public string TaskInformationFile = "Task Information File";
		public string TeamFunctionalityModuleName = "Team functionality";
		public string TechnicalAcknowledgement = "Technical Acknowledgement";
		public string TeradataP0_DBP1UserP2 = "Teradata: {0}; DB: {1} User: {2}.";
		public string TeradataP0_UserP1 = "Teradata: {0}; User: {1}.";
		public string TerminateProcessWithIdP0 = "Terminate Process with Id = {0}";
		public string Terminating = "Terminating...";
        public string Test = "Test";
        public string testdownload_df = "testdownload.df";
		public string SCD3Current = "SCD3-Current Value";
		public string SCD6Current = "SCD6-Current Value";
		public string SCD3Previous = "SCD3-Previous Value";
		public string SCD6Historical = "SCD6-Historical Value";
		public string SurrogateNode = "SurrogateNode";
		public string TestNotificationEmail = "Test Notification Email";
		public string TextReport = "Text Report";
		public string TextReportCommandSkinComboBox = "Text Report Command Skin ComboBox";
		public string TextReportMarkers = "Text Report Markers";
		/// <summary>
		/// The word activate is wrapped in escaped double quotes, which show as literal quotes in
		/// the message.
		/// </summary>
		public string ThankYouForRegistering_PleaseactivateLorlaviaByConfirmingYourEmailAddressByClickingTheLinkSentToYourEmail_YouMayUseThisSoftwareForALimitedTimeWithoutConfirming_OnceYouConfirmYouAreFreeToUseItForever = "Thank you for registering. Please \"activate\" Data Pipeline Builder by confirming your email address by clicking the link sent to your email.  You may use this software for a limited time without confirming.  Once you confirm, you are free to use it forever.";
		public string TheFollowingFilesHaveChangedOutsideOfTheEditor_Reload = "The following files have changed outside of the editor.  Reload?";
		public string ThereAreNoApplicableDestinationOptionsForTheTransfers = "There are no applicable destination options for the transfers.";
		public string ThereAreNoApplicableSourceOptionsForTheTransfersForFullLoad = "There are no applicable source options for the transfers for full load.";
		public string TheValuesYouSelectInThisFormWillApplyToAllTheSelectedFieldsInTheFieldLayout = "The values you select in this form will apply to all the selected fields in the field layout.";
		public string ThisActionDoesntHaveAVirtualModelEntityType = "This action doesn't have a Virtual Model Entity Type";
		public string ThisIsAddedIfNoRecordsWereFoundInSource = "This is added if no records were found in source.";
        public string NoItemsFound = "No item found";
        public string ThisIsATestNotificationEmail = "This is a test notification email.";
		public string ThisMonth = "This Month";
		public string ThisPC = "This PC";
		public string ThisQuarter = "This Quarter";
		/// <summary>
		/// Contains "\r\n", so the text always shows on two lines.
		/// ThisVersionIsForDemonstrationPurposesOnly_rnNOTFORRESALE1 further down holds identical
		/// text as a separate field.
		/// </summary>
		public string ThisVersionIsForDemonstrationPurposesOnly_rnNOTFORRESALE = "This version is for demonstration purposes only.\r\nNOT FOR RESALE.";
		public string ThisWeek = "This Week";
		public string ThisYear = "This Year";
		/// <summary>
		/// Describes a record range: ("00:01:05", 1, 500) gives "Time 00:01:05. Records 1...500".
		/// </summary>
		public string TimeP0_RecordsP1_P2 = "Time {0}. Records {1}...{2}";
		/// <summary>
		/// To and From carry colons; From1 ("From") is the bare word.
		/// </summary>
		public string To = "To:";
		public string Today = "Today";
		public string Tomorrow = "Tomorrow";
		public string Total = "Total";
		public string TotalFailed = "Total Failed";
		public string TotalPassed = "Total Passed";
		public string TotalRecords = "Total Records";
		public string TotalRecordsWithErrors = "Total Records With Errors";
		public string TotalRecordsWithWarnings = "Total Records With Warnings";
		/// <summary>
		/// "Total transfers" plus 7 spaces fills the shared 22-character label width before the
		/// tab.
		/// </summary>
		public string TotalTransferstP0n = "Total transfers       \t{0}\n";
		public string TransactionSet = "Transaction set";
		public string Transfer = "Transfer";
		public string transfer = "transfer";
		public string TransferFiles = "Transfer files";
		public string TransferInfo = "Transfer Info";
		public string TransferInformation = "Transfer Information";
		public string TransferInfoSplitterHeight = "Transfer Info Splitter Height";
		public string TransferName = "Transfer Name";
		public string TransferNew16 = "TransferNew16";
		public string TransferProperties = "Transfer Properties";
		public string TransferSetting = "Transfer Setting";
		public string TransferSettingPlugins = "Transfer Setting Plugins";
		public string TransferSummary = "Transfer Summary";
		public string TransferProgressAndLog = "TransferProgressAndLog";
		public string TransferToolBar = "Transfer SelmerelToolBar";
		public string TreeJoin = "TreeJoin";
		public string TruncateTableP0 = "Truncate table {0}";
		/// <summary>
		/// Ends in ". " like UserP0 ("User: {0}. "), so either can serve as the tail of a
		/// connection description.
		/// </summary>
		public string Trusted = "Trusted. ";
		public string TrustedConnection = "Trusted Connection";
		public string TryingToStopScanning = "Trying to stop scanning.";
		/// <summary>
		/// Within LocLiterals this field hides System.Type, so typeof is unaffected but
		/// Type.GetType written inside the class binds to the string. Use System.Type there.
		/// </summary>
		public string Type = "Type";
        public string UnableToRetrieveCloudConnections = "Unable to retrieve cloud connections";
        public string Unknown = "Unknown";
		public string UnknownError = "Unknown error";
		public string Unlock = "&Unlock";
		public string UnlockingCdcTable = "Unlocking the Cdc table";
		/// <summary>
		/// The field is named Updated but shows "Last Updated".
		/// </summary>
		public string Updated = "Last Updated";
		public string UIAutomationRegressionResultsP0 = "UI Regression Result - {0}";
		public string ViewName = "View Name";
		public string UpdatingExistingRecordsInTableP0 = "Updating existing records in table {0}";
		public string UpdatingLineage = "----------Updating lineage------------";
		public string UpdatingSCD3Records = "Updating SCD 3 records.";
		public string UpdatingScd6Records = "Updating SCD 6 records.";
		public string UpdatingScd1Records = "Updating SCD 1 records.";
		public string IdentifyingScd2AndScd6RecordsToExpire = "Identifying SCD2 and SCD 6 records to expire.";
		public string ExpiringScd2AndScd6Records = "Expiring SCD 2 and SCD 6 records.";
		public string UpdatingScd1CurrentRecords = "Updating SCD 1 current records.";
		public string UpdatingSCD6CurrentRecords = "Updating SCD 6 current records.";
		public string UpdatingSCD6HistoricalRecords = "Updating SCD 6 historical records.";
		public string UsageID = "Usage ID";
		public string UseCurrentWorkingDatabase = "Use Current Working Database";
		public string UserAdministration = "User Administration";
		public string UserCurrentlyLoggedIn = "User currently logged in";
		public string UserName = "UserName";
		public string UserPrompt = "UserPrompt";
		/// <summary>
		/// A trailing space after the period lets more text follow: ("sa") gives "User: sa. ".
		/// </summary>
		public string UserP0 = "User: {0}. ";
		public string UseSpecifiedCulture = "Use Specified Culture";
		public string UseTheDefaultDriverAttributesForTheDataProviderP0 = "Use the default driver attributes for the data provider <{0}>";
		public string UsingEmbeddedLayout = "<Using Embedded Layout>";
		public string UsingTheFieldMarkersDefineTheStartingPositionsOfTheFieldsInYourFileAndThenClickOnNext = "Using the field markers, define the starting positions of the fields in your file, and then click on ‘Next’.";
		public string User = "User";
        public string Union = "Union";
		public string UserJob = "User Job";
        public string UseCommasForMultipleStrings = "Enter multiple strings separated by commas";
        public string VirtualCache = "Virtual Entity Caching";
        public string VirtualEntityCacheSchedule = "Virtual Entity Cache";
		/// <summary>
		/// Value ("Value:") and Values ("Values:") carry colons, while Value1, Value12 and Values1
		/// are bare; pick by punctuation, not by name.
		/// </summary>
		public string Value = "Value:";
		public string Value1 = "Value";
		public string Values = "Values:";
		public string ValueUpdatedInSynchronization = "Value Updated in Synchronization";
		public string Variable = "Variable";
		public string VariableType = "Variable Type";
	    public string Variance = "Variance";
        public string VerificationFailed = "Verification Failed";
		public string VerificationResultForP0 = "Verification Result for <{0}>";
		public string VerificationSuccessful_NoErrorsFound = "Verification successful. No errors found.";
		public string VerifyingSettings = "Verifying settings...";
		/// <summary>
		/// ("9.0", "Beta") gives "Version 9.0 Beta".
		/// </summary>
		public string VersionP0P1 = "Version {0} {1}";
		public string ViewChangeP0 = "View change {0}";
		public string ViewData = "View Data";
		public string ViewDetails = "View Details";
		public string ViewInDatabaseBrowser = "View in Database Browser";
		public string ViewInDataSourceBrowser = "View in Data Source Browser";
		public string DataSourceBrowser = "Data Source Browser";
		public string ProjectSearch = "Project Search";
		public string Ide = "IDE";
		public string ProjectTree = "Project Explorer";
		public string FileSystem = "File System";
		public string ViewRecord = "View Record";
		public string ViewSchema = "View Schema";
		public string View = "View:";
		public string VirtualDataModelName = "Data Model Name";
		public string VirtualModelEntites = "Data Model Entities";
		public string VirtualModelCache = "Virtual Model Cache Monitor - ";
		public string VmdlDeployment = "Data Model Deployment";
		public string VmdlDeploymentP0 = "Data Model Deployment - {0}";
		/// <summary>
		/// The text has no format item despite the P0 name. string.Format ignores extra arguments,
		/// so formatting it with a name still yields "Api Deployment".
		/// </summary>
		public string RestApiDeploymentP0 = "Api Deployment";
		/// <summary>
		/// There is no space around the hyphen before {0}: ("Prod") gives "Deployment (New)-Prod".
		/// </summary>
		public string Deployment2P0 = "Deployment (New)-{0}";
        public string Warning = "Warning";
		public string warning = "warning";
		public string Warning1 = "Warning %";
		public string WarningCount = "Warning Count";
		public string WarningP0n = "Warning : {0}\n";
		public string Warnings = "Warnings";
        public string WebConnection = "Cloud Connection";
        public string WebServicesModuleName = "Web Services";
		public string Weekly = "Weekly";
		public string WelcomeToSelmerelLorlaviaIntegrationStudioCommaSeparatedValueCSVDataFileToDatabaseTableSettingCreationWizard = "Welcome to Selmerel Data Pipeline Builder Integration Studio Comma Separated Value (CSV) data file to Database table setting creation wizard.";
		public string WelcomeToSelmerelLorlaviaIntegrationStudioFixedLengthFileToDatabaseTableSettingCreationWizard = "Welcome to Selmerel Data Pipeline Builder Integration Studio Fixed Length file to Database table setting creation wizard.";
		public string WelcomeToSelmerelLorlaviaIntegrationStudioMicrosoftExcelSheetToDatabaseTableSettingCreationWizard = "Welcome to Selmerel Data Pipeline Builder Integration Studio Microsoft Excel sheet to Database table setting creation wizard.";
		public string WhenFileIsDropped = "When File is Dropped";
		public string WatchEmailInbox = "Watch Email Inbox";
		public string WillPauseAtP0UTC = " Will pause at {0} UTC";
		public string WithWarnings = "# With Warnings";
		/// <summary>
		/// The ampersand sits before the "o", not the first letter, and is part of the value.
		/// </summary>
		public string Workflow = "W&orkflow";
		public string WorkflowOrchestrationModuleName = "Workflow Orchestration";
		public string WorkflowParameters = "Workflow Parameters";
		public string WorkflowTask = "Workflow Tasks";
		public string DatabaseOperations = "Database Operations";
		public string WorklflowParameters = "Worklflow Parameters";
		public string Worksheet = "Worksheet";
		public string WriteDisabled = "Write Disabled";
		public string WriterOptions = "WriterOptions";
		public string WriteStrategyAction = "Write Strategy Action";
		public string Writing = "Writing";
		public string Written = "# Written";
		public string writtenTo = "written to";
		public string WrongConnectionType = "Wrong connection type";
		public string XMLFilePath = "XML File Path:";
		public string XMLLayoutBuilderWizard = "XML Layout Builder Wizard";
		public string XMLSchemaFile = "XML Schema File:";
		public string XSDFilePath = "XSD File Path";
		public string Yes = "Yes";
		public string Yesterday = "Yesterday";
		public string yetNotValid = "yet not valid,";
		public string YouAreCurrentlyUsingAProofOfConceptTrialLicense_ToUnlockAFullyLicensedVersionEnterTheNEWSerialNumberBelow_ItShouldNOTStartWithPCCOrPCS = "You are currently using a proof of concept trial license. To unlock a fully licensed version, enter the NEW serial number below.";
		public string YourLicenseHasExpired = "Your license has expired.";
		public string Zero = "Zero %";
		public string ZeroCount = "Zero Count";
		public string Zoom = "Zoom";
		public string ZoomIn = "Zoom In";
		public string ZoomOut = "Zoom Out";
		public string ZoomToFit = "Zoom to Fit";
		public string NoObjects = "Document has no objects.";
		public string SureApplyChanges = "Are you sure you want to apply the following changes?";
		public string ApplyScriptsAll = "Apply Scripts (All Entities)";
		public string ApplyScriptsSelected = "Apply Scripts (Selected Entities)";
		public string Operation = "Operation";
		public string ObjectName = "Object Name";
		public string Execute = "Execute";
		public string Closed = "Closed";
		public string Main = "Main";
		public string TransferServiceWebApi = "Transfer Service Web Api";
        public string Password = "Password";
        public string PasswordReset = "Password Reset";
        public string NewPassword = "New Password";
        public string ConfirmPassword = "Confirm Password";
        public string ConfigureEmail="Configure Email";
        /// <summary>
        /// value12 holds "value", not "value12". value11 and value21 further down repeat value1 and
        /// value2.
        /// </summary>
        public string value1 = "value1";
        public string value2 = "value2";
        public string value12 = "value";
        /// <summary>
        /// The pipe separator and its spaces are literal text.
        /// </summary>
        public string LorlaviaConfirmYourEmail = "Data Pipeline Builder | Confirm your email";
        public string ThisProductIsToBeUsedInConjunctionWithP0ProductsOnly = "This product is to be used in conjunction with {0} products only.";
		public string licensed = "licensed";
		public string Experimental = "Experimental";
		public string Submission1 = "Submission";
		public string Diagram1 = "Diagram";
		public string NoJobParametersAreAvailableForTheCurrentScheduledTask = "No Job Parameters are available for the current Scheduled task.";
		public string Yes1 = "Yes";
		public string Search1 = "Search";
		public string GeneralDirectory = "GeneralDirectory";
		public string Connection = "Connection";
		/// <summary>
		/// ConnectionCloud is "CloudConnection" with no space, while WebConnection reads "Cloud
		/// Connection".
		/// </summary>
		public string ConnectionCloud = "CloudConnection";
		public string ClientPath = "Client Path";
		public string Path1 = "Path:";
		public string RecentFunctions = "RecentFunctions";
		public string ExpressionBuilderFormWidth = "ExpressionBuilderFormWidth";
		public string ExpressionBuilderFormHeight = "ExpressionBuilderFormHeight";
		public string tableLayoutPanel = "tableLayoutPanel";
		public string Cancel = "Cancel";
		public string BrowseFiles = "Browse Files";
		public string BrowseFolders = "Browse Folders";
		public string root = "root";
		public string FormWebConnectionWidth = "FormWebConnectionWidth";
		public string FormWebConnectionHeight = "FormWebConnectionHeight";
		/// <summary>
		/// The leading space lets it follow a server name.
		/// </summary>
		public string HostInfo = " Host Info";
        public string StorageAccountName = "Storage Account Name:";
        public string Key = "Key:";
        /// <summary>
        /// These are "key=" prefixes with no trailing space: DeniedError + 401 gives "Denied
        /// error=401".
        /// </summary>
        public string DeniedError = "Denied error=";
        public string SuccessCode = "Success code=";
        public string code = "code";
        public string WebPortalAPI = "Web Portal API";
        public string UrlIsNotProvided = "Url is not provided";
        public string UserNameIsNotProvided = "Username is not provided";
        public string PasswordIsNotProvided = "Password is not provided";
        public string TokenUrlIsNotProvided = "Token Url is not provided";
        public string TokenIsNotProvided="Token is not provided";
        public string AuthUrlIsNotProvided = "Authentication URL is not provided";
        public string ClientIdIsNotProvided = "Client ID is not provided";
        public string ClientSecretIsNotProvided = "Client Secret is not provided";
        public string user = "user";
        public string Parent12 = "Parent";
        public string Table1 = "Table";
        public string Fit = "Fit";
        public string Second1 = "Second";
        public string FirstSecond = "FirstSecond";
		public string Results1 = "Results";
		/// <summary>
		/// Two arguments: ("Seq", 100) gives "Setting current value. Table: Seq. Value: 100".
		/// GettingCurrentValue_TableP0 takes only the table.
		/// </summary>
		public string SettingCurrentValue_TableP0_ValueP1 = "Setting current value. Table: {0}. Value: {1}";
		public string CreateSequenceP0 = "Create sequence {0}";
		public string DropSequenceP0 = "Drop sequence {0}";
		public string IsNull = "IsNull";
		public string Hour = "Hour";
		public string Minute = "Minute";
		public string Choose = "Choose";
		/// <summary>
		/// The argument is inserted as is into the SQL expression: ("a, b") gives "coalesce(a, b)".
		/// Column lists must already be in valid SQL form.
		/// </summary>
		public string coalesceP0 = "coalesce({0})";
		/// <summary>
		/// SQL type spellings kept in lowercase. They are emitted as SQL, so translating them would
		/// break the generated statements.
		/// </summary>
		public string doublePrecision = "double precision";
		public string text = "text";
		/// <summary>
		/// The certificate result pieces are joined in sequence. Validity + "invalid" + Reason +
		/// "revoked," + "expired," gives ", validity=invalid, reason=revoked,expired,". Each reason
		/// flag carries its own trailing comma.
		/// </summary>
		public string RESULTrn = " RESULT:\r\n";
		public string Validity = ", validity=";
		public string Reason = ", reason=";
		public string ERRORrn = "ERROR:\r\n";
		public string badData = "bad data,";
		public string revoked = "revoked,";
		public string expired = "expired,";
		public string invalidSign = "invalid sign.,";
		public string unknownCA = "unknown CA,";
		public string CAUnauthorized = "CA unauthorized,";
		public string CRLNotVerified = "CRL not verified,";
		public string OCSPNotVerified = "OCSP not verified,";
		public string identityMismatch = "identity mismatch,";
		public string noKeyUsage = "no key usage,";
		public string blocked = "blocked,";
		/// <summary>
		/// valid, selfSigned, invalid, storageError and chainUnvalidated have no trailing comma,
		/// unlike the reason flags above, because each is a single status word after "validity=".
		/// </summary>
		public string valid = "valid";
		public string selfSigned = "self signed";
		public string invalid = "invalid";
		public string storageError = "storage error";
		public string chainUnvalidated = "chain unvalidated";
		public string Entities1 = "Entities";
		public string SubflowExtraction = "Subflow extraction";
		public string SubflowInlining = "Subflow Inlining";
		public string Northwind = "Northwind";
		/// <summary>
		/// False, False1 and True match bool.ToString() output ("True" and "False"), so comparisons
		/// with a formatted bool succeed and bool.Parse accepts them.
		/// </summary>
		public string False = "False";
		public string SequenceNum = "SequenceNum";
		public string MessageId = "MessageId";
		public string UniqueId = "UniqueId";
		public string MAX1 = "MAX";
		/// <summary>
		/// The two warnings that follow state opposite precedence: case value wins over case
		/// expression, but output expression wins over output value. These texts report the choice
		/// and do not make it.
		/// </summary>
		public string InvalidCaseValueAtIndexP0_P1 = "Invalid Case Value at Index {0}. {1}";
		public string ItemAtIndexP0ContainsBothCaseValueAndCaseExpression_OnlyCaseValueWillBeUsed = "Item at index {0} contains both Case Value and Case Expression. Only Case Value will be used.";
		public string ItemAtIndexP0ContainsBothOutputValueAndOutputExpression_OutputExpressionWillBeUsed = "Item at index {0} contains both Output Value and Output Expression. Output Expression will be used.";
		public string Sync = "Sync";
		public string UpdatingRecordsWithSCD1AndorSCD3Changes = "Updating records with SCD 1 and/or SCD 3 changes.";
		public string UpdatingExpiringRecordsWithSCD2AndSCD6Changes = "Updating/Expiring records with SCD 2 and SCD 6 changes.";
		public string SCD2UpdateWasSkipped_TheLayoutDoesNotContainAnyUpdateableFields = "SCD2 update was skipped. The layout does not contain any updateable fields.";
		public string IdentifyingCurrentSurrogateKeys = "Identifying current Surrogate Keys.";
		public string InsertingNewAndSCD2AndSCD6Records = "Inserting new and SCD 2 and SCD 6 records.";
		public string DataMartSettings1 = "DataMartSettings";
		public string Download = "Download";
		public string Upload = "Upload";
		public string Delete1 = "Delete";
		public string Update = "Update";
		public string Updates = "Updates";
		public string ExecutingRunSqlStatementCommand = "Executing RunSqlStatement command";
		/// <summary>
		/// The "-Translation" fields pair with their base: each value is the base value plus
		/// "-Translation". This holds for Description, FunctionDisplayName, Returns, Category,
		/// Title and Text, and renaming a base means renaming its partner.
		/// </summary>
		public string FileDescription = "FileDescription";
		public string Info = "Info";
		public string notFound = "not found";
		public string  FunctionMapNotFound = "Function map not found";
		public string Description1 = "Description";
		public string DescriptionTranslation = "Description-Translation";
		public string Enums = "Enums";
		public string FunctionDisplayName = "FunctionDisplayName";
		public string FunctionDisplayNameTranslation = "FunctionDisplayName-Translation";
		public string Returns = "Returns";
		public string ReturnsTranslation = "Returns-Translation";
		public string Category = "Category";
		public string CategoryTranslation = "Category-Translation";
		public string Functions = "Functions";
		public string Title = "Title";
		public string TitleTranslation = "Title-Translation";
		public string Tooltip = "Tooltip";
		public string Command = "Command";
		public string ControlText = "ControlText";
		public string Control = "Control";
		public string ShortName = "ShortName";
		/// <summary>
		/// Within LocLiterals this field hides System.Globalization.Calendar, even though that
		/// namespace is imported. Write the full type name in any code added to this class.
		/// </summary>
		public string Calendar = "Calendar";
		public string Text = "Text";
        public string HubHashKey = "Hub Hash Key";
        public string SatelliteHashKey = "Satellite Hash Key";
        public string LinkHashKey = "Link Hash Key";
		public string MultipleLinkHashKeysFoundInP0 = "Multiple Link Hash Keys found in {0}";
		public string TextTranslation = "Text-Translation";
		public string Message1 = "Message";
		public string Literals = "Literals";
		/// <summary>
		/// Within LocLiterals this field hides System.Attribute, so a custom attribute type
		/// declared inside the class would need System.Attribute spelled out as its base.
		/// Attribute1 further down holds the same text.
		/// </summary>
		public string Attribute = "Attribute";
		public string StartingProjectFilePathRepairForLinuxForProject_P0 = "Starting project file path repair for Linux for project. {0}";
		public string FilePathRepairForLinuxForProject_P0Completed = "File path repair for Linux for project. {0} completed.";
		public string fileNameP0WasModified_OldNameP1 = "file name {0} was modified. Old name {1}";
		public string DocumentP0WasModified = "Document {0} was modified.";
		public string ThereWasAnErrorLoadingFileP0_P1 = "There was an error loading file {0}. {1}";
		/// <summary>
		/// Five arguments are inserted raw: (1, 2, 3, 4, 5) gives "call GetTrace(1, 2, 3, 4, 5)".
		/// String arguments appear without quotes unless the caller adds them.
		/// </summary>
		public string callGetTraceP0P1P2P3P4 = "call GetTrace({0}, {1}, {2}, {3}, {4})";
		public string Error12 = "Error";
		/// <summary>
		/// A MySQL LOAD DATA tail clause: comma-separated fields, double-quote enclosure, one
		/// record per newline, and IGNORE 1 LINES. The data file must therefore start with exactly
		/// one header line, or the first record is lost.
		/// </summary>
		public string nFIELDSTERMINATEDBYENCLOSEDBYESCAPEDBYLINESTERMINATEDBYnIGNORE1LINESn = "\nFIELDS TERMINATED BY ','  ENCLOSED BY '\"' ESCAPED BY '\\' LINES TERMINATED BY '\n' IGNORE 1 LINES \n";
		/// <summary>
		/// Makes the literal text null load as SQL NULL, with double-quote enclosure.
		/// </summary>
		public string nFIELDVertica = "\nNULL AS 'null'  ENCLOSED BY '\"' \n";
		/// <summary>
		/// Records end at a newline and fields split on commas. SKIP FIRST 1 ROW drops a header,
		/// and FAIL ON INVALID DATA makes bad input abort the load instead of skipping rows.
		/// </summary>
		public string nFIELDHANA = "\nWITH\nRECORD DELIMITED BY '\n' FIELD DELIMITED BY ','  SKIP FIRST 1 ROW\n FAIL ON INVALID DATA\n ";
		public string InvokingMySQLLOADDATA = "Invoking MySQL LOAD DATA";
		public string InvokingMariaDbLOADDATA = "Invoking MariaDb LOAD DATA";
		public string InvokingAmazonAuroraMySqlLOADDATA = "Invoking Amazon Aurora MySql LOAD DATA";
		public string InvokingVerticaDbLOADDATA = "Invoking VerticaDb LOAD DATA";
		/// <summary>
		/// The trailing space lets further options be appended without a separator.
		/// </summary>
		public string DIRECTtrue = "DIRECT=true ";
		public string ApplyingBulkChangesToTableP0 = "Applying bulk changes to table {0}.";
		public string datasets = "datasets";
		/// <summary>
		/// The second argument is printed first: ("Orders", "12:00") gives "12:00 : Dropping Table
		/// Orders.". P2CreatingP0tableP1 glues {0} to "table" like CreatingP0tableP1.
		/// </summary>
		public string P1DroppingTableP0 = "{1} : Dropping Table {0}.";
		public string P2CreatingP0tableP1 = "{2}: Creating {0}table {1}.";
		public string P1CreatingIndexOnTableP0 = "{1}: Creating index on table {0}.";
		public string CreatingTable = "Creating table.";
		public string IFlowActionEditorPage1 = "IFlowActionEditorPage";
		public string Ascending = "Ascending";
		public string Descending = "Descending";
        public string WebPortalConnection = "WebPortalConnection";
        public string Uploading = "Uploading";
		public string Uploaded = "Uploaded";
		public string CancelRequested = "Cancel Requested";
		public string Processing1 = "Processing";
		public string Terminated = "Terminated";
        public string Completed = "Completed";
        public string Suspended = "Suspended";
		public string Recordlength = "Recordlength";
		public string GridLayoutDBDestination = "GridLayoutDBDestination";
		public string Path11 = "Path";
		public string Step = "Step";
		public string Direction = "Direction";
		public string InputRole = "InputRole";
		public string OutputRole = "OutputRole";
		/// <summary>
		/// Identifier-style column names with no spaces. They are not prose, so translating them
		/// changes the exact text any lookup would match.
		/// </summary>
		public string ParentTable = "ParentTable";
		public string ParentTableField = "ParentTableField";
		public string ChildTableField = "ChildTableField";
		public string Cardinality = "Cardinality";
		public string TruncatingTableP0 = "Truncating table {0}";
		public string WriteBuiltinFunctionXml = "Write Built-in FunctionXml";
		public string WriteLocalizationFileForBuiltinFunctions = "Write localization file for Built-in functions";
        public string XMLOutputFile = "XML Output File";
        public string Translate = "Translate";
		public string WriteLocalizationFileForTranslation = "Write localization file for translation";
		/// <summary>
		/// Lowercase single words such as reverse, server and deployment are kept in lowercase for
		/// use inside sentences.
		/// </summary>
		public string reverse = "reverse";
		public string WriteLocalizationFileForTranslationskipTranslated = "Write localization file for translation (skip translated)";
		public string GenerateNaturalLanguageSql = "Generate natural language SQL.";
		public string WriteLocalizationFileForWizardPages = "Write localization file for wizard pages";
		public string WriteLocalizationFileForEnums = "Write localization file for enums";
		public string WriteBuiltinFunctionHelpHTMLFiles = "Write Built-in Function Help HTML Files";
		public string GenerateXmlForUriTemplateSecurableResource = "Generate xml for uri template securable resource.";
		public string GenerateXmlForCommandSecurableResource = "Generate xml for Command securable resource.";
		public string LoadFlowColors = "Load Flow Colors";
		public string DiagnosticsFilePath = "Diagnostics File Path";
		public string DiagnosticsFile = "DiagnosticsFile";
		public string DestinationFile = "Destination file";
		public string SharedConnection = "Shared Connection:";
		public string ConnectionCombo = "ConnectionCombo";
		public string ConnectionCombo1 = "Connection Combo";
		public string SelectConnection = "Select Connection";
		public string VirtualEntityNodeMenu = "VirtualEntityNodeMenu";
		public string SharedAction = "Shared Action";
		public string Command1 = "Command : ";
        public string AllRoles = "All Roles";
        public string AllUsers = "All Users";
        public string AllowedUsers = "Allowed Users";
        public string ScheduledFileName = "Scheduled File Name";
        public string ScheduleType = "Schedule Type";
        public string ScheduleDetail = "Schedule Detail";
        public string UserRoles = "User Roles";
        public string EntityCacheStatus = "Entity Cache Status";
        public string EntityCacheInfo = "Entity Cache Info";
        public string DiagnosticsFileWasWrittenToP0 = "Diagnostics file was written to {0}";
		public string JobStatusFilter = "Job Status Filter";
		/// <summary>
		/// server1 and deployment1 further down repeat these values as separate fields.
		/// </summary>
		public string server = "server";
		public string deployment = "deployment";
		public string Project = "Project";
        public string Copy1 = "Copy";
		public string TPPEditor = "TPP Editor";
		public string FindNextError = "Find Next Error";
        public string TxtFilePath = "Txt file path.";
        /// <summary>
        /// The wording states the parameter-name rules: not empty, first character a letter,
        /// alphanumeric only, no duplicates. By that wording "1abc" breaks the first-letter rule
        /// and "a-b" the alphanumeric one.
        /// </summary>
        public string ErrorParameterNameIsEmpty = "Error: Parameter Name is Empty.";
        public string InvalidFormatNameMustStartWithALetter = "Invalid Format: Name must start with a letter.";
        public string InvalidFormatNonAlphanumericCharactersAreNotAllowed = "Invalid Format: Non-Alphanumeric characters are not allowed.";
        public string ErrorDuplicateParameterNamesFound = "Error: Duplicate Parameter names found.";
        public string ThisVersionIsForDemonstrationPurposesOnly_rnNOTFORRESALE1 = "This version is for demonstration purposes only.\r\nNOT FOR RESALE.";
        public string Dataflow1 = "Dataflow";
        public string DataModel12 = "DataModel";
        public string NewDataMart = "New data mart";
		/// <summary>
		/// Fact, Dimension, DateDimension and TimeDimension are identifier-like. DimDate1 and
		/// DimTime1 hold the same texts as DateDimension and TimeDimension, and Fact1 and
		/// Dimension1 repeat Fact and Dimension.
		/// </summary>
		public string Fact = "Fact";
		public string DateDimension = "DateDimension";
		public string TimeDimension = "TimeDimension";
		public string Dimension = "Dimension";
		public string Dimensional = "Dimensional";
		public string BuildDimensionModel = "Build Dimensional Model";
		public string DimensionalModel = "Dimensional Model";
		public string CreateDataflowsConfiguration = "Create Data flows Configuration";
		public string BuildMultivaluedAttributeBridge = "Build Multivalued Attribute Bridge";
		public string BuildMultivaluedDimensionBridge = "Build Multivalued Dimension Bridge";
		public string General = "General";
		public string PrimaryKey1 = "PrimaryKey";
		public string EntityType = "Entity Type";
		public string ChangeEntityTypeForP0 = "Change Entity Type for '{0}'";
		public string EntityName = "Entity Name";
		public string Entity = "Entity";
		public string ChangePrefix = "Change Prefix";
		public string Prefix = "Prefix ( for conflict cases )";
		/// <summary>
		/// ("Amount", "Decimal") gives "Amount (Decimal)".
		/// </summary>
		public string NameP0TypeP1 = "{0} ({1})";
		/// <summary>
		/// Table11 holds "Table1", not "Table11".
		/// </summary>
		public string Table11 = "Table1";
		/// <summary>
		/// SelectAll is a bare key ("SelectAll"), while SelectAll1 is the bracketed display item
		/// "&lt;Select All&gt;".
		/// </summary>
		public string SelectAll = "SelectAll";
		public string SelectAll1 = "<Select All>";
		public string Select = "Select";
		public string Change = "Change";
		public string ChangeDatabaseconnection = "Change Database Connection";
		public string ChangeDatabaseProvider = "Change Database Provider";
		public string EntityType1 = "EntityType";
		public string EntityName1 = "EntityName";
		public string DataModel11 = "Data Model";
		public string Diff = "Diff";
		public string Create = "Create";
		public string SpecifyDatabseConnectionInformtionForCaching = "Specify databse connection informtion for Caching";
		public string VirtualModel1 = "Virtual Model";
		public string VirtualDataModel = "&Virtual Data Model";
		/// <summary>
		/// Values ending in a dot (LoadSettings12, ScheduleFile1, DeploymentConfigFile1,
		/// VisualizationDashboard12, AtlEditor) make dotted names when a suffix is appended:
		/// ScheduleFile1 + "Nightly" gives "ScheduleFile.Nightly".
		/// </summary>
		public string LoadSettings12 = "LoadSettings.";
		public string NewLoadSettings = "NewLoadSettings";
		public string LoadSettings11 = "LoadSettings";
		public string LLMTemplateConverter = "LLM Template Converter";
		public string LLMGenerateTemplate = "LLM Generate Template";
		public string LoadSetting1 = "&Load Setting";
		public string Load_Settings = "Load_Settings";
		public string Workflow1 = "Workflow";
		public string ScheduleFile1 = "ScheduleFile.";
		public string DeploymentConfigFile1 = "DeploymentConfigFile.";
        public string DeploymentConfig = "DeploymentConfig";
        public string NewSchedule = "NewSchedule";
        public string NewDeploymentConfig = "NewDeploymentConfig";
        public string Schedules = "Schedules";
        public string DeploymentConfigs = "DeploymentConfigs";
		public string DeleteDataprepScript = "Delete Dataprep Script";
		public string VisualizationDashboard = "VisualizationDashboard";
		/// <summary>
		/// The ampersand captions here and at Schedule1 and DeploymentConfig1 differ from their
		/// plain twins only by the '&amp;'.
		/// </summary>
		public string VisualizationDashboard1 = "&VisualizationDashboard";
		public string Schedule1 = "&Schedule";
        public string DeploymentConfig1 = "&DeploymentConfig";
        public string Schedule11 = "Schedule";
		public string Dest = "Dest";
		public string ReportMinerHelpP01 = "ReportMiner Help : {0}";
		public string ReportOptions12 = "Report Options";
		/// <summary>
		/// (40) gives "Running OCR: 40% completed".
		/// </summary>
		public string RunningOCRP0Completed = "Running OCR: {0}% completed";
		public string ReportModels = "R&eport Models";    
		/// <summary>
		/// Opens a square bracket that this value does not close: EditWorkspace + "Main" + "]"
		/// gives "Edit Workspace [Main]".
		/// </summary>
		public string EditWorkspace = "Edit Workspace [";
		public string NewWorkSpace = "New WorkSpace";
		public string RequestTimeout_YouMayNeedToIncreaseTheTimeoutValue = "Request timeout. You may need to increase the timeout value.";
		public string RequestTimeout_ServerNotResponding = "Request timeout. The server is not currently responding in the allotted time and may be busy. Please try again momentarily.";
		public string ServerNotAvailableMessage = "Server <{0}> is currently unavailable. Please make sure the server is up and reachable, and try again.";
		/// <summary>
		/// Ends with "at" and no trailing space, so the contact text that follows needs its own
		/// leading space. orEmail on the next line has no surrounding spaces either.
		/// </summary>
		public string ThisIsATrialVersionOfReportMiner_ToTryAFullVersionOfReportMinerCallTheSelmerelSoftwareSalesDepartmentAt = "This is a trial version of ReportMiner. To try a full version of ReportMiner, call the Selmerel Software sales department at";
		public string orEmail = "or email";
		public string LorlaviaDataIntegrator = "Data Pipeline Builder";
		/// <summary>
		/// The job-filter summary lines all use "Label : {0}" with a space before the colon, and
		/// most end with a trailing space so they can be joined on one line.
		/// </summary>
		public string StartDate = "Start Date : {0}";
		public string EndDate = "End Date : {0}";
		public string ServerNameP0 = "Server Name : {0} ";
		public string SearchTextP0 = "Search Text : {0} ";
		public string JobTypeP0 = "Job Type : {0} ";
		public string DateRangeP0 = "Date Range : {0} ";
		public string ShowOnlyMyJobsP0 = "Show My Jobs Only: {0} ";
		public string ShowOnlyParentJobsP0 = "Show Root Level Jobs Only: {0} ";
		public string LicenseInfoError = "There was an error while retrieving the license from the server.";
		public string EmbeddedServer = "Embedded Server";
		public string Expired = "Expired";
		/// <summary>
		/// License states come in short and long pairs (Expired/ExpiredLong,
		/// Unregistered/UnregisteredLong, Unactivated/UnactivatedLong). Unregistered shows
		/// "Unlicensed" despite its name.
		/// </summary>
		public string ExpiredLong = "This license has expired. Check for a new license online or enter a new key.";
		public string Unregistered = "Unlicensed";
		public string UnregisteredLong = "This product requires a license. Enter a key to unlock this product.";
		public string Unactivated = "Not Activated";
		public string UnactivatedLong = "This license needs to be activated. Grace period is in effect. Activate online or enter an activation code to activate Data Pipeline Builder.";
		public string Unavailable = "Unavailable";
		public string GracePeriod = "Grace Period";
        public string TrialPeriod = "Trial Period";
        public string Trial = "Trial";
		public string MaxConcurrentJobs = "Max Concurrent Jobs";
		public string MaxDeployedJobs = "Max Deployed Jobs";
		public string Limit = "Limit";
		public string CPULimit = "CPU limit";
		public string RecordLimit = "Record limit";
		public string UpdatingError = "There was an error while updating on the license server. Please contact Selmerel support at support@vendor.example.";
		public string ChangingLicense = "Changing License";
		public string LicenseError = "License Error:";
		/// <summary>
		/// {0} names the server product: ("Integration") gives "The Integration server could not
		/// connect to...".
		/// </summary>
		public string LicenseNoInternetConnection = "The {0} server could not connect to the Selmerel licensing server. Please check your internet connection or proxy settings. If the issue persists, try activating the license offline.";
		public string InvalidLicenseError = "Invalid license.";
		public string InvalidLicenseOnProductError = "This license is not compatible with this product. Please contact Selmerel support at support@vendor.example.";
		public string NoActivationNeeded = "Client activation is not needed for this license.";
		public string Deactivating = "Deactivating";
		public string DeactivatingError = "There was an error while deactivating the License. Please contact Selmerel support at support@vendor.example.";
		public string DeactivatingSuccess = "License successfully deactivated.";
		public string LicenseChangePrompt = "The server license has changed. The server needs to be restarted for changes to take effect. Restart the server?";
		public string LicenseClientChangePrompt = "The client needs to be restarted for the license to be updated. Restart now?";
		public string LicenseClientShutdownPrompt = "The client will now shutdown. Client will need to be restarted for license change to take effect.";
		public string RestartClientPlease = "The server license has changed. The client will now shutdown. Any connected clients will need to be restarted for license change to take effect.";
		/// <summary>
		/// {0} appears twice, so one argument fills both: ("Studio") gives "The license has
		/// changed. Studio will now shutdown. Please restart Studio for changes to take effect.".
		/// </summary>
		public string RestartClientFullPlease = "The license has changed. {0} will now shutdown. Please restart {0} for changes to take effect.";
		public string RestartClientPlease2 = "The license has changed. The client will now shutdown.";
		public string DeactivatingPreviousLicenseError = "Error: Could not deactivate previous license.";
		public string UpdateLicenseSuccess = "Your License is now up to date.";
		public string UpdateLicenseFail = "No updated license available.";
		public string Updating = "Updating";
		public string Unlocking = "Unlocking";
		public string UnlockNameRequirement = "Name field is required.";
		public string UnlockOrganizationRequirement = "Organization field is required.";
		public string UnlockKeyRequirement = "License key is required.";
		public string InvalidKey = "The product key could not be used to unlock the software. Please try again.";
		public string Login = "Login";
		public string ServerProfileNameRequired = "Server profile name is required.";
		/// <summary>
		/// {0} names the target that was not saved. The next two lines use the same "Changes not
		/// saved to {0}." lead-in.
		/// </summary>
		public string ServerFileDirectoryRequired = "Changes not saved to {0}. Server File Directory is required.";
		public string ServiceNameRequired = "Changes not saved to {0}. Agent Name is required.";
		public string ServerRequired = "Changes not saved to {0}. Agent Server is required.";
		public string InvalidCharactersInServerDirectoryPath = "Invalid characters in Server File Directory path.";
		public string AuthorizationFailed = "The authorization failed.";
		public string UnlockP0 = "Unlock {0}";
		public string UnlockDescP0 = "Unlock {0} using a Product Key. For more information please contact support@vendor.example";
		public string OrgNotFound = "No organization found for the product key.";
		public string OrgNoMoreClients = "Unable to activate the client seat. The maximum number of client activations for organization {0} has been reached. Please deactivate another client first to complete this activation. For more information, please contact Selmerel support at support@vendor.example";
		public string LicenseActivatedClient = "This client is Activated. If you have a license with an assigned number of licensed client seats, this client takes up a seat.";
		public string LicenseUnactivatedClient = "This client is not Activated. Activating this Client will consume a Client license from the server's Organization unit, up to the maximum allowed number of client licenses. Please contact support@vendor.example if you need more details about client license seat usage for the current license key.";
		public string LicenseNotFound = "This license was not found.";
		public string DataVisualization = "Data Visualization";
		public string VisualizationCancelledByUser = "Visualization cancelled by user.";
		public string CommandDidNotGenerateAnyGraph = "Command did not generate any graph.";
		/// <summary>
		/// A single slash used as the root pattern.
		/// </summary>
		public string RootPatternForApiBrowser = "/";
		public string ErrorRepsonseDefaultLayoutGuide = "Build JSON default response layout below.";
		public string ErrorRepsonseBodyTextLayoutGuide = "Map your response to Content and ContentType fields in ResponseInfo object node.";
		public string ErrorRepsonseJSONTextLayoutGuide = "Build JSON response layout on the next screen.";
		/// <summary>
		/// The double angle brackets are part of the hint text.
		/// </summary>
		public string PublishedDescriptionHintText = "<<This description will be included in the auto-generated OpenAPI specification for deployed APIs>>";
		public string NoError = "No Error";
		public string RESTRecordsForAllTime = "Monitoring Details for All Time";
		public string RESTCLient = "RESTClient";
        public string ResponseInfo = "ResponseInfo";
        public string RequestInfo = "RequestInfo";
		public string HTTPMethotnotSupported = "HTTP Method is not supported";
		public string CopyAccessTokenToClipboard = "Copy Access Token into Clipboard";
		public string ChangeTestDiagnosticTypeForP0ToP1 = "Change Test Diagnostic Type for {0} to {1}";
		public string ShapiroWilkTestDescription = "Performs the Shapiro-Wilk test of normality on the residuals of a time series model. The null hypothesis is that data is normally distributed.";
		public string AugmentedDickeyFullerTestDescription = "Computes the Augmented Dickey-Fuller test for the null hypothesis that the time series has a unit root.";
		public string PhillipsPerronTestDescription = "Computes the Phillips-Perron test for the null hypothesis that the time series has a unit root.";
		public string LagrangeMultiplierTestDescription = "Indicates if ARCH effect is present in a stationary time series. The null hypothesis is that the time series is homoscedastic";
		public string DurbinWatsonTestDescription = "Detects presence of autocorrelation in the residuals of a time series linear model.";
		public string ChowTestDescription = "Computes test for any structural changes in a time series linear model.";
		public string GrangerCausalityTestDescription = "Evaluates whether the past values of X are useful for predicting Y. The null hypothesis is that the past values do not help in prediction.";
		public string BreuschGodfreyTestDescription = "Evaluates test for presence of serial correlation in a time series model.";
		public string LagSelectionDescription = "Compute the optimal lag length based on minimum AIC/BIC statistic.";
		public string TheilUStatisticTestDescription = "Evaluates the model's accuracy against a naive model using Theil's U-statistic.";
		public string UnivariateTimeSeries = "Univariate Time Series Variable";
		public string BivariateTimeSeries = "Bivariate Time Series Variable";
		public string TimeSeriesResiduals = "Residuals of Time Series Model";
		public string TimeSeriesResidualsAndFitted = "Residuals and Fitted Values of Time Series Model";
		public string TimeSeriesModelOrResiduals = "Time Series Variable or Residuals";
		public string SelectAFieldToAssignProperties = "Select a field to assign properties.";
		public string AssignPropertiesToAllFields = "Assign properties to all fields.";
		public string UseTheNextScreenToBuildJSONRequestLayout = "Use the next screen to define the layout.";
		public string UseContentAndContentTypeFieldsInResponse = "Use Content and Content Type fields in Response Info object node to map your response.";
		public string ResourceFieldHelpText = "This will be appended to the Base URL followed by the Parameters.";
		public string EditDescriptionHelpText = "Edit Description";
		public string UseTheNextScreenToBuildJSONResponseLayout = "Use the next screen to build JSON response layout.";
		public string SyncRequestHelpText = "A client request waits till the response is received.";
		public string ASyncRequestHelpText = "A client request receives an intermediary Accepted-202 response along with location header for successive status and response APIs.";
		/// <summary>
		/// Named for status 200 but holds only "OK".
		/// </summary>
		public string OK200 = "OK";
		public string TopNodeDepTree = "TopNodeDepTree";
		public string DepNode = "DepNode";
		public string JSONBody = "JSON_Body";
		public string UseDefaultText = "Default Layout";
		public string LoadPleaseWaitDepBrowser = "Loading Please Wait, It will take Several Minutes to build.";
		public string UseBodyTextLabel = "*Press Ok and Map Fields. ";
		public string RefreshPleaseWaitDepBrowser = "Refreshing Please Wait...";
		public string UseJSOnLayoutLabel = "*Specify JSON Layout Below.";
		public string TreeHeadingOutPutLayout = "Response Layout";
		/// <summary>
		/// The limit 259 is literal text, not a format item, so it will not follow a change to the
		/// limit that is actually enforced.
		/// </summary>
		public string LengthOfDesription = "Maximum length of description cannot be greater than 259.";
        public string VerificationStatus = "Verification Status";
        public string TriggerVerification = "Trigger Verification";
		/// <summary>
		/// The ApiVerificationColumn values are header captions written without spaces ("ItemName",
		/// "FileName"), except for Severity, Message and Context, which are single words.
		/// </summary>
		public string DepGrid_ApiVerification_VerifyNow = "Verify Now";
		public string DepGrid_ApiVerification_Processing = "Verifying...";
		public string ApiVerificationColumnSeverity = "Severity";
		public string ApiVerificationColumnItemName = "ItemName";
		public string ApiVerificationColumnMessage = "Message";
		public string ApiVerificationColumnContext = "Context";
		public string ApiVerificationColumnFileName = "FileName";
		public string EndPointDep = "newendpointIcon";
		public string ProjectFolderConnections = "Shared Connections";
		public string ProjectFolderSharedSources = "Shared Sources";
		/// <summary>
		/// Lowercase "public", unlike the other captions in this area.
		/// </summary>
		public string Public = "public";
		public string ProjectFolderDataPrepScripts = "Scripts";
		public string NoDeploymentToShow = "No deployments added.";
		public string RefreshingDeployment = "Refreshing, please wait...";
		public string NoActiveDeploymentToShow = "No active endpoints found.";
        /// <summary>
        /// ("GET", "/orders") gives "Example URL for GET: /orders".
        /// </summary>
        public string ExampleUrlForSelectedRestRequest = "Example URL for {0}: {1}";
        public string SnowflakeServerP0 = "Snowflake Server: {0}.";
		public string GridColOperation = "Operation";
		public string GridColObjectName = "ObjectName";
		public string GridColType = "Type";
		/// <summary>
		/// Two arguments, database first: ("SALES", "acct") gives "Snowflake DB: SALES Server:
		/// acct.". SnowflakeServerP0 takes only the server.
		/// </summary>
		public string SnowflakeDbP0ServerP1 = "Snowflake DB: {0} Server: {1}.";
		public string AreYoutSureYouWantRemove = "Are you sure you want to remove this operation?";
		public string VerifyingApiFlow = "Verifying API flow {0}...";
		public string VerifiedApiFlow = "Verification Result for API flow <{0}>.";
		public string VerifiedSharedConnection = "Verification Result for shared connection <{0}>.";
        public string VerifyingDocument = "Verifying <{0}>...";
        public string VerifyingProjectNamespaces = "Verifying Project Namespaces...";
        /// <summary>
        /// Two arguments: ("a.df", "Sales") gives "a.df has invalid Namespace, 'Sales' not found in
        /// the project.".
        /// </summary>
        public string File0HasInvalidNamespace1 = "{0} has invalid Namespace, '{1}' not found in the project.";
        public string VerifiedDocument = "Verification Result for <{0}>.";
		public string CAPIFileExportedSuccessfully = "CAPI File Exported successfully.";
		public string CAPIFileNotImported = "{0} could not be imported. Please verify the associated XML file.";
		/// <summary>
		/// (“Read1”, "00:00:02") gives "Raw Data Preview for action Read1 (first record). Duration:
		/// 00:00:02".
		/// </summary>
		public string JsonPreviewForAction = "Raw Data Preview for action {0} (first record). Duration: {1}";
		/// <summary>
		/// Ends with a trailing space and no question mark, so the caller appends the name and the
		/// "?".
		/// </summary>
		public string DeleteUser = "Are you sure you want to delete ";
        public string DeleteRole = "Are you sure you want to delete the role?";
        public string DeleteAPIProduct = "Are you sure you want to delete API product?";
        /// <summary>
        /// Contains "\n", so it always shows on two lines.
        /// </summary>
        public string STR_503_SERVICE_UNAVAILABLE = "The server is temporarily unable to handle the request.\nThis may be due to the server being overloaded or endpoint deactivated.";
		public string AssignResource = "Are you sure you want to assign selected resource to {0}?";
		public string ResourceFilter = "Resources:";
		public string RoleResourceSearchBox = "RoleResourceSearchBox";
		public string ResourcesCombo = "ResourcesCombo";
		public string ShowSearch = "ShowSearch";
		public string ClearSearch = "ClearSearch";
		public string TreeResourceFilter = "Filter";
		public string PermissionFilter = "Permission:";
		public string ExportOpenAPIFile = "Export OpenAPI File";
		public string PleaseSaveRestDepDoYouWishToSave = "You must save the Deployment Config file before creating a deployment. Do you wish to save the file now?";
        public string ApiFlow = "&Api Flow";
        public string ApiFlow1 = "Api Flow1";
        public string CPServerApiPathCopied = "Integration server API Path copied to clipboard.";
        /// <summary>
        /// The header and query variants further down (RequiredheaderParamIsMissing,
        /// RequiredqueryParamIsMissing) share this one-argument layout.
        /// </summary>
        public string RequiredParamIsMissing = "Required parameter {0} is not provided.";
		public string RequestBodySettings = "Request Body Properties";
		public string GuidingTextForRequiredBody = "Check this to give a 400 BadRequest error response if the request body is missing.";
		public string CheckBoxTextRequiredBody = "Required";
		public string STR_405_METHOD_NOT_ALLOWED = "Request method is not supported by the target resource.";
		public string RequestBodyTreeGuide = "Request Layout";
		public string NoImplementationGiven = "Command Not Implemented";
		public string UnDeployedFlow = "Please deploy the API flow.";
		public string NestedPieInnerLabel = "Inner";
        public string NestedPieOuterLabel = "Outer";
        public string TimeVariableField = "Time Variable Field";
        public string SmoothingProperties = "Smoothing Properties";
        public string Unverified = "Unverified.";
     	public string ValidJson = "Valid JSON.";
        public string ValidEncodedString = "Valid String.";
        public string InvalidEncodedString = "Error in the string syntax.";
        public string ValidXml = "Valid XML.";
        public string InputCannotBeEmpty = "Input cannot be empty";
        public string OperatorMustBeProvidedAfterTheFieldName = "Operator must be provided after the field name.";
        /// <summary>
        /// The template uses {0} despite the P1 in its name, so the operator must be passed as the
        /// first argument: ("~") gives: "~" is not a valid filter operator.
        /// </summary>
        public string P1IsNotAValidOperator = "\"{0}\" is not a valid filter operator.";
        public string FieldNameMustNotBeEmpty = "Sort field name must not be empty.";
        /// <summary>
        /// The expected tokens are wrapped in escaped double quotes, so the message shows for
        /// example: Expected "[" after the filter field name.
        /// </summary>
        public string ExpectedOpenBracketAfterTheFieldName = "Expected \"[\" after the filter field name.";
        public string ExpectedPlusOrMinus = "Expected \"+\" or \"-\"";
        public string ExpectedHyphen = "Expected \"-\" between a sort field name and sort driver.";
        public string UnexpectedCommandAfterTheFieldName = "Unexpected \",\" after the sort field name.";
        public string SortOrderMustBeProvidedAfterTheFieldName = "Sort order must be provided after the field name and \"-\".";
        public string SortOrderIsNotInCorrectFormat = "Sort order is not in correct format.";
        public string ExpectedComma = "Expected \",\".";
		public string SortCheckBoxText = "Sort";
		public string FilterCheckBoxText = "Filter";
		public string GuidingTextSortFilter = "Sort and Filter specific fields through the Request URL.";
		public string GroupboxTextSortFilter = "Enable Sort and Filter";
		public string PaginationLabel = "Page Size:";
		public string ConfigurePagination = "Configure Pagination";
		public string ParameterNotFound = "Parameter '{0}' not found.";
		/// <summary>
		/// Three arguments: (“key”, "Orders", "Shared1") names the duplicate parameter, the client
		/// and the shared connection in that order.
		/// </summary>
		public string OverridingDublicateParam = "Overwriting Duplicate Parameter {0} defined with API Key authentication type for {1} Client Parameter with {2} Shared connection Parameter.";
		public string CopyRefreshTokenToClipboard = "Copy Refresh Token to the Clipboard";
        public string NoSuchHostIsKnow = "No such host is known.";
        public string RequestTimeout = "The operation has timed out.";
        public string AlreadyExistSactFile = "Shared connection '{0}' already exist in the project.";
        public string ClientError = "4xx Client Error";
        public string ServerError = "5xx Server Error";
        /// <summary>
        /// The value 10 here and in tooltipDegreeofParallelism is literal text, so both must be
        /// edited if the limit changes.
        /// </summary>
        public string tootltipParallelism = "10 is Maximum value for degree of parallelism.";
        public string tooltipRequestDelay = "Delay time(in milliseconds) before sending a request.";
        public string tooltipContinueOnRetryFailure = "Check to auto-retry a request connection after a time-out error.";
        public string tooltipRetryCount = "Number of retry attempts to be made in case of a time-out error.";
        public string tooltipRetryDelay = "The duration(in milliseconds) between each consecutive retry attempts.";
        public string tooltipUseParallelism = "Check this to send requests in parallel.";
        public string tooltipDegreeofParallelism = "Number of requests to be sent in parallel (max limit of 10).";
        public string tooltipFollowRedirectCalls = "Check to allow forwarding a 3xx response to the redirected URL.";
        public string tooltipAuthInfo = "Check to include authentication in the redirected API call.";
        /// <summary>
        /// The text states a sentinel: -1 means no limit on redirects, so 0 would allow none.
        /// </summary>
        public string tooltipRedirectLimit = "Number of allowed redirect calls from a request. -1 indicates no limit.";
        public string tooltipKeepConnectionAlive = "Check to keep the TCP connection open to reuse for all subsequent requests to the same server.";
        public string tooltipIgnoreHTTPStatusCode = "Check to allow processing responses other than 2xx in the flow, which are otherwise considered an error.";
        public string tooltipIncludeContentAsString = "Check to include the Serialized Content String field in the ResponseInfo node.";
        public string tooltipIncludeResponseAsHeaders = "Check to include all the Response Headers as a collection in the ResponseInfo node.";
        public string tooltipIncludeRawBytes = "Check to include the Raw Byte Content field in the ResponseInfo node.";
        public string tooltipIncludeRawRequest = "Check to include the Raw Request Content field in the ResponseInfo node.";
        public string tooltipCreateUniqueFilesForDownloads = "Check to download files with unique names.";
        public string tooltipEnableLogging = "Check to enable the logging of api requests/responses";
        public string CallBackUrl = "Invalid Callback URL";
        public string InvalidAdditionalParamsPattern = "Invalid Additional Parameters";
        /// <summary>
        /// Contains "\n", so the message always breaks between its two sentences.
        /// </summary>
        public string CallbackUrlInfoMessage = "Authenticating server redirects to this callback URL with the authorization code/token.\nRegister the exact same callback URL in your application to get the token to Data Pipeline Builder Client.";
        public string MediaTypeUnSupported = "The origin server is refusing to service the request because the payload is in a format not supported by this method on the target resource.";
        public string CautionGenerateTestFlow = "API flow has changes, please save and deploy the flow and then generate test flow.";
        public string RequiredheaderParamIsMissing = "Required header parameter {0} is not provided.";
        public string EndpointFailedToInitialize = "Endpoint {0}: Dataflow is not valid.";
        public string FlowGeneratedSuccessfully = "Test Flows have been generated successfully.";
        public string GitAuthNotSupported = "Authentication not supported for Git.";
        /// <summary>
        /// Percent, done count and total are separate arguments: (45, 90, 200) gives "Cloning from
        /// a remote repository... 45% - (90/200)". The text does not check that the percent matches
        /// the counts.
        /// </summary>
        public string GitCloningProgress = "Cloning from a remote repository... {0}% - ({1}/{2})";
        public string GitFetchingProgress = "Fetching from a remote repository... {0}% - ({1}/{2})";
        public string GitPullingProgress = "Pulling from a remote repository... {0}% - ({1}/{2})";
        public string GitPushingProgress = "Pushing to a remote repository... {0}% - ({1}/{2})";
        public string GitCommittingProgress = "Committing changes...";
        public string NotAValidGitRepository = "The provided directory is not a valid git repository.";
        public string BrowseGitRepository = "Browse Git repository";
        public string GitRepositoryMustBeOpened = "A git repository must be opened to perform this action.";
        public string GitMerge = "Merge";
        /// <summary>
        /// The trailing ": " makes this a heading prefix for the watcher error text.
        /// </summary>
        public string GitRepositoryWatcherErrorHeading = "Git Repository Watcher: ";
        /// <summary>
        /// Lowercase labels for the three sides of a merge: incoming, current and ancestor.
        /// </summary>
        public string GitIncomingBranch = "incoming";
        public string GitCurrentBranch = "current";
        public string GitAncestorBranch = "ancestor";
        public string GitBranch = "Branch";
        public string GitRepository = "Repository";
        public string GraphRequestDescription = "Plot {0}.";
        public string PleaseAddTheGraphToAProjectAndReopenItBeforeDeploying = "Deployments are only available for Graph flows that are part of a project. Please add this flow to a project and reopen it before deploying.";
        /// <summary>
        /// Two arguments: ("A", "B") gives "Plot A cannot depend on B.".
        /// </summary>
        public string CircularPlotsDepdency = "Plot {0} cannot depend on {1}.";
        public string CannotFindFile = "Unable to find source flow.";
        public string FlowGenerationCancelled = "Test Flows have not been generated because the operation was cancelled.";
        public string NotAuthorized = "You are not authorized to perform this action.";
        public string NotAuthenticated = "Please login to perform this action.";
		public string FlowNotDeployed = "Please deploy the flow and then generate testflow.";
		public string FlowNotFoundForPiepline = "Flow document not found for endpoint {0}";
        public string PleaseMapINbound = "Card requires inbound map";
        public string ServerNotConnected = "Please connect to the server and try again.";
        public string RestFilterError = "Filter Must contain atleast one filter parameter.";
        public string InvalidFilterParameterName = "Invalid filter parameter {0} name.";
        public string InvalidOpertor = "{0} is not a valid operator.";
        public string InvalidQueryParamString = "Invalid Query parameters string.";
		public string PaginatioinGuideText = "Pagination will only be applied at runtime if response has (200) OK HTTP Status Code and Body root as collection and Content type as JSON.";
		public string SortParameterNotApplicable = "Sort query parameter is only applicable when deployed apiflow has atleast one Query string sort object.";
		public string FilterParameterNotApplicable = "Filter query parameter is only applicable when deployed apiflow has atleast one Query string filter object.";
		public string RequiredqueryParamIsMissing = "Required query parameter {0} is not provided.";
		public string TestFlowGenerationFailed = "Test flow generation failed: Please provide a valid resource.";
		/// <summary>
		/// (“GET”, "orders") gives "Fetching deployment details for active endpoints [GET]
		/// .../orders.". ResolveFlowConflicts on the next line uses the same [{0}] .../{1} layout.
		/// </summary>
		public string FetchinDetails = "Fetching deployment details for active endpoints [{0}] .../{1}.";
		public string ResolveFlowConflicts = "Multiple active endpoints are deployed with [{0}] .../{1}, please resolve conflict to proceed.";
		public string  TestFlowNotGeneratedForInactiveflow = "Test flow was not generated. The API {0} was deployed as inactive due to a duplicate API already being active.";
		public string FlowGenerationCanceled = "Test flow generation cancelled by user.";
		public string GeneratingFor = "Generating Testflow for deployed API flow {0}.";
		public string NoActiveDeploymentRetrieved = "No active API {0} retrieved from deployment \"{1}\" to generate Testflow.";
        public string TestflowGenerated = "Testflow generated successfully.";
        public string TestflowGenerationFailed = "Testflow generation failed.";
		public string ProjecthasBeenClosed = "Project has been closed, Unable to save generated test flow to the project.";
		public string TestFlowGenerationBulkFailed = "Test flow generation failed: Please provide a valid prefix.";
		public string OpenProjectToGetStartedWithDataprep = "To get started with Dataprep, please open a relevant project for this document";
		public string Dataset = "Dataset";
		public string CurrentLayout = "CurrentLayout";
		public string ApplyToAll = "ApplyToAll";
		public string FieldValue = "FieldValue";
		public string TestFlowBulkFetch = "Fetching deployment details for active deployment with name: {0}.";
		public string PleaseSelectARow = "Please select one row and press clear parameter";
		public string PleaseSelectAnyFileToDownload = "Please select any file/folder to download";
		public string TypeNotDefinedForGivenSharedAction = "Type not defined for the given shared action.";
		public string NoGraphsToDeploy = "Cannot deploy empty dashboard.";
		public string UploadToCluster = "Uploading archieve car file to cluster.";
		public string PleaseAddTheDhdFlowToAProjectAndReopenItBeforeDeploying = "Deployments are only available for Dashboards that are part of a project. Please add dashboard to project and try again.";
		public string UserContextTooltip = "Check this to enable client user profile fields in the RequestInfo node.";
		public string ApplyFilter = "Allows users to send filter parameters of response layout fields in the request URL.";
		public string ApplySort = "Allows users to send sort_by parameter of response layout fields in the request URL.";
		public string NoApiFlowsToDeploy = "Selected folder has no API flows to Deploy.";
		public string NoApiCatalogsSelectedToDeploy = "No published flows were found for deployment. Please enable at least one flow to publish to catalog.";
        public string FlowNotEnabledForCatalogEnableAndDeploy = "The flow is not enabled for catalog deployment. Enable this flow for catalog and deploy?";
        public string NoFilesToDeploy = "Selected folder has no files to deploy.";
        public string NoApiFlows = "Selected folder has no API flows.";
        public string VerirfyFlowsForDeployment = "Verifying API flows for deployment.";
        public string VerirfyShareConnectionsForDeployment = "Verifying Shared Connections for deployment.";
		public string UnableToLocateFile = "Unable to find API Flow <{0}>";
		public string HasErrosOfVerification = "Flow  {0}  has verification errors.";
		/// <summary>
		/// {0} is followed by two spaces, which stay in the output.
		/// </summary>
		public string OpenVerificationTab = "{0}  for latest job. They are generated at runtime and not saved.";
		public string ApiVersionNotProvided = "Api Version Not Provided for {0}";
		public string InvalidObjectNameDeploymentVersion = "Invalid object name 'DeploymentVersion'.";
		public string ProjectShouldBeOpened = "Project was closed.";
		public string ValidatingMediaType = "Validating Content-type.";
		public string ContentTypeNotValid = "Content-type is not supported.";
		public string ValidatingRequestRecord = "Validating Request Record.";
		public string InvalidRequestRecord = "Invalid Request Record.";
		public string ValidatingEndpoint = "Validating Endpoint Info.";
		public string EndpointValidationFailed = "Failed to validate endpoint info.";
		public string ValidatingServiceAvailibility = "Checking for service availability.";
		public string ServiceAvailibilityFailed = "Service unavailable.";
		public string ValidatingSpecialParams = "Validating special parameters.";
		public string SpecialParamsValidationFailed = "Failed to validate special parameters.";
		public string ActionP0NotFoundInMap = "Action {0} not found in map.";
		public string AddLoadDtsKey= "Add loaded datetime key";
		public string AddedBridgeEntityP0 = "Added bridge entity {0}";
		public string AddedPiTEntityP0 = "Added Point-In-Time entity {0}";
		public string AddLoadSourceKey = "Add load source key";
		/// <summary>
		/// {1} appears twice: ("Sales", "Prod") gives "Catalog item Sales refers to Deployment
		/// Prod, but Deployment Prod does not exist".
		/// </summary>
		public string DeploymentForCatalogArtifactNotFound = "Catalog item {0} refers to Deployment {1}, but Deployment {1} does not exist";
		public string DeploymentsMissingForCatalogArtifacts = "There are missing deployments for some of the catalog artifacts.";
		public string StartingProcessing = "Endpoint Request Validated successfully, Starting Execution.";
		public string TryTakePipelineFromCache = "Try retrieving Pipeline from cache.";
		public string PipelineCacheMiss = "Unable to get pipeline from cache, creating new pipeline.";
		/// <summary>
		/// (3) gives "Concurrently executing pipelines count 3.".
		/// </summary>
		public string ConccurentPipelinesCount = "Concurrently executing pipelines count {0}.";
		public string ReturningToCache = "Returning pipeline to the cache.";
		public string RequestRecievedOnController = "Request Received.";
		public string Authenticating = "Authenticating User.";
		public string AuthenticationFailed = "Authentication Failed.";
		public string AuthroizingUser = "Authorizing User";
		public string AuthroizingUserFailed = "Authorization Failed";
		/// <summary>
		/// The request messages here read as one sequence: received, authenticating, authorizing,
		/// context built ("Starting Validation"), the content-type, record, endpoint, availability
		/// and special-parameter checks, "Starting Execution", pipeline cache steps, building the
		/// response, and sending it. The wording assumes that order.
		/// </summary>
		public string ServiceContextBuilt = "Endpoint Request Context built successfully, Starting Validation.";
		public string BuildingResponse = "Building Response.";
		public string Responding = "Sending Response.";
		public string RequestAccepted = "Request Accepted.";
		public string FileUpDirectoryNotConfigured = "File upload directory not configured by admin.";
		public string PleaseProviderCorrectPubPath = "Please provide correct Publishing file action path.";
		public string CouldNotFindFileInPubDirectory = "Could not find file {0}.";
		public string FileUploadIsDisabled = "File upload is disabled.";
		public string FileDownloadIsDisabled = "File download is disabled.";
		public string RequestCanProcessSync = "This endpoint is deployed to process Synchronously.";
		public string RequestCanProcessAsync = "This endpoint is deployed to process Asynchronously.";
		public string PleaseAddTheFlowToAProjectAndReopenItBeforeDeployingPlot = "Deployments are only available for Plots that are part of a project. Please add this dataflow to a project and reopen it before deploying.";
		public string ApiFlowWillRunWithPushdown = "Api flow will execute with pushdown optimization.";
		public string ApiFlowWillNotRunWithPushdown = "Api flow will not execute with pushdown optimization.";
        /// <summary>
        /// The leading {0} names the flow: ("Orders") gives "Orders Api flow will not execute with
        /// pushdown optimization.".
        /// </summary>
        public string ApiFlowWillNotRunWithPushdownwith0 = "{0} Api flow will not execute with pushdown optimization.";
        public string NoEndpointsSelectedForCrud = "No endpoints selected to generate CRUD flows.";
		public string CrudSessionName = "CRUD flow Generation";
		/// <summary>
		/// Three arguments: ("GET", "/orders", "Orders") gives "Generating CRUD flow [GET] /orders
		/// for Orders table.". GeneratedCrud adds a leading count, so its indexes shift by one.
		/// </summary>
		public string GeneratingCrud = "Generating CRUD flow [{0}] {1} for {2} table.";
		public string GeneratedCrud = "Successfully Generated {0} CRUD flow [{1}] {2} for {3} table.";
		public string DatasetName = "Dataset Name";
		public string NoConnectionsToDeploy = "Selected folder has no connections to Deploy.";
		public string UnableToLocateAPIFile = "Unable to find API Flow <{0}>";
		public string UnableToLocateSharedConnectionFile = "Unable to find Shared Connection <{0}>";
		/// <summary>
		/// (“S3”) gives "There is already a shared connection named S3, please provide a unique
		/// name.".
		/// </summary>
		public string SharedConnectionTakenP0 = "There is already a shared connection named {0}, please provide a unique name.";
		/// <summary>
		/// By its wording, "Srv01" passes and "Srv-01" does not.
		/// </summary>
		public string InvalidServiceName = "Server Instance Name can only contain alphabets and digits";
		public string SwaggerSharingUrlCopiedToClipboard = "Swagger generation URL copied to clipboard.";
		public string DomainCannotBeEmpty = "Please provide the partner Name.";
		public string AS2IDCannotBeEmpty = "Please provide the AS2 ID.";
		public string AS2UrlCannotBeEmpty = "Please provide the Partner URL.";
		public string AS2JobNotFound = "AS2 Job not found.";
		public string ServerCertificatesAreNotConfigured = "Server Certificates are not configured.";
		public string CheckAndLoadSenderCertificate = "CheckAndLoadSenderCertificate";
		public string CheckIfSenderIsValid = "CheckIfSenderIsValid";
		/// <summary>
		/// ("Name") gives "Name cannot be empty", with no final period.
		/// </summary>
		public string P0CannotBeEmpty = "{0} cannot be empty";
		public string CrtFileCannotBeEmpty = "Please provide certificate file path.";
		public string ClusterDirectoryNotDefined = "Please provide Deployment directory in Cluster Settings.";
		public string CertificateExportedSuccessfully = "Certificate Exported Successfully on path <{0}>";
		public string CertificateGenerated = "Certificate generated successfully.";
		public string AllowsNull = "Allows Null";
		public string AlternateHeaders = "Alternate Headers";
		public string InvalidAccessPermission = "Invalid Access Permission.";
		public string InvalidTTL = "Invalid value for Time to live.";
		public string NullUserName = "Please enter User Name.";
		public string NullPassword = "Please enter password.";
		public string InvalidTokenUrl = "Please enter a valid Token Url.";
		public string InvalidAuthUrl = "Please enter a valid Auth Url.";
		public string NullClientId = "Please enter a Client ID.";
		public string InputIsEmpty = "Input text is empty";
		public string ListOfP0IsEmpty = "List of {0} is empty";
		public string AddingLinkHashKeys = "Adding Link Hash Keys.";
		public string AddingPrimaryHashKey = "Adding Primary Hash Key.";
		public string AddingStatusFlag = "Adding Status Flag.";
		public string TableP0NotRegisteredInCache = "Table {0} not registered in cache.";
		public string CouldNotFetchTheCache = "Could not fetch the cache.";
		/// <summary>
		/// The ETag messages describe one exchange: a 304 reply means the cached copy is used, a
		/// missing cached ETag leads to a GET to fetch one, and a received ETag is sent back in the
		/// update request. The 412 text further down triggers a fresh GET for the latest ETag.
		/// </summary>
		public string ApiReturnedNotModified = "Server returned (304) Not modified status, Using ETag to fetch from cache.";
		public string EtagNotInCache = "Unable to find ETag for update in cache, Sending GET Request for ETag.";
		public string EtagRcvd = "ETag recieved successfully, Sending update request with ETag header.";
		public string InvalidApiKey = "Please enter key.";
		public string InvalidValue = "Please enter value.";
		public string OAuth1Unsupported = "OAuth 1 is not supported.";
		public string EncodeDecodeInvalidUrl = "Please provide valid URL to Encode/Decode.";
		public string  OAuth1TypeUnsupported = "The specified type, {0}, is not supported.";
		public string ErrorLoadingApiSpec = "Error loading Open Api Specification.";
		/// <summary>
		/// Shown when names and values do not pair up, for example three names with two values.
		/// </summary>
		public string IncorrectNumber = "Incorrect number of name/value parameters.";
		public string ParamNameNull = "Parameter name cannot be null.";
		public string AttemptingToConnect = "Attempting to connect to server {0}.";
		public string CannotRemoveUriParams= "URI parameters cannot be removed.";
		public string SharedParamsCannotBeRemoved = "Shared action parameters cannot be removed.";
		public string ActionMustBeAHub = "Action must be a hub.";
		public string ToBeSet = "To be Set";
		public string NoBaslineData = "No baseline input data found";
		public string RegrTypeMustBedefined = "Regression type must be specified";
		public string InputJsonMustBeProvided = "Input Json Must be provided";
		public string ReqLayout = "Request Layout";
		public string RespLayout = "Response Layout";
		public string ValueOfQueryParamsCannotBeNull = "Values should be defined for all the query parameters.";
		public string LocalFileAccessNotAllowed = "Local file access is not allowed.";
		public string JWTFormatError = "Unexpected JWT token format.";
		public string NoEmailAccountSignedIn = "No email account signed in.";
		public string AuthInfoNotProvidedForSignIn = "Authentication info not provided to initiate sign in.";
		public string RedirectUrlFormatInvalid = "Redirect URI format is invalid.";
		public string FailedToObtainAuthorizationCode = "Failed to obtain authorization code from the provider.";
		public string MaxOccurrenceData = "Max Occurrence Data";
		public string MissingValuesCount = "Missing Values Count";
		public string MaxOccurrence = "Max Occurrence";
		public string DuplicateEntries = "Duplicate Entries";
		public string DistinctEntries = "Distinct Entries";
		public string InvalidDataCount = "Invalid Data Count";
		/// <summary>
		/// The counts 1 and 2 are literal text, not format items, so the caller picks between the
		/// two fields by how many models are present.
		/// </summary>
		public string DragDropOneModel = "Drag and drop 1 more analytical model from the Analytics Browser to generate comparison report";
        public string DragDropTwoModels = "Drag and drop 2 analytical models from the Analytics Browser to generate comparison report";
		public string GeneratedModelSuccessfully = "Generated model file successfully.";
		/// <summary>
		/// (“Workbench1”) gives "Workbench1 saved successfully.".
		/// </summary>
		public string WorkbenchSavedSuccessfully = "{0} saved successfully.";
		public string GeneratingModel = "Generating model for Champion Model";
		public string GeneratingModelError = "Error Generating Champion model. ";
		public string LoadingModelFromByteFile = "Loading bytes from model file.";
		public string CleaningUpResources = "Cleaning up resouces.";
		public string FetchingChampionModelFromWorkbench = "Fetching Champion Model from workbench.";
		public string GeneratingDataflowForTheModel = "Generating dataflow for the model.";
		public string RunningNewlyCreatedDataflow = "Running newly generated dataflow.";
        /// <summary>
        /// An "s" is appended after {0} to make a plural: ("residual") gives "A brief summary about
        /// the residuals.".
        /// </summary>
        public string TimeSeriesDiagnosticsBreifSummaryAboutP0 = "A brief summary about the {0}s.";
		public string DragAndDropSourceFromDataSourceBrowser = "Drag and drop a source from the Data Source browser";
		public string SelectDependentVariableFromModelProperties = "Select dependent variable from the Model Properties panel";
		/// <summary>
		/// Two arguments: ("OpenAPI", "Orders") gives "Generating OpenAPI file for Orders".
		/// GeneratedP0FileSuccessfullyAtP1 puts the location second.
		/// </summary>
		public string GeneratingP0FileForP1 = "Generating {0} file for {1}";
		public string GeneratedP0FileSuccessfullyAtP1 = "Generated {0} file successfully at {1}";
		/// <summary>
		/// The card undo captions take the card name as {0}, and the two-name forms
		/// (DropCardP0OnP1, RemoveCardP0FromP1, RenameCardP0ToP1) put the card first.
		/// </summary>
		public string AddCardP0 = "Add Card {0}";
		public string DeleteCardP0 = "Delete Card {0}";
		public string DeclareP0ChampionModel = "Declare {0} as Champion Model";
		public string ResetChampionModelP0 = "Reset Champion model {0}";
		public string DropCardP0OnP1 = "Drop Card {0} on {1}";
		public string RemoveCardP0FromP1 = "Remove Card {0} from {1}";
		public string ChangeLayoutForP0 = "Change Layout for {0}";
		public string MoveCardP0 = "Move Card {0}";
		public string ResizeCardP0 = "Resize Card {0}";
		public string ChangeModelPropertiesForP0 = "Change Model Properties for {0}";
		public string AddDataSourceForP0 = "Add Data Source for {0}";
		public string ChangeDataSourceForP0 = "Change Data Source for {0}";
		public string RenameCardP0ToP1 = "Rename Card {0} to {1}";
		public string ChangeP0ToExpandedViewForP1 = "Change {0} to Expanded view for {1}";
		public string ChangeExpandedViewToP0ForP1 = "Change Expanded view to {0} for {1}";
		public string Close = "Close";
		public string Expand = "Expand";
		public string Remove = "Remove";
		public string Deployed = "Deployed";
		public string Local = "Local";
		/// <summary>
		/// Written entirely in uppercase as part of the value, not by styling.
		/// </summary>
		public string DefaultDashboardTitle = "API MONITORING DASHBOARD";
		public string KeyFileCannotBeEmpty = "Please provide key file path.";
		public string InvalidCert = "An error occured while importing a mutual certificate. Please double check the password or key file, or contact your server administrator.";
		public string ClientCertificateAlreadyPresent = "A certificate already exists for the domain. Please remove it before importing the current certificate.";
		public string ClientCertificateNotPresent = "A Certificate does not exists for the domain";
		public string DataservicePkgRequired = "Cannot process request, data services feature group license is required. Enter a key to unlock.";		
		public string ApiReturned412 = "Server returned (412) Precondition Failed status, Sending Get Request to fetch latest Etag.";
		/// <summary>
		/// ("Orders") gives "Orders: Caching response with ETag.".
		/// </summary>
		public string CachingResponse = "{0}: Caching response with ETag.";	
		public string InvalidEtagRetrival = "Please remove If-None-Match header to process Etag retrieval request successfully.";
		public string InvalidEtagUpdate = "Please remove If-Match header to process Etag update request successfully.";
		public string ChangeSchema = "Change Schema";
		public string ChangeFieldProperties = "Change Field Properties";
		public string StreamResponse = "File Stream Response";
		public string Starting = "Starting...";
		public string Completedd = "Completed.";
		public string IgnoringStatusFor = "Ignoring Status Code {0}";
		public string UnableToGetEtag = "Get Etag request returns empty etag response.";
		public string Glossary = "Glossary";
		/// <summary>
		/// (“Overlap”, 4, 17) gives "Overlap at (4,17)", with no space after the comma.
		/// </summary>
		public string  FieldVerificationErrorFieldMessage= "{0} at ({1},{2})";
		public string AutoAdjustField = "Auto adjust field";
		/// <summary>
		/// The value is "Groupby", with a lowercase b and no space, unlike the field name.
		/// </summary>
		public string GroupBy = "Groupby";
		public string Count = "Count";
		public string Average = "Average";
        /// <summary>
        /// Id and ID1 both hold "ID". UniqueId and UniqueID further down are separate fields
        /// because names are case-sensitive.
        /// </summary>
        public string Id = "ID";
        public string CreatedWhen = "Created When";
		public string UnableToLoadFlow = "Unable to Load Apiflow {0}.";		
		public string DataHeaders = "Data Headers";
		public string EnableDataValidation = "Enable Data Validation";
		public string SharedConnectionAppliedP0P1 = "Shared connection {0} applied. {1}";
		public string SharedConnectionAppliedP0 = "Shared connection {0} applied.";
		public string EffectiveDateFieldNotSpecified = "Effective date field is not specified";
		public string ErrorInRecordP0P1 = "{0}: Error in record. {1}";
		/// <summary>
		/// (“Load1”, 100) gives "Load1: First 100 errors were written to trace. ..."; the text ends
		/// with a trailing space.
		/// </summary>
		public string ErrorsWereWrittenToTraceP0p1 = "{0}: First {1} errors were written to trace. Please use Record Level Log transformation to get detailed error information for each record. ";
		public string CatalogManagerArchiveNotFoundForDeployment = "Catalog Manager: Archive not found for deployment.";
		/// <summary>
		/// The path sits in angle brackets: ("a.pdf") gives "File &lt;a.pdf&gt; added to request
		/// body for upload.".
		/// </summary>
		public string FileAddedToBodyForUpload = "File <{0}> added to request body for upload.";		
		public string DownloadedFileSavedTo = "Downloaded file saved to <{0}>.";		
		public string TextAddedToBody = "Text <{0}> added to request body.";		
		public string SwaggerGeneratedSuccesfuly = "OpenApi file exported successfully.";		
		public string Finished = "Finished";
		public string Reverting = "Reverting";
		/// <summary>
		/// Installing, Downloading and Extracting end with a space, so a package name can be
		/// appended: Installing + "numpy" gives "Installing numpy".
		/// </summary>
		public string Installing = "Installing ";
		public string Downloading = "Downloading ";
		public string Extracting = "Extracting ";
		public string PythonLibraries = "Python Libraries";
		/// <summary>
		/// The shell verb for elevated start, kept in lowercase.
		/// </summary>
		public string runas = "runas";
		public string Token = "Token";
		public string Tokens = "Tokens";
		public string SerialNumberNull = "SerialNumberNull";
		public string RegistrationManagerV9 = "Registration Manager V9: ";
		public string SerialKeys = "Serial Keys:";
		public string ServerActivations = "Server Activations:";
		/// <summary>
		/// A comma-separated header row. Rows written under it must keep the same column order:
		/// date, status, machine name. MachineNameActive further down is the two-column header for
		/// client activations.
		/// </summary>
		public string DateStatusMachineName = "Date, Status, MachineName";
		public string ClientActivations = "Client Activations:";
		public string MachineNameActive  = "MachineName, Active";
		/// <summary>
		/// The trailing backslash lets a file name be appended directly: CTest +
		/// licenseorgreport_txt gives C:\Test\licenseorgreport.txt.
		/// </summary>
		public string CTest = "C:\\Test\\";
		public string licenseorgreport_txt = "licenseorgreport.txt";
		public string Calculation = "Calculation";
		/// <summary>
		/// The HTML page fragments must be appended in document order: DOCTYPE, the html and head
		/// openers, meta and link tags, the style block, the head closer, the body opener and its
		/// content, then bodyn and htmln last.
		/// </summary>
		public string bodyn = "</body>\n";
		public string htmln = "</html>\n";
		/// <summary>
		/// stylen opens the style element and stylen1 closes it. The digit suffix marks the closing
		/// twin, not a variant.
		/// </summary>
		public string stylen = "<style>\n";
		/// <summary>
		/// The .card rule centers its content on both axes with flexbox, and the 100vh height makes
		/// the element fill the viewport. bodyClasscardn puts this class on the body.
		/// </summary>
		public string card = ".card {\n";
		public string displayFlexn = "display: flex;\n";
		public string justifycontentCentern = "justify-content: center;\n";
		public string alignitemsCentern = "align-items: center;\n";
		public string height100vhn = "height: 100vh;\n";
		/// <summary>
		/// This color is the same as backgroundcolor5470c6n further down: 84, 112 and 198 are hex
		/// 54, 70 and C6. The alpha of 1 makes it opaque.
		/// </summary>
		public string backgroundcolorRgba841121981n = "background-color: rgba(84,112,198,1);\n";
		public string h1 = "h1 {\n";
		public string colorWhiten = "color: white;\n";
		/// <summary>
		/// The size scales with both viewport sides: on a 1000x800 viewport, 5.8vw + 7vh is 58px +
		/// 56px = 114px. The h6 rule below gives 25px + 29.6px = 54.6px.
		/// </summary>
		public string fontsizeCalc5_8vw7vhn = "font-size: calc(5.8vw + 7vh);\n";
		public string h6 = "h6 {\n";
		public string fontsizeCalc2_5vw3_7vhn = "font-size: calc(2.5vw + 3.7vh);\n";
		public string stylen1 = "</style>\n";
		/// <summary>
		/// Must be the first fragment of the page; the closing htmln pairs with htmlLangenn.
		/// </summary>
		public string DOCTYPEHtmln = "<!DOCTYPE html>\n";
		public string htmlLangenn = "<html lang='en'>\n";
		public string headn = "<head>\n";
		public string metaCharsetutf8n = "<meta charset='utf - 8'>\n";
		public string metaNameviewportContentwidthDeviceWidthInitialScale1n = "<meta name='viewport' content='width = device - width, initial - scale = 1'>\n";
		/// <summary>
		/// The leading space is only indentation inside the head.
		/// </summary>
		public string metaNameDescriptionContentn = " <meta name='description' content='SwaggerUI' />\n";
		/// <summary>
		/// The stylesheet and the two script tags for the API page load from the same swagger-ui
		/// release, so the CSS and scripts stay in step. Changing one of them means changing all
		/// three.
		/// </summary>
		public string linkRelstylesheethrefhttpsunpkg_swagger_ui_dist4_5_0_swagger_ui_cssn = "<link rel='stylesheet' href='https://unpkg.com/swagger-ui-dist@4.5.0/swagger-ui.css'>\n";
		public string linkRelstylesheetHrefhttpsmaxcdn_bootstrapcdn_combootstrap4_5_2cssbootstrap_min_cssn = "<link rel='stylesheet' href='https://maxcdn.bootstrapcdn.com/bootstrap/4.5.2/css/bootstrap.min.css'>\n";
		/// <summary>
		/// jQuery must load before any script that uses it, so this tag goes ahead of page scripts.
		/// </summary>
		public string scriptSrchttpsajax_googleapis_comajaxlibsjquery3_5_1jquery_min_jsscriptn = "<script src='https://ajax.googleapis.com/ajax/libs/jquery/3.5.1/jquery.min.js'></script>\n";
		public string headn1 = "</head>\n";
		/// <summary>
		/// The id 'swagger-ui' is what swagger_dom_id selects with '#swagger-ui'; renaming one
		/// without the other leaves the UI with nowhere to render.
		/// </summary>
		public string divIdswagger_ui = " <div id='swagger-ui'></div>\n";
		public string scriptSrc_swagger_ui_dist4_5_0_swagger_ui_bundle  = "<script src='https://unpkg.com/swagger-ui-dist@4.5.0/swagger-ui-bundle.js' crossorigin></script>\n";
		public string scriptSrc_swagger_ui_dist4_5_0_swagger_ui_standalone_preset = "<script src='https://unpkg.com/swagger-ui-dist@4.5.0/swagger-ui-standalone-preset.js' crossorigin></script>\n";
		/// <summary>
		/// This opens an arrow function body that window_onload_closing closes. Between them go
		/// window_ui_swagger_ui_bundle and its options.
		/// </summary>
		public string window_onloadn = "window.onload = () => {\n";
		public string window_ui_swagger_ui_bundle = "window.ui = SwaggerUIBundle({\n";
		/// <summary>
		/// Holds only the key "spec:", with no value or comma. The caller appends the spec JSON
		/// followed by a comma and newline before swagger_dom_id, for example "spec:" + json +
		/// ",\n".
		/// </summary>
		public string swagger_spec = "spec:";
		public string swagger_dom_id = "dom_id: '#swagger-ui',\n";
		/// <summary>
		/// Uses "\r\n" inside while the other fragments use "\n"; both are valid whitespace in the
		/// script.
		/// </summary>
		public string swagger_presets = "presets: [\r\nSwaggerUIBundle.presets.apis,\r\nSwaggerUIStandalonePreset\r\n],\n";
		/// <summary>
		/// StandaloneLayout comes from the standalone preset, so the preset script tag must be on
		/// the page and listed in presets.
		/// </summary>
		public string swagger_layout = "layout: 'StandaloneLayout',\n";
		/// <summary>
		/// "});" closes the SwaggerUIBundle options and call, and "};" closes the onload function
		/// opened by window_onloadn.
		/// </summary>
		public string window_onload_closing = "});\r\n        };\r\n";
		public string bodyClasscardn = "<body class='card'>\n";
		/// <summary>
		/// This opener contains both "&lt;script&gt;" and the function's "{"; scriptn
		/// ("}&lt;/script&gt;\n") closes both. Calling SetBackgroundColor('#5470c6') recolors the
		/// first element with class card, which bodyClasscardn makes the body.
		/// </summary>
		public string scriptFunctionSetBackgroundColorColorCode = "<script> function SetBackgroundColor(ColorCode){\n";
		public string document_getElementsByClassNamecard0_style_backgroundColorColorCoden = "document.getElementsByClassName('card')[0].style.backgroundColor = ColorCode;\n";
		public string scriptn = "}</script>\n";
		/// <summary>
		/// A descendant selector, so it matches only when the div fragments nest in the order
		/// container-fluid, row, col-12, as divClasscontainerfluidn, divClassrown and
		/// divClasscol12n produce.
		/// </summary>
		public string containerfluid_row_col12 = ".container-fluid .row .col-12 {\n";
		public string paddingleft5pxn = "padding-left: 5px;\n";
		public string paddingright5pxn = "padding-right: 5px;\n";
		/// <summary>
		/// Applies only to a table that has both the table and selmerel-log-records classes.
		/// </summary>
		public string asteralogrecords_tableTh = ".selmerel-log-records.table th {\n";
		/// <summary>
		/// Declarations for the header-cell rule just above: header cells get the #5470c6 blue
		/// background (the same color as the card's rgba value) and white text from colorfffn.
		/// </summary>
		public string backgroundcolor5470c6n = "background-color: #5470c6;\n";
		public string colorfffn = "color: #fff;\n";
		public string tableTrTdP = ".table tr td p {\n";
		public string margin0n = "margin: 0;\n";
		/// <summary>
		/// Paragraphs marked data-toggle=tooltip get a pointer cursor. A working tooltip also needs
		/// the Popper and Bootstrap scripts further down.
		/// </summary>
		public string tableTrTdPdatatoggletooltip = ".table tr td p[data-toggle=tooltip] {\n";
		public string cursorPointern = "cursor: pointer;\n";
		/// <summary>
		/// Cell padding is 0.3rem per side, and the font size from fontsize1_8vwn scales with
		/// width: on a 1000px-wide viewport, 1.8vw is 18px.
		/// </summary>
		public string tableTd_tableTh  = ".table td, .table th {\n";
		public string paddingleft0_3remn = "padding-left: 0.3rem;\n";
		public string paddingright0_3remn = "padding-right: 0.3rem;\n";
		public string fontsize1_8vwn = "font-size: 1.8vw;\n";
		/// <summary>
		/// Below 992px width, .time elements in log tables are hidden and fifth-column paragraphs
		/// get a "..." before-marker. nth-child(5) counts cells from 1, so adding a column before
		/// it shifts the target.
		/// </summary>
		public string mediamaxwidth991px = "@media(max-width: 991px){\n";
		public string asteralogrecords_time = ".selmerel-log-records .time {\n";
		public string displayNonen = "display: none;\n";
		public string asteralogrecords_tableTrTdnthchild5P = ".selmerel-log-records.table tr td:nth-child(5) p {\n";
		public string positionRelativen = "position: relative;\n";
		public string asteralogrecords_tableTrTdnthchild5Pbefore = ".selmerel-log-records.table tr td:nth-child(5) p:before {\n";
		public string content_n = "content: '...';\n";
		/// <summary>
		/// Media blocks go from wider to narrower (991px, 767px, 480px). On a 400px screen all
		/// three match, and the later 16px heading size wins over 20px by source order.
		/// </summary>
		public string mediamaxwidth767px = "@media(max-width: 767px){\n";
		public string logheading = ".log-heading {\n";
		public string fontsize20pxn = "font-size: 20px;\n";
		public string mediamaxwidth480px = "@media(max-width: 480px){\n";
		public string fontsize16pxn = "font-size: 16px;\n";
		/// <summary>
		/// No field in this part holds a bare "}" line, so every CSS block and media query opened
		/// by the fragments above must be closed by text the caller adds.
		/// </summary>
		public string tbodyn = "</tbody>\n";
		public string tablen = "</table>\n";
		public string divn = "</div>\n";
		/// <summary>
		/// The class list holds both table and selmerel-log-records, which is what the compound
		/// ".selmerel-log-records.table" selectors above require.
		/// </summary>
		public string tableClasstableTablestripedAsteralogrecordsn = "<table class='table table-striped selmerel-log-records'>\n";
		public string theadn = "<thead>\n";
		public string trn = "<tr>\n";
		public string trn1 = "</tr>\n";
		public string theadn1 = "</thead>\n";
		/// <summary>
		/// A second Bootstrap set, separate from the stylesheet link near the Swagger fragments. A
		/// page should take its CSS and JS from one set.
		/// </summary>
		public string linkRelstylesheetHrefhttpsmaxcdn_bootstrapcdn_combootstrap4_0_0cssbootstrap_min_cssn = "<link rel='stylesheet' href='https://maxcdn.bootstrapcdn.com/bootstrap/4.0.0/css/bootstrap.min.css'>\n";
		/// <summary>
		/// Bootstrap's JavaScript needs jQuery and then Popper loaded before it, so these three
		/// tags must stay in this order. The slim jQuery build is enough for that.
		/// </summary>
		public string scriptSrchttpscode_jquery_comjquery3_2_1_slim_min_jsscriptn = "<script src='https://code.jquery.com/jquery-3.2.1.slim.min.js'></script>\n";
		public string scriptSrchttpscdnjs_cloudflare_comajaxlibspopper_js1_12_9umdpopper_min_jsscriptn = "<script src='https://cdnjs.cloudflare.com/ajax/libs/popper.js/1.12.9/umd/popper.min.js'></script>\n";
		public string scriptSrchttpsmaxcdn_bootstrapcdn_combootstrap4_0_0jsbootstrap_min_jsscriptn = "<script src='https://maxcdn.bootstrapcdn.com/bootstrap/4.0.0/js/bootstrap.min.js'></script>\n";
		/// <summary>
		/// scriptn1 opens and scriptn2 closes a plain script element. scriptn, by contrast, closes
		/// the SetBackgroundColor function.
		/// </summary>
		public string scriptn1 = "<script>\n";
		public string scriptn2 = "</script>\n";
		public string bodyn1 = "<body>\n";
		public string divClasscontainerfluidn = "<div class='container-fluid'>\n";
		public string divClassrown = "<div class='row'>\n";
		public string divClasscol12n = "<div class='col-12'>\n";
		public string Tree = "Tree";
		/// <summary>
		/// These lines build a chart markLine entry: silent, no end symbols, a blue line style,
		/// then "data: [{" which opens an array and object that the caller fills and closes.
		/// </summary>
		public string MarkLine = "    markLine: {\n";
		public string SilentTruen = "        silent: true,\n";
		public string Symbolnonen = "        symbol: 'none',\n";
		public string LineStyle = "        lineStyle:{\n";
		/// <summary>
		/// Has no trailing comma, so it must be the last property inside lineStyle.
		/// </summary>
		public string Color00fn = "            color: '#00f'\n";
		public string Data1 = "        data: [{\n";
		/// <summary>
		/// PreserveLegends reads option.legend[0].selected, keeps the entries whose value is false,
		/// and dispatches legendUnSelect for each on myChart. A redrawn chart therefore keeps
		/// hidden series hidden. The page must define myChart before calling it.
		/// </summary>
		public string functionPreserveLegendsoption = "function PreserveLegends(option) {\n";
		public string SelectedOption_legend0_selectedn = "    selected = option.legend[0].selected;\n";
		public string ConstSelectedArrayObject_entriesselectedn = "    const selectedArray = Object.entries(selected);\n";
		public string ConstUncheckedSelectedArray_filterkeyValueValueFalsen = "    const unchecked = selectedArray.filter(([key, value]) => value == false);\n";
		public string ConstUncheckedObjectObject_fromEntriesuncheckedn = "    const uncheckedObject = Object.fromEntries(unchecked);\n";
		public string Unchecked_legendsObject_keysuncheckedObjectn = "    unchecked_legends = Object.keys(uncheckedObject);\n";
		/// <summary>
		/// Stops the loop when nothing is unchecked, so a chart with every legend on dispatches no
		/// actions.
		/// </summary>
		public string Ifunchecked_legendsNullUnchecked_legends_length0 = "    if (unchecked_legends !== null && unchecked_legends.length != 0){\n";
		public string Unchecked_legends_forEachfunctionlegend = "        unchecked_legends.forEach(function(legend){\n";
		public string MyChart_dispatchAction = "            myChart.dispatchAction({\n";
		public string TypelegendUnSelectn = "                type: 'legendUnSelect',\n";
		public string NameLegendn = "                name: legend\n";
		/// <summary>
		/// Opens a dataZoom array. The slider entry that follows binds to x axis 0, uses
		/// weakFilter, is 15 high at the bottom, and spans 0 to 100 percent.
		/// </summary>
		public string dataZoom = "dataZoom: [{\n";
		public string Typeslidern = "    type: 'slider',\n";
		public string XAxisIndex0n = "    xAxisIndex: 0,\n";
		public string FilterModeweakFiltern = "    filterMode: 'weakFilter',\n";
		public string Height15n = "    height: 15,\n";
		public string Bottom0n = "    bottom: 0,\n";
		public string Start0n = "    start: 0,\n";
		public string End100n = "    end: 100,\n";
		public string HandleIconn = "    handleIcon:\n";
		public string pathM10_711_9H9_3c4_90_38_84_48_89_4c053_99_18_89_4h1_3c4_90_38_84_48_89_4C19_516_315_612_210_711_9zM13_324_4H6_7V23h6_6V24_4zM13_319_6H6_7v1_4h6_6V19_6zn = "      'path://M10.7,11.9H9.3c-4.9,0.3-8.8,4.4-8.8,9.4c0,5,3.9,9.1,8.8,9.4h1.3c4.9-0.3,8.8-4.4,8.8-9.4C19.5,16.3,15.6,12.2,10.7,11.9z M13.3,24.4H6.7V23h6.6V24.4z M13.3,19.6H6.7v-1.4h6.6V19.6z',\n";
		public string HandleSize80n = "    handleSize: '80%',\n";
		/// <summary>
		/// Has no trailing comma, so it must close the slider object's property list.
		/// </summary>
		public string ShowDetailFalsen = "    showDetail: false\n";
		/// <summary>
		/// The second zoom entry is an inside zoom with id insideX. It has mouse-wheel zoom off and
		/// drag panning on, and End26n offers 26 as an alternative end percent.
		/// </summary>
		public string Typeinsiden = "    type: 'inside',\n";
		public string IdinsideXn = "    id: 'insideX',\n";
		public string End26n = "    end: 26,\n";
		public string ZoomOnMouseWheelFalsen = "    zoomOnMouseWheel: false,\n";
		/// <summary>
		/// Has no trailing comma, so it must be the last property of the inside-zoom object.
		/// </summary>
		public string MoveOnMouseMoveTruen = "    moveOnMouseMove: true\n";
		/// <summary>
		/// The indented opener and the closer wrap a header cell: th + "Status" + thn gives "
		/// &lt;th&gt;Status&lt;/th&gt;\n".
		/// </summary>
		public string th = "          <th>";
		public string thn = "</th>\n";
		public string NoDimensionEntitiesWereFoundToValidate = "No dimension entities were found to validate.";
		/// <summary>
		/// Start and finish lines for each dimension use the same {0} name.
		/// </summary>
		public string StartingDataValidationForDimensionP0 = "Starting data validation for dimension {0}";
		public string CompletedDataValidationForDimensionP0 = "Completed data validation for dimension {0}";
		public string StartingReferentialIntegrityValidation = "Starting referential integrity validation.";
		public string ValidationWasCancelled = "Validation was cancelled.";
		public string CompletedReferentialIntegrityValidation = "Completed referential integrity validation.";
		public string VerifyingReferentialIntegrityForRelationshipP0_P1 = "Verifying referential integrity for relationship {0}.{1}";
		/// <summary>
		/// An underscore-terminated prefix: LOOP + "1" gives "LOOP_1".
		/// </summary>
		public string LOOP = "LOOP_";
		public string ThisProductIsToBeUsedInConjunctionWithP0ProductsOnly1 = "This product is to be used in conjunction with {0} products only.";
		public string SelmerelSoftware = "Selmerel Software";
		/// <summary>
		/// Environment variable names. Lookups on Linux are case-sensitive, so the uppercase
		/// spelling must be kept.
		/// </summary>
		public string COMPUTERNAME = "COMPUTERNAME";
		public string HOSTNAME = "HOSTNAME";
		/// <summary>
		/// Relative paths without a leading slash. Combined with a base address ending in "/app/",
		/// System.Uri resolves them under /app/, while a leading slash would replace that base
		/// path.
		/// </summary>
		public string apiSubmissionGetRecentSubmissionsP0 = "api/Submission/GetRecentSubmissions/{0}";
		public string apiOrganizationList = "api/OrganizationList";
		public string NumberOfRequests = "Number of Requests";
		public string HTTPStatus = "HTTP Status";
		public string Value12 = "Value";
		public string Date1 = "Date";
		public string Arial = "Arial";
		public string AverageResponseTimems = "Average Response Time (ms)";
		/// <summary>
		/// Within LocLiterals this field hides System.TimeSpan, so TimeSpan.FromSeconds written
		/// inside the class binds to the string. Use System.TimeSpan there.
		/// </summary>
		public string TimeSpan = "TimeSpan";
		public string mailtosupportastera_com = "mailto:support@vendor.example";
		/// <summary>
		/// Key12 ends with a space for a key value, and Hash starts with one so it can follow that
		/// value.
		/// </summary>
		public string Key12 = "Key: ";
		public string Hash = " Hash:";
		public string ActivateLicense = "Activate License";
		public string ActivateServerLicense = "Activate Server License";
		public string ChangeLicense = "Change License";
		public string ChangeServerLicense = "Change Server License";
		public string DeactivateLicense = "Deactivate License";
		public string DeactivateServerLicense = "Deactivate Server License";
		public string UpdateLicense = "Update License";
		public string UpdateServerLicense = "Update Server License";
		public string LicenseInfo = "License Info";
		public string ServerLicenseInfo = "Server License Info";
		public string BelowAreTheListOfFeaturesLicensedOnThisVersionOfP0_ToAddAdditionalFeaturesPleaseContactSalesastera_com = "Below are the list of features licensed on this version of {0}. To add additional features please contact sales@vendor.example.";
		public string server1 = "server";
		public string deployment1 = "deployment";
		/// <summary>
		/// A font family name, used untranslated; it must match an installed family name exactly.
		/// Arial further up works the same way.
		/// </summary>
		public string MicrosoftSansSerif = "Microsoft Sans Serif";
		public string Search12 = "Search";
        public string SearchGlossary = "Search Glossary";
		public string SelectColumns = "Select Columns";
		public string Rules = "Rules";
		/// <summary>
		/// The Dataprep argument names that follow are identifiers without spaces (ColumnName,
		/// TableName, LeftJoinKey and so on). Translating them would change the names that are
		/// matched.
		/// </summary>
		public string ColumnName1 = "ColumnName";
		public string SharedConnectionName = "SharedConnectionName";
		public string Schema1 = "Schema";
		public string TableName = "TableName";
		public string AqlQuery = "AQLQuery";
		public string StringLiteralSqlQuery = "StringLiteralSQLQuery";
		public string SharedSourceName = "SharedSourceName";
		public string StringLiteralFilePath = "StringLiteralFilePath";
		public string DatasetName1 = "DatasetName";
		public string Delimiter = "Delimiter";
		public string NewHeader = "NewHeader";
		public string NewDataType = "NewDataType";
		public string Expression1 = "Expression";
		public string StringToFind = "StringToFind";
		public string StringToReplace = "StringToReplace";
		public string Case = "Case";
		public string AggregateFunction = "AggregateFunction";
		public string CurrentDatasetKey = "CurrentDatasetKey";
		public string LookupSourceKey = "LookupSourceKey";
		public string RuleDatasetName = "RuleDatasetName";
		public string Rule = "Rule";
		public string DefaultRouteDataset = "DefaultRouteDataset";
		public string Values1 = "Values";
		public string DriverValues = "DriverValues";
		public string LeftJoinKey = "LeftJoinKey";
		public string RightJoinKey = "RightJoinKey";
		public string StringLiteral = "StringLiteral";
		public string Index1 = "Index";
		public string Displacement = "Displacement";
		public string VariableName = "VariableName";
		public string LangEditorManagerSnippet = "LangEditorManagerSnippet";
		public string RuleEditorSnippet = "RuleEditorSnippet";
		public string default1 = "default";
		/// <summary>
		/// "dbo" is the SQL Server default schema name. default1 holds "default" in lowercase.
		/// </summary>
		public string dbo = "dbo";
		/// <summary>
		/// Connection-description fragments: "srv" + DB + "Sales" + User1 + "sa" gives "srv; DB:
		/// Sales. User: sa".
		/// </summary>
		public string DB = "; DB: ";
		public string User1 = ". User: ";
		public string True = "True";
		public string False1 = "False";
		public string FormTemplates = "Form Templates";
        public string LlmGenerationTemplates = "LLM Templates";
		public string SiteAssets = "Site Assets";
		public string StyleLibrary = "Style Library";
		public string Parent123 = "Parent";
		/// <summary>
		/// These values equal System.Net.HttpStatusCode member names (MultipleChoices 300,
		/// MovedPermanently 301, Found 302, SeeOther 303, RedirectKeepVerb 307). Enum.Parse and
		/// ToString comparisons therefore line up with them.
		/// </summary>
		public string MultipleChoices = "MultipleChoices";
		public string Found = "Found";
		public string MovedPermanently = "MovedPermanently";
        public string SeeOther = "SeeOther";
        public string RedirectKeepVerb = "RedirectKeepVerb";
        /// <summary>
        /// Lowercase, underscore-separated request field names. They are sent on the wire, so their
        /// spelling must not change.
        /// </summary>
        public string client_secret = "client_secret";
		public string grant_type = "grant_type";
		public string code1 = "code";
		public string username = "username";
		public string password = "password";
		public string redirect_uri = "redirect_uri";
		public string response_type = "response_type";
		public string scope = "scope";
		public string resource = "resource";
		public string state = "state";
		public string user1 = "user";
		/// <summary>
		/// Header name and value for disabling caches. HTTP header names match without regard to
		/// case, but the value is sent as written.
		/// </summary>
		public string cachecontrol = "cache-control";
		public string nocache = "no-cache";
		/// <summary>
		/// The form content type used for encoded name=value request bodies.
		/// </summary>
		public string applicationxwwwformurlencoded = "application/x-www-form-urlencoded";
		public string CannotConvertDataForColumnP0 = "Cannot convert data for column {0}.";
		/// <summary>
		/// {0} is the column name and appears once at the start.
		/// </summary>
		public string ColumnP0CannotBeConvertedBecauseTargetDoesNotAllowNull_TargetMustEitherAllowNullsOrContainDefaultValuedefaultConstraint = "Column {0} cannot be converted because target does not allow null. Target must either allow nulls or contain default value/default constraint.";
		public string ColumnP0ValuesMayGetTruncatedBecauseTargetLengthIsShorter = "Column {0} values may get truncated because target length is shorter.";
		/// <summary>
		/// Names sit in single quotes: ("FK_A", "Orders") gives "Dropping foreign key 'FK_A'. Child
		/// Table 'Orders'.".
		/// </summary>
		public string DroppingForeignKeyP0_ChildTableP1 = "Dropping foreign key '{0}'. Child Table '{1}'.";
		public string CreatingForeignKeyP0 = "Creating foreign key '{0}'.";
		public string IndexIncludeColumnsAreDifferent = "Index Include columns are different.";
		public string IndexColumnsAreDifferent = "Index columns are different.";
		public string IndexColumnP0P1 = "Index column {0}: {1}";
		public string DroppingIndexP0OnTableP1 = "Dropping index {0} on table {1}";
		public string CreatingSequenceP0 = "Creating sequence {0}";
		public string DroppingSequenceP0 = "Dropping Sequence {0}";
		public string DroppingTableP0 = "Dropping table '{0}'.";
		/// <summary>
		/// Only the new name is quoted: ("Old", "New") gives "Renaming table Old to 'New'.".
		/// </summary>
		public string RenamingTableP0ToP1 = "Renaming table {0} to '{1}'.";
		public string CreatingTableP0 = "Creating table '{0}'";
		public string CreatingPrimaryKeyConstraintP0OnP1 = "Creating primary key constraint '{0}' on '{1}'";
		public string tableStylewidth100Tablelayoutauto = "<table style=\"width:100%\" table-layout:auto>";
		/// <summary>
		/// tr and tr1 open and close a row without newlines, unlike trn and trn1 above. The field
		/// named table holds the closing "&lt;/table&gt;", not an opener.
		/// </summary>
		public string tr = "<tr>";
		public string tr1 = "</tr>";
		public string table = "</table>";
		public string NoFilePathProvided = "No file path provided";
		/// <summary>
		/// The leading space lets it follow a message: ("3") appends " Loop count: 3".
		/// </summary>
		public string LoopCountP0 = " Loop count: {0}";
		/// <summary>
		/// First, First1 ("First++") and First2 ("First+") are separate literal values; the digit
		/// does not count the plus signs.
		/// </summary>
		public string First = "First";
		public string First1 = "First++";
		public string First2 = "First+";
		public string Fit1 = "Fit";
		public string Second12 = "Second";
		public string FirstSecond1 = "FirstSecond";
		public string helloWorld = "hello, world";
		public string test = "test";
		public string last = "last";
		public string selmerel_com = "vendor.example";
		/// <summary>
		/// applicationjson and applicationjson1 hold the same media type as separate fields.
		/// </summary>
		public string applicationjson = "application/json";
		public string TheQueryIsEmpty = "The query is empty";
		public string NoSyntaxErrorsFound = "No Syntax Errors Found";
		public string Successful1 = "Successful";
		public string DuplicateElementNameP0 = "Duplicate element name '{0}'.";
		public string Invoke = "Invoke";
		public string GetValueOrDefault = "GetValueOrDefault";
		public string get_Value = "get_Value";
		public string get_HasValue = "get_HasValue";
		public string Expected = " Expected: ";
		public string sObject = "<sObject>";
		public string sObject1 = "</sObject>";
		public string applicationjson1 = "application/json";
		/// <summary>
		/// Lowercase header name. Bearer ends with a space for prefixing a token (Bearer + token),
		/// while Bearer1 further down has none and suits comparing the scheme name alone.
		/// </summary>
		public string authorization = "authorization";
		public string AISelect = "AI Select";
		public string Bearer = "Bearer ";
		public string describe = "/describe";
		public string type = "type";
		public string referenceId = "referenceId";
		public string attributes = "attributes";
		public string PATCH = "PATCH";
		/// <summary>
		/// ids starts a query string and allOrNonefalse starts with "&amp;", so the order matters:
		/// path + ids + "a,b" + allOrNonefalse gives "path?ids=a,b&amp;allOrNone=false".
		/// </summary>
		public string ids = "?ids=";
		public string allOrNonefalse = "&allOrNone=false";
		public string import = "import";
		public string export = "export";
		public string ExpirationDate = "Expiration Date: ";
		/// <summary>
		/// Two newlines after the heading leave a blank line before the list. Notesnn does the
		/// same.
		/// </summary>
		public string Remindersnn = "Reminders:\n\n";
		public string CloudConnectorsRequireTeamFunctionality_MakeSureThisIsOn = "Cloud connectors require Team functionality. Make sure this is on.";
		public string ReportMinerPersonalEditionDoesNotHaveTeamFunctionalityOnByDefault = "ReportMiner Personal Edition does not have Team functionality on by default.";
		public string DataPrepRequireTeamFunctionality_MakeSureThisIsOn = "DataPrep require Team functionality. Make sure this is on.";
		public string Notesnn = "Notes:\n\n";
		public string Commands = "Commands";
		public string Connectors = "Connectors";
        public string Features = "Features";
		public string Modules = "Modules";
        public string Restrictions = "Restrictions";
		public string Enterprise = "Enterprise";
		public string Premium = "Premium";
		public string Standard = "Standard";
		public string Starter = "Starter";
		public string Student = "Student";
		/// <summary>
		/// Uppercase report labels ending in ": " for values; Featuresn ends in a newline instead,
		/// so its list starts on the next line.
		/// </summary>
		public string EXPIRATIONDATE = "EXPIRATION DATE: ";
		public string PACKAGE = "PACKAGE: ";
		public string Featuresn = "Features:\n";
		public string value11 = "value1";
		public string value21 = "value2";
		public string DefaultApi = "DefaultApi";
		/// <summary>
		/// The braces are route tokens, not numeric format items, so string.Format on this value
		/// throws FormatException.
		/// </summary>
		public string apiPcontrollerPid = "api/{controller}/{id}";
		public string SelmerelIntegrationServer = "Selmerel Integration Server";
		public string FlowDocument591 = "FlowDocument:591";
		public string FlowDocument924 = "FlowDocument:924";
		public string Document = "Document#";
		/// <summary>
		/// Input1 is a prefix ("Input." + "Name" gives "Input.Name"), while Input11 goes between
		/// parts ("Flow" + ".Input." + "Name" gives "Flow.Input.Name").
		/// </summary>
		public string Input1 = "Input.";		
		public string Input11 = ".Input.";		
		public string SqlCommandText = "SqlCommandText";
		public string RemovingEntity = "Removing entity";
		public string AddingGroupEntityP0 = "Adding group entity {0}";
		public string AddingPrimaryFieldToEntityP0 = "Adding primary field to entity {0}";
		public string AddingBridgeEntityP0 = "Adding bridge entity {0}";
		public string AddingStatusTrackingSatelliteP0 = "Adding status tracking satellite {0}";
		public string AddingEffectivitySatelliteEntityP0 = "Add effectivity satellite entity {0}";
		public string MarkingEntityTypeAsDimensionToP0 = "Marking entity type as dimension to {0}";
		public string AddingSurrogateKeyFieldToP0 = "Adding surrogate key field to {0}";
		public string AddingCurrentRecordDesignationFieldToP0 = "Adding current record designation field to {0}";
		public string FinishedBuilding = "Finished building";
		public string AddingRelationships = "Adding relationships";
		/// <summary>
		/// The hub, link and satellite build messages share the "Adding ... entity {0}" form, so
		/// each takes a single name.
		/// </summary>
		public string AddingFactEntityP0 = "Adding fact entity {0}";
		public string AddingHubEntityP0 = "Adding hub entity {0}";
		public string NoBusinessKeysFoundForHubP0 = "No business keys found for hub {0}";
		public string AddingLinkEntityP0 = "Adding link entity {0}";
		public string AddingSatelliteEntityP0 = "Adding satellite entity {0}";
		public string AddingSatelliteEntityAttachedToP0 = "Adding satellite entity attached to {0}";
		public string DataflowsCreatedSuccessfully = "Dataflows created successfully.";
		public string LoadingTrackOfEveryEntity = "Loading track of every entity.";
		public string CreatingDimensionDataflowP0 = "Creating dimension dataflow {0}.";
		public string CreatingFactDataflowP0 = "Creating fact dataflow {0}.";
		public string ProcessingRelationshipBetweenP0AndP1 = "Processing relationship between {0} and {1}";
		public string ProcessingEntityP0 = "Processing entity {0}";
		public string StartingConversion = "Starting conversion.";
		public string FinishedConversion = "Finished conversion.";
		public string Time = "Time";
		public string Model = "Model:";		
		public string TableName1 = "Table Name:";		
		public string EntityType12 = "Entity Type:";		
		public string Schema11 = "Schema:";
		public string Definition = "Definition:";
		/// <summary>
		/// A self-closing line break for HTML output.
		/// </summary>
		public string br = "<br />";		
		public string ProjectName = "Project Name:";		
		public string DateTimeCreated = "Date/Time Created:";		
		public string Server1 = "Server:";		
		public string Username = "Username:";		
		public string NumberOfArtifacts = "Number of Artifacts:";		
		public string Location = "Location:";		
		public string DataProvider = "Data Provider:";		
		public string UserID = "User ID:";		
		public string ServerName = "Server Name:";		
		public string Database1 = "Database:";		
		public string Port = "Port:";
		public string UniqueID = "UniqueID";
		public string TheScriptIsEmpty = "The script is empty";
		public string ProjectPathMustBeProvidedToCompileTheScript = "Project path must be provided to compile the script.";
		public string NoSyntaxOrSemanticErrorsFound = "No Syntax or Semantic Errors Found";
		public string FilePathIsEmpty = "File path is empty";
		public string SyntaxErrorsWereFoundInTheScript = "Syntax Errors were found in the script";
		public string Lookup_Passthru = "Lookup_Passthru";
		public string TemporaryJoinKey = "Temporary_Join_Key";
		public string SchemaSynchronization = "Schema synchronization";
		/// <summary>
		/// {0} and {1} are adjacent, and two spaces come before them: (@"C:\out\", "sync.sql")
		/// gives "...written to the  C:\out\sync.sql ".
		/// </summary>
		public string TheScriptHasBeenCreatedAndWrittenToTheP0P1 = "The script has been created and written to the  {0}{1} ";
		public string SynchronizationCompleted = "Synchronization completed.";
		public string SynchronizationFailed = "Synchronization Failed.";
		/// <summary>
		/// Lowercase status words for diff results.
		/// </summary>
		public string unchanged = "unchanged";
		public string added = "added";
		public string deleted = "deleted";
		/// <summary>
		/// (“Qty”, "Length") gives "Column: 'Qty' modified. Properties modified: Length".
		/// </summary>
		public string ColumnP0Modified_PropertiesModifiedP1 = "Column: '{0}' modified. Properties modified: {1}";
		public string BeginTransaction = "Begin transaction";
		public string CommitTransaction = "Commit transaction";
		public string CreateSchemaP0IfNeeded = "Create schema '{0}' if needed ";
		public string DisablingIdentityInsert = "Disabling identity insert";
		public string EnablingIdentityInsert = "Enabling identity insert";
		public string InsertingIntoTemporaryStagingTableP0 = "Inserting into temporary staging table {0}";
		public string data = "data";
		public string Data11 = "\"Data\": ";
		/// <summary>
		/// The field named n holds a fragment that starts a new line and opens a JSON object up to
		/// the opening quote of the Category value. The caller appends the value, the closing
		/// quote, and the Data, Parent and Subcategory parts in that order.
		/// </summary>
		public string n = "\n{\"Category\": \"";
		public string Parent11 = "\"Parent\": \"";
		public string Subcategory = "\"Subcategory\":[";
		public string NULL = "[NULL]";
		/// <summary>
		/// A complete JSON object for the healthy-data bucket that ends in "},". It must be
		/// followed by another element, or the array is not valid JSON.
		/// </summary>
		public string PCategoryHealthyDataData0ParentnullSubcategory = "{\"Category\": \"Healthy Data\",\"Data\": 0,\"Parent\": null,\"Subcategory\":[]},";
		/// <summary>
		/// Starts with a space so it can follow a caption.
		/// </summary>
		public string ms = " (ms)";
		/// <summary>
		/// The double quotes are part of the values, so they can be placed straight into JSON or
		/// script text.
		/// </summary>
		public string Fitted = "\"Fitted\"";
		public string Actual = "\"Actual\"";
		public string AggregateId = "AggregateId";
		public string Variables1 = "Variables";
		public string DataflowAggregate = "DataflowAggregate";
		public string CreatingPlaceholderRecordsForLateArrivingDimensionP0 = "Creating placeholder records for late arriving dimension {0}.";
		public string ActionP0IsMarkedAsDoNotPushdown = "Action {0} is marked as 'Do not pushdown'.";
		public string MoveCard = "Move Card";
		public string ResizeCard = "Resize Card";
		/// <summary>
		/// The file name is the key DataModelProcessed (further down) plus ".df".
		/// </summary>
		public string DataModelProcessed_df = "DataModelProcessed.df";
		public string DocumentAfterProcessingDataModelObjects = "Document after processing data model objects.";
		public string DataflowFact = "DataflowFact";
		public string FactFlow = "FactFlow";
		public string AggregateFlow = "AggregateFlow";
		public string DataModelProcessed = "DataModelProcessed";
		public string DynLayoutProcessed = "DynLayoutProcessed";
		/// <summary>
		/// The descriptions for the processing stages end with two spaces, which stay in the
		/// output.
		/// </summary>
		public string DocumentAfterProcessingDynamicLayouts = "Document after processing dynamic layouts  ";
		public string PdProcessed = "PdProcessed";
		public string DocumentAfterPushdownProcessing = "Document after pushdown processing  ";
		public string SfProcessed = "SfProcessed";
		public string DocumentAfterExpandingSubflows = "Document after expanding subflows  ";
		/// <summary>
		/// A comma-separated header line; rows under it must keep the order ModelName, TableName,
		/// Object, DiffProperty.
		/// </summary>
		public string ModelNameTableNameObjectDiffProperty = "ModelName, TableName, Object, DiffProperty";
		public string Starting1 = "Starting.";
		public string Started1 = "Started.";
		public string WorkflowEngine121 = "WorkflowEngine:121";
		/// <summary>
		/// Arguments go in as raw SQL, and "?" is a positional parameter: ("Key", "Cache") gives
		/// "DELETE FROM Cache WHERE Key = ?". Names are not quoted, so they must already be valid
		/// identifiers.
		/// </summary>
		public string DELETEFROMP1WHEREP0 = "DELETE FROM {1} WHERE {0} = ?";
		/// <summary>
		/// {2} is the table and {0} and {1} are the columns: ("K", "V", "Store") gives "INSERT INTO
		/// Store (K, V) VALUES (?,?)".
		/// </summary>
		public string INSERTINTOP2P0P1VALUES = "INSERT INTO {2} ({0}, {1}) VALUES (?,?)";
		/// <summary>
		/// The same shape in SQLite's INSERT OR REPLACE form, which replaces a row whose key
		/// already exists.
		/// </summary>
		public string INSERTORREPLACEINTOP2P0P1VALUES = "INSERT OR REPLACE INTO {2} ({0}, {1}) VALUES (?,?)";
		/// <summary>
		/// First a format template, then a regular expression. Only {1} is used, so argument 0 is
		/// ignored. With ("", "3") it becomes the pattern Python 3\d*\.\d*\.\d*, which matches
		/// "Python 3.11.4". A dot inside the argument would match any character.
		/// </summary>
		public string PythonP1d_d_d = "Python {1}\\d*\\.\\d*\\.\\d*";
		/// <summary>
		/// The leading space lets it follow an executable path directly.
		/// </summary>
		public string version = " --version";
		public string UnexpectedEndOfParameteredString = "Unexpected end of parametered string.";
		/// <summary>
		/// {3} is printed before {2}: ("Amt", "Amount", 2, 0.85) gives "...with match strength of
		/// &lt;0.85&gt; at stage &lt;2&gt; in the matching process.".
		/// </summary>
		public string FileFieldP0WasMappedToLayoutFieldP1WithMatchStrengthOfP3AtStageP2InTheMatchingProcess = "File field <{0}> was mapped to layout field <{1}> with match strength of <{3}> at stage <{2}> in the matching process.";
		public string Regression_Results = "Regression_Results";
		public string Constants = "Constants";
		public string MainTest = "MainTest";
		public string Success = "Success";
		public string Failure = "Failure";
		public string Attribute1 = "Attribute";
		public string FileWrittenToArchive = "File written to archive.";
		public string cfg = ".cfg";
		public string StartingProjectFilePathRepairForLinuxForProject_P01 = "Starting project file path repair for Linux for project. {0}";
		public string FilePathRepairForLinuxForProject_P0Completed1 = "File path repair for Linux for project. {0} completed.";
		public string fileNameP0WasModified_OldNameP11 = "file name {0} was modified. Old name {1}";
		public string DocumentP0WasModified1 = "Document {0} was modified.";
		/// <summary>
		/// Same shape as ThereWasAnErrorLoadingFileP0_P1 but says "loading or processing". The
		/// repeats just above are separate fields with unchanged text.
		/// </summary>
		public string ThereWasAnErrorLoadingOrProcessingFileP0_P1 = "There was an error loading or processing file {0}. {1}";
		public string ShouldHaveXml = "Should have xml";
		public string ShouldHaveGlossaryTerms = "Should have glossary terms";
		public string _res = "_res";
		public string Set = "Set";
		/// <summary>
		/// The SQL sequence expression: ("dbo.Seq1") gives "NEXT VALUE FOR dbo.Seq1".
		/// </summary>
		public string NEXTVALUEFORP0 = "NEXT VALUE FOR {0}";
		public string WritingEndElement = "Writing end element";
		public string Keys1 = "Keys";
		public string MinimumScore = "Minimum Score";
		public string Clear = "Clear";
		public string PleaseEnterUserName = "Please enter User Name.";
		public string PleaseEnterPassword = "Please enter Password.";
		public string PleaseEnterTokenUrl = "Please enter Token Url.";
		public string AUTO = "AUTO";
		public string BIGINT = "BIGINT";
		public string Aggregate1 = "Aggregate";
		public string AggregateName = "Aggregate Name";
		/// <summary>
		/// Key:value pairs, each ending in ";" with no space after the colon: ("h", "D1", "sa",
		/// "100") gives "Server:h; Destination:D1; User:sa; Client:100;".
		/// </summary>
		public string ServerP0DestinationP1UserP2ClientP3 = "Server:{0}; Destination:{1}; User:{2}; Client:{3};";
		public string FunctionLayoutGridPopupMenu = "FunctionLayoutGridPopupMenu";
		public string ServerP0KeyspaceP1UserP2 = "Server:{0}; Keyspace:{1}; User:{2};";
		/// <summary>
		/// Six arguments, 0 to 5, in the order shown. The last pair has no space after the
		/// semicolon.
		/// </summary>
		public string ServerDynamoDb = "AccessKey:{0}; SecretKey:{1}; Region:{2}; ARN:{3}; ExternalId:{4};AssumeRole:{5}";
		public string SapConnection = "SapConnection";
		public string Undefined = "Undefined";
		public string LightMode = "Light Mode";
		public string DarkMode = "Dark Mode";
		public string ReportMinerMode = "Report Miner Mode";
		public string SharedConnectionTests = "Shared Connection tests";
		public string EncodeDecodeURL = "Encode Decode URL";
		public string InitFileSaved = "Init file saved.";
		public string VerifyTranslatedFile = "Verify Translated File";
		public string AddReportModel = "Add Report Model";
		public string FilterSource = "Filter Source";
		public string AtlEditor = "AtlEditor.";
		public string NewDataprep = "NewDataprep";
		public string Baseline = "Baseline";
		public string Current = "Current";
		public string Results12 = "Results";
		public string ProjectMru = "ProjectMru";
		public string Project1 = "Project";
		public string Dataprep12 = "Dataprep";
		public string temporary = "temporary^@^";
		/// <summary>
		/// Column names for a baseline-versus-current comparison. BaseLine_Count has a capital L,
		/// unlike the Baseline field further down.
		/// </summary>
		public string Field_Name = "Field_Name";
		public string Metric = "Metric";
		public string BaseLine_Count = "BaseLine_Count";
		public string Current_Count = "Current_Count";
		/// <summary>
		/// Field12, Baseline1 and Current1 end with a space for building captions: Baseline1 +
		/// "Count" gives "Baseline Count".
		/// </summary>
		public string Field12 = "Field ";
		public string values = "values";
		public string Baseline1 = "Baseline ";
		public string Current1 = "Current ";
		public string Message12 = "Message";
		public string JobList = "JobList";
		public string NoRestrictions = "No Restrictions";
		public string Edit = "Edit";
		public string open = "open";
		public string UsersListGridPopupMenu = "UsersListGridPopupMenu";
		public string Yes12 = "Yes";
		public string No1 = "No";
		public string PauseAutorefreshOfTheServerLog = "Pause auto-refresh of the server log";
		/// <summary>
		/// The Resume texts have two spaces in "of  the" while the Pause texts have one, so the
		/// pairs are not mirror images.
		/// </summary>
		public string ResumeAutorefreshOfTheServerLog = "Resume auto-refresh of  the server log";
		public string UserInfo = "UserInfo";
		public string UserAdmin = "User: Admin";
		public string PauseAutorefreshOfTheJobMonitor = "Pause auto-refresh of the job monitor";
		public string ResumeAutorefreshOfTheJobMonitor = "Resume auto-refresh of  the job monitor";
		public string tooltip = "tooltip";
		public string RegressionType = "Regression Type";
		public string ServerName1 = "Server Name";
		public string ResponseDataChanged = "Response Data Changed";
		public string SourceDocument = "Source Document";
		public string FlowName = "Flow Name";
		/// <summary>
		/// Five arguments: (7, 10, 5, 1, 1) gives "Processed: 7 of 10 | Completed: 5 | Errored: 1 |
		/// Skipped: 1".
		/// </summary>
		public string ProcessedP0OfP1CompletedP2ErroredP3SkippedP4 = "Processed: {0} of {1} | Completed: {2} | Errored: {3} | Skipped: {4}";
		public string TestResults_xmlGenerated = "TestResults.xml Generated";
		public string TestResults_trxGenerated = "TestResults.trx Generated";
		public string VisualizationCancelledByUser1 = "Visualization cancelled by user.";
		public string CommandDidNotGenerateAnyGraph1 = "Command did not generate any graph.";
		/// <summary>
		/// "Healthy Data" here matches the Category inside
		/// PCategoryHealthyDataData0ParentnullSubcategory.
		/// </summary>
		public string HealthyData = "Healthy Data";
		public string MissingData = "Missing Data";
		public string InvalidData = "Invalid Data";
		/// <summary>
		/// Equals double.NaN formatted with CultureInfo.InvariantCulture. Some cultures format NaN
		/// with a different symbol, so comparisons must format invariantly.
		/// </summary>
		public string NaN = "NaN";
		public string FunctionOutput = "FunctionOutput";
		public string NoErrorsFound = "No Syntax/Semantic Errors Found";
		public string NoCodeFormatErrorsFound  = "No Code Format Errors Found";
		public string Alias = "Alias";
		/// <summary>
		/// The escaped source gives doubled backslashes at run time: C:\\test
		/// data\\QAFunctionOutput.csv.
		/// </summary>
		public string CtestDataQAFunctionOutput_csv = "C:\\\\test data\\\\QAFunctionOutput.csv";
		public string left = "left";
		public string right = "right";
		public string AtlCommand = "AtlCommand";
		/// <summary>
		/// ReadMore and VideoTutorial end with " - " for an appended title, while ReadMore1 and
		/// VideoTutorial1 are the bare captions.
		/// </summary>
		public string ReadMore = "Read more - ";
		public string VideoTutorial = "Video Tutorial - ";
		public string ReadMore1 = "Read more";
		public string VideoTutorial1 = "Video Tutorial";
		public string SetStyle = "SetStyle";
		public string Dimension1 = "Dimension";
		public string Fact1 = "Fact";
		public string AutoDetect = "Auto Detect";
		public string DROPCREATE = "DROP CREATE";
		public string CREATEIF = "CREATE IF";
		public string GeneratedSchemaFile = "Generated Schema File";
		public string GeneratedSchemaFile1 = "GeneratedSchemaFile";
		public string select = "select";
		public string DataModel_Aggregate = "DataModel_Aggregate";
		public string AggregateAddedSucessfully = "Aggregate Added Sucessfully";
		public string DataModelAggregate = "Data Model Aggregate";
		public string DeleteWithCache = "Delete with cache";
		public string GraphLastUpdatedOn = "Graph Last Updated On: ";
		/// <summary>
		/// A regular expression that captures the text between "DB:" and the first following dot.
		/// On " srv; DB: Sales. " it captures " Sales", with the leading space.
		/// </summary>
		public string DB1 = "DB:([^.]+)\\.";
		/// <summary>
		/// A greedy pattern that matches "Table:" and the rest of the line, since "." stops at a
		/// newline.
		/// </summary>
		public string Table12 = "Table:.*";
		public string SettingLayout = "Setting Layout";
		public string Sucess = "Sucess";
		public string Quit = "Quit";
		/// <summary>
		/// Extensions with a leading dot, so they work with Path.ChangeExtension or straight
		/// concatenation.
		/// </summary>
		public string png = ".png";
		public string _Input = "_Input";
		public string _Output = "_Output";
		public string Custom = "(Custom)";
		public string ImpactedDocumentsOf = "Impacted Documents Of ";
		public string Transfer1 = "Transfer";
		/// <summary>
		/// A regular expression matching runs of characters other than letters, digits, underscore,
		/// dot and space. Regex.Replace("a-b/c", pattern, "") gives "abc".
		/// </summary>
		public string azAZ09 = "[^a-zA-Z0-9_. ]+";
		public string VisualizationDashboard12 = "VisualizationDashboard.";
		public string NewVisualizationDashboard = "NewVisualizationDashboard";
		public string VisualizationDashboardDocument = "VisualizationDashboardDocument";
		public string dll = ".dll";
		public string licenseuser = "licenseuser";
		public string G1r4ffe1 = "PASSWORD_PLACEHOLDER";
		public string UsageTracker = "UsageTracker";
		public string UsageServer = "Usage Server";
		public string SelmerelUsageServer = "Selmerel Usage Server";
		public string Bearer1 = "Bearer";
		public string PleaseEnterIntoFieldTheWordBearerFollowingBySpaceAndJWT = "Please enter into field the word 'Bearer' following by space and JWT";
		/// <summary>
		/// OAuth2 and oauth2 are separate fields because names are case-sensitive, and their values
		/// differ in case too.
		/// </summary>
		public string OAuth2 = "OAuth2";
		public string oauth2 = "oauth2";
		/// <summary>
		/// Has a leading slash, so against a base address such as "/app/" it resolves from the host
		/// root, not under /app/. The relative api/ paths above behave the other way.
		/// </summary>
		public string swaggerv1swagger_json = "/swagger/v1/swagger.json";
		public string SelmerelLicensingServer = "Selmerel Licensing Server";
		public string loginSuccess = "login success!";
		public string Experimental1 = "Experimental";
		public string Exp = "Exp";
		/// <summary>
		/// Startup log prefixes end with ": " for the value that follows. shuttingDown is lowercase
		/// so it can follow a name.
		/// </summary>
		public string ConnectingToServer = "Connecting to Server: ";
		public string StartingUp = "Starting up...";
		public string LoggingInAs = "Logging in as: ";
		public string LorlaviaServer = "Data Pipeline Builder Server: ";
		public string shuttingDown = "shutting down...";
		public string Merging = "Merging";
		public string InvalidAuthenticationMethod = "Invalid authentication method set in configuration";
		public string NoErrorField = "No errors found";
		public string IgnoreLeftErrorBoundary = "Ignore Left Boundary Error for field {0}";
		public string IgnoreRightErrorBoundary = "Ignore Right Boundary Error for field {0}";
		public string IncreaseFieldLength = "Increase length for field {0}";
        public string DecreaseFieldLength = "Decrease length for field {0}";
        /// <summary>
        /// Comma-separated tokens: 19 prefixes, while the suffix list on the next line adds "%" for
        /// 20. The comma is the separator, so it cannot itself be listed, and the currency words
        /// are stored in lowercase.
        /// </summary>
        public string IgnoreFieldPrefixes = "$,£,€,¥,usd,pkr,eur,jpy,gbp,aud,cad,\",',‘,’,‛,“,”,‟";
        public string IgnoreFieldSuffixes = "%,$,£,€,¥,usd,pkr,eur,jpy,gbp,aud,cad,\",',‘,’,‛,“,”,‟";
        public string ChangeRegionTypeToDataOfP0 = "Change region type to data of {0}";
        public string ChangeRegionTypeToAppendOfP0 = "Change region type to append of {0}";
        /// <summary>
        /// {0} sits mid-sentence, unlike OpenVerificationTab, where it comes first.
        /// </summary>
        public string OpenVerificationTabOutputWindow= "To view verification errors  {0}. Verification errors are generated at runtime and not saved.";
        public string InvalidAccessKey = "Please provide Access Key.";
        public string InvalidSecretKey = "Please provide Secret Key.";
        public string CassandraPickSourceTable = "Cassandra Pick Source Table";
        public string LabelWorksheet = "Worksheet:";
        public string DynamicLayout = "Dynamic Layout";
        public string DeleteFieldsInSubsequentObjects = "Delete Fields In Subsequent Objects";
        public string AddFieldsInSubsequentObjects = "Add Fields In Subsequent Objects";
        public string Language = "Language";
        public string CaseValue = "Case Value";
        public string CaseExpression = "Case Expression";
        public string OutputValue = "Output Value";
        public string OutputExpression = "Output Expression";
        public string Comments = "Comments";
        public string NoDataSource = "Data Source not selected";
        public string EmptyRecord = "Record count should not be empty";
        public string RecordLimitExceed = "Record count limit exceeded";
        public string PauseAutorefreshOfApiLog = "Pause auto-refresh of the api log";
        public string ResumeAutorefreshOfApiLog = "Resume auto-refresh of the api log";
        /// <summary>
        /// (14) gives "14 days remaining for this subscription". The trial and grace-period lines
        /// use the same single count.
        /// </summary>
        public string DaysRemainingSubscription = "{0} days remaining for this subscription";
        public string DaysRemainingTrial = "{0} days remaining for this trial";
        public string DaysRemainingGracePeriod = "{0} days remaining for the grace period to expire";
        public string LicenseExpiredUrlRenew = "This license has expired. Please visit the URL below to renew your license.";
        public string Offline = "Offline";
        public string LicenseUpdateLicenseClick = "Already renewed? Click on the Update License button below to refresh your license.";
        public string AccessKeyCannotBeNull = "Please provide a valid access key.";
        public string SecretKeyCannotBeNull = "Please provide a valid secret key.";
        public string CanNotUseDeafultBrowserWithHttps = "Default browser is not supported with HTTPS Callback URL. Please use embedded browser or switch to HTTP Callback URL.";
        public string SapSqlAnywhere = "SAP SQL Anywhere";
		public string InsertingIAndDRecordsIntoP0 = "Inserting I and D records into {0}";
		public string LoadingPointInTimeTableP0 = "Loading Point-in-Time table {0}";
		public string LoadingBridgeTableP0 = "Loading bridge table {0}";
		public string SomethingWentWrongWhileAttemptingToLoadP0 = "Something went wrong while attempting to load {0}";
		/// <summary>
		/// The field name mentions loading a status table, but the text reports identifying the
		/// latest records in {0}.
		/// </summary>
		public string LoadingStatusSatTableP0 = "Identifying the latest records in {0}";
		public string LoadingEffectivitySatelliteTableP0 = "Loading effectivity satellite table {0}";
		public string CannotFindRepeatingItem = "Cannot find repeating item in layout.";
		public string RecreateBridgeEntity = "Refresh bridge";
		public string ChangeCaseToolTipText = "Select the columns to apply the change case to";
		public string ArtifactName = "Artifact Name";
		public string Namespace = "Namespace";
		public string ArtifactNameLockToolTipText = "Lock Artifact Name";
		public string ArtifactNameUnlockToolTipText = "Unlock Artifact Name";
		public string NamespaceLockToolTipText = "Lock Namespace";
		public string NamespaceUnlockToolTipText = "Unlock Namespace";
		public string EnableForCatalog = "Enable For Catalog";
		/// <summary>
		/// Written entirely in uppercase in the value.
		/// </summary>
		public string PatternBarDefaultMessage = "SPECIFY THE PATTERN FOR MATCHING REGION";
		public string Excel = "Excel";
		public string Delimited = "Delimited";
		/// <summary>
		/// Span indicator keys whose values equal their names.
		/// </summary>
		public string PageBreakSpanIndicator  = "PageBreakSpanIndicator";
		public string RegionSpanIndicator  = "RegionSpanIndicator";
		public string FieldSpanIndicator  = "FieldSpanIndicator";
		public string CurrentFieldSpanIndicator  = "CurrentFieldSpanIndicator";
		public string CurrentFieldVerifcationSpanIndicator  = "CurrentFieldVerifcationSpanIndicator";
		public string FieldVerification  = "Field Verification";
		public string WindowsAuthenticationRegistrationColumn = "Register User";
        public string WindowsAuthenticationActivationColumn = "Activate User";
        public string WindowsAuthenticationUserRolesColumn = "User Roles";
        public string WindowsAuthenticationUserEmailIdColumn = "User Email Id";
        public string WindowsAuthenticationAttributeRequired = "The Field is Required.";
        public string LorlaviaUserRegistration = "Selmerel Authentication";
        /// <summary>
        /// This progress text and LoadingFromAi further down name the AI feature directly in the
        /// value.
        /// </summary>
        public string AINorthStarIsFindingMapsOnSemanticCloseness = "Selmerel North Star(AI) is finding maps based on semantic closeness...";
        public string AzureAuthenticationUserRegistration = "Azure Authentication";
        public string WindowsAuthenticationUserRegistration = "Windows Authentication";
        public string TheArtifact = "The artifact";
        public string SelectPromptToUpdate = "Select a prompt to update";
        public string PromptUpdatedSuccessfully = "Prompt updated successfully";
        public string MappingNotAllowed = "Map creation failed. Another mapping is already in progress..";
        /// <summary>
        /// LookupField and IncomingField end with ": " for the value shown after them.
        /// </summary>
        public string LookupField = "Lookup Field: ";
        public string IncomingField = "Incoming Field: ";
        public string SelectTheFieldToPerformAIMatch = "Select the field to perform AI Lookup";
        public string PickAWorksheet = "Pick a worksheet";
        public string FileLocationForTheLookup = "File location for the lookup file";
        public string TaskCanceledByUser = "Task canceled by user.";
        public string SelectPromptToReset = "Select a prompt to reset";
        public string Region = "Region";
        public string HostNameMustHaveASubdomain = "Hostname must have a subdomain.";
        public string WarningForSharedActionDeployemnt = "Shared action for Catalog deployment only supports Cloud Connection, Database Connection and API Connection";
        public string TenantManagement = "Tenant Management";
        public string EditTenant = "Edit Cloud Server";
        public string AddTenant = "Add Cloud Server";
        public string DoYouAlsoWantToRemoveTheRepositoryDatabase = "Do you also want to delete the repository database for this tenant?";
        /// <summary>
        /// A dotted key whose first part is Execute, like the value of the Execute field.
        /// </summary>
        public string ExecuteQueryDropDown = "Execute.ExecuteQueryDropDown";
        public string ImportingCustomConnectors = "Importing Github Connector(s)";
        public string RestUserAuthenticationEmptyDataGridViewLabelText = "Please type in the Search input to see the listing of matching accounts.";
        public string CustomConnectorsApiCallCancelled = "The operation has been cancelled.";
        /// <summary>
        /// The connector import steps run in this order: meta retrieved, repo request created, CAPI
        /// retrieved, deserialized, then ready to import.
        /// </summary>
        public string CustomConnectorsRetrievedMeta= "File meta retrieved.";
        public string CustomConnectorsCreatedRepoRequest = "Created the Github Repo Request.";
        public string CustomConnectorsRetrievedCapi = "CAPI file retrieved from the Repo.";
        public string CustomConnectorsDeserializedXML = "CAPI file deserialized from XML.";
        public string CustomConnectorsReadyForImport = "CAPI file ready to import.";
        public string CapiBuilderAIInitialization = "CAPI builder initializng.";
        /// <summary>
        /// The builder steps run in this order: base URL, categories, curl commands per category,
        /// parsing, then finished. CapiBuilderUnknownState covers any other state.
        /// </summary>
        public string CapiBuilderAIRetrievingBaseUrl = "Retrieving BaseUrl from the API Provider.";
        public string CapiBuilderAIRetrievingCategories = "Retrieving Endpoint Categories for the API Provider";
        public string CapiBuilderAIRetrievingCurlCommands = "Retrieving Curl Commands for each API Category.";
        public string CapiBuilderAIParsingCurlCommands = "Parsing the retrieved Curl Commands.";
        public string CapiBuilderAIFinished = "CAPI builder finished.";
        public string CapiBuilderUnknownState = "Returned state is not defined";
        public string InputRecords = "Input Records";
        public string RecordsInserted = "Records Inserted";
        public string RecordsUpdated = "Records Updated";
        public string RecordsDeleted = "Records Deleted";
        public string RecordsSkipped = "Records Skipped";
        public string RecordsSkippedBeauseIdentical = "Records Skipped Because Identical";
        public string ObjectMemberCount = "Object Member Count";
        public string ElementCount = "Element Count";
        public string ElementName = "Element Name";
        public string TotalItems = "Total Items";
        public string NullValueCount = "Null Value Count";
        public string NonNullValues = "Non-null Values";
        public string MinValue = "Min Value";
        public string MaxValue = "Max Value";
        public string FieldType = "Field Type";
        public string AutoCreateTable = "Auto Create Table";
        /// <summary>
        /// (2) gives "Hourly: Run every 2 hour(s)". The WithRange form adds start and end hours,
        /// and the "past the hour" form takes four arguments: (2, 15, 8, 17).
        /// </summary>
        public string RunEveryP0Hours = "Hourly: Run every {0} hour(s)";
        public string RunEveryP0HoursWithRange = "Hourly: Run every {0} hour(s), between hours {1} and {2}.";
        public string RunEveryHourAt0MinutesPastTheHourWithRange = "Hourly: Run every {0} hour(s) at {1} minutes past the hour, between hours {2} and {3}.";
        public string ReportLayoutSorted = "Report Layout sorted";
        public string VirtualPrimaryKey = "Virtual Primary Key";
        public string Few = "Few";
        public string AutoCreateLayout = "Auto Create Layout";
        /// <summary>
        /// AI layout progress runs through initializing, generating, setting up, running, receiving
        /// and processing, in that order.
        /// </summary>
        public string InitializingProcessProgressMessage = "Initializing Process...";
        public string GeneratingLayoutProgressMessage = "Generating Layout...";
        public string SettingUpAiModelProgressMessage = "Setting up AI model...";
        public string RunningAiModelProgressMessage = "Running AI model...";
        public string ReceivingAiModelProgressMessage = "Receiving AI model response...";
        public string ProcessingAiModelProgressMessage = "Processing AI model response...";
        public string RepositoryCannotBeBuiltOnCurrentlyConnectedServer = "Repository cannot be built on currently connected server.";
        public string AddNewItem = "Add New Item";
        public string Connections = "Connections";
        public string Artifacts = "Artifacts";
        public string CreateNew = "Create New";
        public string CreateNewItem = "Create New Item";
        public string SearchItem = "Search Item";
        /// <summary>
        /// Lists eight object types, one per line. The first break is "\n" and the rest are "\r\n",
        /// so splitting the text into lines must handle both.
        /// </summary>
        public string CatalogSharedActionWarningMessage = "Shared Action for Catalog deployment only supports certain object types \nCloud Connection\r\nDatabase Connection\r\nDatabase Source\r\nAPI Connection\r\nAPI Endpoint\r\nExcel File\r\nDelimited File\r\nFixed Length File";
        public string ProcessorLeakText = "processor leak";
        public string UseWindowsAuthentication = "Use Windows Authentication";
        public string RepositoryIsNotSet = "Repository is not set";
        public string ContainerOrPathMissing = "Container or path is missing";
        public string PleaseEnterAValidPort = "Please enter a valid port.";
        /// <summary>
        /// These error lead-ins have no trailing colon or space, so the caller adds a separator
        /// before the error text.
        /// </summary>
        public string FailedToCreateDataflowsAsForwardEngineeringFailedDueToFollowingError = "Failed to create dataflows as forward engineering failed due to following error";
        public string FailedToCreateDataflowsAndSchedulesAsForwardEngineeringFailedDueToFollowingError = "Failed to create dataflows and schedules as forward engineering failed due to following error";
        public string ForwardEngineeringFailedDueToTheFollowingError = "Forward engineering failed due to the following error";
        public string FailedToCreateFlowsDueToTheFollowingReason = "Failed to create flows due to the following reason";
        public string FailedToCreateDataFlowsAndSchedulesDueToTheFollwoingReason = "Failed to create data flows and schedules due to the following reason";
        public string ChangingAuthenticationMethodTitle = "Authentication Method";
        /// <summary>
        /// Document window keys whose values mostly equal their names. DataArtifactOverview shows
        /// "Overview" instead.
        /// </summary>
        public string DocumentWindowDataProfile = "DocumentWindowDataProfile";
        public string DataProfile = "DataProfile";
        public string DocumentWindowDataQuality = "DocumentWindowDataQuality";
        public string DocumentWindowDataArtifactOverview = "DocumentWindowDataArtifactOverview";
        public string DataArtifactOverview = "Overview";
        public string DocumentWindowDataArtifactRequestAccess = "DocumentWindowDataArtifactRequestAccess";
        public string DataArtifactRequestAccess = "DataArtifactRequestAccess";
        public string DataGovernanceGlossary = "DataGovernanceGlossary";
        public string DataGovernanceScheduler = "DataGovernanceScheduler";
        public string DataGovernanceAccessManagement = "DataGovernanceAccessManagement";
        public string DataGovernanceHomeArtifacts = "DataGovernanceCatalog";
        public string DataGovernanceLineageAndImpact = "DataGovernanceLineageAndImpact";
        public string DelimitedFileOptions = "Options:";
        public string IncomingValue = "Incoming Value";
        public string LookupValue = "Lookup Value";
        public string LoadingFromAi = "Selmerel North Star(AI) is Looking up results based on semantic closeness .....";
        /// <summary>
        /// Differs from UnsupportedFileType ("Unsupported filetype") by the space in "file type".
        /// </summary>
        public string UnsupportedFileTypeStr = "Unsupported file type";
        public string DatabaseCopy = "DatabaseCopy";
		public string ImportFilesIntoDb = "ImportFilesIntoDb";
		public string ExportDbIntoFiles = "ExportDbIntoFiles";
		public string ForwardEngineer = "ForwardEngineer";
		public string ReferentialIntrgrityValidation = "ReferentialIntrgrityValidation";
		public string TruncateTables = "TruncateTables";
		public string DetectPrimaryKeys = "DetectPrimaryKeys";
		public string PrimaryKeyResolution = "Primary Key Resolution";
		public string DetectForeignKeys = "DetectForeignKeys";
        public string EmailFilePath = "EmailFilePath";
        public string FieldRole = "Field Role";
        public string FactRole = "Fact Role";
        public string RelatedDimensionField = "Related Dimension Field";
        public string DataModelName = "Data Model Name";
        public string DataModelConnection = "Data Model Connection";
        public string DataModelEntity = "Data Model Entity Properties";
        public string DocumentSearch = "Document Search";
        /// <summary>
        /// The field is named Settings but holds "SearchSetting".
        /// </summary>
        public string Settings = "SearchSetting";
        public string AppliedToList = "Applied to List";
        public string InvalidAction = "Unknown action type";
        public string ExecutionRoleIsNull = "Please provide a valid Execution Role.";
        public string HFTokenIsNull = "Please provide a valid HF Token.";
        public string RemoveSubstring = "Remove Substring";
        public string ModifyLetterCase = "Modify Letter Case";
        public string ModifyEntityType = "Modify Entity Type";
        public string ModifyEntitySchema = "Modify Entity Schema";
        public string ModifyAllowsNull = "Modify Allows Null";
        public string AllowsNullLabel = "Allows Null";
        public string MarkBusinessKey = "Mark Business Key";
        public string ModifyDataType = "Modify Data Type";
        public string ModifyDefaultValue = "Modify Default Value";
        public string ModifyLength = "Modify Length";
        public string MarkPrimaryKey = "Mark Primary Key";
        public string ModifyScale = "Modify Scale";
        public string ModifyScdType = "Modify SCD Type";
        public string SelectSCDType = "Select SCD Type";
        public string ModifySelectedRowIdentifierType = "Set Active Row Identifier Type";
        public string SelectRowIdentifierType = "Select Active Row Type";
        /// <summary>
        /// ModifyTransactionFieldRole and MarkTransactionFieldAsKey on the next line hold the same
        /// text as separate fields.
        /// </summary>
        public string ModifyTransactionFieldRole = "Mark as Transaction Key";
        public string MarkTransactionFieldAsKey = "Mark as Transaction Key";
        public string BulkAction = "Bulk Action";
        public string LetterCase = "Letter Case";
        public string Suffix = "Suffix";
        public string PrefixHeading = "Prefix";
        /// <summary>
        /// Lowercase words shown inside sentences for the test and rule editors.
        /// </summary>
        public string TestMessage = "test message";
        public string Condition = "condition";
        public string TestCase = "test case";
        public string DataQualityRuleLowerCase = "data quality rule";
        /// <summary>
        /// The title and description for the empty details pane before a tool is chosen.
        /// </summary>
        public string ToolLoadingTitle = "No tool is selected";
        public string ToolLoadingDescription = "Select a tool from the left tree to view the details";
    }
}
