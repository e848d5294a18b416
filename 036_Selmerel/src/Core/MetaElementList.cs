/*
 * Name-indexed element list whose case sensitivity is passed to NamedObjectList; its string
 * indexer returns elements as IMetaElement.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Core
{
  [Serializable]
  public class MetaElementList<TElement> : NamedObjectList<TElement>, IMetaElementList where TElement:IMetaElement, INamed
  {
    public MetaElementList(bool isCaseSensitive=true) : base(isCaseSensitive){}

    public IMetaElement this[string name] => base[name];
  }
}
