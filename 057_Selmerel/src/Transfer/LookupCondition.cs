/*
 * Pairs a database element with an input element and an operator, checks each pair against a
 * layout, and turns a list of pairs into a parameterized WHERE fragment. LookupConditionList names
 * each database element Field_n by its first-seen position and binds one command parameter per
 * condition, in list order, so markers and parameters line up by index.
 */
using System.Data;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a condition in a lookup, provides help for formalizing the conditional query required in detached mode.
/// </summary>
public class LookupCondition
{
    /// <summary>
    /// Determines if lookup conditions are specified correctly with respect to matching
    /// database elements in db information.
    /// </summary>
    /// <param name="layout"></param>
    /// <param name="message">Message describing invalid aspect detected</param>
    /// <returns>True if valid</returns>
    public bool IsValid(BaseLayout layout, out string message)
    {
        // Checks run in order and stop at the first failure; on success the message stays null.
        message = null;

        if (string.IsNullOrWhiteSpace(DbElementName))
        {
            message = string.Format(Localizable.Messages.LookupConditionMustSpecifyLookupElement.Text);
            return false;
        }

        if (string.IsNullOrWhiteSpace(InputElementName))
        {
            message = Localizable.Messages.LookupConditionMustSpecifyInputElement.Text;
            return false;
        }

        // Both names are looked up in the same layout's fields.
        if (!layout.Fields.Contains(DbElementName))
        {
            message = string.Format(Localizable.Messages.LookupConditionRefersToAnInvalidLookupElementP0.Text,
                DbElementName);
            return false;
        }

        if (!layout.Fields.Contains(InputElementName))
        {
            message = string.Format(Localizable.Messages.LookupConditionRefersToAnInvalidInputElementP0.Text,
                InputElementName);
            return false;
        }

        var lookupElement = layout.Fields[DbElementName, true];

        // The database side must carry the Lookup role and the input side must be an input field.
        if (!lookupElement.FieldRoles.HasFlag(FieldRoles.Lookup))
        {
            message =
                string.Format(
                    Localizable.Messages.ElementP0IsUsedAsAnLookupElementInLookupCondition_ItIsNotMarkedAsLookup.Text,
                    DbElementName);
            return false;
        }

        var inputElement = layout.Fields[InputElementName, true];

        if (!inputElement.IsInput)
        {
            message =
                string.Format(
                    Localizable.Messages.ElementP0IsUsedAsAnInputElementInLookupCondition_ItIsNotMarkedAsInput.Text,
                    InputElementName);
            return false;
        }

        // Data types must match exactly; no conversion between types is accepted.
        if (inputElement.DataType != lookupElement.DataType)
        {
            message = string.Format(
                Localizable.Messages.InputFieldDataTypeP0IsDifferentFromDatabaseFieldDataTypeP1.Text,
                inputElement.DataType,
                lookupElement.DataType);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Database element name
    /// </summary>
    public string DbElementName { get; set; }

    /// <summary>
    /// Input element name
    /// </summary>
    public string InputElementName { get; set; }

    /// <summary>
    /// Equality operator
    /// </summary>
    public LookupOperator Operator { get; set; }
}

public class LookupConditionList : List<LookupCondition>
{
    /// <summary>
    /// Indicates whether operator other than == is used in lookup condition
    /// </summary>
    public bool HasUnequalOperator => this.Any(item => item.Operator != LookupOperator.Equal);

    /// <summary>
    /// Distinct names in first-seen order, so conditions on the same element share one Field_
    /// index.
    /// </summary>
    public string[] DbElements => this.Select(item => item.DbElementName).Distinct().ToArray();
    /// <summary>
    /// One entry per condition, duplicates kept, so its length equals the condition count.
    /// </summary>
    public string[] Parameters => this.Select(item => item.InputElementName).ToArray();

    public string BuildWhere(IDbProvider provider, IDbCommand command, IMetaObject meta)
    {
        var elements = DbElements;

        var builder = new StringBuilder();
        var parameterIndex = 0;
        foreach (var item in this)
        {
            if (builder.Length > 0)
                builder.Append("\nAND ");

            // Example: conditions on A, B, A give "Field_0 op marker0 AND Field_1 op marker1 AND
            // Field_0 op marker2", with the AND parts on new lines.
            builder.Append($"Field_{elements.IndexOf(item.DbElementName)}");
            builder.Append(" ");
            builder.Append(item.Operator.GetDescription());
            builder.Append(" ");
            // The marker index counts conditions, matching the parameter names AddParameters
            // builds from the same index.
            builder.Append(provider.GetParameterMarker((parameterIndex++).ToString()));
            builder.Append(" ");
        }

        // Parameters are added to the command each time this runs, alongside the returned text.
        AddParameters(provider, command, meta);
        return builder.ToString();
    }

    /// <summary>
    /// One parameter per condition, named by its position and typed from the input element found in
    /// meta; values are not set here.
    /// </summary>
    private void AddParameters(IDbProvider provider, IDbCommand command, IMetaObject meta)
    {
        for (var i = 0; i < Parameters.Length; i++)
        {
            var name = Parameters[i];
            var element = meta.Elements[name];
            command.Parameters.Add(provider.CreateParameter(provider.GetParameterName(i.ToString()),
                element.Type.GetCoreDbType()));
        }
    }

    internal void RemoveInvalid(BaseLayout layout)
    {
        // Walks backwards so removing an item does not shift the ones still to be checked.
        for (var i = Count - 1; i >= 0; i--)
            if (!this[i].IsValid(layout, out _))
                RemoveAt(i);
    }

    internal void Verify(string name, FlowDocumentVerifier verifier, BaseLayout layout)
    {
        // Unlike RemoveInvalid, this reports every invalid condition and leaves the list
        // unchanged.
        for (var i = 0; i < Count; i++)
            if (!this[i].IsValid(layout, out var message))
                verifier.AddMessage(name, message);
    }
}
