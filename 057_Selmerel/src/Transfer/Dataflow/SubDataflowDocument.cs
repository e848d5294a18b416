/*
 * Defines a subflow document and the persister that loads and saves it. A subflow is a dataflow
 * limited to a fixed list of action templates, whose boundaries are its subflow input and subflow
 * output actions. Its inbound metadata is built from the first input action's outbound metadata,
 * and its outbound metadata from the first output action's inbound metadata. Internal properties
 * count unresolved inputs and outputs, detect whether the subflow has its own source, and decide
 * whether the whole subflow can run as a single processor.
 */
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class SubDataflowDocument : DataflowDocument
    {
        /// <summary>
        /// Only these template types are reported as allowed for a subflow through
        /// AllowedTemplateTypes.
        /// </summary>
        private static readonly IReadOnlyList<FlowActionTemplateType> SubDataflowTemplates = new[]
        {
            FlowActionTemplateType.Source,
            FlowActionTemplateType.SingleTransformation,
            FlowActionTemplateType.Resource,
            FlowActionTemplateType.Context,
            FlowActionTemplateType.SetTransformation,
            FlowActionTemplateType.SubflowInput,
            FlowActionTemplateType.SubflowOutput,
            FlowActionTemplateType.Subflow,
            FlowActionTemplateType.Destination,
            FlowActionTemplateType.Profile,
            FlowActionTemplateType.Analytics,
            FlowActionTemplateType.Visualization,
            FlowActionTemplateType.PreAnalyticsTesting,
            FlowActionTemplateType.PostAnalyticsTesting
        };
        
        public SubDataflowDocument()
        {
        }

        /// <summary>
        /// CreateDocument calls this with the current document and the action name map.
        /// </summary>
        public SubDataflowDocument(SubDataflowDocument document, Dictionary<string, string> actionNames) : base(document, actionNames)
        {
        }
        
        protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes => SubDataflowTemplates;

        public override bool IsSubflowInputChangeAllowed => true;

        public override FlowActionRole[] SourceRolesAllowed => new[]
        {
            FlowActionRole.Normal,
            FlowActionRole.Transformation,
            FlowActionRole.Detached,
            FlowActionRole.Singleton
        };

        /// <summary>
        /// Counts subflow input actions whose item data is a DataflowItemDataSubflowInput that is
        /// not yet resolved. Inputs with other item data are not counted.
        /// </summary>
        internal int InputCount
        {
            get
            {
                var count = 0;

                foreach (FlowDocumentItemAction item in Actions)
                {
                    if (item.IsSubflowInputAction && item.ItemData is DataflowItemDataSubflowInput {IsResolved: false})
                        count++;
                }

                return count;
            }
        }

        /// <summary>
        /// Unlike InputCount, the item data is cast directly, so a subflow output action with item
        /// data of another type makes this throw.
        /// </summary>
        internal int OutputCount
        {
            get
            {
                var count = 0;

                foreach (FlowDocumentItemAction item in Actions)
                {
                    if (item.IsSubflowOutputAction && !((DataflowItemDataSubflowOutput)item.ItemData).IsResolved)
                        count++;
                }

                return count;
            }
        }

        /// <summary>
        /// True if there is any non-singleton source, or any nested subflow action with no inbound
        /// metadata.
        /// </summary>
        internal bool ContainsSource
        {
            get
            {
                foreach (FlowDocumentItemAction action in Actions)
                {
                    if ((action.IsSource && !action.IsSingleton)
                        || (action.IsSubflow && action.InboundMeta == null))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// False when HasCircularDependency reports a cycle, or when any action that is not
        /// single-processor remains after skipping shared connections, context parameters or
        /// singletons, and subflow inputs and outputs. Even when all of those checks pass, the
        /// subflow still needs both a subflow input and a subflow output.
        /// </summary>
        internal bool IsSingleProcessor
        {
            get
            {
                if (HasCircularDependency().Item1)
                    return false;
                
                foreach (FlowDocumentItemAction action in Actions)
                {
                    if (action.IsSharedConnection)
                    {
                        continue;
                    }
                    
                    if (action.IsContextParameterOrSingleton)
                    {
                        continue;
                    }
                    
                    if (action.IsSubflowInputAction)
                    {
                        continue;
                    }

                    if (action.IsSubflowOutputAction)
                        continue;

                    if (!action.IsSingleProcessor)
                    {
                        return false;
                    }
                }

                return GetSubflowInput() != null && GetSubflowOutput() != null;
            }
        }

        /// <summary>
        /// Checks for cycles among subflow item data using a new SubDataflowPersister. Only the
        /// flag of the returned pair is read here.
        /// </summary>
        private (bool, string) HasCircularDependency()
        {
            return HasCircularDependency(typeof(DataflowItemDataSubflow), new SubDataflowPersister());
        }

        internal override DataflowDocument CreateDocument(Dictionary<string, string> actionNames)
        {
            return new SubDataflowDocument(this, actionNames);
        }

        public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
        {
            return template is not null && IsTemplateTypeAllowed(template.TemplateType);
        }

        /// <summary>
        /// Null when the document has no subflow input action. Otherwise it returns metadata built
        /// from the first input action's outbound fields under that action's name.
        /// </summary>
        public MetaObject GetInboundMeta()
        {
            var subflowInputAction = GetSubflowInput();

            return subflowInputAction is not null
                ? MetaObjectBuilder.Build(subflowInputAction.OutboundMeta, subflowInputAction.Name, true)
                : null;
        }

        /// <summary>
        /// Returns the first output action in Actions order; any later ones are ignored.
        /// </summary>
        public FlowDocumentItemAction GetSubflowOutput()
        {
            foreach (FlowDocumentItemAction item in Actions)
            {
                if (item.IsSubflowOutputAction)
                {
                    return item;
                }
            }

            return null;
        }

        public FlowDocumentItemAction GetSubflowInput()
        {
            foreach (FlowDocumentItemAction item in Actions)
            {
                if (item.IsSubflowInputAction)
                {
                    return item;
                }
            }

            return null;
        }

        public MetaObject GetOutboundMeta()
        {
            var outputAction = GetSubflowOutput();

            return outputAction is not null
                ? MetaObjectBuilder.Build(outputAction.InboundMeta, outputAction.Name, true)
                : null;
        }

        /// <summary>
        /// Same search as GetSubflowOutput, but it throws a TransferException instead of returning
        /// null. subflowName is used only in the message.
        /// </summary>
        internal FlowDocumentItemAction GetOutputAction(string subflowName)
        {
            foreach (FlowDocumentItemAction item in Actions)
            {
                if (item.IsSubflowOutputAction)
                {
                    return item;
                }
            }

            throw new TransferException(
                string.Format(Messages.NoOutputActionFoundForSubflowP0.Text, subflowName),
                Name);
        }

        public override IObjectPersister CreatePersister(IProjectContext repository = null)
            => new SubDataflowPersister(repository);
    }

    /// <summary>
    /// Loads and saves SubDataflowDocument under the name SubDataflow, and copies isRuntime to
    /// IsRuntime.
    /// </summary>
    public class SubDataflowPersister : FlowPersister<SubDataflowDocument>
    {
        public SubDataflowPersister(IProjectContext repository = null,
            bool isRuntime = false,
            IServerComponentHost host = null)
            : base(host, "SubDataflow", "SubDataflow", repository)
        {
            IsRuntime = isRuntime;
        }
    }
}
