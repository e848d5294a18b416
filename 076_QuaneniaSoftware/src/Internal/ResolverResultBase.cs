/*
 * Declares what every resolver result built on this base supplies: kind, name, type, whether that
 * type is an instance, and a clone under a new name, which aliasing relies on.
 */
#pragma warning disable 436

using System;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{
    internal abstract class ResolverResultBase : IResolverResult
    {

        public abstract IResolverResult Clone(string name);

        public abstract ResolverResultKind Kind { get; }

        public abstract string Name { get; }

        public abstract ITypeDefinition Type { get; }

        public abstract bool TypeIsInstance { get; }
    }
}
