/*
 * Holds one rule expression's source text and the delegate that evaluates it, along with a status
 * and the interpreter context it was prepared under. A NetInterpreter prepares it in one of two
 * ways: Compile only parses and type checks it to record ReturnType and ContextString, while
 * Initialize asks the interpreter's Generate2 for the Runtime delegate. Run calls that delegate.
 * It rejects an expression whose status is still Unknown, turns a zero double or decimal into an
 * int zero, and wraps failures in LangException.
 */
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Newtonsoft.Json;

namespace Selmerel.RulesEngine
{
    [Serializable]
    public class Expression : IExpression
    {
        public string ClassName { get; set; }
        private ExpressionStatus _Status;
        private string _ContextString = string.Empty;
        public string ErrorMessage;
        public bool IsInterpolated { get; set; }
        public Expression(string text, bool isInterpolated = false)
        {
            Text = text;
            IsInterpolated = isInterpolated;
        }

        public Expression()
        {
        }

        public System.Linq.Expressions.Expression MsExpression;
        public Func<IRuntimeInterpreter, object> Runtime;

        public ExpressionStatus Status
        {
            get => _Status;
            set => _Status = value;
        }

        public string ContextString
        {
            get { return _ContextString; }
            set { _ContextString = value; }
        }

        public void Compile(IInterpreter interpreter)
        {
            // Status stays Loading if the interpreter throws below, because the success value is
            // set only after every step returns.
            _Status = ExpressionStatus.Loading;
            interpreter.Compile(Text);
            ReturnType = interpreter.GetReturnType(Text);
            _ContextString = interpreter.ContextString;
            _Status = ExpressionStatus.CompiledSuccessfully;
        }

        public string Text { get; }

        public object Run(IRuntimeInterpreter interpreter)
        {
            if (Status == ExpressionStatus.Unknown)
            {
                throw new LangException(string.Format(Localizable.Messages.ExpressionP0WasNotInitializedSuccessfully.Text, Text));
            }

            try
            {
                var result = Runtime(interpreter);
                // A zero of either floating type comes back as a boxed int 0, so 0.0, -0.0 and
                // 0.00m all return 0 of type Int32, while 1.5 is returned unchanged.
                if (result is double doubleResult && doubleResult == 0 ||
                    result is decimal decimalResult && Math.Sign(decimalResult) == 0)
                {
                    return 0;
                }

                return result;
            }
            catch (CPAbortRequestedException)
            {
                // An abort request passes through unwrapped, so callers can tell it apart from an
                // evaluation error.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure keeps its message and becomes the inner exception of a
                // LangException.
                throw new LangException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Newtonsoft.Json leaves this Type out of serialized output.
        /// </summary>
        [JsonIgnore]
        public Type ReturnType { get; set; }

        public void Initialize(NetInterpreter interpreter)
        {
            try
            {
                ContextString = interpreter.ContextString;
                Runtime = interpreter.Generate2(Text, IsInterpolated);
                Status = ExpressionStatus.CompiledSuccessfully;
            }
            catch (Exception e)
            {
                // On failure the message is kept in ErrorMessage and Status is set to Loading
                // instead of CompiledSuccessfully before the exception is rethrown as a
                // LangException.
                Status = ExpressionStatus.Loading;
                ErrorMessage = e.Message;
                throw new LangException(e.Message, e);
            }
        }

        [Conditional("DEBUG")]
        private void DebugGenerate(NetInterpreter interpreter)
        {
        }

        [Conditional("DEBUG")]
        private void CheckContext(string expressionContext, string interpreterContext)
        {
            // Expression(s) should not be compiled on any interpreter context other than the one they were generated for
            if (expressionContext != interpreterContext)
            {
                throw new LangException(string.Format(Localizable.Messages.InternalError_ExpressionP0WasCompiledWithContextP1AndIsBeingRunWithADifferentContextP2.Text, Text, expressionContext, interpreterContext));
            }
        }
    }
}
