/*
 * Wraps the inner connection control for Oracle: the constructor fixes the provider type and swaps
 * the database drop-down for a typed-in name with the TNS group visible. Every
 * IConnectionDbControl property and event below forwards straight to that inner control, so this
 * class keeps no state of its own.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Windows;
using System.Windows.Controls;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for OracleConnectionControlWPF.xaml
	/// </summary>
	public partial class OracleConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
	{
		public OracleConnectionControlWPF()
		{
			// Must run first, since it creates the named child controls; baseConnectionControl is
			// used by the lines below.
			InitializeComponent();

			// Goes through the forwarding property below, so the value lands on the inner control.
			ProviderType = DataProviderType.Oracle;

			// For Oracle the database is typed into a text box rather than picked from a list, and
			// the TNS settings group is shown.
			baseConnectionControl.comboBoxDatabase.Visibility = Visibility.Collapsed;
			baseConnectionControl.labelDatabase.Visibility = Visibility.Visible;
			baseConnectionControl.textBoxDatabase.Visibility = Visibility.Visible;
			baseConnectionControl.groupBoxTNS.Visibility = Visibility.Visible;
		}

		#region IConnectionDbControl Members
		public bool ShowSchema
		{
			get { return baseConnectionControl.ShowSchema; }
			set { baseConnectionControl.ShowSchema = value; }
		}

		public DatabaseInfo DbInfo
		{
			get { return baseConnectionControl.DbInfo; }
			set { baseConnectionControl.DbInfo = value; }
		}

		public IProvidesFileContext FileContextProvider
		{
			get { return baseConnectionControl.FileContextProvider; }
			set { baseConnectionControl.FileContextProvider = value; }
		}

		public DataProviderType ProviderType
		{
			get { return baseConnectionControl.ProviderType; }
			set { baseConnectionControl.ProviderType = value; }
		}

		public bool ShowAdditionalInfo
		{
			get { return baseConnectionControl.ShowAdditionalInfo; }
			set { baseConnectionControl.ShowAdditionalInfo = value; }
		}

		public bool AskForDatabaseName
		{
			get { return baseConnectionControl.AskForDatabaseName; }
			set { baseConnectionControl.AskForDatabaseName = value; }
		}

		/// <summary>
		/// Handlers are attached to the inner control's event itself, so removing one needs the
		/// same delegate that was added.
		/// </summary>
		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected
		{
			add { baseConnectionControl.DatabaseSelected += value; }
			remove { baseConnectionControl.DatabaseSelected -= value; }
		}

		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified
		{
			add { baseConnectionControl.DatabaseModified += value; }
			remove { baseConnectionControl.DatabaseModified -= value; }
		}

		#endregion
	}
}
