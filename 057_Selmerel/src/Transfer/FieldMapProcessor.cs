/*
 * Wraps one flow document item map as a single processor rooted at the map's top end node, and
 * turns the map's start and end into object paths. Initialize must run first, because it builds
 * Source and Destination and every type property reads straight from them, so any property read
 * before it throws. After that, MakePathsRelativeTo can rebase both paths on reference paths.
 * GetValue then reads the source value from an instance and converts it to the destination's data
 * type and CLR type.
 */
namespace Selmerel.Transfer
{
    using System;
    using Selmerel.Core;
    using Selmerel.RulesEngine;

    internal class FieldMapProcessor : SingleProcessorBase
    {
        public FieldMapProcessor(FlowDocumentItemMap map) : base(map.TopEndNode)
        {
            Map = map;
        }

        public FlowDocumentItemMap Map { get; }
        public ObjectPath Source { get; private set; }
        public ObjectPath Destination { get; private set; }

        public Type SourceType
        {
            get { return Source.Type; }
        }

        public DataType SourceDataType
        {
            get { return Source.DataType; }
        }

        public Type DestinationType
        {
            get { return Destination.Type; }
        }

        public DataType DestinationDataType
        {
            get { return Destination.DataType; }
        }

        public int DestinationElementIndex
        {
            get { return Destination.ElementIndex; }
        }

        public void Initialize(IMetaObject sourceMeta, IMetaObject destinationMeta)
        {
            // Source comes from the map's Start and Destination from its End, and each is
            // validated against its own meta with the same root name and flag.
            Source = new ObjectPath(Map.Start);
            Source.Validate(sourceMeta, "Document", true);
            Destination = new ObjectPath(Map.End);
            Destination.Validate(destinationMeta, "Document", true);
        }

        public void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
        {
            Source = ObjectPath.BuildRelativeTo(Source, referencePaths);
            Destination = ObjectPath.BuildRelativeTo(Destination, referencePaths);
        }

        public object GetValue(IDataObject instance)
        {
            object value = Source.GetValue(instance);
            object converted = null;

            bool success = FieldMapperBase.TryChangeType(value, DestinationDataType, DestinationType, out converted);

            return converted;
        }

        public override object Process(RecordObject mapped)
        {
            return null;
        }
    }
}
