/*
 * Holds e-mail connection settings as a parameter value. Values are compared with IsSameConnection
 * rather than by reference, and the settings' own verification messages are reported as errors.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Parameter holding e-mail connection settings.
/// </summary>
public class ParameterEmailConnectInfo : ParameterInfoComplex<EmailConnectInfo>
{
    public ParameterEmailConnectInfo()
    {
        DataType = DataType.RestApiInfo;
    }

    /// <summary>
    /// Either side being null yields false, so two empty parameters never compare equal. A non-null
    /// argument must be an EmailConnectInfo, or the cast throws.
    /// </summary>
    public override bool CurrentValueEquals(object value)
    {
        if (_CurrentValue == null || value == null) return false;

        return ((EmailConnectInfo)_CurrentValue).IsSameConnection((EmailConnectInfo)value);
    }

    protected override bool AreCurrentAndNewValuesSameImp()
    {
        return ((EmailConnectInfo)_CurrentValue).IsSameConnection((EmailConnectInfo)_NewValue);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (_NewValue is EmailConnectInfo newConnectInfo)
        {
            VerificationContext messages = new VerificationContext();
            newConnectInfo.Verify(messages);

            foreach (var m in messages.Messages)
            {
                verifier.AddMessage(name, m.Message, MessageType.Error);
            }
        }
    }

    public override string ToString()
    {
        // The clone is null when there is no current value.
        return GetCurrentValueClone()?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// A null source changes nothing. Otherwise the source's NewValue is cloned via XML
    /// serialization before it becomes this parameter's NewValue.
    /// </summary>
    public override void SetCurrentValueFromDistinct(object value)
    {
        if (value == null)
            return;

        NewValue = (EmailConnectInfo)XmlConverter.CloneWithXmlSerialization(((ParameterEmailConnectInfo)value).NewValue);
    }
}
