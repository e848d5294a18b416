/*
 * Carries one line of report text with the data derived from it: raw cell values, field ranges,
 * page-break and blank flags, and tokens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Selmerel.Transfer
{
    [DebuggerDisplay("{" + nameof(Text) + "}")]
    public class ReportLine
    {
        private ArrayList _Values;
        public static readonly ReportLine Null = new ReportLine();
        public readonly List<FixedPositionAndLength> FieldRanges = new List<FixedPositionAndLength>();
        public int EndPos;
        public int FileLineIndex { get; set; }
        public int FloatingOffset;
        public bool FollowsPageBreak;
        public bool IsPageBreak;
        public int LineIndex;

        public bool IsBlank;

        public LineTokenList Tokens { get; set; }
        public string Text = string.Empty;
        public int StartPos;

        /// <summary>
        /// Tokens are parsed and matched to fields only once; later calls return at once, even with
        /// another layout.
        /// </summary>
        public void BuildTokens(ReportLayout layout)
        {
            if (Tokens != null)
                return;

            var processor = new LineTokenProcessor(layout);

            Tokens = processor.ParseTokens(Text);
            processor.MatchTokensToFields(Tokens);
        }

        public ArrayList Values
        {
            // The list is created on first read, so readers can call Add without a null check.
            get => _Values ?? (_Values = new ArrayList());
            set => _Values = value;
        }
    }
}
