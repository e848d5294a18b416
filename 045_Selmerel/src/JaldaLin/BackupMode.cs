/*
 * Combinable flags for backup contents: ALL sets the low 16 bits, and ALL_EXCEPT_RADIO_PIN clears
 * bit 3, giving 0xfff7.
 */
using System;

namespace JaldaLin
{
    [Flags]
    public enum BackupMode
    {
        NONE = 0,
        PROGRAMS = 1 << 0,
        TARGETS = 1 << 1,
        COLORS = 1 << 2,
        RADIOPIN = 1 << 3,
        REGION = 1 << 4,
        BRIGHTNESS = 1 << 5,
        SETTINGS = 1 << 6,
        ALL = 0xffff,
        ALL_EXCEPT_RADIO_PIN = ALL & ~RADIOPIN
    }
}
