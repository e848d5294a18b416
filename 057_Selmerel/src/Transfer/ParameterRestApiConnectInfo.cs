/*
 * Parameter for a REST API connection, stored with the RestApiInfo data type. Equality is judged
 * by IsSameConnection instead of by reference, and verification passes the connection's own
 * messages to the document verifier under the parameter's name.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ParameterRestApiConnectInfo : ParameterInfoComplex<RestApiConnectInfo>
{
    public ParameterRestApiConnectInfo()
    {
        DataType = DataType.RestApiInfo;
    }

    public override bool CurrentValueEquals(object value)
    {
        // Returns false when either side is null, including when both are.
        if (_CurrentValue == null || value == null)
        {
            return false;
        }

        return ((RestApiConnectInfo)_CurrentValue).IsSameConnection((RestApiConnectInfo)value);
    }

    protected override bool AreCurrentAndNewValuesSameImp() =>
        ((RestApiConnectInfo)_CurrentValue)?.IsSameConnection((RestApiConnectInfo)_NewValue) ?? false;

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (_NewValue is RestApiConnectInfo newConnectInfo)
        {
            var context = new VerificationContext();
            newConnectInfo.Verify(context, -1);

            foreach (var message in context.Messages)
            {
                verifier.AddMessage(name, message.Message);
            }
        }
    }

    public override string ToString()
    {
        // Rebuilds the connection from the XML text in CurrentValueStr before formatting it.
        return ((RestApiConnectInfo)CurrentValueStr.XmlToClassObject(typeof(RestApiConnectInfo))).ToString();
    }

    public override void SetCurrentValueFromDistinct(object value)
    {
        // Takes another parameter of this type and assigns its NewValue after passing it through
        // CloneWithXmlSerialization.
        if (value == null) return;
        NewValue = (RestApiConnectInfo)((ParameterRestApiConnectInfo)value).NewValue.CloneWithXmlSerialization();
    }
}
