/*
 * Tab item for a docking tab strip that shows a key-named header with an optional icon and
 * supports renaming the header in place. BeginEdit overlays a TextBox on the tab, disables the
 * strip's tabs and watches the box. Enter or losing focus commits through EndEdit(true), and
 * Escape discards through EndEdit(false). ForgetFocus then detaches the handlers and re-enables
 * the tabs. Loaded adjusts the template's image and text once the visual tree exists.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.UserInterface.WPF;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Docking;

namespace Selmerel.TransferControls
{
    public class SelmerelTabStripPageWpf : AdvancedTabItem
    {
        public SelmerelTabStripPageWpf(string key, string text, System.Windows.Media.ImageSource image = null, int imageHeight = 16, int imageWidth = 16) : base()
        {
            Name = key;
            Header = text;
            ImageSource = image;
            ImageHeight = imageHeight;
            ImageWidth = imageWidth;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            Loaded += SelmerelTabStripPageWpf_Loaded;
        }

        private void SelmerelTabStripPageWpf_Loaded(object sender, RoutedEventArgs e)
        {
            // The image and text block come from the applied template, so they can only be found
            // once the tab is loaded.
            var dynamicImage = (
                from DynamicImage control
                in this.FindVisualChildren<DynamicImage>()
                select control).FirstOrDefault();

            if(dynamicImage != null)
            {
                // Only sizes above 16 in both dimensions resize the image; the default 16 by 16
                // keeps the template's own sizing.
                if (ImageHeight > 16 && ImageWidth > 16)
                {
                    dynamicImage.Height = ImageHeight;
                    dynamicImage.Width = ImageWidth;
                    dynamicImage.Stretch = System.Windows.Media.Stretch.UniformToFill;
                    dynamicImage.StretchDirection = StretchDirection.Both;
                }
            }

            var textblock = (
                from TextBlock control
                in this.FindVisualChildren<TextBlock>()
                select control).FirstOrDefault();
            if (textblock != null)
            {
                textblock.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        
        private TextBox _Editor;
        /// <summary>
        /// Created on first use and reused for every later rename.
        /// </summary>
        private TextBox Editor => _Editor ?? (_Editor = new TextBox());
        private bool isEditMode;
        public int ImageHeight;
        public int ImageWidth;

        /// <summary>
        /// The tab must sit in an AdvancedTabControl inside a ContentControl inside a Grid; the
        /// rename box is added to that Grid.
        /// </summary>
        private Grid EditorHousingControl => (((ContentControl)((AdvancedTabControl)Parent).Parent).Parent as Grid);

        private void WatchFocus()
        {
            // Uses the backing field, which BeginEdit has already created by setting Editor.Text
            // before calling this.
            _Editor.LostFocus += nameBox_LostFocus;
            _Editor.KeyDown += _Editor_KeyPress;

            // disable the other tab items so that they ignore mouse clicks
            foreach (TabItem item in GetTabStripTab().Items)
                if (item != null)
                    item.IsEnabled = false;

        }

        private void ForgetFocus()
        {
            if (_Editor != null)
            {
                _Editor.LostFocus -= nameBox_LostFocus;
                _Editor.KeyDown -= _Editor_KeyPress;
            }

            var tabStripTab = GetTabStripTab();
            // A tab with no TabControl parent skips re-enabling.
            if (tabStripTab == null) return;

            // re-enable the other tab items
            foreach (TabItem tabItem in tabStripTab.Items)
                if (tabItem != null)
                    tabItem.IsEnabled = true;
            
        }

        protected TabControl GetTabStripTab()
        {
            return Parent as TabControl;     
        }

        /// <summary>
        /// The editor starts with the displayed Header.
        /// </summary>
        public void BeginEdit()
        {
            var tabControl = GetTabStripTab();

            // The header is converted with ToString, so a non-string header is edited as its text.
            Editor.Text = Header?.ToString();
            isEditMode = true;
            WatchFocus();
            // Row 1 and the top z-index place the box over the tab strip rather than beside it.
            EditorHousingControl.Children.Add(Editor);
            Grid.SetRow(Editor, 1);
            Panel.SetZIndex(Editor, int.MaxValue);

            // The tab's top-left corner relative to the tab control becomes the margin, so the box
            // covers the tab; it is 50 wider than the tab to leave room for longer names.
            var pt = TransformToAncestor(tabControl).Transform(new Point(0, 0));
            Editor.Margin = new Thickness(pt.X, pt.Y, 0, 0);
            Editor.Width = ActualWidth + 50;
			Editor.Height = ActualHeight;
            Editor.VerticalAlignment = VerticalAlignment.Top;
            Editor.HorizontalAlignment = HorizontalAlignment.Left;
            Editor.Focus();
            Editor.SelectAll();
        }
        public void EndEdit(bool accept)
        {
            // Calling EndEdit when no edit is active does nothing beyond clearing the flag.
            if (isEditMode)
            {
                ForgetFocus();
                if (accept)
                    if ((string)Header != Editor.Text)
                        Header = Editor.Text;

                EditorHousingControl.Children.Remove(Editor);
            }
            isEditMode = false;
        }


        private void nameBox_LostFocus(object sender, System.EventArgs e)
        {
            EndEdit(true);
        }

        private void _Editor_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    EndEdit(true);
                    // Marking the key handled keeps Enter and Escape from reaching further
                    // handlers.
                    e.Handled = true;
                    break;
                case Key.Escape:
                    EndEdit(false);
                    e.Handled = true;
                    break;
            }
        }
    }
}
