/*
 * Turns a read-from-file command into a file source action in the dataflow. OnBuild takes the path
 * from the command's computed file path value and builds reader options with CreateReaderOptions.
 * It then asks CreateLayoutAndTemplate for a layout together with the action type name, and that
 * name decides whether the action becomes a smart-document source or a delimited source. The same
 * reader options object is used for layout detection and, on smart-document sources, is also
 * stored on the action.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

using AtlFileInfo = Selmerel.Parsers.Atl.AtlFileInfo;
using AtlExcelFileInfo = Selmerel.Parsers.Atl.AtlExcelFileInfo;
using AtlDelimitedFileInfo = Selmerel.Parsers.Atl.AtlDelimitedFileInfo;

namespace Selmerel.Transfer;

internal class AtlReadFromFileBuilder : AtlCommandFlowBuilder
{
	public AtlReadFromFileBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlReadFromFile)Command;
		// The path is read from the computed value of the file path, not from its raw token.
		var filePath = command.FileInfo.FilePath.ComputedValue.ToString()!;
		string actionName = context.GetUniqueActionNameFromActionNameProvider(command);
		// Options are built before the layout because CreateLayoutAndTemplate passes them to the
		// layout factory.
		var readerOptions = CreateReaderOptions(filePath, command.FileInfo);
		(BaseLayout layout, string itemDataTypeName) result = CreateLayoutAndTemplate(filePath, context, command, readerOptions);
		BaseLayout item = result.layout;
		string item2 = result.itemDataTypeName;
		// The type name returned with the layout picks the kind of action created, so the cast to
		// DataflowItemDataSourceFile below expects both possible names to produce item data of
		// that kind.
		FlowDocumentItemAction action = context.CreateAction(item2, actionName);
		if (action.ItemData is ISupportsParameters2 supportsParameters)
		{
			context.SetParameterValues(supportsParameters, command);
		}

		DataflowItemDataSourceFile obj = (DataflowItemDataSourceFile)action.ItemData;
		// The layout takes the action's unique name.
		item.Name = actionName;
		obj.FilePath = filePath;
		// Only smart-document sources keep the reader options; a delimited source gets just the
		// path and the layout.
		if (obj is DataflowItemDataSmartDocumentSource)
		{
			DataflowItemDataSmartDocumentSource source = (DataflowItemDataSmartDocumentSource)obj;
			source.FileReaderOptions = readerOptions;
		}

		obj.Layout = item;
		context.Dataflow.Actions.Add(action);
		return action;
	}

	/// <summary>
	/// Tries to build the layout from the file itself. If the factory throws NotSupportedException,
	/// it falls back to the file layout that the archive's shared source layout provider returns
	/// for the command's file read info, paired with the delimited source type.
	/// </summary>
	private (BaseLayout layout, string itemDataTypeName) CreateLayoutAndTemplate(string filePath, AtlFlowBuilderContext context, AtlReadFromFile command, FileReaderOptions readerOptions)
	{
		try
		{
			BaseLayout item = FileLayoutBuilderFactory.CreateLayout(filePath, readerOptions, context.Dataflow.GetDesignerContext());
			return (layout: item, itemDataTypeName: "SmartDocumentSource");
		}
		catch (NotSupportedException)
		{
			// The cast to FileLayout throws InvalidCastException if the provider returns another
			// layout kind.
			FileLayout layout = (FileLayout)context.Archive.SharedItemsProvider.GetSourceLayoutProvider().GetFileLayout(command.FileInfo.GetFileReadInfo());
			return (layout: layout, itemDataTypeName: "DelimitedSource");
		}
	}

	/// <summary>
	/// Chooses options by the file type derived from the path: Excel types get ExcelReaderOptions,
	/// and every other type gets DelimitedReaderOptions.
	/// </summary>
	private FileReaderOptions CreateReaderOptions(string filePath, AtlFileInfo fileInfo)
	{
		FileType fileType = filePath.GetFileType();
		FileReaderOptions result;
		if (fileType.IsExcelFile())
		{
			if (fileInfo is AtlExcelFileInfo atlExcelFileInfo)
			{
				// Sheet and start address are optional; null-conditional access leaves them null
				// when the command gives none. The sheet uses the computed value, while the start
				// address uses the plain value.
				result = new ExcelReaderOptions(filePath)
				{
					Sheet = atlExcelFileInfo.Worksheet?.ComputedValue?.ToString(),
					StartAddress = atlExcelFileInfo.StartAddress?.Value?.ToString()
				};
			}
			else
			{
				result = new ExcelReaderOptions(filePath);
			}
		}
		else
		{
			DelimitedReaderOptions delimitedReaderOptions = new DelimitedReaderOptions
			{
				FilePath = filePath
			};
			// Both the plain FilePath and the resolved path are set to the same path.
			delimitedReaderOptions.FilePathResolved.SetPath(filePath, true);
			// Delimiters are read only when the file info is delimited and has a delimiters node.
			// Each delimiter replaces the default only when its getter returns non-null, so a
			// command that names only a column delimiter keeps the default record delimiter.
			if (fileInfo is AtlDelimitedFileInfo { FileDelimiters: not null } atlDelimitedFileInfo)
			{
				string rowDelimiterValue = atlDelimitedFileInfo.FileDelimiters.GetRowDelimiterValue();
				string columnDelimiterValue = atlDelimitedFileInfo.FileDelimiters.GetColumnDelimiterValue();
				if (rowDelimiterValue != null)
				{
					delimitedReaderOptions.RecordDelimiter = rowDelimiterValue;
				}

				if (columnDelimiterValue != null)
				{
					delimitedReaderOptions.FieldDelimiter = columnDelimiterValue;
				}
			}

			result = delimitedReaderOptions;
		}

		return result;
	}
}
