/*
 * Contract for turning dashboard filter pairs and date ranges into where-clause text.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.ApiFramework.Dashboard;
public interface IDashboardFilterWhereClause
{
    Response<string> GenerateWhereClause(Dictionary<string, string> filterObj);
    List<string> GetIpAddresses();
    Response<string> GenerateDateQuery(DateFromTo fromTo);
}
