/*
 * A user control that puts a toolbar above an embedded MultipleTableSelection whose own top panel
 * is hidden. Outside design mode the constructor fills the toolbar with links to the select-all,
 * deselect-all and show-views commands, each created by type through Activator. The commands reach
 * the selection control only through their ContextControl, which is left null when they are
 * created here.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.BaseControls.IDE
{
	/// <summary>
	/// Summary description for MultipleTableSelectionWithToolbar.
	/// </summary>
	public class MultipleTableSelectionWithToolbar : Selmerel.WindowsControls.BaseUserControl
	{
		private System.ComponentModel.IContainer components;
		private QuaneniaSoftware.UIStudio.Bar.ToolBar toolBarTableSelection;
        private MultipleTableSelection multipleTableSelection;

		public MultipleTableSelectionWithToolbar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// InitializeComponent runs first so toolBarTableSelection exists before BuildToolbar
			// adds links to it; design mode skips the command setup.
			if ( DesignMode )
				return;
			BuildToolbar();
		}

        private void BuildToolbar()
        {
            ToolBarBuilderBase toolbarBuilder = new ToolBarBuilderBase();

            // Select All is added as a popup menu link, the other two as plain links.
            toolbarBuilder.AddPopupMenuLink( toolBarTableSelection.CommandLinks, CreateCommand( typeof( MultipleTableSelectionCommandSelectAll ) ) );
            toolbarBuilder.AddLink( toolBarTableSelection.CommandLinks, CreateCommand( typeof( MultipleTableSelectionCommandDeselectAll ) ) );
            toolbarBuilder.AddLink( toolBarTableSelection.CommandLinks, CreateCommand( typeof( MultipleTableSelectionCommandShowViews ) ) );
        }
        private MultipleTableSelectionCommandBase CreateCommand( System.Type commandType )
        {
            // commandType must be a class derived from MultipleTableSelectionCommandBase with a
            // parameterless constructor, or CreateInstance or the cast throws.
            MultipleTableSelectionCommandBase command = ( MultipleTableSelectionCommandBase ) System.Activator.CreateInstance( commandType );
            // With a null context each command reports Enabled and PopupEnabled as false until
            // ContextControl is set to a MultipleTableSelection.
            command.ContextControl = null;
            return command;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            toolBarTableSelection.Text = Selmerel.Localization.Localizable.Controls.MultipleTableSelectionWithToolbar_toolBarTableSelection_Text;
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.toolBarTableSelection = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.multipleTableSelection = new MultipleTableSelection();
            this.SuspendLayout();
            // 
            // toolBarTableSelection
            // 
            this.toolBarTableSelection.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarTableSelection.Location = new System.Drawing.Point( 0, 0 );
            this.toolBarTableSelection.Name = "toolBarTableSelection";
            this.toolBarTableSelection.Size = new System.Drawing.Size( 514, 23 );
            this.toolBarTableSelection.TabIndex = 0;
            this.toolBarTableSelection.Text = "toolBar1";
            // 
            // multipleTableSelection
            // 
            this.multipleTableSelection.AllowSkinning = true;
            this.multipleTableSelection.BackColor = System.Drawing.SystemColors.Window;
            this.multipleTableSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multipleTableSelection.Location = new System.Drawing.Point( 0, 23 );
            this.multipleTableSelection.Name = "multipleTableSelection";
            this.multipleTableSelection.ShowTopPanel = false;
            this.multipleTableSelection.ShowViews = false;
            this.multipleTableSelection.Size = new System.Drawing.Size( 514, 521 );
            this.multipleTableSelection.TabIndex = 1;
            // 
            // MultipleTableSelectionWithToolbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.multipleTableSelection );
            this.Controls.Add( this.toolBarTableSelection );
            this.Name = "MultipleTableSelectionWithToolbar";
            this.Size = new System.Drawing.Size( 514, 544 );
            this.ResumeLayout( false );

		}
		#endregion
	}
}
