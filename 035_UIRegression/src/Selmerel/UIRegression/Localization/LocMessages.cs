/*
 * Holds the fixed English texts used for log lines and exception messages in the UI regression
 * run, each wrapped in a LocalizableMessage. Texts with numbered placeholders are filled with
 * string.Format, as RunTestCases does with the test-case progress messages. Texts without
 * placeholders are used as they are. The fields are grouped by activity: control actions, window
 * handling, element lookup, toolbox groups, launching and stopping the application and its driver,
 * and test-case reporting.
 */
namespace Selmerel.UIRegression.Localization
{
    /// <summary>
    /// Carries one message text; callers read Text and, where it holds placeholders, format it
    /// themselves.
    /// </summary>
    internal class LocalizableMessage
    {
        internal LocalizableMessage(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Text has a public setter, and the static fields below are not readonly, so code in the
        /// assembly can replace either the text or the whole message after startup.
        /// </summary>
        public string Text { get; set; }
    }

    internal static class LocMessages
    {
        /// <summary>
        /// Messages announcing a control action; most have a failure counterpart further down whose
        /// name starts with ExceptionMessage and ends with Failed.
        /// </summary>
        public static LocalizableMessage ClickingOnControl = new("Clicking on Control");
        public static LocalizableMessage SendKeysOnControl = new("Sending Keys on Control");
        public static LocalizableMessage ClearTextOnControl = new("Clear Text on Control");
        public static LocalizableMessage GetTextPropertyOfControl = new("Get Text Property of Control");
        /// <summary>
        /// {0} takes the attribute name, so string.Format(GetAttributeOfControl.Text, "Name") gives
        /// "Get Attribute Name of Control".
        /// </summary>
        public static LocalizableMessage GetAttributeOfControl = new("Get Attribute {0} of Control");
        public static LocalizableMessage GetSelectedPropertyOfControl = new("Get 'Selected' Property of Control");
        public static LocalizableMessage GetEnabledPropertyOfControl = new("Get 'Enabled' Property of Control");
        public static LocalizableMessage GetDisplayedPropertyOfControl = new("Get 'Displayed' Property of Control");
        public static LocalizableMessage GetIsOffscreenPropertyOfControl = new("Get 'IsOffscreen' Property of Control");

        public static LocalizableMessage DragAndDropToControl = new("Drag and Drop to Control");
        public static LocalizableMessage DoubleClickOnControl = new("Double Click on Control");
        /// <summary>
        /// Two placeholders fill the offset inside the quotes: arguments 10 and 20 give "Double
        /// Click on Control by offset: '10,20'".
        /// </summary>
        public static LocalizableMessage DoubleClickOnControlByOffset = new("Double Click on Control by offset: '{0},{1}'");
        public static LocalizableMessage ClickOnControlByOffset = new("Click on Control by offset: '{0},{1}'");
        public static LocalizableMessage ActionChainClickOnControl = new("Action Chain Click on Control");
        public static LocalizableMessage UsingKeydownToBringElementIntoView = new("Using Key.Down to bring element into View");
        /// <summary>
        /// {0} takes the directory the screenshot is saved to.
        /// </summary>
        public static LocalizableMessage SavingScreenshotInDirectory = new("Saving Screenshot in Directory: '{0}'");

        public static LocalizableMessage SettingImplicitTimeout = new("Setting Implicit Timeout timer." );
        public static LocalizableMessage GettingWindowHandle = new("Getting window handle for the current window in focus.");
        public static LocalizableMessage SetFirstWindowHandle = new("Setting Window Handle to latest opened window.");
        /// <summary>
        /// {0} takes the window handle being switched to.
        /// </summary>
        public static LocalizableMessage SettingWindowHandleToGiven = new("Setting window handle to given handle: '{0}'");

        /// <summary>
        /// {0} takes the identifier and {1} the identifier type it is searched by.
        /// </summary>
        public static LocalizableMessage FindingElementUsingIdentifierType = new("Finding element '{0}' using {1}");
        public static LocalizableMessage FindingElementsUsingIdentifierType = new("Finding elements '{0}' using {1}");
        public static LocalizableMessage WizardWindowMaximized = new("Wizard Window Maximized");
        public static LocalizableMessage WizardWindowAlreadyMaximized = new("Wizard Window already Maximized");

        /// <summary>
        /// Each toolbox group state has an action message and an already-in-that-state message; {0}
        /// takes the group name in all four.
        /// </summary>
        public static LocalizableMessage CollapsingToolboxGroup = new("Collapsing Toolbox Group: '{0}'");
        public static LocalizableMessage ToolboxGroupWasAlreadyCollapsed = new("Toolbox Group: '{0}' already collapsed");
        public static LocalizableMessage ExpandingToolboxGroup = new("Expanding Toolbox Group: '{0}'");
        public static LocalizableMessage ToolboxGroupWasAlreadyExpanded = new("Toolbox Group: '{0}' already expanded.");

        /// <summary>
        /// Exception texts; those with {0} must be formatted before use, the rest are used as they
        /// are.
        /// </summary>
        public static LocalizableMessage ExceptionMessageLorlaviaExePathNotProvided = new("Data Pipeline Builder Exe path was not provided.");
        public static LocalizableMessage ExceptionMessageClickOnControlFailed = new("Click on control failed");
        public static LocalizableMessage ExceptionMessageSendKeysOnControlFailed = new("Send keys on control failed");
        public static LocalizableMessage ExceptionMessageClearTextOnControlFailed = new("Clear text on control failed");

        public static LocalizableMessage ExceptionMessageGetTextPropertyOfControlFailed = new("Get text property of control failed");
        public static LocalizableMessage ExceptionMessageGetAttributeOfControlFailed = new("Get Attribute {0} of Control failed");
        public static LocalizableMessage ExceptionMessageGetSelectedPropertyOfControlFailed = new("Get Selected property of control failed");
        public static LocalizableMessage ExceptionMessageGetEnabledPropertyOfControlFailed = new("Get Enabled property of control failed");
        public static LocalizableMessage ExceptionMessageGetDisplayedPropertyOfControlFailed = new("Get Displayed property of control failed");

        public static LocalizableMessage ExceptionMessageDragAndDropToControlFailed = new("Drag and drop to control failed");
        public static LocalizableMessage ExceptionMessageDoubleClickOnControlFailed = new("Double click on control failed");
        public static LocalizableMessage ExceptionMessageActionChainClickOnControlFailed = new("Action chain click on control failed");
        public static LocalizableMessage ExceptionMessageUsingKeydownToBringElementIntoViewFailed = new("Using Keydown to bring element into view failed");


        public static LocalizableMessage ExceptionMessageSavingScreenshotFailed = new("Saving Screenshot Failed");

        public static LocalizableMessage ExceptionMessageLaunchApplicationFailed = new("Exception Message Launch Application Failed");
        public static LocalizableMessage ExpectedLorlaviaLauchFailMessage = new("Failed to locate opened application window with appId");
        
        public static LocalizableMessage ExceptionMessageSetImplicitTimeoutFailed = new("Exception Message SetImplicit Timeout Failed");
        public static LocalizableMessage ExceptionMessageSetWindowHandleFailed = new("Exception Message Set Window Handle Failed");
        public static LocalizableMessage ExceptionMessageGetWindowHandleFailed = new("Exception Message Get Window Handle Failed");

        /// <summary>
        /// The single-element and multi-element lookup errors differ: the single-element Formatted
        /// variant has no placeholder, while the multi-element one takes the identifier in {0} and
        /// a further value after the colon in {1}.
        /// </summary>
        public static LocalizableMessage ExceptionMessageErrorFindingElementWithIdentifier = new("Error finding element with identifier '{0}'");
        public static LocalizableMessage ExceptionMessageErrorFindingElementWithIdentifierFormatted = new("Element was not found with the provided identifier");
        public static LocalizableMessage ExceptionMessageErrorFindingElementsWithIdentifier = new("Error finding elements with identifier '{0}'");
        public static LocalizableMessage ExceptionMessageErrorFindingElementsWithIdentifierFormatted = new("Error finding elements with identifier '{0}': {1}");
        /// <summary>
        /// {0} takes the control type that was not recognised.
        /// </summary>
        public static LocalizableMessage ExceptionMessageUnidentifiedControlType = new("Unidentified Control Type: '{0}'");


        /// <summary>
        /// {0} takes the path of the executable being launched.
        /// </summary>
        public static LocalizableMessage LaunchingLorlaviaExe = new("Launching Data Pipeline Builder Exe @: {0}");
        public static LocalizableMessage ApplicationLaunchedSuccessfully = new("Application launched successfully");
        /// <summary>
        /// {0} takes the number of seconds waited for the window; the next message takes the time
        /// the window took to open.
        /// </summary>
        public static LocalizableMessage LorlaviaLaunchedFailed = new("Data Pipeline Builder Launched Failed. Required Window Element didn't appear in '{0}' seconds");
        public static LocalizableMessage LorlaviaWindowOpenedInSec = new("Data Pipeline Builder Window Opened in: '{0}'");


        public static LocalizableMessage ExitingApplication = new("Exiting Application");
        public static LocalizableMessage RestartingApplication = new("Restarting Application");
        public static LocalizableMessage ApplicationRestartedSuccessfully = new("Application Restarted successfully");

        public static LocalizableMessage KillingApplication = new("Killing Application");
        public static LocalizableMessage ApplicationKilledSuccessfully = new("Application Killed successfully");
        public static LocalizableMessage TakingScreenshot = new("Taking Screenshot");

        /// <summary>
        /// Driver process messages; {0} in the started-from message takes the path the process was
        /// launched from.
        /// </summary>
        public static LocalizableMessage WinAppDriverIsAlreadyRunning = new("WinAppDriver is already running. Closing previously running instances");
        public static LocalizableMessage WinAppDriverProcessStartedFromPath = new("WinAppDriver process started from Path: @: '{0}'");
        public static LocalizableMessage WinAppDriverIsNotRunning = new("WinAppDriver is not running.");

        public static LocalizableMessage ExceptionMessageWinAppDriverIsNotInstalled = new("WinAppDriver is not installed");
        public static LocalizableMessage ExceptionMessageFailedToStartWinAppDriverProcess = new("Failed to start WinAppDriver process.");
        public static LocalizableMessage ExceptionMessageFailedToCloseWinAppDriverProcess = new("Failed to close WinAppDriver process.");
        /// <summary>
        /// TESTDIR appears literally in this text; it is not a placeholder.
        /// </summary>
        public static LocalizableMessage ExceptionMessageTestDirNotSet = new("TESTDIR is not set. Cannot proceed.");

        public static LocalizableMessage TargetInvocationExceptionInnerException = new("TargetInvocationException.InnerException:");

        /// <summary>
        /// Unlike the other texts, its braces hold names with format specifiers rather than numeric
        /// indexes, so it serves as a layout template for log lines (time, level, message,
        /// exception), and string.Format would throw a FormatException on it.
        /// </summary>
        public static LocalizableMessage ConsoleLogOutputFormat = new("{Timestamp:yyyy-MM-dd HH:mm:ss} [{Level:u3}] {Message:lj}{NewLine}{Exception}");

        public static LocalizableMessage ExceptionMessageXmlLogFileIsNotValid = new("XML Log File is not Valid: Either Log Node is not present or count of logs is 0.");
        public static LocalizableMessage ElementAlreadyFoundAndAccessible = new("Element is already found and accessible.");
        public static LocalizableMessage ElementChanged = new("Element is changed.");
        public static LocalizableMessage ElementNotAccessible = new("ParentElement is not accessible.");
        public static LocalizableMessage FindingParentElement = new("Finding Parent Element");

        /// <summary>
        /// Progress messages written by RunTestCases: {0} of the first takes the number of
        /// test-case files found, and the second takes the file path being run.
        /// </summary>
        public static LocalizableMessage TotalTestcasestorun = new("Total test-cases to run: {0}");
        public static LocalizableMessage Executingtestcase = new("Executing test-case: '{0}'");
        /// <summary>
        /// RunTestCases fills {0} with the file path, {1} with the True/False result and {2} with
        /// the result type.
        /// </summary>
        public static LocalizableMessage ResultofTestCase = new("Result of test-case: '{0}' : {1} -> ({2})");
        /// <summary>
        /// Filled with total, executed, passed and failed counts; with 5 files, after the second
        /// case and one failure this reads "Current status: (Total Test-cases: 5 - Total executed:
        /// 2 - Total Passed: 1 - Total Failed: 1 )".
        /// </summary>
        public static LocalizableMessage CurrentExecutionStatus = new("Current status: (Total Test-cases: {0} - Total executed: {1} - Total Passed: {2} - Total Failed: {3} )");
        /// <summary>
        /// Failure reasons for a test case; they take no arguments.
        /// </summary>
        public static LocalizableMessage Testcasefailedduetodifferentdocumentdataflow = new("Failed due to discrepancy between Backend and UI.");
        public static LocalizableMessage TestcasefailedduetoUiException = new("Failed due to UI difference.");
        public static LocalizableMessage Testcasefailedduetoinvalidlogfile = new("Failed due to invalid baseline.");
        /// <summary>
        /// Has no placeholder and ends with a colon and space, so a process id can only be appended
        /// after the text, not formatted into it.
        /// </summary>
        public static LocalizableMessage ProcessIdForKillingLorlaviaIs = new("Process Id for killing Data Pipeline Builder is: ");
    }
}
