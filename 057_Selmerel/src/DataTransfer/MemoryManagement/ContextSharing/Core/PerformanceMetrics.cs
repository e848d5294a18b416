/*
 * In-memory counters and timing lists keyed by name, each dictionary guarded by its own lock.
 * StartTimer returns a scope whose Dispose records the elapsed time, so callers wrap the measured
 * work in a using statement.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core;

public class PerformanceMetrics
{
    private readonly Dictionary<string, long> _counters = new();
    private readonly Dictionary<string, List<TimeSpan>> _timings = new();

    public void IncrementCounter(string name, int amount = 1)
    {
        lock (_counters)
        {
            // A missing name starts at 0; for example, two calls with the default amount leave the
            // counter at 2.
            _counters[name] = _counters.GetValueOrDefault(name, 0) + amount;
        }
    }
    public IDisposable StartTimer(string name)
    {
        return new TimerScope(name, this);
    }
    public void RecordTiming(string name, TimeSpan duration)
    {
        lock (_timings)
        {
            if (!_timings.ContainsKey(name))
                _timings[name] = new List<TimeSpan>();
            
            // At 1000 entries each new timing drops the oldest, so the 1001st add removes index 0.
            _timings[name].Add(duration);
            
            // Keep only last 1000 measurements
            if (_timings[name].Count > 1000)
                _timings[name].RemoveAt(0);
        }
    }
    private class TimerScope : IDisposable
    {
        private readonly string _name;
        private readonly PerformanceMetrics _metrics;
        private readonly DateTime _start;

        public TimerScope(string name, PerformanceMetrics metrics)
        {
            _name = name;
            _metrics = metrics;
            // Wall-clock UTC time, read when the scope is created.
            _start = DateTime.UtcNow;
        }

        public void Dispose()
        {
            var elapsed = DateTime.UtcNow - _start;
            _metrics.RecordTiming(_name, elapsed);
        }
    }
}
