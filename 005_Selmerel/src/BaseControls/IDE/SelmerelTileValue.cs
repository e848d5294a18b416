using System.Drawing;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.IDE
{
    /// <summary>
    /// Dashboard tile: a header caption over one large value, with its unit text below.
    /// </summary>
    public class SelmerelTileValue : BaseUserControl
    {
        private Label labelHeader;
        private Label labelMain;
        private Label labelSub;

        public SelmerelTileValue()
        {
            InitializeComponent();
        }

        public void SetMessage(string header, string main, string sub)
        {
            labelHeader.Text = header;
            labelMain.Text = main;
            labelSub.Text = sub;
        }

        public void SetColorMain(Color color)
        {
            labelMain.ForeColor = color;
        }

        public void SetColorSub(Color color)
        {
            labelSub.ForeColor = color;
        }

        public void SetColorHeader(Color color)
        {
            labelHeader.ForeColor = color;
        }

        private void InitializeComponent()
        {
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelMain = new System.Windows.Forms.Label();
            this.labelSub = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelHeader.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(388, 30);
            this.labelHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelMain
            // 
            this.labelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMain.Font = new System.Drawing.Font("Segoe UI", 24F, System.Drawing.FontStyle.Bold);
            this.labelMain.Name = "labelMain";
            this.labelMain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelSub
            // 
            this.labelSub.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelSub.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelSub.Name = "labelSub";
            this.labelSub.Size = new System.Drawing.Size(388, 30);
            this.labelSub.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SelmerelTileValue
            // 
            this.Controls.Add(this.labelMain);
            this.Controls.Add(this.labelSub);
            this.Controls.Add(this.labelHeader);
            this.Name = "SelmerelTileValue";
            this.Size = new System.Drawing.Size(388, 147);
            this.ResumeLayout(false);
        }
    }
}
