/*
 * Wraps the inner connection control for PostgreSQL: after InitializeComponent it sets the
 * provider type and leaves the inner control's layout as it is. Every property and event below
 * passes straight through to that control, which holds all the state.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Windows;
using System.Windows.Controls;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for PostgreSqlConnectionControlWPF.xaml
	/// </summary>
	public partial class PostgreSqlConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
	{
		public PostgreSqlConnectionControlWPF()
		{
			InitializeComponent();
			// Same effect as assigning the ProviderType property below, which only forwards to
			// this control.
			baseConnectionControl.ProviderType = DataProviderType.PostgreSql;
		}

		#region IConnectionDbControl Members
		public bool ShowSchema
		{
			get { return baseConnectionControl.ShowSchema; }
			set { baseConnectionControl.ShowSchema = value; }
		}

		/// <summary>
		/// No state is kept here; reads and writes go to the inner control's DatabaseInfo.
		/// </summary>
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
		/// Subscriptions go onto the inner control's event, so unsubscribing needs the same
		/// delegate.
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
