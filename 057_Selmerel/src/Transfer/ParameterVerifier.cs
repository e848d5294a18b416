using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Checks that a parameter string compiles as interpolated text against the context's
    /// interpreter, and adds an error for its action to the verifier when it does not.
    /// </summary>
    public class ParameterVerifier
    {
        private readonly ParameterContext _Context;
        private readonly DocumentVerifier _Verifier;

        public ParameterVerifier(ParameterContext context, DocumentVerifier verifier)
        {
            _Context = context;
            _Verifier = verifier;
        }

        public void Verify(ParameterInfo info)
        {
            if (string.IsNullOrWhiteSpace(info?.ParameterStr)) return;

            // Without a compiling interpreter there is nothing to check the text against.
            if (_Context?.Interpreter is not NetInterpreter interpreter) return;

            var error = interpreter.GetCompileError(info.ParameterStr, true);
            if (error == null) return;

            _Verifier.AddError(info.ActionName,
                string.IsNullOrEmpty(info.ParameterName) ? error : info.ParameterName + ": " + error);
        }
    }
}
