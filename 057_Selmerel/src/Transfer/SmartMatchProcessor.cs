/*
 * Pairs the field paths of two meta objects by running the configured match steps in order. Each
 * step tries only the paths that earlier steps left unpaired. Both sides' paths sit in
 * case-insensitive dictionaries, and a step that pairs a path removes it from both; every pair is
 * tagged with the name of its step. The pairs and the leftover paths of each side come back in a
 * SmartMatchResponse along with the settings used.
 */
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class SmartMatchProcessor
    {
        private SynonymDictionary SynonymDictionary { get; set; }
        private SmartMatchContext Context { get; set; }
        private readonly IFlowRuntimeContext FlowContext;

        /// <summary>
        /// The synonym dictionary is loaded once, here, and only when the sequence names that step
        /// and a path is set; otherwise it stays null and the dictionary step throws.
        /// </summary>
        public SmartMatchProcessor(SmartMatchContext context, NetInterpreter interpreter, IFlowRuntimeContext flowContext = null)
        {
            Context = context;
            FlowContext = flowContext;
            if (Context.MatchSequence.Contains(SmartMatchType.SynonymDictionary) && !string.IsNullOrWhiteSpace(context.SynonymDictionaryFilePath.UncPath))
            {
                SynonymDictionary = new SynonymDictionary(context.SynonymDictionaryFilePath.UncPath);
            }
        }

        private static StringComparer GetComparer() => StringComparer.OrdinalIgnoreCase;

        public SmartMatchResponse Match(IMetaObject left, IMetaObject right)
        {
            var leftPaths = left.GetPaths(elementsOnly: false).Select(item => item.ToString());

            var rightPaths = right.GetPaths(elementsOnly: false).Select(item => item.ToString());

            // Paths that differ only in case collapse to the first one seen; key and value are the
            // same string, and the values later form the leftover lists.
            var leftDictionary = leftPaths.Distinct(GetComparer()).ToDictionary(item => item, item => item, GetComparer());
            var rightDictionary = rightPaths.Distinct(GetComparer()).ToDictionary(item => item, item => item, GetComparer());

            var result = new List<Mapper>();

            Context.MatchSequence.ForEach(matchType =>
            {
                // Once every right path is paired, this step and every later one is skipped.
                if (rightDictionary.Count == 0)
                {
                    return;
                }

                switch (matchType)
                {
                    case SmartMatchType.Exact:
                        {
                            foreach (var leftKey in leftDictionary.Keys)
                            {
                                // The first segment, taken as the root, is dropped:
                                // "Order.Customer.Name" gives [Customer, Name], and a path that is
                                // only a root gives an empty array and is skipped.
                                var leftParts = leftKey?.Split('.')?.Skip(1)?.ToArray();

                                if (leftParts is null || !leftParts.Any())
                                {
                                    continue;
                                }

                                var leftLastPart = leftParts.Last();

                                // The first qualifying right key in enumeration order wins.
                                var matchedRightKey = rightDictionary.Keys.FirstOrDefault(rightKey =>
                                {
                                    var rightParts = rightKey?.Split('.')?.Skip(1)?.ToArray();

                                    if (rightParts is null || rightParts.Length == 0)
                                    {
                                        return false;
                                    }

                                    // Only paths of the same depth qualify, and only their last
                                    // segments are compared, so "Order.Customer.Name" pairs with
                                    // "Invoice.Buyer.Name" but not with "Invoice.Name".
                                    if (leftParts.Length != rightParts.Length)
                                    {
                                        return false;
                                    }

                                   return leftLastPart.Equals(rightParts.Last(), StringComparison.OrdinalIgnoreCase);
                                });

                                if (matchedRightKey is not null)
                                {
                                    result.Add(new Mapper(leftKey, rightDictionary[matchedRightKey], SmartMatchType.Exact.ToString()));
                                    leftDictionary.Remove(leftKey);
                                    rightDictionary.Remove(matchedRightKey);
                                }
                            }

                            break;
                        }
                    case SmartMatchType.SynonymDictionary:
                        {
                            if (SynonymDictionary == null)
                            {
                                throw new InvalidOperationException("Synonym Dictionary file path is not set");
                            }

                            leftDictionary.Keys.ForEach(item =>
                            {
                                // Unlike the exact step, this uses the whole path after the root,
                                // so "Order.Customer.Name" is looked up as "Customer.Name".
                                var leftFieldName = string.Join('.', item.Split('.').Skip(1));

                                var leftSynonyms = SynonymDictionary.GetSynonymNames(leftFieldName);

                                foreach (var synonym in leftSynonyms)
                                {
                                    var rightKey = rightDictionary.Keys.FirstOrDefault(rightKey =>
                                    {
                                        var rightFieldName = string.Join('.', rightKey.Split('.').Skip(1));
                                        return rightFieldName.Equals(synonym, StringComparison.OrdinalIgnoreCase);
                                    });

                                    if (rightKey is not null)
                                    {
                                        result.Add(new Mapper(item, rightDictionary[rightKey], SmartMatchType.SynonymDictionary.ToString()));
                                        leftDictionary.Remove(item);
                                        rightDictionary.Remove(rightKey);
                                        // Synonyms are tried in the order returned, and the first
                                        // one that matches a remaining right path wins; later
                                        // synonyms are ignored.
                                        break;
                                    }
                                }
                            });

                            break;
                        }
                    case SmartMatchType.AiSemanticMatch:
                        {
                            var client = JaldaLinContext.Client;
                            // Login is required only when the licence allows the embedded server;
                            // without a client or licence manager the check is skipped.
                            if (client?.LicenseManager?.AllowEmbeddedServer ?? false)
                            {
                                if (!JaldaLinContext.IsUserLoggedIn)
                                {
                                    throw new CPException(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                                }
                            }

                            // A blank template name passes null to the AI processor.
                            var template = string.IsNullOrWhiteSpace(Context.TemplateName) ? null : LlmGenerationTemplate.Load(Context.TemplateName, FlowContext);
                            // The AI processor receives the full left and right objects, not the
                            // remaining paths, and suggestions whose target is "(no match)" are
                            // dropped.
                            var results = new AiSemanticMatchProcessor(template, FlowContext).GetAiSemanticMatches(left, right)
                                .Where(item => item.Target != "(no match)").ToList();

                            results.ForEach(item =>
                            {
                                // A suggestion is kept only if neither its source nor its target
                                // already appears in any pair, including pairs from earlier steps.
                                if (!result.Any(r => r.Source == item.Source || r.Target == item.Target))
                                {
                                    result.Add(new Mapper(item.Source, item.Target, SmartMatchType.AiSemanticMatch.ToString()));
                                    // Only the fields of an added pair are removed, so fields of a
                                    // skipped suggestion stay in the remaining lists.
                                    leftDictionary.Remove(item.Source);
                                    rightDictionary.Remove(item.Target);
                                }
                            });

                            break;
                        }
                    default:

                        // A sequence value outside the three handled kinds stops the whole match
                        // with this exception.
                        throw new ArgumentOutOfRangeException(nameof(matchType), matchType, null);
                }
            });

            var response = new SmartMatchResponse
            {
                Mappers = result.ToArray(),
                RemainingLeft = leftDictionary.Values.ToArray(),
                RemainingRight = rightDictionary.Values.ToArray(),
                Context = Context
            };

            return response;
        }
    }
}
