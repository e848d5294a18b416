// Ignore Spelling: Mesh Bg Img

namespace JaldaLin
{
    public enum LayerEditorType
    {
        None,
        Effect,
        Geometry,
        ColorEditor
    }

    public enum LayerIcon
    {
        None,
        Fire,
        Paparazzi
    }

    public enum LayerTransmitPackageType
    {
        /// <summary>
        /// Null is first, with value 0, so it is the default of an unset field.
        /// </summary>
        Null,
        Call,
        Edit,
    }

    /// <summary>
    /// Internal, unlike the public enums beside it.
    /// </summary>
    internal enum LayerTouchType
    {
        None,
        StartEdit,
        LengthEdit
    }
}
