/*
 * Holds compile-time string constants in one class: English captions and messages, space-free
 * identifier tokens, mostly upper-case script keywords, and format templates with numbered
 * placeholders. Nothing here runs; callers read the fields directly. C# copies const values into
 * every assembly that references them at compile time, so a changed value reaches other assemblies
 * only after they are rebuilt. Several fields share the same value, so code that compares strings
 * cannot tell those fields apart. Each template needs one more argument than its highest
 * placeholder index.
 */
namespace Selmerel.Localization
{
    public partial class LocLiterals
    { 
        //Data Prep related properties
        public const string ModifyTransactionDescription = "Modify '{0}' command";
        /// <summary>
        /// The escaped quotes become literal double quotes around the argument. Formatting with
        /// "Sort" gives: Populating DataPrep Properties with command, "Sort".
        /// </summary>
        public const string DataPrepTransactionCommandSelected = "Populating DataPrep Properties with command, \"{0}\"";
        /// <summary>
        /// Same quoting as the line above: formatting with "Sort" gives: Removing command, "Sort".
        /// </summary>
        public const string DataPrepTransactionCommandRemoved = "Removing command, \"{0}\"";
        public const string DataPrepEmptyRowSelection = "An empty row selection on editor";
        public const string DataPrepNavigationTurnedOff = "Navigation turned off";
        /// <summary>
        /// One-placeholder template; formatting with 3 gives "Input 3".
        /// </summary>
        public const string DataPrepInputControlText = "Input {0}";
        /// <summary>
        /// One-placeholder template; the argument is inserted between "Dropped " and " from
        /// DataSourceBrowser".
        /// </summary>
        public const string DataPrepDraggedAndDroppedCommandTransaction = "Dropped {0} from DataSourceBrowser";  
        public const string DataPrepExpressionBoxValue = "Value";
        public const string DataPrepTextBoxColumnName = "Name";    
        public const string DataPrepZoomCustomFont = "Segoe ui";
        /// <summary>
        /// Formatting with an index builds a column name. For example, 1 gives "ColumnName1", which
        /// equals NameForColumn1Unstack further down, and 2 gives "ColumnName2", which equals
        /// NameForColumn2Unstack.
        /// </summary>
        public const string DataPrepLookUpPlaceholderColumnIdentifier = "ColumnName{0}";
        /// <summary>
        /// The angle brackets are literal text, not format items, because string.Format treats only
        /// braces as placeholders. This string and the next one come out of a format call
        /// unchanged.
        /// </summary>
        public const string DataPrepLookUpPlaceholderLeftKey = "<LeftKey>";
        public const string DataPrepLookUpPlaceholderRightKey = "<RightKey>";
        /// <summary>
        /// Starts with a space so it can be appended directly after other text. Formatting with 25
        /// gives " (1 - 25)". The fixed lower bound 1 matches the "1" held by
        /// DataPrepNumericUpDownText.
        /// </summary>
        public const string DataPrepLineNumberLabelText = " (1 - {0})";
        /// <summary>
        /// Stored as text, so any caller that needs a number has to parse it.
        /// </summary>
        public const string DataPrepNumericUpDownText = "1";
        /// <summary>
        /// The filter constants come in pairs: an Id with no spaces and a DisplayText, which in
        /// this group ends in "..." except for the two sort entries. The Id values in the group are
        /// all distinct, so any of them can serve as a unique key. Some Id values differ from their
        /// field names; for example, GreaterThanOrEqualToButtonId holds "GreaterThanOrEqual".
        /// </summary>
        public const string DataPrepDataGridFilterEqualButtonId = "Equals";
        public const string DataPrepDataGridFilterEqualButtonDisplayText = "Equals...";
        public const string DataPrepDataGridFilterNotEqualsButtonId = "NotEquals";
        public const string DataPrepDataGridFilterNotEqualsButtonDisplayText = "Does Not Equal...";
        public const string DataPrepDataGridFilterGreaterThanButtonId = "GreaterThan";
        public const string DataPrepDataGridFilterGreaterThanButtonDisplayText = "Greater Than...";
        public const string DataPrepDataGridFilterGreaterThanOrEqualToButtonId = "GreaterThanOrEqual";
        public const string DataPrepDataGridFilterGreaterThanOrEqualToButtonDisplayText = "Greater Than Or Equal To...";
        public const string DataPrepDataGridFilterLessThanButtonId = "LessThan";
        public const string DataPrepDataGridFilterLessThanButtonDisplayText = "Less Than...";
        public const string DataPrepDataGridFilterLessThanOrEqualToButtonId = "LessThanOrEqual";
        public const string DataPrepDataGridFilterLessThanOrEqualToButtonDisplayText = "Less Than Or Equal...";
        public const string DataPrepDataGridFilterBetweenButtonId = "Between";
        public const string DataPrepDataGridFilterBetweenButtonDisplayText = "Between...";
        public const string DataPrepDataGridFilterTop10ButtonId = "Top10";
        public const string DataPrepDataGridFilterTop10ButtonDisplayText = "Top 10...";
        public const string DataPrepDataGridFilterBelowAverageButtonId = "BelowAverage";
        public const string DataPrepDataGridFilterBelowAverageButtonDisplayText = "Below Average...";
        public const string DataPrepDataGridFilterAboveAverageButtonId = "AboveAverage";
        public const string DataPrepDataGridFilterAboveAverageButtonDisplayText = "Above Average...";
        public const string DataPrepDataGridFilterCustomButtonId = "CustomFilter";
        public const string DataPrepDataGridFilterCustomButtonDisplayText = "Custom Filter...";
        public const string DataPrepDataGridFilterSortAscButtonId = "SortAscending";
        /// <summary>
        /// Unlike the other display texts, the two sort captions have no trailing ellipsis.
        /// </summary>
        public const string DataPrepDataGridFilterSortAscButtonDisplayText = "Sort from smallest to largest";
        public const string DataPrepDataGridFilterSortDescButtonId = "SortDescending";
        public const string DataPrepDataGridFilterSortDescButtonDisplayText = "Sort from largest to smallest";
        /// <summary>
        /// Group captions for text and number filters, plus the caption that clears a filter. The
        /// next field is the only lower-case token in this group.
        /// </summary>
        public const string DataPrepDataGridTextFilterText = "Text Filters";
        public const string DataPrepDataGridNumberFilterText = "Number Filters";
        public const string DataPrepDataGridClearFilterText = "Clear Filter";
        public const string DataPrepDataGridFiltersMenuTool = "filters";
        /// <summary>
        /// Text-matching filter pairs follow the same Id and DisplayText pattern as the comparison
        /// filters above. Their Ids are also distinct from every Id in that group.
        /// </summary>
        public const string DataPrepDataGridBeginsWithButtonId = "BeginsWith";
        public const string DataPrepDataGridBeginsWithButtonDisplayText = "Begins With...";
        public const string DataPrepDataGridEndsWithButtonId = "EndsWith";
        public const string DataPrepDataGridEndsWithButtonDisplayText = "Ends With...";
        public const string DataPrepDataGridContainsButtonId = "Contains";
        public const string DataPrepDataGridContainsButtonDisplayText = "Contains...";
        public const string DataPrepCommandPropertiesButtonCommandBaseToolTipText = "Command Properties";
        /// <summary>
        /// Folder names. Each one except "Datasets" contains a space, so any path or lookup built
        /// from them has to keep the space.
        /// </summary>
        public const string DataPrepRMxDpDataPrepScriptsFolderName = "Dataprep Scripts";
        public const string DataPrepRMxDpSharedSourcesFolderName = "Shared Sources";
        public const string DataPrepRMxDpReportModelsFolderName = "Report Models";
        public const string DataPrepRMxDpDatasetFolderName = "Datasets";
        /// <summary>
        /// Message body for a prompt, with caption and button texts on the lines below. Which
        /// button shows which text is fixed by these values: the OkButtonText field reads "Open
        /// Project", the CancelButtonText field reads "Create New Project", and the
        /// CustomButtonText field reads "Cancel". Pick the field by the text you want to appear,
        /// not by its name.
        /// </summary>
        public const string DataPrepRMxDpPopUpMessage = "To start the Data Preparation process, you will need to add the report model to a new or an existing project.";
        public const string DataPrepRMxDpPopUpCaption = "Continue to next step";
        public const string DataPrepRMxDpPopUpCustomButtonText = "Cancel";
        public const string DataPrepRMxDpPopUpOkButtonText = "Open Project";
        public const string DataPrepRMxDpPopUpCancelButtonText = "Create New Project";
        /// <summary>
        /// Single-word tokens with no spaces: a title, a default dialog text and a variable name.
        /// </summary>
        public const string DataPrepRMxDpProjectFileTitle = "ProjectFile";
        public const string DataPrepRMxDpProjectOpenDefaultDialogText = "Project";
        public const string DataPrepRMxDpFilePathVariableText = "Filepath";
        /// <summary>
        /// Confirmation message with no placeholder, so no formatting call is needed.
        /// </summary>
        public const string DataPrepMRxDpReportModelHasBeenSuccessfullySaved = "Report Model has been successfully saved";


        /// <summary>
        /// Two sort-direction captions. Each is a full phrase rather than a single keyword.
        /// </summary>
        public const string DataPrepComboBoxAscendingText = "Ascending Order";
        public const string DataPrepComboBoxDescendingText = "Descending Order";

        #region Command Label Names and Dropdown Names

        /// <summary>
        /// Category and name pair. The name has no spaces, while the category is a single word.
        /// </summary>
        public const string DataPrepPreviewCategory = "Execute";
        public const string DataPrepPreviewName = "ExecuteQueryDropdown";
        /// <summary>
        /// Button and dropdown labels come in pairs. Where the dropdown value ends in "Dropdown"
        /// (Cleanse, Write, Read), the two values differ. For Join, Lookup, Union, Transform,
        /// Organize, Validate and Define, both fields hold the same word, so comparing values
        /// cannot tell a button label from its dropdown label. Cleanse, Join and Union also equal
        /// the command base names AtlCleanseData, AtlJoin and AtlUnion.
        /// </summary>
        public const string DataPrepCleanseButtonLabel = "Cleanse";
        public const string DataPrepCleanseDropdownLabel = "CleanseDropdown";
        public const string DataPrepJoinButtonLabel = "Join";
        public const string DataPrepJoinDropdownLabel = "Join";
        public const string DataPrepLookupButtonLabel = "Lookup";
        public const string DataPrepLookupDropdownLabel = "Lookup";
        public const string DataPrepWriteButtonLabel = "Write";
        public const string DataPrepWriteDropdownLabel = "WriteDropdown";
        public const string DataPrepUnionButtonLabel = "Union";
        public const string DataPrepUnionDropdownLabel = "Union";
        public const string DataPrepReadButtonLabel = "Read";
        public const string DataPrepReadDropdownLabel = "ReadDropdown";
        public const string DataPrepTransformationsButtonLabel = "Transform";
        public const string DataPrepTransformDropdownLabel = "Transform";
        public const string DataPrepOrganizeButtonLabel = "Organize";
        public const string DataPrepOrganizeDropdownLabel = "Organize";
        public const string DataPrepValidateButtonLabel = "Validate";
        public const string DataPrepValidateDropdownLabel = "Validate";
        public const string DataPrepDefineButtonLabel = "Define";
        public const string DataPrepDefineDropdownLabel = "Define";
        /// <summary>
        /// Category and name hold the identical value "QaTestFunctions".
        /// </summary>
        public const string DataPrepQaFunctionsCategory = "QaTestFunctions";
        public const string DataPrepQaFunctionsName = "QaTestFunctions";
        /// <summary>
        /// In these two pairs the ButtonLabel field holds the space-free token ending in
        /// "Dropdown", and the DropdownLabel field holds the spaced caption. This matches the
        /// layout of the toolbar pairs lower down, not the pairs just above.
        /// </summary>
        public const string DataPrepCancelChangesButtonLabel = "CancelChangesDropdown";
        public const string DataPrepCancelChangesDropdownLabel = "Cancel Changes";
        public const string DataPrepApplyChangesButtonLabel = "ApplyChangesDropdown";
        public const string DataPrepApplyChangesDropdownLabel = "Apply Changes";

        #endregion

        #region Atomic Command Base Name

        /// <summary>
        /// Command base names. Most are one or two words with spaces. Several values also appear
        /// elsewhere: "Validate" is shared with AtlDataQualityRule and the Validate labels, "Read
        /// File" with AtlReadFile, "Select" with AtlSelectColumnsBase, and "Join", "Lookup" and
        /// "Union" with the label constants. Any map keyed by these strings collapses those entries
        /// into one.
        /// </summary>
        public const string AtlAddColumn = "Add Column";
        public const string AtlAggregate = "Aggregate";
        public const string AtlApplyExpToAll = "Compute All";
        /// <summary>
        /// "Change" is a separate token from AtlChangeCase on the next line, which holds the phrase
        /// "Change case".
        /// </summary>
        public const string AtlDataprepChangeKeyword = "Change";
        public const string AtlChangeCase = "Change case";
        public const string AtlConcatenateColumns = "Concatenate";
        public const string AtlDataQualityRuleField = "Validate";
        public const string AtlDeleteColumns = "Delete";
        public const string AtlDistinct = "Distinct";
        public const string AtlFilter = "Filter";
        public const string AtlFindReplace = "Find Replace";
        /// <summary>
        /// Name values for the invalid and null commands, single words. They differ from
        /// DataPrepInvalidCommand and DataPrepNullCommand, which hold "InvalidCommand" and
        /// "NullCommand".
        /// </summary>
        public const string AtlInvalidCommand = "Invalid";
        public const string AtlJoin = "Join";
        public const string AtlLookup = "Lookup";
        public const string AtlModifyColumn = "Modify";
        public const string AtlMoveAfterColumn = "Move Column After";
        public const string AtlMoveBeforeColumn = "Move Column Before";
        public const string AtlMoveColumn = "Move column";
        public const string AtlMoveToEnd = "Move To End";
        public const string AtlMoveToLeft = "Move To Left";
        public const string AtlMoveToRight = "Move To Rigth";
        public const string AtlMoveToSpecifiedIndex = "Move To Index";
        public const string AtlMoveToStart = "Move To Start";
        public const string AtlNullCommand = "Null";
        public const string AtlReadFromDataset = "Read Dataset";
        public const string AtlReadFromFile = "Read File";
        public const string AtlReadFromQuery = "Read Query";
        public const string AtlReadFromSource = "Read Source";
        public const string AtlReadFromTable = "Read Table";
        public const string AtlRemoveCharacters = "Remove Characters";
        public const string AtlRenameColumn = "Rename column";
        public const string AtlReplaceNulls = "Replace Nulls";
        public const string AtlRoute = "Route";
        public const string AtlSelectColumns = "Select";
        public const string AtlSelectColumnsExcept = "Remove olumns";
        public const string AtlSort = "Sort";
        public const string AtlSplitColumn = "Split";
        public const string AtlStack = "Stack";
        public const string AtlUnion = "Union";
        public const string AtlUnstackPivot = "Unstack Pivot";
        public const string AtlUnstackSequence = "Unstack Sequence";
        public const string AtlUseKeyword = "Use";
        public const string AtlWriteToDelimited = "Write Delimited";
        public const string AtlWriteToExcel = "Write Excel";
        public const string AtlWriteToRecordLevelLog = "Write Record Level Log";

        #endregion

        #region DataPrep Command Base Name

        /// <summary>
        /// Base names for command families. A few repeat values from the region above ("Validate",
        /// "Read File", "Select"), and AtlRead and AtlWriteCommand equal the Read and Write button
        /// labels.
        /// </summary>
        public const string AtlVariable = "Variable";
        public const string AtlCleanseData = "Cleanse";
        public const string AtlDataQualityRule = "Validate";
        public const string AtlMoveByDisplacement = "Move By Displacement";
        public const string AtlMoveToSpecified = "Move To Specified";
        public const string AtlMoveWrtColumn = "Move To Column";
        public const string AtlReadWithConnection = "Read Connection";
        public const string AtlReadFile = "Read File";
        public const string AtlSelectColumnsBase = "Select";
        public const string AtlUnstackBase = "Unstack";
        public const string AtlWriteToFile = "Write File";
        public const string AtlMoveKeyBase = "Move Key";
        public const string AtlRead = "Read";
        public const string AtlWriteCommand = "Write";

        #endregion

        #region Datapre Command Keywords

        /// <summary>
        /// Script keywords. Most are upper case, but "Add", "in", "Existing", "Case", "following",
        /// "reading", "Entire" and "Maintaining case" are not. An exact, case-sensitive comparison
        /// against an upper-cased token fails for those.
        /// </summary>
        public const string DataPrepAddKeyword = "Add";
        public const string DataPrepIntoKeyword = "INTO";
        public const string DataPrepInKeyword = "in";
        public const string DataPrepSourceKeyword = "SOURCE";
        public const string DataPrepReadKeyword = "READ";
        public const string DataPrepFileKeyword = "FILE";
        public const string DataPrepExistingKeyword = "Existing";
        public const string DataPrepDatasetKeyword = "DATASET";
        public const string DataPrepConnectionKeyword = "CONNECTION";
        public const string DataPrepTableKeyword = "TABLE";
        public const string DataPrepSelectKeyword = "SELECT";
        public const string DataPrepColumnKeyword = "COLUMN";
        public const string DataPrepExceptKeyword = "EXCEPT";
        public const string DataPrepValidateKeyword = "VALIDATE";
        public const string DataPrepAsKeyword = "AS";
        public const string DataPrepSeverityKeyword = "SEVERITY";
        public const string DataPrepWarningKeyword = "WARNING";
        public const string DataPrepErrorKeyword = "ERROR";
        public const string DataPrepMessageKeyword = "MESSAGE";
        public const string DataPrepDescriptionKeyword = "DESCRIPTION";
        /// <summary>
        /// Option keywords for removal. Several of them contain spaces, so they match only as whole
        /// phrases; splitting a line on whitespace never yields one of them as a single token.
        /// </summary>
        public const string DataPrepRemoveAllWhitespacesKeywords = "ALL WHITESPACES";
        public const string DataPrepRemoveLeadingAndTrailingWhitespacesKeyword = "LEADING AND TRAILING WHITESPACES";
        public const string DataPrepRemoveTabsAndLineBreaksKeyword = "TABS AND LINE BREAKS";
        public const string DataPrepDuplicateWhitespaces = "DUPLICATE WHITESPACES";
        public const string DataPrepRemoveLettersKeyword = "LETTERS";
        public const string DataPrepRemoveDigitsKeyword = "DIGITS";
        public const string DataPrepRemovePunctuationKeyword = "PUNCTUATION";
        public const string DataPrepRemoveCharactersKeyword = "CHARACTERS";
        public const string DataPrepRemoveKeyword = "REMOVE";
        public const string DataPrepForKeyword = "FOR";
        public const string DataPrepAssignKeyword = "ASSIGN";
        public const string DataPrepFindKeyword = "FIND";
        /// <summary>
        /// A two-word phrase. FIND, REPLACE and RENAME are held separately as single words.
        /// </summary>
        public const string DataPrepReplaceWithKeyword = "REPLACE WITH";
        public const string DataPrepMatchCaseKeyword = "MATCH CASE";
        public const string DataPrepMaintainingCaseKeyword = "Maintaining case";
        public const string DataPrepChangeCaseKeyword = "CHANGE CASE";
        public const string DataPrepToKeyword = "TO";
        public const string DataPrepCaseKeyword = "Case";
        /// <summary>
        /// "GROUP BY" exists as a phrase and also as the separate words GROUP and BY on the next
        /// two lines. Code can therefore match either form.
        /// </summary>
        public const string DataPrepGroupByKeyword = "GROUP BY";
        public const string DataPrepGroupKeyword = "GROUP";
        public const string DataPrepByKeyword = "BY";
        public const string DataPrepAggregateKeyword = "AGGREGATE";
        /// <summary>
        /// These two keywords hold the same words, with and without a space between them.
        /// </summary>
        public const string DataPrepAggregateFunctionKeyword = "AggregateFunction";
        public const string DataPrepSeparatedAggregateFunctionKeyword = "Aggregate Function";
        public const string DataPrepWriteKeyword = "WRITE";
        public const string DataPrepExcelKeyword = "EXCEL";
        public const string DataPrepAppendKeyword = "APPEND";
        public const string DataPrepWorksheetKeyword = "WORKSHEET";
        /// <summary>
        /// Two address phrases, each with a space. They differ only in their first word.
        /// </summary>
        public const string DataPrepStartAddressKeyword = "START ADDRESS";
        public const string DataPrepCellAddressKeyword = "CELL ADDRESS";
        public const string DataPrepDelimitedKeyword = "DELIMITED";
        public const string DataPrepDelimitersKeyword = "DELIMITERS";
        public const string DataPrepRowKeyword = "ROW";
        public const string DataPrepLogKeyword = "LOG";
        public const string DataPrepTypeKeyword = "TYPE";
        public const string DataPrepLimitKeyword = "LIMIT";
        /// <summary>
        /// Two-word keyword; NEW does not appear on its own anywhere in the class.
        /// </summary>
        public const string DataPrepGenerateNewKeyword = "GENERATE NEW";
        public const string DataPrepJoinKeyword = "JOIN";
        public const string DataPrepOnKeyword = "ON";
        public const string DataPrepAndKeyword = "AND";
        public const string DataPrepUnionKeyword = "UNION";
        public const string DataPrepReturningKeyword = "RETURNING";
        public const string DataPrepReturnKeyword = "RETURN";
        public const string DataPrepLookupKeyword = "LOOKUP";
        public const string DataPrepTheKeyword = "THE";
        public const string DataPrepWithKeyword = "WITH";
        public const string DataPrepUsingKeyword = "USING";
        public const string DataPrepfollowingKeyword = "following";
        public const string DataPrepQueryKeyword = "QUERY";
        public const string DataPrepSetKeyword = "SET";
        public const string DataPrepFilterKeyword = "FILTER";
        public const string DataPrepItKeyword = "IT";
        public const string DataPrepAlsoKeyword = "ALSO";
        public const string DataPrepReadingKeyword = "reading";
        public const string DataPrepOfKeyword = "OF";
        public const string DataPrepPerformKeyword = "PERFORM";
        /// <summary>
        /// "ColumnName" equals NameForColumnUnstack and is the base that
        /// DataPrepLookUpPlaceholderColumnIdentifier formats into "ColumnName1", "ColumnName2" and
        /// so on.
        /// </summary>
        public const string DataPrepColumnName = "ColumnName";
        public const string DataPrepRecordsKeyword = "RECORDS";
        public const string DataPrepEntireKeyword = "Entire";
        public const string DataPrepFromKeyword = "FROM";
        public const string DataPrepNamedKeyword = "NAMED";
        public const string DataPrepStartingKeyword = "STARTING";
        public const string DataPrepMatchingKeyword = "MATCHING";
        public const string DataPrepCreateKeyword = "CREATE";
        public const string DataPrepColumnsKeyword = "COLUMNS";
        /// <summary>
        /// A full sentence ending in a period, grouped with the keywords. It is not a keyword
        /// token.
        /// </summary>
        public const string DataPrepCommandContainsSyntacticalError = "Command contains a syntactical error.";
        public const string DataPrepFindReplaceHeaderText = "Find and replace data";
        /// <summary>
        /// Captions for editor headers rather than script tokens: "Header" and "Data type".
        /// </summary>
        public const string DataPrepModifyHeaderText = "Header";
        public const string DataPrepModifyDataTypeText = "Data type";
        public const string DataPrepValueKeyword = "Value";
        public const string DataPrepRenameKeyword = "RENAME";
        /// <summary>
        /// "REPLACE" and "Replace" differ only in case. A case-insensitive comparison treats them
        /// as equal, and an ordinal one does not.
        /// </summary>
        public const string DataPrepReplaceKeyword = "REPLACE";
        public const string DataPrepReplaceKeywordCamel = "Replace";
        public const string DataPrepDataKeyword = "DATA";
        /// <summary>
        /// Holds literal parentheses; no format item is involved.
        /// </summary>
        public const string DataPrepSingleMultipleColumnKeyword = "Column(s)";

        #endregion

        #region CommandsToolStrip Labels

        /// <summary>
        /// Toolbar pairs: each ButtonLabel is a space-free token and each DropdownLabel is the
        /// spaced caption. The Preview pair and the Copy Script pair hold the same value in both
        /// fields.
        /// </summary>
        public const string DataPrepExpandAllButtonLabel = "ExpandAllDropdown";
        public const string DataPrepExpandAllDropdownLabel = "Expand All";
        public const string DataPrepCollapseAllButtonLabel = "CollapseAllDropdown";
        public const string DataPrepCollapseAllDropdownLabel = "Collapse All";
        public const string DataPrepTestPreviewButtonLabel = "TestPreviewDropdown";
        public const string DataPrepTestPreviewDropdownLabel = "Test Preview";
        /// <summary>
        /// Label and category names for an empty area, both without spaces.
        /// </summary>
        public const string DataPrepEmptySpaceLabelName = "EmptySpace";
        public const string DataPrepEmptySpaceCategoryName = "ScriptPanel";
        public const string DataPrepCancelPreviewButtonLabel = "CancelPreview";
        public const string DataPrepCancelPreviewDropdownLabel = "Cancel Preview";
        public const string DataPrepPreviewButtonLabel = "Preview";
        public const string DataPrepPreviewDropdownLabel = "Preview";
        public const string DataPrepMoveUpButtonLabel = "MoveUp";
        public const string DataPrepMoveUpDropdownLabel = "Move Up";
        public const string DataPrepMoveDownButtonLabel = "MoveDown";
        public const string DataPrepMoveDownDropdownLabel = "Move Down";
        public const string DataPrepCopyScriptToClipboardButtonLabel = "Copy Script";
        public const string DataPrepCopyScriptToClipboardDropdownLabel = "Copy Script";
        /// <summary>
        /// Context-menu captions. "Paste above" and "Paste below" begin with "Paste", so prefix
        /// matching against "Paste" matches all three.
        /// </summary>
        public const string DataPrepContextMenuPaste = "Paste";
        public const string DataPrepContextMenuCut = "Cut";
        public const string DataPrepContextMenuCopy = "Copy";
        public const string DataPrepContextMenuPasteAbove = "Paste above";
        public const string DataPrepContextMenuPasteBelow = "Paste below";
        public const string DataPrepInvalidCommand = "InvalidCommand";
        public const string DataPrepNullCommand = "NullCommand";
        /// <summary>
        /// Lower-case phrases that describe null replacement for numerics and strings.
        /// </summary>
        public const string DataPrepNullNumericWithZeros = "null numerics with zeros";
        public const string DataPrepNullStringsWithBlanks = "null strings with blanks";
        /// <summary>
        /// A full success sentence with no placeholder.
        /// </summary>
        public const string DataPrepVerificationSuccessMessage = "Verification was successful for the data preparation script.";
        /// <summary>
        /// Joins a button label and its dropdown label with a dot: "ExpandAllDropdown" + "." +
        /// "Expand All". If either part changes, this value has to be kept in step by hand, because
        /// it is written out rather than built from them.
        /// </summary>
        public const string DataPrepExpandAllDropdownCommandFullName = "ExpandAllDropdown.Expand All";
        /// <summary>
        /// Same construction as above, from "CollapseAllDropdown" and "Collapse All".
        /// </summary>
        public const string DataPrepCollapseAllDropdownCommandFullName = "CollapseAllDropdown.Collapse All";

        #endregion

        #region Exception handler messages

        /// <summary>
        /// Fixed message with no placeholder.
        /// </summary>
        public const string PreviewJobTerminatedByUser = "Preview job was terminated by user.";
        /// <summary>
        /// Two-placeholder template: formatting with "Sales" and "Region" gives "Unstack on column
        /// Sales based on driver values from the column Region". Passing only one argument makes
        /// string.Format throw FormatException.
        /// </summary>
        public const string DataPrepUnstackDesc = "Unstack on column {0} based on driver values from the column {1}";
        /// <summary>
        /// Two-placeholder template: formatting with "Sales" and 4 gives "Unstack on column Sales
        /// based on 4 groups."
        /// </summary>
        public const string DataPrepUnstackSequenceDesc = "Unstack on column {0} based on {1} groups.";

        #endregion

        #region DataQualityPanel

        /// <summary>
        /// The three column names match what DataPrepLookUpPlaceholderColumnIdentifier produces for
        /// no suffix, 1 and 2, and the first also equals DataPrepColumnName.
        /// </summary>
        public const string NameForColumnUnstack = "ColumnName";
        public const string NameForColumn1Unstack = "ColumnName1";
        public const string NameForColumn2Unstack = "ColumnName2";
        public const string NameForKeysUnstack = "Keys";
        public const string NameForPivotColumnUnstack = "PivotColumn";
        /// <summary>
        /// The value includes its own double-quote characters, so it is 14 characters long, and
        /// inserting it into text already puts quotes around DriverValues.
        /// </summary>
        public const string NameForDriverValuesUnstack = "\"DriverValues\"";

        #endregion

        #region ValidationManager

        /// <summary>
        /// Message text with no placeholder.
        /// </summary>
        public const string CantApplyCheckOnTwoCollection = "Two collection from different hierarchies are not allowed";

        #endregion

        #region RecordLevelChecksPanel

        /// <summary>
        /// Prompt text with no placeholder.
        /// </summary>
        public const string CheckAtleastOneNode = "Please select at least one field from Field Selection";

        #endregion
    }
}
