/*
 * Declares a pane that can add or remove a tree, and a tree that refreshes itself or its view from
 * named connection entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.BaseControls.IDE;

public interface IDataSourcePane
{
void AddTree();

void RemoveTree();
}

public interface IDataSourceTree
{
Task RefreshViewAsync(IDictionary<string, FtpConnectInfo> infoList);

Task RefreshAsync(bool isRefreshFromToolbar = false);
}
