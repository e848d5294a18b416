/*
 * Parses ATL script text once at construction and exposes the resulting script's meta, messages
 * and datasets. The parsed script is given the archive and a dependency tracker before any of
 * these properties can be read.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.Parsers.Atl
{
    public class AtlCompileContext
    {
        public AtlCompileContext(string scriptText, IArchive archive, DependencyTracker dependencyTracker = null)
        {
            // Without a supplied tracker, one is built from the archive's shared items provider,
            // so archive must not be null in that case.
            DependencyTracker = dependencyTracker ?? new DependencyTracker(archive.SharedItemsProvider);
            
            Script = new AtlScriptParser(scriptText).ParseScript();
            Script.DependencyTracker = DependencyTracker;
            Script.Archive = archive;
        }

        public IMetaObject Meta => Script.Meta;
        public IEnumerable<LangMessageInfo> Messages => Script.Messages;
        
        public IEnumerable<AtlDatasetInfo> Datasets => Script.Datasets;
        private AtlScript Script { get; }

        private DependencyTracker DependencyTracker { get; }
    }
}
