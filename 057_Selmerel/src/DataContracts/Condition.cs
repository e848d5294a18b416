/*
 * Value type that pairs a condition name with optional Python code and an else flag;
 * Condition("x") has null code and IsElse false.
 */
namespace Selmerel.DataContracts
{
    /// <summary>
    /// Structure to hold condition information
    /// </summary>
    public struct Condition
    {
        public string Name { get; set; }
        public string? PythonCode { get; set; }
        public bool IsElse { get; set; }

        public Condition(string name, string? pythonCode = null, bool isElse = false)
        {
            Name = name;
            PythonCode = pythonCode;
            IsElse = isElse;
        }
    }
}
