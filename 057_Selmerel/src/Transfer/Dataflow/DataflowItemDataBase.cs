/*
 * Abstract base for dataflow action data that adds shared verification helpers on top of
 * FlowItemDataBuiltIn. Subclasses use these helpers to check a linked action, to run an
 * IVerifiable against a layout context bound to this item, and to build a one-field string layout.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public abstract class DataflowItemDataBase : FlowItemDataBuiltIn
    {
        public bool AutoLog { get; set; }

        /// <summary>
        /// Stops at the first failed check, records a message under name and returns false. The
        /// linked action must be a set processor, and its outbound layout must exist and not be
        /// empty. Returns true only when both checks pass.
        /// </summary>
        protected bool MeetsBasicChecksOnLinkedMap(string name,
            FlowDocumentVerifier verifier,
            FlowDocumentItemAction linked)
        {
            if (!linked.IsSetProcessor)
            {
                verifier.AddMessage(name, $"{name} is linked to {linked.Name} which is a map transformation. Links to map transformations are not allowed.");
                return false;
            }

            if (linked.OutboundMeta == null || linked.OutboundMeta?.IsEmpty() == true)
            {
                verifier.AddMessage(name, string.Format(Localizable.Messages.LinkedObjectP0HasNoLayoutDefined.Text, linked.Name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Verifies the data for integrity by performing some general
        /// checks.
        /// </summary>
        protected virtual void Verify(FlowDocumentVerifier verifier, IVerifiable verifiable)
        {
            // The context carries this item and takes its document context from the verifier. Both
            // the errors and the warnings it collects are reported under this item's Name.
            var context = new LayoutVerificationContext(null)
            {
                ItemData = this
            };
            
            var designerContext = new DesignerContext()
            {
                DocumentContext = verifier.DocumentContext,
            };
            
            context.DocumentContext = designerContext.DocumentContext;
            verifiable.Verify(context);
            verifier.AddMessages(Name, context.Errors);
            verifier.AddMessages(Name, context.Warnings);
        }

        /// <summary>
        /// Builds a layout named after this item with one string element, which is called
        /// "FilePath" when filePath is null.
        /// </summary>
        protected MetaObject BuildFilePathMeta(string filePath = null)
        {
            var meta = new MetaObject() { Name = Name };
            meta.AddElement(filePath ?? "FilePath", DataType.String);
            return meta;
        }

        public override void AppendDescriptor(StringBuilder sb)
        {
            sb.AppendLine($"Flow Action type: {TemplateType}");
        }
    }
}
