/*
 * Base class for analytics steps. It checks a step's layout during verification: at least one
 * included field, optional data-type checks switched on by the two flags, valid field names and a
 * minimum count of included fields. It also limits which object paths can take new elements and
 * rounds numeric values for output. It builds the inbound, display and outbound meta lazily
 * through the MetaBuilder fetched in the constructor. Verify stops before its own layout checks
 * whenever base verification has already recorded messages under Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

public class DataflowItemDataAnalytics : DataflowItemDataMultiGroupTransformation, ISupportsScope,
    ICanRoundOffDecimals, ISupportsAnalytics, IHasModel
{
    /// <summary>
    /// Read once per instance; ValidateFilePath puts it in front of each file-path error.
    /// </summary>
    private readonly string _saveModelDescription = Localizable.Strings.SaveModel;
    /// <summary>
    /// When set, Verify runs CheckForNumeric; it runs after the numeric-or-string check, so if both
    /// flags are set its result replaces that message.
    /// </summary>
    protected bool _checkforNumeric;
    /// <summary>
    /// When set, Verify runs CheckForNumericAndString on the layout.
    /// </summary>
    protected bool _checkForNumericAndString;
    /// <summary>
    /// Used by the three meta getters; if it is null, they return an empty MetaObject named after
    /// the step.
    /// </summary>
    protected MetaBuilderBase MetaBuilder;
    /// <summary>
    /// CheckFieldsValidity adds an error when fewer included fields than this exist; derived steps
    /// may raise or lower it.
    /// </summary>
    protected virtual int MinimumRequiredFields => 2;

    /// <summary>
    /// Passed to Math.Round in RoundToDecimals, which accepts only 0 to 15 digits and throws
    /// ArgumentOutOfRangeException otherwise.
    /// </summary>
    public int DecimalPlaces { get; set; } = 3;

    /// <summary>
    /// The builder is fetched for this instance while derived constructors have not yet run.
    /// </summary>
    protected DataflowItemDataAnalytics() => MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);

    public override bool SupportsTreeLayout => false;

    public override bool IsBlocking => true;

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Analytics;

    public virtual bool CanRoundOffDecimals => true;

    public virtual ModelClassType ModelClassType { get => ModelClassType.None; }

    /// <summary>
    /// Copies the name and type of every field in this step's layout meta into a new delimited
    /// layout. Excluded fields stay in the copy but are marked not writable and not included.
    /// </summary>
    public virtual DelimitedLayout GetModifiedLayout(BaseLayout layout)
    {
        var modifiedLayout = new DelimitedLayout();
        foreach (RecordField field in Layout.Meta.Elements)
        {
            modifiedLayout.AddField(field.Name, field.DataType);
            if (!field.IsIncluded)
            {
                modifiedLayout.Fields[field.Name, true].IsWritable = false;
                modifiedLayout.Fields[field.Name, true].IsIncluded = false;
            }
        }

        return modifiedLayout;
    }

    public virtual ScopedTransformationOutputCount OutputCount
    {
        // Derived steps that report an output count must override this.
        get => throw new NotSupportedException();
    }

    /// <summary>
    /// Each analytics step supplies its own processor.
    /// </summary>
    public override IProcessor CreateProcessor(DataflowRuntimeContext context) => throw new NotSupportedException();

    #region Checks

    /// <summary>
    /// Counts included fields that are neither Integer nor Real, skipping fieldToIgnore by
    /// reference. No such field gives an empty string, one gives a message naming it, and two or
    /// more give a generic message. Example: A Integer, B String, C Date, all included, gives count
    /// 2 and the generic message.
    /// </summary>
    protected string CheckForNumeric(BaseLayout layout, RecordField fieldToIgnore = null)
    {
        LayoutFieldList fields = layout.Fields;

        string field = string.Empty;
        int count = 0;
        if (fields.Count > 0)
            foreach (RecordField element in fields)
            {
                if (element != fieldToIgnore)
                {
                    if (element.IsIncluded && !NumericFields.AreAnyEqual(element.DataType))
                    {
                        count = count + 1;
                        field = element.Name;
                    }
                }
            }

        if (count > 1)
            return string.Format(Localizable.Messages.OneOrMoreMembersAnalyticsNonNumericData.Text,
                Array.Empty<object>());

        // Reached with exactly one offending field, whose name is still held in field.
        if (!string.IsNullOrEmpty(field))
            return string.Format(Localizable.Messages.AnalyticsNonNumericData.Text,
                field);
        return field;
    }

    /// <summary>
    /// Looks for included fields whose type is not Integer, Real or String. When several match,
    /// only the last one's name goes into the message. An empty return means no offending field.
    /// </summary>
    private string CheckForNumericAndString(BaseLayout layout)
    {
        LayoutFieldList fields = layout.Fields;

        string field = string.Empty;

        if (fields.Count > 0)
            foreach (RecordField element in fields)
            {
                if (element.IsIncluded)
                {
                    if (element.DataType != DataType.Integer &&
                        element.DataType != DataType.Integer &&
                        element.DataType != DataType.Real &&
                        element.DataType != DataType.String)
                    {
                        field = element.Name;
                    }
                }
            }

        if (!string.IsNullOrEmpty(field))
            return string.Format(Localizable.Messages.AnalyticsNonNumericOrStringData.Text,
        field);
        return field;
    }

    private bool HasEnabledFields()
    {
        return Layout.Fields.Cast<BaseField>().Any(field => field.IsIncluded);
    }

    /// <summary>
    /// Order: base checks, early exit on earlier messages, enabled-field check, the optional type
    /// checks, then name and count checks. Only the last two need a non-empty message to add an
    /// error.
    /// </summary>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Stops here so that layout errors do not pile on top of messages already logged by base
        // verification under this step's name.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
        {
            return;
        }

        // A missing enabled field adds an error, but the remaining checks still run.
        if (!HasEnabledFields())
        {
            verifier.AddError(name, Localizable.Messages.AnalyticsWorkbenchSourceLayoutDisabled.Text);
        }

        var message = string.Empty;

        if (_checkForNumericAndString)
        {
            message = CheckForNumericAndString(Layout);
        }

        if (_checkforNumeric)
        {
            message = CheckForNumeric(Layout);
        }

        if (!string.IsNullOrEmpty(message))
        {
            verifier.AddError(Name, message);
        }

        CheckFieldsValidity(name, verifier);
    }

    /// <summary>
    /// Counts included fields and checks each name with Common.IsValidNameForAnalytics. The first
    /// invalid name adds one error and returns, so the count check is then skipped. Example:
    /// MinimumRequiredFields 2 and one valid included field adds InvalidFieldsAnalytics formatted
    /// with 2.
    /// </summary>
    private void CheckFieldsValidity(string name, FlowDocumentVerifier verifier)
    {
        var includedFieldsCount = 0;

        foreach (RecordField field in Layout.Meta.Elements)
        {
            if (!field.IsIncluded)
            {
                continue;
            }

            includedFieldsCount++;

            if (Common.IsValidNameForAnalytics(field.Name))
            {
                continue;
            }

            verifier.AddError(name,
                string.Format(Localizable.Messages.InvalidColumnNameAnalytics.Text, field.Name));
            return;
        }

        if (includedFieldsCount >= MinimumRequiredFields)
        {
            return;
        }

        verifier.AddError(Name,
            string.Format(Localizable.Messages.InvalidFieldsAnalytics.Text, MinimumRequiredFields));
    }
    #endregion Checks
    /// <summary>
    /// A null path and a path whose UncPath is null, empty or whitespace add the same error,
    /// prefixed with the save-model text.
    /// </summary>
    protected void ValidateFilePath(FilePath filePath, string name, FlowDocumentVerifier verifier)
    {
        if (filePath == null)
        {
            verifier.AddMessage(name,
                $"{_saveModelDescription} {Localizable.Messages.FilePathMustBeProvided1.Text}",
                MessageType.Error);
        }
        else
        {
            var uncPath = filePath.UncPath;
            if (string.IsNullOrWhiteSpace(uncPath))
            {
                verifier.AddMessage(name,
                   $"{_saveModelDescription} {Localizable.Messages.FilePathMustBeProvided1.Text}",
                    MessageType.Error);
            }
        }
    }

    /// <summary>
    /// The path must first validate against DisplayMeta. Any path whose text contains "Output",
    /// "Summary" or "Diagnostics" anywhere is refused, even as part of a longer word. The base
    /// rules apply last.
    /// </summary>
    public override bool CanAddElement(string objectPath)
    {
        var objectPathObj = new ObjectPath(objectPath);

        if (!IsValidPath(objectPathObj))
        {
            return false;
        }

        return !objectPathObj.ToString().Contains("Output") && !objectPathObj.ToString().Contains("Summary") &&
               !objectPathObj.ToString().Contains("Diagnostics") && base.CanAddElement(objectPath);
    }

    /// <summary>
    /// Only CPException from Validate becomes false; any other exception reaches the caller.
    /// </summary>
    private bool IsValidPath(ObjectPath path)
    {
        try
        {
            path.Validate(DisplayMeta);
            return true;
        }
        catch (CPException)
        {
            return false;
        }
    }

    /// <summary>
    /// Refuses add-action commands only on an exact, case-sensitive match with the step's own name
    /// or "Input".
    /// </summary>
    public virtual bool CanAddAddActionCommands(string objectPath)
    {
        if (objectPath.Equals(Name) || objectPath.Equals("Input"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns a new array of the same length and leaves the input unchanged. Nulls are kept. Any
    /// value whose ToString parses as a double with the current culture becomes the rounded number
    /// as a string; other values are kept as they are. Example: with 3 places, 2.71828 becomes
    /// "2.718" and "abc" stays "abc".
    /// </summary>
    public object[] RoundToDecimals(object[] obj)
    {
        var result = new object[obj.Length];
        int pos = 0;
        foreach (object record in obj)
        {
            if (record == null)
            {
                result[pos] = record;
                pos++;
                continue;
            }

            var parsedInDouble = Double.TryParse(record.ToString(), out var num);

            if (parsedInDouble)
            {
                // Math.Round with no mode rounds midpoints to even, so 0.0625 at 3 places becomes
                // 0.062.
                num = Math.Round(num, DecimalPlaces);
                result[pos] = num.ToString();
            }
            else
            {
                result[pos] = record;
            }

            pos++;
        }

        return result;
    }

    #region Field Checks
    /// <summary>
    /// True for Integer and Real types.
    /// </summary>
    protected static bool IsNumericField(BaseField element)
    {
        return NumericFields.AreAnyEqual(element.DataType);
    }

    private static bool IsForbiddenField(RecordField element)
    {
        return ForbiddenFields.AreAnyEqual(element.DataType);
    }

    private static bool IsDatetimeField(RecordField element)
    {
        return DatetimeFields.AreAnyEqual(element.DataType);
    }

    /// <summary>
    /// Returns a new array on every access.
    /// </summary>
    private static IEnumerable<DataType> NumericFields => new[]
    {
        DataType.Integer  ,
        DataType.Integer ,
        DataType.Real
    };

    private static IEnumerable<DataType> ForbiddenFields => new[]
    {
        DataType.Date ,
        DataType.Date ,
        DataType.Date ,
        DataType.Boolean
    };

    private static IEnumerable<DataType> DatetimeFields => new[]
    {
        DataType.Date ,
        DataType.DateTimeWithOffset ,
        DataType.Date
    };
    #endregion Field Checks
    /// <summary>
    /// Builds and caches on first access. If the builder is null or returns null, nothing is cached
    /// and each access returns a new empty MetaObject.
    /// </summary>
    public override IMetaObject InboundMeta
    {
        get
        {
            if (_InboundMeta == null)
            {
                var inbound = new MetaObject(Name);
                _InboundMeta = MetaBuilder?.AddInbound(inbound);
            }
            return _InboundMeta ?? new MetaObject(Name);
        }
    }

    /// <summary>
    /// Same lazy caching and fallback as InboundMeta, using the builder's display meta.
    /// </summary>
    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta == null)
            {
                _DisplayMeta = MetaBuilder?.BuildDisplayMeta();
            }
            return _DisplayMeta ?? new MetaObject(Name);
        }
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta == null)
            {
                var OutBound = new MetaObject(Name);
                _OutboundMeta = MetaBuilder?.AddOutbound(OutBound);
            }
            return _OutboundMeta ?? new MetaObject(Name);
        }
    }

    #region IsDependentValid

    /// <summary>
    /// This method checks if the variable, whose index is held in the given non-generic INeedsDependentVariable
    /// DataflowItemData, is of a numeric data type and so can serve as a dependent variable. 
    /// </summary>
    public bool IsDependentDatatypeValid(out string message)
    {
        // Only steps that implement INeedsDependentVariable can be checked; all others fail with a
        // fixed message.
        if (this is not INeedsDependentVariable itemData)
        {
            message = Localizable.Messages.ItemDataDoesNotSupportDependentVariable.Text;
            return false;
        }

        // A negative index means no dependent variable is chosen; AutoML reports -1 when no field
        // is flagged.
        if (itemData.DependentVariableIndex < 0)
        {
            message = Localizable.Messages.IsDependentVariableNotSet.Text;
            return false;
        }
        var field = Layout.Fields[itemData.DependentVariableIndex];
        if (!IsNumericField(field))
        {
            message = string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, field.Name);
            return false;
        }

        message = string.Empty;
        return true;
    }

    /// <summary>
    /// Fails on the first included, non-dependent field whose type is Date or Boolean, naming it in
    /// the message.
    /// </summary>
    protected bool IsIndependentDatatypeValid(out string message)
    {
        foreach (RecordField element in Layout.Meta.Elements)
        {
            if (element.IsIncluded && !element.IsDependent)
            {
                if (IsForbiddenField(element))
                {
                    var fieldName = element.Name;
                    message = string.Format(Localizable.Messages.AnalyticsForbiddenField.Text, fieldName);
                    return false;
                }
            }
        }

        message = string.Empty;
        return true;

    }

    /// <summary>
    /// Each included field flagged as a time variable must be Date or DateTimeWithOffset. The first
    /// one that is not fails the check and is named in the message.
    /// </summary>
    public bool ValidateTimeVariableDatatype(out string message)
    {
        foreach (RecordField element in Layout.Meta.Elements)
        {
            if (element.IsIncluded && element.IsTimeVariable)
            {
                if (!IsDatetimeField(element))
                {
                    var fieldName = element.Name;
                    message = string.Format(Localizable.Messages.TimeSeriesSmoothingInvalidTimeVariableDataType.Text,
                        fieldName);
                    return false;
                }
            }
        }

        message = string.Empty;
        return true;
    }
    #endregion IsDependentValid
}
