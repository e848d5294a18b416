/*
 * Sets up an Excel worksheet as a dataflow source. Its reader settings live in the layout's
 * ExcelReaderOptions and are exposed here as worksheet, layout and state properties. BuildLayout
 * either scans the file or rebuilds from a stored layout spec. Both paths hand the old reader
 * options object to the new layout, so the settings carry over. For tool use, GetState copies the
 * settings into an ExcelSourceActionState. SetState applies a JSON copy of one, rebuilding the
 * layout on success and rolling back to that copy on failure. Transformation metadata gains a
 * worksheet string element on both the input and the output side.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("ExcelSource")]
	[DebuggerTypeProxy(typeof(DataFlowItemDataWithLayoutDebugView))]
	public class DataflowItemDataSourceExcel : DataflowItemDataSourceFile, IStageableSource, IHasVirtualModelEntityType, ISupportsDynamicLayout, IHasCatalogArtifactType, ISupportMcpTool
	{
		/// <summary>
		/// New sources start with adding and deleting fields in later objects both turned on;
		/// SetState can overwrite both flags.
		/// </summary>
		public DynamicLayoutOptions DynamicLayoutOptions { get; set; } = new DynamicLayoutOptions
		{
			AddFieldsInSubsequentObjects = true,
			DeleteFieldsInSubsequentObjects = true
		};

        public DataflowItemDataSourceExcel()
		{
			Layout = new ExcelLayout();
        }

		public CatalogArtifactType ArtifactType => CatalogArtifactType.ExcelSource;

		public override LayoutBuildingModes SupportedLayoutBuildingModes =>
			base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSpec;
 

		public override FieldPropertyTypes[] SupportedFieldProperties
		{
			get
			{
				return new FieldPropertyTypes[]
				{
					FieldPropertyTypes.Name,
					FieldPropertyTypes.Header,
					FieldPropertyTypes.AlternateHeaders,
					FieldPropertyTypes.DataType,
					FieldPropertyTypes.AllowsNull,
					FieldPropertyTypes.Description,
					FieldPropertyTypes.Variable,
					FieldPropertyTypes.Output,
					FieldPropertyTypes.Calculation
				};
			}
		}


		/// <summary>
		/// Reads straight through to the current Layout's options. Every setting below therefore
		/// changes whenever Layout is replaced, unless ReaderOptions is copied across. The cast
		/// requires the layout options to be ExcelReaderOptions.
		/// </summary>
		public ExcelReaderOptions ReaderOptions
		{
			get
			{
                return (ExcelReaderOptions)Layout.ReaderOptions;
            }
			
		}

		/// <summary>
		/// Proxies ReaderOptions.Sheet, so the value is stored on the layout options rather than on
		/// this item.
		/// </summary>
		[Parameterize(31)]
		public string Worksheet
		{
			get
			{
				return ReaderOptions.Sheet;
            }
			set
			{
                ReaderOptions.Sheet = value;
            }
		}

		/// <summary>
		/// This text also serves as the element name added to transformation metadata, so that
		/// element's name follows Localizable.Strings.Worksheet.
		/// </summary>
		public string WorksheetName
		{
			get { return Localizable.Strings.Worksheet; }
		}

		public DataModelVirtualEntityType EntityType
		{
			get
			{
				return DataModelVirtualEntityType.Excel;
			}
		}

		/// <summary>
		/// Only Default and FromSpec do anything; any other mode leaves the layout untouched.
		/// </summary>
		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			if (mode == LayoutBuildingModes.Default)
			{
				BuildDefaultLayout(context);
			}
			else if (mode == LayoutBuildingModes.FromSpec)
			{
				CreateLayoutUsingLayoutSpecInfo(context);
			}
		}

		public bool IsDynamicLayout { get; set; }

		protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
		{
			return new ExcelReader(Layout as ExcelLayout, context);
		}

		private void BuildDefaultLayout(IFlowContext context)
		{
			var existingLayout = (ExcelLayout)Layout;
			var readerOptions = existingLayout.ReaderOptions;
            // The scan depth for type detection is set on the options before the builder receives
            // them.
            readerOptions.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;

			// With a context, parameter placeholders in the path are resolved. SetState passes a
			// null context, so filePath stays null and the builder below falls back to the raw UNC
			// path.
			string filePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);

            var layoutBuilder = new ExcelSingleSheetLayoutBuilder(filePath ?? readerOptions.FilePathResolved.UncPath, readerOptions, context);
			existingLayout = (ExcelLayout)layoutBuilder.Build(context);
            // The new layout takes over the previous options object, keeping the worksheet, header
            // and matching settings that drove this scan.
            Layout = existingLayout;
            Layout.ReaderOptions = readerOptions;
        }

		private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
		{
            var existingLayout = (ExcelLayout)Layout;
			var readerOptions = existingLayout.ReaderOptions;
            // Builds from the stored LayoutSpecInfo alone, without reading the file, then hands
            // over the old reader options as in the default path.
            var layoutBuilder = new ExcelLayoutBuilderFromSpec(existingLayout.LayoutSpecInfo);
			var updatedLayout = (ExcelLayout)layoutBuilder.Build(context);
            updatedLayout.ReaderOptions = readerOptions;
            Layout = updatedLayout;
        }

		protected override IMetaObject BuildTransformationInboundMeta()
		{
			var inboundMeta = base.BuildTransformationInboundMeta();

			// Relies on the base meta's first referenced object being the input record and a
			// concrete MetaObject.
			var inputMeta = (MetaObject)inboundMeta.GetReferencedAt(0);
			inputMeta.AddElement(WorksheetName, DataType.String);

			return inboundMeta;
		}

		protected override IMetaObject BuildTransformationOutboundMeta()
		{
			var outboundMeta = base.BuildTransformationOutboundMeta();
			var outputMeta = (MetaObject)outboundMeta.GetReferencedAt(0);
			outputMeta.AddElement(WorksheetName, DataType.String);
			return outboundMeta;
		}

        protected override IProcessor CreateReaderSetProcessor(DataflowRuntimeContext context)
		{
			return new ExcelReaderSetProcessor(context, this);
		}
		#region Mcp Tool Support
		public override string GetSchemaForAction()
		{
			// The schema is generated from ExcelSourceActionState, so it has the same shape that
			// GetState returns and SetState parses.
			var schema = NJsonSchema.JsonSchema.FromType<ExcelSourceActionState>();
			return schema.ToJson();
		}

		public override object GetState()
		{
			// Stored as the enum name so that SetState and RestoreState can parse it back.
			var columnMatchValue = ReaderOptions.ColumnMatching.ToString();

            return new ExcelSourceActionState
			{
				FilePath = FilePath,
				FirstRowContainsHeaders = ReaderOptions.FirstRowContainsHeaders,
				ConsecutiveBlankRowsToIndicateEndOfFile = ReaderOptions.ConsecutiveBlankRowsToMarkEOF,
				Worksheet = Worksheet,
				StartAddress = ReaderOptions.StartAddress,
				MakeAllFieldsAsStringInBuildLayout = ReaderOptions.MakeAllFieldsAsStringInBuildLayout,
				IsDynamicLayout = IsDynamicLayout,
                DynamicLayoutOptions = new DynamicLayoutOptionsState
				{
					AddFieldsInSubsequentObjects = DynamicLayoutOptions.AddFieldsInSubsequentObjects,
					DeleteFieldsInSubsequentObjects = DynamicLayoutOptions.DeleteFieldsInSubsequentObjects
				},
				HeaderSpansOverRows = ReaderOptions.HeaderRowCount,
				ColumnMatchType = columnMatchValue,
				TreatEmptyStringAsNull = ReaderOptions.TreatEmptyStringAsNull,
				TrimStrings = ReaderOptions.TrimStrings
			};
		}

		public override McpSetStateResponse SetState(string state)
		{
			ExcelSourceActionState previousState = null;
			try
			{
				// Unknown JSON properties make deserialization throw. The catch below then reports
				// a schema failure, and no setting has changed yet.
				var serializerSettings = new Newtonsoft.Json.JsonSerializerSettings
				{
					MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error
				};

				ExcelSourceActionState parsedState = null;
				if (!string.IsNullOrWhiteSpace(state))
				{
					parsedState = Newtonsoft.Json.JsonConvert.DeserializeObject<ExcelSourceActionState>(state, serializerSettings);
				}

				// A blank state, a JSON null or a missing FilePath all fail here, before any
				// setting is touched.
				if (parsedState == null || string.IsNullOrWhiteSpace(parsedState.FilePath))
				{
					return McpSetStateResponse.CreateFailure(
						("ValidationError", "SetState failed: The provided state does not follow the required schema (FilePath is required).", "FilePath is required but was null or empty"),
						McpStateErrorType.Properties);
				}

				// Taken after validation and before the first assignment, so RestoreState has
				// every value needed to undo a partial update.
				previousState = (ExcelSourceActionState)GetState();

				// Settings are assigned one by one; a later failure, such as a bad
				// ColumnMatchType, restores the earlier values before returning.
				FilePath = parsedState.FilePath;
				ReaderOptions.FirstRowContainsHeaders = parsedState.FirstRowContainsHeaders;
				ReaderOptions.ConsecutiveBlankRowsToMarkEOF = parsedState.ConsecutiveBlankRowsToIndicateEndOfFile;
				Worksheet = parsedState.Worksheet;
				ReaderOptions.StartAddress = parsedState.StartAddress;
				ReaderOptions.MakeAllFieldsAsStringInBuildLayout = parsedState.MakeAllFieldsAsStringInBuildLayout;
				IsDynamicLayout = parsedState.IsDynamicLayout;
				// If DynamicLayoutOptions is missing, the current flags are kept instead of being
				// reset.
				if (parsedState.DynamicLayoutOptions != null)
				{
					DynamicLayoutOptions.AddFieldsInSubsequentObjects = parsedState.DynamicLayoutOptions.AddFieldsInSubsequentObjects;
					DynamicLayoutOptions.DeleteFieldsInSubsequentObjects = parsedState.DynamicLayoutOptions.DeleteFieldsInSubsequentObjects;
				}

				ReaderOptions.HeaderRowCount = parsedState.HeaderSpansOverRows;

				// An empty ColumnMatchType keeps the current matching. A name that is not a
				// ColumnMatching member, such as "Foo", restores the snapshot and reports every
				// valid name from Enum.GetNames.
				if (!string.IsNullOrWhiteSpace(parsedState.ColumnMatchType))
				{
					if (Enum.TryParse(typeof(ColumnMatching), parsedState.ColumnMatchType, out var columnMatchingValue))
					{
						ReaderOptions.ColumnMatching = (ColumnMatching)columnMatchingValue;
					}
					else
					{
						RestoreState(previousState);
						var validValues = string.Join(", ", Enum.GetNames(typeof(ColumnMatching)));
						return McpSetStateResponse.CreateFailure(
							("ValidationError", "SetState failed: Invalid ColumnMatchType '" + parsedState.ColumnMatchType + "'. Possible values are: " + validValues, "Invalid ColumnMatchType value: " + parsedState.ColumnMatchType + ". Valid options: " + validValues),
							McpStateErrorType.Properties);
					}
				}

				ReaderOptions.TreatEmptyStringAsNull = parsedState.TreatEmptyStringAsNull;
				ReaderOptions.TrimStrings = parsedState.TrimStrings;

				// Rebuilds the layout from the file with the new settings. An exception here falls
				// into the catch, which rolls the settings back.
				BuildLayout(null, LayoutBuildingModes.Default);

				return McpSetStateResponse.CreateSuccess(null);
			}
			catch (Exception ex)
			{
				// previousState is still null when deserialization itself threw, and nothing was
				// assigned in that case.
				if (previousState != null)
				{
					RestoreState(previousState);
				}
				return McpSetStateResponse.CreateFailure(
					("DeserializationError", "SetState failed: The provided state does not follow the required schema. " + ex.Message, ex.ToString()),
					McpStateErrorType.Schema);
			}
		}
		/// <summary>
		/// Writes back every setting captured by GetState, but does not rebuild the layout.
		/// DynamicLayoutOptions is non-null because GetState always fills it. ColumnMatchType holds
		/// the enum name from ToString, so Enum.Parse round-trips it.
		/// </summary>
		private void RestoreState(ExcelSourceActionState previous)
		{
			FilePath = previous.FilePath;
			ReaderOptions.FirstRowContainsHeaders = previous.FirstRowContainsHeaders;
			ReaderOptions.ConsecutiveBlankRowsToMarkEOF = previous.ConsecutiveBlankRowsToIndicateEndOfFile;
			Worksheet = previous.Worksheet;
			ReaderOptions.StartAddress = previous.StartAddress;
			ReaderOptions.MakeAllFieldsAsStringInBuildLayout = previous.MakeAllFieldsAsStringInBuildLayout;
			IsDynamicLayout = previous.IsDynamicLayout;
			DynamicLayoutOptions.AddFieldsInSubsequentObjects = previous.DynamicLayoutOptions.AddFieldsInSubsequentObjects;
			DynamicLayoutOptions.DeleteFieldsInSubsequentObjects = previous.DynamicLayoutOptions.DeleteFieldsInSubsequentObjects;
			ReaderOptions.HeaderRowCount = previous.HeaderSpansOverRows;
			ReaderOptions.ColumnMatching = (ColumnMatching)Enum.Parse(typeof(ColumnMatching), previous.ColumnMatchType);
			ReaderOptions.TreatEmptyStringAsNull = previous.TreatEmptyStringAsNull;
			ReaderOptions.TrimStrings = previous.TrimStrings;
		}
		#endregion
	}
}
