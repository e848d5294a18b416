using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Interaction logic for ReverseEngineerGridControlWpf.xaml
	/// </summary>
	public partial class ReverseEngineerGridControlWpf
	{
	}
}
