/*
 * Marker attribute for properties, allowed once per property and carrying no data.
 */
using System;

namespace Selmerel.Core;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class HideElementAttribute : Attribute
{
}
