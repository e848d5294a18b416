/*
 * Supplies the layout-formatting entry points that BaseForm and BaseUserControl run on load when
 * ApplyControlFormatting is set. ApplyLayoutFormatting passes each direct child to
 * ApplyLayoutToControl, which does nothing unless a derived class overrides it. Private helpers
 * classify containers and build named table layouts, and GridItem records a control's position
 * with row and column slots.
 */
using Selmerel.Localization;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public class ControlFormatterHelper
    {
        /// <summary>
        /// Counter is per instance, so generated names are unique only within one helper; each load
        /// creates a new helper, starting again at 0.
        /// </summary>
        int tableLayoutPanelCtr;
        public void ApplyLayoutFormatting(Form form)
        {
            foreach (Control control in form.Controls)
            {
                ApplyLayoutToControl(control);
            }
        }

        /// <summary>
        /// A Form argument binds to the Form overload; both visit direct children only.
        /// </summary>
        public void ApplyLayoutFormatting(Control control)
        {
            foreach (Control childControl in control.Controls)
            {
                ApplyLayoutToControl(childControl);
            }
        }

        protected virtual void ApplyLayoutToControl(Control control)
        {
            
        }

        /// <summary>
        /// True for a Panel, GroupBox or TabPage. TableLayoutPanel and FlowLayoutPanel return false
        /// and are switched to AutoSize as a side effect.
        /// </summary>
        private bool AllowedTableControl(Control control)
        {
            if (control is Panel)
            {
                if (control is TableLayoutPanel || control is FlowLayoutPanel)
                {
                    ((Panel)control).AutoSize = true;
                    return false;
                }

                return true;
            }

            if (control is GroupBox)
            {
                return true;
            }

            if (control is TabPage)
            {
                return true;
            }

            return false;
        }

        private TableLayoutPanel CreateTableLayout()
        {
            TableLayoutPanel CreatedTableLayout = new TableLayoutPanel();
            CreatedTableLayout.BackColor = SystemColors.Window;
            CreatedTableLayout.Dock = DockStyle.Fill;
            CreatedTableLayout.Location = new Point(3, 3);
            CreatedTableLayout.Margin = new Padding(3);
            // The localised base name followed by the counter: 0 for the first table, then 1, and
            // so on.
            CreatedTableLayout.Name = Localizable.Strings.tableLayoutPanel + tableLayoutPanelCtr;
            tableLayoutPanelCtr++;
            return CreatedTableLayout;
        }

        public class GridItem
        {
            public Control Cont
            {
                get; set;
            }
            public float X
            {
                get; set;
            }
            public float Y
            {
                get; set;
            }

            public int Row
            {
                get; set;
            }
            public int Col
            {
                get; set;
            }

            /// <summary>
            /// X and Y record the location at construction time; Row and Col stay 0 until set.
            /// </summary>
            public GridItem(Control item)
            {
                Cont = item;
                X = item.Location.X;
                Y = item.Location.Y;
            }
        }
    }
}
