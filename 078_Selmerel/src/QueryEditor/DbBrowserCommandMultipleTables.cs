/*
 * Abstract middle layer for commands that work on several tables. It declares no members, so
 * subclasses get DbBrowserCommandBase behaviour as is.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Dataprep;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.BaseControls.IDE;
using System.Windows;

namespace Selmerel.QueryEditor;

internal abstract class DbBrowserCommandMultipleTables : DbBrowserCommandBase
{
    
}
