/*
 * Builds the parts of an API flow around a Dataflow file. The artifact is a RunDataflow2 job
 * action that points at the file. Request parameters come from the job's fields that are both
 * readable and writable, the response body from its other fields, and the response headers from
 * its Output meta. The base handler calls these overrides while it builds one document per path.
 * The map methods then link request to job and job to response by matching field names.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferFlowUI;

internal class DeploymentHandlerDataflow
    : DeploymentHandler
{
    public DeploymentHandlerDataflow(StringList path) : base(path)
    {
    }

    public override FlowDocumentItemAction AddArtifactAction(string flowPath)
    {
        var name = FilePath.GetFileNameWithoutExtension(flowPath);
        var dfJob = new WorkflowItemDataStartDataflowJob2()
        {
            JobFilePath = new SharedResourceFilePath(flowPath),
            Name = name,
        };
        return new FlowDocumentItemAction("RunDataflow2" /* do not delete */, name)
        {
            ItemData = dfJob,
            NodeBounds = new NodeBoundsInfo(new NodeBounds())
        };
    }

    public override void AddOutgoingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination,
        RDataflowDocument doc)
    {
        // map Dataflow output fields to the response body
        if (source.InboundMeta?.Referenced.Count > 0 &&
            source.InboundMeta.Referenced[0] is MetaObject inMeta)
        {
            foreach (IMetaElement column in inMeta.GetAllFields())
            {
                // Input variables are fed from request parameters, so they are skipped here; every
                // other field maps from the job's Input.<field> to the response's
                // Body.root.<field>.
                if(IsInputVariable(column))
                {
                    continue;
                }

                doc.Maps.Add(new FlowDocumentItemMap
                {
                    Start = $"{source.Name}.Input.{column.Name}",
                    End = $"{destination.Name}.Body.root.{column.Name}"
                });
            }
        }

        // Map Dataflow output parameters to the response headers
        if (source.InboundMeta?.Referenced["Output"] is MetaObject outMeta)
        {
            // Each Output field becomes a header of the same name, so a field Count maps from
            // job.Output.Count to response.Headers.Count, matching the headers that
            // GetHeaderLayout declares.
            foreach (IMetaElement column in outMeta.GetAllFields())
            {
                doc.Maps.Add(new FlowDocumentItemMap
                {
                    Start = $"{source.Name}.Output.{column.Name}",
                    End = $"{destination.Name}.Headers.{column.Name}"
                });
            }
        }
    }

    public override void AddIncomingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination,
        RDataflowDocument doc)
    {
        // Here source is the request action, so only the input variables in its first inbound meta
        // object get a map to the job field of the same name.
        if (source.InboundMeta?.Referenced.Count > 0 &&
           source.InboundMeta.Referenced[0] as MetaObject is { } inMeta)
        {
            // Map only root lvl request params to Dataflow. (Ignoring all complex fields)
            foreach (IMetaElement column in inMeta.GetAllFields())
            {
                if (IsInputVariable(column))
                {
                    doc.Maps.Add(new FlowDocumentItemMap
                    {
                        Start = $"{source.Name}.Parameters.{column.Name}",
                        End = $"{destination.Name}.Input.{column.Name}"
                    });
                }
            }
        }

        // A plain request-to-job map is added every time, even when no parameter maps were
        // created.
        doc.Maps.Add(source.Name, destination.Name, MapType.Plain);
    }

    public override RecordLayout GetRequestMeta(FlowDocumentItemAction action)
    {
        var headers = new RecordLayout
        {
            Name = "Parameters"
        };

        if (action.InboundMeta?.Referenced.Count > 0 && action.InboundMeta.Referenced[0] is MetaObject inMeta)
        {
            foreach (IMetaElement column in inMeta.GetAllFields())
            {
                if (IsInputVariable(column))
                {
                    // Each input becomes an Integer parameter, whatever its own data type is.
                    var param = new MetaElement(column.Name, DataType.Integer);
                    headers.Fields.Add(new RecordField(param));
                }
            }
        }

        return headers;
    }
    public override MetaObject GetResponseMeta(FlowDocumentItemAction action)
    {
        var body = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
        // If the placeholder has no referenced element, it comes back empty; otherwise its first
        // element is parented to the placeholder before fields are added.
        if (body.Referenced.Count > 0)
        {
            body.Referenced[0].Parent = body;
            if (action.ItemData.GetInboundMeta()?.Referenced.Count > 0
                && action.ItemData.GetInboundMeta().Referenced[0] is MetaObject responseMeta)
            {
                foreach (IMetaElement column in responseMeta.GetAllFields())
                {
                    // This mirrors the input-variable filter in AddOutgoingMaps.
                    if (!IsInputVariable(column))
                    {
                        body.Referenced[0].Elements.Add(new MetaElement(column.Name, DataType.Integer));
                    }
                }
            }
        }

        return body;
    }

    /// <summary>
    /// True only for a MetaElement with both CanRead and CanWrite set; any other implementation, or
    /// null, gives false.
    /// </summary>
    public bool IsInputVariable(IMetaElement element)
    {
        var column = element as MetaElement;
        if (column != null)
        {
            if (column.CanWrite && column.CanRead)
            {
                return true;
            }
        }

        return false;
    }

    public override RecordLayout GetHeaderLayout(IFlowItemData itemData)
    {
        var headers = new RecordLayout
        {
            Name = "Headers"
        };
        
        // Without Output meta, the Headers layout stays empty.
        if (itemData.GetInboundMeta()?.Referenced["Output"] is MetaObject outMeta)
        {
            foreach (IMetaElement column in outMeta.GetAllFields())
            {
                var param = new MetaElement(column.Name, DataType.Integer);
                headers.Fields.Add(
                    new RecordField(param)
                    {
                        ParameterType = RestParameterLocationType.Headers
                    }
                );  
            }
        }

        return headers;
    }
}
