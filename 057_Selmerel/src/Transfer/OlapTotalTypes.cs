/*
 * OLAP total options; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum OlapTotalTypes
    { 
         None,
         GrandTotals,
         Subtotals
    }
}
