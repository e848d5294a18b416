/*
 * Abstract touch grid with an auto-sized first column and a star-sized second column.
 */
#nullable enable
namespace JaldaLin
{
    public abstract class GoldButton : TouchGrid
    {
        protected GoldButton()
        {
            ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Star});
        }
    }
}
