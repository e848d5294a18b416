/*
 * Declares the parameterless delegate type for authentication-list change events.
 */
namespace Selmerel.WindowsControls;

public delegate void AuthListChanged();
