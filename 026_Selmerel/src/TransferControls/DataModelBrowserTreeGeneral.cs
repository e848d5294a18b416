/*
 * Model browser tree for data model documents, with maps turned off. It exposes the current
 * document as a DataModelDocument.
 */
using Selmerel.Transfer;
using System.ComponentModel;

namespace Selmerel.TransferControls
{
	public class DataModelBrowserTreeGeneral : ModelBrowserBaseTree
	{
		private IContainer components;

		/// <summary>
		/// Hides the base property; the cast throws if the base returns another document type and
		/// passes a null through.
		/// </summary>
		public new DataModelDocument CurrentDataModelDocument
		{
			get
			{
				return (DataModelDocument)base.CurrentDataModelDocument;
			}
		}

		public DataModelBrowserTreeGeneral()
		{
			InitializeComponent();
			MapsEnabled = false;
		}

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
			components = new Container();
		}
	}
}
