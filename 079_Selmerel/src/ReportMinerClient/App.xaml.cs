/*
 * Boots the desktop client: Main builds the App, wires AppStartup to Startup and runs it.
 * AppStartup sets up usage tracking, temp files and a custom assembly resolver, picks the product
 * type, fills a shared settings object with form types, images and paths, then awaits the transfer
 * program's RunApplication. Once that await finishes or throws, Cleanup and Shutdown end the
 * process. The resolver looks for missing assemblies beside the executable and then in a plugin
 * directory, caching plugin loads under a lock. The static cloud flag chooses between cloud and
 * on-premises images.
 */
extern alias IDE;
using IDE::Selmerel.IDE;
using Selmerel.Lorlavia.WPF;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ReportMiner.Client;
using Selmerel.Resources;
using Selmerel.RulesEngine;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using FileManagerUtil = Selmerel.Core.FilePath;
using Application = System.Windows.Application;

namespace ReportMinerClient
{
	public class App : Application
	{
		/// <summary>
		/// Plugin-directory assemblies already loaded, keyed by file name with extension such as
		/// "Foo.dll"; only touched inside the _Locker lock.
		/// </summary>
		private static readonly Dictionary<string, Assembly> alreadyLoaded = new Dictionary<string, Assembly>();

		private static readonly object _Locker = new object();

		private static string ApplicationText = "ReportMiner";

		/// <summary>
		/// Read once when the type is initialized; GetImageString uses it to choose image keys.
		/// </summary>
		private static readonly bool isCloudDeployment = Selmerel.Core.DeploymentConfiguration.GetIsCloudDeployment();

		public App()
		{
			// Mirrors window activation into the shared client context flag, cleared again on
			// deactivation.
			Activated += delegate
			{
				JaldaLinContext.Client.IsActive = true;
			};
			Deactivated += delegate
			{
				JaldaLinContext.Client.IsActive = false;
			};
		}

		private static string LicenseFileDirectory => Selmerel.Core.Common.GetCommonInitDirectory();

		/// <summary>
		/// Both this path and the tracker path sit in the common init directory and are handed to
		/// the transfer program in AppStartup before it runs.
		/// </summary>
		private static string LicenseFilePath => System.IO.Path.Combine(LicenseFileDirectory, "Lorlavia.lic");

		private static string LicenseActivationTrackerClientPath => System.IO.Path.Combine(LicenseFileDirectory, "5d8b8d84-e59c-41fc-bea4-c3e2fc86a2d5");

		[STAThread]
		private async void AppStartup(object sender, StartupEventArgs e)
		{
			try
			{
				// With explicit shutdown, closing the splash or any window does not end the
				// process; only the Shutdown calls below do.
				Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
				UsageTracker.Initialize(false);
				TempFileManager.Initialize();
				// Hooks the resolver before the remaining setup and RunApplication, so assemblies
				// they need that the runtime cannot find go through currentDomain_AssemblyResolve.
				SetupAssemblyLoader();
				Selmerel.Core.JaldaLinContext.Product = Product.ReportMiner;
				// ReportMinerClientForm reads ProductType later to choose its layout files.
				if (Selmerel.Core.JaldaLinContext.Settings.IsFullClient)
				{
					Selmerel.Core.JaldaLinContext.ProductType = ProductType.ReportMinerCommunity;
				}
				else
				{
					Selmerel.Core.JaldaLinContext.ProductType = ProductType.ReportMinerStandAlone;
				}
				global::Selmerel.Lorlavia.WPF.TransferProgram.LicenseFilePath = LicenseFilePath;
				global::Selmerel.Lorlavia.WPF.TransferProgram.LicenseActivationTrackerClientPath = LicenseActivationTrackerClientPath;
				FirstChanceExceptionListener.FirstChanceException += new EventHandler<UnhandledErrorEventArgs>(FirstChanceExceptionListener_FirstChanceException);
				JaldaLinContext.Client.ClipboardManager = new ClipboardManager();
				JaldaLinContext.Client.IconManager = new IconManagerImp();
				Selmerel.Resources.Common.ResMgr = new MultiResourceManager();
				DMOptions.DefaultHelpUrl = "https://help.vendor.example";
				DMOptions.DefaultGenericHelpPage = "";
				WhitelabelContext.Instance.Settings = new ApplicationDifferentiatorSettings();
				// The filled settings carry the main form and splash types and the images;
				// RunApplication receives this same object.
				FillSettings(WhitelabelContext.Instance.Settings);
				await global::Selmerel.Lorlavia.WPF.TransferProgram.RunApplication(e.Args, WhitelabelContext.Instance.Settings);
			}
			catch (TargetInvocationException ex)
			{
				string message = "";
				// Takes the deepest message available, up to two levels: with inner A and
				// inner-inner B the text is "A: B"; with only A it is A's message; otherwise the
				// outer message.
				if (ex.InnerException != null && ex.InnerException.InnerException != null)
				{
					message = ex.InnerException.Message + ": " + ex.InnerException.InnerException.Message;
				}
				else if (ex.InnerException != null)
				{
					message = ex.InnerException.Message;
				}
				else
				{
					message = ex.Message;
				}
				MessageBoxWPF.Show($"A fatal error occurred during the loading of the application.  A possible reason could be the required .NET framework is not installed. Reason: {message}");
				Cleanup();
				Shutdown();
			}
			catch (Exception exception)
			{
				JaldaLinContext.LogErrorEvent(new ErrorInfo(exception), false);
				MessageBoxWPF.Show(string.Format(Localizable.Messages.AFatalErrorOccurredDuringTheLoadingOfTheApplicationP0.Text, exception.Message));
				Cleanup();
				Shutdown();
			}
			finally
			{
				// Runs after RunApplication's task completes as well as after either handler, so
				// leaving AppStartup ends the application.
				Cleanup();
				Shutdown();
			}
		}

		private static void FirstChanceExceptionListener_FirstChanceException(object sender, UnhandledErrorEventArgs e)
		{
			JaldaLinContext.LogErrorEvent(e.ErrorInfo, false);
		}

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
		/// Returns cloudImage in a cloud deployment and onPremImage otherwise, for example
		/// RMSplashCloud versus RMSplash.
		/// </summary>
		private static string GetImageString(string cloudImage, string onPremImage)
		{
			if (!isCloudDeployment)
			{
				return onPremImage;
			}
			return cloudImage;
		}

		private static void FillSettings(ApplicationDifferentiatorSettings settings)
		{
			// Each image key is chosen per deployment; the about box uses the same image for its
			// light and dark variants.
			string imgUri = GetImageString(Localizable.Images.RMSplashCloud, Localizable.Images.RMSplash);
			string imgUri2 = GetImageString(Localizable.Images.RMLoginCloud, Localizable.Images.RMLogin);
			string imgUri3 = GetImageString(Localizable.Images.RMAboutCloud, Localizable.Images.RMAbout);
			string imgUri4 = GetImageString(Localizable.Images.RMLicenseCloud, Localizable.Images.RMLicensing);
			settings.GettingStartedURL = "https://www.vendor.example/reportminer-getting-started/";
			settings.GettingStartedURLTrial = "https://www.vendor.example/reportminer-getting-started/";
			settings.FormType = typeof(ReportMinerClientForm);
			settings.SplashFormType = typeof(CommunitySplash);
			settings.SpashScreenImage = IconManager.GetImage(imgUri);
			settings.AboutBoxImage = IconManager.GetImage(imgUri3);
			settings.AboutBoxDarkImage = IconManager.GetImage(imgUri3);
			settings.LicenseBannerImage = IconManager.GetImage(imgUri4);
			settings.ConnectionBannerImage = IconManager.GetImage(imgUri2);
			settings.ApplicationIcon = IconManager.GetImage(Localizable.Images.RMIcon);
			settings.ApplicationText = ApplicationText;
		}

		private static void SetupAssemblyLoader()
		{
			AppDomain.CurrentDomain.AssemblyResolve += currentDomain_AssemblyResolve;
		}

		private static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Serializes resolution so concurrent requests do not race on alreadyLoaded.
			lock (_Locker)
			{
				string text = Assembly.GetExecutingAssembly().Location;
				text = (text.StartsWith("file://") ? text.Substring(8) : text);
				text = FileManagerUtil.GetDirectoryName(text, true);
				string pluginDirectory = AssemblyLoader.PluginDirectory;
				string name = args.Name;
				if (name.Contains(","))
				{
					name = name.Substring(0, name.IndexOf(","));
				}
				// Requests for exactly this version go to a file named Npgsql2.dll, keeping it
				// apart from a file named Npgsql.dll.
				if (name == "Npgsql" && args.Name.Split(',')[1].TrimStart() == "Version=2.2.7.0")
				{
					name = "Npgsql2";
				}
				name += ".dll";
				// The executable's directory is tried first, and loads from there are not cached.
				string path = FileManagerUtil.Combine(text, name);
				if (FileManagerUtil.FileExists(path, null))
				{
					return Assembly.LoadFrom(path);
				}
				path = FileManagerUtil.Combine(pluginDirectory, name);
				// The cache is consulted only after the executable's directory misses, and holds
				// only plugin-directory loads.
				if (alreadyLoaded.ContainsKey(name))
				{
					return alreadyLoaded[name];
				}
				if (FileManagerUtil.FileExists(path, null))
				{
					Assembly assembly = Assembly.LoadFrom(path);
					alreadyLoaded[name] = assembly;
					return assembly;
				}
				// Null tells the runtime the assembly was not found, so the original load fails.
				return null;
			}
		}

		/// <summary>
		/// Wires AppStartup to Startup, so all startup work begins when Run is called.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.9.0")]
		public void InitializeComponent()
		{
			base.Startup += new global::System.Windows.StartupEventHandler(AppStartup);
		}

		[global::System.STAThread()]
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.9.0")]
		public static void Main()
		{
			// Run blocks on the message loop until Shutdown is called from AppStartup.
			ReportMinerClient.App app = new ReportMinerClient.App();
			app.InitializeComponent();
			app.Run();
		}
	}
}
