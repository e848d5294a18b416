/*
 * A group box that collapses to a fixed client height of 20 pixels when a small toggle image in
 * its top-left corner is clicked. It draws its own frame and caption. Colours come from
 * BaseColorSchemeFactory.current when one is set, and black, gray and white otherwise. m_FullSize
 * records the expanded size when the control is created and after each resize made while expanded.
 * Expanding restores RestoreSizeForCollapse if it was set, and m_FullSize if not. Each toggle
 * click changes IsCollapsed first and then raises CollapseBoxClickedEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	[ToolboxBitmap(typeof (CollapsibleGroupBox))]
	public class CollapsibleGroupBox : GroupBox
	{
        /// <summary>
        /// Client height the box shrinks to when collapsed. CollapsedHeight exposes it.
        /// </summary>
        private const int m_collapsedHeight = 20;
        /// <summary>
        /// Last expanded size, set in OnCreateControl and OnSizeChanged. It stays Empty until the
        /// control is created.
        /// </summary>
        private Size m_FullSize = Size.Empty;
        /// <summary>
        /// Hit area and drawing rectangle of the toggle image: 7 by 7 pixels at (8, 2). OnMouseUp
        /// and DrawToggleButton both use it, and DrawGroupBox uses its width to place the caption.
        /// </summary>
        private Rectangle m_toggleRect = new Rectangle(8, 2, 7, 7);
        private bool m_bResizingFromCollapse = false;
        private bool m_collapsed = false;        
        /// <summary>
        /// Both images are loaded by name in the constructor. DrawToggleButton shows Collapse while
        /// collapsed and Expand while expanded.
        /// </summary>
        private Image Expand;
        private Image Collapse;
        // delegate for our event to subscribe to
        public delegate void CollapseBoxClickedEventHandler(object sender);
        
        // the event itself - accepts CollapseBoxClickedEventHandler callback
        public event CollapseBoxClickedEventHandler CollapseBoxClickedEvent = null;

        private System.ComponentModel.IContainer components;


        public CollapsibleGroupBox()
		{
			InitializeComponent();
            Collapse = WinFormsIconManager.GetImage("CollapseSmall");
            Expand = WinFormsIconManager.GetImage("ExpandSmall");
        }

        #region Properties

        /// <summary>
        /// Height of the last expanded size, or 0 before the control is created.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FullHeight
        {
            get { return m_FullSize.Height; }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCollapsed
        {
            get { return m_collapsed; }
            set
            {
                 // The flag is stored before resizing so that OnSizeChanged sees the new state.
                 // When collapsing, the collapsed size is not recorded as m_FullSize. When
                 // expanding, the restored size is recorded.
                 m_collapsed = value;
                 if (!value)
                 {
                     // RestoreSizeForCollapse takes priority. If it is still Empty, the size
                     // recorded while expanded is used.
                     this.ClientSize = RestoreSizeForCollapse == Size.Empty ? m_FullSize : RestoreSizeForCollapse;
                 }
                 else
                 {
                     m_bResizingFromCollapse = true;
                     this.SuspendLayout();

                     // Keeps the current width and changes only the height.
                     this.ClientSize = new Size(ClientSize.Width, m_collapsedHeight);

                     this.ResumeLayout();
                 }

                 // Repaints so the toggle image matches the new state.
                 this.Invalidate();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CollapsedHeight
        {
            get { return m_collapsedHeight; }
        }

        /// <summary>
        /// Optional size to expand back to. While it is Size.Empty, expanding uses m_FullSize.
        /// </summary>
        public Size RestoreSizeForCollapse
        {
            get;
            set;
        }        

        #endregion

        #region Overrides
        /// <summary>
        /// A release inside the toggle rectangle toggles the box and is not passed to the base
        /// handler. A release anywhere else goes to the base handler as usual.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_toggleRect.Contains(e.Location))
            {
                ToggleCollapsed();
            }
            else
            {
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Replaces base painting completely. The frame and caption are drawn first, and the toggle
        /// image is drawn on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawGroupBox(e.Graphics);
			DrawToggleButton(e.Graphics);
        }


        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_FullSize = Size;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!IsCollapsed)
                m_FullSize = Size;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Draws the frame, blanks the top border behind the toggle and caption, and then draws the
        /// caption to the right of the toggle image.
        /// </summary>
        private void DrawGroupBox(Graphics g)
        {
            Rectangle tRect = new Rectangle(ClientRectangle.X, ClientRectangle.Y + 6, ClientRectangle.Width, ClientRectangle.Height - 6);

            DrawGroupBox(this, g, BaseColorSchemeFactory.current != null ? BaseColorSchemeFactory.current.ForeColor : Color.Black, BaseColorSchemeFactory.current != null ? BaseColorSchemeFactory.current.HairLineColor : Color.Gray, BaseColorSchemeFactory.current != null ? BaseColorSchemeFactory.current.PanelBackColor : Color.White);

            StringFormat format = new StringFormat();

            // Caption X is the left edge plus 8, plus the 7-pixel toggle width, plus 2. For a
            // client rectangle at X 0, that gives 17.
            int StringX = tRect.X + 8 + m_toggleRect.Width + 2;

            int StringWidth = (int)g.MeasureString(Text, Font).Width;
            
            // Clamped to at least 1 so an empty caption still gets a span to blank.
            StringWidth = (StringWidth < 1) ? 1 : StringWidth;

            int NewStringX = StringX + StringWidth + 1;

            // Draws a background-coloured line along y = 6 from StringX - 10 to StringX +
            // StringWidth + 6. With the caption at 17, this runs from 7, just left of the toggle,
            // to 6 pixels past the caption text.
            g.DrawLine(
                       BaseColorSchemeFactory.current != null ? new Pen(BaseColorSchemeFactory.current.PanelBackColor, SystemPens.Window.Width) : SystemPens.Window
                       , StringX - 10
                       , tRect.Y
                       , NewStringX + 5
                       , tRect.Y
                       );

            using (SolidBrush brush = new SolidBrush(BaseColorSchemeFactory.current != null ? BaseColorSchemeFactory.current.ForeColor : Color.Black))
            {
                g.DrawString(Text, new Font(Font, FontStyle.Regular), brush, StringX, 0);
            }
        }

        /// <summary>
        /// Clears the whole surface with backColor and then draws four border lines. The top line
        /// sits half the measured caption height down, so the caption is centred on it. The right
        /// and bottom edges are inset by one pixel so they stay inside the client area.
        /// </summary>
        private void DrawGroupBox(GroupBox box, Graphics g, Color textColor, Color borderColor, Color backColor)
        {
            if (box != null)
            {
                Brush textBrush = new SolidBrush(textColor);
                Pen borderPen = new Pen(new SolidBrush(borderColor));

                SizeF strSize = g.MeasureString(box.Text, box.Font);
                Rectangle rect = new Rectangle(box.ClientRectangle.X, box.ClientRectangle.Y + (int)(strSize.Height / 2), box.ClientRectangle.Width - 1, box.ClientRectangle.Height - (int)(strSize.Height / 2) - 1);
                
                // Clear text and border
                g.Clear(backColor); 

                StringFormat stringFormat = new StringFormat();
                stringFormat.Trimming = StringTrimming.EllipsisWord;

                string text = box.Text;
                // Drawing Border
               
                //Top
                g.DrawLine(borderPen, new Point(rect.X, rect.Y), new Point(rect.X + rect.Width, rect.Y));
                //Left
                g.DrawLine(borderPen, rect.Location, new Point(rect.X, rect.Y + rect.Height));
                //Right
                g.DrawLine(borderPen, new Point(rect.X + rect.Width, rect.Y), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                //Bottom
                g.DrawLine(borderPen, new Point(rect.X, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
            }
        }

		/// <summary>
		/// Draws nothing in design mode or when neither image was loaded.
		/// </summary>
		private void DrawToggleButton(Graphics g)
        {
            if (!DesignMode)
            {
                if (Collapse != null || Expand != null)
                {

                    if (IsCollapsed)
                    {
                        g.DrawImage(Collapse, m_toggleRect);
                    }
                    else
                    {
                        g.DrawImage(Expand, m_toggleRect);
                    }


                }
            }
        }

        /// <summary>
        /// The event fires after the state and size have changed, so handlers see the new
        /// IsCollapsed value.
        /// </summary>
        private void ToggleCollapsed()
        {
            IsCollapsed = !IsCollapsed;
            if (CollapseBoxClickedEvent != null)
            {
                CollapseBoxClickedEvent(this);
            }
        }

        private void HandleResize() 
        {
            if (!m_bResizingFromCollapse && !m_collapsed)
            {
                m_FullSize = Size;
            }

            m_bResizingFromCollapse = false;
        }

        # endregion

        #region Clean up code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollapsibleGroupBox));
            this.SuspendLayout();
			this.Name = "CollapsibleGroupBox";
			this.ResumeLayout(false);
		}
		#endregion

	}
}
