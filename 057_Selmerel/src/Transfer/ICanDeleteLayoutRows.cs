/*
 * Exposes a settable switch for whether layout rows can be deleted.
 */
namespace Selmerel.Transfer
{
    public interface ICanDeleteLayoutRows
    {
        bool CanDeleteLayoutRows { get; set; }
    }
}
