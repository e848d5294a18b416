using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Raises Validation errors to designated inbox messages
    /// </summary>
    public interface IRaisePropertyValidationError
    {
        /// <summary>
        /// Raised once per reported problem with the parameter name and message.
        /// </summary>
        event ValidationEventHandler ValidationEvent;

        /// <summary>
        /// Fires ValidationEvent for the named parameter.
        /// </summary>
        void RaiseValidationEvent(string parameterName, string message);

        /// <summary>
        /// Handler shape carrying the failing parameter name and the message.
        /// </summary>
        delegate void ValidationEventHandler(string parameterName, string message);
    }
}
