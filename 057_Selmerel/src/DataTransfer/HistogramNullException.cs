using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

/// <summary>
/// Exception that indicates histogram plotter entity failed to execute due to empty model.
/// </summary>
public class HistogramNullException : CPException
{
    /// <summary>
    /// Initializes new instance of <see cref="HistogramNullException" /> class.
    /// </summary>
    public HistogramNullException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes new instance of <see cref="HistogramNullException" /> class.
    /// </summary>
    public HistogramNullException(string message, Exception inner) : base(message, inner)
    {
    }
}
