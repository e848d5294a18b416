namespace Selmerel.Core
{
    /// <summary>
    /// Represents a program argument option
    /// Abstraction above option string and value made so that names/values also can be assigned
    /// before hand.
    /// </summary>
    public class ProgramOption
    {
        /// <summary>
        /// Value starts as null, which the parser reads as "not supplied". IsMutuallyExclusive is
        /// left false.
        /// </summary>
        public ProgramOption(char optionChar, string name, bool takesParam)
        {
            OptionChar = optionChar;
            Name = name;
            TakesParameter = takesParam;
        }

        /// <summary>
        /// The option char 
        /// </summary>
        public char OptionChar { get; set; }

        /// <summary>
        /// The Name of the option
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// The option value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Whether the option takes parameter
        /// </summary>
        public bool TakesParameter { get; set; }
        
        /// <summary>
        /// Whether the option can be mutually excluded
        /// </summary>
        public bool IsMutuallyExclusive { get; set; }
    }
}
