/*
 * Holds one pair of join key names, and only these strings take part in XML serialization. The
 * path properties build an ObjectPath from each name on first read and keep it until it is set
 * again.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	public class JoinMergeKey
	{
		public string LeftKey
		{
			get; set;
		}

		public string RightKey
		{
			get; set;
		}

		private ObjectPath _LeftKeyPath;
		
		private ObjectPath _RightKeyPath;

		[XmlIgnore]
		internal ObjectPath LeftKeyPath
		{
			get
			{
				if (_LeftKeyPath == null)
				{
					_LeftKeyPath = new ObjectPath(LeftKey);
				}

				return _LeftKeyPath;
			}

			set => _LeftKeyPath = value;
		}

		[XmlIgnore]
		internal ObjectPath RightKeyPath
		{
			get
			{
				if (_RightKeyPath == null)
				{
					_RightKeyPath = new ObjectPath(RightKey);
				}

				return _RightKeyPath;
			}

			set => _RightKeyPath = value;
		}
	}

	public class JoinMergeKeyList : List<JoinMergeKey>
	{
	}
}
