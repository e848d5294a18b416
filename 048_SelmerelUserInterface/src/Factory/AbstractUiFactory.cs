/*
 * Maps a UiFactoryType to a toolkit factory instance; only Wpf is handled, and any other value
 * throws ArgumentOutOfRangeException.
 */
using System;
using Selmerel.UserInterface.Enums;

namespace Selmerel.UserInterface.Factory;

public class AbstractUiFactory
{
    public static ISelmerelUiFactory CreateUiFactoryInstance(UiFactoryType type)
    {
        switch (type)
        {
            case UiFactoryType.Wpf:
                return new WPFUiFactory();
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
