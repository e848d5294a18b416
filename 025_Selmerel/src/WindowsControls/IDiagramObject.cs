/*
 * Diagram objects form a parent chain, with top-level status and the root found by walking it; the
 * extension methods map an object to its wrapped or wrapping counterpart.
 */
namespace Selmerel.WindowsControls;

public interface IDiagramObject
{
     IDiagramObject DiagramObjectParent { get; }
     bool SuspendsUpdates { get; set; }

     IDiagramObject TopLevelObject
     {
          get
          {
               if (!IsTopLevel)
               {
                    // Recurses once per ancestor until an object with no parent returns itself.
                    return DiagramObjectParent.TopLevelObject;

               }

               return this;
          }
     }

     bool IsTopLevel
     {
          get { return DiagramObjectParent == null; }
     }
}

public static class IDiagramExtensions
{
     public static object GetActualObject(this IDiagramObject obj)
     {
          if (obj is IDiagramWrapperObject wrapper)
          {
               return wrapper.WrappedObject;
          }

          return obj;
     }

     public static IDiagramObject GetLogicalObject(this IDiagramObject obj)
     {
          if (obj is IHaveWrapperObject { WrapperObject: not null } wrapped)
          {
               // The as cast yields null when the wrapper is not an IDiagramObject.
               return wrapped.WrapperObject as IDiagramObject;
          }

          return obj;
     }
}
