using Selmerel.Core;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer;

/// <summary>
/// Flow action that fetches data from a web page, either as a source or as a
/// transformation that reads the URL from upstream.
/// </summary>
[FlowTemplateName("WebCrawler")]
public class DataflowItemDataWebCrawler : DataflowItemDataSource
{
    /// <summary>
    /// Built lazily on first access and rebuilt together by BuildMetaObjects, so all three always
    /// come from the same build.
    /// </summary>
    private MetaObject _DisplayMeta;
    private MetaObject _InboundMeta;
    private MetaObject _OutboundMeta;

    public DataflowItemDataWebCrawler()
    {
        Layout = new RecordLayout { Name = Name };
    }

    /// <summary>
    /// The mode decides both the template kind and the processor, so switching IsTransformation
    /// changes how the designer wires the action.
    /// </summary>
    public override FlowActionTemplateType TemplateType =>
        IsTransformation ? FlowActionTemplateType.SetTransformation : FlowActionTemplateType.Source;

    /// <summary>
    /// A transformation both reads the URL from upstream and emits results, so it needs inbound and
    /// outbound usage.
    /// </summary>
    protected override MetaUsage SingleMetaUsage =>
        IsTransformation ? MetaUsage.Both : base.SingleMetaUsage;

    /// <summary>
    /// Crawler strategy used to extract data from the page.
    /// </summary>
    [Parameterize(22)]
    public CrawlerType CrawlerType { get; set; }

    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta == null)
                BuildMetaObjects();

            return _DisplayMeta;
        }
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta == null)
                BuildMetaObjects();

            return _OutboundMeta;
        }
    }

    public override IMetaObject InboundMeta
    {
        get
        {
            // In source mode inbound meta stays null even after a build, so this guard keeps
            // source actions from rebuilding on every read.
            if (_InboundMeta == null && IsTransformation)
                BuildMetaObjects();

            return _InboundMeta;
        }
    }

    /// <summary>
    /// Builds the display and outbound metadata for the action. In transformation
    /// mode, builds additional inbound metadata for the upstream URL field.
    /// </summary>
    public void BuildMetaObjects()
    {
        // Display meta is created before BuildOutboundMeta because that method attaches the output
        // object to it.
        _DisplayMeta = new MetaObject { Name = Name };
        BuildOutboundMeta();

        if (IsTransformation)
        {
            BuildTransformationMetas();
            // Return early so the read-only Url below is not added as well; transformation mode
            // already gave display a writable Url.
            return;
        }

        // In source mode the Url comes from the configured property, so it is shown but not
        // writable as a mapped field.
        _DisplayMeta.Elements.Add(new MetaElement("Url", DataType.String) { CanWrite = false });
    }

    private void BuildOutboundMeta()
    {
        _OutboundMeta = new MetaObject { Name = Name };

        var output = new MetaObject("Output");
        var metadata = new MetaObject("MetaData");

        metadata.Elements.Add(new MetaElement("status", DataType.String) { CanWrite = false });
        metadata.Elements.Add(new MetaElement("content_type", DataType.String) { CanWrite = false });
        metadata.Elements.Add(new MetaElement("last_modified", DataType.String) { CanWrite = false });
        metadata.Elements.Add(new MetaElement("content_length", DataType.String) { CanWrite = false });
        metadata.Elements.Add(new MetaElement("size", DataType.String) { CanWrite = false });
        metadata.Elements.Add(new MetaElement("server", DataType.String) { CanWrite = false });
        metadata.Elements.Add(new MetaElement("date", DataType.String) { CanWrite = false });

        output.Elements.Add(new MetaElement("Data", DataType.String));

        // The same output object is referenced from both display and outbound meta, so a change to
        // it shows up in both.
        output.Referenced.Add(metadata);
        _DisplayMeta.Referenced.Add(output);

        // Url is echoed on the outbound side so downstream steps can tell which page each result
        // row came from.
        _OutboundMeta.Elements.Add(new MetaElement("Url", DataType.String));
        _OutboundMeta.Referenced.Add(output);
    }

    private void BuildTransformationMetas()
    {
        _InboundMeta = new MetaObject { Name = Name };

        _InboundMeta.Elements.Add(new MetaElement("Url", DataType.String));
        _DisplayMeta.Elements.Add(new MetaElement("Url", DataType.String));
    }

    /// <summary>
    /// The starting URL to crawl.
    /// </summary>
    [Parameterize(93)]
    public string Url { get; set; }

    /// <summary>
    /// Whether to follow links discovered on the page.
    /// </summary>
    [Parameterize(95)]
    public bool FollowLinks { get; set; }

    /// <summary>
    /// Maximum crawl depth from the starting URL.
    /// </summary>
    [Parameterize(97)]
    public int Depth { get; set; }

    /// <summary>
    /// Transformation mode processes one URL per incoming row; source mode crawls the configured
    /// Url itself.
    /// </summary>
    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        if (IsTransformation)
            return new WebCrawlerProcessor(this, context);

        return new WebCrawlerSourceProcessor(this, context);
    }
}
