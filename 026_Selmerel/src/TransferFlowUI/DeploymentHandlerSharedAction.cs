/*
 * Prepares a shared-action file for deployment by loading its first action and remembering that
 * action's template type. It then builds maps and request and response layouts from the action's
 * field metadata. AddArtifactAction must run first, because the _TemplateType it sets decides,
 * through IsTransformation, which metadata GetFields returns and which name suffixes the maps use.
 * Outgoing maps link each output field to the same-named field under the destination's Body.root.
 * Incoming maps link fields under the source's Parameters to the destination's input.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer;
using System;
using System.Linq;

namespace Selmerel.TransferFlowUI
{
    internal class DeploymentHandlerSharedAction : DeploymentHandler
    {
        /// <summary>
        /// Set only by AddArtifactAction; until then it holds the enum's default value.
        /// </summary>
        private FlowActionTemplateType _TemplateType;
        /// <summary>
        /// shared transformation
        /// </summary>
        private bool IsTransformation => _TemplateType == FlowActionTemplateType.SingleTransformation;

        public DeploymentHandlerSharedAction(StringList path) : base(path)
        {
        }

        public override FlowDocumentItemAction AddArtifactAction(string flowPath)
        {
            // The "as" cast yields null when the loaded document is not a SharedAction, so a wrong
            // file type and an empty action list raise the same error.
            var flow = FlowDocument.Load(flowPath, FileType.Shared, null) as SharedAction;
            if (flow is null || flow.Actions.Count==0)
            {
                throw new TransferException(Localizable.Messages.NoShareConnectionFound.Text);
            }

            // Only the first action of the shared file is deployed; any further actions are
            // ignored.
            var action = flow.Actions[0];
            if (action.TemplateType == FlowActionTemplateType.DatabaseQuery)
            {
                // A database query whose item data is a data source is switched to the lookup
                // role; any other item data is left as loaded.
                if (action.ItemData is DataflowItemDataSource dataSource)
                {
                    dataSource.ActionRole = FlowActionRole.Lookup;
                }
            }

            // Recorded after the role change, because every later map and meta method branches on
            // it through IsTransformation.
            _TemplateType = action.TemplateType;
            return action;
        }

        public override void AddOutgoingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc)
        {
            // Reads the output side of the source; when no metadata is found, no outgoing maps are
            // added.
            var metaObject = GetFields(source, false);
            if (metaObject is not null)
            {
                // Example: a transformation named "Calc" feeding "Api" maps "Calc.Output.Amount"
                // to "Api.Body.root.Amount".
                var sourceBase = IsTransformation ? source.Name + ".Output" : source?.Name;
                var destinationBase = $"{destination.Name}.Body.root";

                var fields = metaObject.GetAllFields();
                // Only fields that are IMetaElement get a map, so other entries are skipped; a
                // null field list adds nothing.
                fields?.ToList().ForEach(field =>
                {
                    if (field is IMetaElement metaField)
                    {
                        doc.Maps.Add(new FlowDocumentItemMap(sourceBase + "." + metaField.Name, destinationBase + "." + metaField.Name));
                    }
                });
            }
        }
        public override void AddIncomingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc)
        {
            var metaObject = GetFields(destination, true);
            // Source fields live under "Parameters", the same name GetRequestMeta gives the
            // request layout.
            var sourceBase = source.Name + ".Parameters";

            // Database item data on a transformation takes ".QueryParams", other item data on a
            // transformation takes ".Input", and a non-transformation uses the bare destination
            // name.
            var destinationBase = destination.ItemData is DataflowItemDataDatabase
                ? IsTransformation ? destination.Name + ".QueryParams" : destination.Name
                : IsTransformation
                    ? destination.Name + ".Input"
                    : destination.Name;

            // The parameter-level map is added before the null check, so it exists even when the
            // destination has no field metadata.
            doc.Maps.Add(source.Name, destination.Name, MapType.Parameter);
            if (metaObject is null)
            {
                return;
            }
            var fields = metaObject.GetAllFields();
            fields?.ToList().ForEach(field =>
            {
                if (field is IMetaElement metaField)
                {
                    // Example: a transformation destination "Q" with database item data and source
                    // "Req" gives "Req.Parameters.Id" to "Q.QueryParams.Id".
                    doc.Maps.Add(new FlowDocumentItemMap(sourceBase + "." + metaField.Name, destinationBase + "." + metaField.Name));
                }
            });
        }
        public override RecordLayout GetRequestMeta(FlowDocumentItemAction action)
        {
            var metaObject = GetFields(action, true);
            RecordLayout layout = new RecordLayout { Name = "Parameters", };
            if (metaObject is not null)
            {
                metaObject.GetAllFields()?.ForEach(field =>
                {
                    if (field is IMetaElement metaField)
                    {
                        // Every parameter is typed as String whatever its declared type, unlike
                        // GetResponseMeta, which keeps each field's DataType.
                        layout.Fields.Add(new RecordField(new MetaElement(metaField.Name, DataType.String)));
                    }
                });
            }

            return layout;
        }
        public override MetaObject GetResponseMeta(FlowDocumentItemAction action)
        {
            var metaObject = GetFields(action, false);
            // Fields go into "root", which is nested under "Body", matching the Body.root path
            // that AddOutgoingMaps writes to.
            var root = new MetaObject("root");
            if (metaObject is not null)
            {
                var fields = metaObject.GetAllFields();
                fields?.ToList().ForEach(field =>
                {
                    if (field is IMetaElement metaField)
                    {
                        root.Elements.Add(new MetaElement(metaField.Name, metaField.DataType));
                    }
                });
            }

            var body = new MetaObject("Body") { Children = { root } };
            root.Parent = body;
            return body;
        }

        /// <summary>
        /// When isSource is true it reads inbound meta, otherwise outbound meta. For
        /// transformations it takes a referenced sub-object: outbound uses index 1 for a file
        /// source and 2 otherwise, and inbound uses 2 for a file source and 1 otherwise. Null
        /// anywhere along the chain returns null.
        /// </summary>
        private IMetaObject GetFields(FlowDocumentItemAction action, bool isSource)
        {
            bool isTransFileSource = action.ItemData is DataflowItemDataSourceFile;
            IMetaObject metaObject = null;
            if (!isSource)
            {
                if (IsTransformation)
                {
                    metaObject = action.ItemData?.GetOutboundMeta()?.GetReferencedAt(isTransFileSource ? 1 : 2);
                }
                else
                {
                    metaObject = action.ItemData?.GetOutboundMeta();
                }
            }
            else
            {
                if (IsTransformation)
                {
                    metaObject = action?.InboundMeta?.GetReferencedAt(!isTransFileSource ? 1 : 2);
                }
                else
                {
                    metaObject = action?.InboundMeta;
                }
            }

            return metaObject;
        }
    }
}
