using System;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefSemUsageType
    {
        /// <summary>
        /// The underlying values are implicitly 0 to 4; the numbers in the trailing comments are
        /// file codes, not the enum values.
        /// </summary>
        Used, //1 Used this transaction
        NotUsed, //2 Not used in this transaction (If 501 is N then all detail segments SEG not used.
        MustUse, //4 Must use this transaction
        Recommended, //9 Recommended
        NotRecommended //10 Not ecommended
    }
    

}
