/*
 * A MAUI CollectionView subclass that adds no members of its own.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class GalleryItemCollectionView : CollectionView
    {
    }
}
