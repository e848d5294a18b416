/*
 * Event data that carries an IFieldMap; the parameterless constructor leaves Mapper null until it
 * is set.
 */
using System;

namespace Selmerel.Transfer
{
	[Serializable]
	public class FieldMapEventArgs : EventArgs
	{
		private IFieldMap _Mapper;

		public FieldMapEventArgs()
		{
		}

		public FieldMapEventArgs(IFieldMap mapper)
		{
			Mapper = mapper;
		}

		public IFieldMap Mapper
		{
			get
			{
				return _Mapper;
			}
			set
			{
				_Mapper = value;
			}

		}

	}
}
