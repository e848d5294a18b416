/*
 * Decides where each path of a RestApiSet goes when the API browser tree is built. Callers set
 * apiSet and ListOfNodeNames (from GetNodeNamesList), then RootNodePattern and CurrentNodeName,
 * and ask whether the current path is a new folder, a path node, an operation node or a uniquely
 * rooted path. Each answer comes from slash counts and prefix or substring matches over
 * ListOfNodeNames. AlreadyAdded holds "pattern,method,text" keys so an operation is not listed
 * twice under one pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class ApiBrowserTreeHelper
    {
        public RestApiSet apiSet { get; set; }
        public string CurrentNodeName { get; set; }
        /// <summary>
        /// Keys of the form RootNodePattern,method,text. ApiRootNode assigns its own list here once
        /// it adds an operation, so from then on both share one list.
        /// </summary>
        public List<string> AlreadyAdded = new List<string>();
        public List<string> ListOfNodeNames = new List<string>();
        /// <summary>
        /// Prefix ending in '/' for the level being built, e.g. "/users/". Several checks drop its
        /// last character to get the parent path name.
        /// </summary>
        public string RootNodePattern { get; set; }

        public ApiBrowserTreeHelper()
        {

        }
        /// <summary>
        /// Counts longer names that extend CurrentNodeName by exactly one character, or whose
        /// character after the next one is a letter. For example, with "/users" the name "/users/a"
        /// counts (index 7 is 'a') but "/users/1" does not. GetInnerCount subtracts this count.
        /// </summary>
        internal int ValidateInnerCount()
        {
            var count = 0;
            foreach (var z in ListOfNodeNames)
            {
                if (z.StartsWith(CurrentNodeName) && z.Length > CurrentNodeName.Length)
                {
                    if (z.Length - CurrentNodeName.Length == 1) { count++; }
                    else if (char.IsLetter(z[CurrentNodeName.Length + 1])) { count++; }
                }
            }
            return count;
        }

        /// <summary>
        /// Returns false as soon as any operation's method, paired with its summary, its resource
        /// path, or its name with special characters turned to spaces, is already keyed under the
        /// current pattern.
        /// </summary>
        internal bool NotAlreadyAdded(RestPath item)
        {
            foreach (var op in item.Operations.ToList())
            {
                if (CheckIfAddedWithSummary(op.Method, op.Summary) || CheckIfAddedWithSummary(op.Method, op.ResourcePath) || CheckIfAddedWithSummary(op.Method, op.Name.ReplaceAllSpecialCharWithSpace()))
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckIfAddedWithSummary(string method, string summary)
        {
            return AlreadyAdded.Contains(RootNodePattern + "," + method + "," + summary) ? true : false;
        }

        internal int SlashCount(string name)
        {
            return name.Count(x => x == '/');
        }

        /// <summary>
        /// Keeps the order of apiSet.Paths, so index i matches the i-th path. A missing leading
        /// slash is added, so "users/{id}" becomes "/users/{id}".
        /// </summary>
        internal List<string> GetNodeNamesList()
        {
            var nodeNames = new List<string>();
            foreach (var item in apiSet.Paths.ToList())
            {
                nodeNames.Add(!item.Name.StartsWith("/") ? "/" + item.Name : item.Name);
            }
            return nodeNames;
        }

        /// <summary>
        /// Uses the localized root pattern plus the first segment of the name at iterator. A result
        /// of 1 means no other path shares that first segment.
        /// </summary>
        internal int CountUniqueStartingPath(int iterator)
        {
            return ListOfNodeNames.Select(x => x).Where(x => x.StartsWith(Localizable.Strings.RootPatternForApiBrowser + ListOfNodeNames[iterator].Split('/')[1])).Count();
        }

        /// <summary>
        /// Takes the first segment after the pattern: pattern "/" and name "/users/{id}" give
        /// "users". CurrentNodeName must be at least as long as RootNodePattern.
        /// </summary>
        internal string GetCurrentNodeName()
        {
            return CurrentNodeName.Substring(RootNodePattern.Length, CurrentNodeName.Length - RootNodePattern.Length).Split('/')[0];
        }

        internal bool IsInTemporaryList(List<string> TemporaryList)
        {
            return TemporaryList.Contains(RootNodePattern + GetCurrentNodeName()) ? true : false;
        }

        internal int GetInnerCount()
        {
            return ListOfNodeNames.Select(x => x).Where(x => x.Contains(RootNodePattern + GetCurrentNodeName())).Count() - ValidateInnerCount();
        }

        internal int GetChildCount()
        {
            return ListOfNodeNames.Select(x => x).Where(x => x.Contains(RootNodePattern.Substring(0, RootNodePattern.Length - 1))).Count();
        }

        /// <summary>
        /// The result is false only when GetInnerCount is at most 1 and either the path has one
        /// operation or the set has at most one path. Even then it is true if the name has more
        /// than two slashes and still contains a slash once the pattern is removed.
        /// </summary>
        internal bool IsRestPathNode(int Operationcount)
        {
            var count = GetInnerCount();
            if (count == 1 || count <= 0)
            {
                if (Operationcount == 1 || apiSet.Paths.Count <= 1)
                {
                    if (count <= 0 || SlashCount(CurrentNodeName) <= 2) return false;
                    else return CurrentNodeName.Replace(RootNodePattern, "").Count(x => x == '/') == 0 ? false : true;
                }
            }
            return true;
        }

        internal bool IsOperationNode()
        {
            var childCount = GetChildCount();
            var checkPatternPath = (RootNodePattern != "/" && CurrentNodeName.Equals(RootNodePattern.Substring(0, RootNodePattern.Length - 1)) && childCount != 1 || childCount == 1);
            if (childCount == 1 && CheckCountDifference() > 1) return false;
            else if (childCount == 1 && CheckCountDifference() == 1 && GetPatternCount() == 1 && IsRootAndCurrentNodeDifferent()) return false;
            else if (checkPatternPath) return checkPatternPath;
            else if (RootNodePattern != "/" && !CurrentNodeName.Equals(RootNodePattern.Substring(0, RootNodePattern.Length - 1)) && childCount != 1 && CurrentNodeName.Length == RootNodePattern.Length) return true;

            return false;
        }

        private bool IsRootAndCurrentNodeDifferent()
        {
            return RootNodePattern != "/" && CurrentNodeName != RootNodePattern;
        }

        /// <summary>
        /// Levels of CurrentNodeName relative to the pattern: "/users/{id}" against "/users/" gives
        /// 2 + 1 - 2 = 1.
        /// </summary>
        private int CheckCountDifference()
        {
            return SlashCount(CurrentNodeName) + 1 - SlashCount(RootNodePattern);
        }

        private int GetPatternCount()
        {
            return ListOfNodeNames.Count(x => x.StartsWith(RootNodePattern));
        }

        /// <summary>
        /// Limits a pass to names under the current pattern, plus the parent path itself when
        /// NotLeafNode allows it.
        /// </summary>
        internal bool CanApplyBfs()
        {
            return CurrentNodeName.StartsWith(RootNodePattern) ||
                   (CurrentNodeName.StartsWith(RootNodePattern.Substring(0, RootNodePattern.Length - 1)) && NotLeafNode());
        }

        private bool NotLeafNode()
        {
            if (SlashCount(RootNodePattern) - SlashCount(RootNodePattern) > 1)
                return true;

            if (CurrentNodeName + "/" == RootNodePattern)
                return true;

            return false;
        }

        /// <summary>
        /// Order matters here. The first test rejects a name equal to the pattern minus its slash
        /// before GetCurrentNodeName is reached. The remaining tests skip segments already queued,
        /// empty segments, and names with exactly one slash fewer than the pattern.
        /// </summary>
        internal bool IsValidNode(List<string> TemporaryList)
        {
            return (CurrentNodeName + "/" != RootNodePattern &&
                !IsInTemporaryList(TemporaryList) &&
                !GetCurrentNodeName().Equals("") && SlashCount(RootNodePattern) - 1 - SlashCount(CurrentNodeName) != 0);
        }

        /// <summary>
        /// Selects paths for the final pass in ApiRootNode: an unshared first segment, more than
        /// one slash, and a keyword match.
        /// </summary>
        internal bool IsUniqueTree(int iterator, string keywordForSearch, RestPath item)
        {
            return (CountUniqueStartingPath(iterator) == 1 && SlashCount(ListOfNodeNames[iterator]) != 1 && ApiBrowserSearch.IsPathMatched(keywordForSearch, item));
        }

        internal bool IsTreeNode(int iterator, string keywordForSearch, RestPath item)
        {
            return (CountUniqueStartingPath(iterator) != 1 || SlashCount(CurrentNodeName) == 1) && ApiBrowserSearch.IsPathMatched(keywordForSearch, item);
        }
    }
}
