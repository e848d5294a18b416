/*
 * Small XML-serialized types. QbeElement pairs a path with a value. QbeElementList's copy
 * constructor wraps each element in a new QbeElement, so the copy shares no element objects with
 * its source. OrderByElement pairs a path with a sort order and is read by QueryLayout's ORDER BY
 * builder.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
	[Serializable]
	public class QbeElement
	{
		public QbeElement()
		{
		}

		public QbeElement(QbeElement source)
		{
			Path  = source.Path;
			Value = source.Value;
		}

		public QbeElement(string path, string value)
		{
			Path  = path;
			Value = value;
		}

		private string _Path;
		[XmlAttribute]
		public string Path
		{
			get {return _Path;}
			set {_Path = value;}
		}

		private string _Value;
		[XmlAttribute]
		public string Value
		{
			get {return _Value;}
			set {_Value = value;}
		}
	}

	public class QbeElementList : List<QbeElement>
	{
		public QbeElementList()
		{
		}

		public QbeElementList(QbeElementList source)
		{
			foreach(QbeElement element in source)
				Add(new QbeElement(element));
		}
	}

	[Serializable]
	public class OrderByElement
	{
		private string _Path;
		[XmlAttribute]
		public string Path
		{
			get { return _Path; }
			set { _Path = value; }
		}

		[XmlAttribute]
		public Selmerel.Core.SortOrder SortOrder;
	}
}
