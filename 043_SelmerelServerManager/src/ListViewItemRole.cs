/*
 * A ListView item whose constructors each give it a 10-point Microsoft Sans Serif font; the copy
 * constructor carries over only the source item's text.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Selmerel.ServerManager
{
    public class ListViewItemRole : ListViewItem
    {
        /// <summary>
        /// Each call builds a new Font, so every item holds its own Font object.
        /// </summary>
        private Font GetFont()
        {
            return new Font("Microsoft Sans Serif", 10);
        } 
        
        public ListViewItemRole()
            : base()
        {
            this.Font = GetFont();
        }

        public ListViewItemRole(string text) 
            : base(text)
        {
            this.Font = GetFont();
        }

        /// <summary>
        /// Chains to the string constructor, which supplies the font; other state of the source,
        /// such as sub-items, is not copied.
        /// </summary>
        public ListViewItemRole(ListViewItemRole source) 
            : this(source.Text)
        {
        }
    }
}
