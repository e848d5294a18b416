
/*
 * Touch contracts: a source installs an IGlobalTouchHandler, which answers per point whether it
 * should receive a touch and takes touch phases with coordinates. IMainPagePlayer opens a URL.
 */
namespace JaldaLin
{
    public interface IGlobalTouchSource
    {
        void SetGlobalTouchHandler(IGlobalTouchHandler handler);
    }

    public interface IGlobalTouchHandler
    {
        bool GlobalTouchShouldReceive(double x, double y);
        void GlobalTouchHandler(TouchActionType type, double x, double y);
    }

    public enum TouchActionType
    {
        Pressed,
        Moved,
        Released,
        Cancelled
    }

    public interface IMainPagePlayer
    {
        void OpenUrl(string url);
    }
}
