/*
 * Seven value-survival choices; only the first four carry EnumDescription texts.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum SurvivedValueType
    {
        /// <summary>
        /// Right, value 0, is described as Second, and Left as First.
        /// </summary>
        [EnumDescription("Second")]
        Right,
        [EnumDescription("First")]
        Left,
        [EnumDescription("First If Not Null, Otherwise Second")]
        LeftRightFirstNotNull,
        [EnumDescription("Second If Not Null, Otherwise First")]
        RightLeftFirstNotNull,
        Higher,
        Lower,
        Expression,
    }
}
