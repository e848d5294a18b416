/*
 * Builds the toolbars and right-click popup menus for the server management views: the server
 * explorer tree, server profiles, a list editor, server events, API statistics, server health, job
 * lists, real-time monitoring and server info. Most builders read the IDE's bar manager once and
 * create each command from its Type through CreateCommand. Each command is bound to the view
 * control it acts on, and its link is appended through the inherited AddLink or AddPopupMenuLink;
 * the same bar manager is then assigned to the toolbar last. Which links appear is decided per
 * call from JaldaLinContext: the cloud deployment flag, the product type, the QA or experimental
 * package flag and named licensed items. Filter toolbars also hand the filter widgets they create
 * to their clear button, so that button holds a reference to each of them.
 */
using System;
using System.ComponentModel;
using System.Net.Security;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager.IDE_Components.Commands.Server;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;
using Selmerel.UserInterface;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Holds no fields of its own. Every method works only on its arguments, the inherited
	/// IdeManager and the static JaldaLinContext, and each call builds fresh command and widget
	/// instances.
	/// </summary>
	public class ServerToolbarBuilder : ToolBarBuilderBase
	{
		/// <summary>
		/// Fills the server explorer toolbar, binding each command to the tree control. Links meant
		/// for the Configure popup go into its DefaultCommandLinks rather than onto the toolbar,
		/// and the popup itself is attached only outside cloud deployments. On cloud, the
		/// first-time login, email verification and license links built into it are therefore not
		/// shown. Every other link goes straight onto the toolbar, gated by cloud, QA package and
		/// license checks.
		/// </summary>
		public void BuildBrowserToolBar(ISelmerelToolBar toolbar, ServerExplorerTreeWPF control)
		{
			var barManager = IdeManager.BarManager;

			var configureServerAmp = new ToolBarPopupButtonCommand("Configure", "Configure", Localizable.Menu.ConfigureServerAmp);


			// Passing true starts a new group for the build-and-configure link; calls that use the
			// four-argument overload pass false.
			if (!JaldaLinContext.IsCloudDeployment)
				AddServerExplorerMenuLink(configureServerAmp.DefaultCommandLinks, typeof(ServerCommandBuildRepositoryAndConfigure), control, barManager,true);


			// First-time login and email verification are added for every product type except the
			// one compared here; the license link below follows regardless.
			if (JaldaLinContext.ProductType != ProductType.SelmerelCore)
			{
				AddServerExplorerMenuLink(configureServerAmp.DefaultCommandLinks, typeof(ServerCommandUserFirstTimeLogin), control, barManager);
				AddServerExplorerMenuLink(configureServerAmp.DefaultCommandLinks, typeof(ServerCommandUserFirstTimeVerifyEmail), control, barManager);
			}
			
			AddServerExplorerMenuLink(configureServerAmp.DefaultCommandLinks, typeof(ServerExplorerCommandServerEnterLicense), control, barManager);


            if (!JaldaLinContext.IsCloudDeployment)
                AddServerExplorerMenuLink(configureServerAmp.DefaultCommandLinks, typeof(ServerCommandRebuildRepositoryAndReconfigure), control, barManager,true);


			if (!JaldaLinContext.IsCloudDeployment)
				toolbar.CommandLinks.Add(configureServerAmp.CreateCommandLink());

			AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandRefresh), control, barManager);

			// The || short-circuits, so the package is consulted only on cloud deployments;
			// outside cloud the connect link is always added.
			if (!JaldaLinContext.IsCloudDeployment || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
				AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandConnectToServer), control, barManager);

			// Unlike the check above, this null-conditional chain with ?? false treats a missing
			// Client, LicenseManager or CurrentPackage as not QA. Tracing both conditions: cloud
			// with a QA package gets connect and select-environment, cloud without one gets
			// neither, and non-cloud gets connect only.
			if (JaldaLinContext.IsCloudDeployment && (JaldaLinContext.Client?.LicenseManager?.CurrentPackage?.IsQaOrExperimental ?? false))
			{
				AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandSelectEnvironment), control, barManager);
			}

			AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandJobManager), control, barManager,true);

			// License item names are matched as literal strings. This toolbar checks
			// "ModuleVirtualDataModel" below, while BuildClusterMenu gates its virtual model links
			// on "ModuleDatamodel".
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleScheduler"))
				AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerCommandScheduleTasksForServerExplorer), control, barManager);

			AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandDeployment), control, barManager);

			// Spawn and kill test servers share one license check; spawn starts a group so the
			// pair sits together.
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("CommandTestServer"))
			{
				AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandsSpawnTestServers), control, barManager, true);
				AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandKillTestServers), control, barManager);
			}
				

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandStartWorkerServers), control, barManager);


            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleVirtualDataModel"))
			{
				AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandVirtualModelDeployment), control, barManager, true);
				AddServerExplorerMenuLink(toolbar.CommandLinks, typeof(ServerExplorerCommandVirtualModelCacheSchedulesBrowser), control, barManager);
            }



            // The bar manager is assigned only after every link has been added, the same order
            // each ISelmerelToolBar builder in this class follows.
            toolbar.BarManager = barManager;
		}

		/// <summary>
		/// Adds add, remove and save links for server profiles, all bound to the same control with
		/// no group breaks.
		/// </summary>
		public void BuildServerProfilesToolBar(ISelmerelToolBar toolBar,  ServerProfilesControlWpf serverProfilesControl)
		{
			var barManager = IdeManager.BarManager;

			AddServerProfileMenuLink(toolBar.CommandLinks, typeof(ServerProfilesCommandAdd), serverProfilesControl, false, barManager);
			AddServerProfileMenuLink(toolBar.CommandLinks, typeof(ServerProfilesCommandRemove), serverProfilesControl, false, barManager);
			AddServerProfileMenuLink(toolBar.CommandLinks, typeof(ServerProfilesCommandSave), serverProfilesControl, false, barManager);

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Casts the reflected instance to ServerProfileCommandBase, so a type outside that
		/// hierarchy throws InvalidCastException here before any link is added. The control is set
		/// before AddLink, so the command already has its target when the link is built.
		/// </summary>
		public void AddServerProfileMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
			ServerProfilesControlWpf serverProfilesControl, bool beginAGroup, ISelmerelBarManager barManager)
		{
			ServerProfileCommandBase command = (ServerProfileCommandBase)CreateCommand(type);

			command.ServerProfilesControl = serverProfilesControl;

			AddLink(commandLinks, command, beginAGroup, barManager);
		}

		/// <summary>
		/// Same add, remove and save trio as the profiles toolbar, but the commands come from the
		/// ListEditorCommandBase family and target any IListEditorControl.
		/// </summary>
		public void BuildListEditorToolBar(ISelmerelToolBar toolBar,  IListEditorControl listEditorControl)
		{
			var barManager = IdeManager.BarManager;

			AddListEditorMenuLink(toolBar.CommandLinks, typeof(ListEditorCommandAdd), listEditorControl, false, barManager);
			AddListEditorMenuLink(toolBar.CommandLinks, typeof(ListEditorCommandRemove), listEditorControl, false, barManager);
			AddListEditorMenuLink(toolBar.CommandLinks, typeof(ListEditorCommandSave), listEditorControl, false, barManager);

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Same pattern as AddServerProfileMenuLink: reflect, cast to ListEditorCommandBase
		/// (throwing InvalidCastException for other types), bind the control, then add.
		/// </summary>
		public void AddListEditorMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
			IListEditorControl listEditorControl, bool beginAGroup, ISelmerelBarManager barManager)
		{
			ListEditorCommandBase command = (ListEditorCommandBase)CreateCommand(type);
			command.ListEditorControl = listEditorControl;

			AddLink(commandLinks, command, beginAGroup, barManager);
		}

		/// <summary>
		/// Lays out the server events toolbar in order: navigation and refresh commands, then label
		/// and widget pairs for servers, severity, date range and search, then the show and clear
		/// buttons. The widgets are constructed directly with the events list control rather than
		/// through CreateCommand.
		/// </summary>
		public void BuildServerEventsToolBar(ISelmerelToolBar toolBar, ServerEventsListControlWPF serverEventsListControl)
		{
			var barManager = IdeManager.BarManager;

			AddServerEventMenuLink(toolBar.CommandLinks, typeof(ServerEventListCommandScrollToTop), serverEventsListControl, false, barManager);
			AddServerEventMenuLink(toolBar.CommandLinks, typeof(ServerEventListCommandPauseAutoRefresh), serverEventsListControl, false, barManager);
			AddServerEventMenuLink(toolBar.CommandLinks, typeof(ServerEventsCommandRefresh), serverEventsListControl, false, barManager);
			AddServerEventMenuLink(toolBar.CommandLinks, typeof(ServerEventListCommandScrollToBottom), serverEventsListControl, false, barManager);

			// Created outside the cloud check because the clear button below takes a reference to
			// it, even on cloud deployments where the combo is never put on the toolbar.
			var toolBarButtonServersForServerEventsCombo = new ToolBarButtonServersForServerEventsCombo(serverEventsListControl);

			if (!JaldaLinContext.IsCloudDeployment)
			{
				var labelServers = new ToolbarServersLabel();
				// The servers label starts a new group; the later labels pass no group flag.
				AddLink(toolBar.CommandLinks, labelServers.CreateCommandLink(), true);
				AddLink(toolBar.CommandLinks, toolBarButtonServersForServerEventsCombo.CreateCommandLink());
			}

			var labelSeverity = new ToolbarSeverityLabel();
			AddLink(toolBar.CommandLinks, labelSeverity.CreateCommandLink());
			var toolBarButtonSeverityCombo = new ToolBarButtonSeverityCombo(serverEventsListControl);
			AddLink(toolBar.CommandLinks, toolBarButtonSeverityCombo.CreateCommandLink());

			var labelDateRange = new ToolbarDateRangeLabel();
			AddLink(toolBar.CommandLinks, labelDateRange.CreateCommandLink());
			var toolBarToolBarButtonDateRangeCombo = new ToolBarButtonDateRangeCombo(serverEventsListControl);
			AddLink(toolBar.CommandLinks, toolBarToolBarButtonDateRangeCombo.CreateCommandLink());

			var labelSearch = new ToolbarSearchLabel();
			AddLink(toolBar.CommandLinks, labelSearch.CreateCommandLink());
			var toolBarSearchTextBoxForServerEvents = new ToolbarSearchTextBoxForServerEvents(serverEventsListControl);
			AddLink(toolBar.CommandLinks, toolBarSearchTextBoxForServerEvents.CreateCommandLink());

			var toolbarButtonShowSearchResultsForServerEvents = new ToolbarButtonShowSearchResultsForServerEvents(serverEventsListControl);
			AddLink(toolBar.CommandLinks, toolbarButtonShowSearchResultsForServerEvents.CreateCommandLink());

			// The clear button receives the search box and all three combos created in this
			// method, so it holds a reference to every filter widget here. On cloud it still holds
			// the servers combo that was not added.
			var toolBarButtonClearSearchResultsForServerEvents = new ToolbarButtonClearSearchResultsForServerEvents(serverEventsListControl)
			{
				ToolbarSearchTextBoxForServerEvents = toolBarSearchTextBoxForServerEvents,
				ToolBarButtonSeverityCombo = toolBarButtonSeverityCombo,
				ToolBarButtonServersForServerEventsCombo = toolBarButtonServersForServerEventsCombo,
				ToolBarButtonDateRangeCombo = toolBarToolBarButtonDateRangeCombo
			};
			AddLink(toolBar.CommandLinks, toolBarButtonClearSearchResultsForServerEvents.CreateCommandLink());

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Same reflect, cast and bind pattern for ServerEventListCommandBase types; a mismatched
		/// type fails at the cast.
		/// </summary>
		public void AddServerEventMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
			ServerEventsListControlWPF serverEventsListControl, bool beginAGroup, ISelmerelBarManager barManager)
		{
			ServerEventListCommandBase command = (ServerEventListCommandBase)CreateCommand(type);
			command.ServerEventsListControl = serverEventsListControl;

			AddLink(commandLinks, command, beginAGroup, barManager);
		}


		/// <summary>
		/// The API report's WinForms toolbar: Refresh, the date-range combo, Clear Filter (which
		/// resets that combo) and Export, each bound to the report control.
		/// </summary>
		public void BuildApiStatReportingToolBar(QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar, ApiStatReportingControl control)
		{
			// The date-range combo is created first so the same instance can be both placed on the
			// toolbar and handed to the clear-filter button. This toolbar type takes links through
			// CommandLinks.Add directly, with no bar manager or group flags.
			var toolBarButtonGenericDateRangeCombo = new ToolBarButtonGenericDateRangeCombo(control);

			toolBar.CommandLinks.Add(new ToolbarButtonRefreshApiReport(control).CreateCommandLink());
			toolBar.CommandLinks.Add(toolBarButtonGenericDateRangeCombo.CreateCommandLink());
			toolBar.CommandLinks.Add(new ToolbarButtonClearFilterApiReport(control)
			{
				ToolBarButtonGenericDateRangeCombo = toolBarButtonGenericDateRangeCombo
			}.CreateCommandLink());
			toolBar.CommandLinks.Add(new ToolbarButtonExportApiReport(control).CreateCommandLink());
		}

		/// <summary>
		/// Clearing the links first means calling this again leaves a single refresh link instead
		/// of appending another; no other builder here clears its toolbar.
		/// </summary>
		public void BuildServerHealthToolBar(ISelmerelToolBar toolBar, DocumentWindowServerHealthMonitoringInfoWPF documentWindowServerHealthMonitoringInfo)
		{
			var barManager = IdeManager.BarManager;
			toolBar.CommandLinks.Clear();

			AddServerHeathMenuLink(toolBar.CommandLinks, typeof(ServerHealthCommandRefresh), documentWindowServerHealthMonitoringInfo, false, barManager);

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Casts to ServerHealthCommandBase and binds the health monitoring window before adding
		/// the link.
		/// </summary>
		public void AddServerHeathMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, DocumentWindowServerHealthMonitoringInfoWPF DocumentWindowServerHealthMonitoringInfo, bool beginAGroup, ISelmerelBarManager barManager)
		{
			ServerHealthCommandBase command = (ServerHealthCommandBase)CreateCommand(type);
			command.DocumentWindowServerHealthMonitoringInfo = DocumentWindowServerHealthMonitoringInfo;

			AddLink(commandLinks, command, beginAGroup, barManager);
		}


		/// <summary>
		/// Builds the job list toolbar. Commands are bound to the grid passed as control, while the
		/// filter widgets use documentWindowJobList.jobInfoListControl and the search widgets use
		/// the window itself, so both arguments are used. Links passed true start new groups:
		/// details, clear job queue with the delete and terminate links after it, show mine, and
		/// show parent.
		/// </summary>
		public void BuildJoblistToolBar(ISelmerelToolBar toolBar, JobListGridWPF control, DocumentWindowJobListWPF documentWindowJobList)
		{
			var barManager = IdeManager.BarManager;

			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandScrollToTop), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandPauseAutoRefresh), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandRefresh), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandScrollToBottom), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandShowDetails), control, true, barManager);
			
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandClearJobQueue), control, true, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandDeleteSelected), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandDeleteAll), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandTerminateSelected), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandShowMine), control, true, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandShowParent), control, true, barManager);
			

			// Built before the visibility check for the same reason as in the events toolbar: the
			// clear button below keeps a reference to it whether or not it was added.
			var toolBarButtonServersFrJobsManagerCombo = new ToolBarButtonServersFrJobsManagerCombo(documentWindowJobList.jobInfoListControl);

			var labelServers = new ToolbarServersLabel();
			// Same short-circuit as the explorer toolbar: non-cloud always shows the servers
			// filter, and cloud shows it only for a QA or experimental package.
			if (!JaldaLinContext.IsCloudDeployment || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				AddLink(toolBar.CommandLinks, labelServers.CreateCommandLink(), true);
				AddLink(toolBar.CommandLinks, toolBarButtonServersFrJobsManagerCombo.CreateCommandLink());
			}

			var labelJobStatus = new ToolbarJobStatusLabel();
			AddLink(toolBar.CommandLinks, labelJobStatus.CreateCommandLink(), true);
			var toolBarButtonJobStatusFilter = new ToolBarButtonJobStatusFilter(documentWindowJobList.jobInfoListControl);
			AddLink(toolBar.CommandLinks, toolBarButtonJobStatusFilter.CreateCommandLink());

			var labelDateRange = new ToolbarDateRangeLabel();
			AddLink(toolBar.CommandLinks, labelDateRange.CreateCommandLink(), true);
			var toolBarButtonDateRangeCombo = new ToolBarButtonDateRangeComboForJobFilter(documentWindowJobList.jobInfoListControl);
			AddLink(toolBar.CommandLinks, toolBarButtonDateRangeCombo.CreateCommandLink());

			var labelSearch = new ToolbarSearchLabel();
			AddLink(toolBar.CommandLinks, labelSearch.CreateCommandLink());
			var toolBarSearchTextBox = new ToolbarSearchTextBox(documentWindowJobList);
			AddLink(toolBar.CommandLinks, toolBarSearchTextBox.CreateCommandLink());

			var toolBarButtonShowSearchResults = new ToolbarButtonShowSearchResults(documentWindowJobList);
			AddLink(toolBar.CommandLinks, toolBarButtonShowSearchResults.CreateCommandLink());

			// The clear button is given the search box and all three filter widgets, so it holds a
			// reference to each.
			var toolbarButtonClearSearchResults = new ToolbarButtonClearSearchResults(documentWindowJobList)
			{
				toolbarSearchTextBox = toolBarSearchTextBox,
				toolBarButtonDateRangeComboForJobFilter = toolBarButtonDateRangeCombo,
				toolBarButtonJobStatusFilter = toolBarButtonJobStatusFilter,
				toolBarButtonServersFrJobsManagerCombo = toolBarButtonServersFrJobsManagerCombo
			};
			AddLink(toolBar.CommandLinks, toolbarButtonClearSearchResults.CreateCommandLink());

			// The advanced search command is added before its label, the reverse of the
			// label-then-widget order used above.
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandAdvanceSearch), control, false, barManager);
			var toolbarAdvancedSearchLabel = new ToolbarAdvancedSearchLabel();
			AddLink(toolBar.CommandLinks, toolbarAdvancedSearchLabel.CreateCommandLink());

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// A shorter variant of the job list toolbar for real-time jobs. It has refresh, details,
		/// start, stop and delete commands on the grid, a view filter combo with an edit button,
		/// and the search trio bound to the job list window.
		/// </summary>
		public void BuildRealTimeMonitoringToolBar(ISelmerelToolBar toolBar, JobListGridWPF control, DocumentWindowJobListWPF documentWindowJobList)
		{
			var barManager = IdeManager.BarManager;

			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandRefresh), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandShowDetails), control, true, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandStartRealtimeJob), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandStopRealTimeJob), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandDeleteSelected), control, false, barManager);
			AddJobInfoMenuLink(toolBar.CommandLinks, typeof(ServerJobListCommandDeleteAll), control, false, barManager);

			var labelView = new ToolbarViewLabel();
			AddLink(toolBar.CommandLinks, labelView.CreateCommandLink());
			var toolBarButtonFilter = new ToolBarButtonFilterCombo();
			AddLink(toolBar.CommandLinks, toolBarButtonFilter.CreateCommandLink());
			// The edit filter object is passed to AddLink as it is, not as a link produced by
			// CreateCommandLink.
			var toolBarButtonEditFilter = new ToolbarButtonEditFilter();
			AddLink(toolBar.CommandLinks, toolBarButtonEditFilter);

			var labelSearch = new ToolbarSearchLabel();
			AddLink(toolBar.CommandLinks, labelSearch.CreateCommandLink());
			var toolBarSearchTextBox = new ToolbarSearchTextBox(documentWindowJobList);
			AddLink(toolBar.CommandLinks, toolBarSearchTextBox.CreateCommandLink());

			var toolBarButtonShowSearchResults = new ToolbarButtonShowSearchResults(documentWindowJobList);
			AddLink(toolBar.CommandLinks, toolBarButtonShowSearchResults.CreateCommandLink());

			// The search box is assigned after the link is added. It is the only widget handed to
			// this clear button; the filter combo and edit button are not linked to it.
			var toolbarButtonClearSearchResults = new ToolbarButtonClearSearchResults(documentWindowJobList);
			AddLink(toolBar.CommandLinks, toolbarButtonClearSearchResults.CreateCommandLink());
			toolbarButtonClearSearchResults.toolbarSearchTextBox = toolBarSearchTextBox;

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Adds a single refresh command bound to the server info container through
		/// AddServerInfoMenuLink.
		/// </summary>
		public void BuildServerInfoToolBar(ISelmerelToolBar toolBar, ServerInfoContainerWpf container)
		{
			var barManager = IdeManager.BarManager;
			AddServerInfoMenuLink(toolBar.CommandLinks, typeof(ServerInfoCommandRefresh), container, false, barManager);
			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Builds the context menu for a cluster node under the name "ServerExplorerCluster" and
		/// returns it to the caller. Job, purge, deployment, user, general configuration and API
		/// log links are always present. The scheduler, data model, realtime, AS2 and client
		/// certificate links depend on license items, and the bot link depends on a QA package. The
		/// log, monitor, settings and profiles block is skipped for cloud and embedded servers.
		/// </summary>
		public PopupMenuBase BuildClusterMenu()
		{
			var menu = PopupMenuBase.CreateInstance("ServerExplorerCluster", IdeManager);

			AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandJobManager));
			AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandPurgeStaleJobs));

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleScheduler"))
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandScheduleTasksForServerExplorer), true);
			}

			AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandDeployment));
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDatamodel"))
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandVirtualModelDeployment));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandOpenADMBrowser));
			}

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandBotDeployment));
			}

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleRealTimeDataflow"))
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandClusterRealtimeEvents));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandRealtimeJobManager));
			}

			// The user management block always starts a new group, whatever licensed links come
			// before it.
			AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandUserLogin), true);
			AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandUserLogout));
			AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandChangeUserPassword));
			AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandUserList));
			AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandRole));

			// Both conditions must hold: this block appears only when the deployment is neither
			// cloud nor an embedded server.
			if (!JaldaLinContext.IsCloudDeployment && !JaldaLinContext.IsEmbeddedServer())
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandClusterLog),true);
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandMonitorServerCluster));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandClusterSettings));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandClusterServerProfiles));
			}


            AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandGeneralConfigurations));

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AS2Task"))
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandAS2Setup));
			}

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ClientCertificates"))
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandClientCertificates),true);
			}
			// The API log link always comes last, in its own group.
			AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandApiLog),true);


			return menu;
		}

		/// <summary>
		/// Builds the context menu for a server node, which the cloud flag splits into two largely
		/// separate sets. Outside cloud it offers configuration, repository database, license,
		/// server info and diagnostics links. On cloud it carries job, schedule, deployment,
		/// settings, user and log links, many of which BuildClusterMenu also offers. Example: a
		/// non-cloud professional product type without the test server license gets configure,
		/// change repository database, server license, client license, server info, access token,
		/// API path and diagnostics, in that order.
		/// </summary>
		public PopupMenuBase BuildServerMenu()
		{
			var menu = PopupMenuBase.CreateInstance("ServerExplorerServer", IdeManager);



			if (!JaldaLinContext.IsCloudDeployment)
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandServerConfigure),true);
				AddPopupMenuLink(menu.CommandLinks, typeof(Selmerel.ServerManager.IDE_Components.Commands.Server.ServerExplorerCommandChangeRepositoryDatabase));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandServerManageLicense));
			}


			if (JaldaLinContext.IsCloudDeployment)
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandJobManager));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandPurgeStaleJobs));
				// Unlike BuildClusterMenu, this schedule link is not gated on the scheduler
				// license item.
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandScheduleTasksForServerExplorer),true);
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandDeployment));
			}

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental && JaldaLinContext.IsCloudDeployment)
			{
                AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandBotDeployment));
            }

			if (JaldaLinContext.ProductType == ProductType.SelmerelProfessional && !JaldaLinContext.IsCloudDeployment)
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandClientManageLicense));

			if (!JaldaLinContext.IsCloudDeployment)
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandServerInfo));

			if (JaldaLinContext.IsCloudDeployment)
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCloudCommandGeneralSettings), true);

			// Access token and API path appear everywhere except on cloud deployments without a QA
			// or experimental package.
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental || !JaldaLinContext.IsCloudDeployment)
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandShowServerAccessToken));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandShowServerApiPath));
			}

			if (JaldaLinContext.IsCloudDeployment)
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandUserLogin), true);
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandUserLogout));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerCommandChangeUserPassword));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandUserList));
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandRole));

				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandClusterLog), true);
			}

			if (!JaldaLinContext.IsCloudDeployment)
				AddPopupMenuLink(menu.CommandLinks, typeof(WriteServerDiagnostics));

			// Kill test server does not depend on the cloud flag and needs only the test server
			// license item.
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("CommandTestServer"))
			{
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandKillTestServer), true);
			}
				
            return menu;


		}

		/// <summary>
		/// Fills a menu supplied by the caller instead of creating one. Start, pause and restart
		/// sit together, and show events starts its own group.
		/// </summary>
		public void BuildListenerPopupMenu(PopupMenuBase popupMenuBase)
		{
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ListenerMonitorCommandStart));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ListenerMonitorCommandpause));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ListenerMonitorCommandRestart));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ListenerMonitorCommandShowEvents),true);
		}

		/// <summary>
		/// Same layout as the listener menu, using the subscriber command types.
		/// </summary>
		public void BuildSubscriberPopupMenu(PopupMenuBase popupMenuBase)
		{
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SubscriberMonitorCommandStart));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SubscriberMonitorCommandpause));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SubscriberMonitorCommandRestart));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SubscriberMonitorCommandShowEvents),true);
		}

		/// <summary>
		/// Context menu for job list rows. Groups start at resume, raise priority, scroll to top,
		/// show children and copy all. This method passes no control to the commands, unlike the
		/// toolbar links built through AddJobInfoMenuLink.
		/// </summary>
		public void BuildJobListPopupMenu(PopupMenuBase popupMenuBase)
		{
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandShowDetails));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandTerminateSelected));

			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandDeleteSelected));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandDeleteAll));

			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandResumeSelected), true);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandRerunSelected));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandRaiseJobPriority), true);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandLowerJobPriority));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandScrollToTop), true);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandPauseAutoRefresh));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandRefresh));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandScrollToBottom));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandShowChildern), true);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SelmerelDataGridWpfCommandCopyAll), true);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SelmerelDataGridWpfCommandExportToExcel), false);
		}
		/// <summary>
		/// Real-time job row menu: details, start, stop and the delete links together, with refresh
		/// and the copy and export pair each starting a group.
		/// </summary>
		public void BuildRealTimeJobListPopupMenu(PopupMenuBase popupMenuBase)
		{
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandShowDetails));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandStartRealtimeJob));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandStopRealTimeJob));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandDeleteSelected));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandDeleteAll));
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ServerJobListCommandRefresh),true);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SelmerelDataGridWpfCommandCopyAll), true);
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SelmerelDataGridWpfCommandExportToExcel), false);
		}

		/// <summary>
		/// Top node menu: refresh is always added, and connect to server only outside cloud.
		/// </summary>
		public PopupMenuBase BuildTopNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("ServerExplorerTop", IdeManager);

			AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandRefresh));

			if (!JaldaLinContext.IsCloudDeployment)
				AddPopupMenuLink(menu.CommandLinks, typeof(ServerExplorerCommandConnectToServer));

			return menu;
		}

		/// <summary>
		/// Binds the container through ContextControl without a narrower cast, so any
		/// CommandBaseWPF type is accepted. The link is added with AddPopupMenuLink rather than
		/// AddLink.
		/// </summary>
		public void AddServerInfoMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
			ServerInfoContainerWpf control, bool beginAGroup, ISelmerelBarManager barManager)
		{
			CommandBaseWPF command = CreateCommand(type);
			command.ContextControl = control;

			AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
		}

		/// <summary>
		/// Casts to ServerJobListCommandBase before binding ContextControl, so the job list
		/// toolbars throw at the cast for unrelated command types.
		/// </summary>
		public void AddJobInfoMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
			JobListGridWPF control, bool beginAGroup, ISelmerelBarManager barManager)
		{
			ServerJobListCommandBase command = (ServerJobListCommandBase)CreateCommand(type);
			command.ContextControl = control;

			AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
		}

		/// <summary>
		/// Unlike the other Add*MenuLink helpers, this one takes barManager before beginAGroup, so
		/// argument order differs between the families.
		/// </summary>
		public void AddServerExplorerMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
			ServerExplorerTreeWPF control, ISelmerelBarManager barManager, bool beginAGroup)
		{
			CommandBaseWPF command = CreateCommand(type);
			command.ContextControl = control;

			AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
		}

		/// <summary>
		/// Accepts a ServerExplorerCommandBase instance the caller has already constructed,
		/// skipping CreateCommand; only the tree control is set here.
		/// </summary>
		public void AddServerExplorerMenuLink(ISelmerelBarCommandLinkCollection commandLinks, ServerExplorerCommandBase command,
			ServerExplorerTreeWPF control, ISelmerelBarManager barManager, bool beginAGroup)
		{
			command.ContextControl = control;

			AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
		}

		/// <summary>
		/// Private shorthand that passes false for beginAGroup; the calls in BuildBrowserToolBar
		/// without a trailing flag resolve here.
		/// </summary>
		private void AddServerExplorerMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
			ServerExplorerTreeWPF control, ISelmerelBarManager barManager)
		{
			AddServerExplorerMenuLink(commandLinks, type, control, barManager, false);
		}

		/// <summary>
		/// Uses Activator.CreateInstance, so commandClass needs a public parameterless constructor
		/// (otherwise MissingMethodException) and must derive from CommandBaseWPF (otherwise
		/// InvalidCastException). A null Type throws ArgumentNullException.
		/// </summary>
		public CommandBaseWPF CreateCommand(Type commandClass)
		{
			return (CommandBaseWPF)Activator.CreateInstance(commandClass);
		}
	}
}
