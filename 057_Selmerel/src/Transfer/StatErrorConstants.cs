/*
 * Holds message text fragments as string constants in a class with no other members. The texts mix
 * script-runtime phrases, such as R's readRDS and "cannot allocate vector of size", Python's
 * "Traceback" and "No module named", scikit-learn class names such as DecisionTreeClassifier and
 * StandardScaler, and application messages about features in test data. Many entries are partial
 * phrases rather than whole messages, for example "has new level" or "' not found", so they read
 * as substrings to look for inside longer output.
 */
namespace Selmerel.Transfer
{
	/// <summary>
	/// Because these are const fields, C# compiles their values into every assembly that uses them,
	/// so changing a text requires those callers to be rebuilt before they see it.
	/// </summary>
	public class StatErrorConstants
	{
		/// <summary>
		/// These three mark the start, normal end and halted end of a script run.
		/// </summary>
		public const string RScriptExecutionStarted = "Execution started";
		public const string RScriptExecutionCompleted = "Execution completed";
		public const string RScriptExecutionHalted = "Execution halted";
		public const string NAorInf = "NA/NaN/Inf";
		public const string CannotAllocateVectorOfSize = "cannot allocate vector of size";
		public const string CannotFindValidStartingValuesPleaseSpecifySome = "cannot find valid starting values: please specify some";
		public const string SupplyStartingValues = "please supply starting values";
		public const string YValuesMustBe0Y1 = "y values must be 0 <= y <= 1";
		public const string NegativeValuesNotAllowedForThePoissonFamily = "negative values not allowed for the 'Poisson' family";
		public const string NonPositiveValuesNotAllowedForTheGammaFamily = "non-positive values not allowed for the 'Gamma' family";
		public const string PositiveValuesOnlyAreAllowedForTheInverseGaussianFamily = "positive values only are allowed for the 'inverse.gaussian' family";
		/// <summary>
		/// The quotes around 'file' are part of the text and must stay if this value is edited.
		/// </summary>
		public const string fileCannotBeEmpty = "'file' must be non-empty string";
		public const string Contrasts = "contrasts";
		public const string PermissionDenied = "Permission denied";
		/// <summary>
		/// Holds exactly the same text as AliasedCoefficients, so either constant matches the same
		/// output.
		/// </summary>
		public const string Aliased = "aliased coefficients";
		public const string OnlyOneColumn = "There are only 1 column";
		public const string FewerThanTwoTerms = "model contains fewer than 2 terms";
		/// <summary>
		/// Identical to MissingValues; neither contains MissingData's "missing values", because of
		/// the singular "value".
		/// </summary>
		public const string DependentVariableMissingValues = "missing value where TRUE/FALSE needed";
		/// <summary>
		/// Begins with a closing quote, so it matches the tail of a phrase such as "object 'x' not
		/// found" without needing the quoted name.
		/// </summary>
		public const string FieldNotFound = "' not found";
		public const string InvalidPath = "No such file or directory";
		/// <summary>
		/// A whole error line, including the call and its arguments, so it matches only output with
		/// exactly this wording.
		/// </summary>
		public const string StrOrCatMissing = "Error in `[.data.frame`(testData, , catVar) : undefined columns selected";
		/// <summary>
		/// The same text as InvalidRDSModel.
		/// </summary>
		public const string ErrorInRds = "Error in readRDS(ModelFile)";
		public const string NonComfortableColumns = "non-conformable arguments";
		/// <summary>
		/// "has new level" is a prefix of NewLevels' "has new levels", so any text containing
		/// NewLevels also contains this value.
		/// </summary>
		public const string NewCategories = "has new level";
		public const string NewVariablesPLS = "number of variables in newx";
		public const string PackageNotInstalled = "there is no package called";
		public const string ModuleNotFoundError = "No module named";
		/// <summary>
		/// Differs from AdditionalFeature only by that constant's trailing colon, so text
		/// containing AdditionalFeature also contains this value.
		/// </summary>
		public const string AdditionalFeatureFoundInTestData = "Additional Feature found in Test Data";
		public const string NonNumericData = "non-numeric argument to binary operator";
		public const string NoStartingValues = "no valid set of coefficients has been found: please supply starting values";
		public const string MissingFeature = "Missing Feature in Test Data:";
		public const string AdditionalFeature = "Additional Feature found in Test Data:";
		public const string CannotOpenFile = "cannot open file";
		public const string NoModelAbletoFit = "No model able to be fitted";
		public const string InvalidFilter = "'filter' is longer than time series";
		public const string NegativeOrZeroValues = "negative or zero";
		public const string AllValuesNA = "all times contain an NA";
		public const string InterpolateNotEnoughData = "cannot interpolate, not enough data";
		public const string ForbiddenModel = "Forbidden model";
		/// <summary>
		/// Contains MissingData's "missing values", so text holding this phrase also matches
		/// MissingData.
		/// </summary>
		public const string MissingValuesHandling = "missing values in object";
		public const string YearlyFrequency = "time series should have frequency greater than 1.";
		public const string MinimumTrend = "observations to estimate trend";
		public const string MinimumSeasonality = "observations to estimate seasonality";
		public const string FrequencyTooHigh = "Frequency too high";
		public const string MissingObservations = "missing observations";
		public const string NoCompleteElementPairs = "no complete element pairs";
		public const string NoNonMissingPairs = "no non-missing cases";
		public const string MustBeNumeric = "must be numeric";
		public const string XIsEmpty = "'x' is empty";
		public const string PackageInstallationRunning = "Package Installation Script is running.";
		public const string SuccessfullyInstalledPackages = "Successfully installed packages.";
		public const string Traceback = "Traceback";
		public const string DependantValuesBetween0and1 = "out of range (0, 1)";
		public const string NAsIn_d_Mu_d_eta = "NAs in d(mu)/d(eta)";
		public const string AliasedCoefficients = "aliased coefficients";
		public const string InvalidRDSModel = "Error in readRDS(ModelFile)";
		/// <summary>
		/// MissingNonCat and NonCatMissing use the same words in a different order and do not match
		/// each other; the same holds for MissingCat and CatMissing.
		/// </summary>
		public const string MissingNonCat = "Missing Non-Categorical Feature in Test Data:";
		public const string MissingCat = "Missing Categorical Feature in Test Data:";
		public const string UnnecessaryFeature = "Unnecessary Feature in Test Data:";
		public const string NonCatMissing = "Non-Categorical Feature Missing in Test Data:";
		public const string CatMissing = "Categorical Feature Missing in Test Data:";
		public const string InvalidDataType = "Non-Categorical Feature Must be Numeric. Invalid Datatype of:";
		public const string Singularities = "Singularities in regression";
		/// <summary>
		/// The same text as BoundError.
		/// </summary>
		public const string SubscriptOutofBounds = "subscript out of bounds";
		public const string WrongEmbeddings = "wrong embedding dimension";
		public const string TimeSeriesLessThan2Periods = "time series has no or less than 2 periods";
		public const string MissingValues = "missing value where TRUE/FALSE needed";
		public const string CannotHandlePairwise = "cannot handle 'pairwise.complete.obs'";
		public const string FewerThanTwoVariables = "fewer than 2 variables.";
		public const string MustBeNumericOrLogical = "is.numeric(x) || is.logical(x) is not TRUE";
		public const string ComputationallySingular = "system is computationally singular";
		public const string TooManyColumns = "attempt to make a table with";
		public const string TooManyCombinations = "Maximum category combination limit has exceeded.";
		public const string FieldContainsOnlyOneValue = "contains only one value across the data";
		public const string NAValuesFound = "Chart can not be rendered";
		public const string NotWritable = "not writable";
		/// <summary>
		/// NonConvergence and NonConvergence2 differ in their first word ("iteration limit reached"
		/// versus "iterations reached"), so each matches different output.
		/// </summary>
		public const string NonConvergence = "iteration limit reached without convergence";
		public const string NonConvergence2 = "iterations reached without convergence";
		public const string CovariateRequired = "'form' must have a covariate";
		public const string MemoryLimitReached = "could not allocate memory";
		public const string FalseConvergence = "false convergence";
		public const string BoundError = "subscript out of bounds";
		public const string SingularMatrix = "fit is singular";
		public const string NewLevels = "has new levels";
		public const string MissingData = "missing values";
		public const string YConstant = "y is constant";
		public const string NoData = "(non-NA) cases";
		public const string InsufficientData = "No Data Available";
		public const string Singularity = "Singularity Detected";
		public const string InvalidIntervals = "invalid number of intervals";
		public const string YHasOneOrNull = "y must have at least 2 data points";
		public const string DecisionTreeUnknownLabelError = "Unknown label type: 'continuous'";
		public const string DecisionTreeShapeOfValuesInapplicable = "Shape of passed values is";
		/// <summary>
		/// MaxLeafNodesError and MaxLeafNodesError2 describe the same limit in two unrelated
		/// wordings, neither a substring of the other.
		/// </summary>
		public const string MaxLeafNodesError = "max_leaf_nodes 1 must be either None or larger than 1";
		public const string SplitNotValid = "should be either positive and smaller than the number of samples";
		public const string YContainsNaN = "Input y contains NaN";
		/// <summary>
		/// Shares the prefix "while a minimum of 1 is required by" with OneColumnIsEmpty, but the
		/// class names differ. OneColumnIsEmpty2 ends with a period, so it matches neither of them.
		/// </summary>
		public const string NoIndependentVariablesMapped = "while a minimum of 1 is required by DecisionTreeClassifier";
		public const string OneColumnIsEmpty = "while a minimum of 1 is required by StandardScaler";
		public const string OneColumnIsEmpty2 = "while a minimum of 1 is required.";
		public const string MinSamplesSplitError = "UserWarning: min_samples_split";
		public const string MaxLeafNodesError2 = "max_leaf_nodes == 1, must be >= 2";
		public const string SplitPercentageAlmost100Error = "the resulting train set will be empty. Adjust any of the aforementioned parameters";
		public const string PredictWrongMapping = "could not convert";
		public const string DependentVariableContinuousError = "Dependent Variable is continuous while the Algorithm Type is selected as Classification";
		public const string NullOrInvalidValues = "Null or invalid values encountered.";
		public const string UnknownCategories = "New categories found";
		/// <summary>
		/// The trailing space is part of the value, so text that ends right after "feature(s)" does
		/// not contain it.
		/// </summary>
		public const string NoNumericField = "Found array with 0 feature(s) ";
		public const string VariableCountErrorInPLS = "invalid 'times' argument";
		public const string LowObservationCount = "Insufficient number of observations";
		public const string AutoMLDependentVariableRegressionError = "Regression pipeline can only handle numeric target data";
		public const string AutoMLDependentVariableClassificationError = "The minimum number of groups for any class cannot be less than 2";
	}
}
