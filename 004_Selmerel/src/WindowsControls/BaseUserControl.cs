/*
 * Gives user controls the same load-time treatment as BaseForm. Each instance registers in a
 * static list until disposed. On Load it runs optional layout formatting, right-to-left
 * adjustment, string localisation and colour-scheme painting, with the same type-based restyling
 * and custom group-box drawing. It differs in three ways: it detects design mode from the host
 * executable path, it mirrors children with CalculateRTL and re-anchors them to the right, and it
 * moves focus out of a focused combo box on mouse wheel. On disposal it calls Clean on every
 * ICleanable descendant before leaving the list, and HandleServerException turns connection
 * failures into one localised message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using Selmerel.Core;

using Selmerel.Localization;
using System.Resources;

namespace Selmerel.WindowsControls
{
    public class BaseUserControl : UserControl, ISkinnable
    {
        /// <summary>
        /// This class adds each instance to this list and removes it when the instance is disposed.
        /// </summary>
        public static List<BaseUserControl> ListUserControls=new List<BaseUserControl>();
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.HelpProvider helpProvider;
        /// <summary>
        /// Ticks every 1000 ms once started. It is owned by components and so is disposed with it;
        /// InitializeComponent does not start it.
        /// </summary>
        protected System.Windows.Forms.Timer Timer;
        public virtual bool ApplyControlFormatting { get; set; }
        /// <summary>
        /// Static switch shared by all user controls; when false, SetRightToLeft returns at once
        /// even in right-to-left cultures.
        /// </summary>
        public static bool CheckRTL { get; set; } = true;

        /// <summary>
        /// Both proxies are resolved on every access, so the current server is read afresh each
        /// time.
        /// </summary>
        public ITransferServerProxy Server => JaldaLinContext.Servers.Current;
        public ITransferServerProxyAsync ServerAsync => JaldaLinContext.Servers.CurrentAsync;

        public virtual bool AllowSkinning { get; set; } = true;

        public BaseUserControl()
        {
            
            InitializeComponent();
            // The Load handler is attached in InitializeComponent, not here.
            MouseWheel += BaseUserControl_MouseWheel;
            if (!ListUserControls.Contains(this))
            {
                ListUserControls.Add(this);
                
            }
        }
     
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Clears the box to the panel colour and draws only its caption at the top left, with no
        /// frame.
        /// </summary>
        private void PaintBorderlessGroupBox(object sender, PaintEventArgs p)
        {
            var box = (GroupBox) sender;
            p.Graphics.Clear(BaseColorSchemeFactory.current.PanelBackColor);
            p.Graphics.DrawString(box.Text, box.Font, new SolidBrush(BaseColorSchemeFactory.current.ForeColor), 0, 0);
        }
        /// <summary>
        /// Same restyling walk as BaseForm.ApplyOnChildControls, without the initial Refresh.
        /// Children get the panel and fore colours before recursion, and a SearchTextBox's children
        /// are coloured but not visited further.
        /// </summary>
        public void ApplyOnChildControls(Control C)
        {
            if (C is Panel)
            {
                Panel p = (Panel)C;
                p.BorderStyle = BorderStyle.None;
            }
            else if (C is GroupBox)
            {
                GroupBox gp = (GroupBox)C;
                // The handler paints over the standard frame via DrawGroupBox.
                gp.Paint += groupBox1_Paint;
            }
            else if (C is ComboBox)
            {
                ComboBox cb = (ComboBox)C;
                // The handler marks wheel events handled, so scrolling leaves the selection
                // unchanged.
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
                // Flat style needs UseVisualStyleBackColor false for BackColor to show.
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
        /// The cast relies on WinForms passing HandledMouseEventArgs for wheel events.
        /// </summary>
        void Cb1_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }
        void C2_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, e.ClipRectangle, BaseColorSchemeFactory.current.HairLineColor, ButtonBorderStyle.Solid);
        }
        void groupBox1_Paint(object sender, PaintEventArgs e)
        {
            GroupBox box = sender as GroupBox;
            DrawGroupBox(box, e.Graphics, BaseColorSchemeFactory.current.ForeColor, BaseColorSchemeFactory.current.HairLineColor, BaseColorSchemeFactory.current.PanelBackColor);
    
        }
        /// <summary>
        /// Draws like BaseForm.DrawGroupBox: the frame's top edge passes through the caption's
        /// vertical middle, and the caption font is built from this control's Font.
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
                // Drops trailing words until the caption fits; the final width sizes the gap in
                // the top border.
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
                sf.Trimming = StringTrimming.EllipsisWord;
                string stringToWrite = box.Text;
                if (!string.IsNullOrWhiteSpace(box.Text))
                {
                    
                    using Font captionFont = new Font(this.Font, FontStyle.Regular);
                    g.DrawString(stringToWrite, captionFont, textBrush, new RectangleF(box.Padding.Left , 0, box.Width, 500), sf);
                    g.DrawLine(borderPen, rect.Location, new Point(rect.X, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X + rect.Width, rect.Y), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y), new Point(rect.X + box.Padding.Left, rect.Y));
                    // With Padding.Left 3 and text 60 wide, the top line resumes at X+68.
                    g.DrawLine(borderPen, new Point(rect.X + box.Padding.Left + (int)(strSize.Width) + 5, rect.Y), new Point(rect.X + rect.Width, rect.Y));
        
                }
                else
                {
                    g.DrawLine(borderPen, rect.Location, new Point(rect.X, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X + rect.Width, rect.Y), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                    g.DrawLine(borderPen, new Point(rect.X, rect.Y), new Point(rect.X + rect.Width, rect.Y));
                    
                }
                
            }
        }

        /// <summary>
        /// When a focused combo box is active and the wheel turns over this control, a Tab key is
        /// sent, moving focus to the next control.
        /// </summary>
        void BaseUserControl_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.ActiveControl is ComboBox && ((ComboBox)this.ActiveControl).Focused)
                SendKeys.Send("{TAB}");

        }
        /// <summary>
        /// Unlike BaseForm, mirroring runs before LocalizeStrings and there is no ApplyTheme step.
        /// Scheme colours are applied without checking BaseColorSchemeFactory.current, so a scheme
        /// must be set before any user control loads.
        /// </summary>
        void BaseUserControl_Load(object sender, EventArgs e)
        {

            if (DesignMode)
                return;

            if (ApplyControlFormatting)
            {
                ControlFormatterHelper controlFormatterHelper = new ControlFormatterHelper();
                controlFormatterHelper.ApplyLayoutFormatting(this);
            }
            SetRightToLeft(this);
            LocalizeStrings();
            
            if (!DesignMode)
            {

                this.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                this.ForeColor = BaseColorSchemeFactory.current.ForeColor;
                ApplyOnChildControls(this);
            }
        }
        /// <summary>
        /// True only when the running executable's path ends in devenv.exe, regardless of the
        /// component's Site. Because it uses new rather than override, code reading DesignMode
        /// through a base-class reference gets the inherited value.
        /// </summary>
        public new bool DesignMode => Application.ExecutablePath.EndsWith(@"\devenv.exe");
        /// <summary>
        /// Derived controls override this to set their texts; this version reads the help file name
        /// from localised resources.
        /// </summary>
        protected virtual void LocalizeStrings()
        {
            helpProvider.HelpNamespace = Localizable.Controls.BaseUserControl_helpProvider_HelpNamespace;
            helpProvider.HelpNamespace = Localizable.Controls.BaseUserControl_helpProvider_HelpNamespace1;

        }
        /// <summary>
        /// Looks only one level into InnerException and matches by simple type name. An
        /// HttpRequestException or SocketException there shows the not-connected message; anything
        /// else shows the exception itself. ex must not be null.
        /// </summary>
        public static void HandleServerException(Exception ex)
        {
            if (ex.InnerException?.GetType()?.Name == "HttpRequestException" ||
                ex.InnerException?.GetType()?.Name == "SocketException")
            {
                InfoBox.ShowError(Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
            }
            else
            {
                InfoBox.ShowError(ex);
            }
        }

        protected delegate void RefreshViewDelegate();

        /// <summary>
        /// Does nothing unless the culture is right-to-left and CheckRTL is set. Otherwise it
        /// switches every control except a WebBrowser to right-to-left, and mirrors the children of
        /// each Panel or GroupBox that is not a TableLayoutPanel; TabPage is not among the
        /// containers handled here.
        /// </summary>
        protected virtual void SetRightToLeft(Control control)
        {
            if (!Localizable.RTL || !CheckRTL)
                return;

            if(control is not WebBrowser)
                control.RightToLeft = RightToLeft.Yes;

            if (control is Panel || control is GroupBox)
            {
                if (control is not TableLayoutPanel)
                {
                    foreach (Control c in control.Controls)
                    {
                        // For example, a child 100 wide at X 20 inside a container 400 wide moves
                        // to X 280.
                        c.Location = CalculateRTL(c.Location, control.Size, c.Size);
                        // Anchoring to the top right keeps the mirrored distance from the right
                        // edge when the container resizes.
                        c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    }
                }
            }

            // Recursion follows the move, so each level is mirrored in its own container's
            // coordinates, parents before children.
            foreach (Control c in control.Controls)
            {
                SetRightToLeft(c);
            }
        }

        /// <summary>
        /// Reflects X across the parent width and keeps Y; parentSize 400, currentSize 100 and X 20
        /// give X 280.
        /// </summary>
        private Point CalculateRTL(Point currentPoint, Size parentSize, Size currentSize)
        {
            return new Point(parentSize.Width - currentSize.Width - currentPoint.X, currentPoint.Y);
        }

        /// <summary>
        /// Depth-first over the descendants: each ICleanable child is cleaned before its own
        /// children. The control passed in is not cleaned itself.
        /// </summary>
        public static void CleanAll(Control control)
        {
            foreach (Control childControl in control.Controls)
            {
                if (childControl is ICleanable cleanableControl)
                {
                    cleanableControl.Clean();
                }

                CleanAll(childControl);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                // Descendants are cleaned while still attached, before base.Dispose takes the
                // control tree down.
                CleanAll(this);
                ListUserControls.Remove(this);
            }

            base.Dispose(disposing);
        }

        public void SkinControl()
        {
            if (!AllowSkinning)
            {
                return;
            }
            ControlSkinner.SkinControl(this);
        }
        /// <summary>
        /// Builds the help provider and the one-second timer, turns on AutoScroll and wires the
        /// Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.Timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // helpProvider
            // 
            this.helpProvider.HelpNamespace = "Lorlavia.chm";
            // 
            // BaseUserControl
            // 
            this.Timer.Interval = 1000;
            this.AutoScroll = true;
            this.Name = "BaseUserControl";
            this.Load += BaseUserControl_Load;
            this.ResumeLayout(false);

        }
    }
}
