/*
 * Holds one command argument as an ordered list of operations, each an operation type with an
 * optional value, built through AddOperation or the chaining Plus, Minus and Through helpers.
 * GetIntegerValue and GetStringValue read an argument back only when it is a single Plus
 * operation, and throw otherwise. Equality compares the two operation lists pairwise, in order.
 */
namespace JaldaLin.Keypad
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Argument
    {
        public readonly List<Operation> Operations = new List<Operation>();

        /// <summary>
        /// Returns the new operation so the caller can keep filling its Value afterwards, as the
        /// compiler does while it reads digits one at a time.
        /// </summary>
        public Operation AddOperation(OperationType type, object value = null)
        {
            Operation op = new Operation(type)
            {
                Value = value,
            };

            Operations.Add(op);
            return op;
        }

        /// <summary>
        /// Each Add helper returns the argument itself, so calls chain, e.g. new
        /// Argument().AddPlus(1).AddThrough(5).
        /// </summary>
        public Argument AddPlus(object value)
        {
            AddOperation(OperationType.Plus, value);
            return this;
        }

        public Argument AddMinus(object value)
        {
            AddOperation(OperationType.Minus, value);
            return this;
        }

        public Argument AddThrough(object value)
        {
            AddOperation(OperationType.Through, value);
            return this;
        }

        /// <summary>
        /// Succeeds only for exactly one Plus operation whose value TryGetIntValue accepts. An
        /// empty list, two or more operations, another operation type, or a non-int value each
        /// throw.
        /// </summary>
        public int GetIntegerValue()
        {
            if (Operations.Count != 1)
            {
                throw new Exception("Operations count is more than 1");
            }

            Operation op = Operations[0];

            if (op.Type != OperationType.Plus)
            {
                throw new Exception("Operation is not ADD operation");
            }

            bool result = op.TryGetIntValue(out int value);
            if (!result)
            {
                throw new Exception("Operation value is not of type int int");
            }

            return value;
        }

        /// <summary>
        /// Uses the same single-Plus rule as GetIntegerValue, but returns the value's ToString(),
        /// or null for a null value; a compiled digit value of 3 yields "3".
        /// </summary>
        public string GetStringValue()
        {
            if (Operations.Count != 1)
            {
                throw new Exception("Operations count is more than 1");
            }

            Operation op = Operations[0];

            if (op.Type != OperationType.Plus)
            {
                throw new Exception("Operation is not ADD operation");
            }

            return op.Value?.ToString();
        }

        public override string ToString()
        {
            return string.Join("\n\r", Operations);
        }

        /// <summary>
        /// Order matters: Plus 1 then Minus 2 differs from Minus 2 then Plus 1, because operations
        /// are compared index by index with Operation.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Argument argument))
            {
                return false;
            }

            if (Operations.Count != argument.Operations.Count)
            {
                return false;
            }

            for (int i = 0; i < Operations.Count; i++)
            {
                Operation a = Operations[i];
                Operation b = argument.Operations[i];

                if (!a.Equals(b))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return Operations.GetHashCode();
        }
    }
}
