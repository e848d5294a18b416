using System;
using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// The base result of a command. It reports success unless ErrorInfo or ResponseType marks an
    /// error.
    /// </summary>
    [Serializable]
    public class Response
    {
        // Called on Rest API. Should not be called on server.
        // Takes effect whenever the CommandResponseType is Error and return's the Httpcode enum.
        public virtual HttpResponseCode HttpCode
        {
            // A successful response always reports AOk, whatever code was stored, so a code set
            // before an error exists is ignored until ResponseType changes.
            get
            {
                if (ResponseType == CommandResponseType.Success)
                    return HttpResponseCode.AOk;

                return _httpCode;
            }

            set => _httpCode = value;
        }

        public CommandResponseType ResponseType { get; set; } = CommandResponseType.Success;

        private HttpResponseCode _httpCode = HttpResponseCode.AOk;

        private ErrorInfo _errorInfo;

        public ErrorInfo ErrorInfo
        {
            get => _errorInfo;

            set
            {
                _errorInfo = value;

                // Assigning a non-null ErrorInfo switches a successful response to Error. Clearing
                // it to null does not switch it back.
                if (value is not null && ResponseType == CommandResponseType.Success)
                {
                    ResponseType = CommandResponseType.Error;
                }
            }
        }

        /// <summary>
        /// It throws an exception when the response contains a server error.
        /// </summary>
        public void HandleServerErrorResponse()
        {
            // Any non-null ErrorInfo throws, whatever ResponseType says.
            if (this.ErrorInfo is not null)
                throw new ServerException(this.ErrorInfo);
        }
    }

    /// <summary>
    /// Result is meaningful only when the response did not fail.
    /// </summary>
    [Serializable]
    public class Response<T> : Response
    {
        public T Result { get; set; }
    }
}
