namespace Selmerel.QueryEditor
{
    partial class PendingChangesControl
    {
        private System.ComponentModel.IContainer components = null;

        private Selmerel.IDE.SelmerelToolbar selmerelToolbar;
        private System.Windows.Forms.Label labelComments;
        private System.Windows.Forms.ListView listViewAllItems;
        private System.Windows.Forms.Panel panelComments;
        private System.Windows.Forms.Panel panelViewAll;
        private System.Windows.Forms.TextBox textBoxComments;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			Selmerel.IDE.NewMetroLightBarRenderer barRenderer16 = new Selmerel.IDE.NewMetroLightBarRenderer();
			this.selmerelToolbar = new Selmerel.IDE.SelmerelToolbar();
			this.listViewAllItems = new System.Windows.Forms.ListView();
			this.panelViewAll = new System.Windows.Forms.Panel();
			this.panelComments = new System.Windows.Forms.Panel();
			this.textBoxComments = new System.Windows.Forms.TextBox();
			this.labelComments = new System.Windows.Forms.Label();
			this.panelViewAll.SuspendLayout();
			this.panelComments.SuspendLayout();
			this.SuspendLayout();
			// 
			// selmerelToolbar
			// 
			this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
			this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.selmerelToolbar.Location = new System.Drawing.Point(0, 0);
			this.selmerelToolbar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.selmerelToolbar.Name = "selmerelToolbar";
			this.selmerelToolbar.Renderer = barRenderer16;
			this.selmerelToolbar.Size = new System.Drawing.Size(814, 23);
			this.selmerelToolbar.TabIndex = 1;
			this.selmerelToolbar.Text = "toolBar";
			// 
			// listViewAllItems
			// 
			this.listViewAllItems.BackColor = System.Drawing.SystemColors.Window;
			this.listViewAllItems.CheckBoxes = true;
			this.listViewAllItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewAllItems.HideSelection = false;
			this.listViewAllItems.Location = new System.Drawing.Point(0, 74);
			this.listViewAllItems.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.listViewAllItems.Name = "listViewAllItems";
			this.listViewAllItems.Size = new System.Drawing.Size(814, 465);
			this.listViewAllItems.TabIndex = 2;
			this.listViewAllItems.UseCompatibleStateImageBehavior = false;
			this.listViewAllItems.View = System.Windows.Forms.View.Details;
			// 
			// panelViewAll
			// 
			this.panelViewAll.BackColor = System.Drawing.SystemColors.Window;
			this.panelViewAll.Controls.Add(this.listViewAllItems);
			this.panelViewAll.Controls.Add(this.panelComments);
			this.panelViewAll.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelViewAll.Location = new System.Drawing.Point(0, 23);
			this.panelViewAll.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.panelViewAll.Name = "panelViewAll";
			this.panelViewAll.Size = new System.Drawing.Size(814, 539);
			this.panelViewAll.TabIndex = 3;
			// 
			// panelComments
			// 
			this.panelComments.BackColor = System.Drawing.SystemColors.Window;
			this.panelComments.Controls.Add(this.textBoxComments);
			this.panelComments.Controls.Add(this.labelComments);
			this.panelComments.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelComments.Location = new System.Drawing.Point(0, 0);
			this.panelComments.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.panelComments.Name = "panelComments";
			this.panelComments.Size = new System.Drawing.Size(814, 74);
			this.panelComments.TabIndex = 3;
			// 
			// textBoxComments
			// 
			this.textBoxComments.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxComments.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxComments.Location = new System.Drawing.Point(0, 20);
			this.textBoxComments.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.textBoxComments.Multiline = true;
			this.textBoxComments.Name = "textBoxComments";
			this.textBoxComments.Size = new System.Drawing.Size(814, 54);
			this.textBoxComments.TabIndex = 1;
			// 
			// labelComments
			// 
			this.labelComments.AutoSize = true;
			this.labelComments.BackColor = System.Drawing.SystemColors.Window;
			this.labelComments.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelComments.Location = new System.Drawing.Point(0, 0);
			this.labelComments.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelComments.Name = "labelComments";
			this.labelComments.Size = new System.Drawing.Size(94, 20);
			this.labelComments.TabIndex = 0;
			this.labelComments.Text = "Comments :";
			// 
			// PendingChangesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelViewAll);
			this.Controls.Add(this.selmerelToolbar);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "PendingChangesControl";
			this.Size = new System.Drawing.Size(814, 562);
			this.panelViewAll.ResumeLayout(false);
			this.panelComments.ResumeLayout(false);
			this.panelComments.PerformLayout();
			this.ResumeLayout(false);

		}
    }
}
