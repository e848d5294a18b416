/*
 * Reports whether a given string needs localization.
 */
namespace Selmerel.Transfer
{
    public interface IRequiresLocalization
    {
        bool RequiresLocalization(string str);
    }
}
