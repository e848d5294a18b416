/*
 * Holds the gallery items built by a reload, plus that reload's text log.
 */
using System.Collections.Generic;

namespace JaldaLin
{
    public class GalleryData : List<GalleryItem>
    {
        public string Log { get; set; }
    }
}
