using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// Base for the commands of the multiple table picker; the control must be set before use.
	/// </summary>
	public abstract class PickTableCommandBase : CommandBase
	{
		protected PickTableCommandBase()
		{
			Category = "PickTable";
			Name = GetType().Name;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Transfer16);
		}

		/// <summary>
		/// For faster access to the page's button click methods
		/// </summary>
		public WizardPagePickMultipleTable PickTablesControl { get; set; }
	}
}
