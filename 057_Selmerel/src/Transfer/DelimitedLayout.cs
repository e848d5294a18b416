/*
 * Describes a delimited file layout that can serve as both a source and a destination. Each
 * constructor creates delimited reader and writer options, points them back at the new layout, and
 * attaches hierarchical match properties. Tree behaviour follows IsHierarchicalFile, which drives
 * IsTreeLayout, which in turn decides HasNodeLevelValues.
 */
using Selmerel.Core;
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	[Serializable]
	[DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
	public class DelimitedLayout : FileLayout, ISourceLayout, IDestinationLayout, IHasNodeLevelValues, ISupportsDataContext
	{
		public DelimitedLayout()
		{
			_ReaderOptions = new DelimitedReaderOptions();
			_WriterOptions = new DelimitedWriterOptions();
			_ReaderOptions.Layout = this;
			_WriterOptions.Layout = this;
			HierarchicalProperties = new HierarchicalDelimitedProperties();
		}

		public DelimitedLayout(IMetaObject meta) : base(meta)
		{
			_ReaderOptions = new DelimitedReaderOptions();
			_WriterOptions = new DelimitedWriterOptions();
			_ReaderOptions.Layout = this;
			_WriterOptions.Layout = this;
			HierarchicalProperties = new HierarchicalDelimitedProperties();
		}

        public override RecordType RecordType => RecordType.Delimited;

		public override bool IsTreeLayout => IsHierarchicalFile;

		public bool IsWebServerLogFile { get; set; }

		[XmlElement("DefaultReaderOptions")]
		public DelimitedReaderOptions ReaderOptions
		{
			get { return (DelimitedReaderOptions)_ReaderOptions; }
			set { _ReaderOptions = value; }
		}

		[XmlElement("DefaultWriterOptions")]
		public DelimitedWriterOptions WriterOptions
		{
			get { return (DelimitedWriterOptions)_WriterOptions; }
			set { _WriterOptions= value; }
		}

		public HierarchicalDelimitedProperties HierarchicalProperties { get; set; }

		NodeLevelValuesBase IHasNodeLevelValues.NodeSpecificValues
		{
			// The properties are created on first read when they are null, so callers going
			// through the interface never receive null.
			get => HierarchicalProperties ??= new HierarchicalDelimitedProperties();
			// The value is cast, so assigning any other NodeLevelValuesBase subtype throws
			// InvalidCastException.
			set => HierarchicalProperties = (HierarchicalDelimitedProperties)value;
		}

		public bool HasNodeLevelValues => IsTreeLayout;

		public string Topic { get; set; }

		public bool HasContext { get; set; }

		public override BaseLayout CreateLayout()
		{
			// Only the hierarchical flag is carried over; Clone below copies the rest through
			// Fill.
			return new DelimitedLayout {IsHierarchicalFile = IsHierarchicalFile};
		}

		public override BaseField CreateField()
		{
			return new DelimitedLayoutField();
		}

		public override BaseLayout Clone()
		{
			var newLayout = new DelimitedLayout();
			newLayout.Fill(this);
			return newLayout;
		}
	}

	/// <summary>
	/// Node-level values for hierarchical delimited files: a match value and a flag for
	/// case-sensitive matching.
	/// </summary>
	public class HierarchicalDelimitedProperties : NodeLevelValuesBase
	{
		public bool IsCaseSensitive { get; set; }
		public string MatchValue { get; set; }
	}
}
