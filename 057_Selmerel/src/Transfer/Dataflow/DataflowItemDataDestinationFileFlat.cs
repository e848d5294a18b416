/*
 * Exposes a flat-file destination step whose meta trees depend on two flags: with
 * WriteToUniqueFiles set, the trees are rebuilt from the base inbound meta under the step name.
 * With only WriteToMultipleFiles set, a tree holding a File object with a FilePath field and a
 * Data object built from the layout is used; with neither, the base trees are returned. Built
 * trees are cached in three fields that a rename clears, while ActionModified clears only the
 * inbound cache. In multiple-file mode, element rules and layout lookups work on the node after
 * the step name, and verification rejects append mode.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Localization;
using Selmerel.Versioning;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowItemDataDestinationFileFlat : DataflowItemDataDestinationFile
{
	private IMetaObject _DisplayMeta;

	private IMetaObject _InboundMeta;

	private IMetaObject _OutboundMeta;

	/// <summary>
	/// Hard cast: reading FirstRowContainsHeaders or running verification throws
	/// InvalidCastException if Layout is a non-null object of another type.
	/// </summary>
	private FileLayout FileLayout => (FileLayout)Layout;

	/// <summary>
	/// The flag lives in the layout's writer options, so it is not serialized here as a separate
	/// member.
	/// </summary>
	[XmlIgnore]
	[Parameterize(IsPathPart = true, Order = 18)]
	public virtual bool FirstRowContainsHeaders
	{
		get
		{
			return FileLayout.WriterOptions.FirstRowContainsHeaders;
		}
		set
		{
			FileLayout.WriterOptions.FirstRowContainsHeaders = value;
		}
	}

	public bool WriteToMultipleFiles { get; set; }

	/// <summary>
	/// Unique-file mode is checked first, so with both flags set the unique-file tree wins; either
	/// tree is cached in the one shared _InboundMeta field.
	/// </summary>
	public override IMetaObject InboundMeta
	{
		get
		{
			if (WriteToUniqueFiles)
			{
				return _InboundMeta ?? (_InboundMeta = BuildInboundForUniqueFiles());
			}

			if (!WriteToMultipleFiles)
			{
				return base.InboundMeta;
			}

			return _InboundMeta ?? (_InboundMeta = BuildMetaForMultipleFiles());
		}
	}

	public override IMetaObject DisplayMeta
	{
		get
		{
			if (WriteToUniqueFiles)
			{
				return _DisplayMeta ?? (_DisplayMeta = BuildDisplayMetaForUniqueFiles());
			}

			if (!WriteToMultipleFiles)
			{
				return base.DisplayMeta;
			}

			// In multiple-file mode the display view, like the outbound view below, reuses the
			// inbound tree from BuildMetaForMultipleFiles.
			return InboundMeta;
		}
	}

	public override IMetaObject OutboundMeta
	{
		get
		{
			if (WriteToUniqueFiles)
			{
				return _OutboundMeta ?? (_OutboundMeta = BuildOutboundForUniqueFiles());
			}

			if (!WriteToMultipleFiles)
			{
				return base.OutboundMeta;
			}

			return InboundMeta;
		}
	}

	protected override void OnRenamed(string oldName, string newName)
	{
		base.OnRenamed(oldName, newName);
		// The cached trees are named after the step, so a rename must force a rebuild.
		_InboundMeta = null;
		_DisplayMeta = null;
		_OutboundMeta = null;
	}

	/// <summary>
	/// Builds a new inbound tree and adds the referenced children of a separately built outbound
	/// tree to it, so the display view holds both sets.
	/// </summary>
	protected IMetaObject BuildDisplayMetaForUniqueFiles()
	{
		MetaObject metaObject = BuildInboundForUniqueFiles();
		var referenced = BuildOutboundForUniqueFiles().Referenced;
		metaObject.Referenced.AddRange(referenced);
		return metaObject;
	}

	protected MetaObject BuildInboundForUniqueFiles()
	{
		return MetaObjectBuilder.Build(base.InboundMeta, Name);
	}

	protected virtual MetaObject BuildMetaForMultipleFiles()
	{
		MetaObject metaObject = new MetaObject(Name);

		MetaObject meta2 = new("File");
		meta2.AddElement("FilePath", DataType.String);
		metaObject.Referenced.Add(meta2);

		metaObject.Referenced.Add(MetaObjectBuilder.Build(Layout, "Data"));
		return metaObject;
	}

	/// <summary>
	/// In multiple-file mode only paths whose node after the step name is Data accept elements,
	/// e.g. Step.Data.Amount but not Step.File.X; in unique-file mode any path outside File is
	/// accepted.
	/// </summary>
	public override bool CanAddElement(string objectPath)
	{
		if (!WriteToUniqueFiles)
		{
			return (!WriteToMultipleFiles) || objectPath.GetNode(1, '.') == "Data";
		}

		return CanAddElementWhenUniqueFile(objectPath);
	}

	public override MetaUsage GetPathUsage(ObjectPath path)
	{
		if (WriteToUniqueFiles && path.ToString() == Name)
		{
			return MetaUsage.Inbound;
		}
		return base.GetPathUsage(path);
	}

	private bool CanAddElementWhenUniqueFile(string objectPath)
	{
		return objectPath.GetNode(1, '.') != "File";
	}

	public override void ActionModified(DesignerContext context)
	{
		base.ActionModified(context);
		_InboundMeta = null;
	}

	public override BaseLayout GetLayout(string objectPath)
	{
		if (!WriteToMultipleFiles)
		{
			return base.GetLayout(objectPath);
		}

		// Drops the node after the step name, such as Data, before asking the base, so layout
		// lookups see paths without that wrapper level.
		return base.GetLayout(objectPath.RemoveNode(1, '.'));
	}

	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);
		VerifyMultipleFileWrite(name, verifier);
	}

	private void VerifyMultipleFileWrite(string name, FlowDocumentVerifier verifier)
	{
		if (!WriteToMultipleFiles)
			return;

		// Appending cannot be combined with writing multiple files; this is recorded as a
		// verification error rather than thrown.
		if (WriteToMultipleFiles && FileLayout.WriterOptions.Append)
		{
			verifier.AddError(name, Localizable.Messages.AppendToFileCannotBeUsedWithWriteToMultipleFiles.Text);
		}
	}

	public abstract BaseWriter CreateWriterForNewFile(string filePath, IFlowRuntimeContext context, params object[] additionalData);
}
