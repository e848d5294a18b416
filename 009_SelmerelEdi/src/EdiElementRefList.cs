/*
 * A named list of element references that serves the generic element-list interface; Null is one
 * shared empty instance.
 */
using System;
using System.Collections;
using Selmerel.Core;

// ReSharper disable AssignNullToNotNullAttribute

namespace Selmerel.Edi
{
	[Serializable]
	public class EdiElementRefList : NamedObjectList<EdiElementRef>, IMetaElementList
	{
		IMetaElement IMetaElementList.this[string name] => this[name];

		public new static readonly EdiElementRefList Null = new EdiElementRefList();

		bool IList.Contains(object value)
		{
			return InnerList.Contains(value);
		}
	}
}
