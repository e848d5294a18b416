/*
 * Keeps a REST client item's parameter list and its request and response layouts in step while a
 * user edits them, and answers questions about object paths. Paths are dot-separated: a leading
 * item or document name, then a section such as Input or Output, then a record name, then element
 * names. Helpers strip leading nodes before matching. Each add to a layout ends in
 * AfterInputLayoutChanged or AfterOutputLayoutChanged, which write the edited layout back into the
 * item and rebuild it. Shared connection parameters and path variables are refused whenever a
 * single parameter is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.DataTransfer.REST
{
    public class RestClientLayoutHandler : RestLayoutHandlerBase
    {
        /// <summary>
        /// The same object the base class holds as ItemData, kept under the client interface for
        /// RestParameters, RequestLayout, RestApiResponses and the build calls.
        /// </summary>
        readonly IRestClientLayout ClientItemData;
        public RestClientLayoutHandler(IRestClientLayout itemData) : base(itemData)
        {
            ClientItemData = itemData;
        }

        /// <summary>
        /// Adds an error when the outbound Output node has no slot named after the output top meta.
        /// On a GET request it also adds an error when that slot exists but is empty. It adds
        /// nothing when there is no outbound meta or no Output reference.
        /// </summary>
        public void VerifyLayouts(string name, FlowDocumentVerifier verifier)
        {
            if (ItemData.OutboundMeta?.Referenced["Output"] == null)
            {
                return;
            }

            var outboundOutput = ItemData.OutboundMeta?.Referenced["Output"];
            var layoutName = GetOutputLayoutName();
            // A missing slot is an error whatever the REST method is. An empty slot is an error
            // only for GET.
            if (outboundOutput != null && outboundOutput.Referenced.IndexOf(layoutName) >= 0)
            {
                if (outboundOutput.Referenced[layoutName] == null && ItemData.RestMethod == RestMethod.Get)
                {
                    verifier.AddMessage(name, Messages.NoOutboundLayoutDefined.Text, MessageType.Error);
                }
            }
            else
            {
                verifier.AddMessage(name, Messages.OutboundLayoutDefinedIsInvalid.Text, MessageType.Error);
            }

        }

        /// <summary>
        /// The cast throws InvalidCastException if ItemData is not a DataflowItemDataRestOpenApi.
        /// GetInputLayoutName below has the same requirement.
        /// </summary>
        private string GetOutputLayoutName() => ((DataflowItemDataRestOpenApi)ItemData).GetOutputTopMetaName();

        private string GetInputLayoutName() => ((DataflowItemDataRestOpenApi)ItemData).GetInputTopMetaName();

        /// <summary>
        /// Keeps header, path-variable and shared connection parameters and removes every other
        /// kind. After that, the item re-parses its resource parameters.
        /// </summary>
        protected override void ClearParameters()
        {
            ClientItemData.RestParameters.RemoveAll(p => p.ParameterType != RestParameterLocationType.Header
                                                         && p.ParameterType != RestParameterLocationType.PathVariable
                                                         && !p.IsSharedConnectionParameter);
            ClientItemData.ParseResourceParameters();
        }

        /// <summary>
        /// A shared connection parameter throws before the list is touched. Any other parameter is
        /// removed from RestParameters.
        /// </summary>
        protected override void RemoveParam(RestParameterProperties param)
        {
            if (param.IsSharedConnectionParameter)
            {
                throw new Exception(Messages.CannotRemoveASharedConnectionParameter.Text);
            }
            ClientItemData.RestParameters.Remove(param);
        }

        /// <summary>
        /// The new parameter's name is made unique against all existing parameter names and it has
        /// no pagination role. BuildAndSetParameters runs after the add so the item's parameter
        /// meta includes it. The template is then renamed so the caller's element matches the
        /// stored parameter.
        /// </summary>
        protected override IMetaElement AddElement(IMetaElement template, RestParameterLocationType parameterType)
        {
            var uniqueName = GetUniqueName(ClientItemData.RestParameters.Select(p => p.Name), template.Name);

            var parameter = new RestParameterProperties()
            {
                DataType = template.DataType,
                Name = uniqueName,
                PaginationFieldType = PaginationFieldType.None,
                ParameterType = parameterType
            };

            ClientItemData.RestParameters.Add(parameter);
            ClientItemData.BuildAndSetParameters();
            template.Name = uniqueName;
            return template;
        }

        /// <summary>
        /// Removes header parameters only, keeping shared ones. ClearHeaders calls this after it
        /// has cleaned the Parameters meta.
        /// </summary>
        protected override void RemoveFromRestParameters()
        {
            ClientItemData.RestParameters.RemoveAll(p => p.ParameterType == RestParameterLocationType.Header
                                                         && !p.IsSharedConnectionParameter);
        }

        /// <summary>
        /// Matches on name alone, in any location, and takes the first match. An unknown name is a
        /// silent no-op. A path variable throws before the shared-parameter check.
        /// </summary>
        protected override void RemoveElementFromParameters(string elementName)
        {
            var paramInRestParams = ClientItemData.RestParameters.FirstOrDefault(p => p.Name == elementName);
            if (paramInRestParams == null)
            {
                return;
            }
            if (paramInRestParams.ParameterType == RestParameterLocationType.PathVariable)
            {
                throw new Exception(Messages.CannnotRemoveAPathVariable.Text);
            }
            if (paramInRestParams.IsSharedConnectionParameter)
            {
                throw new Exception(Messages.CannotRemoveASharedConnectionParameter.Text);
            }

            RemoveParam(paramInRestParams);

        }

        /// <summary>
        /// Only header-type parameters match here. RemoveParam still throws if the match is a
        /// shared connection parameter.
        /// </summary>
        protected override void RemoveElementFromHeaders(string elementName)
        {
            var elementInRestParams = ClientItemData.RestParameters.FirstOrDefault(p => p.Name == elementName && p.ParameterType == RestParameterLocationType.Header);
            if (elementInRestParams == null)
            {
                return;
            }

            RemoveParam(elementInRestParams);
        }
        
        /// <summary>
        /// The first segment of metaPath is dropped before lookup, so "X.Request.Customer" is
        /// resolved as "Request.Customer" in InputLayout. If that is not an IMetaObject, sourceMeta
        /// is returned unchanged and nothing is added. Otherwise the element gets a name unique
        /// among the target's elements, is wrapped in a RecordField and added, and the item's
        /// request layout is rebuilt.
        /// </summary>
        protected override IMetaElement AddElementToInputLayout(string metaPath, IMetaElement sourceMeta)
        {
            var targetMeta =
                ItemData.InputLayout.GetMetaFromPath(metaPath.Split('.').Skip(1).ToDelimitedPath()) as IMetaObject;

            if (targetMeta == null)
            {
                return sourceMeta;
            }

            var uniqueName = GetUniqueName(targetMeta.Elements, sourceMeta.Name);
            sourceMeta.Name = uniqueName;
            targetMeta.Elements.Add(new RecordField(sourceMeta));
            AfterInputLayoutChanged();

            return sourceMeta;
        }

        /// <summary>
        /// Same steps as AddElementToInputLayout, but against OutputLayout, ending in a rebuild of
        /// the response layout.
        /// </summary>
        protected override IMetaElement AddElementToOutputLayout(string metaPath, IMetaElement sourceMeta)
        {
            var targetMeta =
                ItemData.OutputLayout.GetMetaFromPath(metaPath.Split('.').Skip(1).ToDelimitedPath()) as IMetaObject;

            if (targetMeta == null)
            {
                return sourceMeta;
            }

            var uniqueName = GetUniqueName(targetMeta.Elements, sourceMeta.Name);
            sourceMeta.Name = uniqueName;
            targetMeta.Elements.Add(new RecordField(sourceMeta));
            AfterOutputLayoutChanged();

            return sourceMeta;
        }

        /// <summary>
        /// Compared against the full path including the item name. For an item named Orders,
        /// "Orders.Input.Headers" and "Orders.Input.Parameters" return false, and every other path
        /// returns true.
        /// </summary>
        public override bool CanChangeCardinality(string objectPath)
        {
            if (objectPath == $"{ItemData.Name}.Input.Headers")
            {
                return false;
            }

            if (objectPath == $"{ItemData.Name}.Input.Parameters")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// After the item name is removed, the path needs at least three segments, with "Input"
        /// first and the input top meta name checked at index 1 by HasNodeOnIndex. With input
        /// record Request, "Input.Request.Id" passes, but "Input.Request" fails because it has only
        /// two segments.
        /// </summary>
        public override bool InInputLayout(string objectPath)
        {
            var inputRecordName = GetInputLayoutName();
            var cleanedObjectPath = RemoveItemName(objectPath);
            var splittedPath = cleanedObjectPath.Split('.');

            return HasNodeOnIndex(cleanedObjectPath, inputRecordName, 1) && 
                   splittedPath.Length > 2 && 
                   splittedPath[0] == "Input";
        }

        public override bool InOutputLayout(string objectPath)
        {
            var outputRecordName = GetOutputLayoutName();
            var cleanedObjectPath = RemoveItemName(objectPath);
            var splittedPath = cleanedObjectPath.Split('.');

            return HasNodeOnIndex(cleanedObjectPath, outputRecordName, 1) && 
                   splittedPath.Length > 2 && 
                   splittedPath[0] == "Output"; 
        }

        /// <summary>
        /// Both checks look for the section name at index 1 after the item name is removed, so
        /// "Input.Parameters.x" counts as in Parameters.
        /// </summary>
        protected override bool InParameters(string objectPath) => HasNodeOnIndex(RemoveItemName(objectPath), "Parameters", 1);
        
        protected override bool InHeaders(string objectPath) => HasNodeOnIndex(RemoveItemName(objectPath), "Headers", 1);

        /// <summary>
        /// Drops the first two segments, so "A.B.C.D" becomes "C.D".
        /// </summary>
        protected override string RemoveParentNodesForLayout(string path)
        {
            return path.Split('.').Skip(2).ToDelimitedPath();
        }

        /// <summary>
        /// An anchor node is usable both ways. A path with a null node list or fewer than two nodes
        /// has no usage. Otherwise the second node decides: Output gives Outbound, Input gives
        /// Inbound, or Both when the item allows input nodes to be mapped, and any other name gives
        /// None.
        /// </summary>
        public MetaUsage GetPathUsage(ObjectPath path)
        {
            if (IsAnchorNode(path))
            {
                return MetaUsage.Both;
            }

            if (path.Nodes == null || path.Nodes.Count <= 1)
            {
                return MetaUsage.None;
            }

            var usage = path.Nodes[1].Name switch
            {
                "Output" => MetaUsage.Outbound,
                "Input" => ((DataflowItemDataRestOpenApi)ItemData).AllowInputNodesAsMappable ? MetaUsage.Both : MetaUsage.Inbound,
                _ => MetaUsage.None
            };

            return usage;
        }

        /// <summary>
        /// An anchor is a one-node path whose meta has no parent and is named after the top meta. A
        /// null node list makes the count comparison false.
        /// </summary>
        private static bool IsAnchorNode(ObjectPath path)
        {
            return path.Nodes?.Count == 1 &&
                   path.Meta.Parent == null &&
                   path.Meta.Name == path.TopMetaName;
        }

        /// <summary>
        /// The request layout takes the current input layout and the input top meta name before
        /// BuildInputLayout(true) runs.
        /// </summary>
        public override void AfterInputLayoutChanged()
        {
            ClientItemData.RequestLayout = ItemData.InputLayout;
            ClientItemData.RequestLayout.Name = GetInputLayoutName();
            ClientItemData.BuildInputLayout(true);
        }


        /// <summary>
        /// Converts the output layout's meta into a REST meta object named after the output top
        /// meta. It stores that meta as response 0 with HTTP code 200, then rebuilds.
        /// RestApiResponses must already have at least one entry, or the index throws.
        /// </summary>
        public override void AfterOutputLayoutChanged()
        {
            var outputMeta = ItemData.OutputLayout.Meta.CreateRestMetaObject();
            outputMeta.Name = GetOutputLayoutName();

            ClientItemData.RestApiResponses[0].ResponseMeta = outputMeta;
            ClientItemData.RestApiResponses[0].HttpCode = 200;

            ClientItemData.BuildOutputLayout(true);
        }

        /// <summary>
        /// Empties HeaderNames, removes each non-shared header field from the Parameters meta, then
        /// removes the matching REST parameters. The loop runs over an XML-serialized clone of the
        /// fields, so RemoveElement changes the original collection and not the sequence being
        /// enumerated.
        /// </summary>
        protected override void ClearHeaders()
        {
            ClientItemData.HeaderNames = Array.Empty<string>();
            var paramsMeta = ItemData.Parameters;
            foreach (var parameter in XmlConverter
                         .CloneWithXmlSerialization(paramsMeta.Fields)
                         .Cast<RecordField>()
                         .Where(parameter => parameter.ParameterType == RestParameterLocationType.Header &&
                                             !parameter.IsSharedConnectionParameter))
            {
                // Since headers were modified, we remove the header value from the parameters
                ItemData.Parameters.RemoveElement($"{paramsMeta.Name}.{parameter.Name}");
            }

            //REST client only
            RemoveFromRestParameters();
        }
        
        /// <summary>
        /// An inbound element can be deleted if it sits in Parameters or Headers and its REST
        /// parameter, matched by the last node's name, is removable, or if it sits in the input
        /// layout. An outbound element can be deleted only inside the output layout. With
        /// throwOnError set, a path variable or shared parameter throws instead of returning false.
        /// </summary>
        public bool CanDeleteElement(string elementPath, bool throwOnError)
        {
            var fromInBoundMeta = GetFromInboundMeta(elementPath);
            var fromOutBoundMeta = GetFromOutboundMeta(elementPath);

            var path = RemoveItemName(elementPath);

            if (fromInBoundMeta != null)
            {
                var pathObj = new ObjectPath(path);

                // In Parameters && Is allowed to be removed.
                if (InParameters(path) &&
                    IsElementRemovable(
                        ClientItemData.RestParameters.FirstOrDefault(p => p.Name == pathObj.LastNode.Name),
                        throwOnError))
                {
                    return true;
                }

                // In Headers && Is allowed to be removed.
                if (InHeaders(path) &&
                    IsElementRemovable(
                        ClientItemData.RestParameters.FirstOrDefault(p => p.Name == pathObj.LastNode.Name),
                        throwOnError))
                {
                    return true;
                }

                // In request layout (we should be able to delete anything in request layout).
                if (InInputLayout(path))
                {
                    return true;
                }
            }
            else if (fromOutBoundMeta != null)
            {
                // In response layout (we should be able to delete anything in response layout).
                if (InOutputLayout(path))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null parameter returns false without throwing, even when throwOnError is set. The
        /// path-variable check comes before the shared check.
        /// </summary>
        private static bool IsElementRemovable(RestParameterProperties restParameter, bool throwOnError)
        {
            if (restParameter == null)
            {
                return false;
            }

            var isUriParam = restParameter.ParameterType == RestParameterLocationType.PathVariable;
            var isSharedParam = restParameter.IsSharedConnectionParameter;

            if (throwOnError)
            {
                if (isUriParam)
                {
                    throw new Exception(Strings.CannotRemoveUriParams);
                }

                if (isSharedParam)
                {
                    throw new Exception(Strings.SharedParamsCannotBeRemoved);
                }
            }

            return !isUriParam && !isSharedParam;
        }
        
        /// <summary>
        /// A leading "Document" segment is stripped first. The port is enabled only for an outbound
        /// element that CanDeleteElement accepts without throwing.
        /// </summary>
        public bool IsOutPortEnabled(string objectPath)
        {
            var path = RemoveDocumentName(objectPath);
            var fromOutBoundMeta = GetFromOutboundMeta(path);
            return fromOutBoundMeta != null && CanDeleteElement(path, false);
        }

        /// <summary>
        /// Only an exact "Document" first segment is removed, and any other path comes back
        /// unchanged.
        /// </summary>
        private string RemoveDocumentName(string objectPath)
        {
            // Document.Test1.Test17_Body_Param -> Test1.Test17_Body_Param 
            var splittedParams = objectPath.Split('.');
            return splittedParams.FirstOrDefault() == "Document"
                ? splittedParams.Skip(1).ToDelimitedPath()
                : objectPath;
        }
    }
}
