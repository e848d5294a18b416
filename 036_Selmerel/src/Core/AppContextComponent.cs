/*
 * Base component whose Pulse calls the overridable OnPulse hook and logs any exception through the
 * context instead of letting it propagate.
 */
namespace Selmerel.Core
{
    public class AppContextComponent : IAppContextComponent
    {
        public void Pulse()
        {
            try
            {
                OnPulse();
            }
            catch (Exception ex)
            {
                JaldaLinContext.LogErrorEvent(new ErrorInfo(ex), false);
            }
        }

        protected virtual void OnPulse()
        {

        }
    }
}
