
/*
 * Adds an optional lookup cache to a lookup processor. After base initialization, a cache
 * processor is created and initialized only when the transformation enables caching, and its
 * unhandled exceptions are re-raised by this processor. On close or terminate, the cache is closed
 * or terminated before the base processor.
 */
namespace Selmerel.Transfer
{
    internal abstract class CachedLookupProcessorBase : LookupProcessorBase
    {
        protected LookupCacheProcessor LookupCache;

        protected CachedLookupProcessorBase(
            DataflowRuntimeContext context, DataflowItemDataCachedLookupMap transformation) : base(context, transformation)
        {
        }

        protected DataflowItemDataCachedLookupMap Transformation
        {
            get { return (DataflowItemDataCachedLookupMap)base.Transformation; }
            set { base.Transformation = value; }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            InitializeCache();
        }

        protected virtual void InitializeCache()
        {
            if (Transformation.IsCaching)
            {
                LookupCache = new LookupCacheProcessor(Context, Transformation, null);
                // Forwarding keeps cache failures visible to whoever listens on this processor
                // rather than only on the inner cache.
                LookupCache.UnhandledException += (sender, info) => RaiseUnhandledException(info);
                LookupCache.Initialize();
            }
        }

        protected override void OnClose()
        {
            LookupCache?.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            LookupCache?.Terminate();
            base.OnTerminate();
        }
    }
}
