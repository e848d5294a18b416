/*
 * Serves as the base window for the application's forms. Every instance registers itself in a
 * static list until disposed. Its Load handler runs a fixed sequence: optional layout formatting,
 * string localisation, right-to-left mirroring, the ApplyTheme hook, then colour-scheme painting.
 * Colouring walks the control tree recursively, takes every colour from
 * BaseColorSchemeFactory.current, and hooks paint and mouse-wheel handlers onto group boxes and
 * combo boxes. Group boxes are then drawn by DrawGroupBox, which measures the caption to cut a gap
 * in the top border. The theme value is static, so setting it through one form changes what every
 * form reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{

    public class BaseForm : Form, ISkinnable
    {
        /// <summary>
        /// This class adds each instance to this list and removes it when the instance is disposed.
        /// </summary>
        public static List<BaseForm> ListForm=new List<BaseForm>();
        public bool HasfileMenu;
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.HelpProvider helpProvider;
        public virtual bool ApplyControlFormatting { get; set; }

        /// <summary>
        /// This backing field is static, so the theme is shared by every BaseForm even though the
        /// property is per instance.
        /// </summary>
        private static VisualThemes _visualColorSchemaType;

       

        public VisualThemes VisualColorSchemaType
        {
            get => _visualColorSchemaType;
            set
            {
                _visualColorSchemaType = value;
                // Only this instance's ApplyTheme runs; other open forms keep their look until
                // their own ApplyTheme is called.
                ApplyTheme();
            }
        }
        /// <summary>
        /// Empty hook for derived forms. It runs from the property setter, and once more during
        /// Load after localisation and mirroring and before the scheme colours are applied.
        /// </summary>
        public  virtual void ApplyTheme()
        {   
        }
        public static Color BackgroundColor,BackgroundColor2,HairLineColor;
        public bool IncludeTitleBar=true;

        public bool AllowSkinning { get; set; } = true;

        /// <summary>
        /// In right-to-left cultures, RightToLeft and RightToLeftLayout are set here, before a
        /// derived constructor adds its controls. Moving child positions happens later, in Load.
        /// </summary>
        public BaseForm()
        {
            InitializeComponent();
            if (Localizable.RTL)
            {
                this.RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
            }

            Load += BaseForm_Load;
            // Pairs with the removal in Dispose(true), so the list holds a form from construction
            // until disposal.
            if (!ListForm.Contains(this))
            {  
                ListForm.Add(this);
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        /// <summary>
        /// Resolved through JaldaLinContext on every access, so a change of the current server is
        /// seen without re-creating the form.
        /// </summary>
        protected ITransferServerProxy Server => JaldaLinContext.Servers.Current;
        protected ITransferServerProxyAsync ServerAsync => JaldaLinContext.Servers.CurrentAsync;
        /// <summary>
        /// Restyles C according to its type, then gives each direct child the scheme's panel back
        /// colour and fore colour and recurses into it, so the whole subtree below C is visited.
        /// C's own colours are left to the caller, as Load does for the form.
        /// BaseColorSchemeFactory.current is read without a null check, so a scheme must be set
        /// before this is called.
        /// </summary>
        public void ApplyOnChildControls(Control C)
        {
            C.Refresh();
            if (C is Panel)
            {
                Panel p = (Panel)C;
                
                p.BorderStyle = BorderStyle.None;
            }
            else if (C is GroupBox)
            {
                GroupBox gp = (GroupBox)C;
                // The handler clears the box and redraws its caption and frame in scheme colours,
                // painting over the standard look.
                gp.Paint += groupBox1_Paint;
            }
            else if (C is ComboBox)
            {
                ComboBox cb = (ComboBox)C;
                // Swallows wheel input so that scrolling over a combo box does not change its
                // selection.
                cb.MouseWheel += Cb1_MouseWheel;
            }
            else if (C is CollapsibleGroupBox)
            {
                CollapsibleGroupBox gp = (CollapsibleGroupBox)C;
                gp.Paint += groupBox1_Paint;
            }
            else if (C is TextBox)
            {
                TextBox txtbx = (TextBox)C;
                // Search boxes take the panel colour; IncreaseHeight only decides whether the
                // border is none or a single line.
                if (C is SearchTextBox)
                {
                    if (((SearchTextBox)C).IncreaseHeight)
                    {
                        txtbx.BorderStyle = BorderStyle.None;
                        txtbx.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                    }
                    else
                    {
                        txtbx.BorderStyle = BorderStyle.FixedSingle;
                        txtbx.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                    }
                }
                else txtbx.BackColor = BaseColorSchemeFactory.current.BackgroundColor2;
            }
            else
            {
                // Buttons become flat with a one-pixel hairline border. UseVisualStyleBackColor
                // must be false, or the visual style would paint over BackColor.
                if (C is Button)
                {
                    Button btn = (Button)C;
                    btn.FlatStyle = FlatStyle.Flat;
                    btn.FlatAppearance.BorderSize = 1;
                    btn.UseVisualStyleBackColor = false;
                    btn.FlatAppearance.BorderColor = BaseColorSchemeFactory.current.HairLineColor;
                    btn.BackColor = BaseColorSchemeFactory.current.BackgroundColor;
                    
                    
                }
            }


            // A SearchTextBox's inner controls are coloured but not passed through the type-based
            // branches or descended into.
            if (!(C is SearchTextBox))
            {
                foreach (Control C1 in C.Controls)
                {
                    C1.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                    C1.ForeColor = BaseColorSchemeFactory.current.ForeColor;
                    ApplyOnChildControls(C1);
                }
            }
            else
            {
                foreach (Control C1 in C.Controls)
                {
                    
                    C1.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                    C1.ForeColor = BaseColorSchemeFactory.current.ForeColor;
                }
            }
            
           
        }
        /// <summary>
        /// WinForms raises MouseWheel with HandledMouseEventArgs, so the cast holds; setting
        /// Handled stops the default wheel handling that scrolls the items.
        /// </summary>
        void Cb1_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }
        /// <summary>
        /// Draws a solid hairline border along the clip rectangle of the paint event.
        /// </summary>
        void C2_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, e.ClipRectangle, BaseColorSchemeFactory.current.HairLineColor, ButtonBorderStyle.Solid);
        }
        void groupBox1_Paint(object sender, PaintEventArgs e)
        {
                
            
            
            // The as cast yields null when the sender is not a GroupBox, and DrawGroupBox then
            // draws nothing.
            GroupBox box = sender as GroupBox;
            DrawGroupBox(box, e.Graphics, BaseColorSchemeFactory.current.ForeColor, BaseColorSchemeFactory.current.HairLineColor, BaseColorSchemeFactory.current.PanelBackColor);
    
        }
        /// <summary>
        /// Clears the box to backColor, draws the caption at Padding.Left, and draws a frame whose
        /// top edge runs through the caption's vertical middle. With a caption 20 pixels high, the
        /// frame starts 10 pixels down and is 11 pixels shorter than the client area. The width is
        /// reduced by one so the right line stays inside.
        /// </summary>
        void DrawGroupBox(GroupBox box,Graphics g, Color textColor, Color borderColor,Color backColor)
        {
            if (box != null)
            {
                using Brush textBrush = new SolidBrush(textColor);
                using Brush borderBrush = new SolidBrush(borderColor);
                using Pen borderPen = new Pen(borderBrush);
                SizeF strSize = g.MeasureString(box.Text, box.Font);
                string displayString = box.Text;
                // Drops the last word until the measured width fits the client width; text without
                // a space is cut to an empty string. The final strSize sets both the frame offset
                // and the width of the gap in the top border.
                while ((int)strSize.Width > box.ClientRectangle.Width)
                {
                    int x = displayString.LastIndexOf(" ");
                    if (x < 0) x = 0;
                    displayString = displayString.Substring(0, x);
                    strSize = g.MeasureString(displayString, box.Font);
                }
                Rectangle rect = new Rectangle(box.ClientRectangle.X,
                                               box.ClientRectangle.Y + (int)(strSize.Height / 2),
                                               box.ClientRectangle.Width - 1,
                                               box.ClientRectangle.Height - (int)(strSize.Height / 2) - 1);

                g.Clear(backColor);
                using StringFormat sf = new StringFormat();
                // Captions too wide for the layout rectangle are cut at a word boundary with an
                // ellipsis.
                sf.Trimming = StringTrimming.EllipsisWord;
                string stringToWrite = box.Text;
                if (!string.IsNullOrWhiteSpace(box.Text))
                {
                    
                    using Font captionFont = new Font(this.Font, FontStyle.Regular);
                    // The layout rectangle starts at Padding.Left, spans the box width and is 500
                    // pixels tall, so in practice only the width limits the text.
                    g.DrawString(stringToWrite, captionFont, textBrush, new RectangleF(box.Padding.Left , 0, box.Width, 500), sf);
                    g.DrawLine(borderPen, rect.Location, new Point(rect.X, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X + rect.Width, rect.Y), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    // The top edge is drawn in two pieces around the caption. With Padding.Left 3
                    // and a measured width of 60, the line stops at X+3 and resumes at X+68, 5
                    // pixels past the text.
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y), new Point(rect.X + box.Padding.Left, rect.Y));
                    g.DrawLine(borderPen, new Point(rect.X + box.Padding.Left + (int)(strSize.Width) + 5, rect.Y), new Point(rect.X + rect.Width, rect.Y));
        
                }
                else
                {
                    g.DrawLine(borderPen, rect.Location, new Point(rect.X, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X + rect.Width, rect.Y), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    // Without a caption, the top edge is one unbroken line.
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y), new Point(rect.X + rect.Width, rect.Y));
                    
                }
                
            }
        }
        void BaseForm_SizeChanged(object sender, EventArgs e)
        {
            
        }
     
        /// <summary>
        /// Does nothing when AllowSkinning is false; otherwise hands the whole form to
        /// ControlSkinner.
        /// </summary>
        public void SkinControl()
        {
            if (!AllowSkinning)
            {
                return;
            }
            ControlSkinner.SkinControl(this);
        }

        /// <summary>
        /// Order matters. Layout formatting runs first, so mirroring sees the formatted positions.
        /// ApplyTheme runs before the scheme colours, and the form's BackColor and ForeColor are
        /// then set from the scheme, replacing whatever ApplyTheme gave the form itself. Scheme
        /// colouring is skipped when no scheme is current.
        /// </summary>
        void BaseForm_Load(object sender, EventArgs e)
        {     
            if (DesignMode)
                return;

            if (ApplyControlFormatting)
            {
                ControlFormatterHelper controlFormatterHelper = new ControlFormatterHelper();
                controlFormatterHelper.ApplyLayoutFormatting(this);
            }
            LocalizeStrings();
            SetRightToLeftForm(this);
            ApplyTheme();
            if (!DesignMode && (BaseColorSchemeFactory.current != null ))
            {
                this.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                this.ForeColor = BaseColorSchemeFactory.current.ForeColor;
                ApplyOnChildControls(this);
            }

        }

        /// <summary>
        /// The form's own direct children keep their Left, because SetRightToLeft only moves the
        /// children of Panel, GroupBox and TabPage containers.
        /// </summary>
        protected virtual void SetRightToLeftForm(Form form)
        {
            if (!Localizable.RTL)
                return;

            foreach (Control control in form.Controls)
            {
                SetRightToLeft(control);
            }
        }

        /// <summary>
        /// Recurses first, so the deepest containers are mirrored before their parents. Each child
        /// of a Panel, GroupBox or TabPage (but not a TableLayoutPanel) has its Left reflected
        /// across the container width. For example, in a container 400 wide, a child at Left 20 and
        /// 100 wide moves to 400 - 120 = 280. A second call moves children back.
        /// </summary>
        protected virtual void SetRightToLeft(Control control)
        {

            foreach (Control childControl in control.Controls)
            {
                SetRightToLeft(childControl);
            }
            
              

                if (control is Panel || control is GroupBox || control is TabPage)
                {
                    if (control is not TableLayoutPanel)
                    for (int i = 0; i < control.Controls.Count; i++)
                    {
                        control.Controls[i].Left = control.Width - (control.Controls[i].Left + control.Controls[i].Width);
                    }
                }
        }

        /// <summary>
        /// After closing, follows the Owner chain to the topmost owning form and focuses it, so
        /// focus lands on the root window rather than an intermediate owner.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            var owner = this.Owner;

            if (owner != null)
            {
                while (owner.Owner != null)
                {
                    owner = owner.Owner;
                }

                owner.Focus();
            }
        }

        /// <summary>
        /// Mirrors X across the parent width and keeps Y: a parent 400 wide and a child 100 wide at
        /// X 20 give X 280.
        /// </summary>
        private Point CalculateRTL(Point currentPoint, Size parentSize, Size currentSize)
        {
            return new Point(parentSize.Width - currentSize.Width - currentPoint.X, currentPoint.Y);
        }

        /// <summary>
        /// Empty hook for derived forms to set their texts; Load calls it before mirroring and
        /// theming.
        /// </summary>
        protected virtual void LocalizeStrings()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Removing the instance here keeps ListForm to forms that are not yet disposed.
                ListForm.Remove(this);
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the help provider, points it at a compiled HTML help file and turns on topic
        /// help for the form. Font-based autoscaling uses 9 by 20 as the design-time base.
        /// </summary>
        private void InitializeComponent()
        {
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.SuspendLayout();
            // 
            // helpProvider
            // 
            this.helpProvider.HelpNamespace = "Lorlavia.chm";
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(438, 409);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "BaseForm";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "BaseForm";
            this.ResumeLayout(false);

        }
        
    }
}
