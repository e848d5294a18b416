/*
 * Holds a dynamic map's settings and checks them during dataflow verification, where a conditional
 * map must have a start or an end condition expression.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DynamicMapProperties
    {
        public DynamicMapType DynamicMapType { get; set; }
        public string StartConditionExpression { get; set; }
        public string EndConditionExpression { get; set; }
        public bool ApplyToFirstMatchOnly { get; set; }

        public DynamicFieldMapRoleEnd Role { get; set; }

        internal void Verify(DataflowVerifier verifier)
        {
            if (DynamicMapType == DynamicMapType.Conditional)
            {
                // Either condition alone is enough; a message is added only when both are null or
                // empty, and other map types are not checked at all.
                if (string.IsNullOrEmpty(StartConditionExpression) && string.IsNullOrEmpty(EndConditionExpression))
                {
                    verifier.AddMessage(ToString(),
                        string.Format(Localizable.Messages.StartOrEndConditionMissing.Text));
                }
            }
        }
    }
}
