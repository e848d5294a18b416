/*
 * File source that can also run as a set transformation: in that role it takes records carrying a
 * file path and text, and emits a tree holding that Input object next to an Output copy of the
 * normal outbound meta. The three transformation trees are built together on first use and cleared
 * on ActionModified and rename. The processor is a file reader in other roles and a
 * FileReaderSetProcessor in transformation role. The file path can also be read and written as
 * JSON state, with a schema derived from FileSourceActionState.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;
using NJsonSchema;

namespace Selmerel.Transfer.Dataflow
{
	public abstract class DataflowItemDataSourceFileBase : DataflowItemDataSource, ISupportsScope, IProvidesScopeInboundPath, ISupportMcpTool
	{
		/// <summary>
		/// Filled only by BuildTransformationMetas and reset together by ResetMetas, so the three
		/// belong to the same build.
		/// </summary>
		private IMetaObject _TransformationInboundMeta;
		private IMetaObject _TransformationOutboundMeta;
		private IMetaObject _TransformationDisplayMeta;

		protected string filefilter;

		/// <summary>
		/// The getter casts Layout to FileLayoutBase; the setter writes both Path and UncPath, and
		/// does nothing unless the reader options are FileReaderOptions.
		/// </summary>
		[Parameterize(IsPathPart = true, Order = 23, ValueType = ParameterValueType.FilePath)]
		public virtual string FilePath
		{
			get
			{
				return (((FileLayoutBase)Layout)).ReaderOptions?.FilePathResolved.UncPath;
			}
			set
			{
				if (Layout.ReaderOptions is FileReaderOptions rOpts)
				{
					rOpts.FilePathResolved.Path = value;
					rOpts.FilePathResolved.UncPath = value;
				}
			}
		}

		public override IMetaObject InboundMeta
		{
			get
			{
				if (!IsTransformation)
				{
					return base.InboundMeta;
				}

				return TransformationInboundMeta;
			}
		}

		public override IMetaObject OutboundMeta
		{
			get
			{
				if (!IsTransformation)
				{
					return base.OutboundMeta;
				}

				return TransformationOutboundMeta;
			}
		}

		[XmlIgnore]
		protected IMetaObject TransformationInboundMeta
		{
			get
			{
				if (_TransformationInboundMeta == null)
					BuildTransformationMetas();

				return _TransformationInboundMeta;
			}
		}

		protected virtual IMetaObject TransformationOutboundMeta
		{
			get
			{
				if (_TransformationOutboundMeta == null)
					BuildTransformationMetas();

				return _TransformationOutboundMeta;
			}
		}

		protected IMetaObject TransformationDisplayMeta
		{
			get
			{
				if (_TransformationDisplayMeta == null)
					BuildTransformationMetas();

				return _TransformationDisplayMeta;
			}
		}

		public virtual string PathName => Strings.FilePath;

		public string TextFieldName => Strings.Text;

		public override IMetaObject DisplayMeta
		{
			get
			{
				if (!IsTransformation)
					return base.DisplayMeta;

				return TransformationDisplayMeta;
			}
		}

		public override IReadOnlyList<DataType> SupportedDataTypes => DataType.Unknown.GetLayoutEditorDataTypes();

		/// <summary>
		/// For a step named Read this is Read.Input, the Input object of the transformation trees.
		/// </summary>
		public string ScopeInboundPath => Name + ".Input";

		public override IEnumerable<FilePath> FilePaths
		{
			get
			{
				if (Layout.ReaderOptions is FileReaderOptions rOpts)
				{
					var filePath = rOpts.FilePathResolved;
					// Adds the resolved path after whatever the base lists.
					return base.FilePaths.Concat(new[] { filePath });
				}

				return base.FilePaths;
			}
		}

		public override void ActionModified(DesignerContext context)
		{
			base.ActionModified(context);
			ResetMetas();
		}

		private void ResetMetas()
		{
			_TransformationInboundMeta = _TransformationOutboundMeta = _TransformationDisplayMeta = null;
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			// Checked before base verification and thrown rather than recorded, so verification
			// stops at a non-cloud path when local files are not allowed.
			if (!JaldaLinContext.AllowLocalFiles && !CloudPath.IsCloudPath(FilePath))
			{
				throw new LocalFileAccessException(Strings.LocalFileAccessNotAllowed);
			}
			base.Verify(name, verifier);
		}

		public ScopedTransformationOutputCount OutputCount =>
			IsTransformation ? ScopedTransformationOutputCount.ZeroOrMorePerSource : ScopedTransformationOutputCount.None;

		public virtual void SetParameters(IDataObject paramObj)
		{
			// An absent or empty FilePath parameter leaves the current path unchanged; the value
			// goes to FilePath of FileReaderOptions, not to the resolved path.
			var filePath = (string)paramObj.GetValue("FilePath");
			if (string.IsNullOrEmpty(filePath))
				return;

			if (Layout.ReaderOptions is FileReaderOptions rOpts)
			{
				rOpts.FilePath = filePath;
			}
		}

		public override bool CanAddElement(string objectPath)
		{
			return false;
		}

		protected override void OnRenamed(string oldName, string newName)
		{
			base.OnRenamed(oldName, newName);
			ResetMetas();
		}

		public override MetaUsage GetPathUsage(string objectPath)
		{
			// Blank paths are classed None before either branch; transformation role then uses the
			// two-argument overload with true.
			if (string.IsNullOrWhiteSpace(objectPath))
			{
				return MetaUsage.None;
			}
			if (IsTransformation)
			{
				return this.GetPathUsage(objectPath, true);
			}
			return base.GetPathUsage(objectPath);
		}

		private void BuildTransformationMetas()
		{
			_TransformationInboundMeta = BuildTransformationInboundMeta();

			_TransformationOutboundMeta = BuildTransformationOutboundMeta();

			// Display uses the same instance as outbound.
			_TransformationDisplayMeta = _TransformationOutboundMeta;
		}

		protected virtual IMetaObject BuildTransformationInboundMeta()
		{
			// Tree: Name, then Input with PathName and TextFieldName string fields, wrapped in a
			// WrapperMetaObject.
			var meta = new WrapperMetaObject()
			{
				Name = Name
			};

			var input = new MetaObject
			{
				Name = "Input"
			};
			input.AddElement(PathName, DataType.String);
			input.AddElement(TextFieldName, DataType.String);

			meta.Referenced.Add(input);
			return meta;
		}

		protected virtual IMetaObject BuildTransformationOutboundMeta()
		{
			var meta = new MetaObject
			{
				Name = Name
			};

			var input = new MetaObject
			{
				Name = "Input"
			};
			input.AddElement(PathName, DataType.String);
			input.AddElement(TextFieldName, DataType.String);

			// base.OutboundMeta is the source's ordinary outbound tree, transformed when the step
			// supports that, rebuilt here under the name Output.
			var output = MetaObjectBuilder.Build(base.OutboundMeta, "Output");

			meta.Referenced.Add(input);
			meta.Referenced.Add(output);

			return meta;
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			if (!IsTransformation)
				return CreateFileReader(context);

			return CreateReaderSetProcessor(context);
		}

		protected virtual IProcessor CreateReaderSetProcessor(DataflowRuntimeContext context)
		{
			return new FileReaderSetProcessor(context, this);
		}

		protected abstract IProcessor CreateFileReader(DataflowRuntimeContext context);

		public ActionParameterInfo GetParametersForIterators()
		{
			return new ActionParameterInfo(Name, "SourceFileIterator", FilePath, filefilter, IsIterator);
		}

		public virtual string GetSchemaForAction()
		{
			var schema = JsonSchema.FromType<FileSourceActionState>();
			return schema.ToJson();
		}

		public virtual object GetState()
		{
			return new FileSourceActionState
			{
				FilePath = FilePath
			};
		}

		public virtual McpSetStateResponse SetState(string state)
		{
			try
			{
				// MissingMemberHandling.Error makes JSON properties that FileSourceActionState
				// lacks fail deserialization, e.g. {"FilePath":"a.csv","Extra":1} ends in the
				// Schema failure below.
				var jsonSerializerSettings = new JsonSerializerSettings
				{
					MissingMemberHandling = MissingMemberHandling.Error
				};

				FileSourceActionState stateObj = null;
				if (!String.IsNullOrWhiteSpace(state))
				{
					stateObj = JsonConvert.DeserializeObject<FileSourceActionState>(state, jsonSerializerSettings);
				}

				// Blank input, a JSON null, or a missing or blank FilePath all end here as a
				// Properties failure.
				if (stateObj == null || string.IsNullOrWhiteSpace(stateObj.FilePath))
				{
					return McpSetStateResponse.CreateFailure(
						new
						{
							Code = "ValidationError",
							Message = "SetState failed: The provided state does not follow the required schema (FilePath is required).",
							Details = "FilePath is required but was null or empty"
						},
						McpStateErrorType.Properties);
				}

				FilePath = stateObj.FilePath;

				return McpSetStateResponse.CreateSuccess(null);
			}
			catch (Exception ex)
			{
				return McpSetStateResponse.CreateFailure(new
						{
							Code = "DeserializationError",
							Message = "SetState failed: The provided state does not follow the required schema. " + ex.Message,
							Details = ex.ToString()
						},
					McpStateErrorType.Schema);
			}
		}
	}
}
