/*
 * Presents the MySQL connection settings by forwarding every interface member to the inner
 * baseConnectionControl, which does the actual editing. The constructor fixes the provider to
 * MySql. ShowSchema reports false and ignores writes. The events use custom accessors, so
 * subscribers attach directly to the inner control's events.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
	public partial class MySqlConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
	{
		public MySqlConnectionControlWPF()
		{
			InitializeComponent();
			// Must come after InitializeComponent, because the inner control exists only once the
			// markup is loaded.
			baseConnectionControl.ProviderType = DataProviderType.MySql;
		}

		/// <summary>
		/// Fixed at false; values that are set are discarded.
		/// </summary>
		public bool ShowSchema
		{
			get
			{
				return false;
			}
			set { }
		}

		/// <summary>
		/// Reads and writes the inner control's object directly, so both controls share one
		/// DatabaseInfo.
		/// </summary>
		public DatabaseInfo DbInfo
		{
			get
			{
				return baseConnectionControl.DbInfo;
			}
			set
			{
				baseConnectionControl.DbInfo = value;
			}
		}

		public IProvidesFileContext FileContextProvider
		{
			get
			{
				return baseConnectionControl.FileContextProvider;
			}
			set
			{
				baseConnectionControl.FileContextProvider = value;
			}
		}

		public DataProviderType ProviderType
		{
			get
			{
				return baseConnectionControl.ProviderType;
			}
			set
			{
				baseConnectionControl.ProviderType = value;
			}
		}

		public bool ShowAdditionalInfo
		{
			get
			{
				return baseConnectionControl.ShowAdditionalInfo;
			}
			set
			{
				baseConnectionControl.ShowAdditionalInfo = value;
			}
		}

		public bool AskForDatabaseName
		{
			get
			{
				return baseConnectionControl.AskForDatabaseName;
			}
			set
			{
				baseConnectionControl.AskForDatabaseName = value;
			}
		}

		/// <summary>
		/// Handlers are stored on the inner control, so it raises them, and removing a handler has
		/// to go through it as well.
		/// </summary>
		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected
		{
			add
			{
				baseConnectionControl.DatabaseSelected += value;
			}
			remove
			{
				baseConnectionControl.DatabaseSelected -= value;
			}
		}

		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified
		{
			add
			{
				baseConnectionControl.DatabaseModified += value;
			}
			remove
			{
				baseConnectionControl.DatabaseModified -= value;
			}
		}
	}
}
