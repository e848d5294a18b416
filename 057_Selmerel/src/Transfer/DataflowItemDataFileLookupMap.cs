/*
 * Defines a file-backed lookup transformation. It holds the path and read settings of a delimited
 * or Excel file, builds a layout from them, and uses that one layout as inbound, outbound and
 * display meta. Mapped destination paths fill InboundColumns, the lookup keys, and mapped source
 * paths fill OutboundColumns, the returned values. In detached mode, InputParameters and
 * ReturnColumnName name layout fields directly, and SetColumnsForDetachedMode rebuilds both column
 * lists from them. The layout is created lazily and is reset to an empty one when the file type
 * changes, until BuildLayout reads the file again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Microsoft.Extensions.Logging;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Contains <see cref="FilePath"/> information along with <see cref="ITabularMeta"/>.
	/// </summary>
	[FlowTemplateName("FileLookup")]
	public class DataflowItemDataFileLookupMap :
		DataflowItemDataCachedLookupMap,
		ISupportsEditFile,
		INeedsDestinationPaths,
		INeedsSourcePaths,
		IHasLayout,
		IDeterminesProcessorType,
		ISupportsScope,
		IRefreshesLayout,
		ISupportsBuildingLayouts,
		ILookupElementProvider,
		IHasLookUpFileType
	{
		/// <summary>
		/// Cache for DetachedParameters, filled on its first read. Nothing in this class clears it.
		/// </summary>
		private IMetaElement[] _DetachedParameters;
		private BaseLayout _Layout;
		/// <summary>
		/// Names of the layout fields used as inputs in detached mode. Their order sets the order
		/// of the detached parameters and of the inbound columns.
		/// </summary>
		public readonly List<string> InputParameters = new List<string>();
		public int MaxLookupCacheItemsCount { get; set; }
		private LookupFileType _LookupFileType;
		
		/// <summary>
		/// Gets or sets the encoding of this <see cref="DataflowItemDataFileLookupMap"/>. Default value is UTF8.
		/// </summary>
		public string Encoding { get; set; } = System.Text.Encoding.UTF8.WebName;

		[Parameterize("LookupFile")]
		public FilePath FilePath { get; set; } = new FilePath();
		public bool FirstRowContainsHeader { get; set; } = true;

		[XmlAttribute]
		public string RecordDelimiter { get; set; } = "\r\n";

		public string FieldDelimiter { get; set; } = ",";

		protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

		/// <inheritdoc />
		public LookupFileType LookupFileType
		{
			get => _LookupFileType;

			set
			{
				// The first assignment away from Unknown only records the type, so a layout that
				// was already built or loaded is kept.
				if (_LookupFileType == LookupFileType.Unknown)
				{
					_LookupFileType = value;

					return;
				}

				// Assigning the current type again is a no-op, so the layout survives. A real
				// switch, such as Delimited to Excel, drops the layout, and the Layout getter then
				// makes an empty one of the new kind.
				if (value == _LookupFileType)
				{
					return;
				}

				_LookupFileType = value;

				Layout = null;
			}
		}

		public string Sheet { get; set; }

		public override KeyComparerFlat Comparer
		{
			get
			{
				// Each inbound column is mapped to its position in the layout by name. For
				// example, key columns "Id" and "Code" at layout positions 3 and 0 give the
				// indexes [3, 0], which are compared in mapping order.
				var indexes = new int[InboundColumns.Count];

				for (int i = 0; i < InboundColumns.Count; i++)
				{
					var column = InboundColumns[i];
					indexes[i] = InboundMeta.GetElementIndex(column.Name);
				}

				return KeyComparer.Create(indexes);
			}
		}

		/// <inheritdoc/>
		public IEnumerable<IMetaElement> InboundElements => InboundMeta.Elements.Cast<IMetaElement>();

		/// <inheritdoc/>
		public IEnumerable<IMetaElement> OutboundElements => OutboundMeta.Elements.Cast<IMetaElement>();

		/// <summary>
		/// Inbound, outbound and display meta are all the same Layout object.
		/// </summary>
		public override IMetaObject InboundMeta => Layout;

		public override IMetaObject OutboundMeta => Layout;

		public override IMetaObject DisplayMeta => Layout;

		[XmlIgnore]
		public LookupTableColumnList InboundColumns { get; } = new LookupTableColumnList();

		[XmlIgnore]
		public LookupTableColumnList OutboundColumns { get; } = new LookupTableColumnList();

		/// <summary>
		/// Keeps the order of InputParameters and skips any names that are not fields of the
		/// layout.
		/// </summary>
		[XmlIgnore]
		public override IMetaElement[] DetachedParameters => _DetachedParameters
			?? (_DetachedParameters = InputParameters
				.Where(item => Layout.Fields.Contains(item))
				.Select(item => Layout.Fields[item])
				.Cast<IMetaElement>().ToArray());

		public override DataType DetachedReturnDataType
		{
			get
			{
				// Returns Unknown when no return column is set or the layout lacks that field.
				if (string.IsNullOrWhiteSpace(ReturnColumnName) || !Layout.Fields.Contains(ReturnColumnName))
				{
					return DataType.Unknown;
				}
				return Layout.Fields[ReturnColumnName].DataType;
			}
		}


		/// <summary>
		/// A single processor serves every option except ReturnAll.
		/// </summary>
		public bool IsSingleProcessor => MultipleMatchesFoundOption != MultipleRecordsFoundOption.ReturnAll;

        /// <inheritdoc/>
        public void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			try
			{
				// Without a path, nothing is read and the current layout stays as it is.
				if (string.IsNullOrWhiteSpace(FilePath.UncPath))
				{
					return;
				}
				// Every type other than Delimited, Unknown included, takes the Excel branch.
				if (LookupFileType == LookupFileType.Delimited)
				{
					var options = new DelimitedReaderOptions
					{
						FilePath = FilePath.UncPath,
						FieldDelimiter = FieldDelimiter,
						RecordDelimiter = RecordDelimiter,
						FirstRowContainsHeaders = FirstRowContainsHeader,
						Encoding = Encoding
					};

					var layoutBuilder = new DelimitedLayoutBuilder(options);
					Layout = (DelimitedLayout)layoutBuilder.Build(context);
					// The freshly built layout is renamed to match this item, just as the Layout
					// getter names its empty layouts.
					Layout.Name = Name;
				}
				else
				{
					var settings = new ExcelReaderOptions()
					{
						FilePath = FilePath.UncPath,
						Sheet = Sheet,
						FirstRowContainsHeaders = FirstRowContainsHeader
					};

					var layoutBuilder = new ExcelSingleSheetLayoutBuilder(FilePath.UncPath, settings, context);
					Layout = (ExcelLayout)layoutBuilder.Build(context);
					Layout.Name = Name;
				}
			}
			catch (Exception ex)
			{
				// Any failure from reading or casting is wrapped with this item's name.
				throw new TransferException(ex, Name);
			}
		}

		/// <summary>
		/// Mirrors BuildLayout step for step but awaits the builder instead.
		/// </summary>
		public async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			try
			{

				if (string.IsNullOrWhiteSpace(FilePath.UncPath))
				{
					return;
				}

				if (LookupFileType == LookupFileType.Delimited)
				{
					var options = new DelimitedReaderOptions
					{
						FilePath = FilePath.UncPath,
						FieldDelimiter = FieldDelimiter,
						RecordDelimiter = RecordDelimiter,
						FirstRowContainsHeaders = FirstRowContainsHeader,
						Encoding = Encoding
					};

					var layoutBuilder = new DelimitedLayoutBuilder(options);
					var layout = await layoutBuilder.BuildAsync(context);
					Layout = (DelimitedLayout)layout;
					Layout.Name = Name;
				}
				else
				{
					var settings = new ExcelReaderOptions()
					{
						FilePath = FilePath.UncPath,
						Sheet = Sheet,
						FirstRowContainsHeaders = FirstRowContainsHeader
					};

					var layoutBuilder = new ExcelSingleSheetLayoutBuilder(FilePath.UncPath, settings, context);

					var layout = await layoutBuilder.BuildAsync(context);
					Layout = (ExcelLayout)layout;
					Layout.Name = Name;
				}
			}
			catch (Exception ex)
			{
				throw new TransferException(ex, Name);
			}
		}

		/// <summary>
		/// Gives ISupportsEditFile the plain UNC path string, while the public FilePath property
		/// stays a FilePath object.
		/// </summary>
		string ISupportsEditFile.FilePath => FilePath.UncPath;

		/// <inheritdoc/>
		public void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
		{
			// Replaces the key columns rather than appending to them. Each mapped path contributes
			// its element and its index.
			InboundColumns.Clear();

			foreach (var path in paths)
			{
				InboundColumns.Add(new LookupTableColumn(path.MetaElement, path.ElementIndex));
			}
		}

		/// <inheritdoc/>
		public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
		{
			// The returned-value columns are likewise rebuilt from scratch on each call.
			OutboundColumns.Clear();

			foreach (var path in paths)
			{
				OutboundColumns.Add(new LookupTableColumn(path.MetaElement, path.ElementIndex));
			}
		}

		public override IEnumerable<FilePath> FilePaths
		{
			get
			{
				// Adds this item's lookup file after the paths reported by the base class.
				return base.FilePaths.Concat([FilePath]);
			}
		}

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;

		/// <inheritdoc/>
		public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerAnchor;

		protected override void OnRenamed(string oldName, string newName)
		{
			base.OnRenamed(oldName, newName);
			// Keeps the layout's name in step with the item. The getter creates a layout when none
			// exists, so this line always has one to rename.
			Layout.Name = newName;
		}

		public override MetaUsage GetPathUsage(ObjectPath path)
		{
			return MetaUsage.Both;
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);

			// A missing path reports an error and stops, so the file-type and detached checks run
			// only once a path exists.
			if (string.IsNullOrEmpty(FilePath.UncPath))
			{
				verifier.AddMessage(name, Messages.LookupFilePathMustBeSpecified.Text, MessageType.Error);
				return;
			}

			if (LookupFileType == LookupFileType.Unknown)
			{
				verifier.AddMessage(name, Messages.LookupFileTypeMustBeSpecified.Text, MessageType.Error);
			}

			VerifyDetachedSettings(verifier);
        }

		private void VerifyDetachedSettings(FlowDocumentVerifier verifier)
		{
			// Only detached lookups are checked. An empty return column is allowed, but a named
			// field that is not in the layout is reported, and so is each input name the layout
			// lacks.
			if (!IsDetached)
			{
				return;
			}

			if (!string.IsNullOrWhiteSpace(ReturnColumnName) && !Layout.Fields.Contains(ReturnColumnName))
			{
				verifier.AddMessage(Name, string.Format(Messages.InvalidReturnValueElementP0SpecifiedForDetachedLookup.Text, ReturnColumnName), MessageType.Error);
			}

			foreach (var inputElement in InputParameters.Where((inputElement) => !Layout.Fields.Contains(inputElement)))
			{
				verifier.AddMessage(Name, string.Format(Messages.InvalidInputElementP0SpecifiedForDetachedLookup.Text, inputElement), MessageType.Error);
			}
		}

		internal void SetColumnsForDetachedMode()
		{
			if (!IsDetached)
			{
				return;
			}

			// Both lists are cleared first, so columns set earlier by ProcessDestinationPaths or
			// ProcessSourcePaths are replaced.
			OutboundColumns.Clear();
			InboundColumns.Clear();

			// The return column is added only when the layout has that field.
			if (!string.IsNullOrEmpty(ReturnColumnName) && Layout.Fields.Contains(ReturnColumnName))
			{
				var returnElement = OutboundMeta.Elements[ReturnColumnName];
				var returnElementIndex = OutboundMeta.Elements.IndexOf(ReturnColumnName);
				OutboundColumns.Add(new LookupTableColumn(returnElement, returnElementIndex));
			}

			// Each input name is expected to be a field of the layout. VerifyDetachedSettings
			// reports those that are not.
			foreach (var inputElement in InputParameters)
			{
				var element = InboundMeta.Elements[inputElement];
				var elementIndex = InboundMeta.Elements.IndexOf(inputElement);
				InboundColumns.Add(new LookupTableColumn(element, elementIndex));
			}

		}

		public BaseLayout Layout
		{
			get
			{
				if (_Layout != null)
				{
					return _Layout;
				}

				// The Excel type yields an ExcelLayout, while Delimited or Unknown yields a
				// DelimitedLayout.
				_Layout = LookupFileType == LookupFileType.Excel
					? new ExcelLayout()
					: new DelimitedLayout();

				_Layout.Name = Name;
				return _Layout;
			}

			// Setting null makes the next read create a fresh empty layout.
			set => _Layout = value;
		}

		/// <inheritdoc/>
		public BaseLayout GetLayout(string objectPath)
		{
			// SupportsTreeLayout is false for this item, so the whole layout is returned whatever
			// the objectPath.
			if (!SupportsTreeLayout)
			{
				return Layout;
			}
			var path = new ObjectPath(objectPath);
			path.Validate(Layout);
			return (BaseLayout)path.Meta;
		}

		/// <inheritdoc/>
		public override bool SupportsTreeLayout => false;

		/// <inheritdoc/>
		public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

		/// <inheritdoc/>
		public bool RefreshEnabled => true;

		/// <inheritdoc/>
		public void RefreshItemDataLayout(IFlowContext context)
		{
			// A refresh just re-runs the synchronous build in the default mode.
			BuildLayout(context);
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new FileLookupProcessor(context, this);
		}
	}
}
