/*
 * Registers a server-management module with the IDE. The constructor fills the base class's
 * command, dockable-window, document-window, bar-mode and MRU collections, and subscribes to the
 * IDE manager's Initialized event. The Server main-menu tree is built in that handler, not in the
 * constructor. What appears depends on license items in the current package, the product type, and
 * the cloud-deployment and embedded-server flags read from JaldaLinContext. The three template
 * classes at the end tie listener, subscriber and schedule documents to persisters that create an
 * empty file or load an existing one as XML.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Packaging;
using Selmerel.ServerManager.IDE_Components.Commands.Server;
using Selmerel.ServerManager.MultitenantLandlordServerCommands;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using ScheduledJobTransferPersister = Selmerel.Transfer.Server.ScheduledJobTransferPersister;

namespace Selmerel.ServerManager;

public class ServerManagerModule : IdeModuleBase, ILicensedModule
{
	/// <summary>
	/// Only the synchronous registrations happen here. The main menu is left to
	/// Instance_Initialized, which runs when the IDE manager raises Initialized and may skip the
	/// menu entirely after its license check.
	/// </summary>
	public ServerManagerModule()
	{
		Name = "ServerManager";
		AddCommands();
		AddDockableWindows();
		AddToolbars();
		AddDocumentWindowTypes();
		AddBarModes();
		AddPopupMenus();
		AddFileMruTags();
		IdeManager.Instance.Initialized += Instance_Initialized;
	}

	/// <summary>
	/// Builds a new FileMruInfo on every read rather than caching one.
	/// </summary>
	protected FileMruInfo ModuleMruInfo => new(Mru.Server, "IconMissing16", "&Server");

	/// <summary>
	/// This license item name is checked both by Instance_Initialized, to gate the main menu, and
	/// by IncludesServerExplorer, to gate the explorer windows.
	/// </summary>
	public string LicenseCode => "ModuleServerManager";

	void Instance_Initialized(object sender, System.EventArgs e)
	{
		// Only the Debug product type is gated here: there the Server menu appears only when the
		// package licenses LicenseCode, while any other product type always gets it.
		if (JaldaLinContext.ProductType == ProductType.Debug && !JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(LicenseCode))
			return;

		AddToMainMenu();
	}

	void AddCommands()
	{
		// Command instances are built from the executing assembly, with ServerIdeCommands passed
		// as the second argument. Because this runs in the constructor, they are in Commands
		// before Initialized can trigger AddToMainMenu, which links to command types.
		var commandList = new CommandList();
		commandList.InstantiateCommands(
			System.Reflection.Assembly.GetExecutingAssembly(),
			typeof(ServerIdeCommands)
		);

		foreach (ICommand command in commandList)
		{
			Commands.Add(command);
		}
	}

	void AddFileMruTags()
	{
		// One MRU tag per document kind handled by the listener, subscriber and schedule templates
		// at the bottom of this file.
		AddMruTag(new FileMruInfo(Mru.EventListener, "IconMissing16", "Event Listener"));
		AddMruTag(new FileMruInfo(Mru.EventSubscriber, "IconMissing16", "Event Subscriber"));
		AddMruTag(new FileMruInfo(Mru.Schedule, "IconMissing16", "Schedule"));
	}

	void AddDockableWindows()
	{
		// The explorer (Ctrl+Alt+E) and browser (Ctrl+Alt+B) are registered together or not at
		// all. Both dock left, sit in the DockWin.ServerGroup submenu and the "All" group, and
		// cannot become documents.
		if (IncludesServerExplorer())
		{
			var serverExplorerWindowProperties = new DockableWindowProperties(
				"ServerExplorer",
				DockWin.ServerExplorer,
				DockPosition.Left,
				typeof(ServerExplorerWPF),
				AKeys.Control | AKeys.Alt | AKeys.E
			)
			{
				SubMenuName = DockWin.ServerGroup,
				GroupName = "All",
				CanBecomeDocument = false
			};

			DockableWindows.Add(serverExplorerWindowProperties);

			DockableWindows.Add(new DockableWindowProperties("ServerBrowser",
					DockWin.DeploymentBrowser, DockPosition.Left,
					typeof(ServerBrowserControlWPF), AKeys.Control | AKeys.Alt | AKeys.B)
				{
					GroupName = "All",
					CanBecomeDocument = false,
					SubMenuName = DockWin.ServerGroup
				});
		}
	}

	/// <summary>
	/// Returns false only when three things hold at once: the package lacks LicenseCode, the
	/// product type is Debug, and IsDebug is false. For example, an unlicensed non-Debug product
	/// still returns true at the second check.
	/// </summary>
	bool IncludesServerExplorer()
	{
		if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(LicenseCode))
		{
			return true;
		}

		if (JaldaLinContext.ProductType != ProductType.Debug) return true;

		if (JaldaLinContext.IsDebug) return true;

		return false;
	}

	void AddToolbars()
	{
	}

	void AddToMainMenu()
	{
		// Builds one Server popup holding the submenus Configure, Jobs, Deployment Settings,
		// Manage, Cluster Manage, Repository Settings and Security. Each submenu is filled through
		// the builder before its CreateCommandLink result is attached to the Server popup, and the
		// Server popup is handed to the IDE last.
		var builder = new ToolBarBuilderBase();

		var serverMenu = new ToolBarPopupButtonCommand("Server", "Server", Menu.ServerAmp);
		var serverConfigMenu = new ToolBarPopupButtonCommand("Configure", "Configure", Menu.ConfigureServerAmp);
		// In cloud deployments the Configure submenu is still filled (license entry and possibly
		// the login commands), but it is never attached, because attaching it further down checks
		// the same flag.
		if (!JaldaLinContext.IsCloudDeployment)
		{
			builder.AddLink
				(serverConfigMenu.DefaultCommandLinks, typeof(ServerCommandBuildRepositoryAndConfigure), true);
		}

		// The first-time login and email-verification commands appear only for non-Debug product
		// types.
		if (JaldaLinContext.ProductType != ProductType.Debug)
		{
			builder.AddLink
				(serverConfigMenu.DefaultCommandLinks, typeof(ServerCommandUserFirstTimeLogin));

			builder.AddLink
				(serverConfigMenu.DefaultCommandLinks, typeof(ServerCommandUserFirstTimeVerifyEmail));
		}

		// This vector database command needs both an on-premises deployment and the ModuleAiFlow
		// license. Repository Settings adds its own vector database commands under the license
		// check alone.
		if (!JaldaLinContext.IsCloudDeployment
			&& JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow"))
		{
			builder.AddLink
				(serverConfigMenu.DefaultCommandLinks, typeof(ServerCommandBuildVectorDb));
		}

		builder.AddLink
			(serverConfigMenu.DefaultCommandLinks, typeof(ServerExplorerCommandServerEnterLicense));

		if (!JaldaLinContext.IsCloudDeployment)
		{
			builder.AddLink
				(serverMenu.DefaultCommandLinks, serverConfigMenu.CreateCommandLink());
		}

		// Monitor and purge links are added unconditionally, so Jobs is never empty even without
		// the ModuleScheduler license.
		var jobsMenu = new ToolBarPopupButtonCommand("Jobs", "Jobs", Menu.Jobs);
		if (JaldaLinContext.Client.LicenseManager
			.CurrentPackage.IsItemLicensed("ModuleScheduler"))
		{
			builder.AddLink
				(jobsMenu.DefaultCommandLinks, typeof(ServerCommandScheduleTasksForStudioToolbar));
		}

		builder.AddLink
			(jobsMenu.DefaultCommandLinks, typeof(ServerCommandMonitorServerForStudioToolbar));

		builder.AddLink
			(jobsMenu.DefaultCommandLinks, typeof(ServerExplorerCommandPurgeStaleJobs));

		builder.AddLink
			(serverMenu.DefaultCommandLinks, jobsMenu.CreateCommandLink(), true);

		// The standard deployment link is always present. The virtual data-model deployment needs
		// DataModelDeployments, and the bot deployment appears only in QA or experimental
		// packages.
		var deploymentMenu = new ToolBarPopupButtonCommand("Deployment Settings", "Deployment Settings", Menu.DeploymentSettings);
		builder.AddLink
			(deploymentMenu.DefaultCommandLinks, typeof(ServerExplorerCommandDeploymentForStudioToolbar));

		if (JaldaLinContext.Client.LicenseManager
			.CurrentPackage.IsItemLicensed("DataModelDeployments"))
		{
			builder.AddLink
				(deploymentMenu.DefaultCommandLinks, typeof(ServerExplorerCommandVirtualModelDeploymentForStudioToolbar));
		}

		if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
		{
			builder.AddLink
				(deploymentMenu.DefaultCommandLinks, typeof(ServerCommandBotDeployment));
		}

		builder.AddLink
			(serverMenu.DefaultCommandLinks, deploymentMenu.CreateCommandLink(), true);

		var serverManageMenu = new ToolBarPopupButtonCommand("Manage", "Manage", Menu.ManageServerAmp);
		// The two cloud checks in this submenu are exact complements, so exactly one branch runs.
		// On-premises gets the five configuration and diagnostic commands; cloud gets only the
		// cloud general-settings command.
		if (!JaldaLinContext.IsCloudDeployment)
		{
			builder.AddLink
				(serverManageMenu.DefaultCommandLinks, typeof(ServerExplorerCommandServerConfigure), true);

			builder.AddLink
				(serverManageMenu.DefaultCommandLinks, typeof(ServerExplorerCommandChangeRepositoryDatabase));

			builder.AddLink
				(serverManageMenu.DefaultCommandLinks, typeof(ServerExplorerCommandGeneralConfigurations));

			builder.AddLink
				(serverManageMenu.DefaultCommandLinks, typeof(WriteServerDiagnostics));

			builder.AddLink
				(serverManageMenu.DefaultCommandLinks, typeof(ServerExplorerCommandServerInfo));
		}

		if (JaldaLinContext.IsCloudDeployment)
		{
			builder.AddLink
				(serverManageMenu.DefaultCommandLinks, typeof(ServerExplorerCloudCommandGeneralSettings));
		}

		builder.AddLink
			(serverMenu.DefaultCommandLinks, serverManageMenu.CreateCommandLink(), true);

		// Cluster Manage exists when the package is QA or experimental, or when the server is not
		// embedded. For example, an embedded server with a regular package gets no cluster menu at
		// all.
		if (JaldaLinContext.Client.LicenseManager
			.CurrentPackage.IsQaOrExperimental
			 || !JaldaLinContext.IsEmbeddedServer())
		{
			var clusterMgr = new ToolBarPopupButtonCommand("Cluster Manage",
				"Cluster Manage",
				Menu.ClusterManage);

			// The cluster log and API log are the only unconditional entries here. The three
			// cluster configuration commands need an on-premises deployment, and client
			// certificates need their own license item.
			builder.AddLink
				(clusterMgr.DefaultCommandLinks, typeof(ServerExplorerCommandClusterLog));

			if (!JaldaLinContext.IsCloudDeployment)
			{
				builder.AddLink
					(clusterMgr.DefaultCommandLinks, typeof(ServerExplorerCommandMonitorServerCluster));

				builder.AddLink
					(clusterMgr.DefaultCommandLinks, typeof(ServerExplorerCommandClusterSettings));

				builder.AddLink
					(clusterMgr.DefaultCommandLinks, typeof(ServerExplorerCommandClusterServerProfiles));
			}

			builder.AddLink
				(clusterMgr.DefaultCommandLinks, typeof(ServerExplorerCommandApiLog));

			if (JaldaLinContext.Client.LicenseManager
				.CurrentPackage.IsItemLicensed("ClientCertificates"))
			{
				builder.AddLink
					(clusterMgr.DefaultCommandLinks,
						typeof(ServerExplorerCommandClientCertificates));
			}

			builder.AddLink
				(serverMenu.DefaultCommandLinks, clusterMgr.CreateCommandLink(), true);
		}

		var repositoryMenu = new ToolBarPopupButtonCommand("Repository Settings", "Repository Settings", Menu.RepositorySettings);
		builder.AddLink
			(repositoryMenu.DefaultCommandLinks, typeof(ServerCommandBuildRepository), true);

		builder.AddLink
			(repositoryMenu.DefaultCommandLinks, typeof(ServerCommandGenerateRepositoryCreateScript));

		builder.AddLink
			(repositoryMenu.DefaultCommandLinks, typeof(ServerCommandUpgradeRepository));

		builder.AddLink
			(repositoryMenu.DefaultCommandLinks, typeof(ServerCommandGenerateRepositoryUpgradeScript));

		if (JaldaLinContext.Client.LicenseManager
			.CurrentPackage.IsItemLicensed("ModuleAiFlow"))
		{
			builder.AddLink(repositoryMenu.DefaultCommandLinks, typeof(ServerCommandBuildVectorDb2));

			builder.AddLink(repositoryMenu.DefaultCommandLinks, typeof(ServerCommandUpgradeVectorDb));
		}

		var cloudServerManagementMenu = new ToolBarPopupButtonCommand("Cloud Server Management", "Cloud Server Management", Menu.TenantManagement);

		// The multi-tenant repository commands need an on-premises deployment plus the QA, debug
		// or instrumentation flag. They land in Repository Settings, which is itself attached only
		// on-premises.
		if (!JaldaLinContext.IsCloudDeployment && JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
		{
			builder.AddLink
				(repositoryMenu.DefaultCommandLinks, typeof(ServerCommandChangeMultiTenantDatabase));

			builder.AddLink
				(repositoryMenu.DefaultCommandLinks, typeof(MultitenantLandlordServerCommandBuildMultiTenantRepository));
		}

		if (!JaldaLinContext.IsCloudDeployment)
		{
			builder.AddLink
				(serverMenu.DefaultCommandLinks, repositoryMenu.CreateCommandLink(), true);
		}

		// Security is attached under every deployment, product type and license combination.
		var securityMenu = new ToolBarPopupButtonCommand("Security", "Security", Menu.SecurityServerAmp);
		builder.AddLink
			(securityMenu.DefaultCommandLinks, typeof(ServerCommandUserLogin), true);

		builder.AddLink
			(securityMenu.DefaultCommandLinks, typeof(ServerCommandUserLogout));

		builder.AddLink
			(securityMenu.DefaultCommandLinks, typeof(ServerExplorerCommandUserListForStudioToolbar), true);

		builder.AddLink
			(securityMenu.DefaultCommandLinks, typeof(ServerExplorerCommandRoleForStudioToolbar));

		builder.AddLink
			(serverMenu.DefaultCommandLinks, securityMenu.CreateCommandLink(), true);

		// Only the Server popup's wrapper goes to the IDE, with 3 passed as the position argument.
		// Every other entry reaches the main menu through the links nested under it.
		IdeManager.Instance.AddCommandToMainMenu(serverMenu.Wrapper, 3);
	}

	void AddPopupMenus()
	{
	}

	void AddDocumentWindowTypes()
	{
		// Window types are registered first, then named templates that point at those window
		// types. Templates added without a FileType argument take whatever the overload defaults
		// to.
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowJobListWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowRealTimeWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowSchedulerWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowClusterEventsWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowServerInfoWpf)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowServerHealthMonitoringInfoWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowServerProfilesWpf)));

		// The connection-properties window and its template are registered only outside cloud
		// deployments. The general-settings window and its template are registered only inside
		// them.
		if (!JaldaLinContext.IsCloudDeployment)
		{
			DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowServerConnectionPropertiesWPF)));
		}

		if (JaldaLinContext.IsCloudDeployment)
		{
			DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowServerGeneralSettingsWPF)));
		}

		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowSwaggerUIWPF)));

		if (!JaldaLinContext.IsCloudDeployment)
		{
			DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowServerConnectionPropertiesWPF)));
		}

		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowSwaggerUIWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowClusterSettingsWpf)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowGeneralConfigurationsWpf)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowClusterRealtimeEventInfoWPF)));

		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowClientPermissionWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowClientUsersListWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowClientAuthenticationWPF)));

		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowDeploymentWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowBotDeploymentWpf)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowDataModelDeployments)));

		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowEditResourceWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowEndpointRuntimeTraceWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowApiLogWPF)));
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowAS2Setup)));

		DocumentTemplates.Add("JobList", typeof(DocumentWindowJobListWPF), FileType.None);

		DocumentTemplates.Add("RealTimeJobList", typeof(DocumentWindowRealTimeWPF), FileType.None);

		DocumentTemplates.Add("ServerInfo", typeof(DocumentWindowServerInfoWpf), FileType.None);
		if (JaldaLinContext.IsCloudDeployment)
		{
			DocumentTemplates.Add("General Settings", typeof(DocumentWindowServerGeneralSettingsWPF), FileType.None);
		}
		DocumentTemplates.Add("Scheduler", typeof(DocumentWindowSchedulerWPF), FileType.None);

		DocumentTemplates.Add("ServerEvents", typeof(DocumentWindowClusterEventsWPF), FileType.None);

		DocumentTemplates.Add("New Group",
			typeof(DocumentWindowClientAuthenticationWPF), FileType.None);
		DocumentTemplates.Add("Client Permission List",
			typeof(DocumentWindowClientPermissionWPF), FileType.None);
		DocumentTemplates.Add("Client Users List",
			typeof(DocumentWindowClientUsersListWPF), FileType.None);

		DocumentTemplates.Add("ServerHealthMonitoringInfo",
			typeof(DocumentWindowServerHealthMonitoringInfoWPF), FileType.None);

		DocumentTemplates.Add("ServerProfileInfo", typeof(DocumentWindowServerProfilesWpf));

		if (!JaldaLinContext.IsCloudDeployment)
		{
			DocumentTemplates.Add("ServerConnectionProperties", typeof(DocumentWindowServerConnectionPropertiesWPF), FileType.None);
		}
		DocumentTemplates.Add("SwaggerUI", typeof(DocumentWindowSwaggerUIWPF), FileType.None);

		if (!JaldaLinContext.IsCloudDeployment)
		{
			DocumentTemplates.Add("ServerConnectionProperties", typeof(DocumentWindowServerConnectionPropertiesWPF), FileType.None);
		}

		DocumentTemplates.Add("RepositoryProperties",
			typeof(DocumentWindowClusterSettingsWpf));

		DocumentTemplates.Add("GeneralConfigurations",
			typeof(DocumentWindowGeneralConfigurationsWpf));

		DocumentTemplates.Add("ClusterRealtimeEventInfos",
			typeof(DocumentWindowClusterRealtimeEventInfoWPF), FileType.None);

		DocumentTemplates.Add("Deployment", typeof(DocumentWindowDeploymentWPF), FileType.None);
		DocumentTemplates.Add("BotDeployment", typeof(DocumentWindowBotDeploymentWpf), FileType.None);

		// Unlike the name-and-type templates above, these are instances whose own classes handle
		// creating and loading files.
		DocumentTemplates.Add(new DocumentTemplateListener());
		DocumentTemplates.Add(new DocumentTemplateSubscriber());
		DocumentTemplates.Add(new DocumentTemplateSchedule());

		DocumentTemplates.Add("EditRoleResource", typeof(DocumentWindowEditResourceWPF));

		DocumentTemplates.Add("EndpointRuntimeTrace",
			typeof(DocumentWindowEndpointRuntimeTraceWPF));

		// The client-certificates window is registered unconditionally and has no named template,
		// even though its menu link requires the ClientCertificates license.
		DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowClientCertificatesWPF)));

		DocumentTemplates.Add("ApiLogs", typeof(DocumentWindowApiLogWPF));
		DocumentTemplates.Add("AS2 Setup", typeof(DocumentWindowAS2Setup));
	}

	void AddBarModes()
	{
		// Adds a bar manager mode whose string matches the module Name set in the constructor.
		BarManagerModes.Add("ServerManager");
	}
}

/// <summary>
/// Common base for the server document templates below; it adds nothing to DocumentTemplateBase
/// beyond a distinct type.
/// </summary>
class DocumentTemplateServerBase : DocumentTemplateBase
{
	public DocumentTemplateServerBase() : base() { }
}

/// <summary>
/// Subscriber documents can be renamed, copied, moved and deleted. Unlike the schedule template,
/// this one leaves FileType unset.
/// </summary>
class DocumentTemplateSubscriber : DocumentTemplateServerBase
{
	public DocumentTemplateSubscriber() : base()
	{
		Name = "Subscriber";
		Description = DocDesc.Subscriber.Description;
		DocumentWindowClass = typeof(DocumentTemplateSubscriber);
		NewFileNamePrefix = DocDesc.Subscriber.NewFilePrefix;
		TemplateFlags = DocumentTemplateFlags.AllowRename
			| DocumentTemplateFlags.AllowCopy
			| DocumentTemplateFlags.AllowMove
			| DocumentTemplateFlags.AllowDelete;
	}

	/// <summary>
	/// Passes null as the instance, so the persister decides what an empty subscriber document
	/// contains when it writes filePath.
	/// </summary>
	public override void CreateAndSaveEmptyDocument(string filePath)
	{
		SubscriberDocumentPersister persister = new();
		persister.CreateAndSaveInstance(filePath, null);
	}

	/// <summary>
	/// A fresh persister is created per call, so nothing is shared between loads. The XML-loaded
	/// object is returned as-is for the caller to interpret.
	/// </summary>
	public override object Load(string filePath)
	{
		SubscriberDocumentPersister persister = new();
		return persister.LoadXmlFromFile(filePath);
	}
}

/// <summary>
/// Mirrors the subscriber template, using the listener descriptions and ListenerDocumentPersister
/// for both creating and loading files.
/// </summary>
class DocumentTemplateListener : DocumentTemplateServerBase
{
	public DocumentTemplateListener() : base()
	{
		Name = "Listener";
		Description = DocDesc.Listener.Description;
		DocumentWindowClass = typeof(DocumentTemplateListener);
		NewFileNamePrefix = DocDesc.Listener.NewFilePrefix;
		TemplateFlags = DocumentTemplateFlags.AllowRename
					| DocumentTemplateFlags.AllowCopy
					| DocumentTemplateFlags.AllowMove
					| DocumentTemplateFlags.AllowDelete;
	}

	public override void CreateAndSaveEmptyDocument(string filePath)
	{
		ListenerDocumentPersister persister = new();
		persister.CreateAndSaveInstance(filePath, null);
	}

	public override object Load(string filePath)
	{
		ListenerDocumentPersister persister = new();
		return persister.LoadXmlFromFile(filePath);
	}
}

/// <summary>
/// The only server template that sets FileType (ScheduleFile). Its persister resolves to the
/// Selmerel.Transfer.Server type through the alias at the top of the file.
/// </summary>
class DocumentTemplateSchedule : DocumentTemplateServerBase
{
	public DocumentTemplateSchedule() : base()
	{
		Name = "Schedule";
		Description = DocDesc.Schedule.Description;
		FileType = FileType.ScheduleFile;
		DocumentWindowClass = typeof(DocumentTemplateSchedule);
		NewFileNamePrefix = DocDesc.Schedule.NewFilePrefix;
		TemplateFlags = DocumentTemplateFlags.AllowRename
					| DocumentTemplateFlags.AllowCopy
					| DocumentTemplateFlags.AllowMove
					| DocumentTemplateFlags.AllowDelete;
	}

	/// <summary>
	/// As with the other templates, null is handed to the persister, which decides the content of
	/// an empty schedule file.
	/// </summary>
	public override void CreateAndSaveEmptyDocument(string filePath)
	{
		ScheduledJobTransferPersister persister = new();
		persister.CreateAndSaveInstance(filePath, null);
	}

	public override object Load(string filePath)
	{
		var persister = new ScheduledJobTransferPersister();
		return persister.LoadXmlFromFile(filePath);
	}
}
