// ReSharper disable once CheckNamespace

using Selmerel.Core;

namespace Selmerel.Persistence;

/// <summary>
/// Handler for element events raised by a dynamic object.
/// </summary>
public delegate void ElementEvent(CPDynamicObject sender, ElementEventArgs args);
