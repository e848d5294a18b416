/*
 * Wizard page that edits the endpoint connection of a REST connection item. OnActionChanged passes
 * any IHasRestEndpointConnectInfo item to the editor. CanMoveNext only accepts a shared REST
 * endpoint connection: it copies the item's name onto its layout and onto the connect info freshly
 * read from the editor, refreshes the parameters and validates. Every other item type blocks Next.
 */
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// REST connection wizard page
	/// </summary>
	[PageProperties(Title = "REST Connection", Tooltip = "REST Connection", ImageName = "MapPage")]
	public class WizardPageRestConnection : WizardPageBase
	{
		/// <summary>
		/// Creates a new instance of WizardPageRestConnection
		/// </summary>
		public WizardPageRestConnection()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Executed when ActionChanged
		/// </summary>
		protected override void OnActionChanged()
		{
			// Check if it's not an API connection
			if (!(ItemData is IHasRestEndpointConnectInfo databaseConnection))
				return;

			restEndPointConnectionEditor.ItemData = databaseConnection;
        }

		/// <summary>
		/// Indicates whether current page can navigate to next page
		/// </summary>
		public override bool CanMoveNext
		{
			get
			{
				// The item is updated before validation, so it keeps the editor's values even when
				// validation fails and Next is refused.
				if (ItemData is DataflowItemDataSharedRestEndPointConnection instance)
				{
                    instance.Layout.Name = instance.Name;

					instance.ApiEndpointConnectInfo = restEndPointConnectionEditor.GetApiEndpointConnectInfo();
                    instance.ApiEndpointConnectInfo.Name = instance.Name;
                    instance.ApiEndpointConnectInfo.Parameters = instance.UpdateParametersList();
                    var isValid = instance.ApiEndpointConnectInfo.Validate();

					// Validate returns a pair: Item1 is the verdict and Item2 the warning text
					// shown on failure.
					if (!isValid.Item1)
					{
                        Selmerel.WindowsControls.InfoBox.ShowWarning(this, isValid.Item2);
                    }

                    return isValid.Item1;
                }

				return false;
			}
		}

		private void InitializeComponent()
		{
			this.restEndPointConnectionEditor = new Selmerel.TransferControls.RestEndPointConnectionEditor();
			this.SuspendLayout();
			// 
			// restEndPointConnectionEditor
			// 
			this.restEndPointConnectionEditor.AllowSkinning = true;
			this.restEndPointConnectionEditor.ApplyControlFormatting = false;
			this.restEndPointConnectionEditor.AutoScroll = true;
			this.restEndPointConnectionEditor.DesignerContext = null;
			this.restEndPointConnectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.restEndPointConnectionEditor.ItemData = null;
			this.restEndPointConnectionEditor.Location = new System.Drawing.Point(0, 0);
			this.restEndPointConnectionEditor.Name = "restApiConnectionEditor1";
			this.restEndPointConnectionEditor.Size = new System.Drawing.Size(775, 510);
			this.restEndPointConnectionEditor.TabIndex = 0;
			this.restEndPointConnectionEditor.Title = null;
			// 
			// WizardPageRestConnection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.restEndPointConnectionEditor);
			this.Name = "WizardPageRestApiConnection";
			this.Size = new System.Drawing.Size(790, 520);
			this.ResumeLayout(false);
		}

		private RestEndPointConnectionEditor restEndPointConnectionEditor;
	}
}
