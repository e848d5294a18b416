/*
 * Presents the Netezza connection settings by forwarding every interface member, including
 * ShowSchema, to the inner DB2ConnectionControl. The constructor sets the provider to Netezza
 * through the forwarding ProviderType property. DbInfo is the inner control's own object, not a
 * copy. Event subscriptions go directly to the inner control's events.
 */
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
	public partial class NetezzaConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
	{
		public NetezzaConnectionControlWPF()
		{
			InitializeComponent();
			// Goes through the forwarding property, so this sets the inner control's provider; it
			// must therefore run after InitializeComponent.
			ProviderType = DataProviderType.Netezza;
		}

		/// <summary>
		/// Unlike in the MySQL wrapper, the schema setting is passed through to the inner control.
		/// </summary>
		public bool ShowSchema
		{
			get
			{
				return DB2ConnectionControl.ShowSchema;
			}
			set
			{
				DB2ConnectionControl.ShowSchema = value;
			}
		}

		public DatabaseInfo DbInfo
		{
			get
			{
				return DB2ConnectionControl.DbInfo;
			}
			set
			{
				DB2ConnectionControl.DbInfo = value;
			}
		}

		public IProvidesFileContext FileContextProvider
		{
			get
			{
				return DB2ConnectionControl.FileContextProvider;
			}
			set
			{
				DB2ConnectionControl.FileContextProvider = value;
			}
		}

		public DataProviderType ProviderType
		{
			get
			{
				return DB2ConnectionControl.ProviderType;
			}
			set
			{
				DB2ConnectionControl.ProviderType = value;
			}
		}

		public bool ShowAdditionalInfo
		{
			get
			{
				return DB2ConnectionControl.ShowAdditionalInfo;
			}
			set
			{
				DB2ConnectionControl.ShowAdditionalInfo = value;
			}
		}

		public bool AskForDatabaseName
		{
			get
			{
				return DB2ConnectionControl.AskForDatabaseName;
			}
			set
			{
				DB2ConnectionControl.AskForDatabaseName = value;
			}
		}

		/// <summary>
		/// Handlers attach to the inner control, which raises them; removing a handler goes through
		/// the same path.
		/// </summary>
		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected
		{
			add
			{
				DB2ConnectionControl.DatabaseSelected += value;
			}
			remove
			{
				DB2ConnectionControl.DatabaseSelected -= value;
			}
		}

		public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified
		{
			add
			{
				DB2ConnectionControl.DatabaseModified += value;
			}
			remove
			{
				DB2ConnectionControl.DatabaseModified -= value;
			}
		}
	}
}
