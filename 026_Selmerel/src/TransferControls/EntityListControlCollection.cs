using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// List of entities for the EntityListControl
    /// </summary>
    /// <typeparam name="T">Entity type</typeparam>
    public class EntityListControlCollection<T> where T : INamed
    {        
        /// <summary>
        /// List of entities
        /// </summary>
        public NamedObjectList<T> Entities { get; set; }

        /// <summary>
        /// Gets entity from the list based on name
        /// </summary>
        /// <param name="name">Name of the entity</param>
        /// <returns>Entity</returns>
        public T GetEntity(string name)
        {
            // Returns default, which is null for reference types, when no entity has that name.
            if (Entities.Contains(name)) return Entities[name];
            
            return default;
        }

        /// <summary>
        /// Adds an entity to the list.
        /// </summary>
        /// <param name="entity">Entity to add</param>
        public void AddEntity(T entity)
        {
            // Names are unique. A second entity with an existing name is ignored silently.
            if (Entities.Contains(entity.Name)) return;
            
            Entities.Add(entity);
        }

        /// <summary>
        /// Removes an entity from the list.
        /// </summary>
        /// <param name="name">Name of the entity to be removed</param>
        public void RemoveEntity(string name)
        {
            Entities.Remove(name);
        }

        /// <summary>
        /// Removes all entities from the list.
        /// </summary>
        public void RemoveAllEntities()
        {
            // This tolerates a null Entities. The other members assume Entities has been set.
            Entities?.Clear();
        }
    }
}
