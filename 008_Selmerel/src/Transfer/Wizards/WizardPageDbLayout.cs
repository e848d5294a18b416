/*
 * Layout wizard page for database layouts whose CanMoveNext adds an IsLayoutOk check to the base
 * one; as written IsLayoutOk returns true, so the result equals base.CanMoveNext.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows.Forms;
using CultureInfo = System.Globalization.CultureInfo;

namespace Selmerel.Transfer.Wizards
{
	public partial class WizardPageDbLayout : WizardPageLayout
	{
		public WizardPageDbLayout()
		{
			InitializeComponent();
		}

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
					return false;

				if (!IsLayoutOk())
					return false;

				return true;
			}
		}

        private bool IsLayoutOk()
        {
            return true;
        }
    }
}
