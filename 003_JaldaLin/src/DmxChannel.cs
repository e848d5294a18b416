/*
 * Names the kind of value a DMX channel carries; with no XmlEnum attributes, XML serialization
 * writes these member names.
 */
namespace JaldaLin
{
    public enum DmxChannel
    {
        Empty = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Amber = 4,
        White = 5,
        Dimmer = 6,
        CCT = 7,
        Brightness = 8,

        IndexColor = 9,
        Program = 10,
        Speed = 11,
        Fade = 12,
        Direction = 13,
        Size = 14,
        Offset = 15,
        RestartProgram = 16,
       
        Strobe = 17,
        Green_Magenta_Point = 18,
        Crossfade = 19,
        Hue = 20,
        Saturation = 21,
        /// <summary>
        /// 16-bit values use a Hi and Lo pair with consecutive codes, such as Dimmer16_Hi 22 and
        /// Dimmer16_Lo 23.
        /// </summary>
        Dimmer16_Hi = 22,
        Dimmer16_Lo = 23,
        Hue16_Hi = 24,
        Hue16_Lo = 25,
        X_Hi = 26,
        X_Lo = 27,
        Y_Hi = 28,
        Y_Lo = 29,
        Fan = 30,
    }
}
