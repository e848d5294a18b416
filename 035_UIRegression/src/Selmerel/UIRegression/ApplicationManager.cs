/*
 * Starts the application under test through AppiumCore, or attaches to it if it is already
 * running, then waits until its main screen can be found. It also offers exit, restart, kill,
 * screenshot and window-switching helpers. All settings are static properties, but only the
 * instance constructor fills them in. So an ApplicationManager must be created once before the
 * static methods run, and ExeLocation must be set before LaunchApplication. LaunchApplication runs
 * three steps in order: launch or attach, window polling, then timeout setup. RestartApplication
 * goes through the same path.
 */
using Selmerel.UIRegression.AppiumCores;
using Selmerel.UIRegression.Localization;
using System;
using System.Threading;

namespace Selmerel.UIRegression
{
    class ApplicationManager
    {
        /// <summary>
        /// Sets static values from an instance constructor. Until this runs, the timeouts read 0
        /// and the server URI and process name are null.
        /// </summary>
        public ApplicationManager()
        {
            MaximumWaitTimeForAppLaunch = 120;//in seconds
            WaitForAppLaunchTimeout = 2;//in seconds
            WaitforChildElementTimeout = 10;//in seconds
            WindowDriverServerURI = "http://127.0.0.1:4723/";
            ApplicationProcessName = "Lorlavia";
        }

        static private int MaximumWaitTimeForAppLaunch
        {
            get; set;
        }
        static private int WaitForAppLaunchTimeout
        {
            get; set;
        }
        static private int WaitforChildElementTimeout
        {
            get; set;
        }
        static private string WindowDriverServerURI
        {
            get; set;
        }
        private static string ApplicationProcessName
        {
            get; set;
        }
        static private string _ExeLocation { get; set; } = string.Empty;
        public static string ExeLocation
        {
            get { return _ExeLocation; }
            set { _ExeLocation = value; }
        }
        public static bool ApplicationRunning = false;


        /// <summary>
        /// Throws before any driver call when ExeLocation is null, empty or whitespace.
        /// </summary>
        public static void LaunchApplication()
        {
            if (string.IsNullOrWhiteSpace(_ExeLocation))
            {
                throw new Exception(LocMessages.ExceptionMessageLorlaviaExePathNotProvided.Text);
            }
           
            Log.Debug(string.Format(LocMessages.LaunchingLorlaviaExe.Text, _ExeLocation),2 );
            // A fresh launch that fails with any exception type leads to a five second pause and
            // then an attach to the process named by ApplicationProcessName.
            try
            {
                AppiumCore.LaunchApplication(WindowDriverServerURI, _ExeLocation, WaitForAppLaunchTimeout);
            }
            catch
            {
                // if lorlavia is already setup, dll attaches session for UI automation
                Thread.Sleep(5000);
                AppiumCore.AttachSessionForAlreadyRunningApp(WindowDriverServerURI, ApplicationProcessName);
            }
            // The main screen must be found before the child-element timeout of
            // WaitforChildElementTimeout seconds is applied.
            SetWindowHandleToLorlaviaMainScreen();
            AppiumCore.SetImplicitTimeout(WaitforChildElementTimeout);
            Log.Debug(LocMessages.ApplicationLaunchedSuccessfully.Text, 2);

        }

        /// <summary>
        /// Polls once per second. Each pass selects the first window handle and looks for the
        /// new-dataflow toolbar button, and the loop ends once that lookup returns an element.
        /// Exceptions are swallowed until the elapsed time exceeds MaximumWaitTimeForAppLaunch.
        /// With the default 120, an exception at 121 seconds throws a message formatted with 120.
        /// </summary>
        private static void SetWindowHandleToLorlaviaMainScreen()
        {
            bool loadedMainFormBase = false;
            DateTime startTime = DateTime.Now;
            TimeSpan maxAllowedTime = TimeSpan.FromSeconds(MaximumWaitTimeForAppLaunch);
            while (!loadedMainFormBase)
            {
                try
                {
                    AppiumCore.SetFirstWindowHandle();
                    loadedMainFormBase = AppiumCore.FindElement(
                        Control.TopToolbarNewDataflowBtn.IdentifierType,
                        Control.TopToolbarNewDataflowBtn.Identifier) != null;
                }
                catch
                {
                    if (DateTime.Now - startTime > maxAllowedTime)
                        throw new Exception(string.Format(LocMessages.LorlaviaLaunchedFailed.Text, maxAllowedTime.TotalSeconds));
                }
                Thread.Sleep(1000);
            }
            // The one-second sleep also runs after the successful pass, so the logged time
            // includes it.
            Log.Debug(string.Format(LocMessages.LorlaviaWindowOpenedInSec.Text, (DateTime.Now - startTime).TotalSeconds), 2);
        }
        public static bool ExitApplication()
        {
            Log.Debug(LocMessages.ExitingApplication.Text, 2);
            return AppiumCore.ExitApplication();
        }
        /// <summary>
        /// LaunchApplication runs whatever ExitApplication returned, so ExeLocation must still be
        /// set.
        /// </summary>
        public static void RestartApplication()
        {
            Log.Debug(LocMessages.RestartingApplication.Text, 2);
            ExitApplication();
            LaunchApplication();
            Log.Debug(LocMessages.ApplicationRestartedSuccessfully.Text, 2);
        }

        public static void KillApplication()
        {
            Log.Debug(LocMessages.KillingApplication.Text, 2);
            AppiumCore.KillApplication();
            Log.Debug(LocMessages.ApplicationKilledSuccessfully.Text, 2);
        }

        /// <summary>
        /// Searches for the element named No without a parent scope and clicks it.
        /// </summary>
        public static void PopUpDialogueBoxToCloseApp()
        {

            AppiumCore.Click(AppiumCore.FindElement(
                        Control.PopUpDialogueBox_No.IdentifierType,
                        Control.PopUpDialogueBox_No.Identifier));
        }

        /// <summary>
        /// Any exception from logging or capture is caught and dropped, so a failed screenshot
        /// never stops the caller.
        /// </summary>
        public static void TakeScreenshot(string filePath)
        {
            try
            {
                Log.Debug(LocMessages.TakingScreenshot.Text, 2);
                AppiumCore.TakeScreenshot(filePath);
            }
            catch
            { }
        }

        /// <summary>
        /// Makes the same SetFirstWindowHandle call that launch polling uses.
        /// </summary>
        public void SwitchToLatestWindow()
        {
            AppiumCore.SetFirstWindowHandle();
        }

        /// <summary>
        /// Returns the driver's current handle string, which SwitchToWindow accepts later to go
        /// back to that window.
        /// </summary>
        public string GetCurrentWindowName()
        {
            return AppiumCore.GetWindowHandle();
        }

        public void SwitchToWindow(string windowHandleName)
        {
            AppiumCore.SetWindowHandle(windowHandleName);
        }
    }
}
