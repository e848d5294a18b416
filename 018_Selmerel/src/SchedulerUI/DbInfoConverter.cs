using System;
using Selmerel.Core;

namespace Selmerel.SchedulerUI
{
    /// <summary>
    /// Converter for DatabaseInfo parameter values, for display.
    /// </summary>
    public class DbInfoConverter : BaseConverter
    {
        public override Type DataType => typeof(DatabaseInfo);
    }
}
