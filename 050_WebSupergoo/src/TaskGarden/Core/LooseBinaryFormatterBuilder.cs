/*
 * Supplies one BinaryFormatter, created on first access with a LooseBinder, and reused by every
 * later caller.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace WebSupergoo.TaskGarden.Core {
 static class LooseBinaryFormatterBuilder {
  static BinaryFormatter instance;

  public static BinaryFormatter Instance {
   get {
    if (instance == null) {
     instance = new BinaryFormatter();
     instance.Binder = new LooseBinder();
    }
    return instance;
   }
  }
 }
}
