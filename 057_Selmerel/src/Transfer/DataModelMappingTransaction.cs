using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents <see cref="DataModelMappingTransaction"/>
    /// </summary>
    public class DataModelMappingTransaction : DocumentTransactionBase
    {
        /// <summary>
        /// Gets or sets the entity mappings.
        /// </summary>
        /// <value>
        /// The entity mappings.
        /// </value>
        public EntityMappingGroup[] EntityMappings { get; set; } = Array.Empty<EntityMappingGroup>();

        /// <summary>
        /// The path and key properties below name the data models the mappings come from and go to.
        /// </summary>
        public MappingUseCase UseCase { get; set; }

        public string SourceDataModelPath { get; set; }
        public string SourceSystemKey { get; set; }
        public string TargetDataModelPath { get; set; }

        /// <summary>
        /// This transaction has no text form; calling this always throws.
        /// </summary>
        public override string BuildText()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Undo is not supported; calling this always throws.
        /// </summary>
        public override void ToggleForUndo()
        {
            throw new NotSupportedException();
        }
    }
}
