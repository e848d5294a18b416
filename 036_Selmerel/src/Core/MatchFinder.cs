/*
 * Pairs source elements with target elements by name through a fixed series of stages, from
 * strictest to loosest, recording each pair with a strength and the stage that found it.
 * FindMatches rebuilds the shared Sources and Targets maps from the request, and every stage
 * removes the elements it paired, so later stages only see what is still unmatched. The exact and
 * case-insensitive stages pair by key lookup; the synonym, token and separator-free stages gather
 * candidate targets and let PickACandidate choose one and apply the data type rule. Per-call state
 * lives in fields, so concurrent calls on one instance would share those maps.
 */
#nullable enable

namespace Selmerel.Core
{
    public class MatchFinder
    {
        private readonly SynonymDictionary Dictionary;
        private readonly MatchFinderDataTypeOption DataTypeOption;
        /// <summary>
        /// Unmatched elements keyed by name; rebuilt at the start of each FindMatches call and
        /// shrunk after every stage.
        /// </summary>
        private Dictionary<string, ElementInfo> Sources;
        private Dictionary<string, ElementInfo> Targets;
        public MatchFinder(SynonymDictionary dictionary,
            // NOTE: Default to being to DataTypeMustBeCompatible because the new lookup/expression component tends to more match target expression fields
            // that might be NVARCHAR(MAX) to a Text type source field in the source.
            MatchFinderDataTypeOption dtOption = MatchFinderDataTypeOption.DataTypeMustBeCompatible)
        {
            Dictionary = dictionary;
            DataTypeOption = dtOption;
        }

        /// <summary>
        /// Used for Targets and for the synonym stage's claimed set; it is case-insensitive unless
        /// the loaded file switched the dictionary to case-sensitive.
        /// </summary>
        private IEqualityComparer<string> Comparer => Dictionary.Dictionary.Comparer;


        public MatchResponse FindMatches(MatchRequest request)
        {
            // DistinctBy keeps the first element of each name. Sources use the default string
            // comparer while Targets use the dictionary comparer, so the first stage looks up each
            // source name case-insensitively unless the dictionary is case-sensitive.
            Sources = request.Sources.DistinctBy(item => item.Name).Select(item =>
                new ElementInfo { Element = item }).ToDictionary(item => item.Element.Name, item => item);
            Targets = request.Targets.DistinctBy(item => item.Name).Select(item =>
                new ElementInfo { Element = item }).ToDictionary(item => item.Element.Name, item => item, Comparer);
            var response = new MatchResponse
            {
                CurrentStage = MatchStage.Exact
            };

            // Exact match has the highest confidence level
            PerformMatch(response, Sources, Targets, 100);

            // CurrentStage is set before each stage because AddItem stamps every item with it.
            response.CurrentStage = MatchStage.CaseInsensitive;
            PerformCaseInsensitiveMatch(response);

            response.CurrentStage = MatchStage.Synonym;
            PerformSynonymMatch(response);

            response.CurrentStage = MatchStage.SynonymTokens;
            PerformTokenSynonymMatch(response, false);

            response.CurrentStage = MatchStage.SynonymTokenCamelCaseBroken;
            PerformTokenSynonymMatch(response, true);

            response.CurrentStage = MatchStage.CompactString;
            PerformMatchSansSeparators(response);

            return response;
        }


        private void PerformSynonymMatch(MatchResponse response)
        {
            // Returns the targets named by any member of the source name's synonym group, in group
            // order; the group includes the name itself, and an unknown name yields none.
            ElementInfo[] GetCandidatesWithSynonymMatch(string sourceKey)
            {
                var synonyms = Dictionary.GetSynonyms(sourceKey);
                List<ElementInfo> primaryCandidates = [];
                foreach (var synonym in synonyms)
                {
                    if (Targets.TryGetValue(synonym.Text, out ElementInfo? target))
                    {
                        primaryCandidates.Add(target);
                    }
                }
                return primaryCandidates.ToArray();
            }

            // Tracks targets already claimed in this stage so two sources cannot pick the same
            // one; the shared maps are trimmed only after the loop, because removing entries while
            // enumerating Sources.Keys would throw.
            Dictionary<string, ElementInfo> matchedTargets = new(Comparer);
            List<MatchResponseItem> items = [];
            foreach (var sourceKey in Sources.Keys)
            {
                var candidates = GetCandidatesWithSynonymMatch(sourceKey)
                    .Where(item => !matchedTargets.ContainsKey(item.Element.Name)).ToArray();
                var candidate = PickACandidate(items, sourceKey, candidates);
                if (candidate != null)
                {
                    matchedTargets[candidate.Element.Name] = candidate;
                }
            }
            RemoveFromSourceAndTarget(items);
            items.ForEach(response.AddItem);
        }

        private void PerformTokenSynonymMatch(MatchResponse response, bool breakCamelCase)
        {
            // Tokens are recomputed on each call because this stage runs twice, once with
            // camel-case splitting, and the remaining elements differ between runs.
            Sources.Values.ForEach(item => item.Tokens = SynonymDictionary.Tokenize(item.Element.Name,
                breakCamelCase));
            Targets.Values.ForEach(item => item.Tokens = SynonymDictionary.Tokenize(item.Element.Name,
                breakCamelCase));
            Dictionary<string, ElementInfo> matchedTargets = new(StringComparer.CurrentCultureIgnoreCase);
            List<MatchResponseItem> items = [];
            foreach (var sourceKey in Sources.Keys)
            {
                var candidates = FindTokenSynonymMatchCandidates(matchedTargets, items, sourceKey).ToArray();
                var candidate = PickACandidate(items, sourceKey, candidates);
                if (candidate != null)
                {
                    // Add cannot meet a duplicate here, because candidates already exclude claimed
                    // targets.
                    matchedTargets.Add(candidate.Element.Name, candidate);
                }
            }
            RemoveFromSourceAndTarget(items);
            items.ForEach(response.AddItem);
        }

        private IEnumerable<ElementInfo> FindTokenSynonymMatchCandidates(Dictionary<string, ElementInfo> matchedTargets,
            List<MatchResponseItem> items, string sourceKey)
        {
            var source = Sources[sourceKey];
            var sourceTokens = source.Tokens;
            // Pre-compute the synonyms to avoid getting the same synonyms repeatedly
            Synonym[][] sourceSynonyms = sourceTokens.Select(item => Dictionary.GetSynonyms(item).ToArray()).ToArray();
            foreach (var key in Targets.Keys.Where(item => !matchedTargets.ContainsKey(item)))
            {
                var target = Targets[key];
                if (DoSynonymsMatch(sourceSynonyms, sourceTokens, target.Tokens))
                    yield return target;
            }
        }

        /// <summary>
        /// Requires equal token counts and compares position by position: each target token must
        /// equal the source token ignoring case or be one of that token's synonyms. Example: source
        /// 'CustName' tokenizes to [Cust, Name] and target 'Customer_Name' to [Customer, Name];
        /// with the dictionary line 'Cust = Customer' both positions pass. Order matters, so [Name,
        /// Cust] would fail.
        /// </summary>
        private bool DoSynonymsMatch(Synonym[][] sourceSynonyms, string[] sourceTokens, string[] targetTokens)
        {
            if (sourceSynonyms.Length != targetTokens.Length) return false;
            for (var i = 0; i < sourceSynonyms.Length; i++)
            {
                var synonyms = sourceSynonyms[i];
                var targetToken = targetTokens[i];
                if (StringComparer.CurrentCultureIgnoreCase.Compare(sourceTokens[i], targetToken) != 0 &&
                    !synonyms.Any(item => StringComparer.CurrentCultureIgnoreCase.Compare(item.Text, targetToken) == 0))
                    return false;
            }
            return true;
        }

        private void PerformCaseInsensitiveMatch(MatchResponse response)
        {
            // Case variants collapse to the first one seen, and the copies are keyed ignoring
            // case, so 'FirstName' pairs with 'FIRSTNAME' at strength 98. Working on copies leaves
            // the shared maps intact until PerformMatch trims them.
            var caseInsensitiveSource =
                Sources.DistinctBy(item => item.Key.ToUpper()).ToDictionary(item => item.Key, item => item.Value,
                    StringComparer.CurrentCultureIgnoreCase);
            var caseInsensitiveTarget =
                Targets.DistinctBy(item => item.Key.ToUpper()).ToDictionary(item => item.Key, item => item.Value,
                    StringComparer.CurrentCultureIgnoreCase);
            PerformMatch(response, caseInsensitiveSource, caseInsensitiveTarget, 98);
        }

        private void PerformMatch(MatchResponse response, Dictionary<string, ElementInfo> source,
            Dictionary<string, ElementInfo> target, int strength)
        {
            foreach (var item in source.Keys)
            {
                if (target.TryGetValue(item, out var value))
                {
                    var responseItem = new MatchResponseItem
                    {
                        Source = source[item].Element,
                        Target = value.Element,
                        MatchStrength = strength
                    };
                    response.AddItem(responseItem);
                }
            }

            // Removes every item in the response so far, not only this stage's; earlier items are
            // already gone from the maps, and removing a missing name does nothing.
            var items = response.Items;
            RemoveFromSourceAndTarget(items);
        }

        /// <summary>
        /// Last stage: compares names with separators stripped, ignoring case, so 'first_name'
        /// pairs with 'First Name' as 'firstname'. Names that strip to nothing never match.
        /// </summary>
        private void PerformMatchSansSeparators(MatchResponse response)
        {
            Dictionary<string, ElementInfo> matchedTargets = new(StringComparer.CurrentCultureIgnoreCase);
            List<MatchResponseItem> items = [];
            foreach (var itemKey in Sources.Keys)
            {
                List<ElementInfo> matches = [];
                foreach (var item in Targets.Values.Where(item => !matchedTargets.ContainsKey(item.Element.Name)))
                {
                    var sourceVal = RemoveSeparators(itemKey);
                    var targetVal = RemoveSeparators(item.Element.Name);
                    if (sourceVal.Length > 0 && targetVal.Length > 0 &&
                        StringComparer.CurrentCultureIgnoreCase.Compare(sourceVal, targetVal) == 0)
                    {
                        matches.Add(item);
                    }
                }

                var candidate = PickACandidate(items, itemKey, matches.ToArray());
                if (candidate != null)
                {
                    matchedTargets[candidate.Element.Name] = candidate;
                }
            }
            RemoveFromSourceAndTarget(items);
            items.ForEach(response.AddItem);
        }

        /// <summary>
        /// Prefers a candidate with the same DataType, then one the source type can convert to,
        /// then the first in order. The option is checked against that choice only:
        /// DataTypesMustBeSame rejects a differing DataType, and DataTypeMustBeCompatible rejects a
        /// candidate whose type cannot convert to the source type. A rejection returns null and
        /// leaves the target free for later sources; an accepted pair is appended to items at
        /// strength 90.
        /// </summary>
        private ElementInfo? PickACandidate(List<MatchResponseItem> items, string sourceKey, ElementInfo[] candidates)
        {
            var source = Sources[sourceKey];
            if (candidates.Length == 0) return null;
            var candidate = candidates.FirstOrDefault(cand => cand.Element.DataType == source.Element.DataType) ??
                            candidates.FirstOrDefault(cand =>
                                source.Element.Type.CanConvertToType(cand.Element.Type)) ??
                            candidates[0];
            if (candidate == null) return null;
            if (DataTypeOption == MatchFinderDataTypeOption.DataTypesMustBeSame &&
                candidate.Element.DataType != source.Element.DataType) return null;
            if (DataTypeOption == MatchFinderDataTypeOption.DataTypeMustBeCompatible &&
                !candidate.Element.Type.CanConvertToType(source.Element.Type)) return null;
            MatchResponseItem responseItem = new()
            {
                Source = Sources[sourceKey].Element,
                Target = candidate.Element,
                MatchStrength = 90
            };
            items.Add(responseItem);
            return candidate;
        }

        /// <summary>
        /// Strips hyphens, underscores, Unicode separator characters and whitespace; other
        /// punctuation, such as dots, stays.
        /// </summary>
        public string RemoveSeparators(string str)
        {
            char[] separators = ['-', '_'];
            return new string(str.Where(c => !separators.Contains(c) && !char.IsSeparator(c) && !char.IsWhiteSpace(c))
                .ToArray());
        }

        /// <summary>
        /// Removes by name from both maps; a name that is already gone is ignored.
        /// </summary>
        private void RemoveFromSourceAndTarget(IEnumerable<MatchResponseItem> items)
        {
            foreach (var item in items)
            {
                Sources.Remove(item.Source.Name);
                Targets.Remove(item.Target.Name);
            }
        }

        /// <summary>
        /// Holds an element with its latest tokens; Tokens stays null until a token stage runs.
        /// </summary>
        class ElementInfo
        {
            public IMetaElement Element;
            public string[]? Tokens;
        }
    }
}
