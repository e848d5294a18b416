/*
 * Document window that shows one server's details inside a ServerInfoContainer that fills a
 * scrolling panel. Setting ServerInfo forwards the value to the container. The title is rebuilt
 * from the server's name on each read. Each timer tick refreshes the enabled state of the
 * container's toolbar commands, and closing the window cleans the container.
 */
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class DocumentWindowServerInfo : DocumentWindowServerBase
	{
	    public DocumentWindowServerInfo()
		{
			InitializeComponent();

			if (DesignMode)
			{
				// In the designer the Closed handler is not attached, so Clean never runs there.
				return;
			}

		    Closed += DocumentWindowJobList_Closed;
					
		}

	    public override string Text
	    {
	        get
	        {
	            // Appends ServerInfo.ServerName from the base Server to the localized prefix when
	            // it is non-empty, otherwise Server.Name.
	            return string.Format(Strings.ServerInfo +
	                                 (string.IsNullOrEmpty(Server.ServerInfo.ServerName)
	                                     ? Server.Name
	                                     : Server.ServerInfo.ServerName));
	        }
	    }

	    public ServerInfo ServerInfo
		{
			get
			{
				return _ServerInfo;
			}
			set
			{
			    _ServerInfo = value;
                serverInfoContainer1.ServerInfo = value;
			}
		}

		#region Events

		private void DocumentWindowJobList_Closed(object sender, TabbedMdiWindowEventArgs e)
		{
            serverInfoContainer1.Clean();
        }

        #endregion

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            // Runs after the base tick, so the toolbar command links are brought up to date on
            // every interval.
            IdeManager.Instance.RefreshEnabledDisabled(serverInfoContainer1.toolBarServerInfo.CommandLinks);
        }

		#region Variables		

	    private ServerInfo _ServerInfo;

		private System.ComponentModel.IContainer components;

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
            this.serverInfoContainer1 = new Selmerel.ServerManager.ServerInfoContainer();
            this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// selmerelToolbarMesg
			// 
			this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 971);
			this.selmerelToolbarMesg.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.selmerelToolbarMesg.Size = new System.Drawing.Size(1176, 40);
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.serverInfoContainer1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1176, 1011);
			this.panel1.TabIndex = 0;
            // 
            // serverInfoContainer1
            // 
            this.serverInfoContainer1.AllowSkinning = true;
            this.serverInfoContainer1.ApplyControlFormatting = false;
            this.serverInfoContainer1.AutoScroll = true;
            this.serverInfoContainer1.BackColor = System.Drawing.Color.White;
            this.serverInfoContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverInfoContainer1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.serverInfoContainer1.Location = new System.Drawing.Point(0, 0);
            this.serverInfoContainer1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.serverInfoContainer1.Name = "serverInfoContainer1";
            this.serverInfoContainer1.ServerInfo = null;
            this.serverInfoContainer1.Size = new System.Drawing.Size(1176, 1011);
            this.serverInfoContainer1.TabIndex = 5;
            // 
            // DocumentWindowServerInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "DocumentWindowServerInfo";
            this.Size = new System.Drawing.Size(1176, 1011);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


        #region Generated UI Controls

        private System.Windows.Forms.Panel panel1;

		#endregion

        private ServerInfoContainer serverInfoContainer1;
    }
}
