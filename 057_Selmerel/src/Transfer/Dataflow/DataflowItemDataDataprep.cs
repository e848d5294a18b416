/*
 * Resolves, reads and caches a data-prep script document, and derives the step's metas, layout and
 * variables from it. Any meta getter, Verify, LoadLayout or BuildLayout goes through LoadDocument.
 * LoadDocument finds the archive, reads the document either from a registered shared item or from
 * the file path, builds script info if needed, and then calls BuildMetas. BuildMetas fills
 * Variables, which GetParameters exposes as string parameters. CreateProcessor chooses a
 * DataprepReader or a DataprepSetProcessor by ActionRole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer.Server;
using Path = System.IO.Path;
using static Selmerel.Transfer.SharedItemsManager;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Data-prep step that runs as a source when ActionRole is Normal and as a set transformation
	/// when it is Transformation; metas are built lazily from the loaded script.
	/// </summary>
	[FlowTemplateName("Dataprep")]
	public class DataflowItemDataDataprep :
		DataflowItemDataWithLayout,
		ISharedSource,
		ISupportsEditFile,
		IHasSharedResourcePaths,
		ISupportsActionRoleChange,
		IRequiresArchiveForMetaData
	{
		/// <summary>
		/// Set only by BuildMetas. For a transformation all three hold the same display meta; for a
		/// source the inbound meta is null.
		/// </summary>
		private IMetaObject _InboundMeta;
		private IMetaObject _OutboundMeta;
		private IMetaObject _DisplayMeta;

		/// <summary>
		/// A null value means no document is cached yet, so each meta getter tries to load again on
		/// every access while the script cannot be found.
		/// </summary>
		private DataprepDocument _dataprep;

		public SharedResourceFilePath FilePathResolved { get; set; } = new SharedResourceFilePath();

		/// <summary>
		/// Filled by TryAdd in BuildMetas and by AddRange in Dataprep. It is never cleared here, so
		/// names from earlier loads remain.
		/// </summary>
		[XmlIgnore]
		public readonly ParameterInfoList Variables = new ParameterInfoList();

		public DataflowItemDataDataprep()
		{
			Layout = new DataprepLayout();
		}

		public IEnumerable<SharedResourceFilePath> SharedResourcePaths
		{
			get
			{
				yield return FilePathResolved;
			}
		}

		/// <summary>
		/// Once a document is loaded, the base parameters are dropped and replaced by one string
		/// parameter per dynamic variable, defaulting to its current value or an empty string.
		/// Values stored in XML are applied after that.
		/// </summary>
		public override ActionParameterInfo GetParameters()
		{
			var parameters = base.GetParameters();

			if (_dataprep != null)
			{
				parameters.Parameters.Clear();
			}

			foreach (var variable in DynamicParameters)
			{
				parameters.Parameters.TryAdd(variable.Name, DataType.String, variable.CurrentValueStr ?? string.Empty);
			}

			RebuildParametersMeta();
			this.LoadParameterValuesFromXml(parameters);

			return parameters;
		}

		public override IMetaObject InboundMeta
		{
			get
			{
				if (_dataprep == null)
				{
					LoadDocument();
				}

				return _InboundMeta;
			}
		}

		public override IMetaObject OutboundMeta
		{
			get
			{
				if (_dataprep == null)
				{
					LoadDocument();
				}

				return _OutboundMeta;
			}
		}

		public override IMetaObject DisplayMeta
		{
			get
			{
				if (_dataprep == null)
				{
					LoadDocument();
				}

				return _DisplayMeta;
			}
		}

		public void LoadLayout()
		{
			LoadDocument();
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);

			// Load failures become verifier errors instead of exceptions, and a document that
			// loaded with ErrorInfo is reported as well.
			void LoadDataPrepDocument()
			{
				try
				{
					LoadDocument();
					
					if (_dataprep?.ErrorInfo is not null)
					{
						verifier.AddError(name, _dataprep.ErrorInfo.Message);
					}

					VerifyAnyAtlVariableCommandsPresentIfTransformation();
				}
				catch (Exception ex)
				{
					verifier.AddError(name, Localizable.Messages.ErrorLoadingDocument_P0.Text, ex.Message);
				}
				
				void VerifyAnyAtlVariableCommandsPresentIfTransformation()
				{
					if (IsTransformation)
					{
						var atlVariableCommands = GetAtlVariableCommands(_dataprep?.Script);

						if (!atlVariableCommands.Any())
						{
							verifier.AddError(name, Localizable.Messages.TheScriptContainsNoVariable_ObjectCannotBeUsedAsATransformation.Text);
						}
					}
				}
			}

			// The missing-path error does not stop verification; loading is still attempted
			// afterwards and may add its own error.
			if (string.IsNullOrWhiteSpace(FilePathResolved.UncPath))
			{
				verifier.AddError(name, Localizable.Messages.DataprepScriptFilePathIsNotProvided.Text);
			}

			LoadDataPrepDocument();
		}

		/// <summary>
		/// The document's own Variables are added only when this getter performs the load itself.
		/// If LoadDocument already ran through another member, the cached document is returned as
		/// is.
		/// </summary>
		private DataprepDocument Dataprep
		{
			get
			{
				if (_dataprep is not null)
				{
					return _dataprep;
				}

				_dataprep = LoadDocument();
				
				if (_dataprep?.Variables != null)
				{
					Variables.AddRange(_dataprep.Variables);
				}

				return _dataprep;
			}
		}

		public override IEnumerable<FilePath> FilePaths
		{
			get
			{
				return base.FilePaths.Concat(new[] {FilePathResolved});
			}
		}

		public override FlowActionTemplateType TemplateType
		{
			get
			{
				// Any non-Normal role counts as a transformation here, which matches
				// IsTransformation only because IsActionRoleAllowed permits just Normal and
				// Transformation.
				return ActionRole != FlowActionRole.Normal ? FlowActionTemplateType.SetTransformation : FlowActionTemplateType.Source;
			}
		}

		public AtlScript Script => Dataprep?.Script;

		/// <summary>
		/// Without force, the cached document is returned. Otherwise the archive set on
		/// FilePathResolved wins over the open project's context, and having neither throws. The
		/// result is cached even when it is null.
		/// </summary>
		private DataprepDocument LoadDocument(bool force = false)
		{
			if (_dataprep is not null && !force)
			{
				return _dataprep;
			}
			
			var archive = FilePathResolved.Archive ?? JaldaLinContext.ProjectController?.GetProjectContext();

			if (archive == null)
			{
				throw new TransferException(Localizable.Messages.DataprepFileIsNotPartOfProject_PleaseOpenRelevantProject.Text);
			}

			VerifyScriptExistsInProject();

			var document = ReadDocument(archive);

			// Matches only a non-null document whose Script and ErrorInfo are both null, so a
			// failed load is not given script info.
			if (document is { Script: null, ErrorInfo: null })
			{
				document.BuildScriptInfo(new DependencyTracker(archive.SharedItemsProvider));
			}

			// BuildMetas runs only when the script has meta; otherwise the metas from an earlier
			// build stay in place.
			if (document?.Script?.Meta is not null)
			{
				BuildMetas(document.Script);
			}

			return _dataprep = document;

			void VerifyScriptExistsInProject()
			{
				if (string.IsNullOrEmpty(FilePathResolved.UncPath))
				{
					return;
				}

				// The comparison with false throws only when a project controller exists and
				// reports the file missing; with no controller the check passes.
				if (JaldaLinContext.ProjectController?.FileExists(FilePathResolved.UncPath) is false)
				{
					throw new TransferException(Localizable.Messages.ADataprepFileNotFound.Text);
				}
			}
		}

		/// <summary>
		/// Lookup order: with no project-relative form of the path, load straight from UncPath.
		/// Otherwise prefer the shared item registered under that relative path, then fall back to
		/// UncPath. Null is returned when nothing applies.
		/// </summary>
		private DataprepDocument ReadDocument(IArchive archive)
		{
			var projectRootDirectory = Selmerel.Transfer.SharedItemsManager.GetProjectRootDirectory(archive);
			var relativePath = FilePathResolved.Path.GetFormattedRelativePath(projectRootDirectory);
			if (string.IsNullOrWhiteSpace(relativePath))
			{
				if(!string.IsNullOrWhiteSpace(FilePathResolved.UncPath))
				{
					return DataprepDocument.Load(FilePathResolved.UncPath, archive);
				}

				return null;
			}

			if (archive.AtlSharedItemsProvider.TryGetValueByRelativePath(relativePath, out var sharedItemInfo)
				&& sharedItemInfo is ISharedItemFlowInfo sharedItemFlowInfo)
			{
				// This also sets _dataprep; LoadDocument assigns the same document again
				// afterwards.
				return _dataprep = sharedItemFlowInfo.GetDataprepDocument(new DependencyTracker(archive.SharedItemsProvider));
			}
			
			if(!string.IsNullOrWhiteSpace(FilePathResolved.UncPath))
			{
				return DataprepDocument.Load(FilePathResolved.UncPath, archive);
			}

			return null;
		}

		public bool IsTransformation
		{
			get
			{
				return ActionRole == FlowActionRole.Transformation;
			}
			set
			{
				ActionRole = value ? FlowActionRole.Transformation : FlowActionRole.Normal;
			}
		}

		/// <summary>
		/// Forces a reload, so changes to the script file lead to rebuilt metas and layout.
		/// </summary>
		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			LoadDocument(force: true);
		}

		/// <summary>
		/// Clears the metas and replaces Layout from the script meta. It registers each variable
		/// command as a string variable with its computed value, then builds the metas for the
		/// current role.
		/// </summary>
		private void BuildMetas(AtlScript script)
		{
			_InboundMeta = _OutboundMeta = _DisplayMeta = null;

			Layout = new DataprepLayout(script.Meta);

			var outbound = BuildOutbound(script.Meta);

			var scriptVariables = GetAtlVariableCommands(script).ToList();
			scriptVariables.ForEach(variable => Variables.TryAdd(variable.Name.Token, DataType.String, variable.ValueExpression?.ComputedValue));

			if (IsTransformation)
			{
				BuildTransformationMeta(scriptVariables, outbound);
			}
			else
			{
				BuildSourceMeta(outbound);
			}
		}

		private IEnumerable<AtlVariable> GetAtlVariableCommands(AtlScript script)
		{
			return script == null ? Array.Empty<AtlVariable>() : script.Commands.OfType<AtlVariable>();
		}

		private MetaObject BuildOutbound(IMetaObject scriptMeta)
		{
			var outbound = MetaObjectBuilder.Build(scriptMeta, "Output");

			outbound.Elements.ForEach(element => element.CanWrite = false);
			outbound.InboundPortVisible = false;

			return outbound;
		}
		
		/// <summary>
		/// With no variables it sets ErrorInfo and leaves all metas null. Otherwise the Input
		/// object has one string element per variable, and the display meta named after the step
		/// references both Input and Output.
		/// </summary>
		private void BuildTransformationMeta(List<AtlVariable> scriptVariables, MetaObject outbound)
		{
			if (scriptVariables.Count == 0)
			{
				ErrorInfo = new ErrorInfo(Localizable.Messages.TheScriptContainsNoVariable_ObjectCannotBeUsedAsATransformation.Text);
				return;
			}

			var inbound = new MetaObject("Input");
			scriptVariables.ForEach(
				variable => inbound.AddElement(variable.Name.Token, DataType.String, null)
			);

			var displayMeta = new MetaObject(Name);
			displayMeta.Referenced.Add(inbound);
			displayMeta.Referenced.Add(outbound);
			
			_DisplayMeta = displayMeta;
			_InboundMeta = _DisplayMeta;
			_OutboundMeta = _DisplayMeta;
		}

		/// <summary>
		/// The output is renamed to the step name and serves as both outbound and display meta.
		/// </summary>
		private void BuildSourceMeta(IMetaObject outbound)
		{
			outbound.Name = Name;
			_InboundMeta = null;
			_OutboundMeta = _DisplayMeta = outbound;
			Layout.Name = Name;
		}

		public override bool ShowLineage => false;

		/// <summary>
		/// Both directions go through FilePathResolved, the same object listed in
		/// SharedResourcePaths and FilePaths.
		/// </summary>
		[Parameterize(251)]
		public string FilePath
		{
			get { return FilePathResolved.UncPath; }
			set { FilePathResolved.SetPath(value); }
		}

		/// <summary>
		/// Every role except Transformation gets a DataprepReader.
		/// </summary>
		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			if (ActionRole != FlowActionRole.Transformation)
			{
				return new DataprepReader(this, context);
			}

			return new DataprepSetProcessor(context, this);
		}

		public IEnumerable<ParameterInfoBase> DynamicParameters => Variables;

#nullable enable
		public FlowActionRole ActionRole { get; set; }

		
		
		/// <summary>
		/// Only Normal and Transformation roles are accepted.
		/// </summary>
		public bool IsActionRoleAllowed(FlowActionRole role)
		{
			return role is FlowActionRole.Normal or FlowActionRole.Transformation;
		}

		/// <summary>
		/// An archive set here takes precedence over the project context in LoadDocument.
		/// </summary>
		public void SetArchive(IArchive archive)
		{
			this.FilePathResolved.Archive = archive;
		}

	}
}
