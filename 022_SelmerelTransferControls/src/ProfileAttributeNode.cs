/*
 * Tree node for a profile attribute. Its icon is the primary-key image when the attribute is
 * marked, otherwise the image for its data type, and its tool tip shows the name and the data
 * type.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class ProfileAttributeNode : EntityBaseNode
{
    private ProfileAttribute ProfileAttribute { get; set; }

    public ProfileAttributeNode(ProfileAttribute profileAttribute) : base(profileAttribute.Name)
    {
        // Must be set before AssignImages and UpdateToolTipText, which both read it; the base
        // constructor has already run with only the name.
        ProfileAttribute = profileAttribute;
        AssignImages();
        UpdateToolTipText(profileAttribute.Name);
    }

    public override void AssignImages()
    {
        if (ProfileAttribute.IsPrimaryMarked)
        {
            ImageKey = "PrimaryKey";
            return;
        }

        // Unknown falls back to the String image key; other types use their enum name, which
        // matches the keys the conflict tree registers.
        ImageKey = ProfileAttribute.DataType == DataType.Unknown ? nameof(DataType.String) : ProfileAttribute.DataType.ToString();
    }

    public override void UpdateToolTipText(string toolTipText)
    {
        // The localized format takes the name as the first argument and the data type as the
        // second.
        ToolTip = string.Format(Localizable.Strings.NameP0TypeP1, toolTipText, ProfileAttribute.DataType);
    }
}
