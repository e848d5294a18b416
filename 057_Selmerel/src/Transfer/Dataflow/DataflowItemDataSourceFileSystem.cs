/*
 * Lists the files and folders of a directory as a dataflow source, using the layout taken from
 * FileInfoProcessor, so no layout building is offered. The directory path lives in a FilePath
 * object, and the FilePath string property, SetParameters and SetState all write through to it. As
 * a plain source it reads the configured directory. As a set transformation,
 * FileSystemSetProcessor takes the directory from each input record instead. For tool use,
 * GetState and SetState exchange a FileSystemItemsSourceActionState carrying the path, the filter
 * and two search flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("FileSystem")]
	public class DataflowItemDataSourceFileSystem : DataflowItemDataSourceFileBase, IHasVirtualModelEntityType, ISupportsAnchorToTop, ISupportsFileSystemActions, ISupportMcpTool
	{
		public FilePath FilePathResolved { get; set; } = new FilePath();

		public DataflowItemDataSourceFileSystem()
		{
			// The layout is the one FileInfoProcessor exposes, not one built for this item.
			Layout = FileInfoProcessor.Layout;
		}

		[Parameterize(Localizable.StringID.Path, ParameterLabel = "SourceFile",ValueType = ParameterValueType.Directory)]
		public override string FilePath
		{
			// The string property is a view of FilePathResolved. The getter returns its UNC form,
			// so the text read back can differ from the text assigned.
			get { return FilePathResolved.UncPath; }
			set { FilePathResolved.SetPath(value, true); }
		}

		/// <summary>
		/// Appends this item's directory to the paths the base class reports.
		/// </summary>
		public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { FilePathResolved });

		[Parameterize(Localizable.StringID.Filter)]
		public string Filter
		{
			get { return filefilter; }
			set { filefilter = value; }
		}

		[Parameterize(Localizable.StringID.IncludeSubdirectories)]
		public bool SearchInSubdirectories { get; set; }


		[Parameterize(Localizable.StringID.IncludeFoldersOnly)]
		public bool ShowDirectories { get; set; }

		public FileAttributes Attributes { get; set; }

		public override string PathName
		{
			get { return Localizable.Strings.Directory; }
		}

		/// <summary>
		/// This source does not support layout building
		/// </summary>
		public override LayoutBuildingModes SupportedLayoutBuildingModes
		{
			get { return LayoutBuildingModes.None; }
		}

		public DataModelVirtualEntityType EntityType
		{
			get
			{
				return DataModelVirtualEntityType.FileSystem;
			}
		}

        public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);

			// Only a plain source needs a configured directory; in transformation mode the
			// directory comes from each input record.
			if (!IsTransformation && String.IsNullOrWhiteSpace(FilePathResolved.UncPath))
			{
				verifier.AddMessage(name, Localizable.Messages.DirectoryPathCannotBeNull.Text, MessageType.Error);
			}
		}

		public override void SetParameters(IDataObject paramObj)
		{
			// The value is looked up under the localized PathName label, so the parameter object
			// must use that same key.
			var path = (string)paramObj.GetValue(PathName);
			FilePathResolved.SetPath(path, true);
		}

		protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
		{
			// Passes a null directory, whereas FileSystemSetProcessor passes the directory taken
			// from each record.
			return new FileSystemReader(context, this, directory: null, ShowDirectories);
		}

        #region Mcp Tool Support

        protected override IProcessor CreateReaderSetProcessor(DataflowRuntimeContext context)
        {
            return new FileSystemSetProcessor(context, this, ShowDirectories);
        }

        public override string GetSchemaForAction()
        {
            var schema = NJsonSchema.JsonSchema.FromType<FileSystemItemsSourceActionState>();
            return schema.ToJson();
        }

        public override object GetState()
        {
            return new FileSystemItemsSourceActionState
            {
                FilePath = FilePath ?? string.Empty,
                Filter = Filter,
                SearchInSubdirectories = SearchInSubdirectories,
                ShowDirectories = ShowDirectories
            };
        }

        public override McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON properties throw and end in the catch below, which reports them as
                // a Properties error rather than a Schema error.
                var serializerSettings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error
                };

                FileSystemItemsSourceActionState parsedState = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    parsedState = Newtonsoft.Json.JsonConvert.DeserializeObject<FileSystemItemsSourceActionState>(state, serializerSettings);
                }

                // A blank state, a JSON null or a missing FilePath fails before any setting
                // changes.
                if (parsedState == null || string.IsNullOrWhiteSpace(parsedState.FilePath))
                {
                    return McpSetStateResponse.CreateFailure(
                        ("ValidationError", "SetState failed: The provided state does not follow the required schema (FilePath is required).", "FilePath is required but was null or empty"),
                        McpStateErrorType.Properties);
                }

                var previousState = GetState();

                // The four settings are assigned in turn, with no layout rebuild, because this
                // source's layout comes from FileInfoProcessor.
                FilePath = parsedState.FilePath;
                Filter = parsedState.Filter;
                SearchInSubdirectories = parsedState.SearchInSubdirectories;
                ShowDirectories = parsedState.ShowDirectories;

                return McpSetStateResponse.CreateSuccess(null);
            }
            catch (Exception ex)
            {
                return McpSetStateResponse.CreateFailure(
                    ("DeserializationError", "SetState failed: The provided state does not follow the required schema. " + ex.Message, ex.ToString()),
                    McpStateErrorType.Properties);
            }
        }

        #endregion
	}
}
