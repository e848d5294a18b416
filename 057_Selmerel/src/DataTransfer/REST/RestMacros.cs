/*
 * Keeps a fixed set of macro names that URL parameters can use in place of literal values, and
 * answers whether a name is one of them. A static constructor fills two lookups once, before first
 * use. One holds all eight names. The other holds only the six paging names, so a URL builder can
 * test a parameter name before putting in a runtime value.
 */
using System.Collections.Generic;

namespace Selmerel.DataTransfer.REST;

public class RestMacros
{
    public const string STR_NextStartPage = "NextStartPage";
    public const string STR_NextEndPage = "NextEndPage";
    public const string STR_NextPage = "NextPage";
    public const string STR_NextStartItem = "NextStartItem";
    public const string STR_NextEndItem = "NextEndItem";
    public const string STR_NextItem = "NextItem";
    public const string STR_UserId = "UserId";
    public const string STR_SecurityToken = "SecurityToken";
    /// <summary>
    /// Keys and values are the same string, so Macros yields the names themselves. Dictionary.Add
    /// throws on a duplicate key, so each name may be registered only once.
    /// </summary>
    private static Dictionary<string, string> _Macros;
    public static IEnumerable<string> Macros => _Macros.Values;
    private static Dictionary<string,string> _PageMacros;

    static RestMacros()
    {
        _Macros = new Dictionary<string, string>();
        _PageMacros = new Dictionary<string, string>();
        AddAllMacros();
        AddPageMacros();
    }
    private static void AddPageMacros()
    {
        AddPageItem(STR_NextStartItem);
        AddPageItem(STR_NextStartPage);
        AddPageItem(STR_NextEndPage);
        AddPageItem(STR_NextEndItem);
        AddPageItem(STR_NextItem);
        AddPageItem(STR_NextPage);
    }
    private static void AddAllMacros()
    {
        AddItem(STR_NextStartPage);
        AddItem(STR_NextEndPage);
        AddItem(STR_NextPage);
        AddItem(STR_NextStartItem);
        AddItem(STR_NextEndItem);
        AddItem(STR_NextItem);
        AddItem(STR_UserId);
        AddItem(STR_SecurityToken);
    }
    public static bool IsMacro(string name) => _Macros.ContainsKey(name);
    public static bool IsPagingMacro(string name) => _PageMacros.ContainsKey(name);
    private static void AddItem(string macro) => _Macros.Add(macro, macro);
    private static void AddPageItem(string macro) => _PageMacros.Add(macro, macro);
}
