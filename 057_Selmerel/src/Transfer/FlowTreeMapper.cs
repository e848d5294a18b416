/*
 * Builds the tree mapper for one flow item. Each flow document item map becomes a FlowFieldMapper
 * in a single RecordMappingSet, which the other members address as MappingSets[0]. The document
 * constructor takes both metas from the context and the error-message flag from the item data,
 * while the meta constructor leaves that flag false. CreateInterpreter reuses the context's
 * interpreter when there is one. GetDestinationPaths lists each mapper's destination path in map
 * order, and MakePathsRelativeTo rebases source paths only.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

using Selmerel.RulesEngine;


namespace Selmerel.Transfer
{
    internal class FlowTreeMapper : ITreeMapper
    {
        public MapperList UserDefinedAnchors { get; } = new MapperList();

        public FlowTreeMapper(FlowDocumentContext document, IFlowItemData itemData, IEnumerable<FlowDocumentItemMap> maps)
        {
            if (document != null)
            {
                DocumentContext = document;
                SourceMeta = document.SourceMeta;
            }

            // A null document leaves both metas null, but itemData is read unconditionally and
            // must not be null.
            DestinationMeta = document?.DestinationMeta;
            
            var clearMessage = itemData.ClearErrorMessages();

            CreateMappingSet(maps, clearMessage);
        }

        public FlowTreeMapper(IMetaObject source, IMetaObject destinationMeta, IEnumerable<FlowDocumentItemMap> maps)
        {
            SourceMeta = source;
            DestinationMeta = destinationMeta;
            CreateMappingSet(maps);
        }

        public ObjectPath Anchor { get; set; }
        public string DependsOnActionName { get; set; }
        public FlowDocumentContext DocumentContext { get; set; }

        private void CreateMappingSet(IEnumerable<FlowDocumentItemMap> maps, bool clearMessage = false)
        {
            // Exactly one mapping set is created, and every other member reads index 0 of it.
            MappingSets.Add(new RecordMappingSet());

            foreach (var map in maps)
            {
                MappingSets[0].FieldMappers.Add(new FlowFieldMapper(map, clearMessage));
            }
        }

        public void MakePathsRelativeTo(ObjectPath[] relativePaths)
        {
            foreach (var mapper in MappingSets[0].FieldMappers)
            {
                // The cast relies on every mapper in the set being a FlowFieldMapper, as
                // CreateMappingSet adds them.
                var flowMapper = (FlowFieldMapper) mapper;
                flowMapper.SourcePath = ObjectPath.BuildRelativeTo(flowMapper.SourcePath, relativePaths);
            }
        }

        public RecordMappingSetList MappingSets { get; } = new RecordMappingSetList();
        public IMetaObject SourceMeta { get; set; }
        public IMetaObject DestinationMeta { get; set; }

        public NetInterpreter CreateInterpreter()
        {
            if (DocumentContext != null)
            {
                return DocumentContext.Interpreter;
            }

            // Without a context, each call makes a fresh interpreter and declares the source meta
            // in it under the meta's own name.
            var interpreter = new NetInterpreter(false);
            interpreter.Declare(SourceMeta.Name, SourceMeta, true);

            return interpreter;
        }

        public ObjectPath[] GetDestinationPaths()
        {
            var paths = new List<ObjectPath>();
            foreach (var item in MappingSets[0].FieldMappers)
            {
                var mapper = (DirectFieldMapper) item;
                paths.Add(mapper.DestinationPath);
            }

            return paths.ToArray();
        }
    }
}
