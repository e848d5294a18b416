/*
 * Describes one gallery entry by file names relative to the root folder. The Path properties join
 * each name to that folder and give an empty string for an empty name.
 */
namespace JaldaLin
{
    public class GalleryItem
    {
        public string Video { get; set; }
        public string Thumbnail { get; set; }
        public string Next { get; set; }
        public override string ToString()
        {
            return $"Video:{Video}\nThumbnail:{Thumbnail}\nNext:{Next}";
        }
        public string VideoPath => PlayerFileTools.GetPath(Video);
        public string ThumbnailPath => PlayerFileTools.GetPath(Thumbnail);
        public string NextPath => PlayerFileTools.GetPath(Next);
    }
}
