/*
 * Debugger proxy for a DbLayout that adds its primary key fields and reader and writer options to
 * what the base layout view shows.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Selmerel.Transfer;

public class DbLayoutDebugView : BaseLayoutDebugView
{
    public DbLayoutDebugView(DbLayout layout) : base(layout)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DbLayout DbLayout => (DbLayout)BaseLayout;

    public IEnumerable<DbLayoutField> PrimaryKeyFields => DbLayout.PrimaryKeyFields;

    public DbReaderOptions DbReaderOptions => DbLayout.ReaderOptions;
    public DbWriterOptions DbWriterOptions => DbLayout.WriterOptions;
}
