/*
 * Defines the exception hierarchy rooted at CPException, plus an ErrorInfo subtype that rebuilds
 * API errors. Constructors that take an inner exception first strip one AggregateException or
 * TargetInvocationException layer through RemoveWrappers, so the stored inner exception comes from
 * the real cause, and so does the message when a layer was removed. The ErrorInfo overloads turn a
 * recorded ErrorInfo chain back into live exceptions: ErrorInfo.BuildException walks
 * InnerErrorInfo, and each level becomes the inner exception of the level above. Only
 * CPException's own ErrorInfo constructors keep the record and use it for StackTrace and
 * AdditionalData.
 */
using System;
using System.Runtime.Serialization;
using Selmerel.Core;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.Core
{
    [Serializable]
    public class ActiveTenantRequiredException : CPException
    {
        public ActiveTenantRequiredException(string message) : base(message) { }
        public ActiveTenantRequiredException(string message, Exception innerException) : base(message, innerException) { }
    }

    [Serializable]
    public class AiAutoMapException : CPException
    {
        public AiAutoMapException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The message comes from the unwrapped cause when innerException is a wrapper. For
        /// example, ("Map failed", AggregateException[FormatException "bad column"]) gives message
        /// "bad column" with the FormatException as inner. A non-wrapper inner keeps "Map failed".
        /// </summary>
        public AiAutoMapException(string message, Exception innerException)
            : base(innerException.RemoveWrappers(message),
                innerException.RemoveWrappers())
        {
        }

        public AiAutoMapException(Exception innerException)
            : base(innerException.RemoveWrappers().Message,
                innerException.RemoveWrappers())
        {
        }

        /// <summary>
        /// Goes through the base constructor that takes a message and an inner exception, so unlike
        /// CPException(ErrorInfo) the record and its AdditionalData are not kept here. A null
        /// InnerErrorInfo gives a null inner exception.
        /// </summary>
        public AiAutoMapException(ErrorInfo errorInfo)
            : base(errorInfo.Message, errorInfo.InnerErrorInfo?.BuildException())
        {
        }

        public AiAutoMapException(ErrorInfo errorInfo, Exception innerException)
            : base(errorInfo.Message, innerException.RemoveWrappers())
        {
        }

        protected AiAutoMapException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// BuildException yields a SelmerelApiBadRequestException carrying Message and HelpLink, so a
    /// chain containing this record rebuilds that level as that exception type instead of a
    /// CPException.
    /// </summary>
    public class ApiExceptionErrorInfo : ErrorInfo
    {
        public ApiExceptionErrorInfo()
        {
            HelpLink = string.Empty;
        }

        public ApiExceptionErrorInfo(string message, string? helpLink = null)
            : base(message)
        {
            HelpLink = helpLink;
        }

        public override Exception BuildException()
        {
            return new SelmerelApiBadRequestException(Message)
            {
                HelpLink = HelpLink,
            };
        }
    }

    [Serializable]
    public class CloudException : CPException
    {
        public CloudException(string message)
            : base(message)
        {
        }

        public CloudException(string message, Exception innerException)
            : base(innerException.RemoveWrappers(message), innerException.RemoveWrappers())
        {
        }

        public CloudException(Exception innerException)
            : base(innerException.RemoveWrappers().Message, innerException.RemoveWrappers())
        {
        }

        /// <summary>
        /// Like the matching AiAutoMapException overload, this neither stores errorInfo nor copies
        /// its AdditionalData.
        /// </summary>
        public CloudException(ErrorInfo errorInfo)
            : base(errorInfo.Message, errorInfo.InnerErrorInfo?.BuildException())
        {
        }

        public CloudException(ErrorInfo errorInfo, Exception innerException)
            : base(errorInfo.Message, innerException.RemoveWrappers())
        {
        }

        protected CloudException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class CPException : Exception
    {
        /// <summary>
        /// Upper bound, in characters, that the AdditionalData setter keeps.
        /// </summary>
        public const int AdditionalDataMaxLength = 500000;
        private string _AdditionalData;

        private ErrorInfo _ErrorInfo;

        public CPException(string message)
            : base(message)
        {
        }

        public CPException(string message, Exception innerException)
            : base(innerException.RemoveWrappers(message), innerException.RemoveWrappers())
        {
        }

        public CPException(Exception innerException)
            : base(innerException.RemoveWrappers().Message, innerException.RemoveWrappers())
        {
        }

        /// <summary>
        /// Rebuilds the inner chain from errorInfo.InnerErrorInfo, which gives null when that is
        /// absent. It keeps errorInfo so that StackTrace reports the recorded trace.
        /// </summary>
        public CPException(ErrorInfo errorInfo)
            : base(errorInfo.Message, BuildException(errorInfo.InnerErrorInfo))
        {
            _ErrorInfo = errorInfo;
            AdditionalData = errorInfo.AdditionalData;
        }

        public CPException(ErrorInfo errorInfo, Exception innerException)
            : base(errorInfo.Message, innerException.RemoveWrappers())
        {
            _ErrorInfo = errorInfo;
            AdditionalData = errorInfo.AdditionalData;
        }

        protected CPException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Once a record is attached, its StackTrace is returned even when it is null, replacing
        /// the trace of this instance.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                if (_ErrorInfo != null)
                    return _ErrorInfo.StackTrace;

                return base.StackTrace;
            }
        }

        public string AdditionalData
        {
            get { return _AdditionalData; }
            // Null stays null; otherwise only the first 500000 characters are kept, so a
            // 600000-character value is stored as its first 500000.
            set
            {
                _AdditionalData = value == null
                    ? value
                    : value.Substring(0, Math.Min(AdditionalDataMaxLength, value.Length));
            }
        }

        public ErrorInfo ErrorInfo
        {
            get { return _ErrorInfo; }
            set { _ErrorInfo = value; }
        }

        /// <summary>
        /// Lets the ErrorInfo constructor pass a missing InnerErrorInfo through as a null inner
        /// exception.
        /// </summary>
        private static Exception BuildException(ErrorInfo errorInfo)
        {
            if (errorInfo == null)
                return null;

            return errorInfo.BuildException();
        }
    }
}
