/*
 * Decides whether two parsed syntax trees have the same structure. It handles command scripts,
 * which are lists of Atl commands, and the expression (Ae) and query (Aql) nodes inside them. Each
 * public entry point and each dispatcher first checks for nulls and requires the two runtime types
 * to match exactly. A pattern switch then sends the pair to a per-node overload that compares that
 * node's fields. Those overloads call back into the dispatchers for child nodes, so comparison
 * recurses down both trees together and stops at the first difference. Lists are compared position
 * by position. A node type with no switch arm throws an exception with the localized
 * UnexpectedNode message.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Aql;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using System;
using System.Linq;

namespace Selmerel.Parser
{
    /// <summary>
    /// Every member is static and the class has no fields, so each result depends only on the two
    /// trees passed in.
    /// </summary>
    public class AstComparer
    {
        /// <summary>
        /// Entry point for expression and query nodes, and the recursion point every Ae and Aql
        /// overload uses for its children. Two nulls are equal, and a single null is unequal.
        /// </summary>
        public static bool AreAstsEqual(AlBase e1, AlBase e2)
        {
            if (e1 == null && e2 == null)
            {
                return true;
            }

            if (e1 == null || e2 == null)
            {
                return false;
            }

            // The exact runtime type must match, so a derived node never equals its base. For
            // example, an AeParentheses wrapping a binary operation is unequal to the bare
            // AeBinaryOp. The check also ensures that each `e2 as X` below yields a non-null
            // value.
            if (e1.GetType() != e2.GetType())
            {
                return false;
            }

            // Arms are tried in order, and each `when` guard repeats the type test only to bind a
            // typed variable. An AlBase that is neither an AeExpression nor an AqlBase throws
            // instead of returning false.
            return e1 switch
            {
                AeExpression when e1 is AeExpression ae1 => AreEqual(ae1, e2 as AeExpression),
                AqlBase when e1 is AqlBase aqlBase1 => AreEqual(aqlBase1, e2 as AqlBase),
                _ => throw new Exception(Localization.Localizable.Messages.UnexpectedNode.Text)
            };
        }

        /// <summary>
        /// Script entry point. It returns false if either script is null, including when both are
        /// null, which differs from the node dispatchers where two nulls are equal.
        /// </summary>
        public static bool AreScriptsEqual(AtlScript s1, AtlScript s2)
        {
            if (s1 == null || s2 == null)
            {
                return false;
            }

            // A command-count mismatch ends the comparison before any command is visited. For
            // example, a script with 3 commands against one with 2 returns false at once.
            if (s1.Commands.Count != s2.Commands.Count)
            {
                return false;
            }

            // Commands are compared at the same index, so two scripts with the same commands in a
            // different order are unequal. The loop stops at the first mismatch, and later
            // commands are not examined.
            for (var i = 0; i < s1.Commands.Count; i++)
            {
                if (!AreEqual(s1.Commands[i], s2.Commands[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Dispatcher for a single command, using the same null and exact-type rules as
        /// AreAstsEqual.
        /// </summary>
        private static bool AreEqual(AtlCommand c1, AtlCommand c2)
        {
            if (c1 == null && c2 == null)
            {
                return true;
            }

            if (c1 == null || c2 == null)
            {
                return false;
            }

            if (c1.GetType() != c2.GetType())
            {
                return false;
            }

            // Because the runtime types already match, the `c2 as X` cast in the matching arm is
            // never null. The AtlRead and AtlUnstackBase arms also accept types derived from those
            // bases, and AtlRead dispatches further. A command type without an arm here throws.
            return c1 switch
            {
                AtlAddColumn when c1 is AtlAddColumn ac1 => AreEqual(ac1, c2 as AtlAddColumn),
                AtlRead when c1 is AtlRead r => AreEqual(r, c2 as AtlRead),
                AtlSelectColumns when c1 is AtlSelectColumns sc => AreEqual(sc, c2 as AtlSelectColumns),
                AtlSelectColumnsExcept when c1 is AtlSelectColumnsExcept sce => AreEqual(sce, c2 as AtlSelectColumnsExcept),
                AtlMoveColumn when c1 is AtlMoveColumn mc => AreEqual(mc, c2 as AtlMoveColumn),
                AtlModifyColumn when c1 is AtlModifyColumn mc => AreEqual(mc, c2 as AtlModifyColumn),
                AtlApplyExpToAll when c1 is AtlApplyExpToAll aetc => AreEqual(aetc, c2 as AtlApplyExpToAll),
                AtlSplitColumn when c1 is AtlSplitColumn sc => AreEqual(sc, c2 as AtlSplitColumn),
                AtlConcatenateColumns when c1 is AtlConcatenateColumns cc => AreEqual(cc, c2 as AtlConcatenateColumns),
                AtlSort when c1 is AtlSort s => AreEqual(s, c2 as AtlSort),
                AtlDistinct when c1 is AtlDistinct d => AreEqual(d, c2 as AtlDistinct),
                AtlFilter when c1 is AtlFilter f => AreEqual(f, c2 as AtlFilter),
                AtlWriteToFile when c1 is AtlWriteToFile wtf => AreEqual(wtf, c2 as AtlWriteToFile),
                AtlTrim when c1 is AtlTrim t => AreEqual(t, c2 as AtlTrim),
                AtlReplaceNulls when c1 is AtlReplaceNulls rn => AreEqual(rn, c2 as AtlReplaceNulls),
                AtlRemoveCharacters when c1 is AtlRemoveCharacters rc => AreEqual(rc, c2 as AtlRemoveCharacters),
                AtlFindReplace when c1 is AtlFindReplace fr => AreEqual(fr, c2 as AtlFindReplace),
                AtlUnion when c1 is AtlUnion u => AreEqual(u, c2 as AtlUnion),
                AtlChangeCase when c1 is AtlChangeCase cc => AreEqual(cc, c2 as AtlChangeCase),
                AtlAggregate when c1 is AtlAggregate a => AreEqual(a, c2 as AtlAggregate),
                AtlLookup when c1 is AtlLookup l => AreEqual(l, c2 as AtlLookup),
                AtlRoute when c1 is AtlRoute r => AreEqual(r, c2 as AtlRoute),
                AtlUseDataset when c1 is AtlUseDataset ud => AreEqual(ud, c2 as AtlUseDataset),
                AtlStack when c1 is AtlStack s => AreEqual(s, c2 as AtlStack),
                AtlUnstackBase when c1 is AtlUnstackBase us => AreEqual(us, c2 as AtlUnstackBase),
                AtlDataQualityRule when c1 is AtlDataQualityRule adr => AreEqual(adr, c2 as AtlDataQualityRule),
                AtlJoin when c1 is AtlJoin aj => AreEqual(aj, c2 as AtlJoin),
                AtlVariable when c1 is AtlVariable av => AreEqual(av, c2 as AtlVariable),
                _ => throw new Exception(Localization.Localizable.Messages.UnexpectedNode.Text)
            };
        }

        /// <summary>
        /// A variable matches when its name, value expression and data type match and its Direction
        /// values are equal under ==.
        /// </summary>
        private static bool AreEqual(AtlVariable c1, AtlVariable c2)
        {
            return AreEqual(c1.Name, c2.Name) && AreEqual(c1.ValueExpression, c2.ValueExpression) &&
                AreEqual(c1.DataType, c2.DataType) && c1.Direction == c2.Direction;
        }

        /// <summary>
        /// The join type is compared with == first, so the data source and keys are examined only
        /// when the join types agree.
        /// </summary>
        private static bool AreEqual(AtlJoin c1, AtlJoin c2)
        {
            return c1.JoinType == c2.JoinType && AreEqual(c1.DataSource, c2.DataSource) &&
                AreEqual(c1.JoinKeys, c2.JoinKeys) && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Join keys are compared pair by pair at the same position. Within each pair, the left key
        /// must match the left key and the right key must match the right key, so swapping the two
        /// sides of a pair makes the key lists unequal.
        /// </summary>
        private static bool AreEqual(AtlSelectedKeys c1, AtlSelectedKeys c2)
        {
            var nodes1 = c1.Nodes;
            var nodes2 = c2.Nodes;

            if (nodes1.Count != nodes2.Count)
            {
                return false;
            }

            for (int i = 0; i < nodes1.Count; i++)
            {
                if (!AreEqual(nodes1[i].LeftSelectedKey, nodes2[i].LeftSelectedKey) ||
                    !AreEqual(nodes1[i].RightSelectedKey, nodes2[i].RightSelectedKey))
                    
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A dataset-qualified column matches only when both the column part and the dataset part
        /// match.
        /// </summary>
        private static bool AreEqual(AtlDatasetColumnKey c1, AtlDatasetColumnKey c2)
        {
            return AreEqual(c1.Column, c2.Column) && AreEqual(c1.Dataset, c2.Dataset);
        }

        /// <summary>
        /// A quality-rule command carries nothing else to compare, so equality is delegated
        /// entirely to its validation rule.
        /// </summary>
        private static bool AreEqual(AtlDataQualityRule c1, AtlDataQualityRule c2)
        {
            return AreEqual(c1.ValidationRule, c2.ValidationRule);
        }

        /// <summary>
        /// All four parts of the rule must agree. Rules that differ only in IsWarning compare
        /// unequal even when their expression and messages are identical.
        /// </summary>
        private static bool AreEqual(AtlDataValidationRule c1, AtlDataValidationRule c2)
        {
            return AreEqual(c1.RuleExpression, c2.RuleExpression)
                && AreEqual(c1.Description, c2.Description)
                && AreEqual(c1.ErrorMessage, c2.ErrorMessage)
                && c1.IsWarning == c2.IsWarning;
        }

        /// <summary>
        /// Used for every type derived from AtlUnstackBase that the command dispatcher lets
        /// through. Columns, keys, output and destination must all match, and &amp;&amp; skips the
        /// remaining parts after the first mismatch.
        /// </summary>
        private static bool AreEqual(AtlUnstackBase c1, AtlUnstackBase c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && AreEqual(c1.Keys, c2.Keys)
                && AreEqual(c1.Output, c2.Output)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Constants are compared at the same index after a count check, so the same constants in a
        /// different order are unequal.
        /// </summary>
        private static bool AreEqual(AtlSelectedConstants c1, AtlSelectedConstants c2)
        {
            var nodes1 = c1.Nodes;
            var nodes2 = c2.Nodes;

            if (nodes1.Count != nodes2.Count)
            {
                return false;
            }

            for (int i = 0; i < nodes1.Count; i++)
            {
                if (!AreEqual(nodes1[i].Constant, nodes2[i].Constant))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// GroupMappings is compared with the == operator of its own type rather than through one
        /// of the overloads in this class.
        /// </summary>
        private static bool AreEqual(AtlStack c1, AtlStack c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && c1.GroupMappings == c2.GroupMappings
                && AreEqual(c1.ValueGroups, c2.ValueGroups)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// The outer list of value groups is compared position by position, and each group is then
        /// compared element by element by the AtlValueGroup overload. Both levels check the count
        /// before the loop.
        /// </summary>
        private static bool AreEqual(AtlSelectedValueGroups c1, AtlSelectedValueGroups c2)
        {
            var nodes1 = c1.Nodes;
            var nodes2 = c2.Nodes;

            if (nodes1.Count != nodes2.Count)
            {
                return false;
            }

            for (int i = 0; i < nodes1.Count; i++)
            {
                if (!AreEqual(nodes1[i], nodes2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Members of one value group are compared at matching positions after a count check.
        /// </summary>
        private static bool AreEqual(AtlValueGroup c1, AtlValueGroup c2)
        {
            var nodes1 = c1.Nodes;
            var nodes2 = c2.Nodes;

            if (nodes1.Count != nodes2.Count)
            {
                return false;
            }

            for (int i = 0; i < nodes1.Count; i++)
            {
                if (!AreEqual(nodes1[i], nodes2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A use-dataset command matches when its dataset reference matches.
        /// </summary>
        private static bool AreEqual(AtlUseDataset c1, AtlUseDataset c2)
        {
            return AreEqual(c1.Dataset, c2.Dataset);
        }

        /// <summary>
        /// Routes must have the same ordered rules and an equal default rule.
        /// </summary>
        private static bool AreEqual(AtlRoute c1, AtlRoute c2)
        {
            return AreEqual(c1.Rules, c2.Rules)
                && AreEqual(c1.DefaultRule, c2.DefaultRule);
        }

        /// <summary>
        /// Route rules are compared at matching positions, so reordering rules, which may change
        /// which rule applies, makes routes unequal.
        /// </summary>
        private static bool AreEqual(AtlSelectedRules c1, AtlSelectedRules c2)
        {
            var nodes1 = c1.Nodes;
            var nodes2 = c2.Nodes;

            if (nodes1.Count != nodes2.Count)
            {
                return false;
            }

            for (int i = 0; i < nodes1.Count; i++)
            {
                if (!AreEqual(nodes1[i], nodes2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A rule matches when both its condition expression and its target dataset match.
        /// </summary>
        private static bool AreEqual(AtlRouteRule c1, AtlRouteRule c2)
        {
            return AreEqual(c1.Expression, c2.Expression)
                && AreEqual(c1.Dataset, c2.Dataset);
        }

        /// <summary>
        /// A lookup matches only when the columns, source, lookup keys and destination all match.
        /// </summary>
        private static bool AreEqual(AtlLookup c1, AtlLookup c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && AreEqual(c1.Source, c2.Source)
                && AreEqual(c1.LookupKeys, c2.LookupKeys)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// An aggregation matches when its ordered list of functions and its destination match.
        /// </summary>
        private static bool AreEqual(AtlAggregate c1, AtlAggregate c2)
        {
            return AreEqual(c1.AggregateFunctions, c2.AggregateFunctions)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Aggregate functions are compared at matching positions after a count check.
        /// </summary>
        private static bool AreEqual(AtlSelectedAggregateFunctionsOnColumns c1, AtlSelectedAggregateFunctionsOnColumns c2)
        {
            var nodes1 = c1.Nodes;
            var nodes2 = c2.Nodes;

            if (nodes1.Count != nodes2.Count)
            {
                return false;
            }

            for (int i = 0; i < nodes1.Count; i++)
            {
                if (!AreEqual(nodes1[i], nodes2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The function kind is compared with ==, then the argument expression and the destination
        /// column.
        /// </summary>
        private static bool AreEqual(AtlAggregateFunctionOnExpression c1, AtlAggregateFunctionOnExpression c2)
        {
            return c1.Function == c2.Function
                && AreEqual(c1.ArgumentExpression, c2.ArgumentExpression)
                && AreEqual(c1.DestinationColumn, c2.DestinationColumn);
        }

        /// <summary>
        /// Columns are compared first, and then the target case with ==.
        /// </summary>
        private static bool AreEqual(AtlChangeCase c1, AtlChangeCase c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && c1.AlphaCase == c2.AlphaCase;
        }

        /// <summary>
        /// A union compares only the right-hand dataset and the destination.
        /// </summary>
        private static bool AreEqual(AtlUnion c1, AtlUnion c2)
        {
            return AreEqual(c1.RightDataset, c2.RightDataset)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Two find-and-replace commands that differ only in MatchCase are unequal.
        /// </summary>
        private static bool AreEqual(AtlFindReplace c1, AtlFindReplace c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && AreEqual(c1.FindString, c2.FindString)
                && AreEqual(c1.ReplaceString, c2.ReplaceString)
                && c1.MatchCase == c2.MatchCase;
        }

        /// <summary>
        /// Every removal flag is compared, as well as the explicit character set. Turning on a
        /// single extra option, such as RemoveDigits, makes the commands unequal.
        /// </summary>
        private static bool AreEqual(AtlRemoveCharacters c1, AtlRemoveCharacters c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && c1.RemoveDigits == c2.RemoveDigits
                && c1.RemoveLetters == c2.RemoveLetters
                && c1.RemoveAllWhitespaces == c2.RemoveAllWhitespaces
                && c1.RemoveDuplicateWhitespaces == c2.RemoveDuplicateWhitespaces
                && c1.RemovePunctuationCharacters == c2.RemovePunctuationCharacters
                && c1.RemoveTabsAndLineBreaks == c2.RemoveTabsAndLineBreaks
                && c1.RemoveSpecifiedCharacters == c2.RemoveSpecifiedCharacters
                && AreEqual(c1.CharactersToRemove, c2.CharactersToRemove);
        }

        /// <summary>
        /// Both null-replacement flags are checked before the column list.
        /// </summary>
        private static bool AreEqual(AtlReplaceNulls c1, AtlReplaceNulls c2)
        {
            return c1.ReplaceNullNumericsWithZeros == c2.ReplaceNullNumericsWithZeros
                && c1.ReplaceNullStringsWithBlanks == c2.ReplaceNullStringsWithBlanks
                && AreEqual(c1.Columns, c2.Columns);
        }

        /// <summary>
        /// A trim command matches when its TrimWhitespaces setting and its columns match.
        /// </summary>
        private static bool AreEqual(AtlTrim c1, AtlTrim c2)
        {
            return c1.TrimWhitespaces == c2.TrimWhitespaces
                && AreEqual(c1.Columns, c2.Columns);
        }

        /// <summary>
        /// Only the file path is compared, so file commands that differ in any other member of
        /// FileInfo still compare equal.
        /// </summary>
        private static bool AreEqual(AtlWriteToFile c1, AtlWriteToFile c2)
        {
            return AreEqual(c1.FileInfo.FilePath, c2.FileInfo.FilePath);
        }

        /// <summary>
        /// A file path matches when its Path member matches.
        /// </summary>
        private static bool AreEqual(AtlFilePath c1, AtlFilePath c2)
        {
            return AreEqual(c1.Path, c2.Path);
        }
        
        /// <summary>
        /// A filter matches when its filter expression and its destination dataset both match.
        /// </summary>
        private static bool AreEqual(AtlFilter c1, AtlFilter c2)
        {
            return AreEqual(c1.FilterExpression, c2.FilterExpression)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// A distinct command matches when its columns and its destination dataset match.
        /// </summary>
        private static bool AreEqual(AtlDistinct c1, AtlDistinct c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Both flags are compared before the sort keys. Sorts on the same keys that differ in case
        /// sensitivity are unequal.
        /// </summary>
        private static bool AreEqual(AtlSort c1, AtlSort c2)
        {
            return c1.IsDistinct == c2.IsDistinct
                && c1.IsCaseSensitive == c2.IsCaseSensitive
                && AreEqual(c1.SortKeys, c2.SortKeys)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Sort keys are compared at matching positions. Order matters because key order decides
        /// sort precedence.
        /// </summary>
        private static bool AreEqual(AtlSelectedSortKeys c1, AtlSelectedSortKeys c2)
        {
            var nodes1 = c1.Nodes;
            var nodes2 = c2.Nodes;

            if (nodes1.Count != nodes2.Count)
            {
                return false;
            }

            for (int i = 0; i < nodes1.Count; i++)
            {
                if (!AreEqual(nodes1[i], nodes2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A sort key matches only when both its column and its direction match.
        /// </summary>
        private static bool AreEqual(AtlSortKey c1, AtlSortKey c2)
        {
            return AreEqual(c1.Column, c2.Column) && c1.SortOrder == c2.SortOrder;
        }

        /// <summary>
        /// Concatenation compares the source columns, the delimiter and the destination column.
        /// </summary>
        private static bool AreEqual(AtlConcatenateColumns c1, AtlConcatenateColumns c2)
        {
            return AreEqual(c1.Columns, c2.Columns)
                && AreEqual(c1.Delimiter, c2.Delimiter)
                && AreEqual(c1.DestinationColumn, c2.DestinationColumn);
        }

        /// <summary>
        /// The scalar Count is compared with ==. The remaining parts go through their overloads.
        /// </summary>
        private static bool AreEqual(AtlSplitColumn c1, AtlSplitColumn c2)
        {
            return AreEqual(c1.SplitColumn, c2.SplitColumn)
                && AreEqual(c1.NewColumns, c2.NewColumns)
                && AreEqual(c1.SplitString, c2.SplitString)
                && c1.Count == c2.Count
                && AreEqual(c1.SplitExpressions, c2.SplitExpressions)
                && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Nodes is copied into lists so that Count and indexing are available. Each list is built
        /// once, before the loop.
        /// </summary>
        private static bool AreEqual(AtlSelectedExpressions c1, AtlSelectedExpressions c2)
        {
            var list1 = c1.Nodes.ToList();
            var list2 = c2.Nodes.ToList();

            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (var i = 0; i < list1.Count; i++)
            {
                if (!AreEqual(list1[i], list2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Apply-to-all compares only its expression.
        /// </summary>
        private static bool AreEqual(AtlApplyExpToAll c1, AtlApplyExpToAll c2)
        {
            return AreEqual(c1.ApplyExpression, c2.ApplyExpression);
        }

        /// <summary>
        /// Modify, move and add commands here compare only their Column member, which is delegated
        /// to the overload for its type.
        /// </summary>
        private static bool AreEqual(AtlModifyColumn c1, AtlModifyColumn c2)
        {
            return AreEqual(c1.Column, c2.Column);
        }

        private static bool AreEqual(AtlMoveColumn c1, AtlMoveColumn c2)
        {
            return AreEqual(c1.Column, c2.Column);
        }

        /// <summary>
        /// The shared column is compared before the runtime type. Different concrete move kinds are
        /// unequal even when the column matches.
        /// </summary>
        private static bool AreEqual(AtlMoveKeyBase c1, AtlMoveKeyBase c2)
        {
            if (!AreEqual(c1.Column, c2.Column))
            {
                return false;
            }

            if (c1.GetType() != c2.GetType())
            {
                return false;
            }

            // The casts cannot be null because the types matched above. AtlMoveToSpecified has
            // nothing beyond Column to compare here, so it is equal once the column matches. An
            // unknown move kind throws.
            return c1 switch
            {
                AtlMoveByDisplacement => AreEqual(c1 as AtlMoveByDisplacement, c2 as AtlMoveByDisplacement),
                AtlMoveWrtColumn => AreEqual(c1 as AtlMoveWrtColumn, c2 as AtlMoveWrtColumn),
                AtlMoveToSpecified => true,
                _ => throw new Exception(Localization.Localizable.Messages.UnexpectedNode.Text),
            };
        }

        /// <summary>
        /// Moving relative to a column matches when the reference column matches.
        /// </summary>
        private static bool AreEqual(AtlMoveWrtColumn c1, AtlMoveWrtColumn c2)
        {
            return AreEqual(c1.DestinationColumn, c2.DestinationColumn);
        }

        /// <summary>
        /// Moving by displacement matches when the displacement values match.
        /// </summary>
        private static bool AreEqual(AtlMoveByDisplacement c1, AtlMoveByDisplacement c2)
        {
            return AreEqual(c1.Displacement, c2.Displacement);
        }

        /// <summary>
        /// Selection matches when its column list and destination match.
        /// </summary>
        private static bool AreEqual(AtlSelectColumnsBase c1, AtlSelectColumnsBase c2)
        {
            return AreEqual(c1.Columns, c2.Columns) && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Columns are compared at matching positions after a count check.
        /// </summary>
        private static bool AreEqual(AtlSelectedColumns c1, AtlSelectedColumns c2)
        {
            if (c1.Nodes.Count != c2.Nodes.Count)
            {
                return false;
            }

            for(var i = 0; i < c1.Nodes.Count; i++)
            {
                if(!AreEqual(c1.Nodes[i], c2.Nodes[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Dispatcher for expressions, with the same null, exact-type and ordered-arm rules as the
        /// command dispatcher. An expression kind without an arm throws.
        /// </summary>
        private static bool AreEqual(AeExpression e1, AeExpression e2)
        {
            if (e1 == null && e2 == null)
            {
                return true;
            }

            if (e1 == null || e2 == null)
            {
                return false;
            }

            if (e1.GetType() != e2.GetType())
            {
                return false;
            }

            return e1 switch
            {
                AeConstant when e1 is AeConstant ae1 => AreEqual(ae1, e2 as AeConstant),
                AeExists when e1 is AeExists ae1 => AreEqual(ae1, e2 as AeExists),
                AeBinaryOp when e1 is AeBinaryOp ae1 => AreEqual(ae1, e2 as AeBinaryOp),
                AeBetween when e1 is AeBetween ae1 => AreEqual(ae1, e2 as AeBetween),
                AeFunction when e1 is AeFunction ae1 => AreEqual(ae1, e2 as AeFunction),
                AeIdentifier when e1 is AeIdentifier ae1 => AreEqual(ae1, e2 as AeIdentifier),
                AeMemberAccess when e1 is AeMemberAccess ae1 => AreEqual(ae1, e2 as AeMemberAccess),
                AeArguments when e1 is AeArguments ae1 => AreEqual(ae1, e2 as AeArguments),
                AeArgument when e1 is AeArgument ae1 => AreEqual(ae1, e2 as AeArgument),
                AeParentheses when e1 is AeParentheses ae1 => AreEqual(ae1, e2 as AeParentheses),
                AeBrackets when e1 is AeBrackets ae1 => AreEqual(ae1, e2 as AeBrackets),
                AeInterpolated when e1 is AeInterpolated ae1 => AreEqual(ae1, e2 as AeInterpolated),
                AeIndexer when e1 is AeIndexer ae1 => AreEqual(ae1, e2 as AeIndexer),
                AeUnaryOp when e1 is AeUnaryOp ae1 => AreEqual(ae1, e2 as AeUnaryOp),
                AeInClause when e1 is AeInClause ae1 => AreEqual(ae1, e2 as AeInClause),
                _ => throw new Exception(Localization.Localizable.Messages.UnexpectedNode.Text),
            };
        }

        /// <summary>
        /// This overload has no null or type check of its own. When it is reached from
        /// AreAstsEqual, both nodes are already non-null and of the same type, so each cast is
        /// non-null.
        /// </summary>
        private static bool AreEqual(AqlBase q1, AqlBase q2)
        {
            return q1 switch
            {
                AqlSelect when q1 is AqlSelect aqlBase1 => AreEqual(aqlBase1, q2 as AqlSelect),
                AqlTop when q1 is AqlTop aqlBase1 => AreEqual(aqlBase1, q2 as AqlTop),
                AqlSelectItem when q1 is AqlSelectItem aqlBase1 => AreEqual(aqlBase1, q2 as AqlSelectItem),
                AqlSelectItemWildCard when q1 is AqlSelectItemWildCard aqlBase1 => AreEqual(aqlBase1, q2 as AqlSelectItemWildCard),
                AqlFrom when q1 is AqlFrom aqlBase1 => AreEqual(aqlBase1, q2 as AqlFrom),
                AqlWhere when q1 is AqlWhere aqlBase1 => AreEqual(aqlBase1, q2 as AqlWhere),
                AqlGroupBy when q1 is AqlGroupBy aqlBase1 => AreEqual(aqlBase1, q2 as AqlGroupBy),
                AqlGroupByItem when q1 is AqlGroupByItem aqlBase1 => AreEqual(aqlBase1, q2 as AqlGroupByItem),
                AqlOrderBy when q1 is AqlOrderBy aqlBase1 => AreEqual(aqlBase1, q2 as AqlOrderBy),
                AqlOrderItem when q1 is AqlOrderItem aqlBase1 => AreEqual(aqlBase1, q2 as AqlOrderItem),
                AqlSkip when q1 is AqlSkip aqlBase1 => AreEqual(aqlBase1, q2 as AqlSkip),
                AqlQuery when q1 is AqlQuery aqlBase1 => AreEqual(aqlBase1, q2 as AqlQuery),
                _ => throw new Exception(Localization.Localizable.Messages.UnexpectedNode.Text)
            };
        }

        /// <summary>
        /// Constants are equal when their Token values are equal under that type's == operator.
        /// </summary>
        private static bool AreEqual(AeConstant e1, AeConstant e2)
        {
            if (e1 == null && e2 == null)
            {
                return true;
            }

            if (e1 == null || e2 == null)
            {
                return false;
            }

            return e1.Token == e2.Token;
        }

        /// <summary>
        /// The NOT flag is checked first, and the subquery is then compared through the general
        /// entry point.
        /// </summary>
        private static bool AreEqual(AeExists e1, AeExists e2)
        {
            return e1.NotExists == e2.NotExists && AreAstsEqual(e1.Query, e2.Query);
        }

        /// <summary>
        /// Operands are compared in position, so `a + b` and `b + a` are unequal even for a
        /// commutative operator.
        /// </summary>
        private static bool AreEqual(AeBinaryOp e1, AeBinaryOp e2)
        {
            return e1.Operator == e2.Operator && AreAstsEqual(e1.Left, e2.Left) && AreAstsEqual(e1.Right, e2.Right);
        }

        /// <summary>
        /// The tested value, both bounds and the NOT flag must all match.
        /// </summary>
        private static bool AreEqual(AeBetween e1, AeBetween e2)
        {
            return AreAstsEqual(e1.Left, e2.Left)
                && AreAstsEqual(e1.From, e2.From)
                && AreAstsEqual(e1.To, e2.To)
                && e1.IsNot == e2.IsNot;
        }

        /// <summary>
        /// A call matches when its callee (Left) and its argument list both match.
        /// </summary>
        private static bool AreEqual(AeFunction e1, AeFunction e2)
        {
            return AreAstsEqual(e1.Left, e2.Left) && AreEqual(e1.Args, e2.Args);
        }

        /// <summary>
        /// object.Equals with null is true only for a null argument. This branch therefore returns
        /// true only when both identifiers are null, and false when just one is.
        /// </summary>
        private static bool AreEqual(AeIdentifier e1, AeIdentifier e2)
        {
            if (object.Equals(e1, null) || object.Equals(e2, null))
            {
                return object.Equals(e1, e2);
            }

            return e1.Token == e2.Token;
        }

        /// <summary>
        /// A member access matches when both the left and right parts match.
        /// </summary>
        private static bool AreEqual(AeMemberAccess e1, AeMemberAccess e2)
        {
            return AreAstsEqual(e1.Left, e2.Left) && AreAstsEqual(e1.Right, e2.Right);
        }

        /// <summary>
        /// Arguments are compared in order after a count check, so f(x, y) differs from f(y, x).
        /// </summary>
        private static bool AreEqual(AeArguments e1, AeArguments e2)
        {
            if (e1.Nodes.Count != e2.Nodes.Count)
            {
                return false;
            }

            for (int i = 0; i < e1.Nodes.Count; i++)
            {
                if (!AreAstsEqual(e1.Nodes[i], e2.Nodes[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The null-conditional operators allow a null argument. Two nulls reach AreAstsEqual(null,
        /// null) and are equal, while a single null is unequal.
        /// </summary>
        private static bool AreEqual(AeArgument e1, AeArgument e2)
        {
            return AreAstsEqual(e1?.Value, e2?.Value);
        }

        /// <summary>
        /// Parentheses and brackets compare only their inner operand, which means the wrapper kind
        /// is settled by the dispatcher's type check.
        /// </summary>
        private static bool AreEqual(AeParentheses e1, AeParentheses e2)
        {
            return AreAstsEqual(e1.Operand, e2.Operand);
        }

        private static bool AreEqual(AeBrackets e1, AeBrackets e2)
        {
            return AreAstsEqual(e1.Operand, e2.Operand);
        }

        /// <summary>
        /// Interpolated parts are compared in sequence after a count check.
        /// </summary>
        private static bool AreEqual(AeInterpolated e1, AeInterpolated e2)
        {
            if (e1.Nodes.Count != e2.Nodes.Count)
            {
                return false;
            }

            for (int i = 0; i < e1.Nodes.Count; i++)
            {
                if (!AreAstsEqual(e1.Nodes[i], e2.Nodes[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A unary operation matches when its operator and its operand both match.
        /// </summary>
        private static bool AreEqual(AeUnaryOp e1, AeUnaryOp e2)
        {
            return e1.Operator == e2.Operator && AreAstsEqual(e1.Operand, e2.Operand);
        }

        /// <summary>
        /// An indexer matches when both the indexed expression and the index argument match.
        /// </summary>
        private static bool AreEqual(AeIndexer e1, AeIndexer e2)
        {
            return AreAstsEqual(e1.Left, e2.Left) && AreAstsEqual(e1.Arg, e2.Arg);
        }

        /// <summary>
        /// The NOT flag, the tested value and the candidate list must all match.
        /// </summary>
        private static bool AreEqual(AeInClause e1, AeInClause e2)
        {
            return e1.IsNot == e2.IsNot && AreAstsEqual(e1.Left, e2.Left) && AreAstsEqual(e1.Args, e2.Args);
        }

        /// <summary>
        /// Any clause may be absent. When both queries lack it, for example neither has a WHERE,
        /// AreAstsEqual treats the two nulls as equal.
        /// </summary>
        private static bool AreEqual(AqlQuery e1, AqlQuery e2)
        {
            return AreAstsEqual(e1.Select, e2.Select)
                && AreAstsEqual(e1.From, e2.From)
                && AreAstsEqual(e1.Where, e2.Where)
                && AreAstsEqual(e1.OrderBy, e2.OrderBy)
                && AreAstsEqual(e1.GroupBy, e2.GroupBy)
                && AreAstsEqual(e1.Skip, e2.Skip);
        }

        /// <summary>
        /// Distinct flag, TOP clause and item count are checked together before the items are
        /// visited one by one.
        /// </summary>
        private static bool AreEqual(AqlSelect e1, AqlSelect e2)
        {
            if (e1.IsDistinct != e2.IsDistinct
                || !AreAstsEqual(e1.Top, e2.Top)
                || e1.Items.Count != e2.Items.Count)
            {
                return false;
            }

            for (int i = 0; i < e1.Items.Count; i++)
            {
                if (!AreAstsEqual(e1.Items[i], e2.Items[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// TOP and SKIP compare their Value members with ==.
        /// </summary>
        private static bool AreEqual(AqlTop e1, AqlTop e2)
        {
            return e1.Value == e2.Value;
        }

        /// <summary>
        /// The alias is compared with == before the selected expression.
        /// </summary>
        private static bool AreEqual(AqlSelectItem e1, AqlSelectItem e2)
        {
            return e1.Alias == e2.Alias && AreAstsEqual(e1.Expression, e2.Expression);
        }

        /// <summary>
        /// A wildcard matches when its Prefix matches. A null prefix on both sides counts as equal.
        /// </summary>
        private static bool AreEqual(AqlSelectItemWildCard e1, AqlSelectItemWildCard e2)
        {
            return AreAstsEqual(e1.Prefix, e2.Prefix);
        }

        /// <summary>
        /// A FROM clause matches when its source object matches.
        /// </summary>
        private static bool AreEqual(AqlFrom e1, AqlFrom e2)
        {
            return AreAstsEqual(e1.FromObject, e2.FromObject);
        }

        /// <summary>
        /// A WHERE clause matches when its condition matches.
        /// </summary>
        private static bool AreEqual(AqlWhere e1, AqlWhere e2)
        {
            return AreAstsEqual(e1.Condition, e2.Condition);
        }

        /// <summary>
        /// ORDER BY items are compared in position, because their order decides precedence.
        /// </summary>
        private static bool AreEqual(AqlOrderBy e1, AqlOrderBy e2)
        {
            if (e1.Items.Count != e2.Items.Count)
            {
                return false;
            }

            for (int i = 0; i < e1.Items.Count; i++)
            {
                if (!AreAstsEqual(e1.Items[i], e2.Items[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An order item matches when its direction and its expression both match.
        /// </summary>
        private static bool AreEqual(AqlOrderItem e1, AqlOrderItem e2)
        {
            return e1.IsDescending == e2.IsDescending && AreAstsEqual(e1.Expression, e2.Expression);
        }

        /// <summary>
        /// GROUP BY items are compared in position after a count check.
        /// </summary>
        private static bool AreEqual(AqlGroupBy e1, AqlGroupBy e2)
        {
            if (e1.Items.Count != e2.Items.Count)
            {
                return false;
            }

            for (int i = 0; i < e1.Items.Count; i++)
            {
                if (!AreAstsEqual(e1.Items[i], e2.Items[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A grouping item matches when its expression matches.
        /// </summary>
        private static bool AreEqual(AqlGroupByItem e1, AqlGroupByItem e2)
        {
            return AreAstsEqual(e1.Expression, e2.Expression);
        }

        private static bool AreEqual(AqlSkip e1, AqlSkip e2)
        {
            return e1.Value == e2.Value;
        }

        private static bool AreEqual(AtlAddColumn c1, AtlAddColumn c2)
        {
            return AreEqual(c1.Column, c2.Column);
        }

        /// <summary>
        /// Only AtlReadFromSource is handled. Any other read kind throws.
        /// </summary>
        private static bool AreEqual(AtlRead c1, AtlRead c2)
        {
            return c1 switch
            {
                AtlReadFromSource when c1 is AtlReadFromSource ar => AreEqual(ar, c2 as AtlReadFromSource),
                _ => throw new Exception(Localization.Localizable.Messages.UnexpectedNode.Text)
            };
        }

        /// <summary>
        /// A read matches when its shared action, select query, parameter list and destination all
        /// match.
        /// </summary>
        private static bool AreEqual(AtlReadFromSource c1, AtlReadFromSource c2)
        {
            return AreEqual(c1.SharedAction, c2.SharedAction)
                    && AreEqual(c1.SelectQuery, c2.SelectQuery)
                    && AreEqual(c1.Parameters, c2.Parameters)
                    && AreEqual(c1.DestinationDataset, c2.DestinationDataset);
        }

        /// <summary>
        /// Parameters are compared by index, and both the name and the value at each position must
        /// match. The same parameters listed in another order are unequal.
        /// </summary>
        private static bool AreEqual(AtlSourceActionParameters c1, AtlSourceActionParameters c2)
        {
            if (c1.Count != c2.Count)
            {
                return false;
            }

            for (var i = 0; i < c1.Count; i++)
            {
                if (!AreEqual(c1[i].Name, c2[i].Name) || !AreEqual(c1[i].Value, c2[i].Value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Either query may be absent. Two absent queries are equal, and one absent query is
        /// unequal.
        /// </summary>
        private static bool AreEqual(AtlAqlQuery c1, AtlAqlQuery c2)
        {
            if (c1 == null && c2 == null)
            {
                return true;
            }

            if (c1 == null || c2 == null)
            {
                return false;
            }

            return AreEqual(c1.Query, c2.Query);
        }

        /// <summary>
        /// A column matches only when all five members match, including its index and header.
        /// </summary>
        private static bool AreEqual(AtlColumn c1, AtlColumn c2)
        {
            return AreEqual(c1.Name, c2.Name)
                && AreEqual(c1.Expression, c2.Expression)
                && AreEqual(c1.Index, c2.Index)
                && AreEqual(c1.Header, c2.Header)
                && AreEqual(c1.DataType, c2.DataType);
        }

        /// <summary>
        /// A null-safe wrapper that unwraps the inner expression and compares it.
        /// </summary>
        private static bool AreEqual(AtlExpression c1, AtlExpression c2)
        {
            if (c1 == null && c2 == null)
            {
                return true;
            }

            if (c1 == null || c2 == null)
            {
                return false;
            }

            return AreEqual(c1.Expression, c2.Expression);
        }

        /// <summary>
        /// Two absent data types are equal. Otherwise only the Type member is compared.
        /// </summary>
        private static bool AreEqual(AtlDataType c1, AtlDataType c2)
        {
            if (c1 == null && c2 == null)
            {
                return true;
            }

            if (c1 == null || c2 == null)
            {
                return false;
            }

            return c1.Type == c2.Type;
        }
    }
}
