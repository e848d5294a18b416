using System;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefSegmentUse
    {
        /// <summary>
        /// The letters in the comments are the file codes that each value stands for.
        /// </summary>
        None = 0,
        NotUsed = 1, // N - Not used
        Recommended = 2, // R - Recommended
        NotRecommended = 3, // S - Not Recommended
        Dependent = 4, // Y - Dependent, Deterministic, based upon prior data
        MustBeUsed = 5 // X - must be used
    }
}
