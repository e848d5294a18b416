/*
 * Supplies a fixed set of relative date filters such as today or next quarter. Each pairs a
 * DateFilterType with a localized description, an OQL during expression and a category.
 * QbeDateFilter also maps its type to a Salesforce date literal through a static table that its
 * static constructor fills once. QbeDateFilterList is a lazily built singleton: Instance creates
 * it under a lock, InitList fills it in a fixed order, and every entry goes through the private
 * Add, which also indexes it by description. Lookups work by description through that hash, or by
 * type through a linear scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Query
{
    [Serializable]
    public class QbeDateFilter
    {
        /// <summary>
        /// Shared by all filters and filled only by the static constructor; a type without an entry
        /// gives an empty SalesforceDuringStatement.
        /// </summary>
        private static readonly Dictionary<DateFilterType, string> _SalesforceLiterals = new Dictionary<DateFilterType, string>();
        /// <summary>
        /// ListWithoutFiscals reads this to drop the FiscalQuarters and FiscalYears entries.
        /// </summary>
        [XmlAttribute]
        public DateFilterCategory Category;
        [XmlAttribute] 
        public DateFilterType DateFilter;
        /// <summary>
        /// Serves as the key in the list's description hash and as the result of ToString.
        /// </summary>
        [XmlAttribute] 
        public string Description;
        [XmlAttribute] 
        public string OqlDuringStatement;

        /// <summary>
        /// Runs once before the type is first used, so the literal table is complete before any
        /// SalesforceDuringStatement read.
        /// </summary>
        static QbeDateFilter()
        {
            InitSalesforceList();
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances when reading XML.
        /// </summary>
        public QbeDateFilter()
        {
        }

        public QbeDateFilter(DateFilterType dateFilter, string description, string oqlDuringStatement, DateFilterCategory category )
        {
            DateFilter = dateFilter;
            Description = description;
            OqlDuringStatement = oqlDuringStatement;
            Category = category;
        }

        [XmlAttribute]
        public string SalesforceDuringStatement
        {
            get
            {
                // The ContainsKey check turns a missing type into an empty string instead of the
                // KeyNotFoundException the dictionary indexer would throw.
                if (_SalesforceLiterals.ContainsKey(DateFilter))
                    return _SalesforceLiterals[DateFilter];
                return string.Empty;
            }
        }

        public override string ToString()
        {
            return Description;
        }

        private static void InitSalesforceList()
        {
            // Every type that InitList adds has an entry here, and ThisHour has a literal but no
            // list entry. PreviousTwoQuarters maps to the LAST_N_QUARTERS form with a count of 2.
            _SalesforceLiterals[DateFilterType.Today] = "TODAY";
            _SalesforceLiterals[DateFilterType.Tomorrow] = "TOMORROW";
            _SalesforceLiterals[DateFilterType.Yesterday] = "YESTERDAY";
            _SalesforceLiterals[DateFilterType.ThisWeek] = "THIS_WEEK";
            _SalesforceLiterals[DateFilterType.NextWeek] = "NEXT_WEEK";
            _SalesforceLiterals[DateFilterType.PreviousWeek] = "LAST_WEEK";
            _SalesforceLiterals[DateFilterType.ThisMonth] = "THIS_MONTH";
            _SalesforceLiterals[DateFilterType.NextMonth] = "NEXT_MONTH";
            _SalesforceLiterals[DateFilterType.PreviousMonth] = "LAST_MONTH";
            _SalesforceLiterals[DateFilterType.ThisQuarter] = "THIS_QUARTER";
            _SalesforceLiterals[DateFilterType.NextQuarter] = "NEXT_QUARTER";
            _SalesforceLiterals[DateFilterType.PreviousQuarter] = "LAST_QUARTER";
            _SalesforceLiterals[DateFilterType.PreviousTwoQuarters] = "LAST_N_QUARTERS:2";
            _SalesforceLiterals[DateFilterType.ThisYear] = "THIS_YEAR";
            _SalesforceLiterals[DateFilterType.NextYear] = "NEXT_YEAR";
            _SalesforceLiterals[DateFilterType.PreviousYear] = "LAST_YEAR";
            _SalesforceLiterals[DateFilterType.ThisHour] = "THIS_HOUR";
            _SalesforceLiterals[DateFilterType.CurrentFiscalYear] = "THIS_FISCAL_YEAR";
            _SalesforceLiterals[DateFilterType.NextFiscalYear] = "NEXT_FISCAL_YEAR";
            _SalesforceLiterals[DateFilterType.PreviousFiscalYear] = "LAST_FISCAL_YEAR";
            _SalesforceLiterals[DateFilterType.NextFiscalQuarter] = "NEXT_FISCAL_QUARTER";
            _SalesforceLiterals[DateFilterType.CurrentFiscalQuarter] = "CURRENT_FISCAL_QUARTER";
            _SalesforceLiterals[DateFilterType.PreviousFiscalQuarter] = "PREVIOUS_FISCAL_QUARTER";
        }
    }


    [Serializable]
    public class QbeDateFilterList : CollectionBase
    {
        /// <summary>
        /// Maps each Description to its filter and is filled only by Add. A later entry with the
        /// same description replaces the earlier one here, while both stay in the list.
        /// </summary>
        private readonly Hashtable _CaptionHash = new Hashtable();
        /// <summary>
        /// Marked volatile so a thread reading Instance outside the lock sees the object only once
        /// the assignment inside the lock has been made.
        /// </summary>
        private static volatile QbeDateFilterList _Instance;
        /// <summary>
        /// These descriptions are read from Localizable.Strings when the single instance is built.
        /// Each filter copies its string, so changing these fields afterwards does not reach
        /// existing entries.
        /// </summary>
        public string CurrentFiscalQuarter = Localizable.Strings.CurrentFiscalQuarter;
        public string CurrentFiscalYear = Localizable.Strings.CurrentFiscalYear;
        public string NextFiscalQuarter = Localizable.Strings.NextFiscalQuarter;
        public string NextFiscalYear = Localizable.Strings.NextFiscalYear;
        public string NextMonth = Localizable.Strings.NextMonth;
        public string NextQuarter = Localizable.Strings.NextQuarter;
        public string NextWeek = Localizable.Strings.NextWeek;
        public string NextYear = Localizable.Strings.NextYear;
        public string PreviousFiscalQuarter = Localizable.Strings.PreviousFiscalQuarters;
        public string PreviousFiscalYear = Localizable.Strings.PreviousFiscalYear;
        public string PreviousMonth = Localizable.Strings.PreviousMonth;
        public string PreviousQuarter = Localizable.Strings.PreviousQuarter;
        public string PreviousTwoQuarters = Localizable.Strings.PreviousTwoQuarters;
        public string PreviousWeek = Localizable.Strings.PreviousWeek;
        public string PreviousYear = Localizable.Strings.PreviousYear;
        public string Tomorrow = Localizable.Strings.Tomorrow;
        public string ThisMonth = Localizable.Strings.ThisMonth;
        public string ThisQuarter = Localizable.Strings.ThisQuarter;
        public string ThisWeek = Localizable.Strings.ThisWeek;
        public string ThisYear = Localizable.Strings.ThisYear;
        public string Today = Localizable.Strings.Today;
        public string Yesterday = Localizable.Strings.Yesterday;

        /// <summary>
        /// Private, so Instance is the only way to obtain the list.
        /// </summary>
        private QbeDateFilterList(){}

        public QbeDateFilter[] ListWithoutFiscals
        {
            get
            {
                var list = new List<QbeDateFilter>();
                // Keeps insertion order; with the entries InitList adds, this leaves the 16
                // calendar filters.
                foreach (QbeDateFilter filter in this)
                {
                    if (filter.Category != DateFilterCategory.FiscalQuarters && filter.Category != DateFilterCategory.FiscalYears)
                        list.Add(filter);
                }

                return list.ToArray();
            }
        }

        public QbeDateFilter this[string description]
        {
            get
            {
                QbeDateFilter filter = null;
                // Returns null for an unknown description instead of throwing.
                if (_CaptionHash.ContainsKey(description))
                {
                    filter = (QbeDateFilter)_CaptionHash[description];
                }
                return filter;
            }
        }

        public QbeDateFilter this[DateFilterType type]
        {
            get 
            {
                // A linear scan that returns the first match, or null when no entry has that type,
                // as for ThisHour.
                foreach (QbeDateFilter filter in this)
                {
                    if(filter.DateFilter == type)
                        return filter;
                }
                return null;
            }
        }

        public static QbeDateFilterList Instance
        {
            get
            {
                // Support multithreaded applications through 'Double checked locking' pattern which avoids locking every time the method is invoked 
                if (_Instance == null)
                {
                    lock (typeof(QbeDateFilterList))
                    {
                        if (_Instance == null)
                        {
                            // InitList runs before the assignment, so other threads only
                            // see a fully filled _Instance.
                            var instance = new QbeDateFilterList();
                            instance.InitList();
                            _Instance = instance;
                        }
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Entries are added in display order. Each during expression is a unit name with two
        /// arguments: This entries pass 0 as the first, Next entries 1 and Previous entries -1,
        /// while PreviousTwoQuarters passes -2 and 2.
        /// </summary>
        private void InitList()
        {
            Add(new QbeDateFilter(DateFilterType.Today,
                         Today,
                         "days(0,1)",
                         DateFilterCategory.CalendarDays));

            Add(new QbeDateFilter(DateFilterType.Tomorrow,
                                  Tomorrow,
                                  "days(1,1)",
                                  DateFilterCategory.CalendarDays));

            Add(new QbeDateFilter(DateFilterType.Yesterday,
                                  Yesterday,
                                  "days(-1,1)",
                                  DateFilterCategory.CalendarDays));

            Add(new QbeDateFilter(DateFilterType.ThisWeek,
                                  ThisWeek,
                                  "weeks(0,1)",
                                  DateFilterCategory.CalendarWeeks));

            Add(new QbeDateFilter(DateFilterType.NextWeek,
                                  NextWeek,
                                  "weeks(1,1)",
                                  DateFilterCategory.CalendarWeeks));

            Add(new QbeDateFilter(DateFilterType.PreviousWeek,
                                  PreviousWeek,
                                  "weeks(-1,1)",
                                  DateFilterCategory.CalendarWeeks));

            Add(new QbeDateFilter(DateFilterType.ThisMonth,
                                  ThisMonth,
                                  "months(0,1)",
                                  DateFilterCategory.CalendarMonths));

            Add(new QbeDateFilter(DateFilterType.NextMonth,
                                  NextMonth,
                                  "months(1,1)",
                                  DateFilterCategory.CalendarMonths));

            Add(new QbeDateFilter(DateFilterType.PreviousMonth,
                                  PreviousMonth,
                                  "months(-1,1)",
                                  DateFilterCategory.CalendarMonths));

            Add(new QbeDateFilter(DateFilterType.ThisQuarter,
                                  ThisQuarter,
                                  "quarters(0,1)",
                                  DateFilterCategory.CalendarQuarters));

            Add(new QbeDateFilter(DateFilterType.NextQuarter,
                                  NextQuarter,
                                  "quarters(1,1)",
                                  DateFilterCategory.CalendarQuarters));

            Add(new QbeDateFilter(DateFilterType.PreviousQuarter,
                                  PreviousQuarter,
                                  "quarters(-1,1)",
                                  DateFilterCategory.CalendarQuarters));

            Add(new QbeDateFilter(DateFilterType.PreviousTwoQuarters,
                                  PreviousTwoQuarters,
                                  "quarters(-2,2)",
                                  DateFilterCategory.CalendarQuarters));

            Add(new QbeDateFilter(DateFilterType.ThisYear,
                                  ThisYear,
                                  "years(0,1)",
                                  DateFilterCategory.CalendarYears));

            Add(new QbeDateFilter(DateFilterType.NextYear,
                                  NextYear,
                                  "years(1,1)",
                                  DateFilterCategory.CalendarYears));

            Add(new QbeDateFilter(DateFilterType.PreviousYear,
                                  PreviousYear,
                                  "years(-1,1)",
                                  DateFilterCategory.CalendarYears));

            // The fiscal entries come last and are the ones ListWithoutFiscals removes.
            Add(new QbeDateFilter(DateFilterType.CurrentFiscalYear,
                                  CurrentFiscalYear,
                                  "fiscalyears(0,1)",
                                  DateFilterCategory.FiscalYears));

            Add(new QbeDateFilter(DateFilterType.NextFiscalYear,
                                  NextFiscalYear,
                                  "fiscalyears(1,1)", 
                                  DateFilterCategory.FiscalYears));

            Add(new QbeDateFilter(DateFilterType.PreviousFiscalYear,
                                  PreviousFiscalYear,
                                  "fiscalyears(-1,1)",
                                  DateFilterCategory.FiscalYears));

            Add(new QbeDateFilter(DateFilterType.CurrentFiscalQuarter,
                                  CurrentFiscalQuarter,
                                  "fiscalquarters(0,1)",
                                  DateFilterCategory.FiscalQuarters));

            Add(new QbeDateFilter(DateFilterType.NextFiscalQuarter,
                                  NextFiscalQuarter,
                                  "fiscalquarters(1,1)",
                                  DateFilterCategory.FiscalQuarters));

            Add(new QbeDateFilter(DateFilterType.PreviousFiscalQuarter,
                                  PreviousFiscalQuarter,
                                  "fiscalquarters(-1,1)",
                                  DateFilterCategory.FiscalQuarters));
        }

        public QbeDateFilter[] ToArray()
        {
            // Copies the entries into a new array in list order, so callers can change the array
            // without touching the list.
            var list = new List<QbeDateFilter>(Count);

            foreach (QbeDateFilter operation in this)
            {
                list.Add(operation);
            }

            return list.ToArray();
        }

        private int Add(QbeDateFilter filter)
        {
            // Private, so entries can come only from InitList. Updating the hash together with the
            // list keeps the two in step, and the return value is the index that
            // CollectionBase.List.Add assigned.
            _CaptionHash[filter.Description] = filter;
            return List.Add(filter);
        }
    }
}
