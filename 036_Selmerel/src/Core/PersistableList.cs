using System.Collections.Generic;

namespace Selmerel.Core
{
	/// <summary>
	/// Provides generic persistence (serializable) list for persisted models (configurations)
	/// The only intention of this list model is to provide serializable object across the configuration models
	/// </summary>
	[Serializable()]
	public class PersistableList : List<PersistableBase>
	{
	}
}
