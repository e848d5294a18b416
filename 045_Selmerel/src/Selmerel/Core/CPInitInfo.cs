/*
 * XML-serializable startup settings: the load flag, the model name, init file details, and the
 * data and meta database details.
 */
using System;
using System.Collections.Specialized;

namespace Selmerel.Core
{
	[Serializable]
	public class InitFileInfo
	{
		public	StringCollection		LoadObjectsFromDatabase	{ get; } = new();
		
		[System.Xml.Serialization.XmlAttribute]
		public	bool				IsFileEncrypted;

		[System.Xml.Serialization.XmlAttribute]
		public	string				Path;
	}

	[Serializable]
	public class CPInitInfo
	{
		[System.Xml.Serialization.XmlAttribute]
		public	ObjectLoadFlag		LoadFlag;

		[System.Xml.Serialization.XmlAttribute]
		public	string				ModelName;

		/// <summary>
		/// FileInfo has no setter. Its instance is created with the object, and only its contents
		/// change.
		/// </summary>
		public	InitFileInfo			FileInfo			{ get { return _FileInfo; } }

		readonly	InitFileInfo			_FileInfo			= new();

		[System.Xml.Serialization.XmlAttribute]
		public	DatabaseInfo		Data				= new DatabaseInfo();

		[System.Xml.Serialization.XmlAttribute]
		public	DatabaseInfo		Meta				= new DatabaseInfo();
	}
}
