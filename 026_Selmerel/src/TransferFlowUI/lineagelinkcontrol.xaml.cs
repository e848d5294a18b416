/*
 * Code-behind for a link control defined in XAML; its constructor only loads that markup.
 */
using static Selmerel.Localization.Localizable;
using Northwoods.GoXam;
using System.Windows;
using System.Windows.Controls;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
	public partial class LineageLinkControl : BaseLinkControl
	{
		public LineageLinkControl()
		{
			InitializeComponent();
		}
	}
}
