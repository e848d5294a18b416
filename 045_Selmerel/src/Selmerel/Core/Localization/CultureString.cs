/*
 * Pairs a culture identifier with the text translated for it.
 */
namespace Selmerel.Core.Localization;

public class CultureString
{
    public string Culture;
    public string Text;
}
