/*
 * Starts the desktop client and tears it down when its main window closes.
 * TransferProgram.RunApplication drives startup: it registers licenses, shows a splash, and exits
 * early if another instance holds the mutex. It then has TransferInitializer pick a package and
 * build the meta model, and connects either to a remote server (ClientLite) or to in-process
 * servers before loading templates. Most state lives in static JaldaLinContext members, so the
 * order of calls matters: later steps read what earlier ones set. Exceptions from the UI thread,
 * the app domain, first-chance listeners and the servers are routed to logging, usage tracking or
 * a fatal shutdown.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Licensing;
using Selmerel.LicensingUI.ClientRegistration;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.QueryEditor;
using Selmerel.Resources;
using Selmerel.RulesEngine;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;
using Selmerel.Tools;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Authentication_and_Authorization;
using Northwoods.Go;
using Microsoft.Win32;
using Common = Selmerel.Core.Common;
using Application = System.Windows.Forms.Application;
using EdiTestFileBuilder = Selmerel.Transfer.EdiTestFileBuilder;

namespace Selmerel.Lorlavia.WPF
{
	internal class NativeMethods
	{
		/// <summary>
		/// Returns the same message id to every process that registers the same string, so separate
		/// instances can recognize WM_SHOWME.
		/// </summary>
		[DllImport("user32")]
		public static extern int RegisterWindowMessage(string message);

		[DllImport("user32", EntryPoint = "PostMessage")]
		public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME");

		/// <summary>
		/// Posting to this handle delivers the message to every top-level window, including the
		/// window of an instance that is already running.
		/// </summary>
		public const int HWND_BROADCAST = 0xffff;
		public const int WM_QUERYENDSESSION = 0x11;
	}

	/// <summary>
	/// Each step here writes into JaldaLinContext, and later steps in TransferProgram read those
	/// values.
	/// </summary>
	internal class TransferInitializer : FrameworkInitializer
	{
		#region LicenseValidationCompleted

		/// <summary>
		/// Occurs when license validation completed.
		/// </summary>
		public event EventHandler LicenseValidationCompleted;

		#endregion LicenseValidationCompleted

		#region Methods

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		///<param name="licenseFilePath">License file path.</param>
		internal bool Initialize( string licenseFilePath, Type formType )
		{
			// Set first so that anything failing later in startup has an event log writer to
			// report to.
			JaldaLinContext.EventLogWriter = EventLogWriter.Create( Common.GetProductName() );

			// Raised before any initialization work; TransferProgram subscribes to it before
			// calling Initialize so the splash can show license info.
			LicenseValidationCompleted?.Invoke( this, EventArgs.Empty );

			try
			{
				// Reads the application init file; Shutdown later passes the same path to a new
				// DMInitializer.
				var initializer = new DMInitializer();
				initializer.Initialize( Common.GetApplicationInitFilePath() );

				DeploySystemFiles();
				// Must run before PerformInitializations, because SetupMetaModel chooses the model
				// from the ProductType that the picker may set.
				ShowPackagePicker();
				PerformInitializations();
			}
			catch ( Exception ex )
			{
				// Any startup failure is shown here and reported as false, and RunApplication then
				// returns without opening the main window.
				InfoBox.ShowError( ex );
				return false;
			}

			return true;
		}

		private void ShowPackagePicker()
		{
			var skipPickerDialog = false;

			// The picker is offered only in debug, on a QA package, or when the license allows it;
			// in every other case the package is left as it is.
			if ( JaldaLinContext.IsDebug || JaldaLinContext.IsQaPackage ||
				  JaldaLinContext.LicenseManager.AllowLicensePicker )
			{
				var data = (PackagePickerData) JaldaLinContext.UserContext
														 .RetrieveAndDeserialize(
															  "PackagePickerData",
															  typeof( PackagePickerData ) );

				if ( data != null )
				{
					// The saved choice is applied before the dialog is considered, so it still
					// takes effect if the dialog is disabled or cancelled.
					SetPackagePickerData( data );
				}
			}
			else
			{
				skipPickerDialog = true;
			}

			if ( !skipPickerDialog )
			{
				var pickerDisabled = JaldaLinContext.UserContext.Retrieve( "PackagePickeDisabled" );
				// The stored flag must read True or False in any case; Convert.ToBoolean throws on
				// other text, and Initialize then reports the error and returns false.
				if ( !string.IsNullOrWhiteSpace( pickerDisabled ) && Convert.ToBoolean( pickerDisabled ) )
				{
					return;
				}

				// A service or other non-interactive process cannot show a dialog, so it falls
				// back to the license manager's default package name, if one is set.
				if ( Environment.UserInteractive )
				{
					var data = (PackagePickerData) JaldaLinContext.UserContext
															 .RetrieveAndDeserialize(
																  "PackagePickerData",
																  typeof( PackagePickerData ) );
					
					var packagePicker = new FormPackagePickerWPF {Data = data}; 
					packagePicker.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
					
					// ShowDialog returns a nullable bool; only an explicit true (OK) applies the
					// edited data.
					if ( packagePicker.ShowDialog() == true )
					{
						SetPackagePickerData( packagePicker.Data );
					}
				}
				else
				{
					if ( JaldaLinContext.LicenseManager.PackagePickerDefault != null
						  && !string.IsNullOrEmpty( JaldaLinContext.LicenseManager.PackagePickerDefault.Name ) )
					{
						JaldaLinContext.LicenseManager
									 .SetPackage(
										  JaldaLinContext.LicenseManager.PackagePickerDefault.Name );
					}
				}
			}
		}

		private void SetPackagePickerData( PackagePickerData packagePickerData )
		{
			// Records the whole choice as the default package, so the non-interactive path and
			// later runs can reuse it.
			JaldaLinContext.LicenseManager.PackagePickerDefault = new PackageInfo(
				 packagePickerData.PackageName,
				 packagePickerData.AdditionalFeatures,
				 packagePickerData.EnableLegacyFeatures )
			{EnabledEmbeddedServer = packagePickerData.EnableEmbeddedServer};

			JaldaLinContext.LicenseManager.SetPackage( packagePickerData.PackageName );
			JaldaLinContext.ProductType = packagePickerData.Product;

			// Stored as a default, which SetLanguage later reads back under CurrentLanguage.
			JaldaLinContext.UserContext.DepositDefault(
				 "CurrentLanguage",
				 packagePickerData.Language);
			
			JaldaLinContext.ProductType = packagePickerData.Product;
			JaldaLinContext.LicenseManager.OverrideSystemTime = packagePickerData.OverrideSystemTime;
			JaldaLinContext.LicenseManager.SystemTimeOvveride = packagePickerData.SystemTimeOverride;
			JaldaLinContext.IsTestLicense = packagePickerData.IsTestLicense;
		}

		/// <summary>
		/// Initializes the resource manager.
		/// </summary>

		private void InitializeResourceManager()
		{
			// This build compiles the Selmerel.Resources namespace into the designer's assembly.
			Assembly flatUIResAssembly = typeof( MultiResourceManager ).Assembly;
			string uiResFile = "Selmerel.Resources.UIResources";
			// FlatUIResources is passed first and UIResources second; both names are read from the
			// assembly that defines MultiResourceManager.
			Selmerel.Resources.Common.ResMgr = new MultiResourceManager(
				 "Selmerel.Resources.FlatUIResources", uiResFile, flatUIResAssembly );
		}

		private void DeploySystemFiles()
		{
			// deploy system files
			var filedepl =
				new SystemFileDeployment(
					 Assembly.GetExecutingAssembly(), "Resources", JaldaLinContext.Paths.SystemFilePath );

			filedepl.Deploy( "Formats" );
			filedepl.Deploy( "OdbcSampleConnectionStrings.xml" );
			filedepl.Deploy( "NameParserRefItems.xml" );
		}

		private void PerformInitializations()
		{
			GemBox.Spreadsheet.SpreadsheetInfo.SetLicense(
				 "YOUR-GEMBOX-SPREADSHEET-LICENSE-KEY" );

			// Sets the resource manager before the meta model and viewers are created.
			InitializeResourceManager();

			// The meta model's default DbInfo looks its provider up here, as the servers' initializers set it.
			JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
			SetupMetaModel();
			// The handler runs when the IDE finishes initializing; by then ProductType is final.
			IdeManager.Instance.Initialized += Instance_Initialized;

			JaldaLinContext.Client.DataViewer = new DataViewerImp();
			JaldaLinContext.Client.ReportViewer = new ReportViewerImp();
			JaldaLinContext.DataModelCache = new QueryDataModelCache();
			JaldaLinContext.Client.ArchiveCache = new LorlaviaArchiveCache();
			JaldaLinContext.Client.JobStarter = new JobStarter();

			JaldaLinContext.Client.StartPageURL = "http://www.vendor.example/product/getting-started";
		}

		/// <summary>
		/// Public because RunApplication calls it only after it has installed a fresh
		/// FunctionManager, so the function classes added here land in that manager.
		/// </summary>
		public void LoadFlowTemplatesAndItems()
		{
			try
			{
				ItemDataManager.Instance.AddAssembly(
					 typeof( DataflowItemDataBase ).Assembly );

				// Items are loaded before templates because PluginTemplateBuilder reads
				// ItemDataManager.Instance.Types.
				ItemDataManager.Instance.Load();

				JaldaLinContext.Functions.AddClassesFromAssembly( typeof( ToolsConfig ).Assembly );

				FlowTemplateLoader.Instance.AddAssembly( typeof( WorkflowActionTemplateBase ).Assembly );

				JaldaLinContext.Functions.AddClassesFromAssembly( typeof( EdiTestFileBuilder ).Assembly );

				FlowTemplateLoader.Instance.Load();

				// Needs both Load calls to have finished, since it combines the loaded item types
				// with the template loader.
				PluginTemplateBuilder.AddPluginTemplates(
					 ItemDataManager.Instance.Types, FlowTemplateLoader.Instance );
			}
			catch ( Exception e )
			{
				// Shown but not rethrown, so startup goes on without the templates or items that
				// failed.
				InfoBox.ShowError( e );
			}
		}

		/// <summary>
		/// Reads DefaultServerPort from HKLM and returns 9260 when the key or value is missing or
		/// empty, is not a string, does not parse as an int, or the registry access throws.
		/// </summary>
		private int GetDefaultPort()
		{
			try
			{
				using ( var key = Registry.LocalMachine.CreateSubKey(
							  @"Software\Selmerel Software\DataIntegrator" ) )
				{
					var value = key?.GetValue( @"DefaultServerPort" ) as string;

					if ( string.IsNullOrEmpty( value ) ) return 9260;

					if ( int.TryParse( value, out var intValue ) ) return intValue;

					return 9260;
				}
			}
			catch
			{
				return 9260;
			}
		}

		#endregion Methods

		#region Event Handlers

		/// <summary>
		/// Handles the Initialized event of the IdeManager.Instance control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void Instance_Initialized( object sender, EventArgs e )
		{
			// ClientLite talks to a remote server, so only in-process servers get the crash
			// handler.
			if ( JaldaLinContext.ProductType != ProductType.ClientLite )
			{
				JaldaLinContext.Servers.UnhandledException += Servers_UnhandledException;
			}
		}

		/// <summary>
		/// Handles the UnhandledException event of the Servers control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The <see cref="UnhandledErrorEventArgs"/> instance containing the event data.</param>

		private void Servers_UnhandledException( object sender, UnhandledErrorEventArgs args )
		{
			// A server crash is treated as fatal: the error is shown with a localized message.
			InfoBox.ShowError(
				 args.ErrorInfo.BuildException(),
				 string.Format(
					  Localizable.Messages.ErrorInServer_P0.Text, args.ErrorInfo.Message ) );

			// Runs before Environment.Exit so the init file is told this was a crash; exit code -1
			// marks an abnormal end.
			Shutdown( true );
			Environment.Exit( -1 );
		}

		#endregion Event Handlers

		#region Private

		private void SetupMetaModel()
		{
			var builder = new ServerMetaModelBuilder();
			// The ClientLite product type gets the thin-client meta model.
			var model = JaldaLinContext.ProductType == ProductType.ClientLite
							? builder.BuildThinClientMetaModel()
							: builder.BuildMetaModel();

			// The user's saved database settings win; without them the model gets a NullProvider
			// placeholder.
			model.DbInfo = UserOptions.Instance.DbInfo ?? CreateDefaultDbInfo( model );

			// Makes the model the global instance that the rest of the client reads.
			CPMetaModel.SetInstance( model );
		}

		private DatabaseInfo CreateDefaultDbInfo( CPMetaModel model )
		{
			var result = new DatabaseInfo();

			result.DataProvider = DataProviderType.NullProvider;

			result.CommandTimeOut = 0;

			return result;
		}

		/// <summary>
		/// Creates a new DMInitializer on each call and hands it the same init file path used at
		/// startup, along with the crash flag.
		/// </summary>
		internal void Shutdown( bool isCrash )
		{
			var initializer = new DMInitializer();
			initializer.Shutdown( Common.GetApplicationInitFilePath(), isCrash );
		}

		#endregion Private
	}

	public static class TransferProgram
	{
		#region Fields

		public static string LicenseFilePath = string.Empty;
		public static string LicenseActivationTrackerPath = string.Empty;
		public static string LicenseActivationTrackerClientPath = string.Empty;

		/// <summary>
		/// Splash type from the settings; when it is null, no splash is shown.
		/// </summary>
		private static Type SplashForm;
		private static Splash _Splash;
		/// <summary>
		/// Default form type, replaced by settings.FormType before the window is created; it must
		/// derive from StudioFormBase and take (string, settings) constructor arguments.
		/// </summary>
		private static Type ApplicationForm = typeof( StudioFormBase );
		/// <summary>
		/// Created when the class is first used, asking for initial ownership; IsRunning then tests
		/// it to find an earlier instance.
		/// </summary>
		private static Mutex mutex = new Mutex( true, JaldaLinContext.ApplicationId );
		private static ApplicationDifferentiatorSettings _Settings;
		/// <summary>
		/// Set by RunApplication's catch block and read in its finally block, so Shutdown learns
		/// whether startup crashed.
		/// </summary>
		private static bool _IsCrash;

		/// <summary>
		/// Stays null when InitializeClientEventWriter fails, and the first-chance handler then
		/// skips writing.
		/// </summary>
		private static ClientEventPersister ClientEventPersister;

		#endregion Fields 

		#region Methods

		/// <summary>
		/// Runs the application. The task ends when the main window has closed and the shutdown
		/// steps have run.
		/// </summary>
		public static async Task RunApplication(
			 string[] args, ApplicationDifferentiatorSettings settings )
		{
			SetThirdPartyLicense();

			// A license manager with an empty License is installed first so startup code can query
			// it; the in-proc or server license later replaces it.
			JaldaLinContext.LicenseManager = new LicenseManagerNetCore();
			JaldaLinContext.LicenseManager.InitializeClientLicense( new License(), null );

			// Automatic mode sends UI-thread exceptions to ThreadException unless the app config
			// sets a different mode.
			Application.SetUnhandledExceptionMode( UnhandledExceptionMode.Automatic );
			Application.ThreadException += Application_ThreadException;

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );

			JaldaLinContext.MainThread = Thread.CurrentThread;

			_Settings = settings;
			SplashForm = settings.SplashFormType;
			JaldaLinContext.Client.StartPageURL = settings.GettingStartedURL;
			// The splash stays open during startup and is closed before the logon dialogs and
			// before the main window.
			ShowSplashForm();

			var initializer = new TransferInitializer();

			try
			{
				// Returns when another instance owns the mutex, after asking that instance to show
				// itself.
				if ( IsRunning( args ) ) return;

				// Must be attached before Initialize, which raises the event at its start.
				initializer.LicenseValidationCompleted += intializer_LicenseValidationCompleted;

				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

				ApplicationForm = settings.FormType;

				if ( !initializer.Initialize( LicenseFilePath, settings.FormType ) )
					return;

				JaldaLinContext.DbProviders = DbProviderManager.CreateClientProviderManager();
				JaldaLinContext.FSProviders = new FSProviderManager();

				// Runs before the first-chance subscription so the handler has a persister to
				// write to.
				InitializeClientEventWriter();

				FirstChanceExceptionListener.FirstChanceException +=
					 FirstChanceExceptionListener_FirstChanceException;

				// Runs after Initialize because the package picker may deposit CurrentLanguage.
				SetLanguage();
				
				try
				{
					// Browser failures are not fatal: the client keeps running with
					// CefSharpSupport switched off.
					LoadBrowserApp();
					BrowserControl.CefSharpSupport = true;
				}
				catch ( Exception ex )
				{
					InfoBox.ShowError(
						 ex, "CefSharp browser failed to Initialize. Please download the latest C++ redistributable." );
					BrowserControl.CefSharpSupport = false;
				}
				
				JaldaLinContext.Servers = new ClientApis();

				if ( JaldaLinContext.ProductType == ProductType.ClientLite )
				{
					// Loops through logon until it connects and logs in; the in-proc branch starts
					// local servers before reading their license, which needs Servers.Current.
					InitializeLiteClient( settings );
					Selmerel.TransferFlowUI.McpMethodHandlerInstantiatorClient.Instantiate();
				}
				else
				{
					JaldaLinContext.Servers.Start();
					InitializeInProcLicense( settings );
					Selmerel.TransferFlowUI.McpMethodHandlerInstantiatorClient.InstantiateInProc();
				}

				UsageTracker.SetUsageId( JaldaLinContext.UserContext.UsageId.ToString() );
				UsageTracker.SetEditionName( JaldaLinContext.LicenseManager.PackageName );

				InitializeSecurityProtocol();
				
				// Unactivated licenses get the trial getting-started page.
				JaldaLinContext.Client.StartPageURL = JaldaLinContext.LicenseManager.IsActivated
					 ? settings.GettingStartedURL
					 : settings.GettingStartedURLTrial;

				JaldaLinContext.ErrorEventLgger = LogErrorEvent;
				JaldaLinContext.DbProviders =
					DbProviderManager.CreateClientProviderManager();

				JaldaLinContext.Functions = new FunctionManager();
				
				initializer.LoadFlowTemplatesAndItems();

				
				
				// The splash is closed before the await, which completes only when the main window
				// closes, so the finally block runs at real shutdown.
				_Splash?.Close();
				await RunWindowApplication( args );
			}
			catch ( Exception ex )
			{
				// Marks the run as a crash and asks running work to stop before logging and
				// showing the error.
				_IsCrash = true;
				JaldaLinContext.TerminationRequested = true;
				UsageTracker.AddErrorInfo( new ErrorInfo( ex ) { IsCrash = true } );
				LogUnhandledExcption( ex );

				InfoBox.ShowError( ex );
			}
			finally
			{
				JaldaLinContext.Logger?.Log( "shutting down..." );
				JaldaLinContext.TerminationRequested = true;
				// Runs on every path out of startup, including an early return, with the crash
				// flag from the catch block.
				initializer.Shutdown( _IsCrash );
				SemanticParserService.Stop();
			}
		}

		private static void ShowSplashForm()
		{
			if ( SplashForm != null )
			{
				// The splash is shown and updated at once so it paints before the long startup
				// steps.
				_Splash = GetSplashForm();
				_Splash.StartPosition = FormStartPosition.CenterScreen;
				_Splash.Show();
				_Splash.Update();
			}
		}

		private static void InitializeLiteClient( ApplicationDifferentiatorSettings settings )
		{
			// Reset so the first ConnectToServer call may auto-connect; a failed login sets it to
			// force the logon dialog on the next pass.
			JaldaLinContext.Client.ConnectAgain = false;
			do
			{
				// The loop repeats only while ConnectAgain is true; if the user dismisses the
				// dialog without connecting, ConnectAgain stays false and the loop ends.
				if ( ConnectToServer() )
				{
					JaldaLinContext.Servers?.Start();
					try
					{
						LoginToServer();
						LoadCommandPermissions();
					}
					catch ( Exception ex )
					{
						InfoBox.ShowError( ex );
						JaldaLinContext.Client.ConnectAgain = true;
					}
				}
			} while ( JaldaLinContext.Client.ConnectAgain );

			// Runs once the loop ends; it returns at once when no server is current.
			InitializeServerLicense( settings );
		}
		
		/// <summary>
		/// A separate, non-inlined method keeps CefSharp types out of RunApplication's body, so a
		/// failure to load those assemblies surfaces at the call inside the try.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		private static void LoadBrowserApp()
		{
			var settings = new CefSharp.WinForms.CefSettings();

			//note that only "BrowserSubprocessPath" is required below as there's a default value for the rest
			settings.BrowserSubprocessPath = FilePath.Combine( FilePath.GetCurrentDirectory(),
			                                                   Environment.Is64BitProcess ? "x64" : "x86",
			                                                   "CefSharp.BrowserSubprocess.exe");

			// These two settings make the browser subprocesses end when the client exits or its
			// process goes away.
			CefSharp.CefSharpSettings.ShutdownOnExit = true;
			CefSharp.CefSharpSettings.SubprocessExitIfParentProcessClosed = true;

			// The dependency check is turned off, so missing native files show up later rather
			// than here.
			CefSharp.Cef.Initialize( settings, false, null );
		}

		private static void SetThirdPartyLicense()
		{
			// Library licenses are registered before any of their types are used.
			DiagramLicense.SetLicense();

			GemBox.Spreadsheet.SpreadsheetInfo.SetLicense(
				 "YOUR-GEMBOX-SPREADSHEET-LICENSE-KEY" );

			Rebex.Licensing.Key = Common.RebexLicenseKey;
		}

		private static void LoadCommandPermissions()
		{
			// Runs the load on a thread-pool thread and blocks until it ends; GetResult rethrows
			// the original exception, which InitializeLiteClient catches.
			Task.Run( () => JaldaLinContext.UserAccess.LoadCommandPermissions() ).GetAwaiter().GetResult();
		}

		private static void InitializeServerLicense( ApplicationDifferentiatorSettings settings )
		{
			try
			{
				// Without a connected server there is no license to read, and the temporary client
				// license stays in place.
				if ( JaldaLinContext.Servers.Current == null ) return;

				var info = JaldaLinContext.Servers.Current.GetServerLicenseInfo();

				// The server's system-date override is copied in before the client license is
				// initialized with it.
				JaldaLinContext.LicenseManager.OverrideSystemTime =
					JaldaLinContext.ConfigParameters.OverrideSystemDate;
				JaldaLinContext.LicenseManager.SystemTimeOvveride =
					JaldaLinContext.ConfigParameters.SystemDateOverrideValue;
				JaldaLinContext.LicenseManager
							 .InitializeClientLicense(
								  info.License,
								  LicenseActivationTrackerClientPath );

				// Activation is checked when not in debug (or on a test license), when a serial
				// number exists, and when the client is not yet activated.
				if ( (!JaldaLinContext.IsDebug || JaldaLinContext.IsTestLicense)
					  && !string.IsNullOrEmpty( JaldaLinContext.LicenseManager.SerialNumber )
					  && !JaldaLinContext.LicenseManager.IsClientActivated )
				{
					Organization org;
					var reachable = true;

					// Check for unactivated client package
					try
					{
						org = new LicenseClient()
							.GetOrganization( JaldaLinContext.LicenseManager.SerialNumber );
					}
					catch ( Exception )
					{
						org = null;
						reachable = false;
					}

					// Outcomes: org found opens the dialog; no org from a reachable service only
					// activates without an org; an unreachable service does both.
					if ( org == null )
					{
						JaldaLinContext.LicenseManager.ActivateClientNoOrg();
					}
					
					if ( org != null || !reachable )
					{
						var activationForm = new FormClientLicenseActivationWPF
						   {
							   ShowSkip = true,
							   Org = org
						   };

						if ( activationForm.ShowDialog() == true )
						{
							// Skipping keeps only the license key and switches to the
							// UnactivatedClient package.
							if ( activationForm.Skipping )
							{
								JaldaLinContext.LicenseManager.InitializeClientLicense(
									 new License {Key = info.License.Key},
									 LicenseActivationTrackerClientPath );

								JaldaLinContext.LicenseManager.SetPackage( "UnactivatedClient" );
							}
						}
						else
						{
							// Closing the activation dialog without confirming ends the process.
							Environment.Exit( 1 );
						}
					}
				}
			}
			catch ( Exception ex )
			{
				// Wraps every failure with a localized prefix and keeps the original exception as
				// the inner one.
				throw new Exception( Localizable.Messages.ClientInitializationFailed.Text + " " + ex.Message, ex );
			}
		}

		private static void InitializeInProcLicense( ApplicationDifferentiatorSettings settings )
		{
			try
			{
				((LicenseManagerNetCore)JaldaLinContext.LicenseManager).Initialize(
					 settings.ApplicationText, "8.0", LicenseFilePath,
					 LicenseActivationTrackerPath );

				// Reads the license back from the in-process server that Servers.Start has just
				// started.
				var info = JaldaLinContext.Servers.Current.GetServerLicenseInfo();

				JaldaLinContext.LicenseManager.InitializeClientLicense( info.License, null );
			}
			catch ( Exception ex )
			{
				throw new Exception( Localizable.Messages.ClientInitializationFailed.Text + " " + ex.Message, ex );
			}
		}

		private static void InitializeSecurityProtocol()
		{
		}

		private static void FirstChanceExceptionListener_FirstChanceException(
			 object sender, UnhandledErrorEventArgs e )
		{
			ClientEventPersister?.WriteEvent( e.ErrorInfo );
		}

		public static bool ConnectToServer()
		{
			var serverLogonData = DefaultManager.GetDefault(
				 "ServerLogon" );

			// Uses the saved ServerLogon default when present, otherwise an empty connection whose
			// host is blank, which disables auto-connect.
			var connection = serverLogonData != null
								 ? (ServerConnection)XmlConverter
													 .XmlToClassObject(
														  serverLogonData,
														  typeof( ServerConnection ) )
								 : new ServerConnection();

			// Auto-connects only if the option is on, a host is known, this is not a retry and the
			// probe succeeds.
			if ( UserOptions.Instance.AutoConnectToServer && !string.IsNullOrWhiteSpace( connection.Host )
				  && !JaldaLinContext.Client.ConnectAgain && ConnectToServer( connection ) ) return true;

			// Clears the token and user identity before the logon dialog so no earlier session
			// survives.
			JaldaLinContext.UserAccess.AuthToken = null;

			JaldaLinContext.Client.UserContext.LogonStatus = LogonStatus.NotLoggedIn;
			JaldaLinContext.Client.UserContext.Name = string.Empty;
			JaldaLinContext.Client.UserContext.UserLogin = string.Empty;

			_Splash?.Close();
			var formServer = new FormServerLogon();
			formServer.StartPosition = FormStartPosition.CenterScreen;

			var dialogResult = formServer.ShowDialog();

			// Cancel ends the process with code 0; only Yes counts as connected, and any other
			// result returns false.
			if ( dialogResult == DialogResult.Cancel )
			{
				Environment.Exit( 0 );
			}

			return dialogResult == DialogResult.Yes;
		}

		private static void LoginToServer()
		{
			// Login is attempted only when the server reports Running and nobody is logged in yet.
			if ( JaldaLinContext.Servers.Current.GetServerInfo().Status
				  != ServerMonitoringStatus.Running ) return;

			if ( JaldaLinContext.IsUserLoggedIn ) return;

			_Splash?.Close();
			var formServer = new FormRestUserLoginWPF();
			formServer.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
			formServer.ShowDialog();
		}

		private static bool ConnectToServer( ServerConnection connection )
		{
			try
			{
				var service = JaldaLinContext.Servers
											  .CreateTransfer(
												   connection.URI, connection.Timeout );

				var info = service.GetServerInfo();

				// NOTE: at the moment, we're not entirely sure if this
				// returned ServerMonitoringInfo object is null when things
				// go wrong. at least it's never happened in our tests. the
				// IsRunning is just to make sure that the server runs...
				if ( info != null && info.Status != ServerMonitoringStatus.NotReachable )
				{
					JaldaLinContext.Servers.CurrentServerUri = connection.URI;
					return true;
				}
				else
				{
					return false;
				}
			}
			catch ( Exception )
			{
				// A failed probe of any kind is treated as not connected, and the caller then
				// shows the logon dialog.
				return false;
			}
		}

		private static void Application_ThreadException( object sender, ThreadExceptionEventArgs e )
		{
			LogUnhandledExcption( e.Exception );

			// Abort (Quit) ends the process with code 1; any other choice lets the UI keep
			// running.
			if ( InfoBox.ShowFatalError(
					  new ApplicationException(
						   Localizable.Messages
									  .AnUnhandledExceptionHasOccurred_ClickQuitToTerminateTheApplication_ClickContinueToIgnore_NoteThatThisErrorMayHaveLeftTheProgramInAnUnstableState
									  .Text, e.Exception ) ) == DialogResult.Abort )
			{
				Environment.Exit( 1 );
			}
		}

		/// <summary>
		/// Logs the error event.
		/// Log on the client and the server.
		/// </summary>
		/// <param name="errorInfo">The error info.</param>
		/// <param name="isUnhandled">If the exception was unhandled.</param>
		public static void LogErrorEvent( ErrorInfo errorInfo, bool isUnhandled = false )
		{
			// Does nothing unless QA, debug or instrumentation is on.
			if ( !JaldaLinContext.IsQaOrDebugOrInstrumentationOn )
				return;

			try
			{
				var server = JaldaLinContext.Servers?.Current;

				// Without a server the error goes only to the local event log.
				if ( server == null )
				{
					JaldaLinContext.EventLogWriter.Write( errorInfo );
					return;
				}

				var unhandled = isUnhandled ? "(UH)" : string.Empty;

				Notifier.Instance.Notify(
					 "An error occurred and was logged. " + errorInfo.Message );

				// The source tag is trimmed by Left to 50; for example, an unhandled error on
				// machine BUILD01 gives "CLDEBUG(UH) BUILD01".
				server.LogErrorEvent( errorInfo, ("CLDEBUG" + unhandled + " " + Environment.MachineName).Left( 50 ) );
			}
			catch ( Exception )
			{
				// Nothing to do. we tried.
			}
		}

		/// <summary>
		/// ExceptionObject is typed as object, so GetErrorInfo also handles values that are not
		/// exceptions.
		/// </summary>
		private static void CurrentDomain_UnhandledException(
			 object sender, UnhandledExceptionEventArgs e )
		{
			LogUnhandledExcption( e.ExceptionObject );
		}

		private static void LogUnhandledExcption( object exceptionObject )
		{
			var errorInfo = GetErrorInfo( exceptionObject );

			// Logged as unhandled first, then added to usage tracking.
			JaldaLinContext.LogErrorEvent( errorInfo, isUnhandled: true );

			UsageTracker.AddErrorInfo( errorInfo );
		}

		private static ErrorInfo GetErrorInfo( object exceptionObject )
		{
			ErrorInfo result;

			// An AggregateException is reduced to its first inner exception, or to InnerException
			// when the list yields none.
			if ( exceptionObject is AggregateException aggregateException )
			{
				result = new ErrorInfo(
					 aggregateException.InnerExceptions.FirstOrDefault() ??
					 aggregateException.InnerException ) {IsCrash = true};
			}
			else if ( exceptionObject is Exception exception )
			{
				result = new ErrorInfo( exception ) {IsCrash = true};
			}
			else
			{
				// Anything that is not an exception gets a localized generic message and an empty
				// stack trace.
				result = new ErrorInfo
						 {
							 IsCrash = true,
							 Message = Localizable.Messages.UnknownErrorOccurred.Text,
							 StackTrace = string.Empty
						 };
			}

			return result;
		}

		private static Splash GetSplashForm()
		{
			Splash frm;

			if ( SplashForm != null )
			{
				// The splash type must have a constructor that takes the settings object.
				frm = (Splash)Activator.CreateInstance( SplashForm, new object[] {_Settings} );
			}
			else
			{
				frm = new Splash();
			}

			return frm;
		}

		private static void intializer_LicenseValidationCompleted( object sender, EventArgs e )
		{
			_Splash?.DisplayLicenseInfo();
		}

		/// <summary>
		/// Determines whether an instance of the application is running.
		/// </summary>
		/// <returns> Return true if an instance of the application is running. Return false
		/// otherwise.</returns>
		private static bool IsRunning( string[] args )
		{
			try
			{
				// A zero timeout makes this a non-blocking test; the first instance already owns
				// the mutex, so only a later instance gets false.
				if ( !mutex.WaitOne( TimeSpan.Zero, true ) )
				{
					// The arguments are deposited and the returned handle is sent as wparam with
					// the broadcast WM_SHOWME.
					NativeMethods.PostMessage(
						 NativeMethods.HWND_BROADCAST, NativeMethods.WM_SHOWME,
						 ParamKeeper.DepositArgs(args), IntPtr.Zero );

					return true;
				}

				return false;
			}
			catch ( Exception )
			{
				// A failure while testing the mutex, such as an abandoned mutex, counts as not
				// running, so startup goes on.
				return false;
			}
		}

		/// <summary>
		/// Sets app Language
		/// </summary>
		private static void SetLanguage()
		{
			// set language
			var currentLanguage =
				JaldaLinContext.UserContext.Retrieve( "CurrentLanguage" );

			// With no stored language, en-US is used.
			if ( string.IsNullOrWhiteSpace( currentLanguage ) ) currentLanguage = "en-US";
			Localizable.SetLanguage( currentLanguage );
		}

		/// <summary>
		/// Shows the IDE window over the form; the task ends when that window has closed.
		/// </summary>
		private static Task RunWindowApplication( string[] args )
		{
			var filename = GetStartingFile( args );
			// The first command-line argument, or an empty string, is passed to the form as the
			// file to open.
			var window = new IdeFormView( (StudioFormBase)Activator.CreateInstance( ApplicationForm, filename, _Settings ) );
			var closed = new TaskCompletionSource<bool>();
			// The task completes when the IDE window closes, which lets RunApplication's await
			// finish and its finally block run.
			window.Closed += ( sender, e ) => closed.SetResult( true );
			window.Show();
			return closed.Task;
		}

		private static string GetStartingFile( string[] args )
		{
			// Only args[0] is used; any further arguments are ignored.
			if ( args.Length == 0 ) return string.Empty;
			return args[0];
		}

		private static void InitializeClientEventWriter()
		{
			try
			{
				// Events go to a SQLite database at ClientEventPersister.EventFilePath.
				ClientEventPersister =
					new ClientEventPersister(
						new DatabaseInfo
						{
							DataProvider = DataProviderType.Sqlite,
							Database = ClientEventPersister.EventFilePath
						} );
			}
			catch ( Exception ex )
			{
				// A failure is only logged; first-chance events are then not persisted.
				JaldaLinContext.LogErrorEvent(
					 new ErrorInfo(
						  new TransferException(
							   string.Format( Localizable.Messages
													 .CouldNotInitializeClientEventWriter_P0
													 .Text,
											  ex.Message ), ex ) ) );
			}
		}

		#endregion Methods 
	}
}
