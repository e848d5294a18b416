/*
 * Relays a request to close the progress form from any publisher to every subscriber; publishing
 * without subscribers does nothing.
 */
namespace Selmerel.Core
{
    public static class ProgressFormClosingEventController
    {
        public static event Action? CloseFormRequested;

        public static void PublishCloseFormRequest()
        {
            CloseFormRequested?.Invoke();
        }
    }
}
