/*
 * Plain settings for a find; FindInGrid reads SearchUp to choose direction and start cell.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class FindOptions
    {
        public string FindText { get; set; }

        public bool MatchCase { get; set; }

        public bool MatchWholeWord { get; set; }

        public FindReplaceSearchType SearchType { get; set; }

        public bool SearchUp { get; set; }
    }
}
