/*
 * Builds the list of firmware files named by a group's index file and hands them out for download
 * one at a time, finding items again by URL when a download ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Maui.Storage;
using Microsoft.Maui.Networking;

namespace JaldaLin;

public class DownloadsQueue : List<DownloadItem>
{
    public static DownloadsQueue FromIndexFileContent(FirmwareType type, string content, string prefix = null)
    {
        var result = new DownloadsQueue();
        var list = IndexTxtParser
            .Parse(content, type)
            .Select(source => new DownloadItem(source))
            .ToList();
        foreach (var item in list)
        {
            // Files already present start as Downloaded, so TakeItemsToDownload never offers them.
            if (ProductRepository.FirmwareExists(item.Source)) // downloaded is equal exists
            {
                item.State = DownloadItem.States.Downloaded;
            }
            // get download url and path regardless of downloaded
            item.Url = DownloadHelper.GetUrl(item.Source.Type, item.Source.Value, prefix);
            item.DestinationPath = DownloadHelper.GetDestinationPath(item.Source);
            result.Add(item);
        }
        return result;
    }


    public IEnumerable<DownloadItem> TakeItemsToDownload()
    {
        var limit = !SystemInfo.Current.IsForeground && SystemInfo.Current.IsIOS ? 1 : int.MaxValue;
        // The limit is fixed at one, so each call yields at most the first waiting item in list
        // order.
        limit = 1;
        return this
          .Where(x => x.State == DownloadItem.States.None)
          .Take(limit)
          .ToList();
    }

    public DownloadItem GetItemByUrl(string url)
    {
        // Matches the URL exactly and returns the first hit, or null when no item has it.
        var result = this.FirstOrDefault(item => url.Equals(item.Url));
        if (result == null)
        {
            System.Diagnostics.Debugger.Break();
        }
        return result;
    }
}
