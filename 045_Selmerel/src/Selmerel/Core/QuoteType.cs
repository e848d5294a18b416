
/*
 * Quote character kinds, each labelled with its own character through EnumDescription.
 */
namespace Selmerel.Core
{
    public enum QuoteType
    {
        [EnumDescription("'")]
        Single,
        [EnumDescription("\"")]
        Double,
    }

}
