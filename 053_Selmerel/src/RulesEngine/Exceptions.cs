/*
 * Declares the rules engine's exception types, each a LangException or CPException carrying an
 * extra payload: a compiler error collection, an abort's action name, or an ErrorDetail. It also
 * defines two plain holders for error data.
 */
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using Antlr4.Runtime;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    [Serializable]
    public class CPDataException : LangException
    {
        public CPDataException(string message) : base(message)
        {
        }

        public CPDataException(string message, Exception exception) : base(message, exception)
        {
        }
    }

    [Serializable]
    public class CPAssemblyCompileErrorException : LangException
    {
        public CPAssemblyCompileErrorException(string message)
            : base(message)
        {
        }

        public CPAssemblyCompileErrorException(string message, CompilerErrorCollection errors)
            : base(message)
        {
            // Only this constructor sets Errors; the one-argument form leaves it null.
            Errors = errors;
        }

        public CompilerErrorCollection Errors { get; }
    }


    [Serializable]
    public class CPAbortRequestedException : CPException
    {
        public CPAbortRequestedException(string errorMessage) : base(errorMessage)
        {
        }

        public CPAbortRequestedException(string message, Exception except) : base(message, except)
        {
        }

        /// <summary>
        /// Lets the exception be rebuilt from SerializationInfo; ActionName is not restored by this
        /// constructor.
        /// </summary>
        public CPAbortRequestedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public string ActionName { get; set; }
    }

    [Serializable]
    public class CPExceptionDetail : LangException
    {
        /// <summary>
        /// The message is read from errorDetail before the body runs, so a null errorDetail throws
        /// NullReferenceException instead of building this exception.
        /// </summary>
        public CPExceptionDetail(ErrorDetail errorDetail) : base(errorDetail.ErrorMessage)
        {
            ExceptionErrorDetail = errorDetail;
        }

        public ErrorDetail ExceptionErrorDetail { get; set; }
    }

    public class ExceptionInfo
    {
        public int Line { get; set; }
        public int Column { get; set; }
        /// <summary>
        /// Pairs an ANTLR recognition error with the line and column reported for it.
        /// </summary>
        public RecognitionException Exception { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ErrorDetail
    {
        public string ErrorMessage { get; set; }
        public string DetailMessage { get; set; }
        public CompileErrorType ErrorType { get; set; }
    }
}
