/*
 * Extends ComboBox with a settable reference to a second combo box.
 */
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
	public class ComboBoxWithDependant : ComboBox
	{
		public ComboBox DependingChild
		{
			get;
			set;
		}
	}
}
