/*
 * Keeps an in-memory list of data quality validation rules, read from the catalog's XML rule list,
 * and tracks each rule's lifecycle through its ValidityStatus instead of removing it at once. Add,
 * edit and delete requests change entries in that list. Edits and deletes of rules from the last
 * run (SCHEDULED or RUNRULEUPDATED) get the RUNRULE statuses, so PopulateValidity can still skip
 * their result blocks. PopulateValidity maps a flat list of result strings onto rules in list
 * order and writes percentages into matching DTO rules. DeletePendingDataQualityRules drops the
 * entries marked deleted, and the MarkEvery methods overwrite every status at once.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public class DataQualityValidationRuleManager
    {
        /// <summary>
        /// Working list shared by every method. AddRule, DeleteRules, UpdateDataQualityRule and the
        /// MarkEvery methods return this same instance, so callers hold a live reference to it.
        /// </summary>
        private List<DataQualityValidationRule> allRules;
        /// <summary>
        /// When the result list holds only this exact string, ShouldRulesPopulate sets validity -2
        /// on every filtered DTO and skips the calculation.
        /// </summary>
        private const string _FILEINUSECONSTANT = "Null";

        /// <summary>
        /// Loads the rules straight away, so lookups and counts work as soon as the object is
        /// built.
        /// </summary>
        public DataQualityValidationRuleManager(ResourceCatalogArtifact artifact)
        {
            Catalog = artifact;
            allRules = GetAllRules();
        }

        /// <summary>
        /// Gives a manager with no catalog and an empty list; GetAllRules and GetDataQualityRules
        /// both return empty lists for it.
        /// </summary>
        private DataQualityValidationRuleManager()
        {
            Catalog = null;
            allRules = new List<DataQualityValidationRule>();
        }

        private ResourceCatalogArtifact Catalog { get; set; }

        public DataQualityRuleStatus ValidityStatus { get; set; }

        /// <summary>
        /// Every generated rule starts as ADDED; UpdateDataQualityRule then overwrites that status
        /// with one based on the rule it replaces.
        /// </summary>
        private DataQualityValidationRule GenerateValidationRule(AddDataQualityRule request, string userName)
        {
            var currentRule = new DataQualityValidationRule()
            {
                Description = request.RuleName,
                FieldName = request.RuleField,
                IsActive = request.IsActive,
                ExpressionText = request.Expression,
                FieldDescription = request.Description,
                CreatedBy = userName,
                CreatedDate = request.CreatedDate,
                ValidityStatus = DataQualityRuleStatus.ADDED
            };

            return currentRule;
        }

        /// <summary>
        /// Returns an empty list when there is no catalog, when the XML is null or empty, or when
        /// it equals the localized ShouldHaveXml string. A null result from Deserialize also
        /// becomes an empty list, while malformed XML makes XmlSerializer throw an
        /// InvalidOperationException, which is not caught here.
        /// </summary>
        private List<DataQualityValidationRule> GetAllRules()
        {
            if (Catalog == null)
            {
                return new List<DataQualityValidationRule>();
            }

            var xml = Catalog.ProfileQualityInfo.DataQualityRuleList;

            if (string.IsNullOrEmpty(xml) || xml.Equals(Strings.ShouldHaveXml))
            {
                return new List<DataQualityValidationRule>();
            }

            using var textReader = new StringReader(xml);

            var serializer = new XmlSerializer(typeof(List<DataQualityValidationRule>));
            return serializer.Deserialize(textReader) as List<DataQualityValidationRule> ?? new List<DataQualityValidationRule>();
        }

        /// <summary>
        /// Returns the index of the first rule that is not marked deleted and whose field and
        /// expression match exactly (ordinal, case-sensitive), or -1. Rule names are not compared,
        /// so two live rules that differ only by name resolve to the first one.
        /// </summary>
        private int GetIndexOfNonDeletedRule(DataQualityRule rule)
        {
            for (var i = 0; i < allRules.Count; i++)
            {
                if (allRules[i].FieldName.Equals(rule.Column, StringComparison.Ordinal) &&
                    allRules[i].ExpressionText.Equals(rule.Expression, StringComparison.Ordinal) &&
                    allRules[i].ValidityStatus != DataQualityRuleStatus.DELETED
                    && allRules[i].ValidityStatus != DataQualityRuleStatus.RUNRULEDELETED)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same search as the overload above, reading the request's RuleField and Expression.
        /// </summary>
        private int GetIndexOfNonDeletedRule(AddDataQualityRule rule)
        {
            for (var i = 0; i < allRules.Count; i++)
            {
                if (allRules[i].FieldName.Equals(rule.RuleField, StringComparison.Ordinal) &&
                    allRules[i].ExpressionText.Equals(rule.Expression, StringComparison.Ordinal) &&
                    allRules[i].ValidityStatus != DataQualityRuleStatus.DELETED
                    && allRules[i].ValidityStatus != DataQualityRuleStatus.RUNRULEDELETED)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A rule change is major only if the trimmed expression text or the field name differs. A
        /// rename, description change or active-flag change alone is minor, and so are whitespace
        /// edits: "x &gt; 1 " against "x &gt; 1" gives false.
        /// </summary>
        private bool CheckForMajorUpdate(DataQualityValidationRule oldRule, DataQualityValidationRule updatedRule)
        {
            if (oldRule.Expression.Text.Trim().Equals(updatedRule.Expression.Text.Trim()) &&
                oldRule.FieldName.Equals(updatedRule.FieldName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the rules that own a result block from the last run. PopulateValidity divides the
        /// result list by this count, so it must match how the results were produced.
        /// </summary>
        public int GetNumberOfLastRunRules()
        {
            int count = 0;

            foreach (DataQualityValidationRule rule in this.allRules)
            {
                if (rule.ValidityStatus == DataQualityRuleStatus.SCHEDULED ||
                rule.ValidityStatus == DataQualityRuleStatus.RUNRULEUPDATED ||
                rule.ValidityStatus == DataQualityRuleStatus.RUNRULEDELETED)
                {
                    count++;
                }
            }

            return count;
        }

        public DataQualityValidationRule CreateNewValidationRule(AddDataQualityRule request, string userName)
        {
            return GenerateValidationRule(request, userName);
        }

        /// <summary>
        /// Unlike GetAllRules, this replaces the working list with the freshly read rules,
        /// discarding changes that were not saved. When the XML is missing or equals ShouldHaveXml,
        /// it returns a new empty list and leaves the working list untouched.
        /// </summary>
        public List<DataQualityValidationRule> GetDataQualityRules()
        {
            if (Catalog == null)
            {
                return new List<DataQualityValidationRule>();
            }

            var xml = Catalog.ProfileQualityInfo.DataQualityRuleList;

            if (string.IsNullOrEmpty(xml) || xml.Equals(Strings.ShouldHaveXml))
            {
                return new List<DataQualityValidationRule>();
            }

            using (var textReader = new StringReader(xml))
            {
                var serializer = new XmlSerializer(typeof(List<DataQualityValidationRule>));
                allRules = serializer.Deserialize(textReader) as List<DataQualityValidationRule> ?? new List<DataQualityValidationRule>();
                return allRules;
            }
        }

        /// <summary>
        /// Only live rules count. The match is an exact ordinal comparison of expression and field,
        /// and names are ignored.
        /// </summary>
        public bool DoRuleAlreadyExists(AddDataQualityRule newRule)
        {
            foreach (DataQualityValidationRule rule in this.allRules)
            {
                if (rule.ValidityStatus != DataQualityRuleStatus.DELETED
                   && rule.ValidityStatus != DataQualityRuleStatus.RUNRULEDELETED
                   && rule.ExpressionText.Equals(newRule.Expression, StringComparison.Ordinal)
                   && rule.FieldName.Equals(newRule.RuleField, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// No duplicate check is made here; DoRuleAlreadyExists is the separate check.
        /// </summary>
        public List<DataQualityValidationRule> AddRule(DataQualityValidationRule ruleToBeAdded)
        {
            allRules.Add(ruleToBeAdded);

            return allRules;
        }

        /// <summary>
        /// Rules are matched by column and expression, and DTOs with no live match are ignored. A
        /// rule from the last run becomes RUNRULEDELETED, so its result block is still skipped; any
        /// other rule becomes DELETED. Entries stay in the list until DeletePendingDataQualityRules
        /// removes them.
        /// </summary>
        public List<DataQualityValidationRule> DeleteRules(DataQualityRule[] dqRules)
        {
            foreach (var rule in dqRules)
            {
                // The DTO is wrapped as an add request only so that the AddDataQualityRule lookup
                // overload can be used. RuleName is carried but not compared.
                var newRule = new AddDataQualityRule()
                {
                    RuleName = rule.Name,
                    RuleField = rule.Column,
                    Expression = rule.Expression
                };

                var index = GetIndexOfNonDeletedRule(newRule);

                if (index != -1)
                {
                    if (allRules[index].ValidityStatus == DataQualityRuleStatus.SCHEDULED
                      || allRules[index].ValidityStatus == DataQualityRuleStatus.RUNRULEUPDATED)
                    {
                        allRules[index].ValidityStatus = DataQualityRuleStatus.RUNRULEDELETED;
                    }
                    else
                    {
                        allRules[index].ValidityStatus = DataQualityRuleStatus.DELETED;
                    }
                }
            }

            return allRules;
        }

        /// <summary>
        /// Replaces the matched previous rule in place, which keeps its list position and therefore
        /// its result-block order. If the previous rule is not found among the live rules, the list
        /// comes back unchanged.
        /// </summary>
        public List<DataQualityValidationRule> UpdateDataQualityRule(EditDataQualityRule request, string userName)
        {
            var updatedRule = GenerateValidationRule(request.UpdatedRule, userName);
            var indexOfRule = GetIndexOfNonDeletedRule(request.PreviousRule);

            if (indexOfRule < 0) return allRules;

            var isMajorUpdate = CheckForMajorUpdate(allRules[indexOfRule], updatedRule);

            // The isMajorUpdate gate is needed because, for a minor edit, field and expression are
            // unchanged, so DoRuleAlreadyExists would match the edited rule itself.
            if (DoRuleAlreadyExists(request.UpdatedRule) & isMajorUpdate)
            {
                throw new DataQualityRuleAlreadyExistsException();
            }

            // Worked cases: an old SCHEDULED rule with a new expression becomes RUNRULEUPDATED. An
            // old ADDED rule that is switched active becomes UPDATED. An old SCHEDULED rule that
            // is only renamed stays SCHEDULED.
            if (isMajorUpdate || allRules[indexOfRule].IsActive != updatedRule.IsActive)
            {
                updatedRule.ValidityStatus = allRules[indexOfRule].ValidityStatus == DataQualityRuleStatus.SCHEDULED
                    || allRules[indexOfRule].ValidityStatus == DataQualityRuleStatus.RUNRULEUPDATED
                ? DataQualityRuleStatus.RUNRULEUPDATED
                : DataQualityRuleStatus.UPDATED;
            }
            else
            {
                updatedRule.ValidityStatus = allRules[indexOfRule].ValidityStatus;
            }

            // The request's CreatedDate is discarded in favour of the original one, so an edit
            // never changes when the rule was created.
            var originalDate = allRules[indexOfRule].CreatedDate;
            allRules[indexOfRule] = updatedRule;
            allRules[indexOfRule].CreatedDate = originalDate;

            return allRules;
        }

        /// <summary>
        /// Ids are list positions 0, 1, 2 and so on, and Validity starts at -1 until
        /// PopulateValidity fills it. Rules marked deleted are included; RemoveRules strips them
        /// afterwards.
        /// </summary>
        public List<DataQualityRule> PopulateDataQualityRulesDTFromDataQualityRules()
        {
            List<DataQualityRule> temporaryDataQualityRules = new List<DataQualityRule>(this.allRules.Count);
            var i = 0;
            foreach (var rule in this.allRules)
            {
                temporaryDataQualityRules.Add(new DataQualityRule()
                {
                    Id = i++,
                    Name = rule.Description,
                    Column = rule.FieldName,
                    Description = rule.FieldDescription,
                    Validity = -1d,
                    Status = rule.IsActive,
                    CreatedBy = rule.CreatedBy,
                    CreatedWhen = rule.CreatedDate,
                    Expression = rule.ExpressionText,
                });
            }

            return temporaryDataQualityRules;
        }

        /// <summary>
        /// For each rule marked deleted, this removes the first DTO whose name, column and
        /// expression match ignoring case. Only one DTO is removed per rule, so duplicate DTOs
        /// remain.
        /// </summary>
        public void RemoveRules(List<DataQualityRule> rules)
        {
            for (var i = 0; i < allRules.Count; i++)
            {
                var rule = allRules[i];

                if (rule.ValidityStatus == DataQualityRuleStatus.RUNRULEDELETED || rule.ValidityStatus == DataQualityRuleStatus.DELETED)
                {
                    var index = rules.FindIndex(currentRule => currentRule.Name.Equals(rule.Description, StringComparison.OrdinalIgnoreCase)
                            && currentRule.Column.Equals(rule.FieldName, StringComparison.OrdinalIgnoreCase)
                            && currentRule.Expression.Equals(rule.ExpressionText, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0)
                    {
                        rules.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the matching DTOs of active last-run rules in working-list order. DTOs that have
        /// no such rule are left out, and so are rules with no matching DTO.
        /// </summary>
        public List<DataQualityRule> FilterActiveRunRules(List<DataQualityRule> rules)
        {
            var filteredRules = new List<DataQualityRule>();
            for (var i = 0; i < allRules.Count; i++)
            {
                var rule = allRules[i];

                if (rule.ValidityStatus == DataQualityRuleStatus.SCHEDULED || rule.ValidityStatus == DataQualityRuleStatus.RUNRULEUPDATED)
                {
                    var index = rules.FindIndex(currentRule => currentRule.Name.Equals(rule.Description, StringComparison.OrdinalIgnoreCase)
                            && currentRule.Column.Equals(rule.FieldName, StringComparison.OrdinalIgnoreCase)
                            && currentRule.Expression.Equals(rule.ExpressionText, StringComparison.OrdinalIgnoreCase));

                    if (index >= 0 && rule.IsActive)
                    {
                        filteredRules.Add(rules[index]);
                    }
                }
            }

            return filteredRules;
        }

        public DataQualityRuleList GetAllDataQualityRules()
        {
            var ruleList = new DataQualityRuleList();

            foreach (var item in allRules)
            {
                // Each rule is added to the list through its ValidationRule type.
                ValidationRule rule = item;

                ruleList.Add(rule);
            }

            return ruleList;
        }

        public void DeletePendingDataQualityRules()
        {
            for (var i = 0; i < allRules.Count; i++)
            {
                if (allRules[i].ValidityStatus == DataQualityRuleStatus.DELETED || allRules[i].ValidityStatus == DataQualityRuleStatus.RUNRULEDELETED)
                {
                    allRules.RemoveAt(i);
                    // Stepping i back after RemoveAt keeps the loop from skipping the element that
                    // shifts into the removed slot.
                    i--;
                }
            }
        }

        /// <summary>
        /// Deletion markers are overwritten too, so entries still pending deletion become SCHEDULED
        /// unless DeletePendingDataQualityRules has run before.
        /// </summary>
        public List<DataQualityValidationRule> MarkEveryRuleAsScheduled()
        {
            foreach (var rule in allRules)
            {
                rule.ValidityStatus = DataQualityRuleStatus.SCHEDULED;
            }

            return allRules;
        }

        /// <summary>
        /// As with MarkEveryRuleAsScheduled, deleted entries become ADDED again if they were not
        /// removed first.
        /// </summary>
        public List<DataQualityValidationRule> MarkEveryRuleAsAdded()
        {
            foreach (var rule in allRules)
            {
                rule.ValidityStatus = DataQualityRuleStatus.ADDED;
            }

            return allRules;
        }

        /// <summary>
        /// Writes to the first DTO whose name, column and expression match ignoring case; nothing
        /// happens when none matches.
        /// </summary>
        private void updateValidity(DataQualityValidationRule rule, List<DataQualityRule> filteredRules, double validity)
        {
            var validationRule = filteredRules.Find(currentRule => currentRule.Name.Equals(rule.Description, StringComparison.OrdinalIgnoreCase)
                            && currentRule.Column.Equals(rule.FieldName, StringComparison.OrdinalIgnoreCase)
                            && currentRule.Expression.Equals(rule.ExpressionText, StringComparison.OrdinalIgnoreCase));

            if (validationRule is not null)
            {
                validationRule.Validity = validity;
            }
        }

        /// <summary>
        /// Example: 6 result strings and 3 last-run rules give blockSize 2. For rules in the order
        /// SCHEDULED, ADDED, RUNRULEDELETED, SCHEDULED, the first reads [0,2), ADDED gets -1
        /// without using a block, RUNRULEDELETED skips [2,4) with -1, and the last reads [4,6).
        /// </summary>
        public void PopulateValidity(List<string> dataQualityResults, List<DataQualityRule> filteredRules)
        {
            var shouldProceed = ShouldRulesPopulate(dataQualityResults, filteredRules);

            if (!shouldProceed)
            {
                return;
            }

            int numberOfRules = GetNumberOfLastRunRules();

            if (numberOfRules < 1)
            {
                return;
            }

            // Integer division drops leftovers: 7 results for 3 rules gives 2, and index 6 is
            // never read.
            var blockSize = dataQualityResults.Count / numberOfRules;

            var InvalidValidity = -1d;

            var i = 0;
            var startIndex = 0;

            for (; i < allRules.Count; i++)
            {
                var rule = allRules[i];

                // These rules had a block in the last run, so the offset moves past it even though
                // their validity is -1.
                if (rule.ValidityStatus == DataQualityRuleStatus.RUNRULEUPDATED
                        || rule.ValidityStatus == DataQualityRuleStatus.RUNRULEDELETED)
                {
                    startIndex += blockSize;
                    updateValidity(rule, filteredRules, InvalidValidity);
                    continue;
                }

                // These rules were not in the last run and have no block, so the offset does not
                // move.
                if (rule.ValidityStatus == DataQualityRuleStatus.ADDED
                       || rule.ValidityStatus == DataQualityRuleStatus.UPDATED
                       || rule.ValidityStatus == DataQualityRuleStatus.DELETED)
                {
                    updateValidity(rule, filteredRules, InvalidValidity);
                    continue;
                }

                // Any other status reaches this point and owns a block. An inactive rule still
                // uses up its block but gets -1.
                if (rule.IsActive)
                {
                    var validity = CalculateValidity(dataQualityResults, startIndex, blockSize);
                    updateValidity(rule, filteredRules, validity);
                }
                else
                {
                    updateValidity(rule, filteredRules, InvalidValidity);
                }

                startIndex += blockSize;
            }
        }

        /// <summary>
        /// An empty result list changes nothing. A single result equal to the constant sets -2 on
        /// every filtered DTO and stops. Any other input goes on to the calculation.
        /// </summary>
        private bool ShouldRulesPopulate(List<string> dataQualityResults, List<DataQualityRule> filteredRules)
        {
            if (dataQualityResults.Count == 0)
            {
                return false;
            }

            if (dataQualityResults.Count == 1)
            {
                if (dataQualityResults[0].Equals(_FILEINUSECONSTANT))
                {
                    PopulateValidityStatusAsCalculating(filteredRules);
                    return false;
                }
            }

            return true;
        }

        private void PopulateValidityStatusAsCalculating(List<DataQualityRule> allRules)
        {
            foreach (var rule in allRules)
            {
                rule.Validity = -2d;
            }
        }

        private double CalculateValidity(List<string> dataQualityResults, int startIndex, int blockSize)
        {
            var endIndex = Math.Min(startIndex + blockSize, dataQualityResults.Count);

            for (var j = startIndex; j < endIndex; j++)
            {
                if (dataQualityResults[j] != "0")
                {
                    var originalValidity = Convert.ToDouble(dataQualityResults[j]);

                    var validity = (1 - originalValidity) * 100;

                    return Math.Round(validity, 2);
                }
            }

            return 100;
        }
    }
}
