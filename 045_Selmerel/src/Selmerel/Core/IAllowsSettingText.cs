/*
 * Contract with a single parameterless SetText; the implementer decides what it sets.
 */
namespace Selmerel.Core
{
    public interface IAllowsSettingText
    {
        void SetText();
    }
}
