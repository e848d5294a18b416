namespace JaldaLin
{
    /// <summary>
    /// A map's background picture (base64 image data and its pixel size) and how it is laid
    /// under the map: rotation, opacity 0..1, scale and translation.
    /// </summary>
    public class TargetMapBackground
    {
        public string Data { get; set; }
        public System.Drawing.Size Size { get; set; }
        public double Rotation { get; set; }
        public double Opacity { get; set; } = 1;
        public double Scale { get; set; } = 1;
        public double TranslationX { get; set; }
        public double TranslationY { get; set; }
    }
}
