/*
 * Acts as the runtime data object for one run of a flow document. It holds referenced data objects
 * in slots indexed like Meta.Referenced, plus element values taken from parameter actions. The
 * constructors size the slots from the meta, fill slots from shared context items, and then add
 * the parameters. Interpreters are created lazily and dropped by Clear. Clear also empties every
 * slot except those owned by context items, so the instance can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DocumentInstance : IDataObject
    {
        /// <summary>
        /// GetChild returns this shared empty array because a document instance has no child
        /// collections.
        /// </summary>
        private static readonly IDataObject[] EmptyArray = Array.Empty<IDataObject>();
        private readonly IDataObject[] _Referenced;
        private readonly SharedPipelineResources SharedResources;
        private RuntimeInterpreter _Interpreter;
        private object[] _Values;
        private NetInterpreter _parameterCompileInterpreter;
        private IRuntimeInterpreter _parameterRuntimeInterpreter;

        public DocumentInstance()
        {
        }

        /// <summary>
        /// Meta must be assigned before the slot array is sized from its Referenced count.
        /// </summary>
        public DocumentInstance(FlowDocument document, IMetaObject meta)
        {
            Meta = meta;
            _Referenced = new IDataObject[Meta.Referenced.Count];
            Document = document;
            AddParametersAsElements();
        }

        internal DocumentInstance(DataflowChainItemBase item)
            : this(item.DocumentContext, item.SharedResources)
        {
        }

        internal DocumentInstance(FlowDocumentContext context, SharedPipelineResources sharedResources)
        {
            SharedResources = sharedResources;
            Meta = context.SourceMeta;
            _Referenced = new IDataObject[Meta.Referenced.Count];
            Document = context.Document;

            // With no context items only parameters are added as elements, then the method
            // returns here.
            if (sharedResources?.ContextItems == null || sharedResources.ContextItems.Length == 0)
            {
                AddParametersAsElements();
                return;
            }

            // Context items with a negative slot index or null data are skipped.
            foreach (var contextItem in sharedResources.ContextItems.Where(contextItem =>
                contextItem.OutboundReferencedIndex >= 0 && contextItem.ContextData is not null))
            {
                SetReferenced(contextItem.ContextData, contextItem.OutboundReferencedIndex);
            }

            // Parameters are added after the context items, so a parameter whose name maps to the
            // same slot replaces the context data there.
            AddParametersAsElements();
        }

        [XmlIgnore]
        public RuntimeInterpreter Interpreter
        {
            get
            {
                // Declared under Meta.Name so interpreted expressions can refer to this instance.
                // Clear resets it so the next access builds a new one.
                if (_Interpreter == null)
                {
                    _Interpreter = new RuntimeInterpreter();
                    _Interpreter.Declare(Meta.Name, this, true);
                }

                return _Interpreter;
            }
        }

        /// <summary>
        /// Created by the document on first access and cached until Clear.
        /// </summary>
        public IRuntimeInterpreter ParameterRuntimeInterpreter =>
            _parameterRuntimeInterpreter ?? (_parameterRuntimeInterpreter =
                Document.CreateParameterInterpreter(false));

        public FlowDocument Document { get; set; }

        public IMetaObject Meta { get; set; }

        public IDataObject Parent => null;


        /// <summary>
        /// Returns null when no parameter values were set. An index outside the values throws.
        /// </summary>
        public object GetValue(int elementIndex)
        {
            return _Values?[elementIndex];
        }


        public object this[int elementIndex] => GetValue(elementIndex);

        public IEnumerable GetChild(int childIndex)
        {
            return EmptyArray;
        }

        public IDataObject GetReferenced(int childIndex)
        {
            // An empty slot yields the referenced meta's NullObject, so callers never get null.
            // Use IsReferencedNull to tell the two apart.
            return _Referenced[childIndex] ?? Meta.Referenced[childIndex].NullObject;
        }

        public bool IsReferencedNull(int referencedIndex)
        {
            return _Referenced[referencedIndex] is null;
        }

        private void AddParametersAsElements()
        {
            // For each parameter action, a data object is built, stored in the referenced slot
            // that matches the parameter's name when there is one, and its values are copied into
            // _Values.
            foreach (var parameter in Document.Actions.Select(item => item.ItemData)
                         .OfType<DataflowItemDataParameter>())
            {
                var obj = parameter.BuildDataObject();
                var refIdx = Meta.GetReferencedIndex(parameter.Name);

                if (refIdx >= 0)
                {
                    SetReferenced(obj, refIdx);
                }

                _Values = obj.GetValues().ToArray();
            }
        }

        public void Clear()
        {
            // Slots listed among the context items' outbound indexes are kept. When
            // SharedResources is null the check yields null, which is "not true", so every slot is
            // cleared.
            for (var i = 0; i < _Referenced.Length; i++)
                if (SharedResources?.ContextItemOutboundReferencedIndexes.Contains(i) is not true)
                {
                    _Referenced[i] = null;
                }

            _Interpreter = null;
            _parameterCompileInterpreter = null;
            _parameterRuntimeInterpreter = null;
        }

        public void SetReferenced(IDataObject obj, int index)
        {
            // A negative index is how GetReferencedIndex reports that a name is unknown, so the
            // call does nothing.
            if (index < 0)
            {
                return;
            }

            _Referenced[index] = obj;

            // Editable objects get this instance as their parent so they can navigate back to it.
            if (obj is IEditableObject editableObj)
            {
                editableObj.Parent = this;
            }
        }

        public void RefreshInstance(IDataObject context)
        {
            if (context is null)
            {
                return;
            }

            // A null context is ignored. Otherwise the context is registered in the interpreter
            // under its meta name, and the interpreter is created if needed.
            var entry = new NetContextEntry(context.Meta.Name, context.Meta, context, false);
            Interpreter.Context.Add(entry);
        }
    }
}
