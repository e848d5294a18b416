/*
 * Object path that also carries an OutputSequence, which is -1 unless given, for FamilyTree to
 * copy onto the element nodes it creates.
 */
using Selmerel.Core;

namespace Selmerel.Oql
{
	public class OqlPath : ObjectPath
	{
		public int OutputSequence = -1;

		public OqlPath(string pathString) : base(pathString)
		{

		}

		public OqlPath(string pathString, int outputSequence) : base(pathString)
		{
			OutputSequence = outputSequence;
		}

		public OqlPath(OqlPath path) : base(path)
		{
			OutputSequence = path.OutputSequence;
		}

		public OqlPath()
		{

		}

		public override object Clone()
		{
			return new ObjectPath(this);
		}

	}
}
