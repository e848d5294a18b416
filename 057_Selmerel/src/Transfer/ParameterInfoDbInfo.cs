/*
 * Holds database settings as a parameter value. Equality and change detection use AreValuesEqual,
 * and the distinct value is the instance identifier. Applying a distinct value takes the source's
 * settings but keeps this parameter's own table name and schema when it has one.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

public class ParameterInfoDbInfo : ParameterInfoComplex<DatabaseInfo>
{
    public ParameterInfoDbInfo()
    {
        DataType = DataType.Database;
    }

    /// <summary>
    /// Accepts either a DatabaseInfo, compared with AreValuesEqual, or any other object. For other
    /// objects, the ToString text is matched against the current instance identifier, such as the
    /// string GetCurrentValueStringForDistinct returns.
    /// </summary>
    public override bool CurrentValueEquals(object value)
    {
        if (_CurrentValue == null || value == null) return false;
        if (value is DatabaseInfo dbInfo) return ((DatabaseInfo)_CurrentValue).AreValuesEqual(dbInfo);
        return ((DatabaseInfo)_CurrentValue).GetInstanceIdentifier() == value.ToString();
    }

    protected override bool AreCurrentAndNewValuesSameImp()
    {
        if (_CurrentValue == null || NewValue == null) return false;
        return ((DatabaseInfo)_CurrentValue).AreValuesEqual((DatabaseInfo)NewValue);
    }
    
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (_NewValue is DatabaseInfo newDbInfo)
        {
            var messages = new VerificationContext();
            newDbInfo.Verify(messages);

            foreach (var m in messages.Messages)
            {
                verifier.AddMessage(name, m.Message, MessageType.Error);
            }
        }
    }

    public override string GetCurrentValueStringForDistinct()
    {
        if (_CurrentValue == null) return string.Empty;

        return ((DatabaseInfo)_CurrentValue).GetInstanceIdentifier();
    }

    public override void SetCurrentValueFromDistinct(object value)
    {
        if (value == null)
        {
            return;
        }

        // With no current value, or no table name, the cloned source replaces the whole value.
        // Otherwise the clone takes over the current table name and schema, so the same table
        // stays targeted and only the other settings come from the source.
        if (((DatabaseInfo)_CurrentValue)?.TableName == null)
        {
            NewValue = XmlConverter.CloneWithXmlSerialization(((ParameterInfoDbInfo)value).NewValue);
            return;
        }

        var dbInfo = (DatabaseInfo)XmlConverter.CloneWithXmlSerialization(((ParameterInfoDbInfo)value).NewValue);
        if (dbInfo !=  null)
        {
            dbInfo.TableName   = ((DatabaseInfo)_CurrentValue).TableName;
            dbInfo.TableSchema = ((DatabaseInfo)_CurrentValue).TableSchema;
        }

        NewValue = dbInfo;
    }

    public override string ToString()
    {
        return !string.IsNullOrWhiteSpace(CurrentValueStr)
            ? ((DatabaseInfo)XmlConverter.XmlToClassObject(CurrentValueStr, typeof(DatabaseInfo))).ToString()
            : string.Empty;
    }
}
