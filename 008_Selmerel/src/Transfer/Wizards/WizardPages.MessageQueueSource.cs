using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// Source page for message queue information.
	/// </summary>
	[PageProperties(ImageName = "XmlPage",
        Title = "Source Message Queue",
        Tooltip = "Specify Source Message Queue Information")]
	public class WizardPageMessageQueueSource : WizardPageBase
    {
        private IContainer components;

        public WizardPageMessageQueueSource()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Runs after base localization and replaces the Text set in InitializeComponent with the
        /// localized string.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Text = Localizable.Controls.WizardPageMessageQueueSource_Text;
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
			this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = @"WizardPageMessageQueueSource";

        }
		#endregion
	}
}
