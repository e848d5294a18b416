/*
 * Drives a wizard over a TransferBatchTableCopy whose destination type picks the pages. Database
 * destinations get six pages, and Excel and delimited destinations three each; all three start
 * with the source connection page. Assigning Batch rebuilds the list and shows its first page, and
 * every constructed page receives the same batch object.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
	public class WizardControlBatchDbSynchronization : WizardControlBase
	{
		#region Fields

		private  TransferBatchTableCopy  _Batch;
		private IContainer components;
		#endregion

		#region Constructors

		public WizardControlBatchDbSynchronization()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransferBatchTableCopy  Batch
		{
			get => _Batch;
		    set
			{
				// The field is stored before SetupWizard so that CreateWizardPages and
				// OnPageConstructed see the new batch; a null batch throws when CreateWizardPages
				// reads its destination type.
				_Batch = value;
				SetupWizard();
				ShowPage(0);
			}
		}
		#endregion

		#region Section: Wizard Setup
		protected override void CreateWizardPages()
		{
			switch (_Batch.DbBatchDestinationType)
			{
				case DbBatchDestinationType.Database:
					CreateTablesDestinationWizard();
					break;
				case DbBatchDestinationType.Excel:
					CreateExcelDestinationWizard();
					break;
				case DbBatchDestinationType.Delimited:
					CreateDelimitedDestinationWizard();
					break;
                // Any other destination type adds no pages.
                default:
					break;

			}
		}

		private void CreateTablesDestinationWizard()
		{
			AddWizardPage(typeof(WizardPageTableCopyDbConnectionSource));
			AddWizardPage(typeof(WizardPageTableCopyDbConnectionDestination));
			AddWizardPage( typeof(WizardPagePickMultipleTable));
			AddWizardPage(typeof(WizardPageDbBatchLoadingAndWritingOptions));
			AddWizardPage(typeof(WizardPageDbBatchSourceOptionsForTransfers));
			AddWizardPage(typeof(WizardPageDbBatchDestiantionOptionsForTransfers));
		}

		private void CreateExcelDestinationWizard()
		{
			AddWizardPage(typeof(WizardPageTableCopyDbConnectionSource));
			AddWizardPage(typeof(WizardPageDbBatchExcelDestination));
			AddWizardPage(typeof(WizardPagePickMultipleTable));
			
		}

		private void CreateDelimitedDestinationWizard()
		{
			AddWizardPage(typeof(WizardPageTableCopyDbConnectionSource));
			AddWizardPage(typeof(WizardPageDbBatchDelimitedDestination));
			AddWizardPage(typeof(WizardPagePickMultipleTable));

		}

		protected override void OnPageConstructed(IEditorPage page)
		{
			base.OnPageConstructed(page);
			((IWizardPageDbBatch)page).Batch = Batch;
		}
		#endregion

		#region Winform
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
