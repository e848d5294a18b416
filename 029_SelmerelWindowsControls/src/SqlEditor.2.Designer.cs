using QuaneniaSoftware.SyntaxEditor;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
	public partial class SqlEditor
	{
		#region Windows Form Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // editor
            // 
            ((System.Windows.Forms.ScrollableControl)(this._Editor)).AutoScroll = true;
            this._Editor.LineNumberMarginVisible = true;
            this._Editor.LineNumberMarginWidth = 5;
            this._Editor.ScrollBarType = ScrollBarType.Native;
            // 
            // helpProvider
            // 
            this.helpProvider.SetHelpKeyword(this, "Working_with_Queries.htm");
            this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            // 
            // SqlEditor
            // 
            this.Name = "SqlEditor";
            this.helpProvider.SetShowHelp(this, true);
            this.ResumeLayout(false);

		}

		#endregion
	}
}
