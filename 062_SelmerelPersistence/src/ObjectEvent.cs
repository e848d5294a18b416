// ReSharper disable once CheckNamespace

using Selmerel.Core;

namespace Selmerel.Persistence;

/// <summary>
/// Handler for object events raised by a dynamic object.
/// </summary>
public delegate void ObjectEvent(CPDynamicObject sender, ObjectEventArgs args);
