/*
 * Describes one flow template by prefix, with optional short and long descriptions and two links;
 * the short description falls back to the prefix.
 */
namespace Selmerel.Localization;
public class FlowTemplateDesc
{
    #region declaration

    private string _description;

    #endregion

    #region ctor

    public FlowTemplateDesc() { }

    public FlowTemplateDesc(string prefix, string description = null,
        string longDescription = null, string link = null, string videolink = null)
    {
        Prefix = prefix;
        Description = description;
        LongDescription = longDescription;
        Link = link;
        VideoLink = videolink;
    }
    #endregion

    #region Properties

    public string Prefix { get; set; }

    public string Description
    {
        // Returns Prefix while no description is stored, and assigning null restores that
        // fallback, e.g. new FlowTemplateDesc("X").Description is "X".
        get => _description ?? Prefix;
        set => _description = value;
    }

    public string Link { get; set; }
    public string VideoLink { get; set; }
    public string LongDescription { get; set; }
    #endregion
}
