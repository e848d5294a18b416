/*
 * Draws a titled panel with rounded corners. Each background paint fills the whole rounded outline
 * in the header color and strokes its border. A title label sits on top, and a child
 * RoundedRectangle from y=28 downward forms the body. The corner radius, body color and border
 * color setters update both a backing field and the child, so the painted header and the body
 * match; the header color is read only at paint time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class RoundedPanel : BaseUserControl
    {
        #region Constructors

        public RoundedPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the child control does not exist before it
            // runs.
            roundedRectangle1.AllowSkinning = false;
        }

        #endregion

        #region Properties

        public int CornerRadius
        {
            get => _CornerRadius;
            set
            {
                _CornerRadius = value;
                roundedRectangle1.CornerRadius = value;
            }
        }

        public Color HeaderFillColor
        {
            get => _HeaderFillColor;
            // Not forwarded to the child and does not trigger a repaint, so a new value appears on
            // the next background paint.
            set => _HeaderFillColor = value;
        }

        public Color BodyFillColor
        {
            get => _BodyFillColor;
            set
            {
                _BodyFillColor = value;
                roundedRectangle1.FillColor = value;
            }
        }

        public Color TitleColor
        {
            get => labelTitle.ForeColor;
            set => labelTitle.ForeColor = value;
        }

        public Font TitleFont
        {
            get => labelTitle.Font;
            set => labelTitle.Font = value;
        }

        public string Title
        {
            get => labelTitle.Text;
            set => labelTitle.Text = value;
        }

        public Color BorderColor
        {
            get => _BorderColor;
            set
            {
                _BorderColor = value;
                roundedRectangle1.BorderColor = value;
            }
        }

        public override bool AllowSkinning
        {
            get => false;
            set => base.AllowSkinning = value;
        }

        #endregion

        #region Overrides

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            roundedRectangle1.Width = Width;
            // With the default 253x234 size and the child at y=28, the body height is
            // 234-28-2=204, which leaves a 2-pixel strip at the bottom.
            roundedRectangle1.Height = Height - roundedRectangle1.Location.Y - 2;
        }

        private void RoundedPanel_Load(object sender, EventArgs e)
        {
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Forced on every paint so that pixels outside the rounded path show whatever lies
            // behind the control.
            BackColor = Color.Transparent;
            base.OnPaintBackground(e);
            var g = e.Graphics;

            // Shrinking by one pixel keeps the right and bottom edges of the 1-pixel border inside
            // the client area; for 253x234 the path spans 0..252 by 0..233.
            var rect = new Rectangle(Point.Empty, new Size(Width - 1, Height - 1));

            using (var path = CreateRoundedRectanglePath(rect, CornerRadius))
            {
                // The path is still built for an empty or negative size, but nothing is filled or
                // drawn.
                if (rect.Width > 0 && rect.Height > 0)
                {
                    using (Brush brush = new SolidBrush(HeaderFillColor))
                    {
                        g.FillPath(brush, path);
                    }

                    using (var pen = new Pen(BorderColor))
                    {
                        g.DrawPath(pen, path);
                    }
                }
            }
        }

        /// <summary>
        /// Traces the outline clockwise from the top-left corner. Each corner arc sits in a square
        /// of side 2*cornerRadius, so a radius of 20 gives a 40x40 box at (0,0) for the first arc.
        /// Successive AddArc and AddLine calls join into one figure, and CloseFigure links the last
        /// point back to the first.
        /// </summary>
        internal static GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius)
        {
            var path = new GraphicsPath();
            path.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            path.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            path.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            path.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
            path.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
            path.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
            path.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
            path.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            path.CloseFigure();
            return path;
        }


        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Overwrites whatever Title holds with the localized resource string.
            labelTitle.Text = Localizable.Controls.RoundedPanel_labelTitle_Text;
        }

        #endregion

        #region Dispose handler

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Auto generated codes

        /// <summary>
        /// The label occupies roughly y=1..26 and the body starts at y=28, the offset that
        /// OnClientSizeChanged subtracts.
        /// </summary>
        private void InitializeComponent()
        {
            labelTitle = new Label();
            roundedRectangle1 = new RoundedRectangle();
            SuspendLayout();
            // 
            // labelTitle
            // 
            labelTitle.AutoEllipsis = true;
            labelTitle.Font = new Font("Arial", 12.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelTitle.ForeColor = Color.Black;
            labelTitle.Location = new Point(8, 1);
            labelTitle.Name = "labelTitle";
            labelTitle.Padding = new Padding(0, 3, 0, 0);
            labelTitle.Size = new Size(229, 25);
            labelTitle.TabIndex = 0;
            labelTitle.Text = "Title";
            // 
            // roundedRectangle1
            // 
            roundedRectangle1.BackColor = Color.Transparent;
            roundedRectangle1.BackgroundImageLayout = ImageLayout.None;
            roundedRectangle1.BorderColor = Color.FromArgb(153, 153, 153);
            roundedRectangle1.CornerRadius = 20;
            roundedRectangle1.FillColor = Color.White;
            roundedRectangle1.Location = new Point(0, 28);
            roundedRectangle1.Name = "roundedRectangle1";
            roundedRectangle1.Size = new Size(249, 166);
            roundedRectangle1.TabIndex = 2;
            // 
            // RoundedPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(labelTitle);
            Controls.Add(roundedRectangle1);
            DoubleBuffered = true;
            Name = "RoundedPanel";
            Size = new Size(253, 234);
            Load += RoundedPanel_Load;
            ResumeLayout(false);

        }


        private IContainer components;
        private Label labelTitle;
        protected RoundedRectangle roundedRectangle1;
        /// <summary>
        /// These defaults match the child values set in InitializeComponent: white fill, a grey
        /// border of 153,153,153 and radius 20. The header color exists only here.
        /// </summary>
        private Color _BodyFillColor = Color.White;
        private Color _BorderColor = Color.FromArgb(153, 153, 153);
        private int _CornerRadius = 20;
        private Color _HeaderFillColor = Color.FromArgb(53, 103, 156);

        #endregion
    }
}
