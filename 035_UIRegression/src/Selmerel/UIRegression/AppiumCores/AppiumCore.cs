using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Selmerel.UIRegression.Localization;
using OpenQA.Selenium;
using OpenQA.Selenium.Appium;
using OpenQA.Selenium.Appium.Windows;
using OpenQA.Selenium.Interactions;
using OpenQA.Selenium.Remote;
using WindowsElement = OpenQA.Selenium.Appium.AppiumElement;

namespace Selmerel.UIRegression.AppiumCores
{
    /// <summary>
    /// The AppiumCore is intended to generically handle all initialization/launching
    /// steps for the Windows Application Driver as well as generic operations on elements.
    /// </summary>
    internal static class AppiumCore
    {
        [DllImport("user32.dll")]
        internal static extern uint GetWindowThreadProcessId(nint hWnd, out uint processId);


        #region Elements Operations

        /// <summary>
        /// Click operation for the element.
        /// </summary>
        /// <param name="elementToClick">element on which click needs to be performed.</param>
        public static void Click(WindowsElement elementToClick)
        {
            Log.Debug(LocMessages.ClickingOnControl.Text);
            elementToClick.Click();
        }


        /// <summary>
        /// sendKeys operation for the element.
        /// </summary>
        /// <param name="elementToSendKey">element to which the text is sent.</param>
        /// <param name="textToSend">text to send.</param> 
        public static void SendKeys(WindowsElement elementToSendKey, string textToSend)
        {
            Log.Debug(LocMessages.SendKeysOnControl.Text);
            elementToSendKey.SendKeys(textToSend);
        }

        

        /// <summary>
        /// Clear opreation for the element.
        /// </summary>
        /// <param name="elementToClear">element whose text is cleared.</param>
        public static void Clear(WindowsElement elementToClear)
        {
            Log.Debug(LocMessages.ClearTextOnControl.Text);
            elementToClear.Clear();
        }

        /// <summary>
        /// Get text operation for the element.
        /// </summary>
        /// <param name="textElement">element whose text is read.</param>
        /// <returns>text.</returns>
        public static string GetTextProperty(WindowsElement textElement)
        {
            Log.Debug(LocMessages.GetTextPropertyOfControl.Text);
            return textElement.Text;
        }



        /// <summary>
        /// Get Attribute operation for the element.
        /// </summary>
        /// <param name="elementToFindAttribute">element whose attribute is read.</param>
        /// <param name="attributeName">attribute name.</param> 
        /// <returns>value.</returns>
        public static object GetAttribute(WindowsElement elementToFindAttribute, string attributeName)
        {
            Log.Debug(string.Format(LocMessages.GetAttributeOfControl.Text, attributeName));
            return elementToFindAttribute.GetAttribute(attributeName);
        }


        /// <summary>
        /// Get selected opreation for the element.
        /// </summary>
        /// <param name="checkElement">element whose selected state is read.</param>
        /// <returns>selected.</returns>
        public static bool GetPropertySelected(WindowsElement checkElement)
        {
            Log.Debug(LocMessages.GetSelectedPropertyOfControl.Text);
            return checkElement.Selected;
        }


        /// <summary>
        /// Get enabled opreation for the element.
        /// </summary>
        /// <param name="enabledElement">element whose enabled state is read.</param>
        /// <returns>enabled.</returns>
        public static bool GetPropertyEnabled(WindowsElement enabledElement)
        {
            Log.Debug(LocMessages.GetEnabledPropertyOfControl.Text);
            return enabledElement.Enabled;
        }

        /// <summary>
        /// Get displayed opreation for the element.
        /// </summary>
        /// <param name="displayedElement">element whose displayed state is read.</param>
        /// <returns>displayed.</returns>
        public static bool GetPropertyDisplayed(WindowsElement displayedElement)
        {
            Log.Debug(LocMessages.GetDisplayedPropertyOfControl.Text);
            return displayedElement.Displayed;
        }

        /// <summary>
        /// Get isOffscreen opreation for the element.
        /// </summary>
        /// <param name="isOffscreenElement">element whose offscreen state is read.</param>
        /// <returns>isOffscreen.</returns>
        public static bool GetPropertyIsOffScreen(WindowsElement isOffscreenElement)
        {
            Log.Debug(LocMessages.GetIsOffscreenPropertyOfControl.Text);
            // Convert.ToBoolean gives false for a null attribute value and throws for text that is
            // not "True" or "False".
            return Convert.ToBoolean(isOffscreenElement.GetAttribute("IsOffscreen"));
        }

        /// <summary>
        /// Get bounding rect opreation for the element.
        /// </summary>
        /// <param name="boundElement">element whose bounds are read.</param>
        /// <returns>bounds.</returns>
        public static Rectangle GetBoundingRectangle(WindowsElement boundElement)
        {
            return boundElement.Rect;
        }

        /// <summary>
        /// DragAndDrop operation for the element perform.
        /// </summary>
        /// <param name="fromElement">Element from which drag and drop is performed.</param>
        /// <param name="toElement">Element to which drag and drop is performed.</param>
        public static void DragAndDrop(WindowsElement fromElement, WindowsElement toElement)
        {
            Log.Debug(LocMessages.DragAndDropToControl.Text);
            // Every action method builds a new Actions chain bound to the current driver, so a
            // session must be launched or attached first, otherwise WindowDriver is null.
            new Actions(WindowDriver).DragAndDrop(fromElement, toElement).Perform();
        }

        /// <summary>
        /// Click and hold operation for the element perform.
        /// </summary>
        /// <param name="element">element on which click and hold needs to be performed.</param>
        public static void ClickAndHold(WindowsElement element)
        {
            // Only presses the button. ReleaseMouse must be called later to finish a manual drag
            // built from ClickAndHold and MoveToElement.
            new Actions(WindowDriver).ClickAndHold(element).Perform();
        }


        /// <summary>
        /// Move To Element operation for the element perform.
        /// </summary>
        /// <param name="element">element to move to.</param>
        public static void MoveToElement(WindowsElement element)
        {
            new Actions(WindowDriver).MoveToElement(element).Perform();
        }


        /// <summary>
        /// Releases the mouse button.
        /// </summary>
        public static void ReleaseMouse()
        {
            new Actions(WindowDriver).Release().Perform();
        }

        /// <summary>
        /// DoubleClick operation for the element.
        /// </summary>
        /// <param name="elementToDoubleClick">element on which double click needs to be performed.</param>
        public static void DoubleClick(WindowsElement elementToDoubleClick)
        {
            Log.Debug(LocMessages.DoubleClickOnControl.Text);
            Actions action = new Actions(WindowDriver);
            action.DoubleClick(elementToDoubleClick);
            action.Perform();
        }

        /// <summary>
        /// Double click on the element according to the screen offset. 
        /// </summary>
        /// <param name="elementToDoubleClick">Element on which to perform double click.</param>
        /// <param name="offsetX">X offset for the point to click.</param>
        /// <param name="offsetY">Y offset for the point to Click.</param>
        public static void DoubleClickByElementOffset(WindowsElement elementToDoubleClick, int offsetX, int offsetY)
        {
            Log.Debug(string.Format(LocMessages.DoubleClickOnControlByOffset.Text, offsetX.ToString(), offsetY.ToString()));
            Actions action = new Actions(WindowDriver);
            // The offsets are applied relative to the element, and the pointer is moved there
            // before the double click so that the click lands on that point.
            action.MoveToElement(elementToDoubleClick, offsetX, offsetY);
            action.DoubleClick();
            action.Perform();
        }

        /// <summary>
        /// Click on the element according to the screen offset. 
        /// </summary>
        /// <param name="elementToClick">Element on which to perform click operation.</param>
        /// <param name="offsetX">X offset for the point to click.</param>
        /// <param name="offsetY">Y offset for the point to Click.</param>
        public static void ClickByElementOffset(WindowsElement elementToClick, int offsetX, int offsetY)
        {
            Log.Debug(string.Format(LocMessages.ClickOnControlByOffset.Text, offsetX.ToString(), offsetY.ToString()));
            Actions action = new Actions(WindowDriver);
            // The pointer is moved to the offset point first, and the click is then performed
            // wherever the pointer is.
            action.MoveToElement(elementToClick, offsetX, offsetY);
            action.Click();
            action.Perform();
        }

        /// <summary>
        /// Send keys on the element.
        /// </summary>
        /// <param name="elementToClick">Element on which to perform text sending.</param>
        /// <param name="text">Text to send to the element.</param>
        public static void ActionChainSendKeys(WindowsElement elementToClick, string text)
        {
            Log.Debug(LocMessages.ActionChainClickOnControl.Text);
            Actions action = new Actions(WindowDriver);
            action.SendKeys(elementToClick, text);
            action.Perform();
        }

        /// <summary>
        /// Performs click on the given element.
        /// </summary>
        /// <param name="elementToClick">Click to given element.</param>
        public static void ActionChainClick(WindowsElement elementToClick)
        {
            Log.Debug(LocMessages.ActionChainClickOnControl.Text);
            Actions action = new Actions(WindowDriver);
            action.Click(elementToClick);
            action.Perform();
        }

        /// <summary>
        /// SendKeys used to move Element to View. Not a generic approach, can be modified based upon
        /// control to bring into element view.
        /// </summary>
        /// <param name="elementToScroll">Element on which scroll will be applied.</param>
        /// <param name="elementToFind">Find the element to scroll to.</param>
        public static void KeyDownToElementIntoView(WindowsElement elementToScroll, WindowsElement elementToFind)
        {
            Log.Debug(LocMessages.UsingKeydownToBringElementIntoView.Text);
            // Sends one Down key per loop until the target reports that it is no longer offscreen.
            // The loop also stops when a Down key neither moves the focus nor moves the target.
            while (Convert.ToBoolean(elementToFind.GetAttribute("IsOffscreen")))
            {
                var focusedBefore = WindowDriver.SwitchTo().ActiveElement();
                var rectBefore = elementToFind.Rect;
                elementToScroll.SendKeys(Keys.Down);
                if (WindowDriver.SwitchTo().ActiveElement().Equals(focusedBefore) && elementToFind.Rect == rectBefore)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Takes picture of current application window and saves it in a specified directory as
        /// an image.
        /// </summary>
        /// <param name="ScreenshotDirectory">Directory to save screenshot in.</param>
        public static void TakeScreenshot(string ScreenshotDirectory)
        {
            Log.Debug(string.Format(LocMessages.SavingScreenshotInDirectory.Text, ScreenshotDirectory));
            // The argument is passed to SaveAsFile as the full file path, not as a folder.
            WindowDriver.GetScreenshot().SaveAsFile(ScreenshotDirectory);
        }

        #endregion Elements Operations

        #region Application Handling

        /// <summary>
        /// Gets/Sets the WindowsDriver object for the launched application.
        /// </summary>
        private static WindowsDriver WindowDriver { get; set; } = null;


        /// <summary>
        /// Launches an application given a desktop application location with its path.
        /// </summary>
        /// <param name="windowDriverServerURI">WindowDriver Server URL.</param>
        /// <param name="exeLocation">Desktop Application Path with EXE extension.</param>
        /// <param name="waitForAppLaunchTimeout">Time to wait for application to launch.</param>
        public static void LaunchApplication(string windowDriverServerURI, string exeLocation, int waitForAppLaunchTimeout)
        {
            AppiumOptions capabilities = GetAppiumCapabilitiesForNewApplicationInstance(exeLocation, waitForAppLaunchTimeout);
            // Replaces any earlier session without closing it. All later operations act on this
            // new session.
            WindowDriver = new WindowsDriver(new Uri(windowDriverServerURI), capabilities);

        }


        /// <summary>
        /// Attaches to an already launched application when given an application process name launched.
        /// </summary>
        /// <param name="windowDriverServerURI">WindowDriver Server URL.</param>
        /// <param name="applicationProcessName">Process name of the application launched by the test.</param>
        public static void AttachSessionForAlreadyRunningApp(string windowDriverServerURI, string applicationProcessName)
        {
            // Gets latest application launched with the given process name.
            Process maxStartTimeProcess = Process.GetProcesses().Where(x => x.ProcessName == applicationProcessName).OrderByDescending(x => x.StartTime).First();

            // The main window handle is formatted as lowercase hexadecimal because the
            // appTopLevelWindow capability below takes the handle in base 16.
            var elementHandleHex = maxStartTimeProcess.MainWindowHandle.ToString("x");
            AppiumOptions capabilities = GetAppiumCapabilitiesForAlreadyRunningApplication(elementHandleHex);
            WindowDriver = new WindowsDriver(new Uri(windowDriverServerURI), capabilities);

        }

        
        /// <summary>
        /// Sets Default timeout for searching a control.
        /// </summary>
        /// <param name="timeoutInSeconds">Time to wait to find an element.</param>
        public static void SetImplicitTimeout(int timeoutInSeconds)
        {
            Log.Debug(LocMessages.SettingImplicitTimeout.Text);
            // Affects only the retry window in ExecuteFindAction. The value is not passed to the
            // driver's own implicit wait.
            DefaultFindElementTimeout = TimeSpan.FromSeconds(timeoutInSeconds);
        }

        /// <summary>
        /// Kills the application by using the application's process id. This is process id, and not the 
        /// window's handle id.
        /// </summary>
        public static void KillApplication()
        {
             // The session's current window handle is a hexadecimal string. It is parsed as base
             // 16 into a native handle so that GetWindowThreadProcessId can resolve the id of the
             // owning process, which is then killed.
             string? name = WindowDriver.CurrentWindowHandle;
            // The thread id returned by the call is discarded; only the process id from the out
            // parameter is used.
            _ = GetWindowThreadProcessId(new IntPtr(Convert.ToInt64(name, 16)), out var ID);
            Log.Debug(LocMessages.ProcessIdForKillingLorlaviaIs.Text + ((int)ID).ToString());
            Process.GetProcessById((int)ID).Kill();
        }

        /// <summary>
        /// Exits the application by closing the app.
        /// </summary>
        /// <returns>True if the application was closed without error, otherwise false.</returns>
        public static bool ExitApplication()
        {
            try
            {
                // Any handles that remain after CloseApp are taken as a dialog blocking the
                // shutdown, which ApplicationManager then handles. Any exception in either step is
                // reported as false instead of being thrown.
                WindowDriver.CloseApp();
                if (WindowDriver.WindowHandles.Count > 0)
                {
                    ApplicationManager.PopUpDialogueBoxToCloseApp();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion Launching Application


        #region Internal Methods

        /// <summary>
        /// Gets Appium capabilities for an application to be launched from the exe location
        /// for the first time or for a new window.
        /// </summary>
        /// <param name="exeLocation">Desktop Application Path with EXE extension.</param>
        /// <param name="waitForAppLaunchTimeout">Time to wait for application to launch.</param>
        /// <returns>The capabilities object of the Windows App Driver.</returns>
        public static AppiumOptions GetAppiumCapabilitiesForNewApplicationInstance(string exeLocation, int waitForAppLaunchTimeout)
        {
            // Capabilities for launching a new instance. ms:waitForAppLaunch is the number of
            // seconds the driver waits for the application to start, and noReset is set to true.
            AppiumOptions appCapabilities = new();
            appCapabilities.App = exeLocation;
            appCapabilities.DeviceName = "WindowsPC";
            appCapabilities.AddAdditionalAppiumOption("ms:waitForAppLaunch", waitForAppLaunchTimeout);
            appCapabilities.AddAdditionalAppiumOption("noReset", true);

            return appCapabilities;
        }


        /// <summary>
        /// Gets Appium capabilities for attaching to an already running application.
        /// </summary>
        /// <param name="appTopLevelWindowHandleHex">Top level window handle of the application as hexadecimal.</param>
        /// <returns>Gets the capabilities object of the Windows App Driver.</returns>
        public static AppiumOptions GetAppiumCapabilitiesForAlreadyRunningApplication(string appTopLevelWindowHandleHex)
        {
            // Attaching is done by window handle alone, so no app path is given, only the device
            // name and the top-level window.
            AppiumOptions appCapabilities = new();
            appCapabilities.DeviceName = "WindowsPC";

            // Get appTopLevelWindow as hexadecimal ( base 16 ). 
            appCapabilities.AddAdditionalAppiumOption("appTopLevelWindow", appTopLevelWindowHandleHex);

            return appCapabilities;
        }

        /// <summary>
        /// Sets the window handle to the first window handle of the application.
        /// </summary>
        public static void SetFirstWindowHandle()
        {
            Log.Debug(LocMessages.SetFirstWindowHandle.Text);
            // Switches to the first handle in the driver's list. First throws
            // InvalidOperationException when the session has no windows.
            WindowDriver.SwitchTo().Window(WindowDriver.WindowHandles.First());
        }

        /// <summary>
        /// Gets the window handle of the current window from Window Driver.
        /// </summary>
        /// <returns>return window current window handle as string.</returns>
        public static string GetWindowHandle()
        {
            Log.Debug(LocMessages.GettingWindowHandle.Text);
            return WindowDriver.CurrentWindowHandle;
        }

        /// <summary>
        /// Sets the window handle to the handle which is provided.
        /// </summary>
        /// <param name="handle">window handle to be set to.</param>
        public static void SetWindowHandle(string handle)
        {
            Log.Debug(string.Format(LocMessages.SettingWindowHandleToGiven.Text, handle));
            WindowDriver.SwitchTo().Window(handle);
        }

        #endregion Internal Methods

        #region Finding Controls

        /// <summary>
        /// Gets/Sets default timeout to search an element.
        /// </summary>
        public static TimeSpan DefaultFindElementTimeout { get; private set; }


        /// <summary>
        /// Find a element from the given identifier type. This could be AccessibilityId, Name, ClassName etc.
        /// </summary>
        /// <param name="identifierType">The element identifier type. AccessibilityID, Name, LocalizedControlName, etc.</param>
        /// <param name="identifier">The text of the identifier. i.e. for AutomationProperty, the AutomationProperty text.</param>
        /// <param name="parentElement">Element or Control to search. Could be null.</param>
        /// <returns>Element if found.</returns> 
        /// <exception cref="WebDriverException">If element is not found.</exception>
        public static WindowsElement FindElement(string identifierType, string identifier, WindowsElement parentElement = null)
        {
            Log.Debug(string.Format(LocMessages.FindingElementUsingIdentifierType.Text, identifier, identifierType));
            // The cast is valid because GetFindElementFunction only ever builds a Func returning a
            // single WindowsElement.
            return (WindowsElement)ExecuteFindAction(GetFindElementFunction(identifierType, identifier, parentElement), identifier, identifierType);
        }

        /// <summary>
        /// Finds an array of elements given the identifier type.
        /// </summary>
        /// <param name="identifierType">The element identifier type. AccessibilityID, Name, LocalizedControlName, etc.</param>
        /// <param name="identifier">The text of the identifier. i.e. for AutomationProperty, the AutomationProperty text.</param>
        /// <param name="parentElement">Element or Control to search. Could be null.</param>
        /// <returns>Element if found.</returns> 
        /// <exception cref="WebDriverException">If element is not found.</exception>
        public static WindowsElement[] FindElements(string identifierType, string identifier, WindowsElement parentElement = null)
        {
            Log.Debug(string.Format(LocMessages.FindingElementsUsingIdentifierType.Text, identifier, identifierType));
            // The cast is valid because GetFindElementsFunction only ever builds a Func returning
            // a WindowsElement array. An empty array is not null, so a lookup with no matches
            // returns at once with an empty result rather than waiting for the timeout.
            return (WindowsElement[])ExecuteFindAction(GetFindElementsFunction(identifierType, identifier, parentElement), identifier, identifierType);
        }

        /// <summary>
        /// Executes finding element. Every lookup is iterated until timeout is expired.
        /// </summary>
        /// <typeparam name="T">Type of the action (element or element collection).</typeparam>
        /// <param name="action">Action calling Appium Driver.</param>
        /// <param name="identifier">The text of the identifier. i.e. for AutomationProperty, the AutomationProperty text.</param>
        /// <param name="identifierType">The element identifier type. AccessibilityId, Name, LocalizedControlName, etc.</param>
        /// <returns>Object with element or element collection.</returns>
        /// <exception cref="WebDriverException">Exception thrown when getting an element keeps failing.</exception>
        private static object ExecuteFindAction<T>(Func<T> action, string identifier, string identifierType)
        {
            // Retries the lookup until it succeeds, swallowing each WebDriverException until
            // DefaultFindElementTimeout has elapsed since this point. With a timeout of 5 seconds,
            // a lookup that keeps failing is retried back to back with no pause and the last
            // failure is wrapped and rethrown once more than 5 seconds have passed. Any other
            // exception type escapes on the first attempt.
            DateTime initialTime = DateTime.Now;
            object objectHolder = null;

            // The loop ends only when the action returns a non-null value. An action that returns
            // null without throwing is retried with no time check, so the timeout applies only to
            // throwing failures.
            while (objectHolder == null)
            {
                try
                {
                    objectHolder = action();
                }
                catch (WebDriverException wex)
                {
                    var currentLoopTimeFromStart = DateTime.Now - initialTime;

                    // A zero timeout, which is the default until SetImplicitTimeout is called,
                    // still allows one attempt plus whatever retries fit before the first measured
                    // failure exceeds zero elapsed time.
                    if (currentLoopTimeFromStart > DefaultFindElementTimeout)
                    {
                        // The original WebDriverException is kept as the inner exception so the
                        // driver's reason for the last failure stays visible to the test.
                        throw new WebDriverException(string.Format(LocMessages.ExceptionMessageErrorFindingElementsWithIdentifierFormatted.Text, identifier, identifierType), wex);
                    }
                }
            }

            return objectHolder;
        }

        /// <summary>
        /// Gets the action do be invoked to get an element.
        /// </summary>
        /// <param name="identifierType">The element identifier type. AccessibilityId, Name, LocalizedControlName, etc.</param>
        /// <param name="identifier">The text of the identifier.</param>
        /// <param name="parentElement">Element to start search. Could be null.</param>
        /// <returns>Function that finds the element.</returns>
        /// <exception cref="Exception">If the identifier type is not supported.</exception>
        private static Func<WindowsElement> GetFindElementFunction(string identifierType, string identifier, WindowsElement parentElement = null)
        {
            Func<WindowsElement> action;

            // Identifier types are matched by exact, case-sensitive string comparison. Only these
            // four are accepted, and any other value throws here before any search is attempted,
            // so that error is never retried.
            if (identifierType == "Name")
            {
                action = () => FindElementByName(identifier, parentElement);
            }
            else if (identifierType == "AccessibilityId")
            {
                action = () => FindElementByAccessibilityId(identifier, parentElement);
            }
            else if (identifierType == "ClassName")
            {
                action = () => FindElementByClassName(identifier, parentElement);
            }
            else if (identifierType == "XPath")
            {
                action = () => FindElementByXPath(identifier, parentElement);
            }
            else
            {
                throw new Exception(string.Format(LocMessages.ExceptionMessageUnidentifiedControlType.Text, identifierType));
            }

            return action;
        }

        /// <summary>
        /// Gets the action do be invoked to get multiple elements.
        /// </summary>
        /// <param name="identifierType">The element identifier type. AccessibilityId, Name, LocalizedControlName, etc.</param>
        /// <param name="identifier">The text of the identifier.</param>
        /// <param name="parentElement">Element to start search. Could be null.</param>
        /// <returns>Function that finds the elements.</returns>
        /// <exception cref="Exception">If the identifier type is not supported.</exception>
        private static Func<WindowsElement[]> GetFindElementsFunction(string identifierType, string identifier, WindowsElement parentElement = null)
        {
            Func<WindowsElement[]> action;

            // The supported identifier types must stay in step with GetFindElementFunction so that
            // single and multiple lookups accept the same identifier types.
            if (identifierType == "Name")
            {
                action = () => FindElementsByName(identifier, parentElement);
            }
            else if (identifierType == "AccessibilityId")
            {
                action = () => FindElementsByAccessibilityId(identifier, parentElement);
            }
            else if (identifierType == "ClassName")
            {
                action = () => FindElementsByClassName(identifier, parentElement);
            }
            else if (identifierType == "XPath")
            {
                action = () => FindElementsByXPath(identifier, parentElement);
            }
            else
            {
                throw new Exception(string.Format(LocMessages.ExceptionMessageUnidentifiedControlType.Text, identifierType));
            }

            return action;
        }

        /// <summary>
        /// Finds an element by its AccessibilityID.
        /// </summary>
        /// <param name="identifier">the AccessibilityID.</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <returns>The element found.</returns>
        private static WindowsElement FindElementByAccessibilityId(string identifier, WindowsElement parentElement = null)
        {
            // When no parent is given, the search covers the whole session window. Otherwise it is
            // limited to the parent's subtree.
            return parentElement != null ? parentElement.FindElement(MobileBy.AccessibilityId(identifier)) : WindowDriver.FindElement(MobileBy.AccessibilityId(identifier));
        }

        /// <summary>
        /// Finds an element by its Name.
        /// </summary>
        /// <param name="identifier">the Name.</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <returns>The element found.</returns>
        private static WindowsElement FindElementByName(string identifier, WindowsElement parentElement = null)
        {
            return parentElement != null ? parentElement.FindElement(MobileBy.Name(identifier)) : WindowDriver.FindElement(MobileBy.Name(identifier));
        }

        /// <summary>
        /// Finds an element by its class name.
        /// </summary>
        /// <param name="identifier">the ClassName.</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <returns>The element found.</returns>
        private static WindowsElement FindElementByClassName(string identifier, WindowsElement parentElement = null)
        {
            return parentElement != null ? parentElement.FindElement(MobileBy.ClassName(identifier)) : WindowDriver.FindElement(MobileBy.ClassName(identifier));
        }

        /// <summary>
        /// Finds an element by its XPath.
        /// </summary>
        /// <param name="identifier">the XPath.</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <param name="implicitWaitTimer">Implicit wait timer in seconds.</param>
        /// <returns>The element found.</returns>
        private static WindowsElement FindElementByXPath(string identifier, WindowsElement parentElement = null, int implicitWaitTimer = 10)
        {
            // The implicitWaitTimer parameter is not used here. Retrying is handled by
            // ExecuteFindAction.
            return parentElement != null ? parentElement.FindElement(OpenQA.Selenium.By.XPath(identifier)) : WindowDriver.FindElement(OpenQA.Selenium.By.XPath(identifier));
        }

        /// <summary>
        /// Converts an array of Appium elements to WindowsElement array.
        /// </summary>
        /// <param name="appiumElements">Elements to convert.</param>
        /// <returns>The converted elements.</returns>
        private static WindowsElement[] ConvertAppiumElementsToWindowsElements(AppiumElement[] appiumElements)
        {
            List<WindowsElement> ElementCollection = new();

            foreach (var element in appiumElements)
            {
                ElementCollection.Add(element);
            }
            return ElementCollection.ToArray();
        }

        /// <summary>
        /// Finds all elements by their AccessibilityID.
        /// </summary>
        /// <param name="identifier">the AccessibilityID</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <returns>The elements found.</returns>
        private static WindowsElement[] FindElementsByAccessibilityId(string identifier, WindowsElement parentElement = null)
        {
            return parentElement != null ? ConvertAppiumElementsToWindowsElements(parentElement.FindElements(MobileBy.AccessibilityId(identifier)).ToArray()) : WindowDriver.FindElements(MobileBy.AccessibilityId(identifier)).ToArray();
        }

        /// <summary>
        /// Finds all elements by their Name.
        /// </summary>
        /// <param name="identifier">The Name.</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <returns>The elements found.</returns>
        private static WindowsElement[] FindElementsByName(string identifier, WindowsElement parentElement = null)
        {
            return parentElement != null ? ConvertAppiumElementsToWindowsElements(parentElement.FindElements(MobileBy.Name(identifier)).ToArray()) : WindowDriver.FindElements(MobileBy.Name(identifier)).ToArray();
        }

        /// <summary>
        /// Finds all elements by their class name.
        /// </summary>
        /// <param name="identifier">the ClassName</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <returns>The elements found.</returns>
        private static WindowsElement[] FindElementsByClassName(string identifier, WindowsElement parentElement = null)
        {
            return parentElement != null ? ConvertAppiumElementsToWindowsElements(parentElement.FindElements(MobileBy.ClassName(identifier)).ToArray()) : WindowDriver.FindElements(MobileBy.ClassName(identifier)).ToArray();
        }

        /// <summary>
        /// Finds all elements by their XPath.
        /// </summary>
        /// <param name="identifier">the XPath</param>
        /// <param name="parentElement">Control to limit search to.</param>
        /// <param name="explicitWaitTimer">Explicit wait timer in seconds.</param>
        /// <returns>The elements found.</returns>
        private static WindowsElement[] FindElementsByXPath(string identifier, WindowsElement parentElement = null, int explicitWaitTimer = 0)
        {
            // The explicitWaitTimer parameter is not used here.
            return parentElement != null ? ConvertAppiumElementsToWindowsElements(parentElement.FindElements(OpenQA.Selenium.By.XPath(identifier)).ToArray()) : WindowDriver.FindElements(OpenQA.Selenium.By.XPath(identifier)).ToArray();
        }

        #endregion Finding Controls
    }
}
