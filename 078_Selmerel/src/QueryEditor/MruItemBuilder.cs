/*
 * Builds the recent-file submenus of the main File menu, with one popup per entry of
 * IdeManager.FileMruTags. RefreshMrus removes the old items from the bar manager and clears the
 * link collection before rebuilding, so repeated refreshes do not leave duplicates. The private
 * AddMruItems adds a popup only when its list has items, and it marks the first popup added in
 * each refresh as the start of a group through the shared _FirstMRU flag. The list overloads turn
 * at most ten MruItem entries into open commands with numbered mnemonics and shortened display
 * paths.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selmerel.QueryEditor;

internal class MruItemBuilder : ToolBarBuilderBase
{
    /// <summary>
    /// Set by RefreshMrus and cleared once the first non-empty MRU popup has been added, so only
    /// that popup starts a group.
    /// </summary>
    private bool _FirstMRU;

    public void RefreshMrus(ISelmerelBarExpanderButtonCommand menu)
    {
        menu.CommandLinks
            .ForEach(e => (IdeManager.BarManager as Selmerel.IDE.WPF.WPFBarManager).RemoveMenuItem(e.CommandCore.FullName, "Main.File"));

        (IdeManager.BarManager as Selmerel.IDE.WPF.WPFBarManager).RemoveMenuItem("File.Exit", "Main.File");

        menu.CommandLinks.Clear();

        _FirstMRU = true;
        foreach (var kp in IdeManager.FileMruTags)
        {
            AddMruItems(menu.CommandLinks, kp);
        }
    }

    /// <summary>
    /// Shortens a path to at most cchMax characters by keeping its head and tail around "...". With
    /// cchMax 40 and a 60-character path, half is (40-3)/2 = 18, giving 18 + 3 + 18 = 39
    /// characters. Paths that already fit are copied unchanged. When cchMax is 4 or less, half is 0
    /// and the output is just "...". It returns false for an empty path or a non-positive limit,
    /// and GetShortDisplayName then returns the original name.
    /// </summary>
    private static bool PathCompactPathEx(StringBuilder pszOut, string pszPath, int cchMax, int reserved)
    {
        if (string.IsNullOrEmpty(pszPath) || cchMax <= 0)
            return false;

        if (pszPath.Length <= cchMax)
        {
            pszOut.Clear();
            pszOut.Append(pszPath);
            return true;
        }

        var ellipsis = "...";
        var half = (cchMax - ellipsis.Length) / 2;
        if (half <= 0)
        {
            pszOut.Clear();
            pszOut.Append(ellipsis);
            return true;
        }

        var compacted = pszPath.Substring(0, half) + ellipsis + pszPath.Substring(pszPath.Length - half);
        pszOut.Clear();
        pszOut.Append(compacted);
        return true;
    }

    private string GetShortDisplayName(string longName, int maxLen)
    {
        var shortName = new StringBuilder(maxLen + maxLen + 2);
        if (PathCompactPathEx(shortName, longName, maxLen, 0))
        {
            return shortName.ToString();
        }
        return longName;
    }

    private void AddMruItems(ISelmerelBarCommandLinkCollection commands, FileMruInfo mruInfo)
    {
        var mruTopName = string.Format(Localizable.Strings.RecentP0, mruInfo.MruTag);
        // The lookup key is MruRealText when it is set and MruTag otherwise, with "&" mnemonic
        // markers removed.
        var listItems = DefaultManager.GetFileMruList((mruInfo.MruRealText ?? mruInfo.MruTag).Replace("&", ""))
                .ToArray();

        // no need to add MRUs with no items.
        if (listItems.Length == 0) return;
        var cmd = new ToolBarPopupButtonCommand("FileMru", mruTopName);
        if (!string.IsNullOrEmpty(mruInfo.Image))
            cmd.Image = IconManager.ResizeImage(IconManager.GetImage(mruInfo.Image), 15, 15);

        AddMruItems(cmd.DefaultCommandLinks, listItems);
        var link = cmd.CreateCommandLink();
        if (_FirstMRU) 
            link.BeginAGroup = true;
        _FirstMRU        = false;

        // The "&Transfers" popup always goes to the top of the list, and the others keep their
        // order of arrival.
        if (mruInfo.MruTag == "&Transfers")
            commands.Insert(0, link);
        else
            commands.Add(link);
    }

    /// <summary>
    /// Replaces the contents of links with the MRU list stored under mruTag.
    /// </summary>
    public void AddMruItems(ISelmerelBarCommandLinkCollection links, string mruTag, Type commandType = null)
    {
        links.Clear();
        var fileList = DefaultManager.GetFileMruList(mruTag);
        AddMruItems(links, fileList, commandType);
    }

    private void AddMruItems(ISelmerelBarCommandLinkCollection links, IEnumerable<MruItem> itemNames,
        Type commandType = null)
    {
        // count is incremented before each item is used, so items are numbered 1 to 10 and an
        // eleventh item stops the loop.
        var count = 0;
        foreach (var item in itemNames)
        {
            if (count++ >= 10)
            {
                break;
            }
            
            // With no commandType, a QueryEditorCommandFileOpenMru is created. A custom type must
            // implement IFileOpenMruCommand and have a parameterless constructor. Only the default
            // command type receives the item's DbInfo.
            var          q    = commandType == null ? new QueryEditorCommandFileOpenMru() : (IFileOpenMruCommand) Activator.CreateInstance(commandType);
            var          fmfc = q as QueryEditorCommandFileOpenMru;
            if (fmfc != null) fmfc.DbInfo = item.DbInfo;
            q.FilePath    = item.Name;
            q.ProjectPath = item.AdditionalInfo;

            // Items 1 to 9 get "&1" to "&9" as their access key. The tenth gets "1&0", so its key
            // is 0.
            var digitText = count == 10 ? "1&0" : $"&{count}";
            q.Descriptor = new LocalizableCommand
            {
                MenuItemText = digitText + ". " + GetShortDisplayName(item.Name, 40)
            };
            (q as CommandBaseWPF).TooltipText = GetShortDisplayName(item.Name, 100) ?? "";

            var link = MakeLink(q);
            links.Add(link);
        }
    }
}
