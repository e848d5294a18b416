/*
 * Defines a small metrics abstraction: factory methods build gauges, counters and histograms by
 * name and description. Callers then update them through narrow interfaces, optionally choosing a
 * label series per call.
 */
namespace Selmerel.Services.MetricsServices
{
    public interface IMetricsService
    {
        IGauge CreateGauge(string name, string description, string[]? labelNames = null, double[]? buckets = null);
        ICounter CreateCounter(string name, string description, string[]? labelNames = null);
        IHistogram CreateHistogram(string name, string description, string[]? labelNames = null, double[]? buckets = null);
    }

    public interface IGauge
    {
        /// <summary>
        /// Labels are label values, given in the same order as the labelNames used at creation. An
        /// empty list targets the unlabelled series.
        /// </summary>
        void Set(double value, params string[] labels);
        void Inc(double increment = 1, params string[] labels);
        void Dec(double decrement = 1, params string[] labels);
    }

    public interface ICounter
    {
        void Inc(double increment = 1, params string[] labels);
    }

    public interface IHistogram
    {
        void Observe(double value, params string[] labels);
    }
}
