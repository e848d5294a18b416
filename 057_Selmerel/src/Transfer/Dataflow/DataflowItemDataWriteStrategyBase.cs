using System.Xml.Serialization;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Base for write-strategy nodes. Single and NoOutput ports expose one flat meta; multi-port
    /// nodes expose an inbound meta with one "Input" child and an outbound meta with one child per
    /// output port.
    /// </summary>
    public abstract class DataflowItemDataWriteStrategyBase : DataflowItemDataWithLayout
    {
        protected MetaObject _DisplayMeta;
        protected IMetaObject _InboundMeta;
        protected MetaObject _OutboundMeta;

        public WritePortType OutputPortType { get; set; } = WritePortType.NoOutput;

        /// <remarks>Not persisted.</remarks>
        public abstract WritePorts OutputPorts { get; }

        /// <summary>
        /// The input meta for the write strategy node. Multi io output ports.
        /// </summary>
        public override IMetaObject InboundMeta => IsSinglePort
            ? DisplayMeta
            : _InboundMeta ??= BuildInboundMeta();

        /// <summary>
        /// The output meta for the write strategy node. Multi io output ports, no outbound when there is no output port.
        /// </summary>
        public override IMetaObject OutboundMeta => OutputPortType == WritePortType.NoOutput
            ? null
            : IsSinglePort
                ? DisplayMeta
                : _OutboundMeta ??= BuildOutboundMeta();

        /// <summary>
        /// Gets the meta to be used for display purposes on the UI mapping preview.
        /// </summary>
        /// <remarks>
        /// Multi io port strategies will return both inbound & outbound (output) metas here. 
        /// Use InboundMeta or OutboundMeta for multi io port.
        /// </remarks>
        public override IMetaObject DisplayMeta
        {
            get
            {
                // Built lazily and cached. The cache is cleared on rename and on action changes,
                // so a new name or layout is picked up on the next read.
                if (_DisplayMeta is null)
                {
                    if (IsSinglePort)
                    {
                        _DisplayMeta = BuildMeta(Name);
                    }
                    else
                    {
                        var meta = new WriteStrategyMetaObject
                        {
                            Name = Name
                        };

                        // The inbound child is added before the outbound children, so "Input" sits
                        // at referenced index 0. The outbound children come from a separately built
                        // outbound meta, so the port indexes keep counting from 0 as in OutboundMeta.
                        AddInboundMeta(meta);
                        meta.Referenced.AddRange(BuildOutboundMeta().Referenced);

                        _DisplayMeta = meta;
                    }
                }

                return _DisplayMeta;
            }
        }

        /// <summary>
        /// -1 means the incoming record is the mapped record itself. 0 means it is the first
        /// referenced child of the multi-port inbound meta.
        /// </summary>
        public int InputReferencedIndex => IsSinglePort ? -1 : 0;

        internal IMetaObject InputNodeMeta => 
            InputReferencedIndex is -1 
            ? InboundMeta 
            : InboundMeta.GetReferencedAt(InputReferencedIndex);

        /// <summary>
        /// NoOutput counts as single port: the node still has one flat input meta, even though
        /// OutboundMeta is null.
        /// </summary>
        protected bool IsSinglePort => OutputPortType is WritePortType.Single or WritePortType.NoOutput;

        public class WriteStrategyMetaObject : MetaObject
        {
            public override bool IsReferencedCardinalityDifferent => true;
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            // All three caches are cleared together, because the display meta and the in/out metas
            // are built from the same layout and name.
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        /// <summary>
        /// NoOutput nodes only consume data, so every path is inbound. Single defers to the base,
        /// and multi-port nodes split paths between the input and output children.
        /// </summary>
        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            if (OutputPortType == WritePortType.NoOutput)
            {
                return MetaUsage.Inbound;
            }

            if (OutputPortType == WritePortType.Single)
            {
                return base.GetPathUsage(path);
            }
            
            return GetSingleInputMultiOutputPathUsage(path);
        }

        public override bool CanAddElement(string objectPath)
        {
            if (IsSinglePort)
                return true;

            return IsInboundPath(objectPath);
        }

        /// <summary>
        /// Positions of each output port within the outbound meta's referenced list. They stay -1
        /// until AddOutboundMetaObjects runs for a port the strategy exposes.
        /// </summary>
        internal int DeleteIndex = -1;
        internal int ErrorIndex = -1;
        internal int InsertIndex = -1;
        internal int SkipIndex = -1;
        internal int UpdateIndex = -1;
        internal int UpsertIndex = -1;

        private MetaObject BuildInboundMeta()
        {
            var meta = new MetaObject(Name);
            AddInboundMeta(meta);
            return meta;
        }

        /// <summary>
        /// Build the inbound meta for multi-output write strategies
        /// </summary>
        protected virtual void AddInboundMeta(MetaObject meta)
        {
            var inputMeta = BuildMeta("Input");
            meta.Referenced.Add(inputMeta);
        }

        private MetaObject BuildOutboundMeta()
        {
            var meta = new WriteStrategyMetaObject
            {
                Name = Name
            };

            if (IsSinglePort)
            {
                var outputMeta = BuildMeta("Output");
                meta.Referenced.Add(outputMeta);
            }
            else
            {
                AddOutboundMetaObjects(meta);
            }

            return meta;
        }

        /// <summary>
        /// Ports are added in a fixed order: Insert, Update, Upsert, Delete, Skip, Error. An index
        /// depends on which earlier ports exist. For example, CdcHash without Upsert gives Insert
        /// 0, Update 1, Delete 2, Skip 3, Error 4 in the outbound meta.
        /// </summary>
        private void AddOutboundMetaObjects(MetaObject meta)
        {
            if (OutputPorts.HasFlag(WritePorts.Insert))
            {
                InsertIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Output_Insert"));
            }

            if (OutputPorts.HasFlag(WritePorts.Update))
            {
                UpdateIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Output_Update"));
            }

            if (OutputPorts.HasFlag(WritePorts.Upsert))
            {
                UpsertIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Output_Upsert"));
            }

            if (OutputPorts.HasFlag(WritePorts.Delete))
            {
                DeleteIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Output_Delete"));
            }

            if (OutputPorts.HasFlag(WritePorts.Skip))
            {
                SkipIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Output_Skip"));
            }

            if (OutputPorts.HasFlag(WritePorts.Error))
            {
                ErrorIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Output_Error"));
            }
        }

        protected virtual MetaObject BuildMeta(string name)
        {
            return MetaObjectBuilder.Build(Layout, name, true);
        }
    }
}
