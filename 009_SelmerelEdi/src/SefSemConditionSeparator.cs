using System;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefSemConditionSeparator
    {
        /// <summary>
        /// Zero means the reference has only one condition and needs no joining operator.
        /// </summary>
        None,
        And, // Truth of consequence is effected by all referenced.
        Or   // Consequence is activated if any of the referenced participates.
    }
}
