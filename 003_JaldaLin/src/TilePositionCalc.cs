/*
 * Places tiles on paged grids, where a position is either packed (page in the high bits, slot in
 * the low 16) or linear (page * cellsCount + slot). ArrangeItems makes room at a slot by shifting
 * the items after it up one position. An item whose PagePosition is 0 after the shift goes to
 * GetThrownTilePosition, which finds a free slot on another page and, when that page is full,
 * shifts items a whole page and calls pageFullHandler.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace JaldaLin
{

  public static class TilePositionCalc
  {
    public static int GetPosition(int page, int position)
    {
      // Page 2, slot 5 packs to 0x20005; GetPage and GetPositionOnPage undo it.
      return (page << 16) | position;
    }

    public static int GetPage(int position)
    {
      return position >> 16;
    }

    public static int GetPositionOnPage(int position)
    {
      return position & 0xffff;
    }

    public static int GetTilePosition(int page, int pagePosition, int cellsCount)
    {
      // With 12 cells, page 2 slot 5 gives 29.
      return page * cellsCount + pagePosition;
    }

    public static void ArrangeItems(IEnumerable<ITileItem> items, int pagePosition, int page, int lastPage, int cellsCount)
    {
      if (!items.Any(x => x.PagePosition == pagePosition && x.Page == page))
        return;
      // Items with TilePosition -1 are skipped; the rest from the slot onward, including all later
      // pages, are visited in page-then-slot order.
      var sorted = items.Where(x => x.TilePosition != -1)
        .Where(x => x.Page == page && x.PagePosition >= pagePosition || x.Page > page)
        .OrderBy(x => x.Page)
        .ThenBy(x => x.PagePosition)
        .ToList();
      foreach (var x in sorted)
      {
        x.TilePosition++;
        if (x.PagePosition == 0)
        {
          var prevPage  = x.Page;
          var nextPage = x.Page - 2;
          if (nextPage < 0)
            nextPage = items.Max(xx => xx.Page);

          x.TilePosition = GetThrownTilePosition(items.Except(new [] { x }), true, prevPage, nextPage, lastPage, cellsCount);
          break; 
        }
        var next = sorted.ElementAtOrDefault(sorted.IndexOf(x) + 1);
        if (next == null)
          break;
        // Shifting goes on only while the next item reports the same PagePosition as the one just
        // moved.
        if (next.PagePosition != x.PagePosition)
          break;
      }
    }

    public static int GetThrownTilePosition(IEnumerable<ITileItem> items, bool toRight, int nextPage, int prevPage, int lastPage, int cellsCount, Action pageFullHandler = null)
    {
      int result = 0;
      // The page after prevPage, wrapping to 0 when prevPage is the last page.
      int wrappedPrevPage = prevPage == lastPage ? 0 : prevPage + 1;
      int pos = 0;
      if (toRight)
      {
        if (nextPage == 0)
        {
          if(pageFullHandler != null)
            pageFullHandler();
          return GetTilePosition(wrappedPrevPage + 1, 0, cellsCount);
        }
        var itemsOnTargetPage =  items.Where(x => x.Page == nextPage);
        int newTilePosition;
        pos = 0;
        newTilePosition = GetTilePosition(nextPage, pos, cellsCount);
        // Scans up from slot 0 for a TilePosition no item on that page holds; with 12 cells and
        // page 1 full (12 to 23), it stops at 24 with pos 12, which the overflow step below
        // handles.
        while (itemsOnTargetPage.Any(x => x.TilePosition == newTilePosition))
        {
          pos++;
          newTilePosition = GetTilePosition(nextPage, pos, cellsCount);
        }
        result = newTilePosition;
      }
      else
      {
        if (wrappedPrevPage == 0)
        {
          if(pageFullHandler != null)
            pageFullHandler();
          
          
          // At the last page the item takes the last slot of page 0, e.g. 11 for 12 cells, and
          // every other item moves one page on.
          var res = GetTilePosition(0, cellsCount - 1, cellsCount);
          foreach (var x in items)
            x.TilePosition += cellsCount;
          return res;
        }

        var itemsOnPrevPage = items.Where(x => x.Page == prevPage);
        int newTilePosition;
        pos = cellsCount - 1;
        newTilePosition = GetTilePosition(prevPage, pos, cellsCount);
        while (itemsOnPrevPage.Any(x => x.TilePosition == newTilePosition))
        {
          pos--;
          newTilePosition = GetTilePosition(prevPage, pos, cellsCount);
        }
        result = newTilePosition;
      }

      if (pos < 0)
      {
        if(pageFullHandler != null)
          pageFullHandler();
        int page = prevPage + 1;
        result = GetTilePosition(page, cellsCount - 1, cellsCount);
        var itemsForOneNextPage =  items.Where(x => x.Page >= page);
        if (wrappedPrevPage == 0)
        {
          result = GetTilePosition(0, cellsCount - 1, cellsCount);
          itemsForOneNextPage = items;
        }
        foreach (var x in itemsForOneNextPage)
        {
          x.TilePosition += cellsCount;
        }
      }

      // The target page was full, so the item takes its first slot and every item from there on
      // moves one page later.
      if (pos > cellsCount - 1)
      {
        if(pageFullHandler != null)
          pageFullHandler();
        
        result = GetTilePosition(nextPage, 0, cellsCount);
        foreach (var x in items.Where(x => x.TilePosition >= result))
          x.TilePosition += cellsCount;
      }
      return result;
    }
  }
}
