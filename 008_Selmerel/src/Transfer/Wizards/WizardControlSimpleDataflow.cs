/*
 * Turns a dataflow document into a wizard by joining the editor pages of its actions in order.
 * Assigning a non-null DataflowObject rebuilds the list and shows its first page; assigning null
 * only stores the value.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
	public class WizardControlSimpleDataflow : WizardControlBase
	{
		#region Fields

		private  Dataflow.DataflowDocument _DataflowObject;
		private IContainer components;
		#endregion

		#region Constructors

		public WizardControlSimpleDataflow()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Dataflow.DataflowDocument DataflowObject
		{
			get => _DataflowObject;
		    set
			{
				_DataflowObject = value;
				if (value != null)
				{
					SetupWizard();
					ShowFirstPage();
				}
			}
		}
		#endregion

		private void ShowFirstPage()
		{
			// With no pages, nothing is shown.
			if (WizardPages.Length != 0 && WizardPages[0] != null)
			{
				CurrentPage = ConstructWizardPage(WizardPages[0].PageType);
				ShowPage(CurrentPage);
				
			}
		}


		#region Section: Wizard Setup

		protected override void CreateWizardPages()
		{
			foreach (FlowDocumentItemAction dataflowItemAction in DataflowObject.Actions)
			{
				// The if governs the inner loop, so data-model actions contribute no pages, while
				// every other action adds its pages in action order.
				if(dataflowItemAction.TemplateType != FlowActionTemplateType.DataModel)
				foreach (var page in dataflowItemAction.ActionTemplate.GetEditorPages())
				{
					AddWizardPage(page);
				}
			}
		}
		#endregion

		protected override void OnPageConstructed(IEditorPage page)
		{
			base.OnPageConstructed(page);
		}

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
