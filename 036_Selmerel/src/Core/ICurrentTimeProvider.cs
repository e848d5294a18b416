/*
 * Supplies the current time, either as a DateTime or with its offset.
 */
using System;

namespace Selmerel.Core
{
    public interface ICurrentTimeProvider
    {
        DateTime GetCurrentTime();
        DateTimeOffset GetCurrentTimeWithOffset();
    }
}
