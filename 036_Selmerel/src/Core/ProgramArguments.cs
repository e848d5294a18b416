using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Used to store and parse any program arguments supplied to the program from
    /// command line during the start up.
    /// </summary>
    public class ProgramArguments
    {
        /// <summary>
        /// Option string to indicate Run switch.
        /// 
        /// Use this switch to specify that a start-up should be done.
        /// </summary>
        public const string RunSwitch = "RUN";

        /// <summary>
        /// Option string to indicate Termination switch
        /// 
        /// Use this switch for program Termination.
        /// </summary>
        public const string TermSwitch = "TERMINATE";

        /// <summary>
        /// Option string to indicate Info switch.
        /// 
        /// Use this switch to get a list of all modules being used.
        /// </summary>
        public const string InfoSwitch = "INFO";

        /// <summary>
        /// Option string to indicate Status switch
        /// 
        /// Use this switch to check program status
        /// </summary>
        public const string StatusSwitch = "STATUS";

        /// <summary>
        /// Option string to indicate Host switch
        /// 
        /// Use this switch to specify the server address
        /// </summary>
        public const string HostSwitch = "HOST";

        /// <summary>
        /// Option string to indicate Async switch
        /// 
        /// Use this switch to make the run block return to caller on async nature.
        /// This can be useful for programs that want to do running synchronous but 
        /// only notify async when done
        /// </summary>
        public const string AsyncSwitch = "BLOCK";

        /// <summary>
        /// Option string to indicate UpdateInterval switch
        /// 
        /// Use this switch to specify how long (in seconds) 
        /// a start-up should wait before asking what modules are in start-up phase 
        /// </summary>
        public const string UpdateIntervalWwitch = "UPDATEINTERVAL";

        /// <summary>
        /// Option string to indicate Verbosity switch
        /// 
        /// Use this switch to specify how verbose the console output of a start-up 
        /// should be. Available attributes are: Off, Low, Med, Full
        /// </summary>
        public const string VerbositySwitch = "VERBOSITY";

        /// <summary>
        /// Option string to indicate Help switch
        /// 
        /// Use this switch to get help
        /// </summary>
        public const string HelpSwitch = "HELP";

        /// <summary>
        /// Option string to indicate Connection String/Connection Configuration Parameter switch
        /// 
        /// Use this switch to pass the SelmerelDataWarehouse connection 
        /// string from command line or jenkins parameters pipeline
        /// </summary>
        public const string ParameterSwitch = "PARAMETER";
        

        /// <summary>
        /// Option string to indicate regression switch.
        /// </summary>
        public const string RegressionSwitch = "REGRESSION";

        /// <summary>
        /// Option string to indicate UIAutomation switch
        /// </summary>
        public const string UIAutomationSwitch = "UIAUTOMATION";

        /// <summary>
        /// Option string to indicate login switch
        /// </summary>
        public const string LoginSwitch = "LOGIN";

        /// <summary>
        /// Option string to indicate deployment directory switch.
        /// </summary>
        public const string DeploymentDirectorySwitch = "DEPLOYMENTDIRECTORY";

        /// <summary>
        /// Option string to indicate deploy switch.
        /// </summary>
        public const string DeploySwitch = "DEPLOY";

        /// <summary>
        /// Option string to indicate data model deployment switch.
        /// </summary>
        public const string DataModelDeploymentSwitch = "DATAMODELDEPLOYMENT";

        /// <summary>
        /// Option string to indicate schedule switch.
        /// </summary>
        public const string ScheduleSwitch = "SCHEDULE";

        /// <summary>
        /// Option string to indicate multilandlord switch.
        /// </summary>
        public const string MultiLandlordSwitch = "MULTILANDLORD";

        /// <summary>
        /// Option string to indicate cloud deployment switch.
        /// </summary>
        public const string CloudDeploymentSwitch = "CLOUDDEPLOYMENTSWITCH";

        /// <summary>
        /// Option string to indicate the connection environment switch.
        /// </summary>
        public const string ConnectionEnvironmentSwitch = "CONNECTIONENVIRONMENT";

        /// <summary>
        /// Switch character to indicate an option.
        /// 
        /// Default is '-'.
        /// </summary>
        public static char SwitchChar = '-';

        private readonly string[] _RawTokens;

        /// <summary>
        /// To be overridden in descendent class. For a new instance of a 
        /// derived parameter a list of available program options should be
        /// given; also a default option should be made, and the parser and 
        /// command checker should be configured by overriding the protected
        /// methods. The server programs have no default option, so an argument
        /// given without a switch is ignored.
        /// </summary>
        protected virtual ProgramOption GetDefaultOption() => null;

        /// <summary>
        /// To be overridden in descendent class. For a new instance of a 
        /// derived parameter a list of available program options should be
        /// given; also a default option should be made, and the parser and 
        /// command checker should be configured by overriding the protected
        /// methods. The server programs read EXE (true runs the server as a
        /// console program instead of a service) and PORT (the port it listens on).
        /// </summary>
        protected virtual void InitOptions()
        {
            Options.Add(new ProgramOption('E', "EXE", true));
            Options.Add(new ProgramOption('P', "PORT", true));
        }

        /// <summary>
        /// Returns the list of available program options.
        /// </summary>
        public System.Collections.Generic.List<ProgramOption> Options = new();

        /// <summary>
        /// Protected empty base constructor. Is used by internal tools that just need
        /// to initialize the list of available options.
        /// </summary>
        protected ProgramArguments()
        {
            // Runs inside the base constructor, before any derived constructor body or derived
            // field initializers, so overrides must not depend on state set there. Options is
            // already initialized at this point, since base field initializers run first.
            InitOptions();
        }

        /// <summary>
        /// Constructs an instance of the argument parser with the supplied string array
        /// containing the program arguments, gets and parses switches and gets the options.
        /// </summary>
        /// <param name="args">
        /// An array of string containing the arguments and switches as supplied
        /// during program startup. This can be obtained e.g. from your main(String[] args)
        /// or using <see langword="Environment.GetCommandLineArgs()"/>
        /// </param>
        /// <exception cref="CPException">
        /// Throws an CP Runtime exception if a syntax error or an error in command structure
        /// is found.
        /// </exception>
        public ProgramArguments(string[] args) : this()
        {
            // Return directly if args is an empty array
            if (args == null || args.Length == 0) return;

            // Stays null when args is null or empty, because the constructor returns early before
            // this assignment.
            _RawTokens = args;            
            ParseArguments(_RawTokens);
        }

        /// <summary>
        /// Constructs an instance of the argument parser with the supplied string
        /// containing the program arguments, gets and parses switches and gets the options.
        /// </summary>
        /// <param name="args">
        /// A string containing the arguments and switches as supplied
        /// during program startup in the following form: <br/>
        /// &lt;-switch1&gt; &lt;option1&gt; &lt;space&gt; 
        /// &lt;-switch2&gt; &lt;option2&gt; ... &lt;space&gt; &lt;-switch3&gt;
        /// </param>
        /// <exception cref="CPException">
        /// Throws an CP Runtime exception if a syntax error or an error in command structure
        /// is found.
        /// </exception>
        public ProgramArguments(string args) : this()
        {
            // Null, empty or all-whitespace input leaves every option at its initial value and
            // reports no error.
            if (string.IsNullOrWhiteSpace(args)) return;

            // Split(null) splits on any whitespace. Runs of spaces give empty tokens, which the
            // parser skips. Quoted values containing spaces are not kept together, so "a b"
            // becomes two tokens.
            _RawTokens = args.Trim().Split(null);
            ParseArguments(_RawTokens);
        }

        /// <summary>
        /// Indexer to obtain the option with the given option char.
        /// </summary>
        public ProgramOption this[char charIndex] => Options.Find(option => option.OptionChar == charIndex);

        /// <summary>
        /// Indexer to obtain the option with the given name.
        /// </summary>
        public ProgramOption this[string optionName] => Options.Find(option => option.Name == optionName);

        /// <summary>
        /// Walks _RawTokens, not the args parameter. The two are the same array in both
        /// constructors.
        /// </summary>
        private void ParseArguments(string[] args)
        {
            for (var i = 0; i < _RawTokens.Length; ++i)
            {
                var singleArgument = _RawTokens[i].Trim();
                // Whitespace-only tokens are skipped rather than treated as the default option.
                if (string.IsNullOrEmpty(singleArgument)) continue;

                // A token counts as a switch only when its first character (after trimming) is
                // SwitchChar. Changing SwitchChar at runtime changes how every later parse splits
                // switches from values.
                if (singleArgument[0] == SwitchChar)
                {
                    // A lone SwitchChar has no option character to look up, so it is rejected
                    // rather than indexed out of range.
                    if (singleArgument.Length == 1)
                        throw new CPException(Messages.InvalidSwitchCharacterSuppliedInArguments.Text);

                    // Only the second character picks the option, so "-run" and "-r" and "-rxyz"
                    // all resolve to the same option. Uppercasing means option chars must be
                    // registered in upper case or they will never match.
                    var optionChar = singleArgument.ToUpper()[1];
                    var option = this[optionChar];
                    if (option == null)
                        throw new CPException(string.Format(Messages.UnknownOptionP0SuppliedInArguments.Text, optionChar));

                    if (option.TakesParameter)
                    {
                        // The value is taken from the raw, untrimmed token, and i is advanced so
                        // the loop does not parse that value again as its own argument.
                        ++i; // Get the next argument as a parameter
                        // A missing value, an empty token or another switch right after a
                        // parameter switch is an error. As a result, a value can never start with
                        // SwitchChar, so "-5" cannot be passed as a value.
                        if (i == _RawTokens.Length || string.IsNullOrEmpty(_RawTokens[i]) || _RawTokens[i][0] == SwitchChar)
                            throw new CPException(string.Format(Messages.SwitchP0GivenButNoValidValueWasFound.Text,
                                optionChar));

                        // A repeated switch overwrites the earlier value, so the last occurrence
                        // wins.
                        option.Value = _RawTokens[i];
                    }
                    else
                    {
                        // Flag switches store the text of true.ToString(), "True", so callers test
                        // for a non-null Value or compare against that exact string.
                        option.Value = true.ToString();
                    }
                }
                else // The default option
                {
                    var option = GetDefaultOption();
                    if (option is {Value: null})
                    {
                        option.Value = _RawTokens[i];
                    }
                }
            }
        }
    }
}
