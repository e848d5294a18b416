// ReSharper disable once CheckNamespace

using Selmerel.Core;

namespace Selmerel.Persistence;

/// <summary>
/// Handler for child events raised by a dynamic object.
/// </summary>
public delegate void ChildEvent(CPDynamicObject sender, ChildEventArgs args);
