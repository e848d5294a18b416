/*
 * Stack layout that renders each bound item as a BridgeView, with 6-unit spacing.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class BridgeCollectionView : StackLayout
    {
        public BridgeCollectionView()
        {
            Spacing = 6.0f;
            BindableLayout.SetItemTemplate(this, new DataTemplate(typeof(BridgeView)));
        }
    }
}
