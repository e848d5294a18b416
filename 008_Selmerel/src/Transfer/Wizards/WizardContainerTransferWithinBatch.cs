/*
 * A wizard container whose GetWizard supplies a WizardControlTransferWithinBatch as the wizard
 * control it hosts.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
	public class WizardContainerTransferWithinBatch : WizardContainerTransfer
	{
		#region Fields

		private IContainer components;
		#endregion

		#region Constructors
		public WizardContainerTransferWithinBatch()
		{
			InitializeComponent();
			ConstructWizardControl();
		}
		#endregion

		#region Wizard Setup

		/// <summary>
		/// Returns a new control on every call rather than a cached one.
		/// </summary>
		protected override WizardControlBase GetWizard()
		{
			return new WizardControlTransferWithinBatch();
		}
		#endregion

		# region WinForm Generated Code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
