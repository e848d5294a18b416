using System;

namespace Selmerel.Core;

/// <summary>
/// Keyboard keys and modifiers for command shortcuts. The values are those of the Windows Forms
/// Keys enumeration, so a Keys value casts to the same AKeys value; a modifier is combined with a
/// key by bitwise OR.
/// </summary>
[Flags]
public enum AKeys
{
    None = 0,
    Enter = 13,
    Delete = 46,
    D2 = 50,
    A = 65,
    B = 66,
    C = 67,
    E = 69,
    F = 70,
    G = 71,
    H = 72,
    I = 73,
    L = 76,
    M = 77,
    N = 78,
    O = 79,
    P = 80,
    Q = 81,
    R = 82,
    S = 83,
    T = 84,
    U = 85,
    V = 86,
    W = 87,
    X = 88,
    Y = 89,
    Z = 90,
    F1 = 112,
    F2 = 113,
    F3 = 114,
    F4 = 115,
    F5 = 116,
    F6 = 117,
    F7 = 118,
    F10 = 121,
    F11 = 122,
    F12 = 123,
    OemSemicolon = 186,
    Shift = 0x10000,
    Control = 0x20000,
    Alt = 0x40000,

    CtrlT = Control | T,
    CtrlShiftS = Control | Shift | S,
    CtrlShiftN = Control | Shift | N,
    CtrlShiftF3 = Control | Shift | F3,
    ShiftF5 = Shift | F5,
    ALT_F7 = Alt | F7,
    ALT_F10 = Alt | F10,
    K = 75,
}
