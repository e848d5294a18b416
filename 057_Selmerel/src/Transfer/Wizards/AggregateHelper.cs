/*
 * Supplies helpers for a wizard. One builds a date-dimension flow item from a granularity template
 * name, one maps aggregate types to map-function types, and one looks up DwcDate entries in a
 * settable static list of five granularities. The TemplateName values in that list match the case
 * labels of GetDateDimension, so a DwcDate's TemplateName can be passed straight to it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

public static class AggregateHelper
{
    /// <summary>
    /// Each case uses the template name as the first constructor argument and one dimension name
    /// for the action, its item data and Name. After the switch the item data is treated as
    /// AbstractDataModelItemDataDateDimension to set its layout and its table's database from
    /// dbInfo.Database.
    /// </summary>
    public static FlowDocumentItemAction GetDateDimension(string selectedGranularity, DatabaseInfo dbInfo) 
    {
        FlowDocumentItemAction docItem = null;
        switch (selectedGranularity)
        {
            case "DimDateWeek":
                docItem = new FlowDocumentItemAction("DimDateWeek", "WeekDimension")
                {
                    ItemData = new DataModelItemDataDateWeekDimension
                    {
                        Name = "WeekDimension", DbInfo = dbInfo
                    },
                    Name = "WeekDimension"
                };
                break;
            case "DimDateMonth":
                docItem = new FlowDocumentItemAction("DimDateMonth", "MonthDimension")
                {
                    ItemData = new DataModelItemDataDateMonthDimension
                    {
                        Name = "MonthDimension", DbInfo = dbInfo
                    },
                    Name = "MonthDimension"
                };
                break;
            case "DimDateQuarter":
                docItem = new FlowDocumentItemAction("DimDateQuarter", "QuarterDimension")
                {
                    ItemData = new DataModelItemDataDateQuarterDimension
                    {
                        Name = "QuarterDimension", DbInfo = dbInfo
                    },
                    Name = "QuarterDimension"
                };
                break;
            case "DimDateYear":
                docItem = new FlowDocumentItemAction("DimDateYear", "YearDimension")
                {
                    ItemData = new DataModelItemDataDateYearDimension
                    {
                        Name = "YearDimension", DbInfo = dbInfo
                    },
                    Name = "YearDimension"
                };
                break;
            case "DimDate":
                docItem = new FlowDocumentItemAction("DimDate", "DateDimension")
                {
                    ItemData = new DataModelItemDataDateDimension
                    {
                        Name = "DateDimension", DbInfo = dbInfo
                    },
                    Name = "DateDimension"
                };
                break;
            // Matching is exact and case-sensitive, so a name such as "dimdate" or "Daily" throws
            // NotImplementedException.
            default:
                throw new NotImplementedException();
        }
        (docItem.ItemData as AbstractDataModelItemDataDateDimension)?.SetLayout();
        (docItem.ItemData as AbstractDataModelItemDataDateDimension)!.TableInfo.Database = dbInfo.Database;
        return docItem;
    }

    /// <summary>
    /// Each listed aggregate type maps to the map-function member of the same name.
    /// </summary>
    public static AggregateMapFunctionType FunctionMap(AggregateTypes type)
    {
        switch (type)
        {
            case AggregateTypes.Sum:
                return AggregateMapFunctionType.Sum;
            case AggregateTypes.Average:
                return AggregateMapFunctionType.Average;
            case AggregateTypes.Min:
                return AggregateMapFunctionType.Min;
            case AggregateTypes.Max:
                return AggregateMapFunctionType.Max;
            case AggregateTypes.First:
                return AggregateMapFunctionType.First;
            case AggregateTypes.Last:
                return AggregateMapFunctionType.Last;
            case AggregateTypes.Count:
                return AggregateMapFunctionType.Count;
            // Any aggregate type not listed above falls back to Sum.
            default:
                return AggregateMapFunctionType.Sum;
        }
    }
    /// <summary>
    /// A fresh list is built on each call. It is used only as the initial value of DateDimensions.
    /// </summary>
    private static List<DwcDate> Initialize() => new()
    {
        new DwcDate{Name = "Daily", TemplateName = "DimDate"},
        new DwcDate{Name = "Weekly", TemplateName = "DimDateWeek"},
        new DwcDate{Name = "Monthly", TemplateName = "DimDateMonth"},
        new DwcDate{Name = "Quarterly", TemplateName = "DimDateQuarter"},
        new DwcDate{Name = "Yearly", TemplateName = "DimDateYear"}
    };

    public static DwcDate GetDate(string name)
    {
        // Matching on TemplateName is exact, so "DimDateMonth" returns the Monthly entry and an
        // unknown name returns null. A null or empty name returns the first entry, which is Daily
        // unless the list has been replaced, or null if the list is empty.
        if (!string.IsNullOrEmpty(name)) return DateDimensions.FirstOrDefault(d => d.TemplateName == name);

        return DateDimensions.FirstOrDefault();
    }

    /// <summary>
    /// The setter is public, so GetDate reads whatever list was assigned last.
    /// </summary>
    public static List<DwcDate> DateDimensions { get; set; } = Initialize();

    
}
