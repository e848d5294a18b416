/*
 * Assertion helpers for keypad tests; each throws an Exception with a message on failure and
 * returns quietly on success. CreateCommand feeds tokens through KeypadInput.HandleInput, requires
 * a strict match and compiles the result. The other helpers check selections from
 * Selector.SelectLights against expected counts and fixture numbers, or check the stores, targets,
 * fixture numbers and runtime values in KeypadData. They read the static KeypadData, so it must be
 * initialized and filled first.
 */
namespace JaldaLin.Keypad
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class KeypadTest
    {
        /// <summary>
        /// Pass null for argument2 to test a single argument; otherwise both selections must have
        /// the same count and each must meet the expectations. Expected fixture numbers are checked
        /// only for presence, so extra lights pass as long as the count matches.
        /// </summary>
        public static void TestArgument(Argument argument1, Argument argument2, int expectedCount, params int[] expectedFixtureNumbers)
        {
            KeypadUtils.DumpArgument(nameof(argument1), argument1);
            KeypadUtils.DumpArgument(nameof(argument2), argument2);

            var selection1 = SelectLights(argument1);
            var selection2 = SelectLights(argument2);

            TestSelections(selection1, selection2, expectedCount, expectedFixtureNumbers);
        }

        /// <summary>
        /// Maps a null argument to a null selection, so the optional second argument can be passed
        /// straight through.
        /// </summary>
        private static List<KeypadLight> SelectLights(Argument argument)
        {
            if (argument == null)
            {
                return null;
            }

            return Selector.SelectLights(argument);
        }

        private static void TestSelections(List<KeypadLight> list1, List<KeypadLight> list2, int expectedCount, params int[] expectedFixtureNumbers)
        {
            KeypadUtils.DumpLights("Selection1", list1);

            if (list2 != null)
            {
                //
                // We compares selections of two arguments
                KeypadUtils.DumpLights("Selection2", list2);
                Assert(list1.Count == list2.Count, $"{nameof(list1)}.Count == {nameof(list2)}.Count");
            }

            TestSelection(list1, expectedCount, expectedFixtureNumbers);

            if (list2 != null)
            {
                TestSelection(list2, expectedCount, expectedFixtureNumbers);
            }
        }

        /// <summary>
        /// Checks the exact count, then that each expected number appears at least once; a repeated
        /// expected number is simply checked again, not counted twice.
        /// </summary>
        private static void TestSelection(List<KeypadLight> selection, int expectedCount, params int[] expectedFixtureNumbers)
        {
            Assert(selection.Count == expectedCount, $"{nameof(selection)}.Count == {nameof(expectedCount)}");

            foreach (var expectedFixtureNumber in expectedFixtureNumbers)
            {
                Assert(selection.Any(light => light.FixtureNumber == expectedFixtureNumber), $"Expected light with FixtureNumber {expectedFixtureNumber} not found in {nameof(selection)}");
            }
        }

        //
        // SELECT TESTS //////////////////////////////////////////

        public static Command CreateCommand(params Token[] tokens)
        {
            // Tokens go through HandleInput without CanAdd, so the strict check below is the only
            // gate. Digit_1, SELECT, ENTER matches Argument SELECT ENTER, while the same tokens
            // without ENTER throw "Not validated".
            Input input = new Input();
            foreach (Token token in tokens)
            {
                KeypadInput.HandleInput(input, token);
            }

            if (!input.Validate(strict: true))
            {
                throw new Exception("Not validated");
            }

            return InputCompiler.Compile(input);
        }

        //
        // STORE TESTS //////////////////////////////////////////

        public static void AssertStore(string name, int expectedCount, params int[] expectedFixtureNumbers)
        {
            // The count is checked here and again in TestSelection, which also checks the expected
            // fixture numbers.
            if (!KeypadData.Store.ContainsKey(name))
            {
                throw new Exception("Missing store name " + name);
            }

            var actual = KeypadData.Store[name];

            if (actual.Count != expectedCount)
            {
                throw new Exception($"Store {name} expected count differs, {expectedCount} != {actual.Count}");
            }

            TestSelection(actual, expectedCount, expectedFixtureNumbers);
        }

        //
        // TARGET TESTS //////////////////////////////////////////

        public static void AssertTarget(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception("The targets name is empty");
            }

            // Passes when any target has exactly this name, whatever its address and whether or
            // not any light uses it.
            if (!KeypadData.Targets.Exists(t => t.Name == name))
            {
                throw new Exception("No target with name " + name + " found.");
            }
        }

        //
        // REPLACE TESTS //////////////////////////////////////////

        public static void AssertReplace(Argument replaceArgument)
        {
            KeypadUtils.DumpArgument(nameof(replaceArgument), replaceArgument);

            // The argument must hold exactly one operation whose value is an int, as a single
            // typed fixture number produces. The operation type is not checked, and a number
            // matching any light passes.
            AssertArgumentOperations(replaceArgument, 1);

            var num = replaceArgument.Operations.First().Value;

            int numInt;
            if (num is int numInt2)
            {
                numInt = numInt2;
            }
            else
            {
                throw new Exception("Unexpected value type");
            }

            if (KeypadData.Lights.FirstOrDefault(l => l.FixtureNumber == numInt) == null)
            {
                throw new Exception("Replace operation failed. Wrong fixture number");
            }
        }

        //
        // FIT TESTS //////////////////////////////////////////

        public static void TestSourceFitTarget(Argument source, Argument target)
        {
            KeypadUtils.DumpArgument(nameof(source), source);
            KeypadUtils.DumpArgument(nameof(target), target);

            var sourcesItems = SelectLights(source);
            var targetItems = SelectLights(target);

            // Fails only when the source selects more lights than the target; equal counts pass.
            if (sourcesItems.Count > targetItems.Count)
            {
                throw new Exception("Source can't be fitted into target");
            }
        }

        public static void TestSourceFitNew(Argument source)
        {
            TestSourceTargetArgument(source, State.New);
        }

        public static void TestSourceFitFree(Argument source)
        {
            TestSourceTargetArgument(source, State.Free);
        }

        /// <summary>
        /// Compares the selection size with the number of lights in the given state, counted over
        /// all of KeypadData.Lights whether selected or not; three selected lights with only two
        /// New lights throws.
        /// </summary>
        private static void TestSourceTargetArgument(Argument selectionArgument, State state)
        {
            KeypadUtils.DumpArgument(nameof(selectionArgument), selectionArgument);

            var selection = SelectLights(selectionArgument);
            var targets = KeypadData.Lights.Where(l => l.State == state).ToList();

            if (selection.Count > targets.Count)
            {
                throw new Exception($"{state} count is less than selection count");
            }
        }

        //
        // RUNTIME TESTS //////////////////////////////////////////

        public static void AssertRuntimeArgument(Argument runtimeArgument, int runtimeValue)
        {
            // GetIntegerValue throws first when the argument is not a single Plus operation
            // holding an int, so the mismatch message only appears for a well-formed value.
            var runtimeInt = runtimeArgument.GetIntegerValue();

            if (runtimeValue != runtimeInt)
            {
                throw new Exception($"Runtime value fault: actual {runtimeInt} != expected {runtimeValue}");
            }
        }

        //
        // ARGUMENT //////////////////////////////////////////

        public static void AssertArgumentOperations(Argument argument, int count = 1)
        {
            if (argument.Operations.Count != count)
            {
                throw new Exception($"Operations count should be equal to {count}");
            }
        }

        //
        // HELPERS //////////////////////////////////////////

        public static void Assert(bool condition, string message, [System.Runtime.CompilerServices.CallerMemberName] string context = null)
        {
            // CallerMemberName fills context with the calling method's name, so a failure reads
            // like "[TestSelection] selection.Count == expectedCount".
            if (!condition)
            {
                throw new Exception("[" + context + "] " + message);
            }
        }
    }
}
