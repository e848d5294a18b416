/*
 * Checks one action's current profile data against its baseline record by record. Initiate reads
 * both profiles, each capped at RecordsLimit. Only when data validation is enabled and the action
 * result is Identical or DataDifferent does it run a per-record validator for each index and
 * collect the records that validator reports. GetErrorList returns those records, or an empty list
 * when validation did not run.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;
using Core;

/// <summary>
/// Class to validator data files and record-level regression on DataflowActionRegressionResults
/// </summary>
public class RegressionActionValidator : ISupportRegressionDataValidation
{
    #region Public Fields

    public DataflowActionRegressionResults Action;
    public long RecordsLimit;
    public Dictionary<string, bool> RegressionEnabledHeaders;
    public bool IsDataValidationEnabled;

    #endregion

    #region Private Fields

    /// <summary>
    /// Stays null until Initiate validates; GetErrorList hides that by returning an empty list.
    /// </summary>
    private RegressionDataValidatorErrorRecordList errorList;

    #endregion

    #region Public Methods

    public void Initiate()
    {
        // Without an action or a header map, nothing is read and errorList stays null.
        if (Action == null || RegressionEnabledHeaders == null)
        {
            return;
        }

        var regressionDataValidationRetriever = new RegressionDataValidationRetriever();
        var currentData = regressionDataValidationRetriever.ReadDataFromFile(Action.CurrentProfilePath, RecordsLimit);
        var baselineData = regressionDataValidationRetriever.ReadDataFromFile(Action.BaselineProfilePath, RecordsLimit);

        if (IsActionEligible())
        {
            errorList = Validate(currentData, baselineData, RegressionEnabledHeaders);
        }
    }

    public RegressionDataValidatorErrorRecordList GetErrorList()
    {
        if (errorList != null)
        {
            return errorList;
        }

        return new RegressionDataValidatorErrorRecordList();
    }

    #endregion

    #region Validator methods

    private bool IsActionEligible()
    {
        if (Action == null)
        {
            return false;
        }

        if (!IsDataValidationEnabled)
        {
            return false;
        }

        return Action.ResultType is DataflowActionRegressionResultType.Identical or DataflowActionRegressionResultType.DataDifferent;
    }

    public RegressionDataValidatorErrorRecordList Validate(IEnumerable<RecordObject> currentData, IEnumerable<RecordObject> baselineData, Dictionary<string, bool> regressionEnabledHeaders)
    {
        // GetRecordLimiter sets the number of indexes. An index past the end of either list gets a
        // null record from GetRecord, so the record validator sees a missing side as null.
        long recordsLimit = GetRecordLimiter(currentData.Count(), baselineData.Count(), RecordsLimit);
        var recordObjectValidators = new RegressionDataValidatorErrorRecordList();
        for (long i = 0; i <= recordsLimit - 1; ++i)
        {
            var currentRecord = GetRecord(currentData, i);
            var baselineRecord = GetRecord(baselineData, i);

            var validator = CreateRecordObjectValidator(currentRecord, baselineRecord, i);
            validator.RegressionEnabledHeaders = regressionEnabledHeaders;
            validator.Initiate();

            recordObjectValidators.AddRange(validator.GetRecordsWithErrors());
        }

        return recordObjectValidators;
    }

    private RegressionRecordObjectValidator CreateRecordObjectValidator(RecordObject currentRecord, RecordObject baselineRecord, long recordNumber)
    {
        // Record numbers are one-based, so index 0 is reported as record 1.
        return new RegressionRecordObjectValidator
        {
            BaselineRecord = baselineRecord,
            CurrentRecord = currentRecord,
            RecordNumber = recordNumber + 1
        };
    }

    private RecordObject GetRecord(IEnumerable<RecordObject> list, long recordNumber)
    {
        try
        {
            // ElementAt throws ArgumentOutOfRangeException past the end, and that becomes null
            // here. Other exceptions propagate, including an OverflowException from
            // Convert.ToInt32 for an index above int.MaxValue.
            return list.ElementAt(Convert.ToInt32(recordNumber));
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
        catch
        {
            throw;
        }
    }

    private long GetRecordLimiter(int currentRecordCount, int baselineRecordCount, long projectRecordsLimit)
    {
        // Below the project limit, every record on either side is covered: current 3, baseline 5,
        // limit 100 gives 5. At or above it, the project limit wins whatever the baseline holds:
        // current 200, baseline 50, limit 100 gives 100, and baseline indexes 50 to 99 come back
        // null.
        if (currentRecordCount < projectRecordsLimit)
        {
            return Math.Max(currentRecordCount, baselineRecordCount);
        }

        return projectRecordsLimit;
    }
    #endregion
}
