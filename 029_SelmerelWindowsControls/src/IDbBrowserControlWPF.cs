/*
 * Read-only contract for a database browser: the entity node list, the database info, and the
 * selected table, view, column, index, foreign key, table structure or cache info. The Index alias
 * avoids a clash with System.Index, since System is imported too.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Index = Selmerel.Core.Index;

namespace Selmerel.WindowsControls
{
	public interface IDbBrowserControlWPF
	{
        List<TreeViewNodeViewModel> EntityNodeCollection { get; }

        ForeignKey SelectedForeignKey { get; }

	    TableInfo SelectedTable { get; }

	    Table SelectedTableStructure { get; }

        TableColumn SelectedColumn { get; }

        TableInfo SelectedView { get; }

        Index SelectedIndex { get; }

        DatabaseInfo DbInfo { get; }

        EntityCacheInfo SelectedCacheInfo { get; }
	}
}
