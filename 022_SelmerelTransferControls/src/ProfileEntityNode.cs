/*
 * Tree node for a profile entity. It keeps the entity in Tag so the conflict tree can classify and
 * filter it, shows a shortened name as its text and shows the full name in its tool tip.
 */
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class ProfileEntityNode : EntityBaseNode
{
    public ProfileEntityNode(ProfileEntity profileEntity) : base(GetFormattedName(profileEntity.Name))
    {
        Tag = profileEntity;
        AssignImages();
        UpdateToolTipText(profileEntity.Name);
    }

    public override void AssignImages()
    {
        ImageKey = Localizable.Strings.General;
    }

    public override void UpdateToolTipText(string toolTipText)
    {
        ToolTip = toolTipText;
    }

    private static string GetFormattedName(string name)
    {
        // Names longer than 25 characters keep their first 25 plus "...", so a 30-character name
        // shows as 25 characters and an ellipsis. Shorter names and null pass through unchanged,
        // because null?.Length > 25 is false.
        return name?.Length > 25 ? $"{name[..25]}..." : name;
    }
}
