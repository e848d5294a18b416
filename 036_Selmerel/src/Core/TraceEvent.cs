namespace Selmerel.Core
{
	/// <summary>
	/// Traceable events in Data Pipeline and Flow components.
	/// </summary>
	public enum TraceEvent
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		
        #region Trace Events in the range (1000, 1100): Whole Job events
		/// <summary>
		/// Fired when a job is initialized.
		/// </summary>
		JobInitialized = 1000,

		/// <summary>
		/// Fired when a job is queued for execution.
		/// </summary>
		JobQueued = 1001,

		/// <summary>
		/// Fired when a job starts executing
		/// </summary>
		JobStarted = 1010,

		/// <summary>
		/// Fired when a job is completed.
		/// </summary>
		JobCompleted = 1020,

        /// <summary>
        /// Fired when a job termination is requested
        /// </summary>
        JobTerminationRequested = 1021,

        /// <summary>
        /// Fired when a job is hibernated.
        /// </summary>
        JobHibernated = 1022,

        /// <summary>
		/// Fired when a job is terminated.
		/// </summary>
		JobTerminated = 1030,

		/// <summary>
		/// Fired when an unhandled exception occurs.
		/// </summary>
		UnhandledExceptionOccurred = 1040,

		/// <summary>
		/// Fired when a job is closed.
		/// </summary>
		JobClosed = 1050,

		/// <summary>
		/// General traces for job execution.
		/// </summary>
		JobGeneral = 1060,

		/// <summary>
		/// Fired when rows is written to the errorjob file.
		/// </summary>
		RecordErrorJob = 1070,

		/// <summary>
		/// Fired with an error message on JobCompleted event when verification is executed and out of range numbers or invalid
		/// types are encountered.
		/// </summary>
		VerificationError = 1080,

		/// <summary>
		/// Fired when a job output variable is written
		/// </summary>
		OutputVariable = 1081,

		/// <summary>
		/// Fired when a complete query is generated on selected data source.
		/// </summary>
		Pushdown = 1090,

		/// <summary>
		/// Fired when a job optimizer is applied.
		/// </summary>
		JobOptimizer = 1091,

		/// <summary>
		/// Fired when the last run of a CDC job is updated.
		/// </summary>
		CDCUpdatedLastRun = 1100,

		/// <summary>
		/// Fired when the table lock is explicitly set and its status changes
		/// </summary>
		CDCTableLockStatus = 1110,
		#endregion


		#region Trace Events in the range (2000, 2090): Action and its resources events
		/// <summary>
		/// Fired when a file is opened.
		/// </summary>
		FileOpened = 2000,

		/// <summary>
		/// Fired when a file is closed.
		/// </summary>
		FileClosed = 2010,

		/// <summary>
		/// Fired when an action is initialized.
		/// </summary>
		ActionInitialized = 2020,

		/// <summary>
		/// Fired when an action's initialization fails.
		/// </summary>
		ActionInitializationFailed = 2030,

		/// <summary>
		/// Fired when an action encounters an error.
		/// </summary>
		ActionError = 2031,

		/// <summary>
		/// Fired when an action is closed.
		/// </summary>
		ActionClosed = 2040,

		/// <summary>
		/// Fired when an action is terminated.
		/// </summary>
		ActionTerminated = 2050,

		/// <summary>
		/// Fired when a database connection is opened.
		/// </summary>
		DbConnectionOpened = 2060,

		/// <summary>
		/// Fired when a database connection fails to open.
		/// </summary>
		DbConnectionOpenFailed = 2061,

		/// <summary>
		/// Fired when a database connection is closed.
		/// </summary>
		DbConnectionClosed = 2070,


		/// <summary>
		/// Fired when a database command is initialized.
		/// </summary>
		DbCommandInitialized = 2080,

		/// <summary>
		/// Fired when a database command is closed.
		/// </summary>
		DbCommandClosed = 2090,

		/// <summary>
		/// Fired when a database command is executing.
		/// </summary>
		DbCommandExecuting = 2100,

        /// <summary>
        /// Fired when a database query is starting 
        /// </summary>
        DbQueryStarting = 2101,

        /// <summary>
        /// Fired when a database query return the result
        /// </summary>
        DbQueryResultReturned = 2102,

        /// <summary>
        /// Fired when a source database reader is opened.
        /// </summary>
        SourceDbReaderOpening = 2110,

		/// <summary>
		/// Fired when a source database reader is closed.
		/// </summary>
		SourceDbReaderClosed = 2120,

		/// <summary>
		/// Fired when a database transaction is commenced.
		/// </summary>
		DbTransactionBegan = 2130,

		/// <summary>
		/// Fired when a database transaction is committed.
		/// </summary>
		DbTransactionCommitted = 2140,

		/// <summary>
		/// Fired when a database transaction is rollbacked.
		/// </summary>
		DbTransactionRollbacked = 2150,


		/// <summary>
		/// Fired when certain Action raised an exception.
		/// </summary>
		ExceptionThrown = 2160,
		
		/// <summary>
		/// Fired when a parameter is resolved by <see cref="ParameterResolver"/>
		/// </summary>
		ParameterResolved = 2161,
		
		/// <summary>
		/// Fired when a parameter is resolved and the mapped value is applied.
		/// </summary>
		MappedParameterApplied = 2162,
		
		/// <summary>
		/// When the value of certain Resource properties is not input and the runtime defaults are use to initialize those properties.
		/// There are intial values for following resources: <see cref="IDbConnection"/>, 
		/// </summary>
		ActionGeneral = 2170,
		
		/// <summary>
		/// Indicates that the execution of a workflow action has started.
		/// </summary>
		WorkflowActionStarted = 2180,

		/// <summary>
		/// Indicates that the execution of a workflow action has ended.
		/// </summary>
		WorkflowActionEnded = 2190,

		/// <summary>
		/// Reports a finding of a data validation check.
		/// </summary>
		Validate = 2200,
		#endregion


		#region Trace Events in the range (3000, 3080): Entity and its resources Events
		/// <summary>
		/// Fired when a record is read.
		/// </summary>
		RecordRead = 3000,

		/// <summary>
		/// Fired when a record is written.
		/// </summary>
		RecordsWritten = 3010,

		/// <summary>
		/// Fired when record error occurs.
		/// </summary>
		RecordError = 3011,

		/// <summary>
		/// Fired when a record is received.
		/// </summary>
		RecordReceived = 3020,

		/// <summary>
		/// Fired when a record is finalized.
		/// </summary>
		RecordReleased = 3030,

		/// <summary>
		/// Fired when a record has some other events, such as a validation pass/fail for a record.
		/// </summary>
		RecordGeneral = 3040,
		#endregion


		#region Trace Events in the range (4000, 4080): FlowChart QA Debug Events
		/// <summary>
		/// Trace event to be used for ONLY in QA Debug mode
		/// including step debugging
		/// </summary>
		TraceForQA = 4000,

		/// <summary>
		/// Trace event to be used for ONLY in QA Debug mode
		/// including step debugging for Sub Process Execution
		/// </summary>
		TraceWithSubProcess = 4010,
		ChatSessionUpdate = 4011,
		Log = 4012,
		AiAgent = 4013,
		JobInformation = 4014,
		WriteCommandTable = 4016,
		Transfer = 4017,
		Load = 4018,
		Generic = 4019,
		InvalidOperation = 4021,
		DatabaseDelete = 4022,
		Custom = 4023,
		Transform = 4024,
		TransferWarning = 4025,
		ReaderHandleInit = 4026,
		LoadInsert = 4027,
		ContextSharingError = 4028,
		Compression = 4029,
		BulkInsertProgress = 4030,
		AiAgentStageDebugTrace = 4031,
		AiAgentProcessingStarted = 4032,
		AiAgentProcessingEnded = 4033,
		AiAgentError = 4034,
		Sql = 4037,
		ReaderSourceObjectAvailable = 4038,
		PushdownFailure = 4039,
		NodeState = 4040,
		Message = 4041,
		MapFields = 4042,
		LookupRetrieveAll = 4043,
		JobFailure = 4045,
		InitialMessage = 4047,
		GeneralError = 4048,
		EvalString = 4049,
		EntityHasNoPkEnabled = 4050,
		Diagnostics = 4051,
		DataSourceRead = 4052,
		DataSourceQuery = 4053,
		ConversionWarning = 4054,
		Administrative = 4055,
		AckGenerated = 4056,
		WriterSkippedRecordsDueToErrors = 4058,
		WriteFileTaskAction = 4059,
		WriteCommandValue = 4060,
		WorksheetAdd = 4061,
		WorkflowAssignGlobalActionOutputVariableValue = 4062,
		VectorDbRecordsWritten = 4063,
		UpdateProperty = 4064,
		TransformationComponent = 4065,
		Transfer_WorkflowVerificationMessage = 4066,
		Transfer_WorkflowActionFailed = 4067,
		TaskInitializationFailure = 4068,
		SubJobStart = 4069,
		ScheduleDatabase = 4070,
		RowsViolatedConstraints = 4071,
		ReportReader_OcrProgress_ErrorsFoundWhenRunningOCROnPDFFile = 4072,
		RegressionDetail = 4073,
		RecordBagCommandWriteBatch = 4074,
		ReaderProcessClose = 4075,
		ReaderLog = 4076,
		ReaderInfo = 4077,
		Reader = 4078,
		QueryMetrics = 4079,
		PushdownOptimization = 4080,
		ProgramError = 4081,
		Process = 4082,
		Output = 4083,
		Message_Job = 4084,
		MappingApplied = 4085,
		LoopCycleStarted = 4086,
		LogicalTransferHasParserWarning = 4087,
		LogInformation = 4088,
		LlmTrim = 4089,
		ItemSkipped = 4092,
		IntervalError = 4093,
		InitializingSource = 4094,
		Inf_3106 = 4095,
		FrameworkReaderOpen = 4096,
		FrameworkReaderClose = 4097,
		FileCreate = 4100,
		ExternalDataHandling = 4101,
		Errored = 4102,
		Error = 4103,
		Dev = 4104,
		DataModelValidationProgress = 4107,
		DataModelValidationFailed = 4108,
		CreateOutputStreamSucceeded = 4109,
		ConnectionSettings = 4110,
		Configuration = 4111,
		CdcTime = 4112,
		Cdc = 4113,
		CUSTOM_API = 4114,
		BatchInserted = 4115,
		All = 4116,
		AiAgentEnd = 4117,
		AiAgentDataMappingTransferStage = 4118,
		ActionLog = 4120,
		ActionEnd = 4122,
		ACT_WRITE = 4123,
		Job_FinishedWithErrors = 4125,
		#endregion
	}
}
