namespace Selmerel.QueryEditor
{
    partial class ApiBrowsersControl
    {
        private System.ComponentModel.IContainer components;
        private Selmerel.IDE.SelmerelNavigationBar navigationBar1;
        private Selmerel.IDE.SelmerelToolbar toolBar1;
        private Selmerel.WindowsControls.SearchTextBox searchTextBoxKeyword;
        private System.Windows.Forms.ProgressBar progressBar1;

        private void InitializeComponent()
        {
            QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer metroLightNavigationBarRenderer1 = new QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer();
            Selmerel.IDE.NewMetroLightBarRenderer newMetroLightBarRenderer1 = new Selmerel.IDE.NewMetroLightBarRenderer();
            this.navigationBar1 = new Selmerel.IDE.SelmerelNavigationBar();
            this.toolBar1 = new Selmerel.IDE.SelmerelToolbar();
            this.searchTextBoxKeyword = new Selmerel.WindowsControls.SearchTextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // navigationBar1
            // 
            this.navigationBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBar1.Location = new System.Drawing.Point(0, 67);
            this.navigationBar1.Margin = new System.Windows.Forms.Padding(4);
            this.navigationBar1.Name = "navigationBar1";
            this.navigationBar1.Size = new System.Drawing.Size(380, 325);
            this.navigationBar1.TabIndex = 4;
            this.navigationBar1.Text = "navigationBar1";
            // 
            // toolBar1
            // 
            this.toolBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Margin = new System.Windows.Forms.Padding(4);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.Size = new System.Drawing.Size(380, 30);
            this.toolBar1.TabIndex = 1;
            this.toolBar1.Text = "toolBar1";
            // 
            // searchTextBoxKeyword
            // 
            this.searchTextBoxKeyword.ActiveFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchTextBoxKeyword.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.searchTextBoxKeyword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchTextBoxKeyword.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchTextBoxKeyword.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchTextBoxKeyword.ForeColor = System.Drawing.SystemColors.GrayText;
            this.searchTextBoxKeyword.InactiveFont = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.searchTextBoxKeyword.IncreaseHeight = true;
            this.searchTextBoxKeyword.Location = new System.Drawing.Point(0, 30);
            this.searchTextBoxKeyword.Margin = new System.Windows.Forms.Padding(0);
            this.searchTextBoxKeyword.MinimumSize = new System.Drawing.Size(140, 35);
            this.searchTextBoxKeyword.MinimumWaitAfterLastKeystroke = 500;
            this.searchTextBoxKeyword.Name = "searchTextBoxKeyword";
            this.searchTextBoxKeyword.Size = new System.Drawing.Size(140, 35);
            this.searchTextBoxKeyword.TabIndex = 2;
            this.searchTextBoxKeyword.TimerInterval = 200;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressBar1.Location = new System.Drawing.Point(0, 65);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(380, 2);
            this.progressBar1.TabIndex = 3;
            // 
            // ApiBrowsersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBar1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.searchTextBoxKeyword);
            this.Controls.Add(this.toolBar1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ApiBrowsersControl";
            this.Size = new System.Drawing.Size(380, 392);
            this.Controls.SetChildIndex(this.toolBar1, 0);
            this.Controls.SetChildIndex(this.searchTextBoxKeyword, 0);
            this.Controls.SetChildIndex(this.progressBar1, 0);
            this.Controls.SetChildIndex(this.navigationBar1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
