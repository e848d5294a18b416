using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// The SplitButton control combines a button with a glyph button that opens a dropdown menu.
    /// It is also capable of creating a context menu for given list of items.
    /// 
    /// e.g.
    ///     var splitButton = new SplitButton()
    ///         {
    ///             TextItems = new List<string>() { "Add", "Modify", "Delete" },
    ///             Dock = DockStyle.Fill,
    ///             Text = "My SplitButtonView"
    ///         };
    ///     
    /// Note: To react when the user picks an option from the context menu, set up an
    /// event handler in the container control to process the SplitButtonItemClick event.
    /// </summary>
    public delegate void SplitButtonItemClick(object sender, string itemSelected);

    public class SplitButton : BaseUserControl
    {
        /// <summary>
        /// Hidden when TextItems is empty; when shown it docks to the right, or to the left for
        /// right-to-left layouts.
        /// </summary>
        private Button buttonGlyph;
        private Panel panel1;
        private IContainer components;
        private Button buttonDropDown;

        public event SplitButtonItemClick SplitButtonItemClick;
        public event EventHandler ButtonClick;

        /// <summary>
        /// Starts empty, so a control that never gets items still has a list for ShowDropDown to
        /// loop over.
        /// </summary>
        List<string>
            _TextItems = new List<string>();
        public List<string> TextItems
        {
            get { return _TextItems; }
            set
            {
                // Replacing the list re-runs the layout; adding to or removing from the current
                // list does not, so the glyph's visibility stays as it was.
                _TextItems = value;
                SetButtonProperties();
            }
        }

        public Image Image
        {
            set { buttonDropDown.Image = value; }
        }

        #region Constructors
        public SplitButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The container argument is not used; this overload builds the same control as the
        /// parameterless one.
        /// </summary>
        public SplitButton(IContainer container)
        {
            InitializeComponent();
        }
        #endregion


        #region Methods
        /// <summary>
        /// A new menu is built on every glyph click from the current TextItems, so later changes to
        /// the list show up the next time it opens.
        /// </summary>
        private void ShowDropDown()
        {
            ContextMenuStrip
                menu = new ContextMenuStrip();

            // build menu items
            for(int
                i = 0;
                i < TextItems.Count;
                i++)
                menu.Items.Add(TextItems[i]);

            // register an event handler to intercept user click on a context menu option.
            menu.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);

            // draw the menu
            menu.Show(buttonDropDown,
                      new Point(0, buttonDropDown.Height));
        }



        // Sets the appearance of the button and the glyph button through code.
        private void SetButtonProperties()
        {
            // Only a null count is skipped by the check below: a null TextItems makes the lifted
            // comparison false and takes the else branch.
            buttonGlyph.Image = WinFormsIconManager.GetImage(Localizable.Images.arrow);

            buttonGlyph.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            if (TextItems?.Count < 1)               // if there are no menu items
            {
                buttonGlyph.Visible = false;        // make the glyph button invisible
                buttonDropDown.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            }
            else
            {
                // there are menu items, so show the glyph button at the
                // trailing side of the button (left for right-to-left layouts)
                buttonGlyph.Visible = true;
                // Docking the glyph to the left under right-to-left keeps the arrow at the
                // trailing edge of the text.
                buttonGlyph.Dock = Localizable.RTL ? DockStyle.Left : DockStyle.Right;
                // With the glyph visible, the image moves to the left so it does not sit under the
                // arrow.
                buttonDropDown.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
        }
        #endregion

        #region Event Handlers

        // Click event for the actual button
        private void btnDropDown_Click(object sender, EventArgs e)
        {
            // code to intercept the actual button click event for customization
            if (ButtonClick != null)
            {
                // Listeners get the inner button as sender and null event args, not
                // EventArgs.Empty.
                ButtonClick(sender, null);
            }
        }

        // Click event for the glyph button
        private void buttonGlyph_Click(object sender, EventArgs e)
        {
            try
            {
                ShowDropDown();
            }
            catch (Exception exc)
            {
                // Any failure while building or showing the menu is reported in a message box
                // rather than thrown.
                MessageBox.Show(exc.ToString());
            }
        }

        // The context menu event handler
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // if the container form has something set up to handle the event
                if (this.SplitButtonItemClick != null)
                    this.SplitButtonItemClick(sender, e.ClickedItem.Text);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            buttonDropDown = new Button();
            buttonGlyph = new Button();
            panel1 = new Panel();
            SuspendLayout();
            //
            // buttonDropDown
            //
            buttonDropDown.AutoEllipsis = true;
            buttonDropDown.Dock = DockStyle.Fill;
            buttonDropDown.FlatAppearance.BorderSize = 0;
            buttonDropDown.FlatStyle = FlatStyle.Flat;
            buttonDropDown.Location = new Point(0, 0);
            buttonDropDown.Name = "buttonDropDown";
            buttonDropDown.Size = new Size(120, 22);
            buttonDropDown.TabIndex = 0;
            buttonDropDown.UseVisualStyleBackColor = true;
            buttonDropDown.Click += new EventHandler(btnDropDown_Click);
            //
            // buttonGlyph
            //
            buttonGlyph.AutoEllipsis = true;
            buttonGlyph.Dock = DockStyle.Right;
            buttonGlyph.FlatAppearance.BorderSize = 0;
            buttonGlyph.FlatStyle = FlatStyle.Flat;
            buttonGlyph.Location = new Point(108, 0);
            buttonGlyph.Name = "buttonGlyph";
            buttonGlyph.Size = new Size(12, 22);
            buttonGlyph.TabIndex = 1;
            buttonGlyph.UseVisualStyleBackColor = true;
            buttonGlyph.Click += new EventHandler(buttonGlyph_Click);
            //
            // panel1
            //
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(120, 22);
            panel1.TabIndex = 2;
            //
            // SplitButton
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            panel1.Controls.Add(buttonGlyph);
            panel1.Controls.Add(buttonDropDown);
            Controls.Add(panel1);
            Name = "SplitButton";
            Size = new Size(120, 22);
            ResumeLayout(false);
        }

        #endregion
    }
}
