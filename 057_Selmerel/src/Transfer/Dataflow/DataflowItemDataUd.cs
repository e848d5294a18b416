/*
 * Runs a dataflow source that reads a data file through a report model (UdDocument), loaded either
 * from the model file path or from an inline serialized XML copy. Assigning the model path reloads
 * Layout at once, and Verify checks the Report cached by that load. LoadReport instead builds a
 * fresh document for each runtime context, resolving parameters and applying the Worksheet
 * override. The source path, model path and worksheet are also exposed as a three-field JSON state
 * for MCP tools, and SetState writes them back through the same property setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("ReportMining")]
public class DataflowItemDataUd : DataflowItemDataSourceFile, IUsesReferencedForPreview, IHasVirtualModelEntityType, ISharedSource, IHasCatalogArtifactType , ISupportMcpTool
{
    public MetaObjectTransformType[] AllowedTransformations { get; } =
    {
        MetaObjectTransformType.Merge,
        MetaObjectTransformType.Hide
    };

    /// <summary>
    /// Backs the FilePath override below and is appended to FilePaths, so the source file is listed
    /// alongside the model file.
    /// </summary>
    public   FilePath FilePathResolved {get;set;} = new ();
    public bool isDisabledFieldVisible;
    CatalogArtifactType IHasCatalogArtifactType.ArtifactType => CatalogArtifactType.ReportModel;

    /// <summary>
    /// Assigning this field directly skips LoadLayout; only the ReportMiningDefinitionFilePath
    /// setter triggers a reload.
    /// </summary>
    private SharedResourceFilePath _ReportMiningDefinitionFilePath = new();

    public readonly string WorkSheetElementName = "Worksheet";

    public DataflowItemDataUd()
    {
        // An empty ReportLayout is in place before any model loads, so the cast in
        // CreateInterpreter and Layout.Clear in LoadLayout have an object to work on.
        Layout = new ReportLayout();
    }

    [Parameterize("ReportModelFilePath")]
    public SharedResourceFilePath ReportMiningDefinitionFilePath
    {
        get => _ReportMiningDefinitionFilePath;
        set
        {
            _ReportMiningDefinitionFilePath = value;          
            // Every assignment reloads, but when SerializedReport is non-empty the layout still
            // comes from that XML rather than from the new path.
            LoadLayout();
        }
    }

    public string RmdFilePath
    {
        get => ReportMiningDefinitionFilePath.UncPath;
        // SetPath changes the existing path object in place, so unlike the
        // ReportMiningDefinitionFilePath setter this does not call LoadLayout.
        set => ReportMiningDefinitionFilePath.SetPath(value);
    }

    public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { _ReportMiningDefinitionFilePath ,FilePathResolved});

    [XmlIgnore]
    UdDocument Report { get; set; }

    /// <summary>
    /// When non-empty, both LoadLayout and LoadReport parse this XML and ignore the model file.
    /// </summary>
    public string SerializedReport { get; set; } = null;

    public override int PreviewReferencedIndex
    {
        get
        {
            if (IsTransformation)
            {
                return -1;
            }
            // Preview uses referenced index 0 only for a layout of depth exactly 2 with exactly
            // one referenced child; depth 3, or two referenced children, gives -1.
            if (Layout.GetDepth() != 2 || Layout.Referenced.Count != 1)
            {
                return -1;
            }
            return 0;
        }
    }

    protected override NetInterpreter CreateInterpreter()
    {
        return ((ReportLayout)Layout).GetInterpreter();
    }

    public void LoadLayout(IFileContext context = null)
    {
        // Clearing before the early return means a blank path with no serialized copy leaves an
        // empty layout.
        Layout.Clear();

        // The path counts as missing when it is only whitespace, but any non-empty
        // SerializedReport is parsed.
        if (string.IsNullOrWhiteSpace(ReportMiningDefinitionFilePath.UncPath) && string.IsNullOrEmpty(SerializedReport))
        {
            return;
        }

        try
        {
            var udDocumentPersister = new UdDocumentPersister();
            // A CPException from loading is swallowed, so Report is cleared and
            // Layout stays empty.
            Report = string.IsNullOrEmpty(SerializedReport) ?
                udDocumentPersister.LoadXmlFromFile(ReportMiningDefinitionFilePath.UncPath, context) :
                udDocumentPersister.LoadFromXml(SerializedReport);
            // Layout is replaced by the loaded document's own layout object rather than filled in.
            Layout = Report.ReportLayout;
        }
        catch (CPException)
        {
            Report = null;
        }
    }

    protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
    {
        return new ReportReader(this, FilePath, context);
    }

    public override bool IsActionRoleAllowed(FlowActionRole role)
    {
        return role == FlowActionRole.Normal || role == FlowActionRole.Transformation;
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Messages collect in a local context and are added to the verifier under Name at the end,
        // so a missing path and a missing report can both be reported.
        var context = new VerificationContext();
        if (string.IsNullOrWhiteSpace(ReportMiningDefinitionFilePath.UncPath))
        {
            context.AddMessage(Localizable.Messages.NoReportModelFileIsSpecified.Text);
        }

        // Verify does not load anything; Report is whatever the last LoadLayout left.
        if (Report == null)
        {
            context.AddMessage(Localizable.Messages.NoReportModelFoundForVerification.Text);
            verifier.AddMessages(Name, context.Messages);
            return;
        }

        // The report is pointed at the verifier's document context and the current source file as
        // its sample before it checks itself.
        Report.VerifierContext = verifier.DocumentContext;
        Report.SampleFilePath.SetPath(FilePath, true);
        Report.Verify(context, -1, this.GetTemplateName());
        verifier.AddMessages(Name, context.Messages);
    }

    public UdDocument LoadReport(IFlowRuntimeContext Context)
    {
        // Parameters in the model path are resolved against the runtime context; with a null
        // Context the raw path is used.
        var path = Context?.ResolveParameters(ReportMiningDefinitionFilePath.UncPath)
                   ?? ReportMiningDefinitionFilePath.UncPath;
        // cachedPath holds the SerializedReport XML, not a file path.
        var cachedPath = SerializedReport;

        try
        {
            // The persister runs in runtime mode with the context's host and archive; with a null
            // Context both are null.
            var udDocumentPersister = new UdDocumentPersister(Context?.Host)
            {
                IsRuntime = true, Archive = Context?.DocumentContext.Archive
            };

            var report = string.IsNullOrEmpty(cachedPath)
                ? udDocumentPersister.LoadXmlFromFile(path, Context?.DocumentContext)
                : udDocumentPersister.LoadFromXml(cachedPath);

            report.ReportLayout.Name = Name;

            // A blank Worksheet keeps the worksheet stored in the model; any other value overrides
            // it.
            if (!string.IsNullOrWhiteSpace(Worksheet))
            {
                report.Options.ExcelWorksheet = Worksheet;
            }

            return report;
        }
        catch (CPException e)
        {
            // Only CPException is wrapped, keeping its message and inner exception; other
            // exceptions propagate unchanged.
            throw new TransferException(e.Message, e);
        }
    }

    protected override IMetaObject BuildTransformationInboundMeta()
    {
        var meta = base.BuildTransformationInboundMeta();

        ((MetaObject)meta.GetReferencedAt(0)).AddElement(WorkSheetElementName, DataType.String);


        return meta;
    }

    protected override IMetaObject BuildTransformationOutboundMeta()
    {
        var meta = base.BuildTransformationOutboundMeta();

        ((MetaObject)meta.GetReferencedAt(0)).AddElement(WorkSheetElementName, DataType.String);

        return meta;
    }

  
    [Parameterize(nameof(FilePath))]
    public override string FilePath
    {
        get => FilePathResolved.UncPath;
        set => FilePathResolved.SetPath(value);
    }

    [Parameterize(nameof(Worksheet))]
    public string Worksheet { get; set; }

    public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.ReportSource;
    
    public override string GetSchemaForAction()
    {
        // Create a model that only contains the properties we need for MCP, and generate the schema from this model.
        // This is needed to avoid setters and other weird BS.
        var schema = NJsonSchema.JsonSchema.FromType<DataflowItemDataUdMcpState>();
        return schema.ToJson();
    }

    public override object GetState()
    {
        // Create a model that only contains the properties we need for MCP.
        // This is needed to avoid setters and other weird BS.
        return new DataflowItemDataUdMcpState
        {
            ReportModelPath = ReportMiningDefinitionFilePath.UncPath,
            SourceFilePath = FilePath,
            ExcelWorksheet = Worksheet
        };
    }

    public override McpSetStateResponse SetState(string state)
    {
        var errors = new List<string>();
        try
        {
            // With MissingMemberHandling.Error, JSON carrying an unknown property throws and ends
            // up in the catch below as a Schema failure.
            var settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error
            };

            DataflowItemDataUdMcpState init = null;
            if (!string.IsNullOrWhiteSpace(state))
            {   
                init = Newtonsoft.Json.JsonConvert.DeserializeObject<DataflowItemDataUdMcpState>(state, settings);
            }

            // A blank state, or the JSON literal null, yields null here and fails before any
            // property is changed.
            if (init == null)
            {
                errors.Add("State object is null or could not be deserialized");
                return McpSetStateResponse.CreateFailure(new { Error = "ValidationError", Message = "SetState failed: The provided state does not follow the required schema.", ListOfErrors = errors.ToArray() },
                    McpStateErrorType.Schema);
            }

            if (!string.IsNullOrWhiteSpace(init.ReportModelPath))
            {
                // This goes through the property setter, so the layout is reloaded immediately.
                ReportMiningDefinitionFilePath = new SharedResourceFilePath(init.ReportModelPath);
            }
            else
            {
                errors.Add("ReportMiningDefinitionFilePath is required.");
            }

            // The two paths are checked independently, so a partial state is partly applied. For
            // example {"ReportModelPath":"a.rmd"} sets the model and reloads the layout, then
            // returns a Properties failure listing one error.
            if (!string.IsNullOrWhiteSpace(init.SourceFilePath))
            {
                FilePath = init.SourceFilePath;
            }
            else
            {
                errors.Add("FilePath is required.");
            }

            // The worksheet is optional; a blank value leaves the current one in place.
            if (!string.IsNullOrWhiteSpace(init.ExcelWorksheet))
            {
                Worksheet = init.ExcelWorksheet;
            }

            if (errors.Count > 0)
            {
                return McpSetStateResponse.CreateFailure(new
                {
                    Error = "ValidationError", Message = $"SetState completed with {errors.Count} validation errors.",
                    ListOfErrors = errors.ToArray()
                }, McpStateErrorType.Properties);
            }

            return McpSetStateResponse.CreateSuccess(details: null);
        }
        catch (Exception ex)
        {
            // Exceptions thrown by the setters land here too and are reported as Schema failures,
            // after any earlier assignments have already taken effect.
            errors.Add(ex.Message);
            return McpSetStateResponse.CreateFailure(new
            {
                Error = "DeserializationError", Message = $"SetState failed: {ex.Message}",
                ListOfErrors = errors.ToArray()
            }, McpStateErrorType.Schema);
        }
    }
}

/// <summary>
/// Carries the fields exchanged with MCP tools; its property names are the JSON keys that
/// GetSchemaForAction and SetState use.
/// </summary>
public class DataflowItemDataUdMcpState
{
    public string ReportModelPath { get; set; }
    public string SourceFilePath { get; set; }
    public string ExcelWorksheet { get; set; }
}
