/*
 * Shows a SourceControlExplorer control filling a document window whose title is
 * Localizable.Strings.SourceControlExplorer.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.QueryEditor
{
	public class DocumentWindowSourceControlExplorer : DocumentWindowBase
	{
		internal SourceControlExplorer SourceControlExplorer;

		public DocumentWindowSourceControlExplorer()
		{
			Text = Localizable.Strings.SourceControlExplorer;
			InitializeComponent();
			ShowSourceControlProjects();
		}

		private void ShowSourceControlProjects()
		{
		}

		private void InitializeComponent()
		{
			this.SourceControlExplorer = new Selmerel.QueryEditor.SourceControlExplorer();
			this.SuspendLayout();
			// 
			// SourceControlExplorer
			// 
			this.SourceControlExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SourceControlExplorer.Location = new System.Drawing.Point(0, 0);
			this.SourceControlExplorer.Name = "SourceControlExplorer";
			this.SourceControlExplorer.Size = new System.Drawing.Size(869, 613);
			this.SourceControlExplorer.TabIndex = 0;
			// 
			// DocumentWindowSourceControlExplorer
			// 
			this.Controls.Add(this.SourceControlExplorer);
			this.Name = "DocumentWindowSourceControlExplorer";
			this.Size = new System.Drawing.Size(869, 613);
			this.ResumeLayout(false);

		}
	}
}
