/*
 * Builds a search box from three child controls: an inner delayed text box that holds the text, a
 * gray label that shows InactiveText while the box is empty and unfocused, and an icon that clears
 * the text. Focus and text events of the inner box are routed into this control's OnGotFocus,
 * OnLostFocus and OnTextChanged. These switch between the placeholder and the editable box through
 * SetTextActive and set colours through SetActive. Text and TextChanged forward to the inner box.
 * IncreaseHeight switches between a tall layout with the icon and a compact one without it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    [DefaultProperty("Text")]
    [DefaultEvent("TextChanged")]
    public class SearchTextBox : TextBoxWithTimeDelay
    {
        const string DefaultInactiveText = "Search...";
        bool _increaseHeight = true;
        bool _active = false;
        /// <summary>
        /// True only during construction, which lets SetActive apply colours even when _active
        /// already equals the requested state.
        /// </summary>
        bool _isFirst;
        private Label searchOverlayLabel;
        private TextBoxWithTimeDelay searchText;
        public PictureBox searchImage;
        /// <summary>
        /// Static, so one ToolTip serves every SearchTextBox instance.
        /// </summary>
        private static ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// False gives a 13-pixel minimum height, children at y=2 and no icon; true gives 35
        /// pixels, y=10 and a visible icon. The current minimum width is kept either way.
        /// </summary>
        public bool IncreaseHeight 
        {
            get { return _increaseHeight; }
            set {
                _increaseHeight = value;
                if (!_increaseHeight)
                {
                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, 13);
                    this.searchText.Location = new System.Drawing.Point(2, 2);
                    this.searchOverlayLabel.Location = new System.Drawing.Point(2, 2);
                    this.searchImage.Visible = false;
                }
                else
                {
                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, 35);
                    this.searchText.Location = new System.Drawing.Point(2, 10);
                    this.searchOverlayLabel.Location = new System.Drawing.Point(2, 10);
                    this.searchImage.Visible = true;
                }
            }
        }
        /// <summary>
        /// Handlers are attached to the inner box, so they fire on each change to the typed text
        /// and receive the inner box as sender.
        /// </summary>
        public event EventHandler TextChanged
        {
            add
            {
                searchText.TextChanged += value;
            }
            remove
            {
                searchText.TextChanged -= value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "GradientInactiveCaption")]
        public Color HoverButtonColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "WindowText")]
        public Color ActiveForeColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Window")]
        public Color ActiveBackColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "GrayText")]
        public Color InactiveForeColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "InactiveBorder")]
        public Color InactiveBackColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Cursor), "IBeam")]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
            }
        }

        [Browsable(false)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        [Browsable(false)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(DefaultInactiveText)]
        public string InactiveText
        {
            get;
            set;
        }

        /// <summary>
        /// ActiveFont and Font both map to the base font; the inner box takes Font only once, in
        /// the constructor.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Font), "Helvetica, 9pt")]
        public Font ActiveFont
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Font), "Helvetica, 9pt")]
        public Font InactiveFont
        {
            get;
            set;
        }

        [Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [Category("Appearance")]
        public override string Text
        {
            get
            {
                return searchText.Text;
            }
            set
            {
                searchText.Text = value;
            }
        }

        /// <summary>
        /// Present text keeps the editable box shown and the active colours applied whatever the
        /// focus.
        /// </summary>
        protected bool TextEntered
        {
            get
            {
                return !String.IsNullOrEmpty(searchText.Text);
            }
        }

        public TextBoxWithTimeDelay SearchText
        {
            get
            {
                return this.searchText;
            }
        }


        /// <summary>
        /// Colours, InactiveFont and InactiveText are set before InitializeComponent and pushed
        /// into the label once it exists. The two Set calls then apply the inactive state, which
        /// SetActive forces through while _isFirst is set.
        /// </summary>
        public SearchTextBox()
        {
            HoverButtonColor = SystemColors.GradientInactiveCaption;
            ActiveBackColor = SystemColors.Window;
            ActiveForeColor = SystemColors.WindowText;
            InactiveBackColor = SystemColors.InactiveBorder;
            InactiveForeColor = SystemColors.GrayText;
            _isFirst = true;
            this.InactiveFont = new Font(Font, FontStyle.Regular);
            this.InactiveText = DefaultInactiveText;
            this.InitializeComponent();
            this.searchOverlayLabel.Font = this.InactiveFont;
            this.searchOverlayLabel.Text = this.InactiveText;
            this.searchText.Font = Font;

            this._active = false;
            this.SetTextActive(false);
            this.SetActive(false);
            SetIconTooltip();

            this.ShortcutsEnabled = true;
            this._isFirst = false;
        }

        void SetActive(bool value)
        {
            // Entered text always counts as active; the early return skips repeated colour changes
            // except during construction.
            if (this.TextEntered) value = true;

            if (!this._isFirst && this._active == value) return;
            // Setting ForeColor runs OnForeColorChanged, which copies the colour to the inner box.
            this.ForeColor = value ? this.ActiveForeColor : this.InactiveForeColor;
            this._active = value;
        }

        void SetTextActive(bool value)
        {
            // Only one of label and inner box is visible at a time; e.g. an unfocused box that
            // holds text keeps showing the text.
            bool active = value || this.TextEntered;
            this.searchOverlayLabel.Visible = !active;
            this.searchText.Visible = active;
            // Activating moves keyboard focus into the inner box unless it already has it.
            if (value && !searchText.Focused)
            {
                searchText.Select();
            }
        }




        protected override void OnGotFocus(EventArgs e)
        {
            this.SetTextActive(true);
            this.SetActive(true);
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // When focus has moved from this control into the inner box, nothing is deactivated
            // and the base handler is not called.
            if (this.searchText.Focused) return;
            this.SetTextActive(false);
            this.SetActive(false);
            base.OnLostFocus(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Focusing the control runs OnGotFocus, which then moves focus into the inner box.
            Select();
            base.OnClick(e);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            this.searchText.ForeColor = this.ForeColor;
            base.OnForeColorChanged(e);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
        }


        protected override void OnTextChanged(EventArgs e)
        {
            if (IncreaseHeight)
            {
                this.searchImage.Visible = true;
                // The icon shows the Search image when there is text and InActiveSearch otherwise,
                // scaled to 20x20.
                this.searchImage.Image = TextEntered ? WinFormsIconManager.GetImage("Search") : WinFormsIconManager.GetImage("InActiveSearch");
                this.searchImage.Image = WinFormsIconManager.ResizeImage(searchImage.Image, 20, 20);
            }
            else
            {
                this.searchImage.Visible = false;
            }
            
            // The size is reset on every change, whichever layout is active.
            this.searchImage.Size = new Size(23, 20);
            SetIconTooltip();
            // Visibility and colours follow the inner box's focus, while TextEntered keeps typed
            // text visible when the box is unfocused.
            this.SetTextActive(this.searchText.Focused);
            this.SetActive(this.searchText.Focused);
            base.OnTextChanged(e);
        }

        void SetIconTooltip()
        {
            _toolTip.SetToolTip(searchImage, TextEntered ? "Clear Search" : "Search");
        }

        private void searchImage_Click(object sender, EventArgs e)
        {
            // Acts only when there is text. Clearing raises TextChanged, and the lost-focus path
            // then restores the placeholder unless the inner box still holds focus.
            if (TextEntered)
            {
                this.searchText.ResetText();
                OnLostFocus(EventArgs.Empty);
            }
        }



        /// <summary>
        /// These three handlers forward inner-box events to this control's overrides, so the same
        /// state logic serves both controls.
        /// </summary>
        private void searchText_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        private void searchText_LostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        private void searchText_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // InactiveFont is created by the constructor, so this control disposes it.
                this.InactiveFont.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions match the tall layout (y=10, 35-pixel height) that IncreaseHeight true gives;
        /// the label's Click goes to the focus handler, so clicking the placeholder starts editing.
        /// </summary>
        private void InitializeComponent()
        {
            this.searchOverlayLabel = new System.Windows.Forms.Label();
            this.searchText = new TextBoxWithTimeDelay();
            this.searchImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.searchImage)).BeginInit();
            this.SuspendLayout();
            this.BorderStyle = BorderStyle.None;
            // 
            // searchOverlayLabel
            // 
            this.searchOverlayLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left))));
            this.searchOverlayLabel.AutoSize = true;
            this.searchOverlayLabel.Location = new System.Drawing.Point(2, 10);
            this.searchOverlayLabel.Margin = new System.Windows.Forms.Padding(0);
            this.searchOverlayLabel.Name = "searchOverlayLabel";
            this.searchOverlayLabel.Size = new System.Drawing.Size(0, 13);
            this.searchOverlayLabel.TabIndex = 0;
            this.searchOverlayLabel.MouseEnter += new System.EventHandler(this.searchImage_Click);
            this.searchOverlayLabel.Click += new System.EventHandler(this.searchText_GotFocus);
            this.searchOverlayLabel.ForeColor = System.Drawing.Color.Gray;
            // 
            // searchText 
            // 
            this.searchText.Anchor=((AnchorStyles)(((AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
            |System.Windows.Forms.AnchorStyles.Left)|System.Windows.Forms.AnchorStyles.Right));
            this.searchText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchText.Location = new System.Drawing.Point(2, 10);
            this.searchText.Margin = new System.Windows.Forms.Padding(0);
            this.searchText.Name = "searchText";
            this.searchText.Size = new System.Drawing.Size(110, 13);
            this.searchText.TabIndex = 0;
            this.searchText.TabStop = false;
            this.searchText.TextChanged += new System.EventHandler(this.searchText_TextChanged);
            this.searchText.GotFocus += new System.EventHandler(this.searchText_GotFocus);
            this.searchText.LostFocus+=new EventHandler(this.searchText_LostFocus);
            this.searchText.ForeColor = System.Drawing.Color.Gray;
            // 
            // searchImage
            // 
            this.searchImage.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.searchImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchImage.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.searchImage.Image = WinFormsIconManager.ResizeImage(WinFormsIconManager.GetImage("InActiveSearch"),20,20);
            this.searchImage.Location = new System.Drawing.Point(120, 5);
            this.searchImage.Margin = new System.Windows.Forms.Padding(0);
            this.searchImage.Name = "searchImage";
            this.searchImage.Size = new System.Drawing.Size(23, 20);
            this.searchImage.TabIndex = 1;
            this.searchImage.TabStop = false;
            this.searchImage.Click += new System.EventHandler(this.searchImage_Click);
            this.BackColor = System.Drawing.SystemColors.Window;
            // 
            // SearchTextBox 
            // 
            this.Controls.Add(this.searchOverlayLabel);
            this.Controls.Add(this.searchText);
            this.Controls.Add(this.searchImage);
            this.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.Name = "SearchTextBox";
            this.Size = new System.Drawing.Size(150, 35);
            ((System.ComponentModel.ISupportInitialize)(this.searchImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

}
