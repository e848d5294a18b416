/*
 * Resource-list commands that pass Allow and Disallow on to an attached ListViewResourceControl,
 * plus a comparer that orders ListView items by their text. A command does nothing until its
 * control property is set.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using System.Windows.Forms;
using System.Collections;

namespace Selmerel.ServerManager
{
    internal abstract class ListViewResourceControlCommandBase : CommandBase
    {
        public ListViewResourceControl ListViewResourceControl
        {
            // Setting the control also makes it the command's ContextControl, so the two always
            // refer to the same control.
            set
            {
                _ListViewResourceControl = value;
                ContextControl = value;
            }
            get { return _ListViewResourceControl; }
        }

        public ListViewResourceControlCommandBase()
            : base()
        {
            Category = "Resource list command";
        }

        private ListViewResourceControl _ListViewResourceControl;
    }

    internal class ListViewResourceControlCommandAllow : ListViewResourceControlCommandBase
    {
        public ListViewResourceControlCommandAllow()
            : base()
        {
            Descriptor = Localizable.Commands.ListViewResourceCommandAllow;
        }

        protected override void Perform()
        {
            // With no control attached, Perform silently does nothing.
            if (ListViewResourceControl != null)
                ListViewResourceControl.Allow();
        }
    }

    internal class ListViewResourceControlCommandDisallow : ListViewResourceControlCommandBase
    {
        public ListViewResourceControlCommandDisallow()
            : base()
        {
            Descriptor = Localizable.Commands.ListViewResourceCommandDisAllow;
        }

        protected override void Perform()
        {
            // Same guard as Allow: an unattached command is a no-op.
            if (ListViewResourceControl != null)
                ListViewResourceControl.Disallow();
        }
    }
    
    internal class ResourceListSorter : IComparer 
    {
        private int ColumnToSort;
        private  SortOrder OrderOfSort;
        public int Compare(object x, object y)
 
        {
 
            ListViewItem l1 = x as ListViewItem;
            ListViewItem l2 = y as ListViewItem;
 
            // A null argument or a non-ListViewItem argument compares as equal to anything, so
            // such entries keep no defined order.
            if (l1 == null || l2 == null)
              return 0;
 
            // Only the item's main Text is compared, using the culture-sensitive string.Compare;
            // for "alpha" against "beta" this gives a negative value.
            int returnVal = string.Compare(l1.Text,l2.Text);
 
          // Any order other than Ascending, including SortOrder.None, negates the result, so in
          // the example "beta" would sort before "alpha".
          if (OrderOfSort == SortOrder.Ascending)
              return returnVal;
          else
              return -returnVal;
        }

        public int SortColumn 
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }
        public SortOrder Order 
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
    }

}
