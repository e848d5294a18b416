/*
 * A dialog for entering a new format for a data type, where the embedded formats control does the
 * work. The format list is loaded when the dialog loads. On OK, the typed format is added to the
 * list and saved, and the dialog closes only if saving succeeds. NewFormat and DataType read and
 * write the control's values directly.
 */
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.BaseControls;
using System;
using System.Windows;

namespace Selmerel.TransferControls.Data_Format
{
	/// <summary>
	/// Interaction logic for FormNewFormatWPF.xaml
	/// </summary>
	public partial class FormNewFormatWPF : OKCancelDialogFormWPF
	{
		public FormNewFormatWPF()
		{
			this.InitializeComponent();
			// The list is loaded on Loaded, not in the constructor, so DataType can be set on the
			// dialog before it is shown.
			this.Loaded += this.FormNewFormat_Load;
      
		}

		public string NewFormat
		{
			get
			{
				return this.formatsControl.NewFormat;
			}
			set
			{
				this.formatsControl.NewFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the data.
		/// </summary>
		/// <value>The type of the data.</value>
		public Core.DataType DataType
		{
			get
			{
				return this.formatsControl.DataType;
			}
			set
			{
				this.formatsControl.DataType = value;
			}
		}

		private void FormNewFormat_Load(object sender, RoutedEventArgs routedEventArgs)
		{
			this.formatsControl.LoadFormats();
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			// The format is added before saving, so the saved list includes the format just typed.
			this.formatsControl.AddCurrentFormatToTheList();
			// When SaveFormats returns false, the base OK handler is skipped and the dialog stays
			// open with its input intact.
			if (this.formatsControl.SaveFormats())
			{
        
          base.bitmapButtonOK_Click(sender, e);
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			base.Title = Localizable.Controls.FormNewFormat_Text;
		}
	}
}
