using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Interaction logic for ReverseEngineeringControlWpf.xaml
	/// </summary>
	public partial class ReverseEngineeringControlWpf
	{
	}
}
