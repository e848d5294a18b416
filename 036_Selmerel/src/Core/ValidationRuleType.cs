namespace Selmerel.Core
{
    /// <summary>
    /// Defines the types of validation rules that can be applied to TransformationRecord objects
    /// </summary>
    public enum ValidationRuleType
    {
        /// <summary>
        /// Validates that a field matches an expected format (e.g., email, phone number)
        /// </summary>
        Format,
        
        /// <summary>
        /// Validates that a numeric or date field falls within a specific range
        /// </summary>
        Range,
        
        /// <summary>
        /// Validates that a field is not null or empty
        /// </summary>
        Required,
        
        /// <summary>
        /// Validates using custom business rule expressions
        /// </summary>
        Custom,

        /// <summary>
        /// Validates using business logic
        /// </summary>
        BusinessLogic,
        
        /// <summary>
        /// Validates data type conversion and parsing
        /// </summary>
        DataType,
        
        /// <summary>
        /// Validates string field length constraints
        /// </summary>
        Length,
        
        /// <summary>
        /// Validates field against regular expression patterns
        /// </summary>
        Pattern,
        
        /// <summary>
        /// Validates relationships between multiple fields
        /// </summary>
        CrossField
    }
}
