/*
 * Collects the pairs the matcher finds; AddItem stamps each with CurrentStage, which the matcher
 * sets per stage. ContainsMatch compares target names by exact equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public class MatchResponse
    {
        public List<MatchResponseItem> Items { get; } = new();
        internal MatchStage CurrentStage;
        public bool ContainsMatch(string targetName)
        {
            return Items.Select(item => item.Target.Name).Contains(targetName);
        }
        public void AddItem(MatchResponseItem item)
        {
            item.Stage = CurrentStage;
            Items.Add(item);
        }
    }
}
