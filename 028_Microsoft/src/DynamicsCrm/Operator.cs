/*
 * Lists condition operators; their serialized XML names come from XmlEnum where it is present,
 * otherwise from the member names.
 */
using System.Xml.Serialization;

namespace DynamicsCrm
{
  public enum Operator
  {
    /// <summary>
    /// Members take implicit values from 0 upward in declaration order, so reordering them changes
    /// their integer values.
    /// </summary>
    lt,
    gt,
    le,
    ge,
    eq,
    ne,
    /// <summary>
    /// XmlSerializer reads and writes this member as "null", which C# cannot use as an identifier.
    /// </summary>
    [XmlEnum("null")] nullOp,
    [XmlEnum("not-null")] notnull,
    [XmlEnum("in")] inOp,
    [XmlEnum("not-in")] notin,
    between,
    [XmlEnum("not-between")] notbetween,
    like,
    [XmlEnum("not-like")] notlike,
    yesterday,
    today,
    tomorrow,
    [XmlEnum("next-seven-days")] nextsevendays,
    [XmlEnum("last-seven-days")] lastsevendays,
    [XmlEnum("this-week")] thisweek,
    [XmlEnum("next-week")] nextweek,
    [XmlEnum("last-week")] lastweek,
    [XmlEnum("this-month")] thismonth,
    [XmlEnum("last-month")] lastmonth,
    [XmlEnum("next-month")] nextmonth,
    [XmlEnum("on")] on,
    [XmlEnum("on-or-before")] onorbefore,
    [XmlEnum("on-or-after")] onorafter,
    [XmlEnum("this-year")] thisyear,
    [XmlEnum("last-year")] lastyear,
    [XmlEnum("next-year")] nextyear,
    [XmlEnum("eq-userid")] equserid,
    [XmlEnum("ne-userid")] neuserid,
    [XmlEnum("eq-businessid")] eqbusinessid,
    [XmlEnum("ne-businessid")] nebusinessid,
  }
}
