/*
 * Exception for queue failures, which can keep the underlying exception as its inner exception.
 */
namespace Selmerel.Core;

    public class MqException : CPException
    {
		public MqException(ErrorInfo error) : base(error) { }
		public MqException(string message) : base(message) { }
        public MqException(string message, Exception ex) : base(message, ex) { }
    }
