/*
 * Holds one recently-used-file entry: a tag, an image and optional display text. The two-argument
 * constructor leaves MruRealText null.
 */
namespace Selmerel.IDE
{
    public class FileMruInfo
    {
        public FileMruInfo(string mruTag, string image)
        {
            MruTag = mruTag;
            Image = image;
        }

        public FileMruInfo(string mruTag, string image, string mruText)
        {
            MruTag = mruTag;
            Image = image;
            MruRealText = mruText;
        }

        public string MruTag { get; set; }

        public string MruRealText { get; set; }

        public string Image { get; set; }
    }
}
