/*
 * Starts the desktop client. The startup handler hooks an assembly resolver, sets the product type
 * and license paths, and installs the clipboard, icon and resource managers. It then fills the
 * branding settings and awaits the shared program runner with the command-line arguments. Because
 * shutdown is explicit, the process ends through the Cleanup and Shutdown calls in the startup
 * handler, which run after the runner returns or throws. The resolver looks beside the executable
 * first, then in the plugin directory, and caches plugin loads under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Selmerel.Lorlavia.WPF;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ReportMiner.Client;
using Selmerel.Resources;
using Selmerel.RulesEngine;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using FilePath = Selmerel.Core.FilePath;
using OS = System.Environment;
using Application = System.Windows.Application;

namespace ReportMinerFull
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public App()
		{
			// Keeps the shared client's IsActive flag in step with application focus: true on
			// activation, false on deactivation.
			Activated += delegate { JaldaLinContext.Client.IsActive = true; };
			Deactivated += delegate { JaldaLinContext.Client.IsActive = false; };
		}

		/// <summary>
		/// The license file and the activation tracker file both live in the common init directory,
		/// which is looked up again on each access.
		/// </summary>
		private static string LicenseFileDirectory => Selmerel.Core.Common.GetCommonInitDirectory();
		private static string LicenseFilePath => Path.Combine(LicenseFileDirectory, "ReportMinerExpress.lic");
		private static string LicenseActivationTrackerClientPath => Path.Combine(LicenseFileDirectory, "c3899de2-eef6-4157-abc5-f07cd2ea495e");

		[STAThread]
		private async void AppStartup(object sender, StartupEventArgs e)
		{
			try
			{
				// With explicit shutdown, closing windows does not end the process; only the
				// Shutdown calls below do.
				Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
				UsageTracker.Initialize();
				TempFileManager.Initialize();
				// Hooked before the runner starts, so assemblies that default probing misses can
				// be resolved from the executable or plugin folders.
				SetupAssemblyLoader();
				JaldaLinContext.Product = Product.ReportMiner;
				// The product type follows the IsFullClient setting, and the Express type is used
				// otherwise; the client form later picks its layout files from this value.
				if (JaldaLinContext.Settings.IsFullClient)
				{
					JaldaLinContext.ProductType = ProductType.ReportMiner;
				}
				else
				{
					JaldaLinContext.ProductType = ProductType.ReportMinerExpress;
				}

				// The runner needs both license paths set before it starts.
				TransferProgram.LicenseFilePath = LicenseFilePath;
				TransferProgram.LicenseActivationTrackerClientPath = LicenseActivationTrackerClientPath;
				FirstChanceExceptionListener.FirstChanceException += FirstChanceExceptionListener_FirstChanceException;
				JaldaLinContext.Client.ClipboardManager = new ClipboardManager();
				JaldaLinContext.Client.IconManager = new IconManagerImp();
				Selmerel.Resources.Common.ResMgr = new MultiResourceManager();
				DMOptions.DefaultHelpUrl = "https://support.vendor.example";
				DMOptions.DefaultGenericHelpPage = "";
				// The settings object is created and filled before it is handed to the runner.
				WhitelabelContext.Instance.Settings = (new ApplicationDifferentiatorSettings());
				FillSettings(WhitelabelContext.Instance.Settings);
				await TransferProgram.RunApplication(e.Args, WhitelabelContext.Instance.Settings);
			}
			catch (System.Reflection.TargetInvocationException tx)
			{ 
				string msg = "";
				// Reports up to two levels of inner exception. For inner message A with its own
				// inner message B, the text is "A: B". With no inner exception, the outer message
				// is used.
				if (tx.InnerException != null && tx.InnerException.InnerException != null)
				{
					msg = tx.InnerException.Message + ": " + tx.InnerException.InnerException.Message;
				}
				else if (tx.InnerException != null)
				{
					msg = tx.InnerException.Message;
				}
				else
				{
					msg = tx.Message;
				}
				MessageBoxWPF.Show(
					string.Format(
						"A fatal error occurred during the loading of the application.  A possible reason could be the required .NET framework is not installed. Reason: {0}",
						msg));
				Cleanup();
				Shutdown();
			}
			catch (Exception ex)
			{
				// Any other failure is logged and shown with the localized message.
				JaldaLinContext.LogErrorEvent(new ErrorInfo(ex));
				MessageBoxWPF.Show(string.Format(Localizable.Messages.AFatalErrorOccurredDuringTheLoadingOfTheApplicationP0.Text, ex.Message));
				Cleanup();
				Shutdown();
			}
			finally
			{
				// Runs after the runner completes and after either catch, so the process exits in
				// every case.
				Cleanup();
				Shutdown();
			}
		}

		private static void FirstChanceExceptionListener_FirstChanceException(object sender,
			UnhandledErrorEventArgs e)
		{
			JaldaLinContext.LogErrorEvent(e.ErrorInfo);
		}

		/// <summary>
		/// Clears the clipboard manager when one was set, then closes usage tracking and temp
		/// files.
		/// </summary>
		private static void Cleanup()
		{
			if (JaldaLinContext.Client.ClipboardManager != null)
			{
				JaldaLinContext.Client.ClipboardManager.Clear();
			}
			UsageTracker.Close();
			TempFileManager.Close();
		}

		/// <summary>
		/// Returns the second argument; the first has no effect on the result.
		/// </summary>
		private static string GetImageString(string cloudImage, string onPremImage)
		{
			return onPremImage;
		}

		/// <summary>
		/// The about box uses one image for both light and dark modes, and the login image serves
		/// both the connection banner and the user login banner.
		/// </summary>
		private static void FillSettings(ApplicationDifferentiatorSettings settings)
		{
			var trialStartedSplashImage = GetImageString(Localizable.Images.RMSplashCloud, Localizable.Images.RMSplash);
			var loginImage = GetImageString(Localizable.Images.RMLoginCloud, Localizable.Images.RMLogin);
			var aboutImage = GetImageString(Localizable.Images.RMAboutCloud, Localizable.Images.RMAbout);
			var licenseImage = GetImageString(Localizable.Images.RMLicenseCloud, Localizable.Images.RMLicensing);

			settings.TrialStartedURL = "https://trial.vendor.example/";
			settings.GettingStartedURL = "https://www.vendor.example/reportminer-getting-started/";
			settings.GettingStartedURLTrial = "https://www.vendor.example/reportminer-getting-started/";
			settings.DefaultHelpUrl = "/projects/reportminer/";
			settings.DefaultHelpUrlBase = "https://docs.vendor.example";
			settings.FormType = typeof(ReportMinerClientForm);
			settings.SplashFormType = typeof(CommunitySplash);
			settings.SpashScreenImage = IconManager.GetImage(trialStartedSplashImage);
			settings.AboutBoxImage = IconManager.GetImage(aboutImage);
			settings.AboutBoxDarkImage = IconManager.GetImage(aboutImage);
			settings.LicenseBannerImage = IconManager.GetImage(licenseImage);
			settings.ConnectionBannerImage = IconManager.GetImage(loginImage);
			settings.UserLoginBannerImage = IconManager.GetImage(loginImage);
			settings.ApplicationText = ApplicationText;
		}

		/// <summary>
		/// Holds assemblies the resolver loaded from the plugin directory, keyed by file name with
		/// the .dll extension; accessed only under _Locker.
		/// </summary>
		static readonly Dictionary<string, Assembly> alreadyLoaded = new Dictionary<string, Assembly>();
		static readonly object _Locker = new object();

		private static string ApplicationText = "ReportMiner Express";

		#region Assembly Loader related stuff	
		/// <summary>
		/// Defines necessary assembly load events
		/// </summary>
		private static void SetupAssemblyLoader()
		{
			AppDomain currentDomain = AppDomain.CurrentDomain;
			currentDomain.AssemblyResolve += currentDomain_AssemblyResolve;
		}

		/// <summary>
		/// Resolves unknown assembly
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns>Returns resolved assembly</returns>
		private static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// The lock serializes concurrent resolve requests, so one thread at a time checks and
			// fills the cache.
			lock (_Locker)
			{

				string exeAssembly = Assembly.GetExecutingAssembly().Location;

				exeAssembly = exeAssembly.StartsWith("file://") ? exeAssembly.Substring(8) : exeAssembly;

				exeAssembly = FilePath.GetDirectoryName(exeAssembly, true);

				string assemblyPluginPath = AssemblyLoader.PluginDirectory;
				string assemblyName = args.Name;

				if (assemblyName.Contains(","))
				{
					assemblyName = assemblyName.Substring(0, assemblyName.IndexOf(","));
				}

				if (assemblyName == "Npgsql")
				{
					string[] vals = args.Name.Split(',');
					if (vals.Length > 1 && vals[1].TrimStart() == "Version=2.2.7.0") assemblyName = "Npgsql2";
				}

				assemblyName = String.Concat(assemblyName, ".dll");

				string filePath = FilePath.Combine(new[] { exeAssembly, assemblyName });

				// These assemblies are taken from an x64 or x86 subfolder that matches the process
				// bitness.
				if (assemblyName.StartsWith("CefSharp"))
				{
					filePath = FilePath.Combine(new[] { exeAssembly, OS.Is64BitProcess ? "x64" : "x86", assemblyName });
				}

				// An assembly found in the executable folder is loaded without being cached.
				if (FilePath.FileExists(filePath))
				{
					return Assembly.LoadFrom(filePath);
				}

				filePath = FilePath.Combine(new[] { assemblyPluginPath, assemblyName });

				// Return from cache if already loaded

				if (alreadyLoaded.ContainsKey(assemblyName)) return alreadyLoaded[assemblyName];

				if (FilePath.FileExists(filePath))
				{
					var assembly = Assembly.LoadFrom(filePath);
					alreadyLoaded[assemblyName] = assembly;
					return assembly;
				}
				// Null tells the runtime that this handler could not resolve the assembly.
				return null;
			}
		}
		#endregion
	}
}
