/*
 * A ListView item for securable resources that each constructor gives a 10-point Microsoft Sans
 * Serif font.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Selmerel.ServerManager
{
    public class ListViewItemSecurableResource : ListViewItem
    {
        private Font GetFont()
        {
            return new Font("Microsoft Sans Serif", 10);
        } 
        
        public ListViewItemSecurableResource()
            : base()
        {
            this.Font = GetFont();
        }

        /// <summary>
        /// The text is assigned after the font rather than passed to the base constructor; the item
        /// ends up with the same text either way.
        /// </summary>
        public ListViewItemSecurableResource(string text) 
            : base()
        {
            this.Font = GetFont();
            this.Text = text;
        }
    }
}
