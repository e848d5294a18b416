/*
 * Provides a tab page whose title can be renamed in place, and a document window variant for
 * dimensional data models. BeginEdit lays a TextBox over the page's tab, disables the other pages
 * and hooks focus and key events. EndEdit undoes all of that and, when the edit is accepted,
 * applies the new title and raises TextChanged. Pressing Enter or leaving the box accepts, and
 * Escape cancels. The dimensional window sets the diagram's paper color, flags its default view
 * and supplies its own toolbar builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Docking.WinForms;
using QuaneniaSoftware.UIStudio.TabStrip;
using QuaneniaSoftware.WinUICore;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class SelmerelTabStripPage : TabStripPage
    {
        public SelmerelTabStripPage(string key, string text, Image image)
            : base(key, text, image)
        {
        }

        TextBox _Editor;

        /// <summary>
        /// Created on first use and reused across edits; WatchFocus reads _Editor directly, so
        /// BeginEdit must touch Editor first.
        /// </summary>
        TextBox Editor => _Editor ?? (_Editor = new TextBox());

        /// <summary>
        /// Two levels up from the page; BeginEdit adds the editor there and EndEdit removes it.
        /// </summary>
        Control EditorHousingControl => Parent.Parent;

        bool isEditMode;

        private void WatchFocus()
        {
            _Editor.LostFocus += nameBox_LostFocus;
            _Editor.KeyPress += _Editor_KeyPress;

            // Every page except the selected one is disabled, so no other tab can be chosen while
            // the title is being edited.
            foreach (TabStripPage item in GetTabStripTab().TabStrip.Pages)
            {
                if (item != null && !item.IsSelected)
                {
                    item.Enabled = false;
                }
            }
        }

        private void ForgetFocus()
        {
            if (_Editor != null)
            {
                // These must be unhooked before the editor is removed: removing a focused box
                // fires LostFocus, which would otherwise call EndEdit again partway through.
                _Editor.LostFocus -= nameBox_LostFocus;
                _Editor.KeyPress -= _Editor_KeyPress;
            }

            // Re-enable all pages
            var tab = GetTabStripTab();
            var tabStrip = tab?.TabStrip;
            if (tabStrip != null)
            {
                foreach (TabStripPage item in tabStrip.Pages)
                {
                    if (item != null)
                    {
                        item.Enabled = true;
                    }
                }
            }
        }

        protected TabStripTab GetTabStripTab()
        {
            // Reads the page's Tab property by reflection, public or not; if no such property
            // exists, GetProperty returns null and GetValue throws.
            return this.GetType()
                .GetProperty("Tab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .GetValue(this, null) as TabStripTab;
        }


        public void BeginEdit()
        {
            var tab = GetTabStripTab();

            // The editor starts from the current title.
            Editor.Text = Text;

            isEditMode = true;
            WatchFocus();
            // The box takes the tab's width and height and is shifted 50 pixels below the tab's
            // top edge.
            Editor.SetBounds(tab.Bounds.X,
                              tab.Bounds.Y + 50,
                              tab.Bounds.Width,
                              tab.Bounds.Height);
            EditorHousingControl.Controls.Add(Editor);
            Editor.BringToFront();

            Editor.HideSelection = false;
            Editor.SelectAll();
            Editor.Focus();
        }

        public void EndEdit(bool accept)
        {
            // Outside edit mode the call only clears the flag and leaves the editor and the pages
            // untouched.
            if (isEditMode)
            {
                ForgetFocus();
                // The title changes, and TextChanged is raised, only when the edit is accepted and
                // the text differs; Escape or an unchanged name leaves the title as it is.
                if (accept && Text != Editor.Text)
                {
                    Text = Editor.Text;
                    OnTextChanged(EventArgs.Empty);
                }

                EditorHousingControl.Controls.Remove(Editor);
            }

            isEditMode = false;
        }

        private void nameBox_LostFocus(object sender, EventArgs e)
        {
            EndEdit(true);
        }

        private void _Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') // Enter
            {
                EndEdit(true);
                e.Handled = true;
            }
            else if (e.KeyChar == (char)27) // Escape
            {
                EndEdit(false);
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// Document window for a dimensional data model.
    /// </summary>
    public class DocumentWindowDimDataModel 
        : DocumentWindowDataModelGeneral
    {
        public DocumentWindowDimDataModel()
        {
            // The paper color comes from the skin's DataModelVirtual canvas entry when new colors
            // are on; otherwise it is the fixed RGB 239, 252, 239.
            if (FlowColors.USE_NEW_COLORS)
            {
                DiagramView.Document.PaperColor = FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["DataModelVirtual"].BackgroundColor);
            }
            else
            {
                DiagramView.Document.PaperColor = Color.FromArgb(239, 252, 239);
            }

            DefaultView.IsDimDataModel = true;
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
        {
            // Replaces the base toolbar with the dimensional variant for this window.
            return new DataModelDimToolbarBuilder();
        }
    }
}
