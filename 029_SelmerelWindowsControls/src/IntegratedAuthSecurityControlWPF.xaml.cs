/*
 * Code-behind for a WPF control that only builds its XAML-defined content through
 * InitializeComponent when constructed.
 */
using Selmerel.Core.RestApi;
using Selmerel.UserInterface;
using System.Windows.Controls;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for IntegratedAuthSecurityControlWPF.xaml
/// </summary>
public partial class IntegratedAuthSecurityControlWPF
{
	public IntegratedAuthSecurityControlWPF()
	{
		InitializeComponent();
	}
}
