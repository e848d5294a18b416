/*
 * Builds a BaseLayout for the designer using the process chosen in LayoutBuildingOptions. The
 * choices are converting a layout from a saved transfer setting or dataflow, reading a spec
 * spreadsheet, scanning a sample file, reading database info, or picking a default for a setting.
 * BuildLayout stores the options in the Options property first, and the private methods read them
 * from there. Some default branches write DbInfo or SourceSampleFilePathpath back into Options
 * before calling the database or sample-file builder, which reads those values. Most paths return
 * null when an input they need is missing or the record type is not handled.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Localization;
using Selmerel.Core.Web;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.UiSupport;

public partial class LayoutBuilder
{
	/// <summary>
	/// LoadDataFlow is public and reads SourceDataFlowpath from here, so Options must be set before
	/// calling it directly.
	/// </summary>
	public LayoutBuildingOptions Options { get; set; }

	private int NumberOfRecordsToScanForDataTypes
	{
		get
		{
			// When the user chose to scan the entire file, a cap of 1,000,000 records is used
			// instead of the configured count.
			if (UserOptions.Instance.ScanEntireFile)
			{
				return 1000000;
			}

			return UserOptions.Instance.RecordsToScanForImport;
		}
	}
	
	/// <summary>
	/// A setting that has a Source counts as the source side even if it also has a Destination.
	/// </summary>
	private bool IsSource => Options.Setting.Source != null;

	public BaseLayout BuildLayout(LayoutBuildingOptions options, DesignerContext context)
	{
		Options = options;

		// Process values not listed here fall through to the null return.
		switch (options.LayoutBuildingProcess)
		{
			case LayoutBuildingProcess.ConvertFromExistingSourceLayout:
				return LoadSettingAndConvertFromExistingLayout(isSource: true);

			case LayoutBuildingProcess.ConvertFromExistingDestinationLayout:
				return LoadSettingAndConvertFromExistingLayout(isSource: false);

			case LayoutBuildingProcess.ConvertFromExistingDataFlowLayout:
				return LoadDataflowAndCOnvertFromExistingLayout();

			case LayoutBuildingProcess.Default:
				return BuildDefaultLayout(context);

			case LayoutBuildingProcess.BuildFromSampleFile:
				return BuildFromSampleFile(context);

			case LayoutBuildingProcess.BuildFromDbInfo:
				return BuildFromDbInfo(context);

			case LayoutBuildingProcess.BuildFromSpecFile:
				return BuildFromSpecFile(context);
		}

		return null;
	}
	
	/// <summary>
	/// Reads the spec file with the column settings of the setting's current layout. Returns null
	/// when no spec file or spec settings are present, or the record type has no spec builder.
	/// </summary>
	private BaseLayout BuildFromSpecFile(DesignerContext context)
	{
		// The spec info is taken from the source side when IsSource holds, otherwise from the
		// destination; a missing side yields null.
		var specInfo = (IsSource ? Options.Setting.Source : Options.Setting.Destination)?.LayoutSpecInfo;
		if (Options.SourceSpecFilepath == null || specInfo == null)
		{
			return null;
		}

		// This must happen before a builder is constructed, because the builder's constructor
		// opens the spec file from SpecInfo.FilePath.
		specInfo.FilePath = Options.SourceSpecFilepath;

		// Record types with no case here, such as Database, give a null builder and therefore a
		// null layout.
		LayoutBuilderFromSpec builder = Options.RecordType switch
		{
			RecordType.Delimited => new DelimitedLayoutBuilderFromSpec(specInfo),
			RecordType.FixedLength => new FixedLayoutBuilderFromSpec(specInfo),
			RecordType.ExcelSheet => new ExcelLayoutBuilderFromSpec(specInfo),
			RecordType.Parquet => new ParquetLayoutBuilderFromSpec(specInfo),
			RecordType.Avro => new AvroLayoutBuilderFromSpec(specInfo),
			RecordType.Record => new RecordLayoutBuilderFromSpec(specInfo),
			_ => null
		};

		return builder?.Build(context) as BaseLayout;
	}

	private BaseLayout BuildFromDbInfo(DesignerContext context)
	{
		if (Options.DbInfo == null)
		{
			return null;
		}
		var builder = new DbLayoutBuilder(Options.DbInfo);
		return (BaseLayout)builder.BuildRecordLayout(null, true, null, false);
	}


	private BaseLayout BuildFromSampleFile(DesignerContext context)
	{
		// Only Delimited and ExcelSheet record types are handled; any other type returns null.
		if (Options.SourceSampleFilePathpath == null)
		{
			return null;
		}

		FileLayoutBuilder builder = null;

		if (Options.RecordType == RecordType.Delimited)
		{
			var readerOptions = new DelimitedReaderOptions();

			// For a dataflow destination, the sample is read with the destination writer's field
			// and record delimiters, so it is parsed the same way it is written.
			if (Options.LayoutBuildingDefaultMode == LayoutBuildingDefaultMode.DestinationDefaultDataFlow)
			{
				readerOptions.FieldDelimiter = ((DelimitedWriterOptions) Options.Setting.Destination.WriterOptions).FieldDelimiter;
				readerOptions.RecordDelimiter = ((DelimitedWriterOptions) Options.Setting.Destination.WriterOptions).RecordDelimiter;
			}

			// Caps how many records are read to infer field data types.
			readerOptions.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;
			readerOptions.FilePathResolved = Options.SourceSampleFilePathpath;
			builder = new DelimitedLayoutBuilder(readerOptions);
			return builder.Build(context) as BaseLayout;
		}

		if (Options.RecordType == RecordType.ExcelSheet)
		{
			var excelReaderOptions = new ExcelReaderOptions
			{
				NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes,
				FilePathResolved = Options.SourceSampleFilePathpath
			};

			// The Excel builder receives the path both as a UNC string and inside its reader
			// options.
			builder = new ExcelSingleSheetLayoutBuilder(Options.SourceSampleFilePathpath.UncPath, excelReaderOptions, context);
			return builder.Build(context) as BaseLayout;
		}

		return null;
	}


	private BaseLayout BuildDefaultLayout(DesignerContext context)
	{
		// The three default modes are checked in turn. SourceDefault with a record type other than
		// Database, Delimited or ExcelSheet, or any other mode, ends in the null return.
		if (Options.LayoutBuildingDefaultMode == LayoutBuildingDefaultMode.DestinationDefaultTransfer)
		{
			// only build in transfer context has setting
			if (Options.Setting == null)
			{
				return null;
			}
			
			// When writing to an existing table, the layout is read from that table. If the writer
			// options are not DbWriterOptions, the comparison with false fails and the source is
			// converted instead.
			if (Options.RecordType == RecordType.Database && (Options.Setting.Destination.WriterOptions as DbWriterOptions)?.CreateNewTable == false)
			{
				Options.DbInfo = (Options.Setting.Destination.WriterOptions as DbWriterOptions)?.DbInfo;
				return BuildFromDbInfo(context);
			}
			
			// The source layout is converted to the target record type; database info is passed
			// only when the destination is a DbLayout.
			return new LayoutConverter().CreateLayout(Options.Setting.Source, Options.RecordType, (Options.Setting.Destination as DbLayout)?.DbInfo);
		}

		if (Options.LayoutBuildingDefaultMode == LayoutBuildingDefaultMode.SourceDefault)
		{
			if (Options.RecordType == RecordType.Database)
			{
				// A source setting uses its reader's database info; otherwise the destination
				// writer's database info is used.
				Options.DbInfo = IsSource ? ((DbReaderOptions) Options.Setting.Source.ReaderOptions).DbInfo : ((DbWriterOptions) Options.Setting.Destination.WriterOptions).DbInfo;
				return BuildFromDbInfo(context);
			}

			if (Options.RecordType == RecordType.Delimited || Options.RecordType == RecordType.ExcelSheet)
			{
				// The setting's own file becomes the sample file that BuildFromSampleFile then
				// reads.
				Options.SourceSampleFilePathpath = IsSource ? ((FileReaderOptions) Options.Setting.Source.ReaderOptions).FilePathResolved : ((FileWriterOptions) Options.Setting.Destination.WriterOptions).FilePathResolved;

				return BuildFromSampleFile(context);
			}
		}

		if (Options.LayoutBuildingDefaultMode == LayoutBuildingDefaultMode.DestinationDefaultDataFlow)
		{
			if (Options.RecordType == RecordType.Database)
			{
				// An existing table is read for its columns, while a table still to be created
				// starts from an empty DbLayout.
				if (!((DbWriterOptions) Options.Setting.Destination.WriterOptions).CreateNewTable)
				{
					Options.DbInfo = ((DbWriterOptions) Options.Setting.Destination.WriterOptions).DbInfo;
					return BuildFromDbInfo(context);
				}

				return new DbLayout();
			}

			if (Options.RecordType == RecordType.Delimited || Options.RecordType == RecordType.ExcelSheet)
			{
				Options.SourceSampleFilePathpath = ((FileWriterOptions) Options.Setting.Destination.WriterOptions).FilePathResolved;
				// If the destination file does not exist yet, an empty layout of the matching type
				// is returned instead of scanning a sample.
				if (FilePath.FileExists(Options.SourceSampleFilePathpath.UncPath))
				{
					return BuildFromSampleFile(context);
				}

				if (Options.RecordType == RecordType.ExcelSheet)
				{
					return new ExcelLayout();
				}

				if (Options.RecordType == RecordType.Delimited)
				{
					return new DelimitedLayout();
				}
			}
		}

		return null;
	}


	private BaseLayout LoadDataflowAndCOnvertFromExistingLayout()
	{
		// Both the dataflow path and the action's meta name are required.
		if (Options.SourceDataFlowpath == null || string.IsNullOrEmpty(Options.DataflowSourceMetaname))
		{
			return null;
		}

		var dataflowDocument = LoadDataFlow();
		// The action is looked up by its meta name; its item data decides whether the source or
		// destination layout is used, and any other item type gives null.
		var action = dataflowDocument.Actions[Options.DataflowSourceMetaname];

		BaseLayout existingLayout = null;
		if (action.ItemData is DataflowItemDataSource dataSource)
		{
			existingLayout = dataSource.Layout;
		}

		if (action.ItemData is DataflowItemDataDestination dataDestination)
		{
			existingLayout = dataDestination.Layout;
		}

		if (existingLayout == null)
		{
			return null;
		}

		return new LayoutConverter().CreateLayout(existingLayout, Options.RecordType);
	}


	private BaseLayout LoadSettingAndConvertFromExistingLayout(bool isSource)
	{
		if (Options.SourceSettingpath == null)
		{
			return null;
		}

		var setting = LoadSetting();

		var converter = new LayoutConverter();
		// isSource chooses which side of the loaded setting is converted.
		return converter.CreateLayout(isSource ? setting.Source : setting.Destination, Options.RecordType);
	}
	
	private TransferSetting LoadSetting()
	{
		// Persistence failures are rethrown as SettingLoadException with the path in a localized
		// message; other exceptions pass through unchanged.
		try
		{
			var persister = new DMSettingPersisterImpl();
			return persister.LoadXmlFromFile(Options.SourceSettingpath.UncPath);
		}
		catch (CPObjectPersistenceException ex)
		{
			throw new SettingLoadException(string.Format(Messages.TransferSettingFromLocationP0CouldNotBeLoaded.Text, Options.SourceSettingpath.UncPath), ex);
		}
	}
	public DataflowDocument LoadDataFlow()
	{
		// Only CPException is wrapped in SettingLoadException; other exceptions pass through
		// unchanged.
		try
		{
			var _document = new DataflowPersister(null).LoadXmlFromFile(Options.SourceDataFlowpath.UncPath);
			return _document;
		}
		catch (CPException ex)
		{
			throw new SettingLoadException(string.Format(Messages.DataflowFromLocationP0CouldNotBeLoaded.Text, Options.SourceDataFlowpath.UncPath), ex);
		}
	}
}
