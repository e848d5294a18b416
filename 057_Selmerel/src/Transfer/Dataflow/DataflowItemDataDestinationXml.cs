/*
 * Describes an XML file destination, written as JSON when IsJson is set, whose layout reads its
 * schema from the schema file. The meta it exposes depends on WriteToUniqueFiles. When it is off,
 * inbound and outbound are the layout meta renamed to the item name, and XmlRecordWriter writes
 * the records. When it is on, inbound wraps the layout meta as an "Input" child, outbound is built
 * for unique files, display meta merges the children of both, and XmlJsonUniqueFileWriterRt writes
 * the output.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("XmlDest")]
	public class DataflowItemDataDestinationXml : DataflowItemDataDestinationFile
		, ISupportsEditXsd
	{
		public DataflowItemDataDestinationXml()
		{
			Layout = new XmlLayout();
			(Layout.WriterOptions as XmlWriterOptions).SchemaOption = SchemaOption.ReadFromSchemaFile;
		}

		[XmlIgnore]
		public override IMetaObject InboundMeta
		{
			get
			{
				if(Layout.Meta == null)
					return null;
				((XmlMetaObject)Layout.Meta).Name = Name;
				if(WriteToUniqueFiles)
				{
					var inbound = BuildInbound(Layout.Meta);
					return inbound;
				}
				return Layout.Meta;
			}
		}

		public ActionMetaTransform InboundTransform { get; set; } = new ActionMetaTransform();
		
		private XmlLayout XmlLayout => (XmlLayout)Layout;

		public bool IsJson
		{
			get => XmlLayout.IsJson;
			set => XmlLayout.IsJson = value;
		}

		/// <summary>
		/// The schema file is listed along with the data files.
		/// </summary>
		public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[]
			{ XmlLayout.WriterOptions.XmlSchemaFilePath });

		public override IMetaObject OutboundMeta
		{
			get
			{
				if(WriteToUniqueFiles)
				{
					var outbound = BuildOutboundForUniqueFiles();
					return outbound;
				}
				return base.OutboundMeta;
			}
		}

		/// <summary>
		/// BuildDisplayMeta reads both InboundMeta and OutboundMeta; InboundMeta is skipped while
		/// the layout has no meta.
		/// </summary>
		public override IMetaObject DisplayMeta => WriteToUniqueFiles ? BuildDisplayMeta() : Outbound;

		public bool IsInboundMetaSameAsOutbound => false;

		public IMetaObject InboundRawMeta => Layout;

		public string InboundPathPrefix => null;

		private IMetaObject Outbound
		{
			get
			{
				if(Layout.Meta == null)
					return null;
				((XmlMetaObject)Layout.Meta).Name = Name;
				return base.OutboundMeta;
			}
		}

		[Parameterize("SchemaFile")]
		public string XsdFilePath
		{
			// The path is exposed under the parameter name SchemaFile.
			get => ((XmlLayout)Layout).WriterOptions.XmlSchemaFilePath.UncPath;
			set => ((XmlLayout)Layout).WriterOptions.XmlSchemaFilePath.SetPath(value, false);
		}

		MetaObject BuildInbound(IMetaObject inputMeta)
		{
			// The root is named after the item and has a single referenced child, "Input", built
			// from the layout meta.
			MetaObject retVal = new(Name);
			MetaObject outputChild = MetaObjectBuilder.Build(inputMeta, "Input", true);
			retVal.Referenced.Add(outputChild);

			return retVal;
		}

		public IMetaObject BuildDisplayMeta()
		{
			IMetaObject dispMeta = new MetaObject(Name);

			// Inbound children come first, followed by outbound children.
			InboundMeta?.Referenced.OfType<IMetaObject>()
				.ForEach(obj => dispMeta.Referenced.Add(obj));

			OutboundMeta.Referenced.OfType<IMetaObject>()
				.ForEach(obj => dispMeta.Referenced.Add(obj));

			return dispMeta;
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return WriteToUniqueFiles
				? new XmlJsonUniqueFileWriterRt(this, context)
				: new XmlRecordWriter(Layout as XmlLayout, context);
		}

		public override MetaUsage GetPathUsage(ObjectPath path)
		{
			// With unique files, the root path equal to the item name counts as inbound.
			if (WriteToUniqueFiles && path.ToString() == Name)
				return MetaUsage.Inbound;

			return base.GetPathUsage(path);
		}

		private bool IsUniqueFileEnabled(ObjectPath path)
		{
			return WriteToUniqueFiles && path.LastNode?.Name == "File";
		}
	}
}
