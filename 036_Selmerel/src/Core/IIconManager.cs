namespace Selmerel.Core;

public interface IIconManager
{
    /// <summary>
    /// Returns the object of built in Selmerel icon
    /// </summary>
    object MissingIconImage { get; }

    /// <summary>
    /// Name of the placeholder icon used when an icon is missing
    /// </summary>
    string STR_IconMissing16 { get; }

    /// <summary>
    /// Resizes the given object
    /// </summary>
    /// <param name="image">Object to be resized</param>
    /// <param name="width">Value of the width to be resized to</param>
    /// <param name="height">Value of the height to be resized to</param>
    object ResizeImage(object image, int width, int height);

    /// <summary>
    /// Gets the icon by its string name and returns it as an object
    /// </summary>
    /// <param name="name">Name of the icon</param>
    /// <returns>Object of the icon</returns>
    object GetImage(string name);

    /// <summary>
    /// Gets the icon by its string name and returns it as an object based on given mode
    /// </summary>
    /// <param name="image">Name of the icon</param>
    /// <param name="mode">Mode of the image</param>
    /// <returns>Object of the icon</returns>
    object GetImage(object image, ImageMode mode);
    /// <summary>
    /// Gets the product icon
    /// </summary>
    /// <returns>Product icon object</returns>
    object GetProductIcon();

    /// <summary>
    /// Gets the icon by its string name and returns it as an object based on given mode
    /// </summary>
    /// <param name="name">Name of the icon</param>
    /// <param name="mode">Mode of the image</param>
    /// <returns>Object of the icon</returns>
    object GetImage(string name, ImageMode mode);

    /// <summary>
    /// Resizes the icon to the specified sizes and outputs as an object
    /// </summary>
    /// <param name="img">Image to resize</param>
    /// <param name="size">Exact Pixel size</param>
    /// <param name="keepAspRatio">If true, keeps the aspect ratio</param>
    object MakeIcon(object img, int size = 16, bool keepAspRatio = true);
}
