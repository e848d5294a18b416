/*
 * A Scroller of integers, ten items visible and no underline, whose items are labelled through
 * Runtime.GetString while the typing field shows and accepts raw integers.
 */
namespace JaldaLin
{
    public class RuntimeScroller : Scroller<int>
    {
        protected override string FormatString(int value)
        {
            return Runtime.GetString(value);
        }

        protected override string FormatEntryText(int value)
        {
            return value.ToString();
        }

        protected override int ParseEntryText(string text)
        {
            if (int.TryParse(text, out int value))
            {
                return value;
            }

            // Text that is not an integer falls back to the base parse, which returns 0; that
            // value is selected only if 0 is in Data.
            return base.ParseEntryText(text);
        }

        public RuntimeScroller() : base(10, false)
        {
        }
    }
}
