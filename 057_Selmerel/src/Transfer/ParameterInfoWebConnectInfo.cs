/*
 * Web connection parameter that compares values with IsSameConnection and adds the connection
 * object's own verification messages as errors. It is also the base of the FTP connection
 * parameter.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ParameterInfoWebConnectInfo : ParameterInfoComplex<WebConnectInfo>
    {
        public ParameterInfoWebConnectInfo()
        {
            DataType = DataType.WebInfo;
        }

        public override bool CurrentValueEquals(object value)
        {
            if (_CurrentValue == null || value == null) return false;

            return ((WebConnectInfo)_CurrentValue).IsSameConnection((WebConnectInfo) value);
        }

        /// <summary>
        /// A null current value yields false through the null-conditional and ?? false.
        /// </summary>
        protected override bool AreCurrentAndNewValuesSameImp()
        {
            return ((WebConnectInfo)_CurrentValue)?.IsSameConnection((WebConnectInfo)_NewValue) ?? false;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (_NewValue is WebConnectInfo newConnectInfo)
            {
                var messages = new VerificationContext();
                newConnectInfo.Verify(messages);

                foreach (var m in messages.Messages)
                {
                    verifier.AddMessage(name, m.Message, MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Deserializes CurrentValueStr afresh as WebConnectInfo on each call and prints that
        /// object rather than _CurrentValue.
        /// </summary>
        public override string ToString()
        {
            return ((WebConnectInfo)XmlConverter.XmlToClassObject(CurrentValueStr, typeof(WebConnectInfo))).ToString();
        }
        
        /// <summary>
        /// The source must be a ParameterInfoWebConnectInfo or a subclass, otherwise the cast
        /// throws.
        /// </summary>
        public override void SetCurrentValueFromDistinct(object value)
        {
            NewValue = ((ParameterInfoWebConnectInfo)value)._NewValue;
        }
    }
}
