/*
 * Meta-object transform settings: the transform type, the node path it targets, and a direction
 * flag that is inbound unless changed.
 */
using Selmerel.Transfer;

namespace Selmerel.DataContracts
{
    public class MetaTransformConfiguration
    {
        public MetaObjectTransformType TransformationType { get; set; }
        public string NodePath { get; set; }
        public bool IsInbound { get; set; } = true;
    }
}
