/*
 * File-based source that reads its header flag, string-typing option and file path from the reader
 * options of a FileLayoutBase layout, tolerating a layout of another type.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
	[XmlInclude(typeof(DataModelItemDataSourceExcel))]
	[XmlInclude(typeof(Selmerel.DataTransfer.Dataflow.DataModelItemDataBulkExcelSource))]
	[XmlInclude(typeof(DataModelItemDataSourceFixedLength))]
	[XmlInclude(typeof(DataModelItemDataSourceDelimited))]
	public abstract class DataflowItemDataSourceFile : DataflowItemDataSourceFileBase, ISupportsEditFile
	{
		private bool _canStage = true;

		public virtual bool CanStage {
			// Tree-shaped layouts cannot be staged, whatever the stored flag says.
			get => !Layout.IsTree() && _canStage;
			set {
				_canStage = value;
			}
		}

		protected FileLayoutBase FileLayout => Layout as FileLayoutBase;
		
		[XmlIgnore]
		[Parameterize(IsPathPart = true, Order = 24)]
		public virtual bool FirstRowContainsHeaders
		{
			get
			{
				// Yields false when the layout is not a FileLayoutBase or has no reader options;
				// the setter then does nothing.
				return FileLayout?.ReaderOptions?.FirstRowContainsHeaders ?? default;
			}
			set
			{
				if (FileLayout?.ReaderOptions == null)
					return;
				FileLayout.ReaderOptions.FirstRowContainsHeaders = value;
			}
		}

		public bool MakeAllFieldsAsStringInBuildLayout
		{
			get => FileLayout?.ReaderOptions.MakeAllFieldsAsStringInBuildLayout ?? false;
			set
			{
				if (FileLayout == null)
					return;

				FileLayout.ReaderOptions.MakeAllFieldsAsStringInBuildLayout = value;
			}
		}

		public override IEnumerable<FilePath> FilePaths
		{
			get
			{
				// Replaces the base list with at most one path, and only once its UNC form has
				// been resolved.
				if (FileLayout?.ReaderOptions?.FilePathResolved?.UncPath != null)
				{
					return new [] { FileLayout.ReaderOptions.FilePathResolved };
				}
				return System.Array.Empty<FilePath>();
			}
		}
		
		public string GetValidPath(string mappedPath)
		{
			// Blank or whitespace input, e.g. "  ", falls back to the configured FilePath.
			return !string.IsNullOrWhiteSpace(mappedPath) ? mappedPath : FilePath;
		}
	}
}
