/*
 * A NumericUpDown that, when disposed, removes the UserPreferenceChanged method of the given
 * control from the static SystemEvents.UserPreferenceChanged event before disposing its
 * components.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Selmerel.WindowsControls
{
	public class SelmerelNumericUpDown : NumericUpDown
	{
        private System.ComponentModel.IContainer components;

		public SelmerelNumericUpDown()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds a delegate to the instance method named UserPreferenceChanged on obj and removes
		/// it from the static event, which matches on target and method. CreateDelegate throws if
		/// no such method exists.
		/// </summary>
		public static void Clean(UpDownBase obj)
		{
			SystemEvents.UserPreferenceChanged -=
				(UserPreferenceChangedEventHandler)
				System.Delegate.CreateDelegate(typeof(UserPreferenceChangedEventHandler), obj, "UserPreferenceChanged");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// Runs only when components is set, which InitializeComponent always does.
					Clean(this);

					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
		}
		#endregion
	}
}
