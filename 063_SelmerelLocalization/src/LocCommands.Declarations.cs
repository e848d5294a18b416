/*
 * Declares one part of the partial class LocCommands: a long, flat set of public instance fields.
 * Nearly all are typed LocalizableCommand, with a run of LocalizableMessage fields among the Git
 * entries. This part has no initializers, constructors or methods, so every field starts as null
 * and gets its value from a constructor in another part of the class, or, for the non-readonly
 * fields, from any code holding an instance. The fields share no state and impose no call order;
 * each is read and assigned on its own.
 */
using Selmerel.Core.Localization;

namespace Selmerel.Localization
{
	public partial class LocCommands
	{
		/// <summary>
		/// Public and not readonly, like every field down to
		/// VerifyChangesForCommandPropertiesPanel. Assigning a new object here changes what later
		/// reads through this instance see, while code that already copied the old reference keeps
		/// using the old object. Reading the field before anything assigns it yields null, and
		/// calling a member on that null throws NullReferenceException.
		/// </summary>
		public LocalizableCommand ActivateLicense;
		public LocalizableCommand AddNewPathMapping;
		public LocalizableCommand AddSnippetFor;
		public LocalizableCommand AIExtractorCommandImportLayoutFromCsv;
		public LocalizableCommand AIExtractorCommandExportLayoutToCsv;
		public LocalizableCommand AiPromptBuilderCommandRefresh;
		public LocalizableCommand AiPromptBuilderBrowserCommandGenerateTemplate;
		public LocalizableCommand AnalyticsWorkbenchCommandDataPreview;
		public LocalizableCommand AnalyticsWorkbenchCommandExecute;
		public LocalizableCommand AnalyticsWorkbenchCommandNew;
		public LocalizableCommand ApiBrowserCommandAdd;
		public LocalizableCommand ApiBrowserCommandAddRequest;
		public LocalizableCommand ApiBrowserCommandAddRequestCurl;
		public LocalizableCommand ApiBrowserCommandCopyCapiFilePath;
		public LocalizableCommand ApiBrowserCommandCopyOperationUrl;
		public LocalizableCommand AddToolboxItemToCanvas;
		public LocalizableCommand ApiBrowserCommandEditOperation;
		public LocalizableCommand ApiBrowserCommandGenerateAllTestCases;
		public LocalizableCommand ApiBrowserCommandGenerateTestCase;
		public LocalizableCommand ApiBrowserCommandImportApi;
		public LocalizableCommand ApiBrowserCommandImportAIApi;
		public LocalizableCommand ApiLogCommandRefresh;
		public LocalizableCommand ApiLogCommandPauseRefresh;
		public LocalizableCommand ApiLogCommandScrollToTop;
		public LocalizableCommand ApiLogCommandScrollToBottom;
		public LocalizableCommand ApiLogCommandExportLogs;
		public LocalizableCommand ApiBrowserCommandOpenRestApiConnection;
		public LocalizableCommand ApiBrowserCommandProperties;
		public LocalizableCommand ApiBrowserCommandRefreshBrowserTree;
		public LocalizableCommand ApiBrowserCommandRemoveOperation;
		public LocalizableCommand ApiBrowserCommandRemovePath;
		public LocalizableCommand ApiBrowserCommandRemoveTree;
		public LocalizableCommand ApiBrowserCommandSaveAuthenticationInfoToCapi;
		public LocalizableCommand ApiBrowserCommandsExportCapi;
		public LocalizableCommand ApiDeploymentConfigCommandAddRemoveFlows;
		public LocalizableCommand APIFlowCommandAddAnchor;
		public LocalizableCommand ApiFlowCommandExecute;
		public LocalizableCommand PreBuiltTemplatesCommandExecute;
		public LocalizableCommand PreBuiltToolsCommandExecute;
		public LocalizableCommand ApiStatReportControlExport;
		public LocalizableCommand ApiStatReportControlRefresh;

		public LocalizableCommand ApiLogs;

		public LocalizableCommand ApplyChanges;
		public LocalizableCommand SelmerelUltraGridViewCommandCopyAll;
		public LocalizableCommand SelmerelDataGridViewCommandCopyAll;
		public LocalizableCommand SelmerelDataGridViewCommandDelete;
		public LocalizableCommand SelmerelDataGridViewCommandExportToExcel;
		public LocalizableCommand SelmerelDataGridViewCommandFind;
		public LocalizableCommand SelmerelDataGridViewCommandsBase;
		public LocalizableCommand SelmerelUltraGridViewCommandDelete;
		public LocalizableCommand SelmerelUltraGridViewCommandExportToExcel;
		public LocalizableCommand SelmerelUltraGridViewCommandFind;
		public LocalizableCommand SelmerelUltraGridViewCommandsBase;
		public LocalizableCommand AtlAddField;
		public LocalizableCommand AtlAddNewCSVDataset;
		public LocalizableCommand AtlAddNewDatabase;
		public LocalizableCommand AtlAddNewDatabaseTable;
		public LocalizableCommand AtlAddNewDataset;
		public LocalizableCommand AtlAddNewExcelDataset;
		public LocalizableCommand AtlAddNewScript;
		public LocalizableCommand AtlAddNewSharedConnectionDataset;
		public LocalizableCommand AtlAggregateDataset;
		public LocalizableCommand AtlChangeCase;
		public LocalizableCommand AtlChangeCaseLower;
		public LocalizableCommand AtlChangeCaseUpper;
		public LocalizableCommand AtlChangeCaseTitle;
		public LocalizableCommand AtlCleanseDataset;
		public LocalizableCommand AtlColumn;
		public LocalizableCommand AtlCommandExecute;
		public LocalizableCommand AtlCompute;
		public LocalizableCommand AtlComputeAll;
		public LocalizableCommand AtlComputeAllColumns;
		public LocalizableCommand AtlComputeColumn;
		public LocalizableCommand AtlComputeField;
		public LocalizableCommand AtlDataQualityRule;
		public LocalizableCommand AtlDataQualityRuleColumn;
		public LocalizableCommand AtlDataQualityRuleRecord;
		public LocalizableCommand AtlDeleteDataset;
		public LocalizableCommand AtlUnstackDataset;
		public LocalizableCommand AtlUnstackPivotDataset;
		public LocalizableCommand AtlUnstackSequenceDataset;
		public LocalizableCommand AtlDistinctDataset;
		public LocalizableCommand AtlEditorCommandBase;
		public LocalizableCommand AtlEditorCommandCommentToggle;
		public LocalizableCommand AtlEditorSnippet;
		public LocalizableCommand AtlEditParameters;
		public LocalizableCommand AtlEditSource;
		public LocalizableCommand AtlFilterDataset;
		public LocalizableCommand AtlFindReplace;
		public LocalizableCommand AtlJoinSources;
		public LocalizableCommand AtlFunctions;
		public LocalizableCommand AtlJoin;
		public LocalizableCommand AtlJoinDatasets;
		public LocalizableCommand AtlJoinTables;
		public LocalizableCommand AtlJoinTablesAql;
		public LocalizableCommand AtlJoinTablesSql;
		public LocalizableCommand AtlLookUp;
		public LocalizableCommand AtlLookUpFile;
		public LocalizableCommand AtlLookUpSource;
		public LocalizableCommand AtlLookUpTable;
		public LocalizableCommand AtlMergeDatasets;
		public LocalizableCommand AtlConcatenateColumns;
		public LocalizableCommand AtlModify;
		public LocalizableCommand AtlModifyColumn;
		public LocalizableCommand AtlModifyDataType;
		public LocalizableCommand AtlModifyHeader;
		public LocalizableCommand AtlModifyIndex;
		public LocalizableCommand AtlRenameColumn;
		public LocalizableCommand AtlModifyName;
		public LocalizableCommand AtlModifyValue;
		public LocalizableCommand AtlMove;
		public LocalizableCommand AtlMoveAfter;
		public LocalizableCommand AtlMoveBefore;
		public LocalizableCommand AtlMoveToEnd;
		public LocalizableCommand AtlMoveToIndex;
		public LocalizableCommand AtlMoveToLeft;
		public LocalizableCommand AtlMoveToRight;
		public LocalizableCommand AtlMoveToStart;
		public LocalizableCommand AtlStackDataset;
		public LocalizableCommand AtlRead;
		public LocalizableCommand AtlTransform;
		public LocalizableCommand AtlOrganize;
		public LocalizableCommand AtlValidate;
		public LocalizableCommand AtlDefine;
		public LocalizableCommand AtlReadConnection;
		public LocalizableCommand AtlReadDataset;
		public LocalizableCommand AtlReadFile;
		public LocalizableCommand AtlReadFromAqlQuery;
		public LocalizableCommand AtlReadFromDataset;
		public LocalizableCommand AtlReadFromFile;
		public LocalizableCommand AtlReadFromSharedAction;
		public LocalizableCommand AtlReadFromSqlQuery;
		public LocalizableCommand AtlReadFromTable;
		public LocalizableCommand AtlReadSource;
		public LocalizableCommand AtlToolbarReadTable;
		public LocalizableCommand AtlToolbarReadFileSource;
		public LocalizableCommand AtlToolbarReadSql;
		public LocalizableCommand AtlToolbarReadAql;
		public LocalizableCommand AtlRemove;
		public LocalizableCommand AtlRemoveCharacters;
		public LocalizableCommand AtlRemoveDigits;
		public LocalizableCommand AtlRemoveDuplicateWhiteSpaces;
		public LocalizableCommand AtlRemoveLetters;
		public LocalizableCommand AtlRemovePunctuations;
		public LocalizableCommand AtlRemoveScript;
		public LocalizableCommand AtlRemoveStringLiteral;
		public LocalizableCommand AtlRemoveTabsAndLineBreaks;
		public LocalizableCommand AtlRemoveWhiteSpaces;
		public LocalizableCommand AtlRemoveLeadingAndTrailingWhiteSpaces;
		public LocalizableCommand AtlRenameField;
		public LocalizableCommand AtlReplaceNulls;
		public LocalizableCommand AtlReplaceNumerics;
		public LocalizableCommand AtlReplaceString;
		public LocalizableCommand AtlJoinFiles;
		public LocalizableCommand AtlRoute;
		public LocalizableCommand AtlSaveAsSharedAction;
		public LocalizableCommand AtlScriptCommandPreview;
		public LocalizableCommand AtlScriptCommandPreviewErroneousRecords;
		public LocalizableCommand AtlScriptCommandPreviewValidRecords;
		public LocalizableCommand AtlScriptCommandPreviewErrorAndWarningRecords;
		public LocalizableCommand AtlScriptCommandPreviewWarningRecords;
		public LocalizableCommand AtlSelectColumns;
		public LocalizableCommand AtlSelectExcept;
		public LocalizableCommand AtlRemoveColumns;
		public LocalizableCommand AtlSelectFields;
		public LocalizableCommand AtlSelectSubset;
		public LocalizableCommand AtlSortDataset;
		public LocalizableCommand AtlSortDatasetAsc;
		public LocalizableCommand AtlSortDatasetDesc;
		public LocalizableCommand AtlSortDatasetDistinct;
		public LocalizableCommand AtlSplitField;
		public LocalizableCommand AtlStopGridPreview;
		public LocalizableCommand AtlSwitchView;
		public LocalizableCommand AtlTrim;
		public LocalizableCommand AtlTrimLeading;
		public LocalizableCommand AtlTrimTrailing;
		public LocalizableCommand AtlUnion;
		public LocalizableCommand AtlUnionDatasets;
		public LocalizableCommand AtlUnionSources;
		public LocalizableCommand AtlUnionFiles;
		public LocalizableCommand AtlUnionTables;
		public LocalizableCommand AtlUnionAql;
		public LocalizableCommand AtlUnionSql;
		public LocalizableCommand AtlUseDataset;
		public LocalizableCommand UseDatasetAtlCommandControl;
		public LocalizableCommand ExistingDatasetAtlCommandControl;
		public LocalizableCommand AtlVariable;
		public LocalizableCommand AtlWrite;
		public LocalizableCommand AtlWriteToDelimited;
		public LocalizableCommand AtlWriteToExcel;
		public LocalizableCommand AtlWriteToLog;
		public LocalizableCommand AtlProjectSource;
		public LocalizableCommand BatchBrowserAddTransfer;
		public LocalizableCommand BatchBrowserCommandAddTransferFromFile;
		public LocalizableCommand BatchBrowserCommandBase;
		public LocalizableCommand BatchBrowserCommandChangeDbConnections;
		public LocalizableCommand BatchBrowserCommandCopyTransfer;
		public LocalizableCommand BatchBrowserCommandEditBatch;
		public LocalizableCommand BatchBrowserCommandExportTransferToExcel;
		public LocalizableCommand BatchBrowserCommandMoveTransferDown;
		public LocalizableCommand BatchBrowserCommandMoveTransferUp;
		public LocalizableCommand BatchBrowserCommandOpenTransfer;
		public LocalizableCommand BatchBrowserCommandProfileBatch;
		public LocalizableCommand BatchBrowserCommandProfileTransfer;
		public LocalizableCommand BatchBrowserCommandRemoveTransfer;
		public LocalizableCommand BatchBrowserCommandRenameTransfer;
		public LocalizableCommand BatchBrowserCommandRunBatch;
		public LocalizableCommand BatchBrowserCommandRunTransfer;
		public LocalizableCommand BatchBrowserCommandSaveTransferToFile;
		public LocalizableCommand BatchBrowserCommandVerifyBatch;
		public LocalizableCommand BatchBrowserCommandVerifyTransfer;
		public LocalizableCommand BatchCommandBase;
		public LocalizableCommand BatchCommandNew;
		public LocalizableCommand BatchCommandNewDbCopy;
		public LocalizableCommand BatchCommandOpen;
		public LocalizableCommand BrowserCommandBase;
		public LocalizableCommand BrowserCommandDelete;
		public LocalizableCommand BrowserCommandDeleteField;
		public LocalizableCommand BrowserCommandDuplicate;
		public LocalizableCommand BrowserCommandExportToHTML;
		public LocalizableCommand BrowserCommandExportToPKL;
		public LocalizableCommand BrowserCommandExportToRDS;
		public LocalizableCommand BrowserCommandHome;
		public LocalizableCommand BrowserCommandNext;
		public LocalizableCommand BrowserCommandRedirectToWeb;
		public LocalizableCommand BrowserCommandPrevious;
		public LocalizableCommand BrowserCommandRefresh;
		public LocalizableCommand BrowserCommandRefreshView;
		public LocalizableCommand BrowserCommandStop;
		public LocalizableCommand BuildDelimitedDestinationFromSampleFile;
		public LocalizableCommand BuildDestinationFixedLengthFromSampleFile;
		public LocalizableCommand BuildExcelDestinationFromSampleFile;
		public LocalizableCommand BuildFromSampleFileBase;
		public LocalizableCommand BuildFromSource;
		public LocalizableCommand BuildLayout;
		public LocalizableCommand BuildLayoutFromDataFlowCommand;
		public LocalizableCommand BuildLayoutFromSpecCommand;
		public LocalizableCommand BuildLayoutFromTransferDestinationCommand;
		public LocalizableCommand BuildLayoutFromTransferSourceCommand;
		public LocalizableCommand BuildOutputLayoutCommand;
		public LocalizableCommand BulkEditCommand;
		public LocalizableCommand CacheScripts;
		public LocalizableCommand ChangeLicense;
		public LocalizableCommand ClearAppliedFilters;
		public LocalizableCommand ClearDateRangeFilter;
		public LocalizableCommand ClearEtagsCache;
		public LocalizableCommand ClientCertificateCommandImportCertificate;
		public LocalizableCommand ClientCertificateCommandRefresh;
		public LocalizableCommand ClientCertificateGenerateNewCertificate;
		public LocalizableCommand ClientCertificateCommandExportCertificate;
		public LocalizableCommand Close;
		public LocalizableCommand CloseAllButCurrent;
		public LocalizableCommand CloseAllWindows;
		public LocalizableCommand CloudFileBrowserCommandChangeIconStyle;
		public LocalizableCommand CloudFileBrowserCommandCreateFolder;
		public LocalizableCommand CloudFileBrowserCommandGoBack;
		public LocalizableCommand CloudFileBrowserCommandGoForward;
		public LocalizableCommand CloudFilePathCommandConnect;
		public LocalizableCommand CommandAddAPIFile;
		public LocalizableCommand CommandAddDataModelFile;
		public LocalizableCommand CommandAddDbTableLookupMapping;
		public LocalizableCommand CommandAddDirectMapping;
		public LocalizableCommand CommandAddExpressionMap;
		public LocalizableCommand CommandAddListLookupMapping;
		public LocalizableCommand CommandAddMultiColumnTableLookupMapping;
		public LocalizableCommand CommandAddScheduleFile;
		public LocalizableCommand CommandAddSQLMapping;
		public LocalizableCommand CommandAddValueMapping;
		public LocalizableCommand CommandApplyToAllGroups;
		public LocalizableCommand CommandAutoFillCodeLookup;
		public LocalizableCommand CommandAutoMap;
		public LocalizableCommand CommandAutoMapSequential;
		public LocalizableCommand CommandClearAllMaps;
		public LocalizableCommand CommandClearSearchResult;
		public LocalizableCommand CommandConvertToDbTableLookupMapping;
		public LocalizableCommand CommandConvertToDirectMapping;
		public LocalizableCommand CommandConvertToExpressionMap;
		public LocalizableCommand CommandConvertToListLookupMapping;
		public LocalizableCommand CommandConvertToMultiColumnTableLookupMapping;
		public LocalizableCommand CommandConvertToSQLMapping;
		public LocalizableCommand CommandConvertToValueMapping;
		public LocalizableCommand CommandCopyUrlToClipboard;
		public LocalizableCommand CommandDelete;
		public LocalizableCommand CommandDeleteAll;
		public LocalizableCommand CommandDeleteAllMapsForSelectedMetaObject;
		public LocalizableCommand CommandDeleteAllMapsWithDescendents;
		public LocalizableCommand CommandDeploymentConfigNew;
		public LocalizableCommand CommandEditCopy;
		public LocalizableCommand CommandEditCut;
		public LocalizableCommand CommandEditCutPasteBase;
		public LocalizableCommand CommandEditDeleteSelected;
		public LocalizableCommand CommandEditFind;
		public LocalizableCommand CommandEditFindReplace;
		public LocalizableCommand CommandEditGoTo;
		public LocalizableCommand CommandEditPaste;
		public LocalizableCommand CommandEditRedo;
		public LocalizableCommand CommandEditSelectAll;
		public LocalizableCommand CommandEditUndo;
		public LocalizableCommand CommandEditUndoRedoBase;
		public LocalizableCommand CommandExit;
		public LocalizableCommand CommandFilterObjectCollection;
		public LocalizableCommand CommandMapDestinationToUnpivotInAllGroups;
		public LocalizableCommand CommandMapFieldToANewDestinationField;
		public LocalizableCommand CommandMoveToNext;
		public LocalizableCommand CommandMoveToPrevious;
		public LocalizableCommand CommandPageSetup;
		public LocalizableCommand CommandPopulateDriverAttributes;
		public LocalizableCommand CommandPrint;
		public LocalizableCommand CommandPrintPreview;
		public LocalizableCommand CommandRefresh;
		public LocalizableCommand CommandRefreshDataModels;
		public LocalizableCommand CommandRemoveMapping;
		public LocalizableCommand CommandRemoveMappingFromAllGroups;
		public LocalizableCommand CommandScheduleNew;
		public LocalizableCommand CommandSearch;
		public LocalizableCommand CommandShowDriverAttributesUI;
		public LocalizableCommand CommandShowFieldPreview;
		public LocalizableCommand CommandShowGridMapping;
		public LocalizableCommand CommandShowMapProperties;
		public LocalizableCommand CommandToggleComments;
		public LocalizableCommand CommandToggleGridOrientation;
		public LocalizableCommand CommandToggleLines;
		public LocalizableCommand CommandUseConnectionString;
		public LocalizableCommand CommandUseDsn;
		public LocalizableCommand CommandVerifyForDataModelReadAndWriteDeployment;
		public LocalizableCommand CommandDataModelCommandImportFile;
		public LocalizableCommand CommandVerifyForDataViewReadAndWriteDeployment;
		public LocalizableCommand CommandVerifyForDataModelReadOnlyDeployment;
		public LocalizableCommand CommandVerifyForFE;
		public LocalizableCommand CommandVerifyStart;
		public LocalizableCommand CommandVerifyStop;
		public LocalizableCommand CommunityCommandBase;
		public LocalizableCommand CommunityCommandFacebook;
		public LocalizableCommand CommunityCommandGenerateOpenApiJson;
		public LocalizableCommand CommunityCommandGettingStarted;
		public LocalizableCommand CommunityCommandHome;
		public LocalizableCommand ChatServerInterface;
		public LocalizableCommand CommunityCommandKnowledgeBase;
		public LocalizableCommand CommunityCommandLinkedIn;
		public LocalizableCommand CommunityCommandSupport;
		public LocalizableCommand CommunityCommandSupportGenerateDiagnosticsFile;
		public LocalizableCommand CommunityCommandTwitter;
		public LocalizableCommand CompletedJobMonitorDeleteLogHeader;
		public LocalizableCommand CompletedJobMonitorViewError;
		public LocalizableCommand CompletedJobMonitorViewLog;
		public LocalizableCommand ConditionRulesCommandAddRule;
		public LocalizableCommand ConditionRulesCommandBase;
		public LocalizableCommand ConditionRulesCommandMoveDown;
		public LocalizableCommand ConditionRulesCommandMoveUp;
		public LocalizableCommand ConditionRulesCommandRemoveRule;
		public LocalizableCommand CopyAgentSwagger;
		public LocalizableCommand CopyDestinationLayoutFromExistingSetting;
		public LocalizableCommand CopyExport;
		public LocalizableCommand CopyLayoutFromFileBase;
		public LocalizableCommand CopySourceLayoutFromExistingSetting;
		public LocalizableCommand CopyThisValueToAllFields;
		public LocalizableCommand CopyToServer;
		public LocalizableCommand CreateCacheTable;
		public LocalizableCommand CreateGenerateScriptForAllTables;
		public LocalizableCommand ChatCreateCommand;
		public LocalizableCommand StatelesssAgentChatCreateCommand;
		public LocalizableCommand ChatEndCommand;
		public LocalizableCommand ChatHistoryCommand;
		public LocalizableCommand ReceiveServerMessageCommand;
		public LocalizableCommand ShowProgressMessageCommand;
		public LocalizableCommand HideProgressMessageCommand;
		public LocalizableCommand CurlCommandCopy;
		public LocalizableCommand DashboardCommandAddAddCanvas;
		public LocalizableCommand DashboardCommandAddTitle;
		public LocalizableCommand DashboardCommandDeployDashboard;
		public LocalizableCommand DashboardCommandMetricBackgroundColor;
		/// <summary>
		/// C# identifiers are case-sensitive, so DataflowCommandBase and DataFlowCommandBase on the
		/// next line are two independent fields with separate values. A text search or rename has
		/// to match the case exactly to reach the intended one. A reflection lookup that ignores
		/// case matches both names.
		/// </summary>
		public LocalizableCommand DataflowCommandBase;
		public LocalizableCommand DataFlowCommandBase;
		public LocalizableCommand DataflowCommandCdcTableCreateAll;
		public LocalizableCommand DataflowCommandCdcTableScriptAll;
		public LocalizableCommand DataflowCommandExecute;
		public LocalizableCommand DataflowCommandExecuteOnAllTenants;
		public LocalizableCommand AgentBuilderCommandNew;
		public LocalizableCommand DataflowCommandNew;
		public LocalizableCommand McpTestCommandNew;
		public LocalizableCommand AiFlowCommandNew;
		public LocalizableCommand AiTemplateCommandConvertToAiAgentFlow;
		public LocalizableCommand AiTemplateCommandNew;
		public LocalizableCommand AiAgentTemplateCommandNew;
		public LocalizableCommand PromptTemplateAgentCommandNew;
		public LocalizableCommand AiHelperAgentTemplateCommandNew;
		public LocalizableCommand AiTemplateCommandExecute;
		public LocalizableCommand AiAgentCommandExecute;
		public LocalizableCommand AiToolFlowCommandExecute;
		public LocalizableCommand DataModel2CommandRefreshLayouts;
		public LocalizableCommand DatamodelCommandGenerateOLTP;
		public LocalizableCommand DataModelAddRowIdentifier;
		public LocalizableCommand DataModelAddSurrogateKey;
		public LocalizableCommand DataModelCreateCDCField;
		public LocalizableCommand DataModelAddPrimaryHash;
		public LocalizableCommand DataModelAddLoadDate;
		public LocalizableCommand DataModelAddStatusTrackingSatellite;
		public LocalizableCommand DataModelAddLoadDataSource;
		public LocalizableCommand DataModelAddRecordHash;
		public LocalizableCommand DataModelAddAggregateTable;
		public LocalizableCommand DatamodelAddTablesToView;
		public LocalizableCommand DatamodelAddView;
		public LocalizableCommand DatamodelBridgeMultivaluedAttribute;
		public LocalizableCommand DatamodelBridgeMultivaluedDimension;
		public LocalizableCommand DatamodelBrowserAddNewLoadSetting;
		public LocalizableCommand DatamodelBrowserAddNewMap;
		public LocalizableCommand DatamodelBrowserAddNewSyncSetting;
		public LocalizableCommand DatamodelBrowserAddNewTransformation;
		public LocalizableCommand DatamodelBrowserCommandAddToView;
		public LocalizableCommand DatamodelBrowserCommandGoto;
		public LocalizableCommand DatamodelBrowserDeleteLoadSetting;
		public LocalizableCommand DatamodelBrowserDeleteMap;
		public LocalizableCommand DatamodelBrowserDeleteSyncSetting;
		public LocalizableCommand DatamodelBrowserDeleteTransformation;
		public LocalizableCommand DatamodelBrowserEditLoadSetting;
		public LocalizableCommand DatamodelBrowserEditMap;
		public LocalizableCommand DatamodelBrowserEditSyncSetting;
		public LocalizableCommand DatamodelBrowserEditTransformation;
		public LocalizableCommand DatamodelBrowserEntitySettings;
		public LocalizableCommand DatamodelBrowserGroupByAlphabetical;
		public LocalizableCommand DatamodelBrowserGroupByType;
		public LocalizableCommand DatamodelBrowserGroupBySchema;
		public LocalizableCommand DatamodelBrowserRefresh;
		public LocalizableCommand DatamodelBrowserRenameLoadSetting;
		public LocalizableCommand DatamodelBrowserRenameMap;
		public LocalizableCommand DatamodelBrowserRenameSyncSetting;
		public LocalizableCommand DatamodelBrowserRenameTransformation;
		public LocalizableCommand DatamodelBrowserShowAllNodes;
		public LocalizableCommand DataModelChangeFieldProperties;
		public LocalizableCommand DataModelChangeSchema;
		public LocalizableCommand DatamodelClear;
		public LocalizableCommand DatamodelClearDefaults;
		public LocalizableCommand DatamodelClearIdentity;
		public LocalizableCommand DatamodelCommandAddToView;
		public LocalizableCommand DatamodelCommandAnalyze;
		public LocalizableCommand DatamodelCommandApplyDDLScript;
		public LocalizableCommand DatamodelCommandApplyForeignKey;
		public LocalizableCommand DatamodelCommandApplyIndexesAndConstraints;
		public LocalizableCommand DatamodelCommandApplySchemaDiff;
		public LocalizableCommand DatamodelCommandAutoGenerateIndexes;
		public LocalizableCommand DatamodelCommandAutoGenerateIndexes2;
		/// <summary>
		/// DatamodelCommandBase and DataModelCommandBase on the next line differ only in the case
		/// of one letter. They are distinct fields, so assigning one leaves the other null or
		/// unchanged.
		/// </summary>
		public LocalizableCommand DatamodelCommandBase;
		public LocalizableCommand DataModelCommandBase;
		public LocalizableCommand DataModelCommandBuildDataVaultModel;
		public LocalizableCommand DataModelCommandBuildInformationVaultModel;
		public LocalizableCommand DataModelCommandBuildDimensionalModel;
		/// <summary>
		/// Case-only twin of DataModelCommandChangeDbInfo on the next line; each holds its own
		/// value.
		/// </summary>
		public LocalizableCommand DatamodelCommandChangeDbInfo;
		public LocalizableCommand DataModelCommandChangeDbInfo;
		public LocalizableCommand DataModelCommandChangeRelationshipMandatoryValue;
		public LocalizableCommand DataModelCommandChangeRelationshipType;
		public LocalizableCommand DataModelCommandChangeRelationshipTypeToIdentifying;
		public LocalizableCommand DataModelCommandChangeRelationshipTypeToNonIdentifying;
		public LocalizableCommand DataModelCommandChangeRelationshipVirtualValue;
		public LocalizableCommand DataModelCommandCreateDataflows;
		public LocalizableCommand DataModelCommandCreateMiniDimension;
		public LocalizableCommand DataModelCommandCreateMiniDimensionWithOutrigger;
		/// <summary>
		/// Case-only twin of DataModelCommandDeleteObject on the next line; the two are never
		/// linked by this class part.
		/// </summary>
		public LocalizableCommand DatamodelCommandDeleteObject;
		public LocalizableCommand DataModelCommandDeleteObject;
		public LocalizableCommand DataModelCommandDeleteRelationship;
		public LocalizableCommand DataModelCommandDeleteAllRelationships;
		public LocalizableCommand DataModelCommandResetAllPrimaryKeys;
		public LocalizableCommand DataModelCommandDeleteRelationshipAndForeignKeys;
		public LocalizableCommand DatamodelCommandDenormalizeEntities;
		/// <summary>
		/// Case-only twin of DataModelCommandEditRelationship on the next line; setting one does
		/// not set the other.
		/// </summary>
		public LocalizableCommand DatamodelCommandEditRelationship;
		public LocalizableCommand DataModelCommandEditRelationship;
		public LocalizableCommand DataModelCommandEnableContainmentLinking;
		public LocalizableCommand DataModelCommandEnableDragging;
		public LocalizableCommand DataModelCommandEnableLinking;
		public LocalizableCommand DatamodelCommandSplitSatellite;
		public LocalizableCommand DatamodelCommandConvertLinkToTransactionalLink;
		public LocalizableCommand DatamodelCommandExtractNewEntity;
		public LocalizableCommand DatamodelCommandFormDimensionModelSettings;
		public LocalizableCommand DatamodelCommandForwardEngineer;
		public LocalizableCommand DatamodelCommandForwardEngineerModel;
		public LocalizableCommand DatamodelCommandGenerateCreateScript;
		public LocalizableCommand DatamodelCommandGenerateDateDimTable;
		public LocalizableCommand DatamodelCommandFillMonthDimTable;
		public LocalizableCommand DatamodelCommandFillWeekDateDimTable;
		public LocalizableCommand DatamodelCommandFillQuarterDateDimTable;
		public LocalizableCommand DatamodelCommandFillYearDateDimTable;
		public LocalizableCommand DatamodelCommandGenerateDDLScript;
		public LocalizableCommand DatamodelCommandGenerateDiff;
		public LocalizableCommand DatamodelCommandGenerateSyncFiles;
		public LocalizableCommand DatamodelCommandGenerateTimeDimTable;
		/// <summary>
		/// Case-only twin of DataModelCommandGetOrphanRecords on the next line; each must be
		/// assigned separately.
		/// </summary>
		public LocalizableCommand DatamodelCommandGetOrphanRecords;
		public LocalizableCommand DataModelCommandGetOrphanRecords;
		public LocalizableCommand DataModelCommandImportErwinModel;
		public LocalizableCommand DataModelCommandInferRelationshipsFromNames;
		public LocalizableCommand DataModelCommandInferRelationshipsFromAI;
		/// <summary>
		/// Case-only twin of DataModelCommandNew, which sits two entries further down past
		/// DatamodelMappingCommandNew. Because they are not adjacent, the pairing is easy to miss
		/// when editing either one.
		/// </summary>
		public LocalizableCommand DatamodelCommandNew;
		public LocalizableCommand DatamodelMappingCommandNew;
		public LocalizableCommand DataModelCommandNew;
		/// <summary>
		/// Case-only twin of DataModelCommandRefreshEntities on the next line; independent field.
		/// </summary>
		public LocalizableCommand DatamodelCommandRefreshEntities;
		public LocalizableCommand DataModelCommandRefreshEntities;
		public LocalizableCommand DatamodelCommandRefreshMaps;
		/// <summary>
		/// Case-only twin of DataModelCommandRefreshObject on the next line; independent field.
		/// </summary>
		public LocalizableCommand DatamodelCommandRefreshObject;
		public LocalizableCommand DataModelCommandRefreshObject;
		public LocalizableCommand DatamodelCommandRemoveFromView;
		public LocalizableCommand DataModelCommandReverseEngineer;
		public LocalizableCommand DataModelCommandMultipleKeyResolutionAddRule;
		public LocalizableCommand DataModelCommandMultipleKeyResolutionRemoveRule;
		public LocalizableCommand DataModelCommandMultipleKeyResolutionEditRuleName;
		public LocalizableCommand DataModelCommandMultipleKeyResolutionRuleMoveUp;
		public LocalizableCommand DataModelCommandMultipleKeyResolutionRuleMoveDown;
		public LocalizableCommand DataModelCommandDataModelConsolidation;
		public LocalizableCommand DataModelCommandCopyDatabase;
		public LocalizableCommand DataModelCommandTruncateAllTables;
		public LocalizableCommand DataModelCommandExportFromDatabaseToFiles;
		public LocalizableCommand DataModelCommandImportIntoDatabaseFromFiles;
		public LocalizableCommand DataModelCommandRelationshipManager;
		public LocalizableCommand DataModelCommandEntityManager;
		public LocalizableCommand DataModelCommandViewOptionsManager;
		public LocalizableCommand DataModelCommandAddEntityToView;
		public LocalizableCommand DatamodelCommandScripts;
		public LocalizableCommand DatamodelCommandSelectMultipleEntities;
		public LocalizableCommand DatamodelCommandSelfReferencing;
		public LocalizableCommand DataModelCommandShowAliasLabels;
		/// <summary>
		/// Case-only twin of DataModelCommandShowDataTypes on the next line; independent field.
		/// </summary>
		public LocalizableCommand DatamodelCommandShowDataTypes;
		public LocalizableCommand DataModelCommandShowDataTypes;
		public LocalizableCommand DatamodelCommandShowVerbLabels;
		public LocalizableCommand DatamodelCommandShowVirtualRelationships;
		public LocalizableCommand DataModel2CommandCheckViewForDeployment;
		public LocalizableCommand DatamodelCommandSyncSettings;
		/// <summary>
		/// Case-only twin of DataModelCommandToggleDrag on the next line; independent field.
		/// </summary>
		public LocalizableCommand DatamodelCommandToggleDrag;
		public LocalizableCommand DataModelCommandToggleDrag;
		public LocalizableCommand DatamodelCreatePointInTimeTable;
		public LocalizableCommand DatamodelCreateEffectivitySatellite;
		public LocalizableCommand DatamodelRecreatePointInTimeTable;
		public LocalizableCommand DataModelRefreshStatusTrackingSatellite;
		public LocalizableCommand DatamodelRecreateBridgeTable;
		public LocalizableCommand DatamodelFillPointInTimeTable;
		/// <summary>
		/// Case-only twin of DataModelCommandVerifyReferentialIntegrity on the next line;
		/// independent field.
		/// </summary>
		public LocalizableCommand DatamodelCommandVerifyReferentialIntegrity;
		public LocalizableCommand DataModelCommandVerifyReferentialIntegrity;
		public LocalizableCommand DataModelCommandViewDataModelXML;
		public LocalizableCommand DatamodelCreateBridge;
		public LocalizableCommand DataModelCommandCreateLinkFromHubs;
		public LocalizableCommand DataModelCreateDataVaultBridge;
		public LocalizableCommand DataModelCurrentRecordDesignator;
		public LocalizableCommand DataModelDeploymentListCommandRefresh;
		public LocalizableCommand DatamodelEditElements;
		public LocalizableCommand DataModelEffectiveDate;
		public LocalizableCommand DataModelEffectiveExpirationRange;
		public LocalizableCommand DataModelElementReplaceWithDateDimRelationship;
		public LocalizableCommand DataModelElementReplaceWithTimeDimRelationship;
		public LocalizableCommand DatamodelEntityDelete;
		public LocalizableCommand DataModelEntityDeselectAll;
		public LocalizableCommand DatamodelEntityDimensionType;
		public LocalizableCommand DatamodelEntityRename;
		public LocalizableCommand DatamodelEntitySatellite;
		public LocalizableCommand DataModelEntitySelectAll;
		public LocalizableCommand DatamodelEntityShowTableData;
		public LocalizableCommand DatamodelEntityType;
		public LocalizableCommand DatamodelEntityTypeAggregate;
		public LocalizableCommand DatamodelEntityTypeAll;
		public LocalizableCommand DatamodelEntityTypeDimension;
		public LocalizableCommand DatamodelEntityTypeDvHub;
		public LocalizableCommand DatamodelEntityTypeDvLink;
		public LocalizableCommand DatamodelEntityTypeFact;
		public LocalizableCommand DatamodelEntityTypeGeneral;
		public LocalizableCommand DatamodelEntityTypeMaster;
		public LocalizableCommand DatamodelEntityTypeSnowflake;
		public LocalizableCommand DatamodelEntityTypeTransaction;
		public LocalizableCommand DataModelExpirationDate;
		/// <summary>
		/// Case-only twin of DataModelFind on the next line; independent field.
		/// </summary>
		public LocalizableCommand DatamodelFind;
		public LocalizableCommand DataModelFind;
		public LocalizableCommand DataModelMappingCommandAutoMapAll;
		public LocalizableCommand DataModelMappingCommandAutoMapFields;
		public LocalizableCommand DataModelMappingCommandAutoMapSelected;
		public LocalizableCommand DataModelMappingCommandClearAllMaps;
		public LocalizableCommand DataModelMappingCommandClearMapFields;
		public LocalizableCommand DataModelMappingCommandClearSelectedMaps;
		public LocalizableCommand DataModelMappingCommandDataModelMapTypeConstant;
		public LocalizableCommand DataModelMappingCommandDataModelMapTypeDirect;
		public LocalizableCommand DataModelMappingCommandDataModelMapTypeExpression;
		public LocalizableCommand DataModelMappingCommandDataModelMapTypeNone;
		public LocalizableCommand DataModelMappingCommandGenerateAll;
		public LocalizableCommand DataModelMappingCommandGenerateSelected;
		public LocalizableCommand DataModelMappingCommandOrientation;
		public LocalizableCommand DataModelMappingCommandVerify;
		public LocalizableCommand DatamodelPrimaryKeyKey;
		public LocalizableCommand DatamodelQuickDeploy;
		public LocalizableCommand DatamodelQuickDeployAllModels;
		public LocalizableCommand DatamodelRemoveElementFromAll;
		public LocalizableCommand DatamodelRemoveView;
		public LocalizableCommand DatamodelRenameView;
		public LocalizableCommand DatamodelSetViewModeElements;
		public LocalizableCommand DatamodelSetViewModeEntity;
		public LocalizableCommand DatamodelSetViewModeKey;
		public LocalizableCommand DataModelSyncMapCommandViewStateMapping;
		public LocalizableCommand DataModelSyncMapCommandViewStateProperties;
		public LocalizableCommand DataModelSyncMapCommandViewStateSync;
		public LocalizableCommand DatamodelToggleKey;
		public LocalizableCommand DatamodelTypeDimensional;
		public LocalizableCommand DatamodelTypeGeneral;
		public LocalizableCommand DatamodelTypeMasking;
		public LocalizableCommand DatamodelTypeMigration;
		public LocalizableCommand DatamodelTypeStandard;
		public LocalizableCommand DataModelVersionNumber;
		public LocalizableCommand DataModelVirtualCommandBuildCacheLayout;
		public LocalizableCommand DataModelVirtualCommandCacheProperties;
		public LocalizableCommand DataModelVirtualCommandCreateNewCacheSchedule;
		public LocalizableCommand DataModelVirtualCommandDeployModelWithCustomSettings;
		public LocalizableCommand DataModelCommandDeployView;
		public LocalizableCommand DataModelCommandDeployBase;
		public LocalizableCommand DataModelVirtualCommandDeployModelWithDefaultSettings;
		public LocalizableCommand DataModelVirtualCommandDisableCachingForAll;
		public LocalizableCommand DataModelVirtualCommandEnableCachingForAll;
		public LocalizableCommand DataModelVirtualCommandEnableCDC;
		public LocalizableCommand DataModelVirtualCommandSetCacheSchedule;
		public LocalizableCommand DataModelVirtualCommandNew;
		public LocalizableCommand DataModelVirtualCommandRefreshLayouts;
		public LocalizableCommand DataModelVirtualCommandSetCacheStatus;
		public LocalizableCommand DataprepCommandNew;
		public LocalizableCommand DataprepEditorCommandExecuteQuery;
		public LocalizableCommand DataprepEditorCommandCancelQuery;
		public LocalizableCommand DataprepEditorCommandGoTo;
		public LocalizableCommand DataprepEditorCommandFindReplace;
		public LocalizableCommand DataprepEditorCommandChangeAlignment;
		public LocalizableCommand DataprepEditorCommandSplitHorizontalVertical;
		public LocalizableCommand DataprepEditorCommandIncreaseIndent;
		public LocalizableCommand DataprepEditorCommandDecreaseIndent;
		public LocalizableCommand DataprepEditorCommandToggleNavigation;
		public LocalizableCommand DataprepEditorCommandNavigateForward;
		public LocalizableCommand DataprepEditorCommandNavigateBack;
		public LocalizableCommand DataprepEditorCommandPrettyPrint;
		public LocalizableCommand DataprepEditorCommandRemoveCurrentCommand;
		public LocalizableCommand DbBrowserCommandExportDatabaseToDelimitedFiles;
		public LocalizableCommand DbBrowserCommandExportDatabaseToExcelFiles;
		public LocalizableCommand DbBrowserCommandScriptDatabase;
		public LocalizableCommand DbBrowserCommandAddDatabaseEngine;
		public LocalizableCommand DataSourceBrowserCommandShowProjectSources;
		public LocalizableCommand DataSourceBrowserCommandUpload;
		public LocalizableCommand DataSourceBrowserCommandDownload;
		public LocalizableCommand DbBrowserCommandAddCloudConnection;
		public LocalizableCommand DataSourceBrowserCommandShowCatalogSources;
		public LocalizableCommand DataSourceBrowserCommandFilterCatalogViews;
		public LocalizableCommand DataSourceBrowserCommandFilterCatalogArtifactTypeView;
		public LocalizableCommand DataSourceBrowserCommandFilterCatalogNamespaceView;
		public LocalizableCommand DataSourceBrowserCommandFilterProjectCatalogView;
		public LocalizableCommand DbBrowserCommandAddDeleteSnippet;
		public LocalizableCommand DbBrowserCommandAddDmlSnippet;
		public LocalizableCommand DbBrowserCommandAddInsertSnippet;
		public LocalizableCommand DbBrowserCommandAddUpdateSnippet;
		public LocalizableCommand DbBrowserCommandColumnBase;
		public LocalizableCommand DbBrowserCommandCopyStructure;
		public LocalizableCommand DbBrowserCommandCreateDataModel;
		public LocalizableCommand DbBrowserCommandDisconnectSelectedDatabaseEngine;
		public LocalizableCommand DbBrowserCommandDisplayTableRecords;
		public LocalizableCommand DbBrowserCommandDisplayTableSchema;
		public LocalizableCommand DbBrowserCommandDropColumn;
		public LocalizableCommand DbBrowserCommandDropIndex;
		public LocalizableCommand DbBrowserCommandDropTable;
		public LocalizableCommand DbBrowserCommandDropView;
		public LocalizableCommand DbBrowserCommandEnableCDCTable;
		public LocalizableCommand DbBrowserCommandExportToDelimited;
		public LocalizableCommand DbBrowserCommandExportToExcel;
		public LocalizableCommand DbBrowserCommandFilterDatabase;
		public LocalizableCommand DbBrowserCommandFilterDelimited;
		public LocalizableCommand DbBrowserCommandFilterExcel;
		public LocalizableCommand DbBrowserCommandFilterSources;
		public LocalizableCommand DbBrowserCommandGenerateCrud;
		public LocalizableCommand DbBrowserCommandIndexBase;
		public LocalizableCommand DbBrowserCommandMultipleTableCopy;
		public LocalizableCommand DbBrowserCommandNewQuery;
		public LocalizableCommand DbBrowserCommandPauseCaching;
		public LocalizableCommand DbBrowserCommandRefresh;
		public LocalizableCommand DbBrowserCommandRefreshProjectSources;
		public LocalizableCommand DbBrowserCommandRefreshSelectedDatabaseEngine;
		public LocalizableCommand DbBrowserCommandFilterCatalogViews;
		public LocalizableCommand DbBrowserCommandRenameColumn;
		public LocalizableCommand DbBrowserCommandRenameIndex;
		public LocalizableCommand DbBrowserCommandRenameView;
		public LocalizableCommand DbBrowserCommandRepopulateCache;
		public LocalizableCommand DbBrowserCommandResetCDCTable;
		public LocalizableCommand DbBrowserCommandResumeCaching;
		public LocalizableCommand DbBrowserCommandScriptBase;
		public LocalizableCommand DbBrowserCommandScriptIndexCreate;
		public LocalizableCommand DbBrowserCommandScriptIndexDrop;
		public LocalizableCommand DbBrowserCommandScriptRecordInsert;
		public LocalizableCommand DbBrowserCommandScriptTableBase;
		public LocalizableCommand DbBrowserCommandScriptTableCreate;
		public LocalizableCommand DbBrowserCommandScriptTableDelete;
		public LocalizableCommand DbBrowserCommandScriptTableDrop;
		public LocalizableCommand DbBrowserCommandScriptTableInsert;
		public LocalizableCommand DbBrowserCommandScriptTableSelect;
		public LocalizableCommand DbBrowserCommandScriptTableUpdate;
		public LocalizableCommand DbBrowserCommandShowCacheInfo;
		public LocalizableCommand DbBrowserCommandShowImpact;
		public LocalizableCommand DbBrowserCommandShowImpactAtServer;
		public LocalizableCommand DbBrowserCommandShowLineage;
		public LocalizableCommand DbBrowserCommandShowLineageAtServer;
		public LocalizableCommand DbBrowserCommandShowTableImpact;
		public LocalizableCommand DbBrowserCommandShowTableImpactAtServer;
		public LocalizableCommand DbBrowserCommandShowTableLineage;
		public LocalizableCommand DbBrowserCommandShowTableLineageAtServer;
		public LocalizableCommand DbBrowserCommandToggleProject;
		public LocalizableCommand DbBrowserCommandTruncateTable;
		public LocalizableCommand DbBrowserCommandValidateData;
		public LocalizableCommand DbBrowserCommandViewBase;
		public LocalizableCommand DbBrowserCommandViewCacheStatus;
		public LocalizableCommand DbBrowserTableCommandBase;
		public LocalizableCommand DbConnectionMapsCommandAdd;
		public LocalizableCommand DbConnectionMapsCommandEdit;
		public LocalizableCommand DbConnectionMapsCommandRemove;
		public LocalizableCommand DbConnectionMapsCommandsBase;
		public LocalizableCommand DeactivateLicense;
		public LocalizableCommand DeletePathMapping;
		public LocalizableCommand DeleteScriptNode;
		public LocalizableCommand DeployAllGraph;
		public LocalizableCommand CommandDeployTemplateToLandlord;
		public LocalizableCommand CommandDeployToolsToLandlord;
		public LocalizableCommand DeployAllVirtualDataModels;
		public LocalizableCommand DeployAPIFlow;
		public LocalizableCommand ToolbarCommandDownload;
		public LocalizableCommand DeployAPIFlowBulk;
		public LocalizableCommand DeployDeploymentConfigRESTAPI;
		public LocalizableCommand DeployGraph;
		public LocalizableCommand DeployLLM;
		public LocalizableCommand Deployment2CommandRemoveDeployment;
		public LocalizableCommand Deployment2CommandSaveDeployment;
		public LocalizableCommand Deployment2ListCommandRefresh;
		public LocalizableCommand DeploymentBrowserCommandCollapseTree;
		public LocalizableCommand DeploymentBrowserCommandExpandTree;
		public LocalizableCommand DeploymentBrowserCommandRefreshDepTree;
		public LocalizableCommand DeploymentBrowserCommandRefreshTree;
		public LocalizableCommand DeploymentBrowserCommandRemoveAllDeployments;
		public LocalizableCommand DeploymentCommandAddDeployment;
		public LocalizableCommand DeploymentCommandDisableDepTree;
		public LocalizableCommand DeploymentCommandDisableDepTreeFromSubmenu;
		public LocalizableCommand DeploymentCommandEnableDepTree;
		public LocalizableCommand DeploymentCommandEnableDepTreeFromSubmenu;
		public LocalizableCommand DeploymentCommandExportDeployment;
		public LocalizableCommand DeploymentCommandGenerateTestFlow;
		public LocalizableCommand DeploymentCommandGenerateBulkTestFlow;
		public LocalizableCommand DeploymentCommandGenerateTestFlows;
		public LocalizableCommand DeploymentCommandImportDeployment;
		public LocalizableCommand DeploymentCommandRemoveDeployment;
		public LocalizableCommand DeploymentCommandSaveDeployment;
		public LocalizableCommand DeploymentCommandSaveDescription;
		public LocalizableCommand DeploymentCommandView;
		public LocalizableCommand DeploymentCommandViewStats;
		public LocalizableCommand DeploymentsBrowserCommandsFilterActiveDep;
		public LocalizableCommand DeploySharedConnectionBulk;
		public LocalizableCommand DeployVirtualDataModel;
		public LocalizableCommand DiagramCommandAutoLayout;
		public LocalizableCommand DiagramCommandBase;
		public LocalizableCommand DiagramCommandCollapseAll;
		public LocalizableCommand DiagramCommandExpandAll;
		public LocalizableCommand DiagramCommandZoomCustom;
		public LocalizableCommand DiagramCommandZoomFit;
		public LocalizableCommand DiagramCommandZoomIn;
		public LocalizableCommand DiagramCommandZoomOut;
		public LocalizableCommand DiagramCommandResetZoom;
		public LocalizableCommand DiagramCommandAdvancedFilter;
		public LocalizableCommand DimensionModelCommandNew;
		public LocalizableCommand DiscardChanges;
		public LocalizableCommand DockWindowCommand;
		public LocalizableCommand DockWindowCommandAutoHide;
		public LocalizableCommand DockWindowCommandAutoHideAll;
		public LocalizableCommand DockWindowCommandDockable;
		public LocalizableCommand DockWindowCommandFloating;
		public LocalizableCommand DockWindowCommandHide;
		public LocalizableCommand DockWindowCommandTabbedDocument;
		public LocalizableCommand DockWindowInViewMenu;
		public LocalizableCommand DockWindowViewChangeColorScheme;
		public LocalizableCommand DockWindowViewFullScreen;
		public LocalizableCommand DocumentWindowContextCommandBase;
		public LocalizableCommand DocumentWindowContextCommandCopyFullPath;
		public LocalizableCommand DocumentWindowContextCommandOpenFolder;
		public LocalizableCommand DocumentWindowContextCommandSave;
		public LocalizableCommand DocumentWindowContextCommandSaveAndClose;
		public LocalizableCommand EdiMaintenanceCommand;
		public LocalizableCommand EDIMaintenanceCommandBase;
		public LocalizableCommand EdiMaintenanceCommandNewCustomRepository;
		public LocalizableCommand EdiMaintenanceCommandNewPartnerProfile;
		public LocalizableCommand EDIMaintenanceDeleteItem;
		public LocalizableCommand EDIMaintenanceSaveItem;
		public LocalizableCommand EDIMaintenanceVerifyItem;
		public LocalizableCommand EDIPartnerCommandBase;
		public LocalizableCommand EdiPartnerCommandGenerateTestData;
		public LocalizableCommand EditDifferentNode;
		public LocalizableCommand EditInputLayout;
		public LocalizableCommand EditorCommandBase;
		public LocalizableCommand EditorCommandPrintAndPreviewBase;
		public LocalizableCommand EditorControlCommands;
		public LocalizableCommand EditOutputLayout;
		public LocalizableCommand EditRestParameters;
		public LocalizableCommand EditRestRequest;
		public LocalizableCommand EDIValidationCommandAdd;
		public LocalizableCommand EDIValidationCommandBase;
		public LocalizableCommand EDIValidationCommandDelete;
		public LocalizableCommand EDIValidationCommandEdit;
		public LocalizableCommand EDIValidationRuleCommandBase;
		public LocalizableCommand EDIValidationRuleCommandMoveDown;
		public LocalizableCommand EDIValidationRuleCommandMoveUp;
		public LocalizableCommand EnableFlowForCatalog;
		public LocalizableCommand EventLogger;
		public LocalizableCommand ExpandCanvas;
		public LocalizableCommand ExportPathMapping;
		public LocalizableCommand ExportTaskToXml;
		public LocalizableCommand ExportToDataPrep;
		public LocalizableCommand ExtendLicense;
		public LocalizableCommand ExtendLicenseFeatures;
		public LocalizableCommand FileBrowserCopy;
		public LocalizableCommand FileBrowserCopyPath;
		public LocalizableCommand FileBrowserCut;
		public LocalizableCommand FileBrowserDelete;
		public LocalizableCommand FileBrowserPaste;
		public LocalizableCommand FileBrowserRename;
		public LocalizableCommand FileExit;
		public LocalizableCommand FilePathBrowserControlAddConnection;
		public LocalizableCommand FilePathBrowserControlBack;
		public LocalizableCommand FilePathBrowserControlCreateFolder;
		public LocalizableCommand FilePathBrowserControlRefresh;
		public LocalizableCommand FilePathBrowserControlUploadFiles;
		public LocalizableCommand FilePathBrowserControlUploadFolder;
		public LocalizableCommand FilePathBrowserControlDownload;
		public LocalizableCommand FilePathBrowserControlToggleRightPane;
		public LocalizableCommand FilterCommandAllResources;
		public LocalizableCommand FilterCommandBase;
		public LocalizableCommand FilterCommandCmdResource;
		public LocalizableCommand FilterCommandDeployedResource;
		public LocalizableCommand FilterCommandServerResource;
		public LocalizableCommand FilterCommandCatalogArtifacts;
		public LocalizableCommand FlowCommandActionProperties;
		public LocalizableCommand FlowCommandAddActionAdd;
		public LocalizableCommand FlowCommandAddActionJoinWith;
		public LocalizableCommand FlowCommandAddActionRecent;
		public LocalizableCommand FlowCommandAddActionTransform;
		public LocalizableCommand FlowCommandAddActionWriteTo;
		public LocalizableCommand FlowCommandAddToApiTree;
		public LocalizableCommand FlowCommandAlign;
		public LocalizableCommand FlowCommandAlignBottom;
		public LocalizableCommand FlowCommandAlignLeft;
		public LocalizableCommand FlowCommandAlignRight;
		public LocalizableCommand FlowCommandAlignTop;
		public LocalizableCommand FlowCommandAutoExpandElement;
		public LocalizableCommand FlowCommandAutoExpandMenu;
		public LocalizableCommand FlowCommandAutoExpandNode;
		public LocalizableCommand FlowCommandAutoExpandNodeScreen;
		public LocalizableCommand FlowCommandBase;
		public LocalizableCommand FlowCommandBrowseFiles;
		public LocalizableCommand FlowCommandBrowseFolder;
		public LocalizableCommand FlowCommandBuildLayoutBase;
		public LocalizableCommand FlowCommandChangeActionToLocal;
		public LocalizableCommand FlowCommandChangeDataCapture;
		public LocalizableCommand FlowCommandChangeSharedAction;
		public LocalizableCommand FlowCommandCollapseAllTreeNodes;
		public LocalizableCommand FlowCommandConfusionMatrix;
		public LocalizableCommand FlowCommandCreateTable;
		public LocalizableCommand FlowCommandCreateTablesForAllDbActions;
		public LocalizableCommand FlowCommandDatabaseTable;
		public LocalizableCommand FlowCommandDiagramAutoFitAll;
		public LocalizableCommand FlowCommandDiagramSafeMode;
		public LocalizableCommand FlowCommandDiagramShowMessages;
		public LocalizableCommand FlowCommandDiagramShowOverview;
		public LocalizableCommand FlowCommandEditDataModel;
		public LocalizableCommand FlowCommandEditFile;
		public LocalizableCommand FlowCommandEditPartnerProfile;
		public LocalizableCommand FlowCommandEditReportMiningDefinition;
		public LocalizableCommand FlowCommandEditSchema;
		public LocalizableCommand FlowCommandEditSharedActionFile;
		public LocalizableCommand FlowCommandElementSortOn;
		public LocalizableCommand FlowCommandEnableItemChangeDataCapture;
		public LocalizableCommand FlowCommandEnableTableChangeDataCapture;
		public LocalizableCommand FlowCommandExtractSubflow;
		public LocalizableCommand FlowCommandFillCodeLookup;
		public LocalizableCommand FlowCommandFillOutputHeaders;
		public LocalizableCommand FlowCommandGenerateXsd;
		public LocalizableCommand FlowCommandGenerateIndexforVectorFields;
		public LocalizableCommand FlowCommandGotoAction;
		public LocalizableCommand FlowCommandHelp;
		public LocalizableCommand FlowCommandHideReportModelDisabledField;
		public LocalizableCommand FlowCommandInlineSubflow;
		public LocalizableCommand FlowCommandMarkDetached;
		public LocalizableCommand FlowCommandMarkDoNotPushdown;
		public LocalizableCommand FlowCommandMarkLoop;
		public LocalizableCommand FlowCommandMarkSingleton;
		public LocalizableCommand FlowCommandMarkSkip;
		public LocalizableCommand FlowCommandMarkSource;
		public LocalizableCommand FlowCommandMarkSubflowInput;
		public LocalizableCommand FlowCommandMarkTransformation;
		public LocalizableCommand FlowCommandOpenQueryWindow;
		public LocalizableCommand FlowCommandOpenRestApiConnection;
		public LocalizableCommand FlowCommandPerformFullLoad;
		public LocalizableCommand FlowCommandPostAnalyticsTests;
		public LocalizableCommand FlowCommandPostEstimationTest;
		public LocalizableCommand FlowCommandPreAnalyticsTests;
		public LocalizableCommand FlowCommandPreEstimationTest;
		public LocalizableCommand FlowCommandPreview;
		public LocalizableCommand FlowCommandPreviewBase;
		public LocalizableCommand FlowCommandPreviewGenerateLayout;
		public LocalizableCommand FlowCommandPreviewInput;
		public LocalizableCommand FlowCommandResolveLLMPrompts;
		public LocalizableCommand FlowCommandPreviewRawDataRestInput;
		public LocalizableCommand FlowCommandPreviewRawDataRestOutput;
		public LocalizableCommand FlowCommandPreviewSql;
		public LocalizableCommand FlowCommandProcessTreeNodeQuery;
		public LocalizableCommand FlowCommandQuickProfile;
		public LocalizableCommand FlowCommandReplaceDocumentPathInfo;
		public LocalizableCommand FlowCommandReplaceDocumentPathInfoDistinct;
		public LocalizableCommand FlowCommandReplaceDocumentPathInfoDistinctAndConsolidate;
		public LocalizableCommand FlowCommandRemoveAction;
		public LocalizableCommand FlowCommandRenameNode;
		public LocalizableCommand FlowCommandRenameToMatchHttpsStatus;
		public LocalizableCommand FlowCommandRenameToMatchTableName;
		public LocalizableCommand FlowCommandResetChangeDataCapture;
		public LocalizableCommand FlowCommandUndoLastRunChangeDataCapture;
		public LocalizableCommand FlowCommandSaveAsSharedAction;
		public LocalizableCommand FlowCommandShowActionLineage;
		public LocalizableCommand FlowCommandShowLineage;
		public LocalizableCommand FlowCommandShowMappingGroup;
		public LocalizableCommand FlowCommandShowMappingGroupItem;
		public LocalizableCommand FlowCommandShowReportModelDisabledField;
		public LocalizableCommand FlowCommandShowTableInDbBrowser;
		public LocalizableCommand FlowCommandSort;
		public LocalizableCommand FlowCommandStatisticalTests;
		public LocalizableCommand FlowCommandTreeNodeApplyToAllGroups;
		public LocalizableCommand FlowCommandTreeNodeCopyLayout;
		public LocalizableCommand FlowCommandTreeNodeDenormalizeApplyToAllGroupsWithSimilarNames;
		public LocalizableCommand FlowCommandTreeNodeLocateMappedDestinations;
		public LocalizableCommand FlowCommandTreeNodeLocateMappedSource;
		public LocalizableCommand FlowCommandTreeNodeLocateParent;
		public LocalizableCommand FlowCommandTreeNodeMakeCollection;
		public LocalizableCommand FlowCommandTreeNodeMakeSingleInstance;
		public LocalizableCommand FlowCommandTreeNodeMetaTransformCollapseSubNodes;
		public LocalizableCommand FlowCommandTreeNodeMetaTransformHide;
		public LocalizableCommand FlowCommandTreeNodeMetaTransformHideAllUnmapped;
		public LocalizableCommand FlowCommandTreeNodeMetaTransformHideExcluded;
		public LocalizableCommand FlowCommandTreeNodeMetaTransformLayout;
		public LocalizableCommand FlowCommandTreeNodeModifyElement;
		public LocalizableCommand FlowCommandTreeNodeNormalizeApplyToAllGroupsWithSimilarNames;
		public LocalizableCommand FlowCommandTreeNodePasteLayout;
		public LocalizableCommand FlowCommandTreeNodePasteLayoutAddElements;
		public LocalizableCommand FlowCommandTreeNodePasteLayoutReplace;
		public LocalizableCommand FlowCommandTreeNodeRemoveAllElements;
		public LocalizableCommand FlowCommandTreeNodeRemoveAllMaps;
		public LocalizableCommand FlowCommandTreeNodeRemoveElement;
		public LocalizableCommand FlowCommandTreeNodeRemoveElementCascade;
		public LocalizableCommand FlowCommandTreeNodeRemoveObjectNode;
		public LocalizableCommand FlowCommandTreeNodeRenameElement;
		public LocalizableCommand FlowCommandTruncateTable;
		public LocalizableCommand FlowCommandUseOrthogonalLinks;
		public LocalizableCommand FlowCommandVerifyItem;
		public LocalizableCommand FlowCommandViewBase;
		public LocalizableCommand FlowCommandViewModelInfo;
		public LocalizableCommand FlowCommandViewSchema;
		public LocalizableCommand FlowCommandViewTable;
		public LocalizableCommand FlowCommandVisualizeData;
		public LocalizableCommand FlowLinkCommandChangeLinkType;
		public LocalizableCommand FlowLinkCommandShowDynamicMapProperties;
		public LocalizableCommand FormatMaintenanceCommand;
		public LocalizableCommand GeneralCommandToggleBinaryMode;
		public LocalizableCommand GeneralEditorCommandBase;
		public LocalizableCommand GenerateAgentSwagger;
		public LocalizableCommand GenerateCacheTableScript;
		public LocalizableCommand GenerateCar;
		public LocalizableCommand GenerateCarForAPIsUnderFolder;
		public LocalizableCommand GenerateRestRequestUrl;

		/// <summary>
		/// The declared type changes to LocalizableMessage here. The Git entries then alternate
		/// between runs of LocalizableMessage and runs of LocalizableCommand, so copy the type from
		/// a neighbour in the same run when adding an entry. A wrong type compiles only where the
		/// assigned value fits that type.
		/// </summary>
		public LocalizableMessage GitAlreadyGitRepoExceptionMessage;
		
		public LocalizableMessage GitBranchInitialCommitNotFoundExceptionMessage;
		
		public LocalizableMessage GitBranchNotFoundExceptionMessageP0;
		
		public LocalizableMessage GitBranchNotLocalExceptionMessageP0;
		
		public LocalizableMessage GitBranchRenameOnSuccessMessage;
		
		public LocalizableMessage GitCheckoutConflictExceptionMessage;
		
		public LocalizableMessage GitCheckoutOnSuccessMessage;
		
		public LocalizableMessage GitCherryPickNotCommittedExceptionMessage;
		
		public LocalizableMessage GitCloneOnSuccessMessage;
		
		/// <summary>
		/// The GitCommand entries from here through GitCommandViewChangesBrowser are
		/// LocalizableCommand. LocalizableMessage fields resume right after them with
		/// GitCommitNotFoundExceptionMessageP0.
		/// </summary>
		public LocalizableCommand GitCommandCheckoutBranch;
		public LocalizableCommand GitCommandCloneRepository;
		public LocalizableCommand GitCommandCloseRepository;
		public LocalizableCommand GitCommandCopyCommitIdToClipboard;
		public LocalizableCommand GitCommandCreateRepository;
		public LocalizableCommand GitCommandDelete;
		public LocalizableCommand GitCommandDeleteBranch;
		public LocalizableCommand GitCommandDeleteNewFiles;
		public LocalizableCommand GitCommandExpandCollapse;
		public LocalizableCommand GitCommandFetch;
		public LocalizableCommand GitCommandManageRemote;
		public LocalizableCommand GitCommandMergeFromBranchTree;
		public LocalizableCommand GitCommandMergeFromTopMenu;
		public LocalizableCommand GitCommandNewBranch;
		public LocalizableCommand GitCommandOpenBrowsers;
		public LocalizableCommand GitCommandOpenInCommandPrompt;
		public LocalizableCommand GitCommandOpenInFileExplorer;
		public LocalizableCommand GitCommandOpenRepository;
		public LocalizableCommand GitCommandPreviewConflict;
		public LocalizableCommand GitCommandPreviewConflictPreviewNone;
		public LocalizableCommand GitCommandPreviewConflictPreviewOurs;
		public LocalizableCommand GitCommandPreviewConflictPreviewTheirs;
		public LocalizableCommand GitCommandPull;
		public LocalizableCommand GitCommandPush;
		public LocalizableCommand GitCommandRecentRepositories;
		public LocalizableCommand GitCommandRefreshBranchesBrowser;
		public LocalizableCommand GitCommandRefreshBranchHistory;
		public LocalizableCommand GitCommandRefreshChangesBrowser;
		public LocalizableCommand GitCommandRenameBranch;
		public LocalizableCommand GitCommandResolveConflict;
		public LocalizableCommand GitCommandResolveConflictExcludeFromOurs;
		public LocalizableCommand GitCommandResolveConflictExcludeFromTheirs;
		public LocalizableCommand GitCommandResolveConflictTakeNone;
		public LocalizableCommand GitCommandResolveConflictTakeOurs;
		public LocalizableCommand GitCommandResolveConflictTakeTheirs;
		public LocalizableCommand GitCommandRevertCommit;
		public LocalizableCommand GitCommandRollback;
		public LocalizableCommand GitCommandSettings;
		public LocalizableCommand GitCommandStage;
		public LocalizableCommand GitCommandStageAll;
		public LocalizableCommand GitCommandUnstage;
		public LocalizableCommand GitCommandUnstageAll;
		public LocalizableCommand GitCommandViewBranchesBrowser;
		public LocalizableCommand GitCommandViewBranchHistory;
		public LocalizableCommand GitCommandViewChangesBrowser;
		
		public LocalizableMessage GitCommitNotFoundExceptionMessageP0;
		
		public LocalizableMessage GitCommitOnSuccessMessage;
		
		public LocalizableMessage GitCommitPushOnSuccessMessage;
		
		public LocalizableMessage GitCommitsNotFoundExceptionMessage;
		
		public LocalizableMessage GitCommittedFilesNotFoundExceptionMessage;
		
		public LocalizableMessage GitCommitterEmailEmptyExceptionMessage;
		
		public LocalizableMessage GitCommitterNameEmptyExceptionMessage;
		
		public LocalizableMessage GitConflictedFileNotExistsExceptionP0;
		
		public LocalizableMessage GitConnectInfoNullExceptionMessage;
		
		public LocalizableMessage GitCreateBranchOnSuccessMessage;
		
		public LocalizableMessage GitCreateOnSuccessMessage;
		
		public LocalizableMessage GitDeleteBranchOnSuccessMessage;
		
		public LocalizableMessage GitEmptyBranchNameExceptionMessage;
		
		public LocalizableMessage GitEmptyCommitExceptionMessage;
		
		public LocalizableMessage GitEmptyCommitMessageExceptionMessage;
		
		public LocalizableMessage GitEmptyParentCommitExceptionMessage;
		
		public LocalizableMessage GitEnterAuthenticationInfoExceptionMessage;
		
		public LocalizableMessage GitFetchOnSuccessMessage;
		
		public LocalizableMessage GitFileSizeLimitExceededExceptionMessage;
		
		public LocalizableMessage GitGitControllerNullExceptionMessage;
		
		public LocalizableMessage GitInitialRepositoryWelcomeReadMeMessage;
		
		public LocalizableMessage GitInvalidBranchNameExceptionMessage;
		
		public LocalizableMessage GitInvalidEmailExceptionMessage;
		
		public LocalizableMessage GitInvalidRemoteNameExceptionMessage;

		public LocalizableMessage GitMergeBranchOnSuccessMessage;
		
		public LocalizableMessage GitMergeConflictResolutionMessage;
		
		public LocalizableMessage GitMergeConflictResolutionNoneException;
		
		public LocalizableMessage GitMergeConflictsException;
		
		public LocalizableMessage GitMergeConflictsNullException;
		
		public LocalizableMessage GitMergeOnSuccessMessage;
		
		public LocalizableMessage GitMergeOptionFileContentNullException;
		
		public LocalizableMessage GitNameConflictExceptionMessageP0;
		
		public LocalizableMessage GitNoFilesSelectedForCommitExceptionMessage;
		
		public LocalizableMessage GitParamInvalidExceptionMessageP0P1;
		
		public LocalizableMessage GitParamNullOrEmptyExceptionMessageP0;
		
		public LocalizableMessage GitPathNotFoundExceptionMessageP0;
		
		public LocalizableMessage GitProviderNullExceptionMessage;
		
		public LocalizableMessage GitPullConflictsException;
		
		public LocalizableMessage GitPullOnSuccessMessage;
		
		public LocalizableMessage GitPushOnSuccessMessage;
		
		public LocalizableMessage GitRemoteNotFoundExceptionMessageP0;
		
		/// <summary>
		/// GitRepoMustBeOpenToExecuteThisCommand and GitRepositoryMustBeOpenToExecuteThisCommand on
		/// the next entry are separate fields. Setting one leaves the other untouched, so a read of
		/// either sees a value only if that exact field was assigned.
		/// </summary>
		public LocalizableMessage GitRepoMustBeOpenToExecuteThisCommand;

		public LocalizableMessage GitRepositoryMustBeOpenToExecuteThisCommand;

		public LocalizableMessage GitRepositoryNotFoundExceptionMessageP0;
		
		public LocalizableMessage GitSourceBranchNotSelectedExceptionMessage;
		
		public LocalizableMessage GitStageFileOrFolderNotFoundExceptionMessage;
		
		public LocalizableMessage GitStashInitialCommitNotFoundExceptionMessage;
		
		public LocalizableMessage GitUndoNoFilesProvidedExceptionMessage;
		
		public LocalizableMessage GitUnStageFileOrFolderNotFoundExceptionMessage;
		
		/// <summary>
		/// Every field from here to the end of this class part is LocalizableCommand;
		/// GitUnStageFileOrFolderNotFoundExceptionMessage is the last LocalizableMessage.
		/// </summary>
		public LocalizableCommand HelpCommandAbout;
		public LocalizableCommand HelpCommandContents;
		public LocalizableCommand HelpCommandIndex;
		public LocalizableCommand HelpCommandSearch;
		public LocalizableCommand HistoryCommandCompare;

		public LocalizableCommand ImpactDiagramCommandHideResetRoot;

		public LocalizableCommand ImpactDiagramCommandShowImpactForDocument;

		public LocalizableCommand ImportPathMapping;

		public LocalizableCommand ImportTaskFromXml;

		public LocalizableCommand ImportUsersFromExcel;

		public LocalizableCommand IndexControlAddIndex;

		public LocalizableCommand IndexControlAddPKIndex;

		public LocalizableCommand IndexControlAutoGenerateIndexes;

		public LocalizableCommand IndexControlDeleteIndex;

		public LocalizableCommand JobMonitorCommandBase;
		
		public LocalizableCommand JobMonitorRefreshMonitorView;

		public LocalizableCommand JobMonitorScheduleJobCommand;

		public LocalizableCommand JsonVisualizerCommandBeautify;
		public LocalizableCommand XmlVisualizerCommandBeautify;
		public LocalizableCommand JsonVisualizerCommandCopy;
		public LocalizableCommand XmlVisualizerCommandCopy;
		public LocalizableCommand JsonVisualizerCommandExport;
		public LocalizableCommand XmlVisualizerCommandExport;
		public LocalizableCommand JsonVisualizerCommandImport;
		public LocalizableCommand XmlVisualizerCommandImport;
		public LocalizableCommand JsonVisualizerCommandMinify;
		public LocalizableCommand XmlVisualizerCommandMinify;
		public LocalizableCommand JsonVisualizerCommandVerify;
		public LocalizableCommand EncodedUrlVisualizerCommandCopy;
		public LocalizableCommand EncodedUrlVisualizerCommandVerify;
		public LocalizableCommand XmlVisualizerCommandVerify;

		public LocalizableCommand LayoutGridCommandBase;

		public LocalizableCommand LayoutTreeCommandOriginalOrder;
		public LocalizableCommand LayoutTreeCommandSortAlphabetically;

		public LocalizableCommand LineageCommandBase;

		public LocalizableCommand LineageDiagramCollapseAtLevel;

		public LocalizableCommand LineageDiagramCommandApplyFilters;

		public LocalizableCommand LineageDiagramCommandConsolidateDataSources;

		public LocalizableCommand LineageDiagramCommandExportGraphToPNG;

		public LocalizableCommand LineageDiagramCommandGoToItem;

		public LocalizableCommand LineageDiagramCommandHideAllTransformations;

		public LocalizableCommand LineageDiagramCommandHideContextAndSingleton;

		public LocalizableCommand LineageDiagramCommandHideResetRoot;

		public LocalizableCommand LineageDiagramCommandHideSetTransformations;

		public LocalizableCommand LineageDiagramCommandHideUnHideActionAlias;

		public LocalizableCommand LineageDiagramCommandHideUnHideActionName;

		public LocalizableCommand LineageDiagramCommandHideUnHidePaths;

		public LocalizableCommand LineageDiagramCommandHideUnHideServerAndDataBaseInformation;

		public LocalizableCommand LineageDiagramCommandHideUnHideServerInformation;

		public LocalizableCommand LineageDiagramCommandShowImpactListView;

		public LocalizableCommand LineageDiagramCommandShowLineageForAction;

		public LocalizableCommand LineageDiagramCommandShowLineageForDocument;

		public LocalizableCommand LineageDiagramCommandShowNextLineageGraph;

		public LocalizableCommand LineageDiagramCommandShowPreviousLineageGraph;

		public LocalizableCommand LineageGridExportToExcel;

		public LocalizableCommand LineageImpactBrowserCommandShowLineage;

		public LocalizableCommand LineageImpactBrowserCommandShowLineageAppend;

		public LocalizableCommand ListEditorCommandAdd;

		public LocalizableCommand ListEditorCommandBase;

		public LocalizableCommand ListEditorCommandRemove;

		public LocalizableCommand ListEditorCommandSave;

		public LocalizableCommand ListenerMonitorCommandPause;
		public LocalizableCommand ListenerMonitorCommandRestart;
		public LocalizableCommand ListenerMonitorCommandShowEvents;
		public LocalizableCommand ListenerMonitorCommandStart;

		public LocalizableCommand ListViewResourceCommandAllow;
		public LocalizableCommand ListViewResourceCommandDisAllow;

		public LocalizableCommand LoadSettingsCommandNew;

		public LocalizableCommand ManageClientLicense;

		public LocalizableCommand ManageLicense;

		public LocalizableCommand ManageServerLicense;

		public LocalizableCommand ManageWorkspaces;

		public LocalizableCommand MapEditorCommandBase;

		public LocalizableCommand MapLinkCommandChangeMapType;

		public LocalizableCommand MapLinkCommandFindMapFromAndTo;

		public LocalizableCommand MapLinkCommandLoopOptions;

		public LocalizableCommand MapperCommandMakeAggregate;

		public LocalizableCommand MapperCommandMakeManyToOne;

		public LocalizableCommand MapperCommandMakeOneToMany;

		public LocalizableCommand MapperCommandMakeOneToOne;

		public LocalizableCommand MapperCommandNextMappingGroup;

		public LocalizableCommand MapperCommandPreviousMappingGroup;

		public LocalizableCommand MapPropertiesCommandBase;

		public LocalizableCommand MetaTreeCommandAddChild;

		public LocalizableCommand MetaTreeCommandAddCompositeElementRef;

		public LocalizableCommand MetaTreeCommandAddEdiGroup;

		public LocalizableCommand MetaTreeCommandAddElementRef;

		public LocalizableCommand MetaTreeCommandAddReferenced;

		public LocalizableCommand MetaTreeCommandAddSegmentRef;

		public LocalizableCommand MetaTreeCommandBase;
		public LocalizableCommand MetaTreeCommandBuildLayoutFromSampleFile;
		public LocalizableCommand MetaTreeCommandBuildLayoutFromSpec;
		public LocalizableCommand MetaTreeCommandDeleteGridRow;
		public LocalizableCommand MetaTreeCommandDeleteMeta;
		public LocalizableCommand MetaTreeCommandGenerateDefaultLayout;
		public LocalizableCommand MetaTreeCommandGenerateLayoutViaRunRequest;
		public LocalizableCommand MetaTreeCommandGenerateLayoutViaSampleText;
		public LocalizableCommand MetaTreeCommandMoveDown;
		public LocalizableCommand MetaTreeCommandMoveElementDown;
		public LocalizableCommand MetaTreeCommandMoveElementUp;
		public LocalizableCommand MetaTreeCommandMoveUp;
		public LocalizableCommand MetaTreeCommandRefreshLayout;
		public LocalizableCommand MetaTreeCommandRenameObject;
		public LocalizableCommand MetaTreeCommandRestRequestLayoutSetting;
		public LocalizableCommand MetaTreeCommandToggleVisibility;
		public LocalizableCommand MetaTreeCommandUnselectParameter;

		public LocalizableCommand MoveFieldDownCommand;

		public LocalizableCommand MoveFieldUpCommand;

		public LocalizableCommand MultipleTableSelectionCommandBase;

		public LocalizableCommand MultipleTableSelectionCommandDeselectAll;

		public LocalizableCommand MultipleTableSelectionCommandSelectAll;

		public LocalizableCommand MultipleTableSelectionCommandShowViews;

		public LocalizableCommand NewProject;

		public LocalizableCommand NodeMetaTreeCommandBase;

		public LocalizableCommand ObjectCommandAddRelationships;

		public LocalizableCommand ObjectCommandClose;

		public LocalizableCommand ObjectCommandCopy;

		public LocalizableCommand ObjectCommandDelete;

		public LocalizableCommand ObjectCommandEditDataModelConnectionInfo;

		public LocalizableCommand ObjectCommandLoadXmlFromFile;

		public LocalizableCommand ObjectCommandNewDataModel;

		public LocalizableCommand ObjectCommandNewDataSource;

		public LocalizableCommand ObjectCommandNewObject;

		public LocalizableCommand ObjectCommandNewSharedLayout;

		public LocalizableCommand ObjectCommandNewTransferSetting;

		public LocalizableCommand ObjectCommandOpen;

		public LocalizableCommand ObjectCommandRefreshDataModel;

		public LocalizableCommand ObjectCommandRename;

		public LocalizableCommand ObjectCommandReverseEngineerDataModel;

		public LocalizableCommand ObjectCommandRunTransferOnClient;

		public LocalizableCommand ObjectCommandRunTransferOnServer;

		public LocalizableCommand ObjectCommandRunValidate;

		public LocalizableCommand ObjectCommandSave;

		public LocalizableCommand ObjectCommandSaveAs;

		public LocalizableCommand ObjectCommandSaveXmlToFile;

		public LocalizableCommand ObjectCommandScheduleTransfer;

		public LocalizableCommand ObjectCommandVerify;

		public LocalizableCommand ObjectCommandVerifySetting;

		public LocalizableCommand ObjectCommandViewLog;

		public LocalizableCommand ObjectNodeCommandCollapseAll;

		public LocalizableCommand ObjectNodeCommandExpandAll;

		public LocalizableCommand OdbcUICommandsBase;

		public LocalizableCommand OlapViewerCommandChartTotals;

		public LocalizableCommand OlapViewerCommandEdit;

		public LocalizableCommand OlapViewerCommandPrint;

		public LocalizableCommand OlapViewerCommandPrintPreview;

		public LocalizableCommand OlapViewerCommandRefresh;

		public LocalizableCommand OlapViewerCommandShowGridLines;

		public LocalizableCommand OlapViewerCommandShowTitle;

		public LocalizableCommand OlapViewerCommandStacked;

		public LocalizableCommand OpenDashboard;

		public LocalizableCommand OpenPlotFlow;

		public LocalizableCommand OpenProject2;

		public LocalizableCommand PackageInstallCommand;

		public LocalizableCommand PageLayoutCommand;

		public LocalizableCommand PathInfoReplacementCommandsApplyToAll;

		public LocalizableCommand PathInfoReplacementCommandsBase;

		public LocalizableCommand PathInfoReplacementCommandsDiscard;

		public LocalizableCommand PathInfoReplacementCommandsSwitchModeToGrouped;

		public LocalizableCommand PathInfoReplacementCommandsSwitchModeToListView;

		public LocalizableCommand PendingChangesCommandCheckin;

		public LocalizableCommand PendingChangesCommandShowConflicts;

		public LocalizableCommand PendingChangesCommandUndoPendingChanges;

		public LocalizableCommand PickTableCommandAddTables;

		public LocalizableCommand PickTableCommandBase;

		public LocalizableCommand PickTableCommandDeselectAll;

		public LocalizableCommand PickTableCommandsSelectAll;

		public LocalizableCommand PickTableCommandsStopAdd;

		public LocalizableCommand PlotViewFilter;

		public LocalizableCommand PluginCommandMoveToNext;

		public LocalizableCommand PluginCommandMoveToPrevious;

		public LocalizableCommand PluginsCommandAdd;

		public LocalizableCommand PluginsCommandBase;

		public LocalizableCommand PluginsCommandRemove;

		public LocalizableCommand PreviewCommandBase;

		public LocalizableCommand PreviewCommandCopyJson;

		public LocalizableCommand PreviewCommandSaveJson;

		public LocalizableCommand PreviewCommandShowCurrentField;

		public LocalizableCommand PreviewCommandShowDestination;

		public LocalizableCommand PreviewCommandShowDestinationDataQualityStatistics;

		public LocalizableCommand PreviewCommandShowDestinationStatistics;

		public LocalizableCommand PreviewCommandShowErrorInfo;

		public LocalizableCommand PreviewCommandShowSource;

		public LocalizableCommand PreviewCommandShowSourceDataQualityStatistics;

		public LocalizableCommand PreviewCommandShowSourceStatistics;

		public LocalizableCommand PreviewCommandShowWithMessages;

		public LocalizableCommand PreviewCommandStop;

		public LocalizableCommand PreviewCommandStopStatistics;

		public LocalizableCommand ProfileCommandBase;

		public LocalizableCommand ProfileCommandChangeDetailLogLevel;

		public LocalizableCommand ProfileCommandDataQuality;

		public LocalizableCommand ProfileCommandExportSourceRecordsToDelimited;

		public LocalizableCommand ProfileCommandExportSourceRecordsToExcel;

		public LocalizableCommand ProfileCommandExportSummaryToExcel;

		public LocalizableCommand ProfileCommandFieldProfile;

		public LocalizableCommand ProfileCommandPerformSearch;

		public LocalizableCommand ProfileCommandPerformSearchRegex;

		public LocalizableCommand ProfileCommandRecordLevelDetail;

		public LocalizableCommand ProfileCommandRefresh;

		public LocalizableCommand ProfileCommandShowDestination;

		public LocalizableCommand ProfileCommandShowSource;

		public LocalizableCommand ProfileCommandTransferInfo;

		public LocalizableCommand ProgramOutputCategory;

		public LocalizableCommand ProgramOutputCategoryLabel;

		public LocalizableCommand ProgramOutputClear;

		public LocalizableCommand ProjectCommandAddToVc;

		public LocalizableCommand ProjectCommandBase;

		public LocalizableCommand ProjectCommandBuildArchive;

		public LocalizableCommand ProjectCommandArchivePopup;
		
		public LocalizableCommand ProjectCommandDeployProject;
		public LocalizableCommand ProjectCommandDeployFile;
		public LocalizableCommand ProjectCommandAddToDefaultAgent;
		public LocalizableCommand ProjectCommandDeployFolder;

		public LocalizableCommand ProjectCommandEnableFileAsCatalogItem;
		public LocalizableCommand ProjectCommandDisableFileAsCatalogItem;

		public LocalizableCommand ProjectCommandVerifyAndDeployProject;
		
		public LocalizableCommand ProjectCommandBuildArchiveForSelectedItem;
		public LocalizableCommand ProjectCommandBuildArchiveWithVerification;
		public LocalizableCommand ProjectCommandBuildLineage;
		public LocalizableCommand ProjectCommandChangeParameters;
		public LocalizableCommand ProjectCommandFixFilePaths;
		public LocalizableCommand ProjectCommandChangeParametersConsolidated;
		public LocalizableCommand ProjectCommandCommandCloseProject;
		public LocalizableCommand ProjectCommandConnectToVcServer;
		public LocalizableCommand ProjectCommandCreateTables;
		public LocalizableCommand ProjectCommandDisconnectConnectFromVcServer;
		public LocalizableCommand ProjectCommandFindAll;
		public LocalizableCommand ProjectCommandFindReferences;
		public LocalizableCommand ProjectCommandNewDataModelProject;
		public LocalizableCommand ProjectCommandNewProject;
		public LocalizableCommand ProjectCommandNewRestApiProject;
		public LocalizableCommand ProjectCommandNewVirtualizationProject;
		public LocalizableCommand ProjectCommandOpenProject;
		public LocalizableCommand ProjectCommandOpenProjectFromVc;
		public LocalizableCommand ProjectCommandRefresh;
		public LocalizableCommand ProjectCommandShowExplorer;
		public LocalizableCommand ProjectCommandShowSourceControlExplorer;
		public LocalizableCommand ProjectCommandToggleAutoBuildLineage;
		public LocalizableCommand ProjectCommandVerifyProject;

		public LocalizableCommand ProjectExplorerActionCommandGoTo;

		public LocalizableCommand ProjectExplorerActionCommandShowLineage;

		public LocalizableCommand ProjectExplorerAddExistingFolder;

		public LocalizableCommand ProjectExplorerAddExistingItem;

		public LocalizableCommand ProjectExplorerAddPdfsAsRmds;
		public LocalizableCommand ProjectExplorerAddAiFlowAsAgentTemplate;
		public LocalizableCommand ProjectExplorerCreateAIRecommendedReportModels;
		public LocalizableCommand ProjectExplorerRunSmdsAsDfs;

		public LocalizableCommand ProjectExplorerCommandQaPopup;

		public LocalizableCommand ProjectExplorerAddNewCloudSharedConnection;

		public LocalizableCommand ProjectExplorerAddNewDataModel;

		public LocalizableCommand ProjectExplorerAddNewDeploymentConfig;

		public LocalizableCommand ProjectExplorerAddNewErrorHandler;

		public LocalizableCommand ProjectExplorerAddNewFolder;

		public LocalizableCommand ProjectExplorerAddNewItem;

		public LocalizableCommand ProjectExplorerAddPopup;

		public LocalizableCommand ProjectExplorerAddNewLoadSetting;

		public LocalizableCommand ProjectExplorerAddNewRestApi;

		public LocalizableCommand ProjectExplorerCommandDataServicesPopup;

		public LocalizableCommand ProjectExplorerAddNewRestApiSharedConnection;

		public LocalizableCommand ProjectExplorerAddNewSchedule;

		public LocalizableCommand ProjectExplorerAddNewSharedAction;

		public LocalizableCommand ProjectExplorerAddNewSharedConnection;

		public LocalizableCommand ProjectExplorerAddNewVirtualDataModel;

		public LocalizableCommand ProjectExplorerCommandApplyDDLScript;

		public LocalizableCommand ProjectExplorerCommandApplyDiffScript;

		public LocalizableCommand ProjectExplorerCommandBase;

		public LocalizableCommand ProjectExplorerCommandCopyFullPath;

		public LocalizableCommand ProjectExplorerCommandCopyItem;
		public LocalizableCommand ProjectExplorerCommandEdit;

		public LocalizableCommand ProjectExplorerCommandCreateConfigFile;

		public LocalizableCommand ProjectExplorerCommandDeleteItem;



		public LocalizableCommand ProjectExplorerCommandDeploy;



		public LocalizableCommand ProjectExplorerCommandDeployDepConfig;



		public LocalizableCommand ProjectExplorerCommandDeployDepConfigFolder;



		public LocalizableCommand ProjectExplorerCommandForwardEngineer;



		public LocalizableCommand ProjectExplorerCommandGenerateBusinessDocumentation;



		public LocalizableCommand ProjectExplorerCommandGenerateDDLScript;



		public LocalizableCommand ProjectExplorerCommandGenerateDiffScript;

		public LocalizableCommand ProjectExplorerCommandGenerateDocumentation;



		public LocalizableCommand ProjectExplorerCommandGenerateTechnicalDocumentation;

		public LocalizableCommand DataModelProjectCommandBuildInformationVault;

		public LocalizableCommand ProjectExplorerCommandOpenFile;

		public LocalizableCommand ProjectExplorerCommandOpenFolder;
		
		public LocalizableCommand ProjectExplorerCommandOpenFolderMac;

		public LocalizableCommand CloudProjectExplorerCommandOpenFolder;

		public LocalizableCommand ReportMinerCommandOpenReportModelInDataprep;

		public LocalizableCommand ProjectExplorerCommandPasteItem;

		public LocalizableCommand ProjectExplorerCommandProperties;

		public LocalizableCommand ProjectExplorerCommandRectifyApiFlowMaps;

		public LocalizableCommand ProjectExplorerCommandRemoveFromProject;

		public LocalizableCommand ProjectExplorerCommandRenameItem;

		public LocalizableCommand ProjectExplorerCommandRepairFilePathsForLinux;

		public LocalizableCommand ProjectExplorerCommandResetRelativePaths;

		public LocalizableCommand ProjectExplorerCommandRun;

		public LocalizableCommand ProjectExplorerCommandRunAllItems;

		public LocalizableCommand ProjectExplorerCommandRunAllItemsPushdown;

		public LocalizableCommand ProjectExplorerCommandRunBaseline;

		public LocalizableCommand ProjectExplorerFileCommandRunUITest;

		public LocalizableCommand ProjectExplorerFolderCommandRunUITest;

		public LocalizableCommand ProjectExplorerCommandUIAutomationResults;

		public LocalizableCommand ProjectExplorerCommandRegression;

		public LocalizableCommand ProjectExplorerCommandUIRegression;

		public LocalizableCommand ProjectExplorerCommandRunCurrent;

		public LocalizableCommand ProjectExplorerCommandRunPushdown;

		public LocalizableCommand ProjectExplorerCommandShowLineage;

		public LocalizableCommand ProjectExplorerCommandShowRegressionResults;

		public LocalizableCommand ProjectExplorerCommandSetRegressionFlowOutputDirectory;
		public LocalizableCommand ProjectExplorerCommandDisableDataValidation;
		public LocalizableCommand ProjectExplorerCommandEnableDataValidation;
		public LocalizableCommand ProjectExplorerCommandDisableDataProfiling;
		public LocalizableCommand ProjectExplorerCommandEnableDataProfiling;
		public LocalizableCommand ProjectExplorerCommandVerify;

		public LocalizableCommand ProjectExplorerElementCommandBase;

		public LocalizableCommand ProjectExplorerElementCommandGoTo;

		public LocalizableCommand ProjectExplorerElementCommandShowLineage;

		public LocalizableCommand ProjectItemCommandStageFile;
		public LocalizableCommand ProjectItemCommandUnstageFile;

		public LocalizableCommand ProjectVcAutoMergeChanges;
		public LocalizableCommand ProjectVcCheckIn;
		public LocalizableCommand ProjectVcCheckOut;
		public LocalizableCommand ProjectVcCompare;
		public LocalizableCommand ProjectVcGetLatest;
		public LocalizableCommand ProjectVcGetSpecificVersion;
		public LocalizableCommand ProjectVcKeepLocalItem;
		public LocalizableCommand ProjectVcMergeChanges;
		public LocalizableCommand ProjectVcOverwriteLocalItem;
		public LocalizableCommand ProjectVcShowHistory;
		public LocalizableCommand ProjectVcShowPendingChanges;
		public LocalizableCommand ProjectVcTakeServerItem;
		public LocalizableCommand ProjectVcUndoCheckOut;

		public LocalizableCommand ResetEventLog;

		public LocalizableCommand QbFilterCommandAddFilter;
		public LocalizableCommand QbFilterCommandBase;
		public LocalizableCommand QbFilterCommandRemoveFilter;

		public LocalizableCommand QbToCRMPackageCommand;

		public LocalizableCommand QueryBuilderPageAddFilter;

		public LocalizableCommand QueryBuilderPageAddSort;

		public LocalizableCommand QueryBuilderPageCommandBase;

		public LocalizableCommand QueryBuilderPageRefreshDataModel;

		public LocalizableCommand QueryBuilderPageRemoveFilter;

		public LocalizableCommand QueryBuilderPageRemoveSort;

		public LocalizableCommand QueryBuilderPageShowBase;

		public LocalizableCommand QueryBuilderPageShowFilters;

		public LocalizableCommand QueryBuilderPageShowSortOrder;

		public LocalizableCommand QueryBuilderPageShowWhereClause;

		public LocalizableCommand QueryBuilderPageSortBase;

		public LocalizableCommand QueryEditorCommandBase;

		public LocalizableCommand QueryEditorCommandChangeConnection;

		public LocalizableCommand QueryEditorCommandComment;

		public LocalizableCommand QueryEditorCommandConnect;

		public LocalizableCommand QueryEditorCommandDecreaseIndent;

		public LocalizableCommand QueryEditorCommandDisconnect;

		public LocalizableCommand QueryEditorCommandExecute;

		public LocalizableCommand QueryEditorCommandFileOpen;

		public LocalizableCommand QueryEditorCommandForeignKeyDrop;

		public LocalizableCommand QueryEditorCommandForeignKeyScriptCreate;

		public LocalizableCommand QueryEditorCommandForeignKeyScriptDrop;

		public LocalizableCommand QueryEditorCommandImportFromDelimited;

		public LocalizableCommand QueryEditorCommandImportFromExcel;

		public LocalizableCommand QueryEditorCommandImportFromFixedLength;

		public LocalizableCommand QueryEditorCommandIncreaseIndent;

		public LocalizableCommand QueryEditorCommandInsertSnippet;

		public LocalizableCommand QueryEditorCommandNewQuery;

		public LocalizableCommand QueryEditorCommandPrimaryKeyDrop;

		public LocalizableCommand QueryEditorCommandPrimaryKeyScriptCreate;

		public LocalizableCommand QueryEditorCommandPrimaryKeyScriptDrop;

		public LocalizableCommand QueryEditorCommandUncomment;
		public LocalizableCommand QueryEditorCommandCreateNewDocument;

		public LocalizableCommand QueryFormCancelQuery;

		public LocalizableCommand QueryFormCommandOptions;

		public LocalizableCommand QueryPreviewCommandBase;

		public LocalizableCommand QueryPreviewCommandCopy;

		public LocalizableCommand QueryPreviewCommandRefresh;

		public LocalizableCommand QueryPreviewCommandShow;

		public LocalizableCommand RDataflowCommandBase;

		public LocalizableCommand RDataflowCommandExecute;

		public LocalizableCommand RDataflowCommandGenerateWebService;

		public LocalizableCommand RDataflowCommandNew;

		public LocalizableCommand AiToolFlowCommandNew;

		public LocalizableCommand RefreshLayoutCommand;
		public LocalizableCommand RemoveCanvas;

		public LocalizableCommand RepairDocument;
		public LocalizableCommand RepopulateDatabaseCacheTable;

		public LocalizableCommand RepopulateEntityCacheTable;

		public LocalizableCommand ReportMinerTreeDisableField;
		public LocalizableCommand ReportMinerTreeEnableField;
		public LocalizableCommand ReportMiningCommandBase;
		public LocalizableCommand ReportTreeCommandAddAppendRegion;
		public LocalizableCommand ReportTreeCommandAddAutoLayoutRegion;
		public LocalizableCommand ReportTreeCommandAddCalculatedField;
		public LocalizableCommand ReportTreeCommandAddChild;
		public LocalizableCommand ReportTreeCommandAddContainerRegion;
		public LocalizableCommand ReportTreeCommandAddDataRegion;
		public LocalizableCommand ReportTreeCommandAddExportSetting;
		public LocalizableCommand ReportTreeCommandAddExportSettingAndExportToCSV;
		public LocalizableCommand ReportTreeCommandAddExportSettingAndExportToDataprep;
		public LocalizableCommand ReportTreeCommandAddExportSettingAndExportToDbTable;
		public LocalizableCommand ReportTreeCommandAddExportSettingAndExportToExcel;
		public LocalizableCommand ReportTreeCommandAddFooterRegion;
		public LocalizableCommand ReportTreeCommandAddHeaderRegion;
		public LocalizableCommand ReportTreeCommandAddOlapReport;
		public LocalizableCommand ReportTreeCommandAddReferenced;
		public LocalizableCommand ReportTreeCommandAddTableReferenced;
		public LocalizableCommand ReportTreeCommandBase;
		public LocalizableCommand ReportTreeCommandDeleteField;
		public LocalizableCommand ReportTreeCommandDeleteMeta;
		public LocalizableCommand ReportTreeCommandDemoteMeta;
		public LocalizableCommand ReportTreeCommandEditField;
		public LocalizableCommand ReportTreeCommandEditRegion;
		public LocalizableCommand TextReportCommandEnableEditMode;
		public LocalizableCommand TextReportCommandDisableEditMode;
		public LocalizableCommand TextReportCommandRevertToOriginalEditMode;
		public LocalizableCommand TextReportCommandEditToolbar;
		public LocalizableCommand ReportTreeCommandExportToCurrentScript;
		public LocalizableCommand ReportTreeCommandImportCOBOLCopybook;
		public LocalizableCommand ReportTreeCommandMoveDownMeta;
		public LocalizableCommand ReportTreeCommandMoveUpMeta;
		public LocalizableCommand ReportTreeCommandPromoteMeta;
		public LocalizableCommand ReportTreeCommandSendAsDatasetToDataprep;

		public LocalizableCommand ResetToolbar;
		public LocalizableCommand ResetWindowLayout;
		public LocalizableCommand ResourceCatalogArtifactTypeViewFilter;
		public LocalizableCommand ResourceCatalogNamespaceViewFilter;
		public LocalizableCommand ResourceCatalogProjectCatalogViewFilter;
		public LocalizableCommand SelectResourceCatalogView;

		public LocalizableCommand RestApiDeploymentCommandAddDeployment;

		public LocalizableCommand RestClientProjectExplorerImportNewRestApi;

		public LocalizableCommand RestTestCaseCommandExecuteBaseline;

		public LocalizableCommand RestTestCaseCommandExecuteRegression;
		public LocalizableCommand RoleListControlCommandAddNewRole;
		public LocalizableCommand RoleListControlCommandAddNewClientApp;
		public LocalizableCommand ClientRequestPermission;
		public LocalizableCommand ClientUsersList;
		public LocalizableCommand RoleListControlCommandCreateCopyOfRole;
		public LocalizableCommand RoleListControlCommandDeleteRole;
		public LocalizableCommand RoleListControlCommandEditRoleAPIResources;
		public LocalizableCommand RoleListControlCommandEditRoleInfo;
		public LocalizableCommand RoleListControlCommandEditRoleResources;
		public LocalizableCommand RoleListControlCommandRefreshList;

		public LocalizableCommand ClientAppListEdit;

		public LocalizableCommand CopyAPIProduct;

		public LocalizableCommand DeleteAPIProduct;
		public LocalizableCommand DeleteUserCommand;
		public LocalizableCommand AddExistingUsers;
		public LocalizableCommand ToggleActiveUserCommand;

		public LocalizableCommand InviteUserThroughEmail;

		public LocalizableCommand DeleteClientUser;

		public LocalizableCommand RunningJobMonitorCancelJob;

		public LocalizableCommand SamplesCommandBase;

		public LocalizableCommand SamplesCommandRunSample;

		public LocalizableCommand SamplesCommandShowSample;

		public LocalizableCommand SamplesCommandViewCode;

		public LocalizableCommand Save;

		public LocalizableCommand SaveAll;

		public LocalizableCommand SaveAs;

		public LocalizableCommand SaveChangeIntoCAPI;

		public LocalizableCommand SaveDocumentDataflowXml;

		public LocalizableCommand SavePathMapping;

		public LocalizableCommand ScheduleCommandRefresh;
		public LocalizableCommand RefreshClientPermissions;
		public LocalizableCommand RefreshUsersInAPIProduct;

		public LocalizableCommand ScheduledJobMonitorDeleteSchedule;

		public LocalizableCommand ScheduledJobMonitorEditSchedule;

		public LocalizableCommand ServerCommandScheduleNewTask;

		public LocalizableCommand SchedulerCommandAddTask;

		public LocalizableCommand FileTransferCommandAddTask;

		public LocalizableCommand SchedulerCommandBase;

		public LocalizableCommand SchedulerCommandExportSchedule;

		public LocalizableCommand SchedulerCommandImportSchedule;

		public LocalizableCommand SchedulerCommandRefresh;

		public LocalizableCommand SchedulerCommandRemoveSelectedTask;

		public LocalizableCommand SchedulerCommandRunTaskNow;

		public LocalizableCommand SchedulerCommandSaveSelectedTask;

		public LocalizableCommand SchedulerCommandShowCacheSchedules;

		public LocalizableCommand SchedulerLogViewerCommandBase;

		public LocalizableCommand SchedulerLogViewerCommandDeleteAll;

		public LocalizableCommand SchedulerLogViewerCommandRefresh;

		public LocalizableCommand ScheduleTasks;

		public LocalizableCommand ScriptIndexAs;

		public LocalizableCommand ScriptKeyAs;

		public LocalizableCommand ScriptTableAs;

		public LocalizableCommand SelectDataModelDeploymentView;

		public LocalizableCommand SelectDeploymentView;

		public LocalizableCommand SelectRESTApiDeploymentView;

		public LocalizableCommand SelectScheduleDeploymentView;

		public LocalizableCommand SelectSecurityView;

		public LocalizableCommand SendMailControlCommands;

		public LocalizableCommand SequenceCommandAddSequence;

		public LocalizableCommand SequenceCommandBase;

		public LocalizableCommand SequenceCommandMoveToNext;

		public LocalizableCommand SequenceCommandMoveToPrevious;

		public LocalizableCommand SequenceCommandRemoveSequence;

		public LocalizableCommand SequenceCommandSaveSequence;

		public LocalizableCommand SequenceMaintenanceCommand;

		public LocalizableCommand ServerBrowserCommandBase;

		public LocalizableCommand ServerBrowserCommandEditServer;

		public LocalizableCommand ServerBrowserCommandGetSharingUrl;

		public LocalizableCommand ServerBrowserCommandSwaggerOptions;

		public LocalizableCommand ServerBrowserCommandViewSwaggerUI;

		public LocalizableCommand ServerBrowserCommandViewSwaggerUIForAllDeployments;

		public LocalizableCommand ServerBrowserCommandMonitorServer;

		public LocalizableCommand ServerBrowserCommandRequireAuth;

		public LocalizableCommand ServerBrowserCommandRequireNoAuth;

		public LocalizableCommand ServerBrowserDeleteGroupCommand;

		public LocalizableCommand ServerBrowserEditGroupCommand;

		public LocalizableCommand ServerBrowserNewGroupCommand;

		public LocalizableCommand ServerBrowserNewServerCommand;

		public LocalizableCommand ServerBrowserRemoveServerCommand;

		public LocalizableCommand ServerBrowsersCommandShowTraceLogs;

		public LocalizableCommand ServerBrowserStartServerCommand;

		public LocalizableCommand ServerBrowserStopServerCommand;

		public LocalizableCommand ServerCommandApiReporting;

		public LocalizableCommand ServerCommandBase;
		public LocalizableCommand ServerCommandBuildAndConfigureRepository;
		public LocalizableCommand ServerCommandBuildAndConfigureVectorDatabase;
		public LocalizableCommand ServerCommandBuildVectorDatabase;
		public LocalizableCommand ServerCommandBuildRepository;
		public LocalizableCommand ServerCommandBuildMultitenantRepository;
		public LocalizableCommand ServerCommandChangeMultitenantDatabase;
		public LocalizableCommand ServerCommandChangeMultitenantConfig;

		public LocalizableCommand ServerCommandChangeRootDirectory;

		public LocalizableCommand ServerCommandChangeCurrentServer;

		public LocalizableCommand ServerCommandChangeUserPassword;

		public LocalizableCommand ServerCommandDeploy;

		public LocalizableCommand ServerCommandDeployment;

		public LocalizableCommand ServerCommandDeployment2;

		public LocalizableCommand ServerCommandDeploymentNew;

		public LocalizableCommand ServerCommandDeployRealTimeForServerExplorer;

		public LocalizableCommand ServerCommandDeployRealTimeJobsBase;

		public LocalizableCommand ServerCommandGenerateRepositoryCreateScript;

		public LocalizableCommand ServerCommandGenerateRepositoryUpgradeScript;

		public LocalizableCommand ServerCommandListener;

		public LocalizableCommand ServerCommandMonitorServerBase;
		public LocalizableCommand ServerCommandRebuildAndReconfigureRepository;
		public LocalizableCommand ServerCommandRebuildAndReconfigureVectorRepo;
		public LocalizableCommand ServerCommandRepositoryBase;
		public LocalizableCommand ServerCommandRunProfile;
		public LocalizableCommand ServerCommandRunTransfer;
		public LocalizableCommand ServerCommandSchedule;
		public LocalizableCommand ServerCommandScheduleTasksBase;
		public LocalizableCommand ServerCommandFileTransfer;
		public LocalizableCommand ServerCommandScheduleTasksForServerExplorer;

		public LocalizableCommand ServerCommandSubscriber;
		public LocalizableCommand ServerCommandUpgradeRepository;
		public LocalizableCommand ServerCommandUpgradeVectorDatabase;
		public LocalizableCommand ServerCommandUserFirstTimeChangeEmail;
		public LocalizableCommand ServerCommandUserFirstTimeChangeEmailAsStep2;
		public LocalizableCommand ServerCommandUserFirstTimeLogin;
		public LocalizableCommand ServerCommandUserFirstTimeLoginAsStepOne;
		public LocalizableCommand ServerCommandUserFirstTimeVerifyEmail;
		public LocalizableCommand ServerCommandUserFirstTimeVerifyEmailAsStep2;
		public LocalizableCommand ServerCommandUserLogin;
		public LocalizableCommand ServerCommandUserLogout;

		public LocalizableCommand ServerCommandVirtualModelCacheSchedules;

		public LocalizableCommand ServerCommandVirtualModelDeployment;

		public LocalizableCommand ServerCommandGeneralConfigurations;

		public LocalizableCommand ServerEventsCommandClientCertificates;
		public LocalizableCommand ServerEventsCommandCommandPauseAutoRefresh;

		public LocalizableCommand ServerEventsCommandRefresh;

		public LocalizableCommand ServerEventsCommandScrollToBottom;

		public LocalizableCommand ServerEventsCommandScrollToTop;

		public LocalizableCommand ServerExplorerCommandAddServerRegistration;

		public LocalizableCommand ServerExplorerCommandAS2Setup;

		public LocalizableCommand ServerExplorerCommandClientManageLicense;

		public LocalizableCommand ServerExplorerCommandClusterCommandBase;

		public LocalizableCommand ServerExplorerCommandClusterEventListener;

		public LocalizableCommand ServerExplorerCommandClusterEventSubscriber;

		public LocalizableCommand ServerExplorerCommandClusterLog;

		public LocalizableCommand ServerExplorerCommandClusterRealtimeEvents;

		public LocalizableCommand ServerExplorerCommandClusterServerProfiles;

		public LocalizableCommand ServerExplorerCommandClusterSettings;

		public LocalizableCommand ServerCommandBotDeployment;
		public LocalizableCommand ServerExplorerCommandConnectionProperties;
		public LocalizableCommand ServerExplorerCommandConnectServer;
		public LocalizableCommand ServerExplorerCommandConnectToServer;
		public LocalizableCommand ServerExplorerCommandChooseEnvironment;
		public LocalizableCommand ServerExplorerCommandDisconnectServer;
		public LocalizableCommand ServerExplorerCommandGenerateDiagnostic;
		public LocalizableCommand ServerExplorerCommandGenerateLineage;
		public LocalizableCommand ServerExplorerCommandJobManager;
		public LocalizableCommand ServerExplorerCommandKillTestServer;
		public LocalizableCommand ServerExplorerCommandKillTestServers;
		public LocalizableCommand ServerExplorerCommandStartWorkerServers;
		public LocalizableCommand ServerExplorerCommandManageLicense;
		public LocalizableCommand ServerExplorerCommandMonitorServerCluster;
		public LocalizableCommand ServerExplorerCommandOpenADMBrowser;
		public LocalizableCommand ServerExplorerCommandOpenVirtualModelBrowser;
		public LocalizableCommand ServerExplorerCommandPurgeStaleJobs;
		public LocalizableCommand ServerExplorerCommandRealtimeJobManager;

		public LocalizableCommand ServerExplorerCommandRefresh;

		public LocalizableCommand ServerExplorerCommandRemoveServerRegistration;

		public LocalizableCommand ServerExplorerCommandRoleList;

		public LocalizableCommand ServerExplorerCommandSafeServerShutdown;

		public LocalizableCommand ServerExplorerCommandServerConfigure;

		public LocalizableCommand ServerExplorerCloudCommandGeneralSettings;

		public LocalizableCommand ServerExplorerCommandChangeRepositoryDatabase;

		public LocalizableCommand ServerExplorerCommandServerEnterLicense;

		public LocalizableCommand ServerExplorerCommandServerEnterLicenseAsStep3;

		public LocalizableCommand ServerExplorerCommandServerEnterLicenseAsStep4;

		public LocalizableCommand ServerExplorerCommandServerEnterLicense2;

		public LocalizableCommand ServerExplorerCommandServerInfo;
		public LocalizableCommand ServerExplorerCommandServerManageLicense;

		public LocalizableCommand ServerExplorerCommandShowServerAccessToken;

		public LocalizableCommand ServerExplorerCommandShowServerApiPath;

		public LocalizableCommand ServerExplorerCommandsSpawnTestServers;

		public LocalizableCommand ServerExplorerCommandStartServer;

		public LocalizableCommand ServerExplorerCommandStopServer;

		public LocalizableCommand ServerExplorerCommandTestBase;

		public LocalizableCommand ServerExplorerCommandUserList;

		public LocalizableCommand ServerHealthCommandRefresh;

		public LocalizableCommand ServerInfoCommandRefresh;

		public LocalizableCommand ServerJobListCommandAdvanceSearch;

		public LocalizableCommand ServerJobListCommandClearJobQueue;

		public LocalizableCommand ServerJobListCommandDeleteAll;

		public LocalizableCommand ServerJobListCommandDeleteSelected;

		public LocalizableCommand ServerJobListCommandLowerJobPriority;
		public LocalizableCommand ServerJobListCommandPauseAutoRefresh;

		public LocalizableCommand ServerJobListCommandRaiseJobPriority;

		public LocalizableCommand ServerJobListCommandRefresh;

		public LocalizableCommand ServerJobListCommandRerunSelected;

		public LocalizableCommand ServerJobListCommandResumeSelected;

		public LocalizableCommand ServerJobListCommandScrollToBottom;

		public LocalizableCommand ServerJobListCommandScrollToTop;

		public LocalizableCommand ServerJobListCommandShowDetails;

		public LocalizableCommand ServerJobListCommandShowMine;

		public LocalizableCommand ServerJobListCommandStartRealtimeJob;

		public LocalizableCommand ServerJobListCommandStopRealTimeJob;

		public LocalizableCommand ServerJobListCommandTerminateSelected;

		public LocalizableCommand ServerProcessReporting;

		public LocalizableCommand ServerProfilesCommandAdd;

		public LocalizableCommand ServerProfilesCommandOpenPublishingSettings;

		public LocalizableCommand ServerProfilesCommandRemove;

		public LocalizableCommand ServerProfilesCommandSave;

		public LocalizableCommand ServerUsersCommandAddUser;

		public LocalizableCommand ServerUsersCommandRemoveUser;

		public LocalizableCommand ServerUsersCommandViewAndEditUser;

		public LocalizableCommand SessionCommandBase;

		public LocalizableCommand SessionCommandExecute;

		public LocalizableCommand SessionCommandNew;

		public LocalizableCommand SetAsDefaultWindowLayout;

		public LocalizableCommand SetAsDefaultToolbarLayout;
		public LocalizableCommand SFToCRMPackageCommand;

		public LocalizableCommand SharedActionCommandBase;
		public LocalizableCommand SharedActionCommandDeploySharedConnection;
		public LocalizableCommand SharedActionCommandNew;

		public LocalizableCommand SortOrderCommandAddSort;

		public LocalizableCommand SortOrderCommandBase;

		public LocalizableCommand SortOrderCommandRemoveSort;

		public LocalizableCommand SourceControl;

		public LocalizableCommand SourceControlCheckIn;

		public LocalizableCommand SourceControlCheckOut;

		public LocalizableCommand SourceControlCompare;

		public LocalizableCommand SourceControlGetLatest;

		public LocalizableCommand SourceControlGetSpecificVersion;

		public LocalizableCommand SourceControlRefresh;

		public LocalizableCommand SourceControlShowHistory;

		public LocalizableCommand SourceControlShowPendingChanges;

		public LocalizableCommand SourceControlUndoCheckOut;

		public LocalizableCommand OpenStartupPageWindow;

		public LocalizableCommand StopLayoutBuilding;

		public LocalizableCommand StudioCommandBase;

		public LocalizableCommand SubDataflowCommandBase;
		public LocalizableCommand SubDataflowCommandNew;

		public LocalizableCommand SubscriberMonitorCommandPause;

		public LocalizableCommand SubscriberMonitorCommandRestart;

		public LocalizableCommand SubscriberMonitorCommandShowEvents;

		public LocalizableCommand SubscriberMonitorCommandStart;

		public LocalizableCommand TextReportCommandAddAddressField;

		public LocalizableCommand TextReportCommandAddAppendRegion;

		public LocalizableCommand TextReportCommandAddContainerRegion;

		public LocalizableCommand TextReportCommandAddDataRegion;

		public LocalizableCommand TextReportCommandAddField;

		public LocalizableCommand TextReportCommandAddNameField;

		public LocalizableCommand TextReportCommandAddOlapReport;

		public LocalizableCommand TextReportCommandAddPageFooterRegion;

		public LocalizableCommand TextReportCommandAddPageHeaderRegion;

		public LocalizableCommand TextReportCommandAddTwoNamesField;

		public LocalizableCommand TextReportCommandAutoCreateFields;

		public LocalizableCommand TextReportCommandAutoCreateFieldsSingle;

		public LocalizableCommand TextReportCommandAutoDetermineFieldNames;

		public LocalizableCommand TextReportCommandAutoDetermineFieldSize;

		public LocalizableCommand TextReportCommandAutoGenerateTableRegion;

		public LocalizableCommand TextReportCommandAutoCreateTable;

		public LocalizableCommand TextReportCommandChangeFontFamily;
		public LocalizableCommand TextReportCommandChangeFontSize;
		public LocalizableCommand ReportTreeCommandChangeToAppendRegion;
		public LocalizableCommand ReportTreeCommandChangeToDataRegion;
		public LocalizableCommand TextReportCreateAIRecommendLayout;
		public LocalizableCommand TextReportSortTree;

		public LocalizableCommand TextReportCommandClearIndicators;

		public LocalizableCommand TextReportCommandCopy;

		public LocalizableCommand TextReportCommandDecreaseLength;
		public LocalizableCommand TextReportCommandEditExportSetting;
		public LocalizableCommand TextReportCommandEditOlapReport;

		public LocalizableCommand TextReportCommandEditOptions;

		public LocalizableCommand TextReportCommandSetFieldTypesAndSizes;
		public LocalizableCommand TextReportCommandEditRegion;

		public LocalizableCommand TextReportCommandExportToCSV;
		public LocalizableCommand TextReportCommandExportToExcel;
		public LocalizableCommand TextReportCommandCreateTableForDataPreparation;

		public LocalizableCommand TextReportCommandFieldDelete;

		public LocalizableCommand TextReportCommandFieldProperties;
		public LocalizableCommand TextReportCommandFind;

		public LocalizableCommand TextReportCommandIncreaseLength;

		public LocalizableCommand TextReportCommandLoadReport;

		public LocalizableCommand TextReportCommandMoveAllLeft;

		public LocalizableCommand TextReportCommandMoveAllRight;

		public LocalizableCommand TextReportCommandMoveFieldLeft;

		public LocalizableCommand TextReportCommandMoveFieldRight;

		public LocalizableCommand TextReportCommandMoveFieldInstancePrevious;

		public LocalizableCommand TextReportCommandMoveFieldInstanceNext;

		public LocalizableCommand TextReportCommandNewReport;

		public LocalizableCommand TextReportCommandOpenDataflow;

		public LocalizableCommand TextReportCommandPreview;

		public LocalizableCommand TextReportCommandProfile;

		public LocalizableCommand TextReportCommandRefreshSource;

		public LocalizableCommand TextReportCommandRegionBase;

		public LocalizableCommand TextReportCommandRegionDelete;

		public LocalizableCommand TextReportCommandRemoveExportSetting;

		public LocalizableCommand TextReportCommandRemoveOlapReport;

		public LocalizableCommand TextReportCommandRunExport;

		public LocalizableCommand TextReportCommandRunExportPreview;

		public LocalizableCommand TextReportCommandRunOlapReport;

		public LocalizableCommand TextReportCommandSkin;

		public LocalizableCommand TextReportPatternCommandAlpha;

		public LocalizableCommand TextReportPatternCommandAlphaDigit;

		public LocalizableCommand TextReportPatternCommandBase;

		public LocalizableCommand TextReportPatternCommandCutPattern;

		public LocalizableCommand TextReportPatternCommandCopyPattern;

		public LocalizableCommand TextReportPatternCommandDigit;

		public LocalizableCommand TextReportPatternCommandNonBlank;

		public LocalizableCommand TextReportPatternCommandPastePattern;

		public LocalizableCommand TextReportPatternCommandRemovePattern;

		public LocalizableCommand TextReportPatternCommandAddPattern;

		public LocalizableCommand TextReportPatternCommandTextReportOutlineCombo;

		public LocalizableCommand TextReportPatternCommandTextReportSkinCombo;

		public LocalizableCommand TextReportPatternCommandWhitespace;

		public LocalizableCommand ToggleDeploymentView;

		public LocalizableCommand ToolbarButtonEditFilter;

		public LocalizableCommand Toolbars;

		public LocalizableCommand ToolCommandCustomize;

		public LocalizableCommand ToolCommandOpenFromClipboard;

		public LocalizableCommand TraceCommandBase;

		public LocalizableCommand TraceCommandExportToTextFile;
		public LocalizableCommand TraceCommandShowErrorInfo;
		public LocalizableCommand TraceCommandShowRecordText;
		public LocalizableCommand TraceCommandShowSqlStatement;

		public LocalizableCommand TransactionMapCommandAdd;

		public LocalizableCommand TransactionMapCommandBase;

		public LocalizableCommand TransactionMapCommandDelete;

		public LocalizableCommand TransferGridCommandBase;

		public LocalizableCommand TransferGridCommandCopyAll;

		public LocalizableCommand TransferGridCommandExportToExcel;

		public LocalizableCommand TextReportCommandIgnoreFieldLeft;

		public LocalizableCommand TextReportCommandIgnoreFieldRight;

		public LocalizableCommand TextReportCommandVerifyFieldLeft;

		public LocalizableCommand TextReportCommandVerifyFieldRight;

		public LocalizableCommand UnlockLicense;

		public LocalizableCommand UserDefinedCommand;

		public LocalizableCommand UserListControlCommandActivateUser;

		public LocalizableCommand UserListControlCommandDeactivateUser;

		public LocalizableCommand UserListControlCommandDeleteUser;

		public LocalizableCommand UserListControlCommandEditUserInfo;

		public LocalizableCommand UserListControlCommandEditUserRoles;

		public LocalizableCommand UserListControlCommandRefreshList;

		public LocalizableCommand UserListControlCommandRegisterUser;

		public LocalizableCommand UserListControlCommandResetUserPassword;

		public LocalizableCommand ValidationRulesCommandAddRule;

		public LocalizableCommand ValidationRulesCommandBase;

		public LocalizableCommand ValidationRulesCommandMoveToNext;

		public LocalizableCommand ValidationRulesCommandMoveToPrevious;

		public LocalizableCommand ValidationRulesCommandRemoveRule;
		public LocalizableCommand AddItemCommand;

		public LocalizableCommand CustomCrudCommandBase;
		public LocalizableCommand MoveToNextItemCommand;

		public LocalizableCommand MoveToPreviousItemCommand;

		public LocalizableCommand RemoveItemCommand;

		public LocalizableCommand VirtualDataModelCommandEnableLinking;

		public LocalizableCommand VirtualModelDeploymentListCommandAllowUsers;

		public LocalizableCommand VirtualModelDeploymentListCommandRefresh;

		public LocalizableCommand VirtualModelDeploymentListCommandShowCacheStatus;

		public LocalizableCommand VirtualModelDeploymentListCommandShowDeploymentLog;

		public LocalizableCommand VirtualModelEntityForwardEngineer;

		public LocalizableCommand VirtualModelNew;

		public LocalizableCommand VisualizationDashboardCommandNew;
		public LocalizableCommand VisualizeCommandDisableZoom;
		public LocalizableCommand VisualizeCommandEnableZoom;
		public LocalizableCommand VisualizeCommandExpandView;
		public LocalizableCommand VisualizeCommandGlobalView;
		public LocalizableCommand VisualizeCommandHideDataLabels;
		public LocalizableCommand VisualizeCommandHidePlotLabels;
		public LocalizableCommand VisualizeCommandMoveBack;
		public LocalizableCommand VisualizeCommandOriginalAxes;
		public LocalizableCommand VisualizeCommandRefresh;
		public LocalizableCommand VisualizeCommandScaleAxes;
		public LocalizableCommand VisualizeCommandSelectAllLegends;
		public LocalizableCommand VisualizeCommandSelectBarGraph;
		public LocalizableCommand VisualizeCommandSelectLineGraph;
		public LocalizableCommand VisualizeCommandSelectUnselectLegends;
		public LocalizableCommand VisualizeCommandShowDataLabels;
		public LocalizableCommand VisualizeCommandShowHideLegends;
		public LocalizableCommand VisualizeCommandShowPlotLabels;
		public LocalizableCommand VisualizeCommandStop;
		public LocalizableCommand VisualizeCommandToggleAxisLabels;
		public LocalizableCommand VisualizeCommandToggleBarLine;
		public LocalizableCommand VisualizeCommandToggleLegends;
		public LocalizableCommand VisualizeCommandToggleStackTile;
		public LocalizableCommand VisualizeCommandToggleXAxisLabels;
		public LocalizableCommand VisualizeCommandToggleYAxisLabels;
		public LocalizableCommand VisualizeCommandUnselectAllLegends;
		public LocalizableCommand VisualizeCommandZoomIn;
		public LocalizableCommand VisualizeCommandZoomOut;
		public LocalizableCommand VisualizeFieldProfile;

		public LocalizableCommand VisualThemes;

		public LocalizableCommand WizardCommandBase;

		public LocalizableCommand WizardCommandChangeDbConnections;

		public LocalizableCommand WizardCommandExportSettingToExcel;
		public LocalizableCommand WizardCommandNewTransfer;
		public LocalizableCommand WizardCommandRunFlowWithPushDown;
		public LocalizableCommand WizardCommandRunProfiler;


		public LocalizableCommand WizardCommandRunTransfer;
		public LocalizableCommand WizardCommandRunTestTransfer;
		public LocalizableCommand WizardCommandVerifyPushDown;
		public LocalizableCommand WizardCommandVerifyPushDownProj;
		public LocalizableCommand WizardCommandVerifyTransfer;
		public LocalizableCommand WizardControlNextPageCommand;

		public LocalizableCommand WizardControlPreviousPageCommand;

		public LocalizableCommand WorkflowCommandBase;

		public LocalizableCommand WorkflowCommandExecute;
		public LocalizableCommand AiFlowCommandExecute;

		public LocalizableCommand AiFlowCommandExecuteTestMode;

		public LocalizableCommand WorkflowCommandNew;

		public LocalizableCommand WorkflowCommandReplaceDocumentPathInfo;
		public LocalizableCommand WorkflowCommandReplaceDocumentPathInfoDistinct;

		public LocalizableCommand WorkflowCommandRunThisAction;

		public LocalizableCommand WorkflowCommandRunUpto;

		public LocalizableCommand WorkflowCommandStartAtAction;

		public LocalizableCommand WorkflowLegacyCommandNew;

		public LocalizableCommand WorkflowMonitorCommandActivateView;

		public LocalizableCommand WorkflowMonitorCommandClearFilters;

		public LocalizableCommand WorkflowMonitorCommandClearSearch;

		public LocalizableCommand WorkflowMonitorCommandClearTrace;

		public LocalizableCommand WorkflowMonitorCommandFilterTraceGrid;

		public LocalizableCommand WorkflowMonitorCommandGoToFirstPage;

		public LocalizableCommand WorkflowMonitorCommandGoToLastPage;

		public LocalizableCommand WorkflowMonitorCommandPause;

		public LocalizableCommand WorkflowMonitorCommandRefreshTrace;

		public LocalizableCommand WorkflowMonitorCommandSearchTraceGrid;

		public LocalizableCommand WorkflowMonitorCommandStop;

		public LocalizableCommand WorkflowMonitorCompletedJobStatus;

		public LocalizableCommand WorkflowMonitorErroredJobStatus;

		public LocalizableCommand WorkflowMonitorPausedJobStatus;
		public LocalizableCommand WorkflowMonitorQueuedJobStatus;
		public LocalizableCommand WorkflowMonitorRunningJobStatus;
		public LocalizableCommand WorkflowMonitorHibernatedJobStatus;
		public LocalizableCommand WorkflowMonitorStartMonitor;

		public LocalizableCommand WorkflowMonitorSubmittedJobDuration;

		public LocalizableCommand WorkflowMonitorSubmittedJobStatus;

		public LocalizableCommand WorkflowMonitorTerminatedJobStatus;

		public LocalizableCommand WorkflowMonitorExpiredJobStatus;

		public LocalizableCommand WorkflowMonitorTerminatedServerShutdownJobStatus;

		public LocalizableCommand XmlEditorCommandBase;

		public LocalizableCommand XmlEditorCommandClearSchemas;

		public LocalizableCommand XmlEditorCommandCommandFormat;

		public LocalizableCommand XmlEditorCommandGenerateSchema;

		public LocalizableCommand XmlEditorCommandLoadSchema;

		public LocalizableCommand XmlEditorCommandNewTextFile;

		public LocalizableCommand XmlEditorCommandNewXmlFile;

		public LocalizableCommand XmlEditorCommandNewXsdFile;
		public LocalizableCommand TextReportCommandStartFieldVerificationMode;
		public LocalizableCommand TextReportCommandStopFieldVerificationMode;
		public LocalizableCommand TextReportCommandIgnoreField;

		public LocalizableCommand ProjectCommandIgnoreHttpStatus;
		public LocalizableCommand GlossaryAddNewTerm;
		public LocalizableCommand GlossarySaveTerm;
		public LocalizableCommand GlossaryDeleteTerm;
		public LocalizableCommand GlossaryRefreshList;
		public LocalizableCommand GlossaryCommandOpen;
		public LocalizableCommand GlossaryCommandExport;
		public LocalizableCommand GlossaryCommandImport;
		public LocalizableCommand GlossaryCommandSearchTerm;
		public LocalizableCommand GlossaryCommandRemoveSearchFilters;
		public LocalizableCommand TextReportCommandAdjustField;
		public LocalizableCommand ProjectMenuDataServices;
		public LocalizableCommand ProjectMenuAIPoweredDataExtraction;
		public LocalizableCommand ResourceCatalogCommandNew;
		public LocalizableCommand QuerySelectLanguage;
		public LocalizableCommand ProjectCommandAdvancedSearch;
		public LocalizableCommand ProjectCommandEnableAdvancedSearchFeature;
		public LocalizableCommand ChangeCanvasColorCommand;
		public LocalizableCommand ProjectCommandEnableAllFileAsCatalogItem;
		public LocalizableCommand ProjectCommandDisableAllFileAsCatalogItem;
		public LocalizableCommand ProjectCommandDeleteAllCatalogFiles;
		public LocalizableCommand DataModelCommandBuildStagingArea;
		public LocalizableCommand ProjectCommandDeleteAllCatalogFilesNonProject;
		public LocalizableCommand LayoutWizardBuildFromArtifact;
		public LocalizableCommand ProjectCommandDeleteAllCatalogFilesNotExistInFileSystem;
		public LocalizableCommand QueryUpdateAiPrompt;
		public LocalizableCommand FlowCommandEnableAIMap;
		public LocalizableCommand ExportLayoutToJson;
		public LocalizableCommand ServerCommandAddAiPromptTable;
		public LocalizableCommand ServerCommandManageTenantServers;
		public LocalizableCommand ImportFixedLengthFile;
		public LocalizableCommand ImportDelimitedFile;
		public LocalizableCommand ImportExcelFile;
		public LocalizableCommand ImportExcelBulk;
		public LocalizableCommand NotificationsControl;
        public LocalizableCommand UpdateCheck;
        public LocalizableCommand ServerStatus;
        public LocalizableCommand GettingStarted;
		public LocalizableCommand ResourceCatalogCommandRedirectToDataGovernanceOverview;
		public LocalizableCommand ResourceCatalogCommandRedirectToDataGovernanceRequestAccess;
		public LocalizableCommand ResourceCatalogCommandRedirectToDataGovernanceDataProfile;
		public LocalizableCommand ResourceCatalogCommandRedirectToDataGovernanceDataQuality;
		public LocalizableCommand ShowChildRelationshipsFromEntity;
		public LocalizableCommand ShowParentRelationshipsFromEntity;
		public LocalizableCommand RedirectToDataGovernanceResourceCatalog;
		public LocalizableCommand RedirectToDataGovernanceGlossary;
		public LocalizableCommand RedirectToDataGovernanceScheduler;
		public LocalizableCommand RedirectToDataGovernanceAccessManagement;
		public LocalizableCommand RedirectToDataGovernanceLineageAndImpact;
		public LocalizableCommand DataProfileWebBrowser;
		public LocalizableCommand DataQualityWebBrowser;
		public LocalizableCommand DataArtifactOverviewOpenWebBrowserCommand;
		public LocalizableCommand DataArtifactRequestAccessOpenWebBrowserCommand;
		public LocalizableCommand RedirectToDataGovernance;
		public LocalizableCommand GitBookChatBotOpenDockableWindow;
		public LocalizableCommand AiChatDockableWindow;
		public LocalizableCommand FlowCommandShowCdcColumns;
		public LocalizableCommand AiLookupCommandRefreshResults;
		public LocalizableCommand DatamodelCommandBulkOperations;
		public LocalizableCommand CheckAll;
		public LocalizableCommand UncheckAll;
		public LocalizableCommand AddAttributes;
		public LocalizableCommand ModifyEntity;
		public LocalizableCommand DeleteEntity;
		public LocalizableCommand ModifyAttributes;
		public LocalizableCommand DeleteAttributes;
		public LocalizableCommand BulkOperations;

		public LocalizableCommand LLMGenerationTemplateCommandNew;
		public LocalizableCommand MetaTreeCommandGenerateLayoutViaFilePath;
		public LocalizableCommand LLMLayoutTemplateCommandAddPrompt;
		public LocalizableCommand LLMLayoutTemplateCommandDeletePrompt;
		public LocalizableCommand LLMLayoutTemplateCommandRenamePrompt;
		public LocalizableCommand LLMLayoutTemplateCommandLoadTemplate;
		public LocalizableCommand LLMLayoutTemplateCommandSaveTemplate;
		public LocalizableCommand WorkflowMonitorTerminatingJob;
		public LocalizableCommand GeneratePythonStubs;
		public LocalizableCommand GenerateMcpWrappers;
		public LocalizableCommand CancelModificationsForCommandPropertiesPanel;
		public LocalizableCommand ApplyChangesForCommandPropertiesPanel;
		public LocalizableCommand VerifyChangesForCommandPropertiesPanel;
		/// <summary>
		/// This and the next four fields, through MoveDownScriptCommand, are readonly. They can be
		/// assigned only in a field initializer or in a constructor of LocCommands in any part of
		/// the partial class. None has an initializer here, so if no constructor sets them they
		/// stay null for the life of the instance. Unlike every field above, callers cannot replace
		/// them after construction.
		/// </summary>
		public readonly LocalizableCommand ExpandAllForScriptPanel;
		public readonly LocalizableCommand CopyScriptTextToClipBoardFromScriptPanel;
		public readonly LocalizableCommand CollapseAllForScriptPanel;
		public readonly LocalizableCommand MoveUpScriptCommand;
		public readonly LocalizableCommand MoveDownScriptCommand;

		/// <summary>
		/// Ordinary mutable fields again, despite coming after the readonly group. Since nothing in
		/// this part has an initializer, declaration order has no effect on when or how any field
		/// gets its value.
		/// </summary>
		public LocalizableCommand AtlAddColumn;
		public LocalizableCommand AtlMoveColumn;
	}
}
