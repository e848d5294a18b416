/*
 * Kinds of transaction-set text, numbered 0 to 5 in declared order; Title, at 0, is the only
 * member without a Description label.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
    public enum SefTextSetsChangeTransaction
    {
        Title,

        [Description("Functional Group")]
        FunctionalGroup,

        [Description("Transaction Set purpose")]
        TransactionSetPurpose,

        [Description("Level 1 note on transaction set")]
        Level1Note,

        [Description("Level 2 note on transaction set")]
        Level2Note,

        [Description("Level 3 note on transaction set")]
        Level3Note
    }
}
