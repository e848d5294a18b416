/*
 * Base for R script arguments. CreateArguments copies the embedded script named by
 * RScriptResourceName to a temp .R file, ToString returns that path, and DeleteTempFile removes
 * it. Subclasses fill their own fields, set RScriptResourceName and then call the base. They use
 * the protected helpers to translate settings into the numbers the script receives.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class RArgumentsBase {
    protected string RScriptPath;

    public string RScriptResourceName;
    public string SourceFilePath;

    public RArgumentsBase() { }

    public RArgumentsBase(string source)
    {
        SourceFilePath = source;
    }

    public virtual string[] FilesToCheck => new string[1];

    public virtual void CreateArguments(
        DataflowItemDataMultiGroupTransformation itemdata)
    {
        RScriptPath = TempFileManager.GetTempFileName("Temp", "R");
        new RScriptWriter(RScriptPath).Create(RScriptResourceName);
    }


    /// <summary>
    /// Checks that the file exists first, so a second call finds nothing to delete and does
    /// nothing.
    /// </summary>
    public virtual void DeleteTempFile()
    {
        if (RScriptPath.FileExists())
        {
            RScriptPath.DeleteFile();
        }
    }

    public override string ToString()
    {
        return RScriptPath ?? "";
    }

    /// <summary>
    /// Maps the frequency to periods per year; for example, Hourly gives 365 * 24 = 8760. Any other
    /// value throws CPException with the item name in the message.
    /// </summary>
    protected int GetTimeFrequency(TimeFrequency type, string name)
    {
        int timeFrequency;
        switch (type)
        {
            case TimeFrequency.Hourly:
                timeFrequency = 365 * 24;
                break;
            
            case TimeFrequency.Monthly:
                timeFrequency = 12;
                break;
            
            case TimeFrequency.Daily:
                timeFrequency = 365;
                break;

            case TimeFrequency.Weekly:
                timeFrequency = 52;
                break;

            case TimeFrequency.Quarterly:
                timeFrequency = 4;
                break;

            case TimeFrequency.Yearly:
                timeFrequency = 1;
                break;

            default:
                throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.TimeSeriesFrequencyCouldNotBeIdentified.Text, name));
        }

        return timeFrequency;
    }

    /// <summary>
    /// Converts the dependent variable's position in the full layout to its position among included
    /// fields. With index 3 and fields 0 and 2 excluded, the result is 3 - 2 = 1. Item data without
    /// a dependent variable gives -1.
    /// </summary>
    protected int GetYIndex(DataflowItemDataMultiGroupTransformation itemData)
    {
        if (itemData is not INeedsDependentVariable itemVar)
        {
            return -1;
        }
        
        var index = itemVar.DependentVariableIndex;

        for (int i = 0; i < itemVar.DependentVariableIndex; i++)
        {
            if (!itemData.Layout.Fields[i].IsIncluded)
            {
                index -= 1;
            }
        }

        return index;
    }
}
