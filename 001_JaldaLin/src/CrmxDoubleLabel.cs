/*
 * Adds nothing to DoubleLabel; it is a separate type with the same behavior.
 */
namespace JaldaLin;

public class CrmxDoubleLabel : DoubleLabel
{
}
