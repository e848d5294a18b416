/*
 * Pairs C# member names with string values, and defines no methods, so the only thing that runs
 * here is field initialization. The first block is public const strings, read through the type
 * name and copied into each caller when it is compiled. Everything after it is public instance
 * string fields: each LocImages object fills them from these literals, and any code holding the
 * object can reassign them. Many identifiers differ from their values, and several distinct fields
 * hold the same value, so a caller receives whatever the literal says, not what the identifier
 * suggests.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Localization
{
    public partial class LocImages
    {
        /// <summary>
        /// Every member from here through the card names is a const, so it is implicitly static and
        /// read as LocImages.PreviewErrors with no instance. The compiler copies the literal into
        /// each place that uses it, so an edited value reaches another assembly only after that
        /// assembly is rebuilt. Constants can also serve as switch case labels and attribute
        /// arguments, which the instance fields further down cannot.
        /// </summary>
        public const string PreviewErrors = "DP_PreviewErrors";
        /// <summary>
        /// The preview values carry a DP_ prefix that their identifiers lack. Searching the code
        /// for the quoted text therefore finds different text than searching for the member name.
        /// </summary>
        public const string PreviewWarnings = "DP_PreviewWarnings";
        /// <summary>
        /// PreviewErrorsAndWarnings is its own literal, not built from PreviewErrors and
        /// PreviewWarnings. Code that shows both states at once has to pick this member, because no
        /// value here is produced by joining two others.
        /// </summary>
        public const string PreviewErrorsAndWarnings = "DP_PreviewErrorsAndWarnings";
        public const string PreviewValid = "DP_PreviewValid";
        /// <summary>
        /// These four collapsible-group-box constants hold exactly their identifiers, unlike the
        /// DP_ entries around them. Renaming one of these identifiers leaves its value unchanged;
        /// only the quoted text is what readers of the constant receive.
        /// </summary>
        public const string DataPrepArrowRightCollapsibleGroupBox = "DataPrepArrowRightCollapsibleGroupBox";
        public const string DataPrepCloseCollapsibleGroupBox = "DataPrepCloseCollapsibleGroupBox";
        public const string DataPrepEditCollapsibleGroupBox = "DataPrepEditCollapsibleGroupBox";
        public const string DataPrepExpandCollapsibleGroupBox = "DataPrepExpandCollapsibleGroupBox";
        /// <summary>
        /// DataPrepEditorIconCopy is the only DataPrepEditorIcon member declared const. Its
        /// siblings, such as DataPrepEditorIconCut and DataPrepEditorIconPaste, are instance fields
        /// near the end of the class, so the copy entry is reached through the type while the
        /// others need an object.
        /// </summary>
        public const string DataPrepEditorIconCopy = "DataPrepEditorIconCopy";
        /// <summary>
        /// The instance field DataPrepDeclareVariable36x36 holds DP_DeclareVariable_36x36, which is
        /// this value with _36x36 appended. The two stay paired only if both literals are edited
        /// together.
        /// </summary>
        public const string DataPrepDeclareVariable = "DP_DeclareVariable";
        public const string DataPrepEditColumn = "DP_EditColumn";
        public const string DataPrepMoveColumn = "DP_MoveColumn";
        /// <summary>
        /// DataPrepReadSource and DataPrepFileSource have unrelated values even though both names
        /// end in Source. DataPrepReadSource36x36 extends DP_ReadSource with _36x36.
        /// FileSource36x36 instead holds FileSource-36X36, which is not built on DP_FileSource.
        /// </summary>
        public const string DataPrepReadSource = "DP_ReadSource";
        public const string DataPrepFileSource = "DP_FileSource";
        /// <summary>
        /// DataPrepReadSQL and DataPrepReadAQL differ by one letter in both identifier and value.
        /// Using one in place of the other compiles cleanly and simply yields the other string.
        /// </summary>
        public const string DataPrepReadSQL = "DP_ReadSQL";
        public const string DataPrepReadAQL = "DP_ReadAQL";
        public const string DataPrepReadDataSet = "DP_ReadDataSet";
        public const string DataPrepTableConnection = "DP_TableConnection";
        /// <summary>
        /// The Modern suffix is not carried into every value. DataPrepUseDatasetModern keeps it as
        /// DP_UseDataset_Modern and DataPrepRemoveModern keeps it as DP_RemoveModern, but
        /// DataPrepCleanseComputeAllModern drops it and holds DP_CleanseComputeAll.
        /// </summary>
        public const string DataPrepUseDatasetModern = "DP_UseDataset_Modern";
        public const string DataPrepRemoveModern = "DP_RemoveModern";
        public const string DataPrepReplaceNull = "DP_ReplaceNull";
        public const string DataPrepFindReplace = "DP_FindReplace";
        public const string DataPrepCleanseComputeAllModern = "DP_CleanseComputeAll";
        /// <summary>
        /// DataPrepMove holds DP_Move, and the instance field DataPrepMove36x36 holds
        /// DP_Move_36x36. That follows the same stem-plus-size form as the other DP_ sized entries.
        /// </summary>
        public const string DataPrepMove = "DP_Move";
        /// <summary>
        /// ProjectSource36x36 further down holds ProjectSource-36X36, with no DP_ stem, so it is
        /// not derived from DataPrepProjectSource. DataPrepSharedActionSource shares only the
        /// Source ending with it.
        /// </summary>
        public const string DataPrepProjectSource = "DP_ProjectSource";
        public const string DataPrepSharedActionSource = "DP_SharedActionSource";
        /// <summary>
        /// Three fields hold Table-like values: DataPrepTable holds DP_Table, the instance field
        /// Table holds plain Table, and Table36x36 holds Table36X36. Each must be chosen by name,
        /// because none of the values is built from another.
        /// </summary>
        public const string DataPrepTable = "DP_Table";

        /// <summary>
        /// The constants in this block hold their identifiers exactly, except the last two.
        /// DataprepApplyChangesIcon and DataprepCancelChangesIcon drop the trailing Icon and hold
        /// DataprepApplyChanges and DataprepCancelChanges.
        /// </summary>
        public const string DataPrepEditIcon = "DataPrepEditIcon";
        public const string DataPrepCollapseRecipeIcon = "DataPrepCollapseRecipeIcon";
        public const string DataPrepExpandRecipeIcon = "DataPrepExpandRecipeIcon";
        /// <summary>
        /// The V2 entries are literals of their own, not built from DataPrepEditIcon. Moving a
        /// caller from DataPrepEditIcon to DataPrepRecipeEditIconV2 changes the string it receives
        /// completely.
        /// </summary>
        public const string DataPrepRecipeEditIconV2 = "DataPrepRecipeEditIconV2";
        public const string DataPrepRecipeRemoveIconV2 = "DataPrepRecipeRemoveIconV2";
        public const string DataPrepScriptPanelPreviewIcon = "DataPrepScriptPanelPreviewIcon";
        public const string DataprepApplyChangesIcon = "DataprepApplyChanges";
        public const string DataprepCancelChangesIcon = "DataprepCancelChanges";

        /// <summary>
        /// The five card constants hold short lower-case values. The two paste variants add _above
        /// and _below to paste, so DataprepPasteAboveCard holds paste_above. As constants they can
        /// be used directly as switch case labels.
        /// </summary>
        public const string DataprepCopyCard = "copy";
        public const string DataprepCutCard = "cut";
        public const string DataprepPasteCard = "paste";
        public const string DataprepPasteAboveCard = "paste_above";
        public const string DataprepPasteBelowCard = "paste_below";

        /// <summary>
        /// From here on every member is a public instance field that is neither static nor
        /// readonly, apart from DataPrepConcatenateColumns near the end. Each LocImages object gets
        /// its own copy of each field, set from these initializers in declaration order when the
        /// object is created. Any code holding the object can assign a new string, and only that
        /// object then returns it.
        /// </summary>
        public string LorlaviaSplash = "LorlaviaSplash";
        public string AboutLorlavia = "AboutLorlavia";
        public string LorlaviaLicense = "LorlaviaLicense";
        public string ConnectionBannerImage = "ConnectionBannerImage";
        public string DWLicensing = "DWLicensing";
        public string DWLogin = "DWLogin";
        public string DWSplash = "DWSplash";

        /// <summary>
        /// The nine RM entries pair three base screens with Cloud variants: RMLogin, RMSplash and
        /// RMAbout have RMLoginCloud, RMSplashCloud and RMAboutCloud. The licensing pair differs:
        /// RMLicensing's counterpart is RMLicenseCloud. RMLogin2 has no Cloud partner.
        /// </summary>
        public string RMLicensing = "RMLicensing";
        public string RMLogin = "RMLogin";
        public string RMLogin2 = "RMLogin2";
        public string RMSplash = "RMSplash";
        public string RMAbout = "RMAbout";
        public string RMLoginCloud = "RMLoginCloud";
        public string RMSplashCloud = "RMSplashCloud";
        public string RMAboutCloud = "RMAboutCloud";
        public string RMLicenseCloud = "RMLicenseCloud";

        /// <summary>
        /// The DP group follows neither the RM spelling nor a single pattern. AboutDP puts About
        /// first where RMAbout puts it last, and DPLicense uses License where RMLicensing uses
        /// Licensing. Each value equals its identifier, so each member must be named explicitly
        /// rather than assembled from a prefix.
        /// </summary>
        public string DPSplash = "DPSplash";
        public string AboutDP = "AboutDP";
        public string DPLicense = "DPLicense";
        public string DPLogin = "DPLogin";



        public string DocspireSplash = "DocspireSplash";
        public string DocspireAbout = "DocspireAbout";
        public string DocspireLicense = "DocspireLicense";
        public string DocspireLogin = "DocspireLogin";

        /// <summary>
        /// Access16 and Account16 keep their suffix in the value. Later entries show that a suffix
        /// in an identifier does not guarantee one in its value; for example, Autosize16 holds
        /// DataModelAutoSizeAll.
        /// </summary>
        public string Access16 = "Access16";
        public string Account16 = "Account16";

        /// <summary>
        /// ActivateUser and DeactivateUser are separate literals. The authentication-specific
        /// activate and deactivate fields further down are also their own values, so none of them
        /// is derived from these two.
        /// </summary>
        public string ActivateUser = "ActivateUser";
        public string Action = "Action";
        public string Add = "Add";
        public string AddCanvas = "AddCanvas";
        /// <summary>
        /// Several Add fields switch to lower-case snake case: AddConnection holds add_connection,
        /// AddDeployment holds add_deploy, addfiles holds add_files and AddFolder holds add_folder.
        /// For these, the identifier's spelling cannot be used to rebuild the value.
        /// </summary>
        public string AddConnection = "add_connection";
        public string AddDatabase16 = "addDatabase16";
        /// <summary>
        /// Some Add members hold a value that names something else: AddDatabaseConnection holds
        /// AddDatabaseServer, AddRole holds AddNewRole and AddTablesToView holds AddEntityView. Any
        /// comparison against these fields sees the quoted text, not the identifier.
        /// </summary>
        public string AddDatabaseConnection = "AddDatabaseServer";
        /// <summary>
        /// The field named AddDeployment does not hold the string AddDeployment; it holds
        /// add_deploy. VMDeployment2 further down holds AddDeployment, so swapping these two
        /// members in a caller swaps the strings it receives.
        /// </summary>
        public string AddDeployment = "add_deploy";
        public string addfiles = "add_files";
        public string AddFolder = "add_folder";
        public string AddFolderLarge = "add_folder_large";
        public string AddGraph = "AddGraph";
        public string AddIndex = "AddIndex";
        public string AddNewDep = "addNewDep";
        public string AddNewServerProfile = "AddNewServerProfile";
        public string AddNewView = "AddNewView";
        /// <summary>
        /// addParameter keeps a lower-case first letter in both identifier and value. C#
        /// identifiers are case-sensitive, so every reference must match this exact spelling.
        /// </summary>
        public string addParameter = "addParameter";
        public string AddProjectSource = "AddProjectSource";
        public string AddReq = "AddReq";
        public string AddRole = "AddNewRole";
        public string AddRule = "AddRule";
        public string AddTablesToView = "AddEntityView";
        public string AddTab = "AddTab";
        /// <summary>
        /// ConnectedFetch and SingleFetch sit among the Add entries but hold their own names. Their
        /// position in the list does not tie their values to any Add prefix.
        /// </summary>
        public string ConnectedFetch = "ConnectedFetch";
        public string SingleFetch = "SingleFetch";
        public string AddTitle = "AddTitle";

        public string Admin = "Admin";

        public string Aggregate16 = "Aggregate16";
        public string All = "All";
        public string AmazonS3 = "amazonS3";
        public string AnchorMapSwitch = "AnchorMapSwitch";
        /// <summary>
        /// The API icon fields differ in case and number placement: Apiflow holds Apiflow16,
        /// ApiFlow20By20 holds apiflow20 and ApiIcon2 holds apiflow2. The digits in each value
        /// cannot be read off its identifier.
        /// </summary>
        public string Apiflow = "Apiflow16";
        public string ApiFlow20By20 = "apiflow20";
        public string ApiIcon2 = "apiflow2";
        public string ApiImport = "ApiImport";
        public string ApiRemove = "ApiRemove";
        /// <summary>
        /// ApiSaveInfo holds AuthInfoApi, which reorders and renames the words. Its neighbours
        /// ApiImport, ApiRemove and ApiSet hold exactly their identifiers.
        /// </summary>
        public string ApiSaveInfo = "AuthInfoApi";
        public string ApiSet = "ApiSet";
        public string ApplyMapToAll16 = "ApplyMapToAll16";
        public string AppVerticall16 = "AppVerticall16";
        public string arrow = "arrow";
        public string as2 = "as2";
        /// <summary>
        /// The five asynchronous request fields cover DELETE, GET, PATCH, POST and PUT, each
        /// holding its identifier. The same five verbs recur in three other families below, each a
        /// separate string: the MethodX fields, the xMethod fields, and the XRequest and XReq
        /// fields.
        /// </summary>
        public string AsyncDeleteRequest = "AsyncDeleteRequest";
        public string AsyncGetRequest = "AsyncGetRequest";
        public string AsyncPatchRequest = "AsyncPatchRequest";
        public string AsyncPostRequest = "AsyncPostRequest";
        public string AsyncPutRequest = "AsyncPutRequest";
        /// <summary>
        /// Both Atl editor entries hold their identifiers. DataPrepEditorToolbarIconPrettyPrint
        /// further down also holds an AtlEditorToolbarIcon-prefixed string,
        /// AtlEditorToolbarIconPrettyPrintNavigation, which is distinct from
        /// AtlEditorToolbarIconNavigation here.
        /// </summary>
        public string AtlEditorStatusBarIconCodeFormatWarning = "AtlEditorStatusBarIconCodeFormatWarning";
        public string AtlEditorToolbarIconNavigation = "AtlEditorToolbarIconNavigation";
        /// <summary>
        /// AuthRequired holds Authentication_Required, and NoAuthRequired holds
        /// No_Authentication_Required, which is the same text with No_ in front. Editing one
        /// literal without the other breaks that pairing.
        /// </summary>
        public string AuthRequired = "Authentication_Required";
        /// <summary>
        /// Auto_FieldLength, Dec_FieldLength and Inc_FieldLength form a set whose values keep the
        /// underscore from their identifiers.
        /// </summary>
        public string Auto_FieldLength = "Auto_FieldLength";
        public string AutoConnectString16 = "AutoConnectString16";
        public string AutoCreateFields = "AutoCreateFields";
        public string AutoCreateFieldsSingle = "AutoCreateFieldsSingle";
        public string SetFieldTypeAndSize = "SetFieldTypeAndSize";
        public string AutoCreateTable = "AutoCreateTable";
        public string AutoDetermine = "AutoDetermine";
        public string AutoGrid16 = "AutoGrid16";
        public string AutoIndex = "AutoIndex";
        /// <summary>
        /// The auto-layout and auto-map fields differ from their values in three ways. AutoLayout16
        /// drops the suffix and holds AutoLayout, AutoLayoutGenerator is shortened to AGL, and
        /// automap16 becomes AutoMap with different case. Code that matches these strings must use
        /// the quoted values.
        /// </summary>
        public string AutoLayout16 = "AutoLayout";
        public string AutoLayoutGenerator = "AGL";
        public string automap16 = "AutoMap";
        /// <summary>
        /// AutoMap18 holds flash18 and ClearAutoMap18 holds flash_off18, which is the base value
        /// with _off inserted before the digits. Keep the two in step if either literal changes.
        /// </summary>
        public string AutoMap18 = "flash18";
        public string AutoMerge16 = "AutoMerge16";
        public string AutoProperties16 = "AutoProperties16";
        public string AutoSchema16 = "AutoSchema16";
        public string AutoSequence16 = "AutoSequence16";
        /// <summary>
        /// Autosize16 and DataModelAutoSizeAll hold the same string, DataModelAutoSizeAll, so both
        /// identifiers yield identical values. Changing only one of the literals makes them differ.
        /// </summary>
        public string Autosize16 = "DataModelAutoSizeAll";
        public string AvroFile = "avro";
        public string Azure = "azure";
        public string GoogleCloudPlatform = "GoogleCloudPlatform";
        public string AzureDataLake = "AzureDateLake";
        public string AdjustAllFields = "AdjustAllFields";
        public string AutoML = "AutoML";

        public string Bapi = "BAPI";
        /// <summary>
        /// The chart fields BarChart, Line, Pie and Scatter each hold their own name. Only BarChart
        /// carries a Chart suffix, so the four cannot be produced by appending a common word to a
        /// type name.
        /// </summary>
        public string BarChart = "BarChart";
        public string Line = "Line";
        public string Pie = "Pie";
        public string Scatter = "Scatter";

        public string BatchNew16 = "BatchNew16";

        public string BeautifyJson = "BeautifyJson";
        /// <summary>
        /// BigFileIcon and BigFolderIcon keep Icon in their values. FolderIcon and FolderOpenIcon
        /// further down reshape theirs into FolderClosedIcon and FolderOpenedIcon.
        /// </summary>
        public string BigFileIcon = "BigFileIcon";
        public string BigFolderIcon = "BigFolderIcon";
        public string Binary16 = "Binary16";
        public string BodyProp = "BodyProp";
        public string Browser = "browser";
        public string BuildArchive = "BuildArchive";
        /// <summary>
        /// BuildCluster16 holds BuildClusterDatabase and UpgradeCluster16 holds
        /// UpgradeClusterDatabase, both replacing the suffix with Database. ChangeCluster16 keeps
        /// ChangeCluster16 as its value.
        /// </summary>
        public string BuildCluster16 = "BuildClusterDatabase";
        public string BulkEdit16 = "BulkEdit16";

        /// <summary>
        /// CacheStatus16 drops its suffix and holds CacheStatus, while CacheProperty16 and
        /// CachingForAll16 keep theirs. CachingForAllEnable and CachingForAllRemove extend the
        /// CachingForAll stem without any suffix.
        /// </summary>
        public string CacheProperty16 = "CacheProperty16";
        public string CacheStatus16 = "CacheStatus";
        public string CachingForAll16 = "CachingForAll16";
        public string CachingForAllEnable = "CachingForAllEnable";
        public string CachingForAllRemove = "CachingForAllRemove";

        /// <summary>
        /// CancelCard is an instance field and not one of the const card names above, whose values
        /// are lower-case. It is therefore reached through an object and cannot serve as a case
        /// label.
        /// </summary>
        public string Cancel16 = "Cancel16";
        public string CancelCard = "CancelCard";
        /// <summary>
        /// CategorizeIcon holds Categorize16 and CarFileIcon holds CentArch. In both, the
        /// identifier's words do not appear as such in the value.
        /// </summary>
        public string CategorizeIcon = "Categorize16";
        public string CarFileIcon = "CentArch";
        public string CDCTable16 = "CDCTable16";
        public string CDCTableScript16 = "CDCTableScript16";
        public string LorlaviaMulti = "LorlaviaMulti";
        public string ChampionModel = "ChampionModel";
        /// <summary>
        /// ChangeConnection16 holds ChangeConnection, while ChangeDatabaseConnection holds its own
        /// name. A third spelling, ChangeDatabaseConInfo, belongs to ConnectServer_ico and DbInfo.
        /// </summary>
        public string ChangeConnection16 = "ChangeConnection";
        public string ChangeCluster16 = "ChangeCluster16";
        public string ChangeDatabaseConnection = "ChangeDatabaseConnection";
        /// <summary>
        /// ChangePassword holds IconChangePassword. ChangePassword_New, further down, is a separate
        /// field with its own value.
        /// </summary>
        public string ChangePassword = "IconChangePassword";
        /// <summary>
        /// ChangePermission and ChangePermission16 are two distinct values that differ only by the
        /// trailing 16, and both match their identifiers.
        /// </summary>
        public string ChangePermission = "ChangePermission";
        public string ChangePermission16 = "ChangePermission16";
        public string Check16 = "Check16";
        public string Checkin16 = "Checkin16";
        public string Checkout16 = "Checkout16";
        /// <summary>
        /// Clear and Clear16 likewise differ only by 16. ClearAllNotifications further down holds
        /// ClearAll, which neither of these supplies.
        /// </summary>
        public string Clear = "Clear";
        public string Clear16 = "Clear16";
        public string ClearAutoMap18 = "flash_off18";
        /// <summary>
        /// ClearDateFilterBlue holds iconclear and ExportBlue holds iconexport. Both identifiers
        /// end in Blue and both values start with lower-case icon, yet neither value contains Blue.
        /// </summary>
        public string ClearDateFilterBlue = "iconclear";
        public string ClearJobQueue = "ClearJobQueue";
        public string ClearMap16 = "ClearMap";
        public string ClearMapping = "ClearMapping";
        public string ClearOutput = "ClearOutput";
        public string ClearPattern = "ClearPattern";
        /// <summary>
        /// The three pattern-bar background fields hold three unrelated values. Default gives
        /// PatternBarBackgroundImage, Classic gives RM_GreenPatternBar and Olive gives
        /// RM_OrangePatternBar. The colour word in an identifier need not match the one in its
        /// value, so the value decides what a reader gets.
        /// </summary>
        public string DefaultPatternBarBackgroungImage = "PatternBarBackgroundImage";
        public string ClassicPatternBarBackgroungImage = "RM_GreenPatternBar";
        public string OlivePatternBarBackgroungImage = "RM_OrangePatternBar";
        public string clearSearch = "clearSearch";
        public string Clipboard16 = "Clipboard16";
        public string Clock16 = "Clock16";
        /// <summary>
        /// CloseCanvas has Grey and White variants whose values append the colour to the base. The
        /// other canvas fields further down work differently: ExpandCanvas and ResizeCanvas have a
        /// variant with a 1 suffix, and MaximizeCanvas has no variant.
        /// </summary>
        public string CloseCanvas = "CloseCanvas";
        public string CloseCanvasGrey = "CloseCanvasGrey";
        public string CloseCanvasWhite = "CloseCanvasWhite";
        public string ClosedFolder = "ClosedFolder";
        /// <summary>
        /// CloseProject16 holds CloseProject. ProjectExplorerCloseProject further down is a
        /// separate value, so the two close-project entries cannot stand in for each other.
        /// </summary>
        public string CloseProject16 = "CloseProject";
        public string Cloud = "Cloud";
        /// <summary>
        /// The CloudConnection field further down holds the same string, CloudConnector.
        /// CloudConnectionHighRes holds CloudStorageHighRes, which is not based on either.
        /// </summary>
        public string CloudConnector = "CloudConnector";
        /// <summary>
        /// ClusterJobs holds ClusterJobsNew. ClusterMonitor and ClusterSetting lower the first
        /// letter in their values, giving clusterMonitor and clusterSetting.
        /// </summary>
        public string ClusterJobs = "ClusterJobsNew";
        public string ClusterMonitor = "clusterMonitor";
        public string ClusterSetting = "clusterSetting";
        public string Cobol16 = "Cobol16";
        public string CobolFilePage = "CobolFilePage";
        /// <summary>
        /// The collapse and expand fields come in parallel forms: Collapse8 and Expand8,
        /// CollapseNode and ExpandNode, CollapseSmall and ExpandSmall. The all-items pair breaks
        /// the pattern: CollapseAll16 holds CollapseEntitesIcon and ExpandAll16 holds ExpandIcon.
        /// </summary>
        public string Collapse8 = "Collapse8";
        public string CollapseAll16 = "CollapseEntitesIcon";
        public string CollapseNode = "CollapseNode";
        /// <summary>
        /// CollapseSmall holds the same string as CollapseSmall1 near the end of the class, and
        /// ExpandSmall matches ExpandSmall1. Either member of each pair returns the same value as
        /// long as neither literal changes.
        /// </summary>
        public string CollapseSmall = "CollapseSmall";
        public string ColorPallete = "ColorPallete";
        /// <summary>
        /// Comment16_Image holds CommentSelection and Uncomment16_Image holds UnCommentSelection,
        /// with a capital C after Un. The two values differ by more than a prefix.
        /// </summary>
        public string Comment16_Image = "CommentSelection";
        public string Compile16 = "Compile16";
        public string ConfigFile = "ConfigFileSettings";
        public string Conflict16 = "Conflict16";
        public string Connect16 = "Connect";
        /// <summary>
        /// ConnectServer_ico and DbInfo share the string ChangeDatabaseConInfo, so both identifiers
        /// resolve to the same value.
        /// </summary>
        public string ConnectServer_ico = "ChangeDatabaseConInfo";
        public string ConnectString16 = "ConnectString16";
        public string ConnectToServer = "ConnectToServer";
        public string consolidate = "consolidate";
        public string Consolidate16 = "Consolidate16";
        public string constant16 = "constant16";
        /// <summary>
        /// ContainerExited, ContainerRefresh and ContainerRunning each hold their own name. A
        /// change of container state is shown by choosing a different member, because none of these
        /// values is derived from another.
        /// </summary>
        public string ContainerExited = "ContainerExited";
        public string ContainerRefresh = "ContainerRefresh";
        public string ContainerRunning = "ContainerRunning";
        public string ContingencyTableIcon = "ContingencyTable";
        /// <summary>
        /// The copy fields differ in small ways: Copy16 holds Copy16, Copy16By16 holds Copy16by16
        /// with a lower-case b, and Copy16_Image holds Copy16.Image with a dot instead of the
        /// underscore. The .Image form also appears in CSV16_Image, Save16_Image, Table_Image and
        /// Undo16_Image, but Comment16_Image and Open16_Image hold plain words.
        /// </summary>
        public string Copy16 = "Copy16";
        public string Copy16_Image = "Copy16.Image";
        public string Copy16By16 = "Copy16by16";
        public string CopyDatabaseNew16 = "CopyDatabaseNew16";
        public string CopyRole = "CopyRole";
        /// <summary>
        /// CopyServerToken holds CopyCommand, a value that shares none of the identifier's other
        /// words.
        /// </summary>
        public string CopyServerToken = "CopyCommand";
        public string CopySwaggerURL = "Copy_Swagger_URL";
        public string CopyCurl = "CopyCurl";
        public string CopyJsonBody = "CopyJsonBody";
        /// <summary>
        /// Correct holds lower-case correct, and CorrelationAnalysisIcon holds CAicon, an
        /// abbreviation kept exactly as written.
        /// </summary>
        public string Correct = "correct";
        public string CorrelationAnalysisIcon = "CAicon";
        public string CPServer = "LorlaviaServer";
        public string CreateSubmission = "CreateSubmission";
        /// <summary>
        /// CSV16_Image holds CSV16.Image and CsvFile holds csv. Most file-type fields follow the
        /// lower-case form: json, txt, xml, xls, xlsx, parquet and avro. DocFile, PdfFile and
        /// RtfFile instead hold capitalized Doc, Pdf and Rtf.
        /// </summary>
        public string CSV16_Image = "CSV16.Image";
        public string CsvFile = "csv";
        public string Cut16 = "Cut16";

        public string DataAnalyticsDocument = "DataAnalyticsDocument";
        public string Database16 = "Database16";
        public string DatabaseConnection = "DatabaseConnection";
        public string databaselookup16 = "databaselookup16";
        public string DatabaseScripts = "DatabaseScripts";
        /// <summary>
        /// Dataflow16 holds Dataflow, DataFlow50 further down holds DataFlow50 with a capital F,
        /// and RmDataflow16 holds Rm_OpenDataflow. The three share no common literal.
        /// </summary>
        public string Dataflow16 = "Dataflow";
        public string DataFormat24 = "DataFormat24";
        public string DataFormatNew = "DataFormatNew";
        public string DataModeDatTimeRelationship = "DataModeDatTimeRelationship";
        /// <summary>
        /// Most DataModel fields hold their identifiers, but several do not and must be matched by
        /// value. DataModel16 holds DataModel, DataModel20By20 holds DataModel20 and DataModelFact
        /// holds DataModelFact2.
        /// </summary>
        public string DataModel16 = "DataModel";
        public string DataModel20By20 = "DataModel20";
        public string DataModelAggregate = "DataModelAggregate";
        public string DataModelAliasIcon = "DataModelAliasIcon";
        public string DataModelAutoSizeAll = "DataModelAutoSizeAll";
        public string DataModelDateDimension = "DataModelDateDimension";
        /// <summary>
        /// DataModelDeploy holds DeployDataModelIcon, while DeployDataModel holds DeployDataModel.
        /// The two use the same words, but swapping them changes the string returned.
        /// </summary>
        public string DataModelDeploy = "DeployDataModelIcon";
        public string DataModelDimension = "DataModelDimension";
        public string DataModelFact = "DataModelFact2";
        public string DataModelGeneral = "DataModelGeneral";
        public string DataModelIdentifyingRelationship = "DataModelIdentifyingRelationship";
        public string DataModelMaster = "DataModelMaster";
        public string DataModelNonIdentifyingRelationship = "DataModelNonIdentifyingRelationship";
        /// <summary>
        /// The three alias-display fields drop DataModel from their values, giving ShowChildAlias,
        /// ShowParentAlias and ShowParentAndChildAlias.
        /// </summary>
        public string DataModelShowChildAlias = "ShowChildAlias";
        public string DataModelShowParentAlias = "ShowParentAlias";
        public string DataModelShowParentAndChildAlias = "ShowParentAndChildAlias";
        public string DataModelTimeDimension = "DataModelTimeDimension";
        public string DataModelTransaction = "DataModelTransaction";
        public string DataModelVerb = "DataModelVerb";
        /// <summary>
        /// DataModelHideVirtual holds HideVirtualRelationships, and DataModelVirtualFile holds
        /// VirtualDataModel, with the words reordered.
        /// </summary>
        public string DataModelHideVirtual = "HideVirtualRelationships";
        /// <summary>
        /// The view-level fields hold ViewEntity-based values that do not mirror their identifiers.
        /// DataModelViewAll holds ViewEntity, DataModelViewEntity holds ViewEntityLevel and
        /// DataModelViewKey holds ViewEntityKey. All three are distinct from ViewAtEntityLevel,
        /// ViewEntityAndAllElements and ViewEntityAndKeys further down.
        /// </summary>
        public string DataModelViewAll = "ViewEntity";
        public string DataModelViewEntity = "ViewEntityLevel";
        public string DataModelViewKey = "ViewEntityKey";
        public string DataModelVirtualFile = "VirtualDataModel";
        /// <summary>
        /// DataProfile16 holds DataProfile1 and DataQualityMode16 holds DataQualityMode, while
        /// DataQuality16 keeps its suffix. Each value has to be read rather than inferred from its
        /// identifier.
        /// </summary>
        public string DataProfile16 = "DataProfile1";
        public string DataQuality16 = "DataQuality16";
        public string DataQualityMode16 = "DataQualityMode";
        /// <summary>
        /// DataTypeAny and DataTypeNull carry no DP_ prefix. The same is true of
        /// DataprepDataTypeBase64, DataprepDataTypeByteArray and DataprepDataTypeGuid further down,
        /// while most other Dataprep data-type fields hold DP_-prefixed values.
        /// </summary>
        public string DataTypeAny = "DataTypeAny";
        public string DataTypeNull = "DataTypeNull";
        public string ClearTrace = "ClearTrace";
        public string DateTimeWithOffset = "DateTimeWithOffset";
        public string DbInfo = "ChangeDatabaseConInfo";
        public string DBTableSource = "DBTableSource";
        public string DeactivateUser = "DeactivateUser";
        public string Dec_FieldLength = "Dec_FieldLength";
        /// <summary>
        /// DecisionTreeIcon holds DecisionTree3. DefaultFilterIcon20By20 holds filterIcon20, which
        /// extends the lower-case filterIcon that FilterIcon also holds.
        /// </summary>
        public string DecisionTreeIcon = "DecisionTree3";
        public string DefaultFilterIcon20By20 = "filterIcon20";
        /// <summary>
        /// Delete, DeleteIcon and DeleteSelected hold their own names. NewDelete further down holds
        /// Delete1, and DeleteDep and DeleteDepTree both hold DeleteDep, so those last two return
        /// the same string.
        /// </summary>
        public string Delete = "Delete";
        public string DeleteAllItem = "DeleteAllItem";
        public string DeleteAllRecords16 = "DeleteAllRecords16";
        public string DeleteDep = "DeleteDep";
        public string DeleteDepTree = "DeleteDep";
        public string DeleteIcon = "DeleteIcon";
        public string DeleteMethod = "DeleteMethod";
        /// <summary>
        /// Each HTTP verb has an XRequest field that holds its name and an XReq field whose value
        /// is the XRequest text with 11 appended. For example, DeleteReq holds DeleteRequest11, and
        /// GETReq, PatchReq, POSTReq and PuTReq hold GetRequest11, PatchRequest11, PostRequest11
        /// and PutRequest11.
        /// </summary>
        public string DeleteReq = "DeleteRequest11";
        public string DeleteRequest = "DeleteRequest";
        public string DeleteRole = "DeleteRole";
        public string DeleteSelected = "DeleteSelected";
        public string DeleteUser = "DeleteUser";
        public string DelIndex = "DelIndex";
        /// <summary>
        /// DeNormalize16 holds DeNormalizeEntity, while DenormalizeEntities holds its own name. The
        /// two identifiers differ in letter case as well as wording, and DataprepDenormalize holds
        /// a third value, DP_Denormalize.
        /// </summary>
        public string DeNormalize16 = "DeNormalizeEntity";
        public string DenormalizeEntities = "DenormalizeEntities";
        /// <summary>
        /// DepConfig holds DepConfig16 and DepConfig2 holds DepConfigicon2. Each value contains a
        /// number or the word icon that its identifier lacks.
        /// </summary>
        public string DepConfig = "DepConfig16";
        public string DepConfig2 = "DepConfigicon2";
        /// <summary>
        /// Deploy and Deploy_2 hold their own names. DeployApi holds DeployApiNew, and
        /// ApiDeployment further down holds the hyphenated API-Deployment.
        /// </summary>
        public string Deploy = "Deploy";
        public string Deploy_2 = "Deploy_2";
        public string DeployApi = "DeployApiNew";
        public string DeployDataModel = "DeployDataModel";
        public string DeployDocument = "DeployDocument";
        public string Deployment = "DeploymentNew";
        public string DeploymentJson = "DeploymentJson";
        /// <summary>
        /// DeploymentLog16 drops its suffix and holds DeploymentLog, while DeploymentJson keeps its
        /// name.
        /// </summary>
        public string DeploymentLog16 = "DeploymentLog";
        public string Description16 = "Description16";
        public string DeselectAll16 = "DeselectAll16";
        public string Destination16 = "Destination16";
        public string DestinationRules16 = "DestinationRules16";
        public string Detached16 = "Detached16";
        /// <summary>
        /// DEVELOPER, OPERATOR and ROOT are upper-case in both identifier and value.
        /// </summary>
        public string DEVELOPER = "DEVELOPER";
        public string Diagram16 = "Diagram16";
        public string Diff16 = "Diff16";
        public string Dimmodel16 = "Dimmodel16";
        /// <summary>
        /// Disable1 holds Disable and Enable1 holds Enable, so the digit is in the identifier only.
        /// DisableDepTree holds deactivatedep and EnableDepTree holds activatedep; the pair differs
        /// only by the de prefix.
        /// </summary>
        public string Disable1 = "Disable";
        /// <summary>
        /// DisableAutoScroll and EnableAutoScroll are a matched pair whose values equal their
        /// names.
        /// </summary>
        public string DisableAutoScroll = "DisableAutoScroll";
        public string DisableDepTree = "deactivatedep";
        /// <summary>
        /// Disconnect16 holds DisconnectDatabaseServer, while ServerDisconnect16 is a separate
        /// value. The DatabaseServer wording matches AddDatabaseConnection's value,
        /// AddDatabaseServer.
        /// </summary>
        public string Disconnect16 = "DisconnectDatabaseServer";
        public string distinct = "distinct";
        public string DistributionPlot = "DistributionPlot";
        /// <summary>
        /// The side-panel fields pair each property with a variant written in two forms. AllowNull
        /// and SystemGenerated append _D, while ForeignKey and PrimaryKey append D alone. Each
        /// value matches its identifier, so a variant must be named exactly rather than built by
        /// appending one fixed suffix.
        /// </summary>
        public string DM_SidePanel_AllowNull = "DM_SidePanel_AllowNull";
        public string DM_SidePanel_AllowNull_D = "DM_SidePanel_AllowNull_D";
        public string DM_SidePanel_ForeignKey = "DM_SidePanel_ForeignKey";
        public string DM_SidePanel_ForeignKeyD = "DM_SidePanel_ForeignKeyD";
        public string DM_SidePanel_PrimaryKey = "DM_SidePanel_PrimaryKey";
        public string DM_SidePanel_PrimaryKeyD = "DM_SidePanel_PrimaryKeyD";
        public string DM_SidePanel_SystemGenerated = "DM_SidePanel_SystemGenerated";
        public string DM_SidePanel_SystemGenerated_D = "DM_SidePanel_SystemGenerated_D";
        public string DocFile = "Doc";
        public string DockerAttach = "DockerAttach";
        public string Docker = "docker";
        public string DocxFile = "Docx";
        public string DownArrow16 = "DownArrow16";
        /// <summary>
        /// DownloadPathGenerator holds Download_Path_Generator, with underscores between the words.
        /// DownloadFromCloud keeps its name.
        /// </summary>
        public string DownloadPathGenerator = "Download_Path_Generator";
        public string DownloadFromCloud = "DownloadFromCloud";
        /// <summary>
        /// DriveIcon holds drive and ServerDriveIcon further down holds serverDrive. In both, Icon
        /// is dropped and the first letter is lowered.
        /// </summary>
        public string DriveIcon = "drive";
        public string DTicon = "DTicon";
        public string DuplicateModel = "DuplicateModel";
        /// <summary>
        /// DWBIcon, RMIcon and DPIcon hold hyphenated values, DWB-icon, RM-icon and DataPrep-Icon,
        /// with icon in different cases. Each must be matched literally.
        /// </summary>
        public string DWBIcon = "DWB-icon";
        /// <summary>
        /// Dynamic16 and Dynamics16 differ by one letter in both identifier and value, and they are
        /// separate entries.
        /// </summary>
        public string Dynamic16 = "Dynamic16";
        public string Dynamics16 = "Dynamics16";

        public string EDIConnectMulti = "EDIConnectMulti";
        public string EdiPartner = "EdiPartner";
        public string Edit = "Edit";
        public string Edit16 = "Edit16";
        /// <summary>
        /// Fields whose identifiers begin with Rm generally hold Rm_-prefixed values; for example,
        /// RmEdit16 holds Rm_EditExportSetting and RmExportToCSV16 holds Rm_ExportDelimited.
        /// RmPreviewData16 is the one exception and holds plain Preview.
        /// </summary>
        public string RmEdit16 = "Rm_EditExportSetting";
        public string EditDisabled = "EditDisabled";
        public string EditProp = "EditProp";
        public string EditIcon16 = "editlatest16";
        /// <summary>
        /// The edit-mode group uses underscored values with mixed capitals. EditMode holds
        /// Edit_mode and CloseEditMode holds Close_Edit_mode, but StartEditMode holds
        /// Start_Edit_Mode and EndEditMode holds End_Edit_Mode. RevertToOriginal and
        /// RevertToOriginalText also differ in the case of To.
        /// </summary>
        public string EditMode = "Edit_mode";
        public string CloseEditMode = "Close_Edit_mode";
        public string RevertToOriginal = "Revert_to_Original";
        public string StartEditMode = "Start_Edit_Mode";
        public string EndEditMode = "End_Edit_Mode";
        public string RevertToOriginalText = "Revert_To_Original_Text";
        public string EditRoleInfo = "EditRoleInfo";
        public string EditRoleResources = "EditRoleResourse";
        public string EditUserAPIRole = "EditUserAPIRole";
        /// <summary>
        /// EditUserInfo holds UserEdit, with the words reordered and Info dropped. EditUserAPIRole,
        /// EditUserRole and EditRoleInfo hold their own names.
        /// </summary>
        public string EditUserInfo = "UserEdit";
        public string EditUserRole = "EditUserRole";
        /// <summary>
        /// Each side of a mapping has four node states: Empty, Error, plain and Selected. That
        /// gives EmptyMapDestNode, ErrorMapDestNode, MapDestNode and SelectedMapDestNode, plus the
        /// same four for Source. Each value equals its identifier, so the state word is part of the
        /// string a caller receives.
        /// </summary>
        public string EmptyMapDestNode = "EmptyMapDestNode";
        public string EmptyMapSourceNode = "EmptyMapSourceNode";
        public string Enable1 = "Enable";
        public string EnableAutoScroll = "EnableAutoScroll";
        public string EnableDepTree = "activatedep";
        public string Entity = "Entity";
        public string ErrorAndWarinings = "Error_And_Warnings";
        public string ErrorInfo = "ErrorInfo";
        public string ErrorMapDestNode = "ErrorMapDestNode";
        public string ErrorMapSourceNode = "ErrorMapSourceNode";
        /// <summary>
        /// Errors and the later Warnings hold plain values. ErrorInfo, Warning12, Warning16 and the
        /// singular Warning near the chat fields are all separate entries.
        /// </summary>
        public string Errors = "Errors";
        public string Excel16 = "Excel16";
        public string Execute16 = "Execute16";
        public string Expand8 = "Expand8";
        public string ExpandAll16 = "ExpandIcon";
        /// <summary>
        /// ExpandCanvas and ExpandCanvas1 are distinct values, as are ResizeCanvas and
        /// ResizeCanvas1. Here the 1 is part of the string, unlike Disable1 and Enable1, where it
        /// appears only in the identifier.
        /// </summary>
        public string ExpandCanvas = "ExpandCanvas";
        public string ExpandCanvas1 = "ExpandCanvas1";
        public string ExpandCard = "ExpandCard";
        public string ExpandNode = "ExpandNode";
        public string ExpandSmall = "ExpandSmall";
        /// <summary>
        /// Export, ExportJson, ExportPathMapping and ExportSchedule hold their own names.
        /// ExportDeployment holds export_deploy, the counterpart of ImportDeployment's
        /// import_deploy.
        /// </summary>
        public string Export = "Export";
        public string ExportBlue = "iconexport";
        public string ExportDeployment = "export_deploy";
        public string ExportJson = "ExportJson";
        public string ExportPathMapping = "ExportPathMapping";
        public string ExportSchedule = "ExportSchedule";
        public string ExportSetting16 = "ExportSetting16";
        public string RmExportSetting16 = "Rm_Export";
        public string ExportToCSV16 = "ExportCVS";
        public string RmExportToCSV16 = "Rm_ExportDelimited";
        /// <summary>
        /// ExportToExcel16 holds ExportExcel and ExportToHTML holds HTML24. The To in these
        /// identifiers appears in neither value.
        /// </summary>
        public string ExportToExcel16 = "ExportExcel";
        public string RmExportToExcel16 = "Rm_ExportExcel";
        public string ExportToHTML = "HTML24";
        public string ExportToPKL = "ExportPKL";

        public string ExportToRDS = "ExportRDS";
        /// <summary>
        /// The string ExportDatabase belongs to ExportToTable16, not to the field named
        /// ExportDatabase, which holds ExportDatabase1. ExportDatabase16 holds ExportDatabase16.
        /// Code choosing among these must go by value.
        /// </summary>
        public string ExportToTable16 = "ExportDatabase";
        public string RmExportToTable16 = "Rm_ExportDatabase";
        public string Expression16 = "Expression16";
        public string Expression24 = "Expression24";
        public string ExtractDataModel16 = "ExtractDataModel16";
        public string Eye = "Eye";

        public string Facebook16 = "Facebook16";
        public string Favicon16 = "Favicon16";
        public string fieldToField16 = "fieldToField16";
        public string FilePathIcon = "FilePathIcon";
        public string FileReader = "FileReader";
        /// <summary>
        /// filllookup16, lookup16 and databaselookup16 are lower-case in both identifier and value,
        /// while MultiColumnLookup16 is mixed case. Each is an independent literal.
        /// </summary>
        public string filllookup16 = "filllookup16";
        /// <summary>
        /// Filter, Filter16 and FilterAll hold their own names, while FilterIcon holds filterIcon
        /// with a lower-case f. DefaultFilterIcon20By20 extends that lower-case stem as
        /// filterIcon20.
        /// </summary>
        public string Filter = "Filter";
        public string Filter16 = "Filter16";
        public string FilterAll = "FilterAll";
        public string FilterLorlavia = "FilterLorlavia";
        public string FilterCommand = "FilterCommand";
        public string FilterDeployed = "FilterDeployed";
        public string FilterIcon = "filterIcon";
        /// <summary>
        /// Find16_Image holds FindReplace and RmFind16_Image holds Rm_Find. The two find entries
        /// differ by more than the Rm_ prefix.
        /// </summary>
        public string Find16_Image = "FindReplace";
        public string RmFind16_Image = "Rm_Find";
        public string FitToWindow16 = "FitToWindow16";
        public string FixedFile16 = "FixedFile16";
        public string FixedSource16 = "FixedSource16";
        /// <summary>
        /// FolderIcon holds FolderClosedIcon and FolderOpenIcon holds FolderOpenedIcon. The small
        /// and large folder fields use lower-case values such as folderLarge and folderOpenSmall,
        /// while AddFolderLarge holds add_folder_large.
        /// </summary>
        public string FolderIcon = "FolderClosedIcon";
        public string FolderLarge = "folderLarge";
        public string FolderOpenIcon = "FolderOpenedIcon";
        public string FolderOpenSmall = "folderOpenSmall";
        public string FolderSmall = "folderSmall";
        public string FtpCloud = "ftp-cloud";
        public string ForeignKey = "ForeignKey";
        public string ForeignKeyDate = "ForeignKeyDate";
        public string Format16 = "Format16";
        /// <summary>
        /// The forward-engineer names cross over: ForwardEngineer holds ForwardEngineering,
        /// ForwardEngineerNew holds ForwardEngineer and ForwardEngineer2 holds ForEng. The reverse
        /// pair behaves differently, since ReverseEngineer and ReverseEngineerNew both hold
        /// ReverseEngineer.
        /// </summary>
        public string ForwardEngineer = "ForwardEngineering";
        public string ForwardEngineerNew = "ForwardEngineer";
        /// <summary>
        /// Function16 holds Function, the same string as the Function field further down, so the
        /// two identifiers return equal values.
        /// </summary>
        public string Function16 = "Function";

        public string GearMulti = "GearMulti";
        public string GeneralizedLinearRegressionIcon = "GeneralizedLinearModel";
        public string Generate = "Generate";
        /// <summary>
        /// The test-flow fields cross over. GenerateApiTestFlow24 holds Generate_Testflow, while
        /// GenerateTestFlow holds GenerateApiTestFlow, so the identifier containing Api returns the
        /// value without it, and the other way round.
        /// </summary>
        public string GenerateApiTestFlow24 = "Generate_Testflow";
        /// <summary>
        /// GenerateDatabase16 and Script both hold DatabaseScript. The plural DatabaseScripts
        /// belongs to its own field.
        /// </summary>
        public string GenerateDatabase16 = "DatabaseScript";
        /// <summary>
        /// The two generate-layout fields drop Layout and shorten their endings, holding
        /// GenerateViaRequest and GenerateViaSampleText.
        /// </summary>
        public string GenerateLayoutViaRunRequest = "GenerateViaRequest";
        public string GenerateLayoutViaText = "GenerateViaSampleText";
        public string GenerateOLTPScriptAI = "GenerateOLTPScriptAI";
        public string GenerateTestFlow = "GenerateApiTestFlow";
        /// <summary>
        /// generateUrl holds generateURL, so its last three letters differ in case from the
        /// identifier.
        /// </summary>
        public string generateUrl = "generateURL";
        public string GetLatest16 = "GetLatest16";
        /// <summary>
        /// getMethod, patchMethod, postMethod and putMethod are lower-case in both identifier and
        /// value, while DeleteMethod is capitalized. All of them put the verb first, unlike the
        /// MethodGet-style fields.
        /// </summary>
        public string GetMethod = "getMethod";
        public string GETReq = "GetRequest11";
        public string GetRequest = "GetRequest";
        public string GetSpecific16 = "GetSpecific16";
        public string GetSubmission = "GetSubmission";
        public string GitActiveBranch = "GitActiveBranch";
        public string GitAdd = "GitAdd";
        public string GitAddedFile = "GitAddedFile";
        public string GitBranches = "GitBranches";
        public string GitBranchHistory = "GitBranchHistory";
        public string GitBranchLocalRoot = "GitBranchLocalRoot";
        public string GitBranchRemoteRoot = "GitBranchRemoteRoot";
        public string GitBrowser = "GitBrowser";
        public string GitChanges = "GitChanges";
        public string GitCheckout = "GitCheckout";
        public string GitClone = "GitClone";
        public string GitCloseRepository = "GitCloseRepository";
        public string GitCmd = "GitCmd";
        public string GitCommit = "GitCommit";
        public string GitConflict = "GitConflict";
        public string GitConflictedFile = "GitConflictedFile";
        public string GitDelete = "GitDelete";
        public string GitDeletedFile = "GitDeletedFile";
        public string GitDestination = "GitDestination";
        public string GitFetch = "GitFetch";
        public string GitManageBranches = "GitManageBranches";
        public string GitManageRemotes = "GitManageRemotes";
        public string GitModifiedFile = "GitModifiedFile";
        public string GitModify = "GitModify";
        public string GitNewBranch = "GitNewBranch";
        public string GitNonActiveActiveBranch = "GitNonActiveBranch";
        public string GitOpenRepository = "GitOpenRepository";
        public string GitOpenTerminal = "GitOpenTerminal";
        public string GitPreview = "GitPreview";
        public string GitPull = "GitPull";
        public string GitPush = "GitPush";
        public string GitRenamedFile = "GitRenamedFile";
        public string GitResolve = "GitResolve";
        public string GitRollback = "GitRollback";
        public string GitRootConflicted = "GitRootConflicted";
        public string GitRootStaged = "GitRootStaged";
        public string GitRootUnstaged = "GitRootUnstaged";
        public string GitSetting = "GitSetting";
        public string GitSource = "GitSource";
        /// <summary>
        /// GoBack holds back, GoToAction holds gotoAction and GoToElement holds GotoElement. The
        /// last two values differ in the case of their first o.
        /// </summary>
        public string GoBack = "back";
        public string GoToAction = "gotoAction";
        public string GoToElement = "GotoElement";
        public string Grab24 = "Grab24";
        public string Grabbing24 = "Grabbing24";
        public string Grid16 = "Grid16";
        /// <summary>
        /// The four grid-row values keep an .Image suffix and differ only in the status word:
        /// Failed, Skipped, Success or Warning. A row's status is shown by choosing the matching
        /// member.
        /// </summary>
        public string gridRowIconFailed_Image = "gridRowIconFailed.Image";
        public string gridRowIconSkipped_Image = "gridRowIconSkipped.Image";
        public string gridRowIconSuccess_Image = "gridRowIconSuccess.Image";
        public string gridRowIconWarning_Image = "gridRowIconWarning.Image";
        public string grip8 = "grip8";
        /// <summary>
        /// GroupAlphabetically holds GroupEntitiesIcon and GroupByType holds Group, while
        /// GroupBySchema keeps its name. The three grouping choices share no common value stem.
        /// </summary>
        public string GroupAlphabetically = "GroupEntitiesIcon";
        public string GroupByType = "Group";
        public string GroupBySchema = "GroupBySchema";
        /// <summary>
        /// AtlGridError holds Grid-Error, a hyphenated value without the Atl part of its
        /// identifier.
        /// </summary>
        public string AtlGridError = "Grid-Error";
        public string SchemaType = "SchemaType";

        /// <summary>
        /// HeaderParamImg, QueryParamImg and UriParamImg drop Img from their values, giving
        /// headerParam, queryParam and UriParam. Only the last keeps a capital first letter.
        /// </summary>
        public string HeaderParamImg = "headerParam";
        public string Help16 = "Help16";
        public string HideContext16 = "HideContext16";
        public string HideSets16 = "HideSets16";
        public string HideSingles16 = "HideSingles16";
        public string Histogram = "Histogram";
        /// <summary>
        /// Home16 holds Home. Help16 and Help further down are separate values that differ only by
        /// the 16.
        /// </summary>
        public string Home16 = "Home";
        public string RedirectToWeb = "RedirectToWeb";

        public string IBM16 = "IBM16";
        public string IconMissing16 = "IconMissing16";
        public string Import = "Import";
        /// <summary>
        /// ImportDeployment holds import_deploy, the counterpart of export_deploy. ImportFromCSV16,
        /// ImportFromExcel16 and ImportFromFixed16 keep their names, suffix included.
        /// </summary>
        public string ImportDeployment = "import_deploy";
        public string ImportFromCSV16 = "ImportFromCSV16";
        public string ImportFromExcel16 = "ImportFromExcel16";
        public string ImportFromFixed16 = "ImportFromFixed16";
        public string ImportJson = "ImportJson";
        public string ImportPathMapping = "ImportPathMapping";
        public string Inc_FieldLength = "Inc_FieldLength";
        /// <summary>
        /// Indent16_Image holds IndentIncrease and Outdent16_Image holds IndentDecrease, so the
        /// outdent value is built on Indent rather than Outdent.
        /// </summary>
        public string Indent16_Image = "IndentIncrease";
        /// <summary>
        /// InferRelationships holds InterRelationShip and InferRelationshipsNew holds
        /// InferRelationships, so the string InferRelationships comes from the New field.
        /// InferRelationshipsWithAI keeps its own name.
        /// </summary>
        public string InferRelationships = "InterRelationShip";
        public string InferRelationshipsNew = "InferRelationships";
        public string InferRelationshipsWithAI = "InferRelationshipsWithAI";
        public string RelationshipManager = "RelationshipManager";
        public string ViewOptionsManager = "ViewOptionsManager";
        /// <summary>
        /// The info icons cross over: Info16 holds Information while InfoIcon16 holds Info16.
        /// InfoIcon and InfoIconHighlighted hold underscored values with -dark partners. The later
        /// field Info_icon_highlighted holds the same string as InfoIconHighlighted.
        /// </summary>
        public string Info16 = "Information";
        public string InfoIcon = "Info_icon";
        public string InfoIconDark = "Info_icon-dark";
        public string InfoIcon16 = "Info16";
        public string InfoIconHighlighted = "Info_icon_highlighted";
        public string InfoIconHighlightedDark = "Info_icon_highlighted-dark";
        public string Item16 = "Item16";
        public string SelmerelNorthStarCommandIcon = "SelmerelNorthStarCommandIcon";
        public string SelmerelNorthStarProjectCommandIcon = "SelmerelNorthStarProjectCommandIcon";
        /// <summary>
        /// LoadExistingLayout and LoadLayoutFromJson hold their own names. AIProgressWindowIcon
        /// holds AIPoweredDataExtraction, which shares no words with the identifier beyond AI.
        /// </summary>
        public string LoadExistingLayout = "LoadExistingLayout";
        public string LoadLayoutFromJson = "LoadLayoutFromJson";
        public string AIProgressWindowIcon = "AIPoweredDataExtraction";
        /// <summary>
        /// The four Item check-in fields hold their own names. ItemCheckedOutByOther16 is distinct
        /// from ItemCheckedOut16.
        /// </summary>
        public string ItemAdd16 = "ItemAdd16";
        public string ItemCheckedIn16 = "ItemCheckedIn16";
        public string ItemCheckedOut16 = "ItemCheckedOut16";
        public string ItemCheckedOutByOther16 = "ItemCheckedOutByOther16";

        /// <summary>
        /// JSONBody keeps upper-case JSON in its value, while JsonFile holds lower-case json, so
        /// the two follow different case conventions.
        /// </summary>
        public string Join = "Join";
        public string JSONBody = "JSONBody";
        public string JsonFile = "json";

        public string KeepLocalVersion16 = "KeepLocalVersion16";
        public string KeyConflicts = "KeyConflicts";
        public string KeyIdentified = "KeyIdentified";
        public string KeyNotIdentified = "KeyNotIdentified";
        public string KeyPlaceHolder = "KeyPlaceHolder";
        public string KeyWithCross = "KeyWithCross";

        public string LayoutFromSpec16 = "LayoutFromSpec16";
        /// <summary>
        /// left16 holds Left and right16 holds Right, capitalized in the value though not in the
        /// identifier. Their Rm variants hold Rm_Left and Rm_Right.
        /// </summary>
        public string left16 = "Left";
        public string RmLeft16 = "Rm_Left";
        /// <summary>
        /// LicenseManager holds license_manager, in snake case like ResetPassword's reset_password.
        /// </summary>
        public string LicenseManager = "license_manager";
        public string Lineage16 = "Lineage";
        public string LinearRegressionIcon = "LinearRegression1";
        /// <summary>
        /// LineComment16 holds ShowRefAliasLable, whose words do not match the identifier's. To
        /// trace where that string comes from, search for the value rather than the field name.
        /// </summary>
        public string LineComment16 = "ShowRefAliasLable";
        /// <summary>
        /// Link16 holds Link and LinkStraight16 holds LinkStraight, while Linked16 keeps its
        /// suffix. RLink16 further down holds LinkNodes.
        /// </summary>
        public string Link16 = "Link";
        public string Linked16 = "Linked16";
        public string LinkedIn16 = "LinkedIn16";
        public string LinkStraight16 = "LinkStraight";
        public string LiveShareDashboard = "LiveShareDashboard";
        public string LLMGenerate = "LLMGenerate";
        /// <summary>
        /// LoadSettings holds Load_Settings and the singular LoadSetting50 holds LoadSetting50; the
        /// two are distinct.
        /// </summary>
        public string LoadSettings = "Load_Settings";
        public string LogFile = "LogFile";
        public string LogFileDataQualityObject = "LogFileDataQualityObject";
        /// <summary>
        /// LoginUser holds LoginNew and LogoutUser holds LogoutNew. Login and Logout further down
        /// hold Login_New and Logout_New, so the two pairs differ only by the underscore.
        /// </summary>
        public string LoginUser = "LoginNew";
        public string LogoutUser = "LogoutNew";
        public string lookup16 = "lookup16";
        public string Loop16 = "Loop16";

        public string ManageSubmission = "ManageSubmission";
        public string ManyToOne16 = "ManyToOne16";
        public string MapDestNode = "MapDestNode";
        public string Mapping = "Mapping";
        public string DataModelMappings16 = "DataModelMappings16";
        public string MapSourceNode = "MapSourceNode";
        /// <summary>
        /// The match fields each name a kind of text: MatchAlpha16 holds Alpha, MatchAlphaNumeric16
        /// holds AlphaNumeric, MatchNumeric16 holds Numeric and MatchNonBlank16 holds NonBlank.
        /// MatchBlank16 breaks the pattern and holds Whitespace, not Blank.
        /// </summary>
        public string MatchAlpha16 = "Alpha";
        public string MatchAlphaNumeric16 = "AlphaNumeric";
        public string MatchBlank16 = "Whitespace";
        public string MatchNonBlank16 = "NonBlank";
        public string MatchNumeric16 = "Numeric";
        public string MaximizeCanvas = "MaximizeCanvas";
        public string Merge = "Merge";
        public string MergeTool16 = "MergeTool16";
        /// <summary>
        /// MethodDelete through MethodPut put the verb second and hold their own names. They form
        /// one more family of verb values alongside the xMethod and XRequest fields.
        /// </summary>
        public string MethodDelete = "MethodDelete";
        public string MethodGet = "MethodGet";
        public string MethodPatch = "MethodPatch";
        public string MethodPost = "MethodPost";
        public string MethodPut = "MethodPut";
        /// <summary>
        /// BeautifyJson, MinifyJson and VerifyJson are three independent values.
        /// </summary>
        public string MinifyJson = "MinifyJson";
        public string ModelComparisonAnalysisIcon = "ModelComparisonAnalysis";
        public string MongoDb = "MongoDb";
        public string MonitorGrid16 = "MonitorGrid16";
        /// <summary>
        /// MonitoringDashboard holds Monitoring_Dashboard, with an underscore that the identifier
        /// lacks.
        /// </summary>
        public string MonitoringDashboard = "Monitoring_Dashboard";
        public string MoveItem12 = "MoveItem12";
        public string MultiColumnLookup16 = "MultiColumnLookup16";
        public string MultipleTables16 = "MultipleTables16";
        public string MySQL16 = "MySQL16";

        public string newendpointicon = "newendpointIcon";
        /// <summary>
        /// NewQuery16 and SQL16 both hold sql, so they return the same value.
        /// </summary>
        public string NewQuery16 = "sql";
        /// <summary>
        /// Next16 holds Forward and Previous16 holds Backward. The FV_ variants add a prefix
        /// (FV_Forward, FV_Backward). The Mac variants append Dark or Light and then Mac, as in
        /// ForwardDarkMac.
        /// </summary>
        public string Next16 = "Forward";
        public string ForwardDarkMac = "ForwardDarkMac";
        public string ForwardLightMac = "ForwardLightMac";
        public string BackwardDarkMac = "BackwardDarkMac";
        public string BackwardLightMac = "BackwardLightMac";

        public string FV_Next16 = "FV_Forward";
        /// <summary>
        /// NextGraph16 and PreviousGraph16 keep their names, unlike Next16 and Previous16.
        /// </summary>
        public string NextGraph16 = "NextGraph16";
        public string NoAuthRequired = "No_Authentication_Required";
        public string Normalize = "Normalize";
        public string nosort16 = "nosort16";
        /// <summary>
        /// FieldVerificationNoError holds its own name, but FieldVerificationError holds
        /// FieldVerificationWarning and StartFieldVerification holds FieldVerification. These
        /// verification fields must be matched by value.
        /// </summary>
        public string FieldVerificationNoError = "FieldVerificationNoError";

        public string ObjectMapDest16 = "ObjectMapDest16";
        public string ObjectMapSource16 = "ObjectMapSource16";
        public string ODBC16 = "ODBC16";
        public string Off = "Off";
        public string OK16 = "OK16";
        public string Olap = "Olap";

        /// <summary>
        /// OneToMany16, OneToOne16 and ManyToOne16 hold their own names. They are three separate
        /// literals.
        /// </summary>
        public string OneToMany16 = "OneToMany16";
        public string OneToOne16 = "OneToOne16";
        public string OopsLogo = "OopsLogo";
        /// <summary>
        /// Open16_Image and OpenFolder16 both hold Open, whereas OpenFolder holds OpenFolder.
        /// OpenFolder16's value is therefore not OpenFolder's value with a suffix.
        /// </summary>
        public string Open16_Image = "Open";
        public string OpenFolder = "OpenFolder";
        public string OpenFolder16 = "Open";
        public string OpenFromSourceControl16 = "OpenFromSourceControl16";
        public string OPERATOR = "OPERATOR";
        /// <summary>
        /// Options16 holds Options and ReportOptions16 holds ReportOptions; both drop the suffix.
        /// </summary>
        public string Options16 = "Options";
        public string ReportOptions16 = "ReportOptions";
        public string Oracle16 = "Oracle16";
        public string Outdent16_Image = "IndentDecrease";
        public string OverwriteLocalItem16 = "OverwriteLocalItem16";

        public string Parameters = "Parameters";
        public string Parent = "parent";
        public string ParentJob = "ParentJob";
        public string ParquetFile = "parquet";
        public string Paste16 = "Paste16";
        public string PatchMethod = "patchMethod";
        public string PatchReq = "PatchRequest11";
        public string PatchRequest = "PatchRequest";
        public string PatternProperty = "patternporperty";
        public string PauseLogs = "PauseLogs";
        public string PdfFile = "Pdf";
        /// <summary>
        /// PermissionNo and PermissionYes are the two permission values. YesNoImg further down is a
        /// separate entry.
        /// </summary>
        public string PermissionNo = "PermissionNo";
        public string PermissionYes = "PermissionYes";
        public string PickTablePage = "PickTablePage";
        /// <summary>
        /// PictureBoxSendEmail holds pictureBoxSendEmail, and PictureBoxShowDetails holds
        /// pictureBoxShowDetail, without the final s of its identifier.
        /// </summary>
        public string PictureBoxSendEmail = "pictureBoxSendEmail";
        public string PictureBoxShowDetails = "pictureBoxShowDetail";
        public string Plugin16 = "Plugin16";
        public string MoveNodes = "MoveNodes";
        public string PostMethod = "postMethod";
        public string POSTReq = "PostRequest11";
        public string PostRequest = "PostRequest";
        public string PowerBI16 = "PowerBI16";
        /// <summary>
        /// PreviewData16 holds PreviewData and RmPreviewData16 holds Preview. PreviewDataField16,
        /// PreviewDest16 and PreviewSource16 keep their suffix.
        /// </summary>
        public string PreviewData16 = "PreviewData";
        public string RmPreviewData16 = "Preview";
        public string PreviewDataField16 = "PreviewDataField16";
        public string PreviewDest16 = "PreviewDest16";
        public string PreviewRawData = "PreviewRawData";
        public string PreviewSource16 = "PreviewSource16";
        public string Previous16 = "Backward";
        public string FV_Previous16 = "FV_Backward";
        public string PreviousGraph16 = "PreviousGraph16";
        public string Print16 = "Print";
        /// <summary>
        /// PrnFile holds prn1, with a trailing 1 that the other lower-case file-type values lack.
        /// </summary>
        public string PrnFile = "prn1";
        public string progress = "progress";
        /// <summary>
        /// Project holds Project, Project16 holds ProjectNew, and ProjectFile further down holds
        /// ProjectFile. All three are distinct values.
        /// </summary>
        public string Project = "Project";
        public string Project16 = "ProjectNew";
        public string ProjectDocumentation = "ProjectDocumentation";
        public string Properties = "Properties";
        public string Properties16 = "Properties16";
        public string PutMethod = "putMethod";
        public string PuTReq = "PutRequest11";
        public string PutRequest = "PutRequest";

        public string QueryParamImg = "queryParam";
        /// <summary>
        /// QueryStrFilter holds RtFilter and QueryStrSort holds RtSort. The Rt prefix appears in
        /// neither identifier.
        /// </summary>
        public string QueryStrFilter = "RtFilter";
        public string QueryStrSort = "RtSort";
        public string Quickbooks16 = "Quickbooks16";

        /// <summary>
        /// Redo16 and Undo16 hold Redo and Undo, with Rm_ variants in RmRedo16 and RmUndo16.
        /// Undo16_Image is a third undo value, Undo16.Image.
        /// </summary>
        public string Redo16 = "Redo";
        public string RmRedo16 = "Rm_Redo";
        /// <summary>
        /// Refresh16 holds Refresh2. ContainerRefresh and VisualizeCommandRefresh are separate
        /// refresh values.
        /// </summary>
        public string Refresh16 = "Refresh2";
        public string RegEx16 = "RegEx16";
        public string Regionleft = "RegionLeft";
        public string RegionRight = "RegionRight";
        public string RegisterUser = "RegisterUser";
        /// <summary>
        /// Remove holds Cross while Remove16 holds Remove16, so the two remove fields have entirely
        /// different values.
        /// </summary>
        public string Remove = "Cross";
        public string Remove16 = "Remove16";
        public string RemoveAllDeployments = "RemoveAllDeployments";
        public string RemoveDatabase16 = "removeDatabase16";
        public string RemoveRule = "RemoveRule";
        public string Rename16 = "rename16";
        public string Replace = "Replace";
        /// <summary>
        /// ReportMinerFile holds Report, and ReportModelFile further down holds DataModelFile.
        /// ReportMiningDefinition16 keeps its name.
        /// </summary>
        public string ReportMinerFile = "Report";
        public string ReportMiningDefinition16 = "ReportMiningDefinition16";
        public string Repository16 = "EdiRepository";
        public string RequestInfoImg = "RequestInfoImg";
        /// <summary>
        /// Rerun holds reRun and Reverse holds reverse; both values start with a lower-case letter.
        /// </summary>
        public string Rerun = "reRun";
        public string ResetPassword = "reset_password";
        public string ResizeCanvas = "ResizeCanvas";
        public string ResizeCanvas1 = "ResizeCanvas1";
        public string ResizeCard = "ResizeCard";
        public string ResponseInfoImg = "ResponseInfoImg";
        /// <summary>
        /// The REST fields mix styles. REST_Referenced keeps the upper-case prefix and the
        /// underscore, while RestInputReferenced and RestOutputReferenced use mixed-case Rest.
        /// </summary>
        public string REST_Referenced = "REST_Referenced";
        public string RestConnection = "RestConnection";
        public string RestHandler = "RestHandler";
        public string RestInputReferenced = "RestInputReferenced";
        public string RestOutputReferenced = "RestOutputReferenced";
        public string RestParameterProperty = "RestParameterProperty";
        public string RestPath = "RestPath";
        public string ResumeJob = "ResumeJob";
        public string ResumeLogs = "ResumeLogs";
        public string Reverse = "reverse";
        /// <summary>
        /// ReverseEngineer and ReverseEngineerNew hold the same string, ReverseEngineer, so either
        /// identifier yields it. DataVault sits between them with its own value.
        /// </summary>
        public string ReverseEngineer = "ReverseEngineer";
        public string DataVault = "DataVault";
        public string ReverseEngineerNew = "ReverseEngineer";
        public string right16 = "Right";
        public string RmRight16 = "Rm_Right";
        public string RLink16 = "LinkNodes";
        public string RMIcon = "RM-icon";
        public string DPIcon = "DataPrep-Icon";
        public string DocspireIcon = "Docspire-Icon";
        /// <summary>
        /// RmDataflow16 holds Rm_OpenDataflow, adding Open to the value.
        /// </summary>
        public string RmDataflow16 = "Rm_OpenDataflow";
        public string RoleList = "RoleList";
        /// <summary>
        /// RoleResourcePathImage holds whitebg, a value that shares no words with its identifier.
        /// </summary>
        public string RoleResourcePathImage = "whitebg";
        public string Roles = "Roles";
        public string ROOT = "ROOT";
        public string RootNode = "RootNode";
        public string RtfFile = "Rtf";
        public string Rule16 = "Rule16";
        /// <summary>
        /// RuleElement16 holds Tag, while RuleSubElement16 keeps its name.
        /// </summary>
        public string RuleElement16 = "Tag";
        public string RuleObject16 = "RuleObject16";
        public string RuleObjectAppend16 = "RuleObjectAppend16";
        public string RuleObjectCollection16 = "RuleObjectCollection16";
        /// <summary>
        /// RuleObjectCollection16 and RuleReferencedObject16 each have Orange and Yellow variants
        /// whose values append the colour after 16.
        /// </summary>
        public string RuleObjectCollection16Orange = "RuleObjectCollection16Orange";
        public string RuleObjectCollection16Yellow = "RuleObjectCollection16Yellow";
        public string RuleParentObject16 = "RuleParentObject16";
        public string Ruler16 = "Ruler16";
        public string RuleReferencedObject16 = "RuleReferencedObject16";
        public string RuleReferencedObject16Orange = "RuleReferencedObject16Orange";
        public string RuleReferencedObject16Yellow = "RuleReferencedObject16Yellow";
        public string Rules16 = "Rules16";
        public string RuleSubElement16 = "RuleSubElement16";
        public string Run16 = "Run16";
        /// <summary>
        /// RmRun16 holds Rm_RunExportSetting and RmRemoveExportSetting holds
        /// Rm_RemoveExportSetting. Both match the pattern of RmEdit16's Rm_EditExportSetting.
        /// </summary>
        public string RmRun16 = "Rm_RunExportSetting";
        public string RmRemoveExportSetting = "Rm_RemoveExportSetting";
        public string RunAll16 = "RunAll16";
        public string RunAllPushdown16 = "RunAllPushdown16";
        public string RunPushdown16 = "RunPushdown16";
        public string RunTestCase = "RunTestCase";
        public string RunTestCases = "RunTestCases";
        /// <summary>
        /// RunVirtualCustom holds DeployVirtualDM, whose words differ from the identifier's.
        /// </summary>
        public string RunVirtualCustom = "DeployVirtualDM";

        public string SafeMode = "SafeMode";
        public string Salesforce16 = "Salesforce16";
        public string SapBapi = "SAP_Erp";
        public string SapErp = "SAP-ERP";
        /// <summary>
        /// SftpIcon holds sftp-cloud and FtpCloud holds ftp-cloud, so the two values differ only in
        /// the leading s.
        /// </summary>
        public string SftpIcon = "sftp-cloud";
        public string SapErpConnection = "SapConnectionIcon";
        /// <summary>
        /// Save16_Image holds Save16.Image, Save16BY16 holds SaveResized and SaveAll16_Image holds
        /// SaveAll. None of the three is built from another.
        /// </summary>
        public string Save16_Image = "Save16.Image";
        public string Save16BY16 = "SaveResized";
        public string SaveAll16_Image = "SaveAll";
        public string SaveCapi = "SaveCapi";
        public string SavePerm = "SavePerm";
        /// <summary>
        /// Schedule20By20 holds ScheduleIcon20, ScheduleIcon holds ScheduleIcon and Task16 holds
        /// Schedule. Schedule50 and JobScheduler are further, separate values.
        /// </summary>
        public string Schedule20By20 = "ScheduleIcon20";
        public string ScheduleIcon = "ScheduleIcon";
        public string ScheduleTask = "ScheduleTask";
        /// <summary>
        /// Schema16 holds XSD, which is also the stem of XSD50's value.
        /// </summary>
        public string Schema16 = "XSD";
        public string Script = "DatabaseScript";
        public string SearchResults = "SearchResults";
        public string Security = "Security";
        /// <summary>
        /// Security, Security20By20 and Security24by24 hold Security, Security20 and
        /// Security24by24. Only the 24 variant keeps the by in its value.
        /// </summary>
        public string Security20By20 = "Security20";
        public string Security24by24 = "Security24by24";
        public string Select = "select";
        public string SelectAll = "SellectAll";
        public string SelectAll16 = "SelectAll16";
        public string SelectedMapDestNode = "SelectedMapDestNode";
        public string SelectedMapSourceNode = "SelectedMapSourceNode";
        /// <summary>
        /// SelectMultipleEntities holds SelectMultipleEntities1, and ShowDiagramOverview holds
        /// Show-Diagram-Overview with hyphens.
        /// </summary>
        public string SelectMultipleEntities = "SelectMultipleEntities1";
        public string ShowDiagramOverview = "Show-Diagram-Overview";
        public string SelfIdentifuingRelationship = "SelfIdentifuingRelationship";
        public string SelfIdentifuingRelationship96 = "SelfIdentifuingRelationship96";
        public string SelfReferencing16 = "AddSelfRefernce";
        /// <summary>
        /// SeqNumber holds Sequence.
        /// </summary>
        public string SeqNumber = "Sequence";
        public string Server16 = "Server16";
        public string ServerConfigure = "ServerConfigure";
        public string ServerConnect16 = "ServerConnect16";
        public string ServerDetails = "ServerDetails";
        public string ServerDisconnect16 = "ServerDisconnect16";
        /// <summary>
        /// ServerDriveIcon holds serverDrive, ServerLog holds serverLog and ServerProfile holds
        /// serverProfile, all with a lower-case first letter. AddNewServerProfile holds its own
        /// mixed-case name.
        /// </summary>
        public string ServerDriveIcon = "serverDrive";
        public string ServerGroup16 = "ServerGroup16";
        public string ServerLog = "serverLog";
        public string ServerProfile = "serverProfile";
        public string Services_Image = "Services.Image";
        /// <summary>
        /// The DocumentSearchSettingProperties field further down holds the same string as this
        /// one, Settings18. SettingsNew holds EntitySetting.
        /// </summary>
        public string Settings18 = "Settings18";
        public string SettingsNew = "EntitySetting";
        public string SharedAction = "SharedAction";
        public string Sharepoint = "sharepoint";
        public string Shortcut10 = "Shortcut10";
        public string ShowAllJobs = "ShowAllJobs";
        /// <summary>
        /// ShowCacheSchedules holds VMScheduleNew, the same string as the VMScheduleNew field
        /// further down.
        /// </summary>
        public string ShowCacheSchedules = "VMScheduleNew";
        public string ShowDataType16 = "ShowDataType";
        public string ShowDateRelationships = "ShowDateRelationships";
        public string showdetail = "showdetail";
        public string ShowLines16 = "ShowLines16";
        public string ShowTrace = "ShowTrace";
        public string Singleton16 = "Singleton16";
        public string Skipped = "Skipped";
        /// <summary>
        /// Sort holds Sort, sort16 holds sort16 and SortIcon holds Sort16. The values of sort16 and
        /// SortIcon differ only in the case of the first letter, so any comparison that ignores
        /// case treats them as equal.
        /// </summary>
        public string Sort = "Sort";
        public string sort16 = "sort16";
        public string SortIcon = "Sort16";
        public string SortOrder16 = "SortOrder16";
        public string Source16 = "Source16";
        public string SourceControl16 = "SourceControl16";
        public string SourceRules16 = "SourceRules16";
        public string Spacer16 = "Spacer16";
        public string SQL16 = "sql";
        public string SqlMap16 = "SqlMap16";
        public string SQLPreview16 = "SQLPreview16";
        public string StaleJobsDelete = "StaleJobsDelete";
        public string StartJobAction = "StartJobAction";
        public string StartServer16 = "StartServer16";
        public string StartupPage = "StartupPage";
        public string Statistics = "Statistics";
        public string StatsDest16 = "StatsDest16";
        public string StatsSource16 = "StatsSource16";
        /// <summary>
        /// Stop16 holds Stop, while StopServer16 keeps its suffix and DataPrepStop36x36 holds
        /// DP_Stop_36x36.
        /// </summary>
        public string Stop16 = "Stop";
        public string StopServer16 = "StopServer16";
        /// <summary>
        /// Subflow16 holds Subflow and Workflow16 holds Workflow, while SubflowInput16 keeps its
        /// suffix. SubflowFile and WorkflowFile further down are separate values.
        /// </summary>
        public string Subflow16 = "Subflow";
        public string SubflowInput16 = "SubflowInput16";
        public string Success = "Success";
        public string Sybase16 = "Sybase16";
        public string SyncOptions16 = "SyncOptions16";
        /// <summary>
        /// SyncSettings holds GenerateLoadFiles, which shares no words with the identifier.
        /// </summary>
        public string SyncSettings = "GenerateLoadFiles";

        public string Table = "Table";
        public string Table_Image = "Table.Image";
        public string TakeServerVersion16 = "TakeServerVersion16";
        public string Task16 = "Schedule";
        public string TextFile16 = "TextFile";
        public string TextSplitter = "TextSplitter";
        public string ThisPCIcon = "thisPC";
        /// <summary>
        /// TimeSeriesDiagnosticsIcon holds TimeSeriesDiagnostics and TimeSeriesPlot holds the
        /// plural TimeSeriesPlots. TimeSeriesSmoothing holds a value with entirely different words.
        /// </summary>
        public string TimeSeriesDiagnosticsIcon = "TimeSeriesDiagnostics";
        public string TimeSeriesPlot = "TimeSeriesPlots";
        public string TimeSeriesSmoothing = "Forcasting";
        /// <summary>
        /// The toast-notification fields hold their own names. They cover close (with a small
        /// variant), background, error, success, warning, info and update.
        /// </summary>
        public string ToastNotificationClose = "ToastNotificationClose";
        public string ToastNotificationCloseSmall = "ToastNotificationCloseSmall";
        public string ToastNotificationBackground = "ToastNotificationBackground";
        public string ToastNotificationError = "ToastNotificationError";
        public string ToastNotificationSuccess = "ToastNotificationSuccess";
        public string ToastNotificationWarning = "ToastNotificationWarning";
        public string ToastNotificationInfo = "ToastNotificationInfo";
        public string ToastNotificationUpdate = "ToastNotificationUpdate";
        public string ToolbarOptions = "ToolbarOptions";
        public string ToogleView = "toogleView";
        public string ToogleView20By20 = "toogleView20";

        public string TraceOutput16 = "TraceOutput16";
        public string TrainingProperties = "TrainingProperties";
        public string Transfer16 = "Transfer16";
        public string TransferDelete16_Image = "TransferDelete16.Image";
        public string TransferNew16 = "TransferNew16";
        public string Transformation = "Transformation";
        /// <summary>
        /// TreeLayoutShow and TreeLayoutHide are a matched pair. CollapseTree further down holds
        /// collapse_tree, in snake case.
        /// </summary>
        public string TreeLayoutShow = "TreeLayoutShow";
        public string TreeLayoutHide = "TreeLayoutHide";
        public string Twitter16 = "Twitter16";
        public string TxtFile = "txt";

        public string Uncomment16_Image = "UnCommentSelection";
        public string Undo16 = "Undo";
        public string RmUndo16 = "Rm_Undo";
        public string Undo16_Image = "Undo16.Image";
        public string Union = "Union";
        /// <summary>
        /// UnknownFileType16 holds File, the stem that File36x36 extends as File-36X36.
        /// </summary>
        public string UnknownFileType16 = "File";
        public string UpArrow16 = "UpArrow16";
        public string UpgradeCluster16 = "UpgradeClusterDatabase";
        public string UploadSubmission = "uploadSubmission";
        /// <summary>
        /// UploadOnCloud and UploadFolderOnCloud keep their names, while UploadSubmission holds
        /// uploadSubmission.
        /// </summary>
        public string UploadOnCloud = "UploadOnCloud";
        public string UploadFolderOnCloud = "UploadFolderOnCloud";
        public string UriParamImg = "UriParam";
        public string User = "User";
        public string User16 = "User16";
        /// <summary>
        /// UserList holds userList and UserPortal holds userPortal, while User and User16 hold
        /// their own names.
        /// </summary>
        public string UserList = "userList";
        public string UserPortal = "userPortal";

        /// <summary>
        /// VectorDBDest and VectorDBLookUp keep their names. VectorDbTabIcon further down holds
        /// VectorDBTabIcon, with DB upper-case in the value.
        /// </summary>
        public string VectorDBDest = "VectorDBDest";
        public string VectorDBLookUp = "VectorDBLookUp";
        public string Verb = "verb";
        public string VerificationForForwardEngineer = "VerificationForForwardEngineer";
        public string Verify16 = "Verify16";
        public string VerifyJson = "VerifyJson";
        public string VerifyPushdown16 = "VerifyPushdown16";
        public string ViewAtEntityLevel = "ViewAtEntityLevel";
        public string ViewDeployment = "ViewDeployment";
        public string ViewEntityAndAllElements = "ViewEntityAndAllElements";
        public string ViewEntityAndKeys = "ViewEntityAndKeys";
        public string ViewHistory16 = "ViewHistory16";
        public string ViewPendingChanges16 = "ViewPendingChanges16";
        public string ViewStats = "ViewStats";
        public string ViewSwaggerUI = "Copy_Swagger_URL";

        public string VisualizationDashboard = "VisualizationDashboard";
        /// <summary>
        /// Most VisualizeCommand fields hold their own names, but four hold DataPrep-based values.
        /// ExpandView holds DataPrep_ExpandedView, GlobalView holds DataPrep_GlobalView,
        /// LineBarToggle holds DataPrepLineBarToggle and TileStackToggle holds
        /// DataPrepTileStackToggle.
        /// </summary>
        public string VisualizeCommandExpandView = "DataPrep_ExpandedView";
        public string VisualizeCommandGlobalView = "DataPrep_GlobalView";
        public string VisualizeCommandLineBarToggle = "DataPrepLineBarToggle";
        public string VisualizeCommandRefresh = "VisualizeCommandRefresh";
        public string VisualizeCommandScaleAxes = "VisualizeCommandScaleAxes";
        public string VisualizeCommandShowHideLegends = "VisualizeCommandShowHideLegends";
        public string VisualizeCommandTileStackToggle = "DataPrepTileStackToggle";
        public string VisualizeCommandToggleAxisLabels = "VisualizeCommandToggleAxisLabels";
        public string VisualizeCommandToggleDataLabels = "VisualizeCommandToggleDataLabels";
        public string VisualizeCommandToggleLegends = "VisualizeCommandToggleLegends";
        public string VisualizeCommandTogglePlotLabels = "VisualizeCommandTogglePlotLabels";
        public string VisualizeCommandToggleXAxisLabels = "VisualizeCommandToggleXAxisLabels";
        public string VisualizeCommandToggleYAxisLabels = "VisualizeCommandToggleYAxisLabels";
        public string VisualizeCommandToggleZoom = "VisualizeCommandToggleZoom";
        public string VisualizeCommandUnselectAllLegends = "VisualizeCommandUnselectAllLegends";
        /// <summary>
        /// VMDeployment holds VMDeploymentNew. VMDeployment2 holds AddDeployment, which is the
        /// AddDeployment field's identifier but not its value.
        /// </summary>
        public string VMDeployment = "VMDeploymentNew";
        public string VMDeployment2 = "AddDeployment";
        public string VMScheduleNew = "VMScheduleNew";

        public string Warning12 = "Warning12";
        public string Warning16 = "Warning16";
        public string Warnings = "Warnings";
        public string Watch16 = "Watch16";
        public string WhereClause16 = "WhereClause16";
        /// <summary>
        /// WhiteBackGroundCircle and the later WhiteBackgroundCircle differ only in the case of G.
        /// C# treats them as two fields, and both hold WhiteBackgroundCircle.
        /// </summary>
        public string WhiteBackGroundCircle = "WhiteBackgroundCircle";
        public string Windows16 = "Windows16";
        public string Workflow16 = "Workflow";

        /// <summary>
        /// Xhtml holds Xhtml while XHTML50 holds XHTML50. XmlFile holds xml and XmlFile16 holds
        /// XMLFile, so these entries vary in case.
        /// </summary>
        public string Xhtml = "Xhtml";
        public string XlsFile = "xls";
        public string XlsxFile = "xlsx";
        public string XmlElement16 = "XmlElement16";
        public string XmlFile = "xml";
        public string XmlFile16 = "XMLFile";

        public string YesNoImg = "YesNoImg";

        public string ZoomIn16 = "ZoomIn16";
        public string ZoomOut16 = "ZoomOut16";
        /// <summary>
        /// StartFieldVerification holds FieldVerification, while StopFieldVerification keeps its
        /// name. The start value therefore lacks the word Start.
        /// </summary>
        public string StartFieldVerification = "FieldVerification";
        public string StopFieldVerification = "StopFieldVerification";
        /// <summary>
        /// DataflowFile, SubflowFile and WorkflowFile hold their own names, but ReportModelFile
        /// holds DataModelFile.
        /// </summary>
        public string DataflowFile = "DataflowFile";
        public string SubflowFile = "SubflowFile";
        public string WorkflowFile = "WorkflowFile";
        public string ReportModelFile = "DataModelFile";
        /// <summary>
        /// Catalog holds Catalog and CatalogArtifact holds ResourceCatalog. CatalogActive and
        /// CatalogInActive further down are separate state values.
        /// </summary>
        public string Catalog = "Catalog";
        public string CatalogArtifact = "ResourceCatalog";
        public string Glossary = "Glossary";

        public string CollapseSmall1 = "CollapseSmall";
        public string ExpandSmall1 = "ExpandSmall";

        /// <summary>
        /// Search and InActiveSearch are two separate search values. AdvancedSearchIcon holds
        /// AdvancedSearch, without Icon.
        /// </summary>
        public string Search = "Search";
        public string InActiveSearch = "InActiveSearch";
        /// <summary>
        /// DP_DeleteDataset and DP_DSBDeleteDataset carry the DP_ prefix in their identifiers as
        /// well as their values.
        /// </summary>
        public string DP_DeleteDataset = "DP_DeleteDataset";
        public string DP_DSBDeleteDataset = "DP_DSBDeleteDataset";

        /// <summary>
        /// LorlaviaMulti1 repeats LorlaviaMulti. Deployment1 resolves to "Deployment", which
        /// differs from Deployment's own "DeploymentNew".
        /// </summary>
        public string LorlaviaMulti1 = "LorlaviaMulti";
        public string Deployment1 = "Deployment";
        /// <summary>
        /// Pause holds Pause and is separate from PauseLogs.
        /// </summary>
        public string Pause = "Pause";
        public string Info_icon_highlighted = "Info_icon_highlighted";
        /// <summary>
        /// Tooltip_center and Tooltip_upper hold their identifiers, lower-case position word
        /// included.
        /// </summary>
        public string Tooltip_center = "Tooltip_center";
        public string Tooltip_upper = "Tooltip_upper";
        public string tutorial = "tutorial";
        public string readmore = "readmore";
        public string Function = "Function";
        public string WhiteBackgroundCircle= "WhiteBackgroundCircle";
        public string Dropdown = "Dropdown";
        /// <summary>
        /// ExpressionExcluded24 keeps its suffix. Expression16 and Expression24 are separate
        /// values.
        /// </summary>
        public string ExpressionExcluded24 = "ExpressionExcluded24";
        /// <summary>
        /// The 50-suffixed fields keep the suffix in their values and match their identifiers
        /// exactly. Two fields in this block carry no 50: Config, which holds lower-case config,
        /// and SharedActionFile.
        /// </summary>
        public string AnalyticsWorkBench50 = "AnalyticsWorkBench50";
        public string API50 = "API50";
        public string Config= "config";
        public string ConfigFile50= "ConfigFile50";
        public string DataFlow50 = "DataFlow50";
        public string DataModel50 = "DataModel50";
        public string DataModelMappings50 = "DataModelMappings50";
        public string DataPrep50 = "DataPrep50";
        public string EdiPartner50 = "EdiPartner50";
        public string EDIRepository50 = "EDIRepository50";
        public string LoadSetting50 = "LoadSetting50";
        public string ReportModel50 = "ReportModel50";
        public string RestTest50 = "RestTest50";
        public string Schedule50 = "Schedule50";
        public string SharedAction50 = "SharedAction50";
        public string SharedActionFile = "SharedActionFile";
        public string SQLQuery50 = "SQLQuery50";
        public string SubFlow50 = "SubFlow50";
        public string SynonyumDictionaryFile50 = "SynonyumDictionaryFile50";
        public string TXT50 = "TXT50";
        public string VirtualDataModel50 = "VirtualDataModel50";
        public string VisualizationDashboard50 = "VisualizationDashboard50";
        public string WorkFlow50 = "WorkFlow50";
        public string XHTML50 = "XHTML50";
        public string XML50 = "XML50";
        public string XSD50 = "XSD50";
        public string FieldVerificationError = "FieldVerificationWarning";
        /// <summary>
        /// The four boundary fields pair Ignore and Verify with Left and Right, and each value
        /// equals its name.
        /// </summary>
        public string IgnoreFieldLeftBoundary = "IgnoreFieldLeftBoundary";
        public string IgnoreFieldRightBoundary = "IgnoreFieldRightBoundary";
        public string VerifyFieldLeftBoundary = "VerifyFieldLeftBoundary";
        public string VerifyFieldRightBoundary = "VerifyFieldRightBoundary";
        public string DeployToServer = "DeployToServer";
        public string Authentication = "Authentication";
        public string CopyToClipBoard = "CopyToClipBoard";
        public string AddNewFile = "AddNewFile";

        public string AdvancedSearchIcon = "AdvancedSearch";
        public string CatalogActive = "CatalogActive";
        public string CatalogInActive = "CatalogInActive";
        /// <summary>
        /// The canvas colour fields hold hyphenated colour names. LinkWater, Nepal and SatinLenin
        /// carry -(Default) in their values, while WhiteRock carries (Default) after a space, so
        /// four values mark a default in two spellings. Iceberg holds IceBerg, with a capital B.
        /// </summary>
        public string LinkWater = "Link-Water-(Default)";
        public string Linen = "Linen";
        public string Iceberg = "IceBerg";
        public string Gallery = "Gallery";
        public string Frost = "Frost";
        public string Nepal = "Nepal-(Default)";
        public string JungleMist = "Jungle-Mist";
        public string GreenMist = "Green-Mist";
        public string FallGreen = "Fall-Green";
        public string AquaHaze = "Aqua-Haze";
        public string SatinLenin= "Satin-Linen-(Default)";
        public string PeriwinkleGray= "Periwinkle-Gray";
        public string MoonMist = "Moon-Mist";
        public string GrayNurse = "Gray-Nurse";
        public string Gin = "Gin";
        public string WhiteRock = "White-Rock (Default)";
        public string Harp = "Harp";
        public string Botticelli = "Botticelli";
        /// <summary>
        /// ChangeCanvasColor keeps its name, and ActionsNode holds Actions.
        /// </summary>
        public string ChangeCanvasColor = "ChangeCanvasColor";
        public string ActionsNode = "Actions";
        public string Lock12 = "Lock12";
        /// <summary>
        /// The whitespace and pattern option fields from AllWhiteSpaces to TrailingSpaces all hold
        /// their identifiers exactly, so each can be read directly from its name.
        /// </summary>
        public string AllWhiteSpaces = "AllWhiteSpaces";
        public string ExtraSpaceInsideText = "ExtraSpaceInsideText";
        public string FloatingFields = "FloatingFields";
        public string FloatingPattern= "FloatingPattern";
        public string LeadingSpace = "LeadingSpace";
        public string MultiColumn= "MultiColumn";
        public string PatternIsARegularExpression = "PatternIsARegularExpression";
        public string PatternIsCaseSensitive = "PatternIsCaseSensitive";
        public string Punctuations = "Punctuations";
        public string SpecificString= "SpecificString";
        public string TextQualifier = "TextQualifier";
        public string TrailingSpaces = "TrailingSpaces";
        /// <summary>
        /// The Rm region fields hold Rm_ values for the Record, Data, Collection and Append
        /// regions. Boolean, Integer, Real, String and Date each have a plain form and an Fx form;
        /// for example, RmInteger holds Rm_Integer and RmIntegerFx holds Rm_IntegerFx.
        /// </summary>
        public string RmRecordRegion = "Rm_RecordRegion";
        public string RmDataRegion = "Rm_DataRegion";
        public string RmCollectionRegion = "Rm_CollectionRegion";
        public string RmAppendRegion = "Rm_AppendRegion";
        public string RmBoolean = "Rm_Boolean";
        public string RmInteger = "Rm_Integer";
        public string RmReal = "Rm_Real";
        public string RmString = "Rm_String";
        public string RmDate = "Rm_Date";
        public string RmBooleanFx = "Rm_BooleanFx";
        public string RmIntegerFx = "Rm_IntegerFx";
        public string RmRealFx = "Rm_RealFx";
        public string RmStringFx = "Rm_StringFx";
        public string RmDateFx = "Rm_DateFx";
        public string RmCompositeField = "Rm_CompositeField";

        /// <summary>
        /// The arrow fields give Right and Left an Active and a Disabled state, each with a Small
        /// variant. That makes eight values, each equal to its name.
        /// </summary>
        public string RightArrowDisabled = "RightArrowDisabled";
        public string RightArrowDisabledSmall = "RightArrowDisabledSmall";
        public string RightArrowActive = "RightArrowActive";
        public string RightArrowActiveSmall = "RightArrowActiveSmall";
        public string LeftArrowDisabled = "LeftArrowDisabled";
        public string LeftArrowDisabledSmall = "LeftArrowDisabledSmall";
        public string LeftArrowActive = "LeftArrowActive";
        public string LeftArrowActiveSmall = "LeftArrowActiveSmall";
        /// <summary>
        /// ResetZoom holds ViewAll. ZoomInWorkbench and ZoomOutWorkbench keep their names and are
        /// distinct from ZoomIn16 and ZoomOut16.
        /// </summary>
        public string ResetZoom = "ViewAll";
        public string ZoomInWorkbench = "ZoomInWorkbench";
        public string ZoomOutWorkbench = "ZoomOutWorkbench";
        public string AIMatchIcon = "AIMatchIcon";
        public string AiAutoMapper = "AiAutoMapper";
        /// <summary>
        /// NotificationsControlNewNotification holds NotificationsControl's value with
        /// NewNotification appended.
        /// </summary>
        public string NotificationsControl = "NotificationsControl";
        public string NotificationsControlNewNotification = "NotificationsControlNewNotification";
        /// <summary>
        /// PerformDataPreparation holds the shorter PerformDataPrep, while
        /// CreateTableForDataPreparation keeps its full name.
        /// </summary>
        public string PerformDataPreparation = "PerformDataPrep";
        public string CreateTableForDataPreparation = "CreateTableForDataPreparation";
        public string ProjectFile = "ProjectFile";
        /// <summary>
        /// The project-explorer fields keep their names, except ProjectExplorerRefreshProject,
        /// which holds ProjectExplorerRefresh without the final Project.
        /// </summary>
        public string ProjectExplorerCloseProject = "ProjectExplorerCloseProject";
        public string ProjectExplorerVerifyAndBuild = "ProjectExplorerVerifyAndBuild";
        public string ProjectExplorerBuildArchive = "ProjectExplorerBuildArchive";
        public string ProjectExplorerReplaceParameterInfo = "ProjectExplorerReplaceParameterInfo";
        public string ProjectExplorerReplaceParameterValue = "ProjectExplorerReplaceParameterValue";
        public string ProjectExplorerRefreshProject = "ProjectExplorerRefresh";
        public string ProjectExplorerVerifyProject = "ProjectExplorerVerifyProject";
        public string ProjectExplorerProperties = "ProjectExplorerProperties";
        public string HtmlTransformation = "HtmlTransformation";
        public string LoadingGear = "LoadingGear";
        public string CloudConnection = "CloudConnector";
        /// <summary>
        /// CloudConnectionHighRes holds CloudStorageHighRes, while ApiConnectionHighRes and
        /// DatabaseConnectionHighRes keep their names.
        /// </summary>
        public string CloudConnectionHighRes = "CloudStorageHighRes";
        public string ApiConnectionHighRes = "ApiConnectionHighRes";
        public string DatabaseConnectionHighRes = "DatabaseConnectionHighRes";
        public string WindowsAuthenticationActivateUser = "WindowsAuthenticationActivateUser";
        public string WindowsAuthenticationDeactivateUser = "WindowsAuthenticationDeactivateUser";
        public string AzureAuthenticationActivateUser = "AzureAuthenticationActivateUser";
        public string AzureAuthenticationDeactivateUser = "AzureAuthenticationDeactivateUser";
        public string LorlaviaDeactivateUser = "LorlaviaDeactivateUser";
        public string ClearAllNotifications = "ClearAll";
        public string DocumentSearchSettingProperties = "Settings18";
        public string SearchSettingsTabIcon = "SearchSettingsTabIcon";
        public string DataFolderLocationTabIcon = "DataFolderLocation";
        public string DocSearchTabIcon = "DocSearch";
        public string VectorDbTabIcon = "VectorDBTabIcon";
        /// <summary>
        /// NewPdfIcon holds new-pdf, AiUser holds AIUser and ApiDeployment holds API-Deployment.
        /// Each differs from its identifier in case or punctuation.
        /// </summary>
        public string NewPdfIcon = "new-pdf";
        public string AiUser = "AIUser";
        public string SearchSetting = "SearchSetting";
        public string ApiDeployment = "API-Deployment";
        public string AddSetting = "AddSetting";
        /// <summary>
        /// SearchSettingLarge holds IDS-SearchSetting-Center and ImportDataSourceLarge holds
        /// Import-Data-Source; neither value contains Large. InformationPage holds
        /// InformationPageIcon.
        /// </summary>
        public string SearchSettingLarge = "IDS-SearchSetting-Center";
        public string ImportDataSourceLarge = "Import-Data-Source";
        public string InformationPage = "InformationPageIcon";
        public string JobScheduler = "JobScheduler";
        /// <summary>
        /// NewBot holds aibot and NewDelete holds Delete1, while Bot, Run, Score and the chat
        /// fields keep their names.
        /// </summary>
        public string NewBot= "aibot";
        public string NewDelete = "Delete1";
        public string Run = "Run";
        public string Score= "Score";
        public string AddIcon = "AddIcon";
        public string ImportIcon = "ImportIcon";
        public string SendPrompt= "SendPrompt";
        public string Bot = "Bot";
        public string Regenerate = "Regenerate";
        public string Sender= "Sender";

        /// <summary>
        /// AILookupIcon holds AILookup, and several database fields abbreviate their values.
        /// DatabaseDelete holds DatabaseDel, DataModelOperations holds DataModelOps,
        /// DetectForeignKey holds DetForKey and DetectPrimaryKey holds DetPriKey.
        /// IdentifyForeignKey and IdentifyPrimaryKey keep their full names.
        /// </summary>
        public string AILookupIcon = "AILookup";
        public string DatabaseCopy = "DatabaseCopy";
        public string DatabaseCopy16 = "DatabaseCopy16";
        public string DatabaseDelete = "DatabaseDel";
        public string DatabaseDelete16 = "DatabaseDel16";
        public string DataModelOperations = "DataModelOps";
        public string DetectForeignKey = "DetForKey";
        public string DetectPrimaryKey = "DetPriKey";
        public string IdentifyForeignKey = "IdentifyForeignKey";
        public string IdentifyPrimaryKey = "IdentifyPrimaryKey";
        public string ResolveConflicts = "ResolveConflicts";
        public string StartFieldProfiling = "StartFieldProfiling";
        public string ExportDatabase = "ExportDatabase1";
        public string ExportDatabase16 = "ExportDatabase16";
        public string ForwardEngineer2 = "ForEng";
        /// <summary>
        /// ImportFile and ImportFile16 keep their names and are separate from ImportFromCSV16 and
        /// the other ImportFrom fields.
        /// </summary>
        public string ImportFile = "ImportFile";
        public string ImportFile16 = "ImportFile16";
        public string ValidateReferentialIntegrity = "ValidateReferantialIntegrity";
        public string Help = "Help";
        public string Applied = "Applied";
        public string Generate2 = "Generate2";
        /// <summary>
        /// CollapseTree, Select_All and Deselect_All hold lower-case snake-case values:
        /// collapse_tree, select_all and deselect_all. These are distinct from SelectAll16 and
        /// DeselectAll16.
        /// </summary>
        public string CollapseTree = "collapse_tree";
        public string Select_All = "select_all";
        public string Deselect_All = "deselect_all";

        /// <summary>
        /// AddItem, AddItem2, EditItem and DeleteEntity also use snake case. AddItem2 holds
        /// add_item_2, with an underscore before the digit.
        /// </summary>
        public string AddItem = "add_item";
        public string AddItem2 = "add_item_2";
        public string EditItem = "edit_item";
        public string DeleteEntity = "delete_entity";
        public string BulkOperations = "BulkOperations";
        public string ChatLoadingIcon = "ChatLoadingIcon";
        /// <summary>
        /// ArrowDownOrangeIcon holds ArrowDownOrange, dropping Icon. SendChatTextIcon and
        /// SendChatTextIconDisabled keep their names.
        /// </summary>
        public string ArrowDownOrangeIcon = "ArrowDownOrange";
        public string SendChatTextIcon = "SendChatTextIcon";
        public string SendChatTextIconDisabled = "SendChatTextIconDisabled";
        public string UserIcon = "UserIcon";
        public string SelmerelAiAssistIcon = "SelmerelAIAssistIcon";
        public string ChatbotSkeletonLoader = "ChatbotSkeletonLoader";
        public string SelmerelAiAssistButtonIcon = "SelmerelAiAssistButtonIcon";
        public string EmailConnection = "EmailConnection";
        public string Warning = "Warning";

        public string AISchemaWizardIcon = "AISchemaWizardIcon";
        public string CompositeFieldComponent = "CompositeFieldComponent";

        /// <summary>
        /// Each AiFlow node field has an Icon partner whose value is the node value with Icon
        /// appended; for example, AiFlowLlm holds AiFlowLLM and AiFlowLlmIcon holds AiFlowLLMIcon.
        /// The node identifiers do not always match their values: AiFlowUserOutput holds
        /// AiFlowOutputMessage and AiFlowUserInput holds AiFlowInputMessage.
        /// </summary>
        public string AiFlowAction = "AiFlowAction";
        public string AiFlowCondition = "AiFlowCondition";
        public string AiFlowStart = "AiFlowStart";
        public string AiFlowEnd = "AiFlowEnd";
        public string AiFlowPython = "AiFlowPython";
        public string AiFlowLlm = "AiFlowLLM";
        public string AiFlowUserOutput = "AiFlowOutputMessage";
        public string AiFlowSwitch = "AiFlowSwitch";
        public string AiFlowUserInput = "AiFlowInputMessage";
        public string AiFlowError = "AiFlowError";
        public string AiFlowAgentState = "AiFlowAgentState";
        public string AiFlowTimer = "AiFlowTimer";
        public string AiFlowAgentOutput = "AiFlowAgentOutput";
        public string AiFlowParameters = "AiFlowParameters";
        public string AiFlowContext = "AiFlowContext";
        public string AiFlowAgent = "AiFlowAgent";
        public string AiFlowTestCases = "AiFlowTestCases";
        public string AiFlowAgentHandoff = "AiFlowAgentHandoff";
        public string AiFlowAnd = "AiFlowAnd";
        public string AiFlowOr = "AiFlowOr";
        public string AiFlowLoop = "AiFlowLoop";

        /// <summary>
        /// AiFlowMultiFieldUserInput holds AiFlowStructuredInput, and its Icon partner holds
        /// AiFlowStructuredInputIcon. The append-Icon rule holds here even though the identifier's
        /// words differ from the value's.
        /// </summary>
        public string AiFlowMultiFieldUserInput = "AiFlowStructuredInput";

        /// <summary>
        /// The Icon fields repeat the node list above, with AiFlowMultiFieldUserInputIcon placed
        /// after AiFlowUserInputIcon. Editing a node value without its Icon partner breaks the
        /// append-Icon pairing.
        /// </summary>
        public string AiFlowActionIcon= "AiFlowActionIcon";
        public string AiFlowConditionIcon= "AiFlowConditionIcon";
        public string AiFlowStartIcon= "AiFlowStartIcon";
        public string AiFlowEndIcon= "AiFlowEndIcon";
        public string AiFlowPythonIcon= "AiFlowPythonIcon";
        public string AiFlowLlmIcon= "AiFlowLLMIcon";
        public string AiFlowUserOutputIcon= "AiFlowOutputMessageIcon";
        public string AiFlowSwitchIcon= "AiFlowSwitchIcon";
        public string AiFlowUserInputIcon= "AiFlowInputMessageIcon";
        public string AiFlowMultiFieldUserInputIcon= "AiFlowStructuredInputIcon";
        public string AiFlowErrorIcon= "AiFlowErrorIcon";
        public string AiFlowAgentStateIcon= "AiFlowAgentStateIcon";
        public string AiFlowTimerIcon= "AiFlowTimerIcon";
        public string AiFlowAgentOutputIcon= "AiFlowAgentOutputIcon";
        public string AiFlowParametersIcon= "AiFlowParametersIcon";
        public string AiFlowContextIcon= "AiFlowContextIcon";
        public string AiFlowAgentIcon= "AiFlowAgentIcon";
        public string AiFlowTestCasesIcon= "AiFlowTestCasesIcon";
        public string AiFlowAgentHandoffIcon = "AiFlowAgentHandoffIcon";
        public string AiFlowAndIcon= "AiFlowAndIcon";
        public string AiFlowOrIcon= "AiFlowOrIcon";
        public string AiFlowLoopIcon= "AiFlowLoopIcon";

        /// <summary>
        /// ImportTemplate, ResolveTemplate, SaveTemplate and ResetPythonCode hold their own names.
        /// </summary>
        public string ImportTemplate = "ImportTemplate";
        public string ResetPythonCode = "ResetPythonCode";
        public string ResolveTemplate = "ResolveTemplate";
        public string SaveTemplate = "SaveTemplate";
        public string CreateNewChat = "CreateNewChat";
        public string ChatHistory = "ChatHistory";
        public string StopChat = "StopChat";
        /// <summary>
        /// Update and Update2 are separate values, and Connected and Disconnected are a pair of
        /// their own.
        /// </summary>
        public string Update = "Update";
        public string Update2 = "Update2";
        public string GettingStarted = "GettingStarted";
        public string Connected = "Connected";
        public string Disconnected = "Disconnected";
        /// <summary>
        /// The small and large pairs use underscored values: AiFlowIconSmall holds AiFlow_small,
        /// AiTemplateIconSmall holds Ai_Template_small and PromptAgentIconSmall holds
        /// Prompt_Agent_small, each with a _large partner. Icon appears in none of these values.
        /// </summary>
        public string AiFlowIconSmall = "AiFlow_small";
        public string AiFlowIconLarge = "AiFlow_large";
        public string AiTemplateIconSmall = "Ai_Template_small";
        public string AiTemplateIconLarge = "Ai_Template_large";
        public string PromptAgentIconSmall = "Prompt_Agent_small";
        public string PromptAgentIconLarge = "Prompt_Agent_large";
        /// <summary>
        /// AiToolFlow80 and AiToolFlow20 differ only in the number, which appears in both
        /// identifier and value.
        /// </summary>
        public string AiToolFlow80= "AiToolFlow80";
        public string AiToolFlow20= "AiToolFlow20";
        public string Tool= "Tool";
        /// <summary>
        /// VersionLight and VersionDark pair Light and Dark forms. Time, Accuracy and Cost hold
        /// their own names.
        /// </summary>
        public string VersionLight = "VersionLight";
        public string VersionDark = "VersionDark";
        public string Time = "Time";
        public string Accuracy = "Accuracy";
        public string Cost = "Cost";
        /// <summary>
        /// Expand holds expand and Collapse holds collapse, both lower-case, distinct from
        /// ExpandSmall, CollapseSmall and the other mixed-case expand and collapse values.
        /// </summary>
        public string Expand = "expand";
        public string Collapse = "collapse";
        public string ToolPlaceholderLarge = "ToolPlaceholderLarge";
        /// <summary>
        /// Login_Id and ChangePassword_New keep their names, while Login holds Login_New and Logout
        /// holds Logout_New.
        /// </summary>
        public string Login_Id = "Login_Id";
        public string Login= "Login_New";
        public string ChangePassword_New = "ChangePassword_New";
        public string Logout = "Logout_New";
        public string AiAgentCreation = "AiAgentCreation";
        public string AiAgentCreationIcon = "AiAgentCreationIcon";
        public string StartAgentArrowIcon = "StartAgentArrowIcon";
        public string StartAgentFromPreBuildTemp = "StartAgentFromPreBuildTemp";
        public string StartAgentFromScratch = "StartAgentFromScratch";
        public string StartAgentMagicIcon = "StartAgentMagicIcon";
        public string CreateNewToolIcon = "CreateNewToolIcon";
        public string CreateAiAgentIcon = "CreateAiAgentIcon";
        /// <summary>
        /// NoRecentAgentsIcon4x and NoAiToolsFlowIcon4x keep the 4x suffix in their values.
        /// </summary>
        public string NoRecentAgentsIcon4x = "NoRecentAgentsIcon4x";
        public string NoAiToolsFlowIcon4x = "NoAiToolsFlowIcon4x";
        public string DefaultToolIcon = "DefaultToolIcon";
        public string ClientContextToolIcon = "ClientContextToolIcon";
        public string ChatHistoryToolIcon = "ChatHistoryToolIcon";
        public string CatalogToolIcon = "CatalogToolIcon";
        public string AiFlowToolIcon = "AiFlowToolIcon";
        public string ActionTemplateToolIcon = "ActionTemplateToolIcon";
        public string Teams48x48 = "Teams48x48";
        public string Slack48x48 = "Slack48x48";
        public string Web48x48 = "Web48x48";
        /// <summary>
        /// The DataPrep sized fields hold DP_ values with _36x36 appended, with a lower-case x; for
        /// example, DataPrepJoin36x36 holds DP_Join_36x36. Fields with the same stem but no
        /// DataPrep prefix use other forms below, so Join36x36 holds Join36X36.
        /// </summary>
        public string DataPrepAddColumn36x36 = "DP_AddColumn_36x36";
        public string DataPrepAggregate36x36 = "DP_Aggregate_36x36";
        public string DataPrepDataCleanse36x36 = "DP_DataCleanse_36x36";
        public string DataPrepDeclareVariable36x36 = "DP_DeclareVariable_36x36";
        public string DataPrepDistinct36x36 = "DP_Distinct_36x36";
        public string DataPrepFilter36x36 = "DP_Filter_36x36";
        public string DataPrepFunction36x36 = "DP_Function_36x36";
        public string DataPrepJoin36x36 = "DP_Join_36x36";
        public string DataPrepLookup36x36 = "DP_Lookup_36x36";
        public string DataPrepModify36x36 = "DP_Modify_36x36";
        public string DataPrepMove36x36 = "DP_Move_36x36";
        public string DataPrepReadSource36x36 = "DP_ReadSource_36x36";
        public string DataPrepRename36x36 = "DP_Rename_36x36";
        public string DataPrepRoute36x36 = "DP_Route_36x36";
        public string DataPrepScriptPreview36x36 = "DP_ScriptPreview_36x36";
        public string DataPrepSelectColumn36x36 = "DP_SelectColumn_36x36";
        public string DataPrepSort36x36 = "DP_Sort_36x36";
        public string DataPrepStop36x36 = "DP_Stop_36x36";
        public string DataPrepUnion36x36 = "DP_Union_36x36";
        public string DataPrepUseDataset36x36 = "DP_UseDataset_36x36";
        public string DataPrepValidate36x36 = "DP_Validate_36x36";
        public string DataPrepWrite36x36 = "DP_Write_36x36";
        /// <summary>
        /// This block uses hyphenated values with an upper-case X, such as ChangeCase-36X36 and
        /// Find-and-Replace-36X36. Table36x36 and TableConnection36x36 are exceptions, holding
        /// Table36X36 and TableConnection36X36 with no hyphen.
        /// </summary>
        public string ChangeCase36x36 = "ChangeCase-36X36";
        public string ColumnExcept36x36 = "ColumnExcept-36X36";
        public string ComputeAll36x36 = "ComputeAll-36X36";
        public string ConcatenateColumn36x36 = "Concatenate-Column-36X36";
        public string DataSet36x36 = "DataSet-36X36";
        public string Delimited36x36 = "Delimited-36X36";
        public string Excel36x36 = "Excel-36X36";
        public string File36x36 = "File-36X36";
        public string FileSource36x36 = "FileSource-36X36";
        public string FindAndReplace36x36 = "Find-and-Replace-36X36";
        public string ProjectSource36x36 = "ProjectSource-36X36";
        public string RecordLog36x36 = "RecordLog-36X36";
        public string Remove36x36 = "Remove-36X36";
        public string ReplaceNullValues36x36 = "Replace-Null-Values-36X36";
        public string Source36x36 = "Source-36X36";
        public string Split36x36 = "Split-36X36";
        public string Stack36x36 = "Stack-36X36";
        public string Table36x36 = "Table36X36";
        public string TableConnection36x36 = "TableConnection36X36";
        public string Variable36x36 = "Variable-36X36";
        /// <summary>
        /// This block appends 36X36 directly, with no hyphen; for example, AddColumn36x36 holds
        /// AddColumn36X36. Union36x36 holds union36X36, with a lower-case u. DataPrepSort36x36 and
        /// Sort36x36 hold separate strings even though they share a stem.
        /// </summary>
        public string AddColumn36x36 = "AddColumn36X36";
        public string Aggregate36x36 = "Aggregate36X36";
        public string DataCleanse36x36 = "DataCleanse36X36";
        public string DeclareVariable36x36 = "DeclareVariable36X36";
        public string Distinct36x36 = "Distinct36X36";
        public string Filter36x36 = "Filter36X36";
        public string Join36x36 = "Join36X36";
        public string Lookup36x36 = "Lookup36X36";
        public string Modify36x36 = "Modify36X36";
        public string Move36x36 = "Move36X36";
        public string ReadSource36x36 = "ReadSource36X36";
        public string Rename36x36 = "Rename36X36";
        public string Route36x36 = "Route36X36";
        public string ScriptPreview36x36 = "ScriptPreview36X36";
        public string SelectColumn36x36 = "SelectColumn36X36";
        public string Sort36x36 = "Sort36X36";
        public string Stop36x36 = "Stop36X36";
        public string Union36x36 = "union36X36";
        public string UseDataset36x36 = "UseDataset36X36";
        public string Validate36x36 = "Validate36X36";
        public string Write36x36 = "Write36X36";
        /// <summary>
        /// The toolbar fields put an underscore before Toolbar, with two exceptions.
        /// ValidateToolbar holds Validate_ToolBar with a capital B, and ResourceToolbar holds
        /// Resource-Toolbar with a hyphen.
        /// </summary>
        public string JoinToolbar = "Join_Toolbar";
        public string LookupToolbar = "Lookup_Toolbar";
        public string ReadToolbar = "Read_Toolbar";
        public string TransformToolbar = "Transform_Toolbar";
        public string TxColumnToolbar = "TxColumn_Toolbar";
        public string UnionToolbar = "Union_Toolbar";
        public string WriteToolbar = "Write_Toolbar";
        public string ValidateToolbar = "Validate_ToolBar";
        public string CleanseToolbar = "Cleanse_Toolbar";
        public string ResourceToolbar = "Resource-Toolbar";
        /// <summary>
        /// Dataprep and DataPrep differ only in the case of P, so C# treats them as separate
        /// fields. Dataprep holds Dataprep1 and DataPrep holds DataPrep.
        /// </summary>
        public string Dataprep = "Dataprep1";
        public string DataPrep = "DataPrep";
        /// <summary>
        /// DataprepAddNewDataset holds DP_AddNewDataSet, and DataprepAddNewField holds
        /// DP_AddNewColumn, so Field becomes Column in the value. DataprepAddNewScript holds DP_Add
        /// and DataprepDeleteScript holds DP_Remove.
        /// </summary>
        public string DataprepAddNewDataset = "DP_AddNewDataSet";
        public string DataprepAddNewField = "DP_AddNewColumn";
        public string DataPrepDataset = "DataPrepDataset";
        public string DataprepAddNewScript = "DP_Add";
        public string DataprepCleanseDataset = "DP_CleanseDataset";
        public string DataprepComputeField = "DP_ComputeField";
        /// <summary>
        /// Among the data-type fields, Base64, ByteArray and Guid hold values without DP_, and
        /// TimeStamp holds dp_DataTypeTimeStamp with a lower-case prefix. The rest hold DP_DataType
        /// values, so the prefix cannot be assumed from the identifier.
        /// </summary>
        public string DataprepDataTypeBase64 = "DataTypeBase64";
        public string DataprepDataTypeBoolean = "DP_DataTypeBoolean";
        public string DataprepDataTypeByteArray = "DataTypeByteArray";
        public string DataprepDataTypeDate = "DP_DataTypeDate";
        public string DataprepDataTypeDateTimeWithOffset = "DP_DataTypeDateTimeWithOffset";
        public string DataprepDataTypeGuid = "DataTypeGuid";
        public string DataprepDataTypeImage = "DP_DataTypeImage";
        public string DataprepDataTypeInteger = "DP_DataTypeInteger";
        public string DataprepDataTypeReal = "DP_DataTypeReal";
        public string DataprepDataTypeString = "DP_DataTypeString";
        public string DataprepDataTypeTimeSpan = "DP_DataTypeTimeSpan";
        public string DataprepDataTypeTimeStamp = "dp_DataTypeTimeStamp";
        public string DataprepDeleteField = "DP_DeleteField";
        public string DataprepDeleteScript = "DP_Remove";
        public string DataprepDenormalize = "DP_Denormalize";
        public string DataprepDistinctDataset = "DP_DistinctDataset";
        /// <summary>
        /// DataprepEditParameter holds editparameters, all lower case and plural.
        /// </summary>
        public string DataprepEditParameter = "editparameters";
        /// <summary>
        /// The editor-icon instance fields hold their own names. Their copy counterpart is the
        /// const DataPrepEditorIconCopy near the top of the class.
        /// </summary>
        public string DataPrepEditorIconComment = "DataPrepEditorIconComment";
        public string DataPrepEditorIconCut = "DataPrepEditorIconCut";
        public string DataPrepEditorIconDecreaseIndent = "DataPrepEditorIconDecreaseIndent";
        public string DataPrepEditorIconFind = "DataPrepEditorIconFind";
        public string DataPrepEditorIconGoTo = "DataPrepEditorIconGoTo";
        public string DataPrepEditorIconIncreaseIndent = "DataPrepEditorIconIncreaseIndent";
        public string DataPrepEditorIconPaste = "DataPrepEditorIconPaste";
        public string DataPrepEditorIconPreview = "DataPrepEditorIconPreview";
        public string DataPrepEditorIconRedo = "DataPrepEditorIconRedo";
        public string DataPrepEditorIconReplace = "DataPrepEditorIconReplace";
        public string DataPrepEditorIconSplitHorizontal = "DataPrepEditorIconSplitHorizontal";
        public string DataPrepEditorIconSplitVertical = "DataPrepEditorIconSplitVertical";
        public string DataPrepEditorIconStop = "DataPrepEditorIconStop";
        public string DataPrepEditorIconUndo = "DataPrepEditorIconUndo";
        public string DataPrepEditorIconWrite = "DataPrepEditorIconWrite";
        public string DataPrepEditorToolbarIconNavigateForward = "DataPrepEditorToolbarIconNavigateForward";
        public string DataPrepEditorToolbarIconNavigateBack = "DataPrepEditorToolbarIconNavigateBack";
        /// <summary>
        /// DataPrepEditorToolbarIconPrettyPrint holds AtlEditorToolbarIconPrettyPrintNavigation, an
        /// Atl-based value. Its NavigateForward and NavigateBack neighbours hold their own DataPrep
        /// names.
        /// </summary>
        public string DataPrepEditorToolbarIconPrettyPrint = "AtlEditorToolbarIconPrettyPrintNavigation";
        public string DataPrepGridIconFunction = "DataPrepGridIconFunction";
        public string DataSourceBrowserIconAddDatabaseConnection = "DataSourceBrowserIconAddDatabaseConnection";
        public string DataSourceBrowserIconAddFileConnection = "DataSourceBrowserIconAddFileConnection";
        public string DataSourceBrowserIconAddSource = "DataSourceBrowserIconAddSource";
        public string DataSourceBrowserDocumentNodeIcon = "DataSourceBrowserDocumentNodeIcon";
        public string DataSourceBrowserFileNodeIcon = "DataSourceBrowserFileNodeIcon";
        /// <summary>
        /// DataprepError holds errorexclamation, which is lower-case and shares no words with the
        /// identifier.
        /// </summary>
        public string DataprepError = "errorexclamation";
        public string DataprepFilterDataset = "DP_FilterDataset";
        public string DataPrepIcon = "DataPrepIcon";
        public string DataprepJoinDataset = "DP_JoinDataset";
        /// <summary>
        /// DataprepLookupDataset holds DP_Lookup, without Dataset. DataprepJoinDataset and
        /// DataprepFilterDataset keep Dataset in DP_JoinDataset and DP_FilterDataset.
        /// </summary>
        public string DataprepLookupDataset = "DP_Lookup";
        /// <summary>
        /// DataPrepConcatenateColumns is readonly, so it can be assigned only in this initializer
        /// or in a constructor. It holds DP_MergeFields, whose words differ from the identifier's.
        /// </summary>
        public readonly string DataPrepConcatenateColumns = "DP_MergeFields";
        public string DataPrepModifyColumn = "DP_ModifyColumn";
        public string DataPrepModifyColumnDataType = "DP_ModifyColumnDataType";
        public string DataPrepModifyColumnHeader = "DP_ModifyColumnHeader";
        public string DataprepNormalize = "DP_Normalize";
        /// <summary>
        /// DataprepRouteDataset holds DP_Route, dropping Dataset, while DataprepPreviewOutput holds
        /// DP_PreviewOutput.
        /// </summary>
        public string DataprepPreviewOutput = "DP_PreviewOutput";
        public string DataprepRouteDataset = "DP_Route";
        public string DataPrepSelectColumn = "DP_SelectColumn";
        /// <summary>
        /// DataPrepSelectColumnExcept holds DP_ColumnExcept, and DataprepSelectDataset holds
        /// DP_SelectDataSet, with a capital S in Set.
        /// </summary>
        public string DataPrepSelectColumnExcept = "DP_ColumnExcept";
        public string DataprepSelectDataset = "DP_SelectDataSet";
        public string DataprepSortDataset = "DP_SortDataset";
        /// <summary>
        /// DataprepSplitFields holds DP_SplitDataset and DataprepUnion holds DP_UnionDataset, so
        /// the values' words do not follow the identifiers'. DataprepValidate holds
        /// DataQualityRules, with no DP_ prefix.
        /// </summary>
        public string DataprepSplitFields = "DP_SplitDataset";
        public string DataprepUnion = "DP_UnionDataset";
        public string DataprepValidate = "DataQualityRules";
        public string DataPrepWrite = "DP_Write";
        /// <summary>
        /// DataPrepWriteToDelimited and DataPrepWriteToExcel hold DP_Delimited and DP_Excel,
        /// dropping WriteTo. DataPrepWriteToLog holds RecordLevelLog, with no DP_ prefix.
        /// </summary>
        public string DataPrepWriteToDelimited = "DP_Delimited";
        public string DataPrepWriteToExcel = "DP_Excel";
        public string DataPrepWriteToLog = "RecordLevelLog";
        /// <summary>
        /// DataPrepGridUnion, DataPrepGridJoin, DataPrepGridLookup and DataPrepGridRead keep Grid
        /// in their values: DP_GridUnion, DP_GridJoin, DP_GridLookup and DP_GridRead.
        /// </summary>
        public string DataPrepGridUnion = "DP_GridUnion";
        public string DataPrepGridJoin = "DP_GridJoin";
        public string DataPrepGridLookup = "DP_GridLookup";
        public string DataPrepGridRead = "DP_GridRead";
        /// <summary>
        /// The case-change fields hold DP_ChangeCase, DP_Lower, DP_Upper and DP_Title. Each
        /// replaces the DataPrep part of its identifier with DP_.
        /// </summary>
        public string DataPrepChangeCase = "DP_ChangeCase";
        public string DataPrepLower = "DP_Lower";
        public string DataPrepUpper = "DP_Upper";
        public string DataPrepTitle = "DP_Title";
        /// <summary>
        /// The cleanse fields use short values. DataPrepReplaceNumericsWithZeros holds DP_NZero and
        /// DataPrepReplaceStringsWithBlanks holds DP_NBlank. The remove fields hold values such as
        /// DP_Digits, DP_Letters and DP_Punctuations.
        /// </summary>
        public string DataPrepReplaceNumericsWithZeros = "DP_NZero";
        public string DataPrepReplaceStringsWithBlanks = "DP_NBlank";
        public string DataPrepArrow = "DP_Arrow";
        public string DataPrepRemoveDigit = "DP_Digits";
        public string DataPrepRemoveDuplicateWS = "DP_DuplicateWS";
        public string DataPrepRemoveLeadTrailingWS = "DP_LeadTrailingWS";
        public string DataPrepRemoveLetter = "DP_Letters";
        public string DataPrepRemovePunctuation = "DP_Punctuations";
        public string DataPrepRemoveCharacter = "DP_RemoveCharacter";
        public string DataPrepRemoveTabLineBreak = "DP_TabLineBreak";
        public string DataPrepRemoveWhiteSpace = "DP_WhiteSpaces";
        /// <summary>
        /// UnStack36x36 holds UnStack-36X36, in the same hyphenated form as Stack36x36's
        /// Stack-36X36.
        /// </summary>
        public string UnStack36x36 = "UnStack-36X36";

    }

}
