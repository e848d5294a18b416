/*
 * Parameter whose value is an AS2ConnectInfo; the constructor sets its DataType to AS2Info. Two
 * values are equal when IsSameConnection says so, not when they are the same reference.
 * Verification runs the connection's own checks and forwards each message to the flow verifier as
 * an error under the parameter name.
 */
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer
{
    public class ParameterInfoAS2ConnectInfo : ParameterInfoComplex<AS2ConnectInfo>
    {
        public ParameterInfoAS2ConnectInfo()
        {
            DataType = DataType.AS2Info;
        }

        public override bool CurrentValueEquals(object value)
        {
            // A null on either side counts as unequal, even when both are null.
            if (_CurrentValue == null || value == null)
                return false;

            return ((AS2ConnectInfo)_CurrentValue).IsSameConnection((AS2ConnectInfo)value);
        }

        protected override bool AreCurrentAndNewValuesSameImp()
        {
            // Reached through the base AreCurrentAndNewValueSame only after it has found both
            // values non-null and of the same runtime type.
            return ((AS2ConnectInfo)_CurrentValue).IsSameConnection((AS2ConnectInfo)_NewValue);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // The pattern match skips the connection checks when the new value is null or is still
            // an unresolved placeholder string.
            if (_NewValue is AS2ConnectInfo newConnectInfo)
            {
                var context = new VerificationContext();
                newConnectInfo.Verify(context);
                foreach (var error in context.Messages)
                {
                    verifier.AddMessage(name, error.Message, MessageType.Error);
                }
            }
        }

        public override string ToString()
        {
            // Works from the serialized current string rather than _CurrentValue, so it gives a
            // summary even before the object has been loaded.
            if (string.IsNullOrWhiteSpace(CurrentValueStr))
                return null;

            var connectInfo =
                (AS2ConnectInfo)XmlConverter.XmlToClassObject(CurrentValueStr, typeof(AS2ConnectInfo));
            return connectInfo.ToString();
        }

        public override void SetCurrentValueFromDistinct(object value)
        {
            // Expects the distinct source to be another AS2 parameter; the base version casts to
            // ParameterInfoSingleValue instead.
            NewValue = ((ParameterInfoAS2ConnectInfo)value).NewValue;
        }
    }
}
