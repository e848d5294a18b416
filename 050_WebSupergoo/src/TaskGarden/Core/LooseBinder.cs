using System.Reflection;
using System.Runtime.Serialization;

namespace WebSupergoo.TaskGarden.Core {
 sealed class LooseBinder : SerializationBinder {
  public LooseBinder() {
  }

  // This shouldn't be necessary, since we're usually dealing with our own
  // class definitions, but doesn't hurt to have it around anyway.

  public override System.Type BindToType(string assemblyName, string typeName) {
   return Assembly.GetExecutingAssembly().GetType(typeName);
  }
 }
}
