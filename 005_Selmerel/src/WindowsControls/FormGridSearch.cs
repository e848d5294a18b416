/*
 * Provides the grid version of the search dialog built on ControlSearch. GetControlFind builds a
 * FindInGrid over Grid with the current FindOptions, and SelectObject moves the grid's selection
 * and scroll position to a found cell. LocalizeStrings replaces the designer captions with
 * localized text.
 */
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.WindowsControls
{
    public partial class FormGridSearch : ControlSearch
	{
        public FormGridSearch()
        {
            InitializeComponent();
        }

        public FindInGrid FindInGrid { get; set; }
        public SelmerelDataGridView Grid { get; set; }

        protected override FindInControl GetControlFind()
        {
            // Grid must be set before a search starts, because the finder is built from it here.
            return new FindInGrid(Grid, this.FindOptions);
        }

        protected override void SelectObject(object nextObject)
        {
            // Read before calling the base, so the earlier cell can be deselected; if no cell was
            // selected, nothing is cleared.
            var selectedCell = this.CurrentSelectedObject as DataGridViewCell;

            if (selectedCell != null)
                selectedCell.Selected = false;

            base.SelectObject(nextObject);

            // The object passed in must be a DataGridViewCell.
            var nextCell = nextObject as DataGridViewCell;
            nextCell.Selected = true;
            Grid.CurrentCell = nextCell;

            // Scrolls only when the row is outside the visible range. With the first shown row at
            // 10 and 20 rows shown, rows 10 to 30 stay put, and row 31 becomes the new top row.
            if (nextCell.RowIndex < Grid.FirstDisplayedScrollingRowIndex
                || nextCell.RowIndex > Grid.FirstDisplayedScrollingRowIndex + Grid.DisplayedRowCount(false))
                Grid.FirstDisplayedScrollingRowIndex = nextCell.RowIndex;
        }

        protected override void LocalizeStrings()
        {
            // The base strings are set first, then this form's captions overwrite the designer
            // text, including the window title.
            base.LocalizeStrings();
            this.collapsibleGroupBoxFindOptions.Text = Localizable.Controls.FormGridSearch_collapsibleGroupBoxFindOptions_Text;
            this.checkBoxUse.Text = Localizable.Controls.FormGridSearch_checkBoxUse_Text;
            this.checkBoxSearchUp.Text = Localizable.Controls.FormGridSearch_checkBoxSearchUp_Text;
            this.checkBoxMatchWholeWord.Text = Localizable.Controls.FormGridSearch_checkBoxMatchWholeWord_Text;
            this.checkBoxMatchCase.Text = Localizable.Controls.FormGridSearch_checkBoxMatchCase_Text;
            this.bitmapButtonFindNext.Text = Localizable.Controls.FormGridSearch_bitmapButtonFindNext_Text;
            this.bitmapButtonClose.Text = Localizable.Controls.FormGridSearch_bitmapButtonClose_Text;
            this.labelFind.Text = Localizable.Controls.FormGridSearch_labelFind_Text;
            this.Text = Localizable.Controls.FormGridSearch_Text;
        }
    }
}
