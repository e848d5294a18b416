namespace Selmerel.Transfer.Cobol
{
    public class CobolOptions
    {
        /// <summary>
        /// Ignores first six characters of every lines in the copybook if true, otherwise parses the complete line.
        /// </summary>
        public bool IgnoreLineNumberAtStart {  get; set; }
    }
}
