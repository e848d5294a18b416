/*
 * Shows the entity caches of one virtual model, together with the detailed entry of one selected
 * cache. Three properties store each value and also pass it to the embedded container control.
 * ShowCacheDetails loads the list from Server, then loads details for the requested item, or for
 * the first listed item when none is given. RefreshCacheInfos repeats that call with the stored
 * model name and current item, and the container's change event keeps that item in step with the
 * user's selection.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
	public class DocumentWindowEntityCacheInfo : DocumentWindowBase
	{
		private System.ComponentModel.IContainer components;
		private Panel panel1;
		private EntityCacheInfoContainer entityCacheInfoContainer;
		private EntityCacheInfoDetailed _entityCacheInfo;
		private EntityCacheInfo[] _entityCacheInfoCollection;
		private string _CurrentItem;
		private string _VirtualDbName;

		public DocumentWindowEntityCacheInfo()
		{
			Text = Localizable.Strings.EntityCacheStatus;
			InitializeComponent();
			entityCacheInfoContainer.EntityCacheInfoChanged += EntityCacheInfoContainer_EntityCacheInfoChanged;
		}

		private void EntityCacheInfoContainer_EntityCacheInfoChanged(object sender, EventArgs e)
		{
			// Remembers the container's selection so that a later RefreshCacheInfos reloads the
			// same cache rather than the first one.
			_CurrentItem = entityCacheInfoContainer.CurrentItem;
		}

		public void ShowCacheDetails(string virtualModel, string currentItem = null)
		{
			Text = Localizable.Strings.EntityCacheInfo;

			VirtualDbName = virtualModel;
			EntityCacheInfoCollection = Server?.GetCacheInfos(virtualModel);

			// A null or empty list skips the detail fetch, so the earlier EntityCacheInfo stays in
			// place.
			if (EntityCacheInfoCollection?.Length > 0)
			{
				if (currentItem != null)
				{
					EntityCacheInfo = Server?.GetCacheInfoDetailed(virtualModel, currentItem);
				}
				else
				{
					EntityCacheInfo = Server?.GetCacheInfoDetailed(virtualModel, EntityCacheInfoCollection[0].Name);
				}
			}
		}

		public void RefreshCacheInfos()
		{
			// Nothing is fetched until ShowCacheDetails has set a model name.
			if (string.IsNullOrWhiteSpace(VirtualDbName))
			{
				return;
			}

			ShowCacheDetails(VirtualDbName, _CurrentItem);
		}

		public string VirtualDbName
		{
			get
			{
				return _VirtualDbName;
			}
			set
			{
				_VirtualDbName = value;
				entityCacheInfoContainer.VirtualDbName = value;
			}
		}

		public EntityCacheInfoDetailed EntityCacheInfo
		{
			get
			{
				return _entityCacheInfo;
			}
			set
			{
				_entityCacheInfo = value;
				entityCacheInfoContainer.EntityCacheInfo = value;
				_CurrentItem = value.Name;
			}
		}

		public EntityCacheInfo[] EntityCacheInfoCollection
		{
			get
			{
				return _entityCacheInfoCollection;
			}
			set
			{
				_entityCacheInfoCollection = value;
				entityCacheInfoContainer.EntityCacheInfoCollection = value;
			}
		}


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
			this.panel1 = new System.Windows.Forms.Panel();
			this.entityCacheInfoContainer = new EntityCacheInfoContainer();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			this.panel1.AutoScroll = true;
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.Controls.Add(this.entityCacheInfoContainer);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1305, 1011);
			this.panel1.TabIndex = 0;
			this.entityCacheInfoContainer.AllowSkinning = true;
			this.entityCacheInfoContainer.ApplyControlFormatting = false;
			this.entityCacheInfoContainer.BackColor = System.Drawing.Color.White;
			this.entityCacheInfoContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.entityCacheInfoContainer.EntityCacheInfo = null;
			this.entityCacheInfoContainer.EntityCacheInfoCollection = null;
			this.entityCacheInfoContainer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
			this.entityCacheInfoContainer.Location = new System.Drawing.Point(0, 0);
			this.entityCacheInfoContainer.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.entityCacheInfoContainer.Name = "entityCacheInfoContainer";
			this.entityCacheInfoContainer.Size = new System.Drawing.Size(1305, 1011);
			this.entityCacheInfoContainer.TabIndex = 5;
			this.entityCacheInfoContainer.VirtualDbName = null;
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(870, 657);
			this.Controls.Add(this.panel1);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "DocumentWindowEntityCacheInfo";
			this.Size = new System.Drawing.Size(1305, 1011);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
