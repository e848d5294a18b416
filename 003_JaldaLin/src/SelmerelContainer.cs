/*
 * Keeps one static service provider behind a static instance; Setup2 must run first, and Resolve
 * yields null when there is no provider or no matching service.
 */
using System;

namespace JaldaLin
{
    public class SelmerelContainer: ISelmerelContainer
    {
        static IServiceProvider _provider;

        public static ISelmerelContainer Current { get; private set; }

        public static void Setup2(IServiceProvider provider)
        {
            Current = new SelmerelContainer();
            _provider = provider;
        }

        public T Resolve<T>() where T : class => _provider?.GetService(typeof(T)) as T;
    }
}
