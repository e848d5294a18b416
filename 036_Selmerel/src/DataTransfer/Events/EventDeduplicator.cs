/*
 * Tells whether an event's data hash has already been seen within a fixed time window, so that
 * repeats can be dropped. Each new hash stores its expiry time, and a timer removes expired
 * entries so the map does not keep growing. Disposing the object stops the timer.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Selmerel.Events;

namespace Selmerel.DataTransfer.Events
{
    public class EventDeduplicator : IDisposable
    {
        readonly ConcurrentDictionary<int, DateTime> _seen = new();
        readonly TimeSpan _window;
        readonly Timer _cleanup;

        public EventDeduplicator(TimeSpan window, TimeSpan? cleanupInterval = null)
        {
            _window = window;

            _cleanup = new Timer(
                _ => Cleanup(),
                null,
                cleanupInterval ?? TimeSpan.FromMinutes(1),
                cleanupInterval ?? TimeSpan.FromMinutes(1));
        }

        public bool IsDuplicate(BaseEvent e)
        {
            var hash = e.GetEventsDataHash();
            // A zero hash means no hash: such events are never reported as duplicates and are
            // never recorded.
            if (hash == 0)
                return false;

            var now = DateTime.UtcNow;

            // A repeat does not extend the expiry, so the window runs from the first sighting.
            // With a 5s window, a hash seen at 0s is a duplicate at 3s but new again at 6s, which
            // restarts the window.
            if (_seen.TryGetValue(hash, out var expiresAt) && expiresAt > now)
                return true;

            _seen[hash] = now.Add(_window);
            return false;
        }

        void Cleanup()
        {
            var now = DateTime.UtcNow;

            foreach (var (key, exp) in _seen)
            {
                if (exp <= now)
                    _seen.TryRemove(key, out _);
            }
        }

        public void Dispose()
        {
            _cleanup.Dispose();
        }
    }
}
