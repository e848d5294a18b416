/*
 * Models one step of a keypad argument: a fixed operation type plus an untyped value. Selector
 * reads that value as a fixture number when it is an int, as a target name when it is a string,
 * and as neither otherwise.
 */
using System;

namespace JaldaLin.Keypad
{
    public class Operation
    {
        public readonly OperationType Type;
        public object Value;
        
        public Operation(OperationType type)
        {
            Type = type;
        }

        public bool TryGetIntValue(out int value)
        {
            if (Value is int)
            {
                value = (int)Value;
                return true;
            }
            value = 0;
            return false;
        }

        public bool TryGetTargetValue(out string value)
        {
            if (Value is string)
            {
                value = (string)Value;
                return true;
            }
            value = null;
            return false;
        }

        public override string ToString()
        {
            return string.Format("Operation type: {0}, value: {1}", Type, Value);
        }

        public override int GetHashCode()
        {
            // Matches Equals, so operations with the same type and value get the same hash; a null
            // value contributes 0.
            return Type.GetHashCode() ^ (Value != null ? Value.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            var operation = obj as Operation;
            if (operation != null)
            {
                // The static object.Equals handles null values and compares boxed ints by value,
                // so two Plus 3 operations count as equal.
                if (Type == operation.Type 
                    && Equals(Value, operation.Value))
                    return true;
            }
            return false;
        }
    }
}
