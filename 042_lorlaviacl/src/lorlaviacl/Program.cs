/*
 * Implements a command-line client that turns switches into one request, logs in, sends the
 * request to a server and can poll until the job finishes. Main calls BuildRequest, which parses
 * arguments through LorlaviaCommandLineProgramArguments, checks that exactly one action switch is
 * set, and lets GetRequest fill a CommandLineClientRequest; a null result ends the run with -1.
 * Main then configures the shared JaldaLinContext, connects, requires the LOGIN switch, and for
 * cloud requests picks a tenant before connecting. The polling loop re-sends the same request
 * object, carrying JobId, RegressionIds and the trace index forward between calls, and for
 * blocking runs the last response's status becomes the exit code.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Sdk;
using Selmerel.UIRegression.UITEST;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Authentication;
using System.Threading.Tasks;
using System.Diagnostics;
using Selmerel.DataTransfer;
using System.Threading;
using Localizable = Selmerel.Localization.Localizable;
namespace lorlaviacl
{
    /// <summary>
    /// All members are static and share state only through JaldaLinContext and the request object
    /// that Main passes around.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Default pause in milliseconds between polls, used when UPDATEINTERVAL is absent.
        /// </summary>
        const int MonitorUpdateDefault = 2000;

        /// <summary>
        /// Returns -1 when no request could be built or an exception reaches it, 0 on success or
        /// when LOGIN is missing, and for blocking runs a non-zero code derived from the final
        /// response.
        /// </summary>
        static int Main(string[] args)
        {
            try
            {
                using (var cl = new CommandLineClient())
                {
                    int updateInterval = MonitorUpdateDefault;

                    // Index of the next trace entry to ask for; it only moves forward and is sent
                    // as InfoIndex on each later request.
                    int updatesStartIndex = 0;

                    var request = BuildRequest(args, out var parsedArgs);

                    if (request == null)
                    {
                        return -1;
                    }
                    
                    // Suppresses the sleep before the first request so the first call goes out at
                    // once.
                    bool sentRequestOnce = false;
                    
                    if (IsSwitchPresent(parsedArgs, "UPDATEINTERVAL"))
                    {
                        // If the value does not parse, TryParse sets updateInterval to 0, so polls
                        // then run without pause; an UPDATEINTERVAL of abc gives 0, one of 500
                        // gives 500 ms.
                        int.TryParse(parsedArgs["UPDATEINTERVAL"].Value, out updateInterval);
                    }
                    
                    JaldaLinContext.ProductType = ProductType.ClientLite;

                    // Only a non-blank landlord URI replaces the context's multi-tenant URI;
                    // GetRequest leaves LandlordUri unset for cloud requests without
                    // MULTILANDLORD, but VarlidateArgs already rejects that case.
                    if (!string.IsNullOrWhiteSpace(request.LandlordUri))
                    {
                        JaldaLinContext.MultiTenantServerUri = request.LandlordUri;
                    }

                    JaldaLinContext.Client.ConnectionEnvironment = request.ConnectionEnvironment;

                    // Cloud requests outside the Mongo environment defer connecting until a tenant
                    // is chosen after login; every other request connects now, and a cloud request
                    // with Mongo connects again after login.
                    if (request.IsCloudDeployment && request.ConnectionEnvironment != ConnectionEnvironment.Mongo)
                    {
                        JaldaLinContext.IsCurrentlyRunningOnCloud = true;
                    }
                    else
                    {
                        cl.ConnectToServer(request.ServerUri);
                    }

                    #region Login
                    CommandLineClientResponse response;
                    if (IsSwitchPresent(parsedArgs, "LOGIN"))
                    {
                        JaldaLinContext.Client.Servers = new CLClientApis();

                        JaldaLinContext.ProductType = ProductType.ClientLite;

                        var loginDetailsArr = parsedArgs["LOGIN"].Value;

                        // Whitespace-only values pass IsSwitchPresent, so they are caught here as
                        // missing credentials.
                        if (string.IsNullOrWhiteSpace(loginDetailsArr))
                        {
                            throw new CPException(Selmerel.Localization.Localizable.Messages.UserAndPasswordNotProvided.Text);
                        }

                        LoginUser(cl, loginDetailsArr);
                    }
                    else
                    {
                        // Without LOGIN nothing is sent: the instruction goes to stderr and the
                        // process exits with 0.
                        Console.Error.WriteLine(Localizable.Messages.UseTheFollowingSwitchInCommandToLogInToTheServer.Text);

                        return 0;
                    }

                    if (request.IsCloudDeployment)
                    {
                        // Blocks on the async tenant lookup; its boolean result is not checked,
                        // and the connection below is made either way, with TenantName set only
                        // when an eligible tenant was found.
                        TryAutoConnectingWithTenant(LoadTenants()).GetAwaiter().GetResult();
                        cl.ConnectToServer(request.ServerUri);
                    }
                    #endregion

                    // Each pass sends the request, prints output when ReportUpdates allows, then
                    // rewrites the same request for the next poll. A RUN with quiet verbosity
                    // first sends Run, then Status with the returned JobId until the status counts
                    // as completed; non-blocking runs leave after one pass.
                    do
                    {
                        if (sentRequestOnce)
                        {
                            Thread.Sleep(updateInterval);
                        }

                        response = cl.Process(request);

                        // ReportUpdates sees the type of the request just sent, because the type
                        // is changed only further down.
                        if (ReportUpdates(parsedArgs, request))
                        {
                            // Position after the last trace entry in this response;
                            // StartTraceItemIndex 40 with TraceEntryCount 5 gives 45, and a
                            // negative sum is clamped to 0.
                            var nextTraceIndex = Math.Max(0, response.StartTraceItemIndex + response.TraceEntryCount);

                            ProcessResponse(response);

                            // Max keeps the index from moving backwards if a response starts
                            // earlier than entries already printed.
                            updatesStartIndex = Math.Max(nextTraceIndex, updatesStartIndex);
                        }

                        // Later polls target the job the server reports, not the id parsed from
                        // the command line.
                        request.JobId = response.JobId;

                        if (response.RegressionIds != null)
                        {
                            // Copied into a new list; a null list in the response keeps the
                            // previous ids.
                            request.RegressionIds = new List<long>(response.RegressionIds);
                        }

                        // Read again on each pass, though the result depends only on the unchanged
                        // arguments.
                        var verbosity = GetVerbosity(parsedArgs);

                        request.RequestType = ChangeRequestType(request.RequestType, verbosity);

                        request.InfoIndex = updatesStartIndex;

                        sentRequestOnce = true;
                    } while (IsBlocking(parsedArgs) && !IsCompleted(response));

                    // After the loop sentRequestOnce is always true, so there is always one more
                    // pause before the closing request.
                    if (sentRequestOnce)
                    {
                        Thread.Sleep(updateInterval);
                    }

                    if (IsBlocking(parsedArgs))
                    {
                        // A regression poll is switched to asking for the highest trace entry
                        // index for the closing request; other types are sent unchanged.
                        if (request.RequestType == CommandLineRequestType.RegressionStatus)
                        {
                            request.RequestType = CommandLineRequestType.RegressionMaxTraceEntryIndex;
                        }

                        response = cl.Process(request);

                        ProcessResponse(response);

                        // Only a non-zero code returns early; zero falls through to the final
                        // return 0.
                        var exitCode = GetExitCode(response);

                        if (exitCode != 0)
                        {
                            return exitCode;
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException comes from argument and syntax checks, so the help hint is
                // printed too.
                Console.Error.WriteLine(ex.Message);
                ShowHelpHint();
                return -1;
            }
            catch (Exception ex)
            {
                // Any other exception prints only its message and also exits with -1.
                Console.Error.WriteLine(ex.Message);
                return -1;
            }

            return 0;
        }

        #region Login Helpers

        /// <summary>
        /// Finds the organization of the logged-in user by email and returns its tenants; the user
        /// context must already hold the email, so this runs only after login.
        /// </summary>
        private static TenantInfoDTO[] LoadTenants()
        {
            var multitenantProxy = JaldaLinContext.MultiTenantServer;

            // A missing user or missing OrganizationId throws ServerException; the id is kept as
            // text for the tenant filter.
            var organizationId = multitenantProxy
                          .GetUser(JaldaLinContext.UserContext.Email)
                          ?.OrganizationId?.ToString()
                          ?? throw new ServerException(Localizable.Messages.YouDontBelongToAnyOrganization.Text);

            // An empty id string yields no tenants without a server call.
            var tenants = string.IsNullOrWhiteSpace(organizationId)
                ? Array.Empty<TenantInfoDTO>()
                : multitenantProxy.LoadTenants(new TenantInfoFilter { OrganizationId = organizationId });

            // The organization is stored only when tenants exist; with none,
            // UserContext.Organization keeps whatever it held, and TryAutoConnectingWithTenant
            // then returns false on the empty array.
            if (tenants.Length != 0)
                JaldaLinContext.UserContext.Organization = JaldaLinContext.MultiTenantServer.GetOrganization(Guid.Parse(organizationId));

            return tenants;
        }

        /// <summary>
        /// Picks the first tenant in array order that passes CheckIfTenantIsEligibleToConnect,
        /// stores its name in the client context and returns true; returns false for an empty
        /// organization id, Guid.Empty, an empty array or when no tenant qualifies.
        /// </summary>
        public static async Task<bool> TryAutoConnectingWithTenant(TenantInfoDTO[] tenants)
        {
            var organization = JaldaLinContext.UserContext.Organization;

            if (string.IsNullOrWhiteSpace(organization.Id.ToString()) || organization.Id == Guid.Empty || tenants?.Length < 1)
                return false;
            foreach (var tenant in tenants)
            {
                // Each candidate costs one server call in the eligibility check, made one at a
                // time until the first success.
                if (await CheckIfTenantIsEligibleToConnect(tenants, tenant.Name))
                {
                    JaldaLinContext.Client.TenantName = tenant.Name;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks the name up again in the array, ignoring case under the current culture, so with
        /// duplicate names only the first match is judged; missing or inactive tenants fail without
        /// a server call.
        /// </summary>
        public static async Task<bool> CheckIfTenantIsEligibleToConnect(TenantInfoDTO[] tenants, string tenantName)
        {
            var tenant = tenants?.FirstOrDefault(t => t.Name.Equals(tenantName, StringComparison.CurrentCultureIgnoreCase));

            if (tenant == null)
                return false;

            if (!tenant.IsActive)
                return false;

            // Any exception from the membership check counts as not eligible, so the caller moves
            // on to the next tenant.
            try
            {
                return await JaldaLinContext.MultiTenantServer.CheckIfUserExistsInTenant(
                    tenant.Name,
                    JaldaLinContext.UserContext.Email);
            }
            catch
            {
                return false;
            }
        }

        #endregion
        /// <summary>
        /// Decides the type of the next poll from the type just sent. Run with Quiet verbosity
        /// becomes Status and with Trace becomes Info; RegressionRun and RegressionStatus both
        /// become RegressionStatus whatever the verbosity.
        /// </summary>
        private static CommandLineRequestType ChangeRequestType(CommandLineRequestType requestType,
            Verbosity verbosity, ErrorInfo errorInfo = null)
        {
            if (requestType == CommandLineRequestType.RegressionStatus)
            {
                return CommandLineRequestType.RegressionStatus;
            }

            if (requestType == CommandLineRequestType.RegressionRun)
            {
                return  CommandLineRequestType.RegressionStatus;
            }

            if (verbosity == Verbosity.Trace || errorInfo != null)
            {
                return CommandLineRequestType.Info;
            }
            
            return CommandLineRequestType.Status;
        }

        private static void LoginUser(CommandLineClient client, string loginDetails)
        {
            try
            {
                // Splitting on '::' separates user name and password; user::pass yields two parts.
                var loginObj = loginDetails.Split(new string[] { "::" }, StringSplitOptions.None);

                if (loginObj.Length == 2)
                {
                    // Exactly two parts use the server login, and its response is printed.
                    ProcessResponse(client.Login(loginObj[0], loginObj[1]));
                }
                else
                {
                    // Any other shape, including a string with no '::' or with three parts, is
                    // taken whole as a refresh token, exchanged for an Azure token and passed to
                    // the post-login steps.
                    ServiceLoginHelper.PerformPostLoginOperations(OAuth2HelperMethods.BuildAzureAuthResponse(RefreshTokenUsingAccessToken(loginDetails).GetAwaiter().GetResult()));
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as ServerException carrying only the original message;
                // the original exception is not passed along.
                throw new ServerException(ex.Message);
            }
        }

        private static int GetExitCode(CommandLineClientResponse response)
        {
            // Completed and Other map to exit code 0. Unknown maps to 10. Any other status
            // uses its enum value as the exit code.
            if (response.Status == JobStatus.Completed
                    || response.Status == JobStatus.Other)
            {
                return 0;
            }

            if (response.Status == JobStatus.Unknown)
            {
                return 10;
            }

            return (int)response.Status;
        }

        /// <summary>
        /// Case-insensitive parse; on failure TryParse sets verbosity to Quiet, so trace gives
        /// Trace and loud gives Quiet.
        /// </summary>
        private static Verbosity GetVerbosity(LorlaviaCommandLineProgramArguments parsedArgs)
        {
            var verbosity = Verbosity.Quiet;

            Enum.TryParse(parsedArgs["VERBOSITY"].Value, true, out verbosity);
            
            return verbosity;
        }

        /// <summary>
        /// Every request type other than Status is printed. A Status response is printed for
        /// non-blocking runs, and for blocking runs only with a verbosity other than Quiet, so
        /// quiet blocking runs poll silently until the closing response.
        /// </summary>
        private static bool ReportUpdates(LorlaviaCommandLineProgramArguments parsedArgs, CommandLineClientRequest request)
        {
            if (request.RequestType != CommandLineRequestType.Status)
            {
                return true;
            }

            return !IsBlocking(parsedArgs) || GetVerbosity(parsedArgs) != Verbosity.Quiet;
        }

        /// <summary>
        /// Quiet is 0, so it is also the value a failed parse leaves behind.
        /// </summary>
        enum Verbosity
        {
            Quiet = 0,
            Trace = 1
        }

        /// <summary>
        /// Runs synchronously and wraps the result in a completed task; the token request uses the
        /// fixed Azure client constants and asks for the profile, openid, email and offline_access
        /// scopes.
        /// </summary>
        private static Task<AzureToken> RefreshTokenUsingAccessToken(string refreshToken)
        {
            TokenRequest tokenRequest = new TokenRequest
            {
                ClientId = Selmerel.DataContracts.AzureConstants.ClientId,
                TenantId = Selmerel.DataContracts.AzureConstants.TenantId,
                RedirectUri = Selmerel.DataContracts.AzureConstants.RedirectUri,
                ScopesQuery = "profile openid email offline_access",
                RefreshToken = refreshToken
            };

            // A null MultiTenantServer and a null server reply both end in LoginFailed.
            var response = JaldaLinContext.MultiTenantServer?.RefreshAzureAuthTokenWithAccessToken(tokenRequest);

            if (response == null)
            {
                throw new CPException(Localizable.Messages.LoginFailed.Text);
            }

            return Task.FromResult(response);
        }

        /// <summary>
        /// Unknown status with ErrorInfo counts as finished and ends polling; Unknown without
        /// ErrorInfo goes through IsStatusCompleted.
        /// </summary>
        private static bool IsCompleted(CommandLineClientResponse response)
        {
            if (response.Status == JobStatus.Unknown && response.ErrorInfo != null)
            {
                return true;
            }

            return IsStatusCompleted(response.Status);
        }

        /// <summary>
        /// The listed statuses end polling directly; any other status is decided by HasRun on the
        /// status.
        /// </summary>
        private static bool IsStatusCompleted(JobStatus status)
        {
            switch (status)
            {
                case JobStatus.Completed:
                case JobStatus.AbortedByUser:
                case JobStatus.TerminatedDueToError:
                case JobStatus.UnableToStop:
                case JobStatus.Warnings:
                case JobStatus.Other:
                case JobStatus.FailedRecordsNotEmpty:
                    return true;
                default:
                    break;
            }

            return status.HasRun();
        }

        /// <summary>
        /// Only RUN and REGRESSION runs can block, and for them an absent BLOCK option means
        /// blocking. When BLOCK is present, a value that parses as true yields false and any other
        /// value, including one that fails to parse, yields true.
        /// </summary>
        private static bool IsBlocking(LorlaviaCommandLineProgramArguments parsedArgs)
        {
            if (string.IsNullOrEmpty(parsedArgs["RUN"].Value)
                && string.IsNullOrEmpty(parsedArgs["REGRESSION"].Value))
            {
                return false;
            }

            if(parsedArgs["BLOCK"] == null)
            {
                return true;
            }

            bool.TryParse(parsedArgs["BLOCK"].Value, out var block);

            return !block;
        }

        /// <summary>
        /// Errors go to stderr and suppress OutputText; blank output prints nothing.
        /// </summary>
        private static void ProcessResponse(CommandLineClientResponse response)
        {
            if (response.ErrorInfo != null)
            {
                Console.Error.WriteLine(response.ErrorInfo.Message);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(response.OutputText))
                {
                    Console.WriteLine(response.OutputText);
                }
            }
        }

        /// <summary>
        /// Returns null after printing help or an error, which Main turns into exit -1; with no
        /// arguments parsedArgs stays null.
        /// </summary>
        public static CommandLineClientRequest BuildRequest(string[] args, out LorlaviaCommandLineProgramArguments parsedArgs)
        {
            parsedArgs = null;

            if (args.Length < 1)
            {
                ShowHelpHint();
                return null;
            }
            
            parsedArgs = new LorlaviaCommandLineProgramArguments(args);

            try
            {
                if (IsShowHelp(parsedArgs))
                {
                    ShowHelp();
                    return null;
                }
                // Validation runs before GetRequest so that exactly one action switch is set when
                // the else-if chain picks the action.
                VarlidateArgs(parsedArgs);

                return GetRequest(parsedArgs);
            }
            catch (ApplicationException ex)
            {
                Console.Error.WriteLine(ex.Message);
                ShowHelpHint();
                return null;
            }
            catch (Exception ex)
            {
                // Exceptions other than ApplicationException print only their message, with no
                // help hint.
                Console.Error.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Help is shown only when the HELP value parses as true; any other value or a failed parse
        /// means false.
        /// </summary>
        private static bool IsShowHelp(LorlaviaCommandLineProgramArguments parsedArgs)
        {
            bool.TryParse(parsedArgs["HELP"].Value, out var result);
            return result;
        }

        private static void ShowHelpHint()
        {
            Console.WriteLine(Selmerel.Localization.Localizable.Messages.UseTheQuestionMarkSwitchToViewHelp.Text);
        }

        private static void ShowHelp()
        {
            Console.Write(CommandLineClient.GetHelp());
        }

        /// <summary>
        /// Builds the request from the one action switch, then applies the modifiers that hold for
        /// every action: cloud flag, connection environment, host, landlord URI and parameters. It
        /// returns null only for UIAUTOMATION.
        /// </summary>
        private static CommandLineClientRequest GetRequest(LorlaviaCommandLineProgramArguments parsedArgs)
        {
            var request = new CommandLineClientRequest();

            if (IsSwitchPresent(parsedArgs, "RUN"))
            {
                request.RequestType = CommandLineRequestType.Run;

                var filePathAndSuffixStr = parsedArgs["RUN"].Value;

                if (string.IsNullOrWhiteSpace(filePathAndSuffixStr))
                {
                    throw new CPException(Selmerel.Localization.Localizable.Messages.RunFilePathNotProvided.Text);
                }

                // Text after the first '::' is the file suffix; flow.xml::v2 gives path flow.xml
                // and suffix v2, and any third part is ignored.
                var filePathAndSuffix = filePathAndSuffixStr.Split(new string[] { "::" }, StringSplitOptions.None);

                request.FilePath = filePathAndSuffix[0];

                if (filePathAndSuffix.Length > 1)
                {
                    request.FileSuffix = filePathAndSuffix[1];
                }

                // FileNotFoundException is not an ApplicationException, so BuildRequest prints its
                // message without the help hint.
                if (!FilePath.FileExists(request.FilePath))
                {
                    throw new FileNotFoundException(String.Format(Selmerel.Localization.Localizable.Messages.FileP0NotFound.Text, request.FilePath));
                }
            }
            else if (IsSwitchPresent(parsedArgs, "TERMINATE"))
            {
                request.RequestType = CommandLineRequestType.Terminate;

                // GetJobId rejects text that is not a whole number within long range.
                request.JobId = GetJobId(parsedArgs["TERMINATE"].Value);
            }
            else if (IsSwitchPresent(parsedArgs, "INFO"))
            {
                request.RequestType = CommandLineRequestType.Info;

                request.JobId = GetJobId(parsedArgs["INFO"].Value);
            }
            else if (IsSwitchPresent(parsedArgs, "STATUS"))
            {
                request.RequestType = CommandLineRequestType.Status;

                request.JobId = GetJobId(parsedArgs["STATUS"].Value);
            }
            else if (IsSwitchPresent(parsedArgs, "REGRESSION"))
            {
                request.RequestType = CommandLineRequestType.RegressionRun;

                // The regression value is kept as given, with no '::' split or existence check.
                var filePath = parsedArgs["REGRESSION"].Value;

                if (string.IsNullOrWhiteSpace(filePath))
                {
                    throw new CPException(Selmerel.Localization.Localizable.Messages.RunFilePathNotProvided.Text);
                }

                request.FilePath = filePath;
            }
            else if (IsSwitchPresent(parsedArgs, "DEPLOYMENTDIRECTORY"))
            {
                HandleDeploymentDirectorySwitch(parsedArgs, request);
            }
            else if (IsSwitchPresent(parsedArgs, "DEPLOY"))
            {
                HandleDeploySwitch(parsedArgs,request);
            }
            else if (IsSwitchPresent(parsedArgs, "DATAMODELDEPLOYMENT"))
            {
                HandleDataModelDeploymentSwitch(parsedArgs, request);
            }
            else if (IsSwitchPresent(parsedArgs, "SCHEDULE"))
            {
                HandleScheduleSwitch(parsedArgs, request);
            }
            else if (IsSwitchPresent(parsedArgs, "UIAUTOMATION"))
            {
                // Expects exePath::testDir; extra parts are allowed but none may be blank.
                var Arguments = parsedArgs["UIAUTOMATION"].Value.Split(new string[] { "::" }, StringSplitOptions.None);
                if (Arguments.Length < 2 || Arguments.Any(token => String.IsNullOrWhiteSpace(token)))
                {
                    throw new CPException("At least one required argument was not present.\n" +
                                          "Command to run UIAutomation: -Y <LorlaviaExePath>::<TestDir>");
                }

                // The UI test runs here during argument parsing, and the null return stops Main
                // before login or any server request.
                RunTestCasesCommandLine.RunUITestToCompareDocumentXml(Arguments[0], Arguments[1]);
                return null;
            }
            
            if (IsSwitchPresent(parsedArgs, "CLOUDDEPLOYMENTSWITCH"))
            {
                // Convert.ToBoolean accepts only true or false in any case and throws
                // FormatException for other text.
                request.IsCloudDeployment = Convert.ToBoolean(parsedArgs["CLOUDDEPLOYMENTSWITCH"].Value);
            }
            else
            {
                request.IsCloudDeployment = false;
            }

            if (IsSwitchPresent(parsedArgs, "CONNECTIONENVIRONMENT"))
            {
                // Without the switch the request keeps its default environment.
                request.ConnectionEnvironment = (ConnectionEnvironment)EnumProcessor.Parse(typeof(ConnectionEnvironment), parsedArgs["CONNECTIONENVIRONMENT"].Value);
            }

            if (IsSwitchPresent(parsedArgs, "HOST"))
            {
                request.ServerUri = parsedArgs["HOST"].Value;

                // Same loose check as for MULTILANDLORD; see IsValidServerUri.
                if (!IsValidServerUri(request.ServerUri))
                {
                    throw new ApplicationException("Invalid server Uri. Correct format is http://serverName:portNumber.  Leave blank for local server on port "
                            + Selmerel.DataContracts.ServerConstants.ListenerServiceDefaultPortNumber + ".");
                }

            }
            else
            {
                request.ServerUri = $"https://{System.Net.IPAddress.Loopback}:{Selmerel.DataContracts.ServerConstants.ListenerServiceDefaultPortNumber}";
            }
            if (IsSwitchPresent(parsedArgs, "MULTILANDLORD"))
            {
                request.LandlordUri = parsedArgs["MULTILANDLORD"].Value;
                if (!IsValidServerUri(request.LandlordUri))
                {
                    throw new ApplicationException("Invalid multilandlord Uri. Correct format is http://serverName:portNumber.  Leave blank for local server on port 9092.");
                }
            }
            else if (!request.IsCloudDeployment)
            {
                // For non-cloud runs the landlord is the server itself; cloud runs must name one,
                // which VarlidateArgs enforces.
                request.LandlordUri = request.ServerUri;
            }
            if (IsSwitchPresent(parsedArgs, "PARAMETER"))
            {
                var allPairs = parsedArgs["PARAMETER"].Value;

                if (!string.IsNullOrWhiteSpace(allPairs))
                {
                    // Pairs are ';'-separated and empty pieces are dropped;
                    // Load.Path=a;;Save.Mode=b yields two parameters.
                    var pairs = allPairs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var pair in pairs)
                    {
                        AddParameter(request, pair);
                    }
                }
            }

            return request;
        }

        /// <summary>
        /// Expects Action.Parameter=Value. Because empty entries are removed, a value containing
        /// '=' or an empty value such as A.B= fails the two-part test and throws.
        /// </summary>
        private static void AddParameter(CommandLineClientRequest request, string pair)
        {
            var arr = pair.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length != 2)
            {
                throw new ApplicationException(String.Format(Selmerel.Localization.Localizable.Messages.InvalidSyntaxForFlowActionParameterP0.Text, pair));
            }

            // The name must split into exactly one action and one parameter; A.B.C or AB throws.
            var actionAndParamName = arr[0].Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (actionAndParamName.Length != 2)
            {
                throw new ApplicationException(String.Format(Selmerel.Localization.Localizable.Messages.InvalidSyntaxForFlowActionParameterP0.Text, pair));
            }

            // Names are trimmed but the value keeps its spaces.
            var parameter = new CommandLineJobParameter
            {
                ActionName = actionAndParamName[0].Trim(),
                ParameterName = actionAndParamName[1].Trim(),
                Value = arr[1]
            };

            request.Parameters.Add(parameter);
        }

        /// <summary>
        /// Uses long.TryParse; 42 gives 42, while abc, blank text or null throws
        /// ApplicationException, which also triggers the help hint.
        /// </summary>
        private static long GetJobId(string jobIdText)
        {
            if (!long.TryParse(jobIdText, out var jobId))
            {
                throw new ApplicationException(String.Format(Selmerel.Localization.Localizable.Messages.InvalidJobIdP0.Text, jobIdText));
            }

            return jobId;
        }

        /// <summary>
        /// A switch counts only when declared and its value non-empty; whitespace-only values still
        /// count as present.
        /// </summary>
        private static bool IsSwitchPresent(LorlaviaCommandLineProgramArguments parsedArgs, string commandSwitchName)
        {
            return !(parsedArgs[commandSwitchName] == null || String.IsNullOrEmpty(parsedArgs[commandSwitchName].Value));
        }

        private static void VarlidateArgs(LorlaviaCommandLineProgramArguments parsedArgs)
        {
            // Counts the action switches that carry a value; exactly one must be present,
            // otherwise one of the two errors below is thrown.
            var mutuallyExclusivePresentCount = parsedArgs.Options.Count(option => option.IsMutuallyExclusive && !String.IsNullOrEmpty(option.Value));
            if (mutuallyExclusivePresentCount > 1)
            {
                throw new ApplicationException(Selmerel.Localization.Localizable.Messages.CommandLineContainedOptionsThatCannotBeUsedAtTheSameTime.Text);
            }

            if (mutuallyExclusivePresentCount == 0)
            {
                throw new ApplicationException(Selmerel.Localization.Localizable.Messages.AtLeastOneRequiredArgumentWasNotPresent.Text);
            }

            // Convert.ToBoolean returns false for a null value, so a missing CLOUDDEPLOYMENTSWITCH
            // means non-cloud; unreadable text throws FormatException here.
            bool isCloudArg = Convert.ToBoolean(parsedArgs.Options.Find(arg => arg.Name == "CLOUDDEPLOYMENTSWITCH")?.Value);

            if (isCloudArg)
            {
                if (string.IsNullOrWhiteSpace(parsedArgs.Options.Find(arg => arg.Name == "MULTILANDLORD")?.Value))
                {
                    throw new ApplicationException("Please pass the Landlord Server URI.");
                }
            }
        }

        private static bool IsValidServerUri(string serverUri)
        {
            if (String.IsNullOrWhiteSpace(serverUri)) return false;

            if (serverUri.IndexOf(':') < 1 || serverUri.IndexOf(':') == (serverUri.Length - 1)) return false;

            return true;
        }

        /// <summary>
        /// Sends the given directory path as FilePath without checking it locally.
        /// </summary>
        private static void HandleDeploymentDirectorySwitch(LorlaviaCommandLineProgramArguments parsedArgs, CommandLineClientRequest request)
        {
            request.RequestType = CommandLineRequestType.DeployFromDeploymentDirectory;
            string filePath;
            filePath = parsedArgs["DEPLOYMENTDIRECTORY"].Value;
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new CPException(Selmerel.Localization.Localizable.Messages.DeploymentDirectoryFilePathNotProvided.Text);
            }
            request.FilePath = filePath;
        }

        private static void HandleDataModelDeploymentSwitch(LorlaviaCommandLineProgramArguments parsedArgs, CommandLineClientRequest request)
        {
            request.RequestType = CommandLineRequestType.DeployDataModel;
            string filePath;
            filePath = parsedArgs["DATAMODELDEPLOYMENT"].Value;
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new CPException(Selmerel.Localization.Localizable.Messages.PathCannotBeEmpty.Text);
            }
            request.FilePath = filePath;
        }
        /// <summary>
        /// Expects name;path; Prod; C:\out gives DeploymentName Prod and FilePath C:\out. Empty
        /// pieces are dropped, so Prod;;C:\out is also accepted, while one or three parts throw.
        /// </summary>
        private static void HandleDeploySwitch(LorlaviaCommandLineProgramArguments parsedArgs, CommandLineClientRequest request)
        {
            request.RequestType = CommandLineRequestType.Deploy;
            string allArguments;
            allArguments = parsedArgs["DEPLOY"].Value;
            if (string.IsNullOrWhiteSpace(allArguments))
            {
                throw new CPException(Selmerel.Localization.Localizable.Messages.PathCannotBeEmpty.Text);
            }
            var deploymentPathAndName = allArguments.Split(';', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (deploymentPathAndName?.Count == 2)
            {
                request.DeploymentName = deploymentPathAndName[0].Trim();
                request.FilePath = deploymentPathAndName[1].Trim();
            }
            else
            {
                throw new CPException(Selmerel.Localization.Localizable.Messages.NumberOfArgumentsCannotBeEmpty.Text);
            }
        }

        /// <summary>
        /// Same name;item format as DEPLOY, but the second part goes to DeployedItem.
        /// </summary>
        private static void HandleScheduleSwitch(LorlaviaCommandLineProgramArguments parsedArgs, CommandLineClientRequest request)
        {
            request.RequestType = CommandLineRequestType.Schedule;
            string allArguments;
            allArguments = parsedArgs["SCHEDULE"].Value;
            if (string.IsNullOrWhiteSpace(allArguments))
            {
                throw new CPException(Selmerel.Localization.Localizable.Messages.DeploymentArgumentsCannotBeEmpty.Text);
            }

            var deploymentPathAndName = allArguments.Split(';', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (deploymentPathAndName?.Count != 2)
            {
                throw new CPException(Localizable.Messages.NumberOfArgumentsIsIncorrect.Text);
            }
            request.DeploymentName = deploymentPathAndName[0].Trim();
            request.DeployedItem = deploymentPathAndName[1].Trim();
        }
    }

    /// <summary>
    /// Declares the switches this client accepts on top of ProgramArguments; Program reads them by
    /// their long names.
    /// </summary>
    class LorlaviaCommandLineProgramArguments : ProgramArguments
    {
        public LorlaviaCommandLineProgramArguments(string args) : base(args)
        {
        }

        public LorlaviaCommandLineProgramArguments(string[] args) : base(args)
        {
        }

        /// <summary>
        /// Options marked IsMutuallyExclusive are the actions, of which VarlidateArgs allows
        /// exactly one; HOST, MULTILANDLORD, CLOUDDEPLOYMENTSWITCH, LOGIN, BLOCK, UPDATEINTERVAL,
        /// VERBOSITY, PARAMETER and CONNECTIONENVIRONMENT modify them.
        /// </summary>
        protected override void InitOptions()
        {
            Options.Add(new ProgramOption('R', "RUN", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('I', "INFO", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('S', "STATUS", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('T', "TERMINATE", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('H', "HOST", true));
            Options.Add(new ProgramOption('M', "MULTILANDLORD", true));
            Options.Add(new ProgramOption('C', "CLOUDDEPLOYMENTSWITCH", true));
            Options.Add(new ProgramOption('L', "LOGIN", true));
            Options.Add(new ProgramOption('A', "BLOCK", false));
            Options.Add(new ProgramOption('U', "UPDATEINTERVAL", true));
            Options.Add(new ProgramOption('V', "VERBOSITY", true));
            Options.Add(new ProgramOption('P', "PARAMETER", true));
            Options.Add(new ProgramOption('G', "REGRESSION", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('F', "DEPLOYMENTDIRECTORY", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('D', "DEPLOY", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('E', "DATAMODELDEPLOYMENT", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('X', "SCHEDULE", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('Y', "UIAUTOMATION", true)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('?', "HELP", false)
            {
                IsMutuallyExclusive = true
            });
            Options.Add(new ProgramOption('O', "CONNECTIONENVIRONMENT", true));
        }

        /// <summary>
        /// Fails with InvalidParameters whenever the base class asks for a default option, so there
        /// is no fallback option.
        /// </summary>
        protected override ProgramOption GetDefaultOption()
        {
            throw new ApplicationException(Localizable.Messages.InvalidParameters.Text);
        }
    }

    class TestForGit
    {

    }
}
