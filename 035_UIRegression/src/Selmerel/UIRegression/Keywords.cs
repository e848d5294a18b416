using System.Reflection;
using System.Runtime.ExceptionServices;
using Selmerel.UIRegression.Localization;
using Selmerel.UIRegression.UIOperations;

namespace Selmerel.UIRegression
{
    /// <summary>
    /// Replays a recorded event: the public ControlOperations method named by the event is called
    /// with the control, and with the event's input value when the method takes a second parameter.
    /// </summary>
    internal class Keywords
    {
        private readonly ControlOperations _controlOperations = new ControlOperations();

        public void CallMethod(string methodName, ControlProperties control, string inputValue)
        {
            var method = typeof(ControlOperations).GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            var parameters = method.GetParameters().Length == 1 ? new object[] { control } : new object[] { control, inputValue };
            try
            {
                method.Invoke(_controlOperations, parameters);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // The operation's own exception is logged and rethrown, so callers see why the
                // control action failed rather than the reflection wrapper.
                Log.Error(LocMessages.TargetInvocationExceptionInnerException.Text, ex.InnerException);
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}
