/*
 * Filter sentinels, 0 for no value set and -1 for no filter, each with its icon file.
 */
namespace JaldaLin
{
    public static class FilterConsts
    {
        public const int NOSET_VALUE = 0;
        public const string NOSET_IMAGE = "icon_sort_no_set.png";

        public const int NOFILTER_VALUE = -1;
        public const string NOFILTER_IMAGE = "icon_no_filter.png";
    }
}
