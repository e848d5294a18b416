/*
 * Dialog that asks for a view name, keeping the ViewName property and its text box in step in both
 * directions.
 */
using System;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public partial class FormViewNameWPF : OKCancelDialogFormWPF
	{
		private string _ViewName;

		public FormViewNameWPF()
		{
			InitializeComponent();

		}

		public string ViewName
		{
			get
			{
				return _ViewName;
			}
			set
			{
				_ViewName = value;
				textBoxViewName.Text = value;
			}
		}

		private void textBoxViewName_TextChanged(object sender, EventArgs e)
		{
			ViewName = textBoxViewName.Text;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			// Label and title are set from localized resources after the base call.
			label1.Content = Selmerel.Localization.Localizable.Controls.FormViewName_label1_Text;
			Title = Selmerel.Localization.Localizable.Controls.FormViewName_Text;
		}

	}
}
