/*
 * Abstracts the clock, giving local time or a SQL-quoted timestamp string.
 */
using System;

namespace Selmerel.Scheduler
{
  public interface ICurrentTimeProvider
  {
    DateTime GetCurrentTime();
    string GetCurrentTimeDatabaseString();    
  }
}
