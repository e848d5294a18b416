/*
 * Lazily creates one IdeManagerWpf behind the IIdeManager interface on the first read of Instance.
 */
namespace Selmerel.IDE;
public static class IdeManager
{
    public const string NewMenuExpanderCommand = "File.NewObjectExpander";
    private const string BaseModule = nameof(BaseModule);

    private static IIdeManager _Instance;
    
    public static IIdeManager Instance
    {
        get
        {
            if (_Instance != null) return _Instance;

            // The lock plus ??= ensures that two threads which both saw null still create only one
            // instance.
            lock (_Locker)
            {
                _Instance ??= new IdeManagerWpf();
            }

            return _Instance;
        }
    }

    private static readonly object _Locker = new object();
}
