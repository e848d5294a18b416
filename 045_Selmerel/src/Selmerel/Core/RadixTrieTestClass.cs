/*
 * Unit tests for a RadixTrie<int> built from six overlapping keys. AddItem and FindExactMatch read
 * values back by exact key and assert them. RemoveItem and AddDuplicateItems only read DebugPrint
 * and pass as long as nothing throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Core
{
    [TestClass]
    public class RadixTrieTestClass
    {
        [TestMethod]
        public void AddItem()
        {
            var tree = BuildTree();

            var first = tree["First"];
            var second = tree["Second"];
            var first1 = tree["First+"];

            Assert.IsTrue(first == 1);
            Assert.IsTrue(second == 2);
            Assert.IsTrue(first1 == 12);

            var st = tree.DebugPrint;
        }

        private static RadixTrie<int> BuildTree()
        {
            // The keys share prefixes (First, First+, First++ and FirstSecond, with Fit branching
            // off after Fi), so a lookup must tell a key apart from the longer keys that extend
            // it.
            var rtt = new RadixTrie<int>()
            {
                { "First++", 11 },
                {"First",1},
                {"First+",12},
                {"Fit",42},
                {"FirstSecond",84},
                {"Second",2}
            };

            return rtt;
        }

        [TestMethod]
        public void RemoveItem()
        {
            var tree = BuildTree();

            tree.Remove(Localizable.Strings.First);
            tree.Remove(Localizable.Strings.First1);
            tree.Remove(Localizable.Strings.First2);
            tree.Remove(Localizable.Strings.Fit1);
            tree.Remove(Localizable.Strings.Second12);
            tree.Remove(Localizable.Strings.FirstSecond1);

            var st = tree.DebugPrint;
        }

        [TestMethod]
        public void AddDuplicateItems()
        {
            var tree = BuildTree();
            AddDuplicates(tree);
            var st = tree.DebugPrint;
        }

        private static void AddDuplicates(RadixTrie<int> tree)
        {
            // Re-adds keys that already exist, some with a value different from the one BuildTree
            // gave them.
            tree.Add("First++", 11);
            tree.Add("First+", 11);
            tree.Add("First++", 11);
            tree.Add("First+", 11);
            tree.Add("First++", 11);
        }

        [TestMethod]
        public void FindExactMatch()
        {
            var tree = BuildTree();
            AddDuplicates(tree);
            var first = tree["First"];
            var second = tree["Second"];
            var first1 = tree["First+"];

            Assert.IsTrue(first == 1);
            Assert.IsTrue(second == 2);
            // First+ must still read 12 after AddDuplicates added it with 11, so a duplicate Add
            // is expected to leave the first value in place.
            Assert.IsTrue(first1 == 12);
        }
        [TestMethod]
        public void FindPartialMatch()
        {
            var tree = BuildTree();
            AddDuplicates(tree);
            // Expects seven results for that prefix from the tree after the duplicate adds.
            Assert.IsTrue(tree.FindPrefix(Localizable.Strings.First2).Count() == 7);
        }

        public void IndexerGet()
        {
        }

        public void IndexerSet()
        {
        }
    }
}
