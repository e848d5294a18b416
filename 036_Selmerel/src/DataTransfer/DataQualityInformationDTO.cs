/*
 * Holds four lists of rule names that XmlSerializer writes under element names other than the
 * property names, e.g. UpdatedRules comes out as repeated Updates elements. XmlElement on a list
 * writes each item as its own element with no wrapping element. The constructor creates every
 * list, so the add methods never meet null, and ResetValues empties them in place. Only the two
 * deleted-rule lists skip duplicates; updated and added names can repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.DataTransfer
{
    public class DataQualityInformationDTO
    {
        [XmlElement("Updates")]
        public List<string> UpdatedRules { get; set; }
        [XmlElement("AdditionalRules")]
        public List<string> AddedRules { get; set; }
        [XmlElement("ActiveRulesIndex")]
        public List<string> ActiveDeletedRules { get; set; }
        [XmlElement("InactiveRulesIndex")]
        public List<string> InactiveDeletedRules { get; set; }
        public DataQualityInformationDTO()
        {
            UpdatedRules = new List<string>();
            ActiveDeletedRules = new List<string>();
            InactiveDeletedRules = new List<string>();
            AddedRules = new List<string>();  
        }
        public void ResetValues()
        {
            this.UpdatedRules.Clear();
            this.ActiveDeletedRules.Clear();
            this.InactiveDeletedRules.Clear();
            AddedRules.Clear();
        } 
        public void UpdateUpdateRulesList(string ruleName)
        {
            this.UpdatedRules.Add(ruleName);
        }
        /// <summary>
        /// Replaces an existing entry and cannot append: index 2 on a two-item list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateRulesList(int index, string ruleName)
        {
            this.UpdatedRules[index]= ruleName;
        }
        public void UpdateAddedRulesList(string ruleName)
        {
           this.AddedRules.Add(ruleName);
        }
        public void AddActiveRule(string ruleName)
        {
            // Contains uses ordinal string equality, so "Rule" and "rule" are both kept.
            if (!ActiveDeletedRules.Contains(ruleName))
                ActiveDeletedRules.Add(ruleName);
        }
        public void AddInactiveRules(string ruleName)
        {
            if (!InactiveDeletedRules.Contains(ruleName))
                InactiveDeletedRules.Add(ruleName);
        }

    }
}
