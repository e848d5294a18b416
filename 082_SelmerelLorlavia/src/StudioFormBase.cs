/*
 * Base of the main IDE window, layered on IdeForm. The shell calls StudioFormInit, which ties the
 * IdeManager singleton to the shell's bar and dock managers, registers the modules the current
 * package licenses, rebuilds the New menu, sets title and icon, and hooks the window's message
 * loop, Loaded and Closed events. Once IdeManager raises Initialized, license and project entries
 * are added to the main menu. Default dock and bar layouts are read lazily from embedded resources
 * and, when replaced, written to the common application data folder. Closing asks for confirmation
 * while the embedded server still runs processes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Xml;
using Selmerel.Core;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.TransferControls.TextReport;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio;
using Selmerel.IDE;
using Selmerel.ServerManager;
using GemBox.Spreadsheet;
using InfoBox = Selmerel.WindowsControls.InfoBox;
using StandardModule = Selmerel.IDE.StandardModule;
using Application = System.Windows.Forms.Application;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using Selmerel.VisualizationDashboard;
using Selmerel.Dataprep;
using Selmerel.AnalyticsWorkbench;
using Selmerel.QueryEditor.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.Lorlavia.WPF
{
    public class StudioFormBase : IdeForm
    {
        /// <summary>
        /// Message Windows sends when the user session is ending; WndProc turns it into a normal
        /// Close.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x11;

        private AutoSaver AutoSaver;
        private readonly string _DefaultOpenFilePath;
        /// <summary>
        /// Embedded resource names that GetLayoutFromAssembly resolves for the built-in default
        /// layouts.
        /// </summary>
        protected string WindowsLayoutFileName = "DefaultWPFWindowLayout.xml";
        protected string WindowsbarLayoutFileName = "DefaultBarLayout.xml";
        private XmlDocument _DefaultBarLayoutDocument;
        private XmlDocument _DefaultLayoutDocument;

        /// <summary>
        /// Loaded once from the assembly and cached; GetLayoutFromAssembly throws if the resource
        /// is absent, and SetAsDefaultDockManagerLayout replaces the cached copy.
        /// </summary>
        protected XmlDocument DefaultLayoutDocument
        {
            get
            {
                if (this._DefaultLayoutDocument == null)
                {
                    this._DefaultLayoutDocument = GetLayoutFromAssembly(WindowsLayoutFileName);
                }
                return this._DefaultLayoutDocument;
            }
        }

        protected XmlDocument DefaultBarLayoutDocument
        {
            get
            {
                if (this._DefaultBarLayoutDocument == null)
                {
                    this._DefaultBarLayoutDocument = GetLayoutFromAssembly(WindowsbarLayoutFileName);
                }
                return this._DefaultBarLayoutDocument;
            }
        }

        /// <summary>
        /// Stays null with the first two constructors, in which case only the parameterless
        /// SetFormProperties shapes the title and icon.
        /// </summary>
        private ApplicationDifferentiatorSettings _Settings;

        public IIdeManager IdeManager { get; set; }

        /// <summary>
        /// The shell (IdeFormView) initializes this form through StudioFormInit, so the constructors
        /// only keep what that reads.
        /// </summary>
        public StudioFormBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// _DefaultOpenFilePath is first read when the window has loaded.
        /// </summary>
        public StudioFormBase(string defaultFilePath)
            : this()
        {
            this._DefaultOpenFilePath = defaultFilePath;
        }

        /// <summary>
        /// StudioFormInit applies these settings after the parameterless SetFormProperties, so they
        /// override that title and icon.
        /// </summary>
        public StudioFormBase(string defaultFilePath, ApplicationDifferentiatorSettings settings) : this(defaultFilePath)
        {
            _Settings = settings;
        }

        /// <summary>
        /// Title is the product name, plus " - " and the package's display name when a package is
        /// current, e.g. "Product - Standard".
        /// </summary>
        protected virtual void SetFormProperties()
        {
            this.Text = Core.Common.GetProductName();

            // LicenseManager itself is not null-checked here, so it must exist before this runs.
            if (JaldaLinContext.LicenseManager.CurrentPackage != null)
                this.Text += " - " + JaldaLinContext.LicenseManager.CurrentPackage.PackageNameDisplay;

            this.Icon = IconManager.GetIcon("ApplicationIcon");
        }

        /// <summary>
        /// Takes the title from settings.ApplicationText and falls back to the product name; the
        /// null-conditional lets this run without a license manager, leaving just the bare title.
        /// </summary>
        protected virtual void SetFormProperties(ApplicationDifferentiatorSettings settings)
        {
            string appTitle = null;

            if (settings.ApplicationText != null)
                appTitle = settings.ApplicationText;
            else
                appTitle = Core.Common.GetProductName();

            if (JaldaLinContext.LicenseManager?.CurrentPackage != null)
                this.Text = appTitle + " - " + JaldaLinContext.LicenseManager.CurrentPackage.PackageNameDisplay;
            else
                this.Text = appTitle;


            if (settings.ApplicationIcon != null)
                this.Icon = settings.ApplicationIcon;
            else
                this.Icon = IconManager.GetIcon("ApplicationIcon");
        }

        /// <summary>
        /// Runs as the shell's StudioFormInit, once it has made its dock site, bar manager and
        /// window and before IdeManager initializes. Order matters. The IDE manager gets the shell's
        /// bar and dock managers and IdeManager.Form before modules register, and RegisterModules
        /// reorders the New menu, so the module commands must exist first.
        /// </summary>
        protected override void StudioFormInit()
        {
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-SPREADSHEET-LICENSE-KEY");

            // The singleton is shared with the modules, which register against it in
            // RegisterModules below.
            IdeManager = Selmerel.IDE.IdeManager.Instance;
            IdeManager.BarManager = BarManager;
            ((IdeManagerWpf)IdeManager).DockManager = DockSite;
            IdeManager.Form = this;
            this.RegisterModules();
            IdeManager.Initialized += IdeManager_Initialized;
            IdeManager.BarManager.CustomizeEnabled = false;
            IdeManager.BarManager.DockableToolBarsCanClose = false;



            // Document windows the IDE manager creates without a more specific type use this
            // editor window.
            IdeManager.DefaultDocumentWindowType = typeof(DocumentWindowGeneralEditorWPF);
            SetFormProperties();
            if (_Settings != null)
                SetFormProperties(_Settings);
            // Pushes incoming notifications to the tray balloon; see
            // Instance_NotificationReceived.
            Notifier.Instance.NotificationReceived += Instance_NotificationReceived;

            // The window's own handle, load and close stand where the WinForms form's did.
            Window.SourceInitialized += (sender, e) => HwndSource.FromHwnd(new WindowInteropHelper(Window).Handle).AddHook(WndProc);
            Window.Loaded += Window_Loaded;
            // Disposing on Closed releases the components container, including the tray icon.
            Window.Closed += (sender, e) => Dispose(true);
        }


        /// <summary>
        /// Only the first notification of a batch is shown; an empty batch is ignored.
        /// </summary>
        private void Instance_NotificationReceived(object sender, NotificationEventArgs e)
        {
            if (e.Notifications.Length == 0)
                return;

            ShowNotification(e.Notifications[0].Subject, e.Notifications[0].Message);
        }

        private void ShowNotification(string subject, string message)
        {
            // NotifyIcon is a WinForms control, so the window's icon is converted to a WinForms
            // Icon first.
            notifyIcon.Icon = WinFormsIconManager.ToIcon(Icon);
            notifyIcon.Visible = true;

            // A null subject falls back to the localized default title.
            var title = subject ?? Localizable.Strings.SelmerelNotification;
            notifyIcon.ShowBalloonTip(300000, title, message, ToolTipIcon.Info);

            notifyIcon.BalloonTipClicked += notifyIcon_BalloonTipClicked;
            notifyIcon.BalloonTipClosed += notifyIcon_BalloonTipClosed;
        }

        private void notifyIcon_BalloonTipClosed(object sender, EventArgs e)
        {
        }

        private void notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Modules are offered in this order and unlicensed ones are skipped;
        /// ReorderNewMenuCommands runs last because it looks up the New-menu links that the
        /// registered modules created.
        /// </summary>
        private void RegisterModules()
        {
            CheckLicenseAndAddModule(new StandardModule());
            CheckLicenseAndAddModule(new QueryModule());
            CheckLicenseAndAddModule(new DataflowModule());
            CheckLicenseAndAddModule(new ReportMiningModule());
            CheckLicenseAndAddModule(new SubdataflowModule());
            CheckLicenseAndAddModule(new ProjectModule());
            CheckLicenseAndAddModule(new SchedulerModule());
            CheckLicenseAndAddModule(new WorkflowModule());
            CheckLicenseAndAddModule(new WorkflowModule2());
            CheckLicenseAndAddModule(new DataModelModule2());
            CheckLicenseAndAddModule(new DataModelVirtualModule());
            CheckLicenseAndAddModule(new ServerManagerModule());
            CheckLicenseAndAddModule(new RDataflowModule());
            CheckLicenseAndAddModule(new RegressionModule());
            CheckLicenseAndAddModule(new BaseModule());
            CheckLicenseAndAddModule(new SharedActionModule());
            CheckLicenseAndAddModule(new EdiModule());
            CheckLicenseAndAddModule(new ScheduleModule());
            CheckLicenseAndAddModule(new DeploymentConfigModule());
            CheckLicenseAndAddModule(new AiModule());
            CheckLicenseAndAddModule(new AiTemplateModule());
            CheckLicenseAndAddModule(new AiPromptAgentModule());
            CheckLicenseAndAddModule(new AiToolFlowModule());
            CheckLicenseAndAddModule(new SessionModule());
            CheckLicenseAndAddModule(new VisualizationDashboardModule());
            CheckLicenseAndAddModule(new DataPrepModule());
            CheckLicenseAndAddModule(new CatalogModule());
            CheckLicenseAndAddModule(new AnalyticsWorkbenchModule());
            CheckLicenseAndAddModule(new McpTestingModule());
            ReorderNewMenuCommands();
        }

        /// <summary>
        /// Registers the module only when the current package licenses it.
        /// </summary>
        private void CheckLicenseAndAddModule(IIdeModule module)
        {
            // CurrentPackage is dereferenced without a check, so a package must be loaded before
            // StudioFormInit runs or this throws NullReferenceException.
            if (!JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed(module))
                return;

            // Flag is set before Add and Init so the module already counts as verified while it
            // initializes.
            module.LicenseVerified = true;
            Selmerel.IDE.IdeManager.Instance.RegisteredModules.Add(module);
            module.Init();
        }

        /// <summary>
        /// Rebuilds the New expander's links in a fixed order and drops every link not picked here.
        /// The array is sized to the current link count and i counts the picks; a package licensing
        /// only ModuleDataflow yields NewDataflow and NewFiles, so i ends at 2. GetLink throws for
        /// any name missing from the expander, so each command picked under a passed license check
        /// must have been created by a registered module.
        /// </summary>
        public void ReorderNewMenuCommands()
        {
            var newExpander = (ToolBarExpanderButtonCommand)Selmerel.IDE.IdeManager.Instance.BarManager.Commands["File.NewObjectExpander"];
            var list = new ISelmerelBarCommandLink[newExpander.CommandLinks.Count];
            int i = 0;

            // For these three package names the report model link comes first, and the data flow
            // link is added without checking ModuleDataflow.
            if (JaldaLinContext.LicenseManager.CurrentPackage.PackageName == "ReportMiner" ||
                JaldaLinContext.LicenseManager.CurrentPackage.PackageName == "Lorlavia - ReportMiner Edition" ||
                JaldaLinContext.LicenseManager.CurrentPackage.PackageName == "ReportMiner Personal Use")
            {
                if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("DataScraper"))
                {
                    list[i++] = GetLink(newExpander, "NewReportModel", false);
                }
                list[i++] = GetLink(newExpander, "NewDataflow", false);
            }
            else
            {
                if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDataflow"))
                {
                    list[i++] = GetLink(newExpander, "NewDataflow", false);
                }
                if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("DataScraper"))
                {
                    list[i++] = GetLink(newExpander, "NewReportModel", false);
                }
            }
           
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleSubflow"))
            {
                list[i++] = GetLink(newExpander, "NewSubDataflow", false);
            }
            // The legacy workflow link also needs the user option that allows creating legacy
            // flows.
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleWorkflow") && UserOptions.Instance.EnableCreatingLegacyFlows)
            {
                var cmd = GetLink(newExpander, "NewWorkflow", false);
                list[i++] = cmd;
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleWorkflow2"))
            {
                list[i++] = GetLink(newExpander, "NewWorkflow2", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleRealTimeDataflow"))
            {
                list[i++] = GetLink(newExpander, "NewRDataflow", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleSharedAction"))
            {
                list[i++] = GetLink(newExpander, "NewSharedAction", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDatamodel"))
            {
                list[i++] = GetLink(newExpander, "NewDatamodel2", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleLoadSettings"))
            {
                list[i++] = GetLink(newExpander, "NewLoadSettings", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleScheduler"))
            {
                list[i++] = GetLink(newExpander, "NewSchedule", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleVirtualDataModel"))
            {
                list[i++] = GetLink(newExpander, "NewVirtualDataModel", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleEdi"))
            {
                list[i++] = GetLink(newExpander, "NewCustomRepository", false);
                list[i++] = GetLink(newExpander, "NewPartnerProfile", false);
            }
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleServerManager") &&
                JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleRealTimeDataflow"))
            {
                // The listener link opens a new group, separating the server items from those
                // above.
                list[i++] = GetLink(newExpander, "NewListener", true);
                list[i++] = GetLink(newExpander, "NewSubscriber", false);
            }
            // NewFiles is added for every package, always last and in its own group, so its
            // command must always exist.
            list[i++] = GetLink(newExpander, "NewFiles", true);

             // Trims the unused tail so no null slots reach AddRange.
             Array.Resize(ref list, i);
             newExpander.CommandLinks.Clear();
             newExpander.CommandLinks.AddRange(list);
        }

        /// <summary>
        /// Returns the first link whose command has this name and sets its group flag as a side
        /// effect; with no match it throws CPException with the localized message.
        /// </summary>
        private ISelmerelBarCommandLink GetLink(ToolBarExpanderButtonCommand button, string commandName, bool startGroup)
        {
            foreach (ISelmerelBarCommandLink link in button.CommandLinks)
            {
                if(link.CommandCore.Name == commandName)
                {
                    link.BeginAGroup = startGroup;
                    return link;
                }
            }

            throw new CPException(string.Format(Localizable.Messages.InvalidNewCommandNameP0.Text, commandName));
        }

        /// <summary>
        /// The main menu exists only after initialization, so menu additions wait for this event;
        /// every dockable toolbar is then activated.
        /// </summary>
        private void IdeManager_Initialized(object sender, EventArgs e)
        {
            this.AddToMainMenu();
            foreach (ISelmerelDockableToolBar item in IdeManager.BarManager.DockableToolBars)
                item.Active = true;
        }

        /// <summary>
        /// The window's message hook. Both messages still go on to the window after being handled
        /// here (handled stays false).
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == NativeMethods.WM_SHOWME)
            {
                // wParam carries the key under which ParamKeeper holds the file arguments to open
                // before the window is raised.
                OpenFiles(ParamKeeper.RetrieveArgs(wParam.ToInt32()));
                this.ShowMe();
            }
            else if (msg == WM_QUERYENDSESSION)
            {
                // Closing through Close runs OnClosing, so running jobs can still veto the end
                // of the session.
                Close();
            }
            return IntPtr.Zero;
        }

        private void ShowMe()
        {
            // Closes the splash only when it is the first open WinForms form.
            if (Application.OpenForms.Count > 0 && Application.OpenForms[0] is Splash)
            {
                Application.OpenForms[0].Close();
            }
            if (Window.WindowState == WindowState.Minimized)
            {
                Window.WindowState = WindowState.Normal;
            }
            // Setting Topmost true and back raises the window without leaving it topmost.
            bool TopMost = Window.Topmost;
            Window.Topmost = true;
            Window.Topmost = TopMost;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The start-up file is opened before the window is raised and before the autosaver
            // starts.
            if (!string.IsNullOrEmpty(this._DefaultOpenFilePath))
            {
                this.OpenFile(this._DefaultOpenFilePath, null);
            }
            // Recorded here because Loaded is raised on the UI thread.
            JaldaLinContext.MainThread = Thread.CurrentThread;
            ShowMe();
            AutoSaver = new AutoSaver(10);
        }

        public override void ShowAboutBox()
        {
            // Modal and centred over the main window; _Settings may be null here.
            Window aboutBox = new AboutBox(_Settings);
            aboutBox.Owner = Window;
            aboutBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            aboutBox.ShowDialog();
        }

        protected override string GetDefaultDockManagerLayout()
        {
            return this.DefaultLayoutDocument.OuterXml;
        }

        protected override string GetDefaultBarmMnagerLayout()
        {
            return this.DefaultBarLayoutDocument.OuterXml;
        }

        /// <summary>
        /// Updates the base first, then the cache, then the disk copy; a save failure is shown to
        /// the user, not thrown.
        /// </summary>
        protected override void SetAsDefaultBarManagerLayout(string layout)
        {
            base.SetAsDefaultBarManagerLayout(layout);
            this._DefaultBarLayoutDocument = ToXmlDocument(layout);
            // Saved copies go to the common application data folder, not back into the assembly
            // resources.
            SaveLayoutToDisk("DefaultBarLayout.xml", this._DefaultBarLayoutDocument);
        }

        protected override void SetAsDefaultDockManagerLayout(string layout)
        {
            base.SetAsDefaultDockManagerLayout(layout);
            this._DefaultLayoutDocument = ToXmlDocument(layout);
            SaveLayoutToDisk("DefaultWindowLayout.xml", this._DefaultLayoutDocument);
        }

        /// <summary>
        /// A malformed layout makes LoadXml throw XmlException, leaving the cached copy and the
        /// disk file unchanged.
        /// </summary>
        private static XmlDocument ToXmlDocument(string layout)
        {
            var doc = new XmlDocument();
            doc.LoadXml(layout);
            return doc;
        }

        /// <summary>
        /// The resource name is built from the manifest module name up to its first dot: a module
        /// "App.exe" gives "App.Resources.DefaultBarLayout.xml". A module name without a dot makes
        /// IndexOf return -1 and Substring throw ArgumentOutOfRangeException.
        /// </summary>
        private static XmlDocument GetLayoutFromAssembly(string fileName)
        {
            // The executing assembly is the one containing this class, not necessarily that of a
            // derived form.
            var mainAssembly = Assembly.GetExecutingAssembly();

            var appName = mainAssembly.ManifestModule.Name;
            var prefix = appName.Substring(0, appName.IndexOf('.'));
            var resName = string.Format("{0}.Resources.{1}", prefix, fileName);
            Stream resStream = mainAssembly.GetManifestResourceStream(resName);

            if (resStream == null)
            {
                var module = mainAssembly.ManifestModule;
                throw new ApplicationException(
                    string.Format(Localizable.Messages.CouldNotLoadLayoutP0FromAssemblyP1.Text, fileName, module.Name));

            }
            var doc = new XmlDocument();
            doc.Load(resStream);
            return doc;
        }

        private static void SaveLayoutToDisk(string fileName, XmlDocument layoutDoc)
        {
            try
            {
                // On Windows this is the machine-wide ProgramData folder; writing there can fail
                // for lack of rights, which the catch reports.
                var commonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                commonPath = Core.FilePath.Combine(commonPath, fileName);
                layoutDoc.Save(commonPath);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Projects go through the project controller and are added to the recent-files list;
        /// everything else opens as an IDE document. Only IOException is caught, so other failures
        /// reach the caller.
        /// </summary>
        private void OpenFile(string filePath, IFileContext context)
        {
            try
            {
                var fileType = filePath.GetFileType();
                if (fileType == FileType.Project)
                {
                    ProjectController.Instance.OpenProject(filePath, context, true);

                    JaldaLinContext.UserContext.AddMruInstance(Localizable.Strings.Project, filePath, filePath, null, null);
                }
                else
                {
                    this.IdeManager.CreateFileDocumentAndOpen(filePath, context);
                }
            }
            catch (IOException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Each path is opened on its own with the data viewer's current file context, so an IO
        /// failure on one file still lets the later ones open.
        /// </summary>
        private void OpenFiles(string[] args)
        {
            foreach (string arg in args)
            {
                OpenFile(arg, JaldaLinContext.DataViewer.GetFileContext());
            }
        }


        /// <summary>
        /// Adds license management to Tools, client license management only on a monolith server,
        /// sequence maintenance, and a project menu at position 5 when ModuleProject is licensed.
        /// </summary>
        private void AddToMainMenu()
        {
            StandardToolbarBuilder barBuilder = new StandardToolbarBuilder();
            barBuilder.AddItemsToMainMenu();

            // Tools.PlaceHolder must already exist in the main menu, which AddItemsToMainMenu sets
            // up just before.
            var toolsCommand = (ISelmerelBarExpanderButtonCommand)IdeManager.FindMainMenuCommandLink("Main.Tools", "Tools.PlaceHolder").CommandCore;

            // manage license
            ManageLicense manageLicense = new ManageLicense(GetType());
            IdeManager.BarManager.Commands.Add(new ToolBarButtonCommand(manageLicense));
            barBuilder.AddLink(toolsCommand.CommandLinks, "Tools.ManageLicense");

            if (JaldaLinContext.ProductType == ProductType.MonolithServer)
            {
                var manageClientLicense = new ManageClientLicense(GetType());
                IdeManager.BarManager.Commands.Add(new ToolBarButtonCommand(manageClientLicense));
                barBuilder.AddLink(toolsCommand.CommandLinks, "Tools.ManageClientLicense");
            }
            barBuilder.AddLink(toolsCommand.CommandLinks, typeof(SequenceMaintenanceCommand));

            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("ModuleProject"))
            {
                var projectMenuBuilder = new ProjectMenuBuilder();
                Selmerel.IDE.IdeManager.Instance.AddCommandToMainMenu(projectMenuBuilder.BuildMainMenuItem(), 5);
            }
        }

        public override void OnClosing(CancelEventArgs e)
        {
            // Any failure querying the embedded server is swallowed and treated as no running
            // jobs.
            ServerMonitoringInfo serverInfo = null;
            try
            {
                if (JaldaLinContext.Servers.Embedded != null)
                {
                    serverInfo = JaldaLinContext.Servers.Embedded.GetServerInfo();
                }
            }
            catch (Exception) { }

            if (serverInfo != null && serverInfo.RunningProcessesCount > 0)
            {


                // Answering No cancels the close before the base handler runs, so nothing shuts
                // down.
                if (InfoBoxWPF.ShowYesNo(Window, Localizable.Messages.JobsAreStillRunning_DoYouWishToTerminateThemAndCloseTheApplication.Text, MessageBoxResult.None) ==
                    MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            base.OnClosing(e);
            // TerminationRequested is set only when neither the user nor the base handler
            // cancelled.
            if (!e.Cancel)
            {
                JaldaLinContext.TerminationRequested = true;
            }
        }


        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Localized texts replace the designer's default balloon and tooltip texts.
            notifyIcon.BalloonTipText = Localizable.Controls.StudioFormBase_notifyIcon_BalloonTipText;
            notifyIcon.BalloonTipTitle = Localizable.Controls.StudioFormBase_notifyIcon_BalloonTipTitle;
            notifyIcon.Text = Localizable.Controls.StudioFormBase_notifyIcon_Text;
        }
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Clean up any resources being used. Called when the window has closed.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            notifyIcon = new System.Windows.Forms.NotifyIcon(components);
            // 
            // notifyIcon
            // 
            notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            notifyIcon.BalloonTipText = "Your license is about to expire.  Please contact Selmerel Sales.";
            notifyIcon.BalloonTipTitle = "Expiration Notice";
            notifyIcon.Text = "Notification";
            notifyIcon.Visible = true;
            // 
            // StudioFormBase
            // 
            Name = "StudioFormBase";
            Text = "Lorlavia Data Integrator";

        }
    }
}
