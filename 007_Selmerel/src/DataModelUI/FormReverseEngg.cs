using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.DataModelUI
{
	/// <summary>
	/// Dialog around ReverseEnggControl. The control's own OK and Cancel buttons set this form's
	/// DialogResult and close it; OK reverse-engineers the chosen tables into DataModel.
	/// </summary>
	public class FormReverseEngg : BaseForm
	{
		private ReverseEnggControl reverseEnggControl;

		public FormReverseEngg()
		{
			InitializeComponent();
		}

		public bool SelectedByDefault
		{
			get => reverseEnggControl.SelectAllByDefault;
			set => reverseEnggControl.SelectAllByDefault = value;
		}

		/// <summary>
		/// The model the chosen tables are reverse-engineered into; its connection is shown first.
		/// </summary>
		public IDbDataModel DataModel
		{
			get => reverseEnggControl.WorkingObject;
			set => reverseEnggControl.WorkingObject = value;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			Text = Localizable.Strings.ReverseEngineering;
		}

		private void InitializeComponent()
		{
			reverseEnggControl = new ReverseEnggControl();
			SuspendLayout();
			// 
			// reverseEnggControl
			// 
			reverseEnggControl.Dock = DockStyle.Fill;
			reverseEnggControl.Name = "reverseEnggControl";
			// 
			// FormReverseEngg
			// 
			ClientSize = new System.Drawing.Size(500, 450);
			Controls.Add(reverseEnggControl);
			Name = "FormReverseEngg";
			ResumeLayout(false);
		}
	}
}
