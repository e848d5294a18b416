/*
 * Holds the fixed set of parameter names that REST request processing fills in itself instead of
 * taking them from mapped input. The static constructor fills two lookup tables once: one with all
 * eight names and one with the six paging names only, so the user and token names count as macros
 * but not as paging macros. IsMacro and IsPagingMacro are exact-key lookups on those tables.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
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
        /// Keyed and valued by the same name; IsMacro uses the key, while Macros exposes the
        /// values.
        /// </summary>
        private static readonly Dictionary<string, string> _Macros = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> _PageMacros = new Dictionary<string, string>();

        static RestMacros()
        {
            AddAllMacros();

            AddPageMacros();
        }

        /// <summary>
        /// Read-only sequence of all registered macro names.
        /// </summary>
        public static IEnumerable<string> Macros => _Macros.Values;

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

        public static bool IsMacro(string name)
        {
            return _Macros.ContainsKey(name);
        }

        public static bool IsPagingMacro(string name)
        {
            return _PageMacros.ContainsKey(name);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each name can be registered only once.
        /// </summary>
        private static void AddItem(string macro)
        {
            _Macros.Add(macro, macro);
        }

        private static void AddPageItem(string macro)
        {
            _PageMacros.Add(macro, macro);
        }
    }
}
