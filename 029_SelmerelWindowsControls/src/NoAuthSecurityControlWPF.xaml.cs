using Selmerel.Core.RestApi;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for NoAuthSecurityControlWPF.xaml
/// </summary>
public partial class NoAuthSecurityControlWPF
{
	/// <summary>
	/// Builds the panel from its XAML only; IsIntegrated stays false until a caller sets it.
	/// </summary>
	public NoAuthSecurityControlWPF()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Used to differentiate between user input auth or defined auth in input template
	/// </summary>
	public bool IsIntegrated { get; set; }
}
