using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Common interface implemented by all tree (or hierarchical) mappers e.g. <see cref="RecordMapper"/>.
    /// </summary>
    public interface ITreeMapper
    {
        /// <summary>
        /// Gets the source meta.
        /// </summary>
        IMetaObject SourceMeta { get; }

        /// <summary>
        /// Gets the destination meta.
        /// </summary>
        IMetaObject DestinationMeta { get; }

        /// <summary>
        /// Anchors set by the user for the mapping.
        /// </summary>
        MapperList UserDefinedAnchors { get; }

        /// <summary>
        /// Groups of mappings applied by this mapper.
        /// </summary>
        RecordMappingSetList MappingSets { get; }

        /// <summary>
        /// Creates a new Interpreter for this mapper.
        /// </summary>
        /// <returns>A new Interpreter for this mapper.</returns>
        NetInterpreter CreateInterpreter();

        /// <summary>
        /// Every destination path the mapper fills.
        /// </summary>
        ObjectPath[] GetDestinationPaths();
    }
}
