/*
 * Holds the settings a find run reads: the search text or pattern, case and whole-word matching,
 * search mode and direction.
 */
namespace Selmerel.WindowsControls
{
    public class FindOptionsWPF
    {
        public string FindText { get; set; }

        public bool MatchCase { get; set; }

        public bool MatchWholeWord { get; set; }

        public FindReplaceSearchType SearchType { get; set; }

        public bool SearchUp { get; set; }
    }
}
