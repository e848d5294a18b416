/*
 * Groups a TemplateCategories and a Templates instance, each created with its parameterless
 * constructor.
 */
namespace Selmerel.Localization;
public class FlowTemplates
{
    #region Declaration

    public TemplateCategories Categories = new();
    public Templates Prefixes = new();

    #endregion
}
