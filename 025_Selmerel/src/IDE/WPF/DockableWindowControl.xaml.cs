using Selmerel.BaseControls;
using QuaneniaSoftware.Windows.Controls.Docking;
using System.Windows;
using System.Windows.Controls;
using Selmerel.IDE;

namespace Selmerel.IDE.WPF;
public partial class DockableWindowControl : BaseUserControlWPF
{
	public DockableWindowControl()
	{
		InitializeComponent();
		Loaded += DockableWindowWPF_Loaded;
	}

	/// <summary>
	/// Handles the Loaded event of the DockableWindowWPF control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
	private void DockableWindowWPF_Loaded(object sender, RoutedEventArgs e)
	{
		// The result is discarded, so this handler currently has no effect; it only walks the
		// chain with null checks, so an empty host or workspace does not throw.
		object x = dockSite?.PrimaryDockHost?.Workspace?.Content;
	}

	/// <summary>
	/// Gets the dock.
	/// </summary>
	/// <value>The dock.</value>
	public DockSite Dock
    {
        // Exposes the DockSite declared in XAML; it is null until InitializeComponent has run in
        // the constructor.
        get
        {
            return this.dockSite;
        }
    }
}
