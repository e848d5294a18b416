using System;

namespace JaldaLin
{
    /// <summary>
    /// Thrown by a transport step that failed; the transport reports Type and Description as a
    /// ControllerError.
    /// </summary>
    public class ControllerException : Exception
    {
        public ControllerErrorType Type { get; }
        public string Description { get; }

        public ControllerException(ControllerErrorType type, string description = null)
            : base(description ?? type.ToString())
        {
            Type = type;
            Description = description;
        }
    }
}
