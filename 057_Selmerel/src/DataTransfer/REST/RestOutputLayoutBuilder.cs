/*
 * Chooses the output record layout for REST publishing. A body layout with references or children
 * is used directly, or rebuilt from its Meta if it is a ReportLayout. Otherwise, a layout is built
 * under a placeholder created from topMetaName.
 */
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class RestOutputLayoutBuilder : RestLayoutBuilderBase
{
    private IRestPublishingLayout PublishingItemData;

    public RestOutputLayoutBuilder(IRestLayout itemData) : base(itemData)
    {
        // The layout passed in must implement IRestPublishingLayout, or this cast throws
        // InvalidCastException.
        PublishingItemData = (IRestPublishingLayout)itemData;
    }

    public override RecordLayout BuildOutputLayout(string topMetaName)
    {
        if (PublishingItemData.BodyLayout != null && HasRefOrChild(PublishingItemData.BodyLayout))
        {
            if (PublishingItemData.BodyLayout is ReportLayout)
                return new LayoutConverter().CreateRestLayout(PublishingItemData.BodyLayout.Meta, null);

            return (RecordLayout)PublishingItemData.BodyLayout;
        }

        var topParent = Core.RestApiLayoutHelper.CreateRestMetaPlaceHolder(topMetaName);
        return BuildLayout(topParent);
    }
}
