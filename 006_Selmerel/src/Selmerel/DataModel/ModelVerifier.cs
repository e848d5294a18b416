using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Verifies common MetaModel and DataModel problems.
    /// </summary>
    public class ModelVerifier    
    {        
        /// <summary>
        /// Item type recorded on errors raised for an object that has no elements.
        /// </summary>
        private const string MetaObject = "MetaObject";

        /// <summary>
        /// Relationships are checked before objects, so relationship errors come first in
        /// context.Messages.
        /// </summary>
        public void Verify(ModelVerificationContext context)
        {	        
            VerifyRelationships(context);

            VerifyObjects(context);        
        }

        /// <summary>
        /// Adds a verification error to the specified verification result collection.
        /// </summary>
        /// <param name="index">Position of the item in the model where the error occurred.</param>
        /// <param name="message">Detailed message.</param>
        private void AddVerificationError(VerificationContext context, string itemType, int index, string message)
        {
            // Index is passed to the constructor and also assigned through the initializer; both
            // carry the same value.
            ModelVerificationError error = new ModelVerificationError(
                index,
                message,
                itemType)
            {
                Index = index
            };

            context.Messages.Add(error);
        }


        /// <summary>
        /// Verifies a MetaObject.
        /// </summary>
        /// <param name="context">VerificationContext object.</param>
        /// <param name="meta">MetaObject that is to be verified.</param>
        public void VerifyObject(ModelVerificationContext context, IMetaObject meta)
        {
            // --- Check MetaObject name.  
            int index = context.Model.MetaObjects.IndexOf(meta.Name);                     
            // The index comes from a lookup by name, so it is the object's position in
            // MetaObjects, or negative if that lookup fails.
            CheckName(context, meta, index, "Object", meta.Name);

            // --- Check MetaElement names.
            CheckElements(context, meta);             
        }

        /// <summary>
        /// Every object is checked in turn; errors are collected and never stop the loop.
        /// </summary>
        private void VerifyObjects(ModelVerificationContext context)
        {
            foreach (IMetaObject mo in context.Model.MetaObjects)
            {              
                VerifyObject(context, mo);
            }
        }

        private void CheckElements(ModelVerificationContext context, IMetaObject meta)
        {
            // An object with no elements is reported, but the loop below still runs and simply
            // does nothing.
            if (meta.Elements.Count == 0)
            {
                AddVerificationError(
                        context,
                        MetaObject,
                        context.Model.MetaObjects.IndexOf(meta.Name),
                        string.Format(Localizable.Messages.NoElementDefinedForObjectP0.Text, meta.Name));
            }                                    

            foreach (IMetaElement element in meta.Elements)
            {                
                VerifyElement(context, meta, element);
            }
        }

        /// <summary>
        /// Verifies a MetaElement.
        /// </summary>
        /// <param name="context">VerificationContext object.</param>
        /// <param name="meta">MetaObject holding element to be verified.</param>
        /// <param name="element">MetaElement that needs to be verified.</param>
        private void VerifyElement(
            VerificationContext context,
            IMetaObject meta,
            IMetaElement element)
        {
            // --- Check name.                        
            int index = meta.Elements.IndexOf(element);            
            // The item type passed here is "Element", so the error reports the element index
            // inside its owning object.
            CheckName(context, meta, index, "Element", element.Name);
            
            // --- Check data type.
            CheckDataType(context, meta, element);
        }

        /// <summary>
        /// Checks whether the data type of the specified element is valid.
        /// </summary>
        /// <param name="context">VerificationContext object.</param>
        /// <param name="meta">MetaObject owner of the element.</param>
        /// <param name="element">MetaElement containing the data type to check.</param>
        private void CheckDataType(VerificationContext context, IMetaObject meta, IMetaElement element)
        {
        }

        /// <summary>
        /// Checks whether the specified name is valid for an item in Selmerel DataStudio.
        /// </summary>
        /// <param name="context">VerificationContext object.</param>
        /// <param name="meta">MetaObject owner of the specified item.</param>
        /// <param name="index">Index of the item inside its container.</param>
        /// <param name="itemType">Item type.</param>
        private void CheckName(VerificationContext context, IMetaObject meta, int index, string itemType, string name)
        {            
            // The false argument differs from the alias check, which passes true, so objects and
            // elements follow a different naming rule than relationship aliases.
            if (!Common.IsValidName(name, false))
            {
                string msg = string.Format(Localizable.Messages.MetaObjectP0InvalidP1NameP2.Text, meta.Name, itemType, name);
                AddVerificationError(context, itemType, index, msg);   
            }            
        }

        /// <summary>
        /// Verifies relationships in the specified model.
        /// </summary>
        public void VerifyRelationships(ModelVerificationContext context)
        {          
            // Each relationship is checked on its own before the model-wide circular check runs.
            foreach (IRelationship r in context.Model.Relationships)
            {
                VerifyRelationship(context, r);
            }

            // This runs even when single relationships failed, so a missing object can still take
            // part in the cycle search.
            VerifyCircular(context);            
        }

        /// <summary>
        /// Verifies a single relationship.
        /// </summary>
        /// <param name="context">VerificationContext object.</param>
        /// <param name="relationship">IRelationship that needs to be verified.</param>
        public void VerifyRelationship(ModelVerificationContext context, IRelationship relationship)
        { 
            // --- Compare count to see if an error occurred.
            int messageCount = context.Messages.Count;            

            // --- Verify that parent object is present.
            VerifyRelationshipObject(
                context,
                relationship,
                relationship.ParentObjectName);            

            // --- Verify that child object is present.
            VerifyRelationshipObject(
                context,
                relationship,
                relationship.ChildObjectName);            

            // --- If any errors occurred, do not proceed
            if (context.Messages.Count > messageCount)
            {
                // Later checks look up both objects by name, so they must not run when either
                // object is missing.
                return;
            }
            
            // --- At this point, we know both parent and child objects are present so we can 
            // --- perform the remaining checks.
            // --- Check for self-relationship.
            if (relationship.ParentObjectName == relationship.ChildObjectName)
            {
                // Containment of an object by itself is always an error; other self-relationships
                // need a distinct parent alias.
                if (relationship.RelationshipType == RelationshipType.Parent)
                {
                    context.Messages.Add(new VerificationError(string.Format(Localizable.Messages.ObjectP0HasAContainmentRelationshipWithItself_AnObjectCannotHaveContainmentRelationshipWithItself.Text, relationship.ChildObjectName)));
                }
                else if (relationship.ParentAlias == relationship.ParentObjectName)
                {                    
                    context.Messages.Add(new VerificationError(string.Format(Localizable.Messages.ForP0P0SelfrelationshipYouMustEnterAParentAliasThatIsDifferentFromObjectName.Text, relationship.ChildObjectName)));
                }
            }                 
         
            // A self-relationship error does not stop this step, so an invalid alias is still
            // reported; both errors then end the method below.
            CheckRelationshipAlias(context, relationship);
            if (context.Messages.Count > messageCount)
            {
                return;
            }

            // A database relationship with CheckKeys off skips both the empty-key check and the
            // field checks.
            if (relationship is IDbRelationship r && !r.CheckKeys)
            {
                return;
            }

            // --- Check for no keys in relationship.
            if (relationship.Fields.Count == 0)
            {                
                // With no key fields there is nothing to compare, so the field loop is skipped.
                context.Messages.Add(new VerificationError(string.Format(Localizable.Messages.NoKeysWereSpecifiedInRelationshipP0.Text, relationship.ParentAlias), Localizable.Strings.Relationship));
                return;
            }
            
            // --- Check relationship field list.
            foreach (IRelationshipField relationshipField in relationship.Fields)
            {
                VerifyRelationshipField(context, relationship, relationshipField);
            }                        
        }

        /// <summary>
        /// The model is changed for a moment: the relationship is added, the cycle search runs, and
        /// it is removed again. If VerifyCircular throws, the added relationship stays in the
        /// model.
        /// </summary>
        public bool CausesCircularDependency(IDataModel model, IRelationship newRelationship)
        {
            var index = model.Relationships.Add(newRelationship);
            // A new context keeps these trial messages out of the caller's results.
            var tempContext = new ModelVerificationContext { Model = model };
            VerifyCircular(tempContext);
            model.Relationships.RemoveAt(index);

            // Any message at all counts as a cycle, because VerifyCircular adds nothing else.
            return tempContext.Messages.Count > 0;
        }

        /// <summary>
        /// Checks whether the relationship alias for the specified relationship, when set, is a valid name.
        /// </summary>
        private void CheckRelationshipAlias(ModelVerificationContext context, IRelationship relationship)
        {
            // An empty or blank alias is allowed and not checked further.
            if (string.IsNullOrWhiteSpace(relationship.ParentAlias))
            {
                return;
            }

            if (!Common.IsValidName(relationship.ParentAlias, true))
            {
                var msg = String.Format(Localizable.Messages.InvalidRelationshipAliasP0.Text, relationship.ParentAlias);
                AddVerificationError(
                    context,
                    Localizable.Strings.Relationship,
                    context.Model.Relationships.IndexOf(relationship.ParentAlias),
                    msg);
            }
        }

        /// <summary>
        /// Checks whether any circular relationships exist.
        /// </summary>
        public void VerifyCircular(ModelVerificationContext context)
        {
            // Self-relationships are left out; they would always look like a cycle and are handled
            // in VerifyRelationship.
            var relationshipsWithDifferentChildAndParent =
                from IRelationship relationship in context.Model.Relationships
                where relationship.ParentObjectName != relationship.ChildObjectName
                select relationship;

            foreach (IRelationship r in relationshipsWithDifferentChildAndParent)
            {
                try
                {
                    // The stack holds the chain of parent names from the start object down to the
                    // current one.
                    Stack<string> objectsPassed = new Stack<string>();

                    int messageCount = context.Messages.Count;

                    objectsPassed.Push(r.ParentObjectName);

                    VerifyCircular(context.Model, r.ChildObjectName, objectsPassed);                    

                    objectsPassed.Pop();

                    // --- Something happened.
                    if (context.Messages.Count > messageCount)
                    {
                        // The search stops on the first relationship that adds messages itself; a
                        // caught cycle is added in the catch block and the loop goes on.
                        return;
                    }
                }
                catch (DbModelVerificationException)
                {
                    // A cycle is reported once for every relationship whose path leads back into a
                    // loop, so one loop can produce several messages.
                    string errorMsg = String.Format(Localizable.Messages.CircularDependencyFoundInRelationshipBeginningWithObjectP0_RelationshipAliasP1.Text, r.ParentObjectName, r.ParentAlias);

                    AddVerificationError(
                        context,
                        Localizable.Strings.Relationship,
                        context.Model.Relationships.IndexOf(r.ParentAlias),
                        errorMsg);                    
                }
            }
        }

        /// <summary>
        /// Checks whether a relationship is circular. A circular reference means that a relationship is created between two objects, 
        /// and there is another existing relationship between child object and parent object, either directly or through a different object. 
        /// </summary>
        public bool CreatesCircurlarRelationship(DbDataModel model, string parentObject, string childObject)
        {
            // Self-relationships never count as circular here, which matches the filter in
            // VerifyCircular.
            if (parentObject == childObject)
            {
                return false;
            }

            var objectsPassed = new Stack<string>();
            objectsPassed.Push(parentObject);
            try
            {
                // This returns normally when no path from the child leads back; a cycle shows up
                // only as a thrown DbModelVerificationException.
                VerifyCircular(model, childObject, objectsPassed);
                return false;
            }
            catch (DbModelVerificationException)
            {
                return true;
            }
        }

        /// <summary>
        /// Performs the circular verification. Designed this way to be recursive since a one-level only check can be fooled.
        /// </summary>
        private void VerifyCircular(IDataModel model, string objectName, Stack<string> objectsPassed)
        {            
            // A child already on the stack closes a loop and is reported by throwing, so each path
            // ends before it would revisit an object.
            var objectsWithSameName =
                from IRelationship relationship in model.Relationships
                where relationship.ParentObjectName != relationship.ChildObjectName && relationship.ParentObjectName == objectName
                select relationship;

            // Depth-first walk: for example A->B, B->C, C->A pushes A, then B, then C.
            foreach (IRelationship r in objectsWithSameName)
            {                
                if (objectsPassed.Contains(r.ChildObjectName))
                {
                    throw new DbModelVerificationException(string.Format(Localizable.Messages.CircularDependencyFoundInRelationshipBeginningWithObjectP0_RelationshipAliasP1.Text, r.ParentObjectName, r.ParentAlias));
                }

                // The push and pop keep the stack equal to the current path, so sibling branches
                // do not see each other's objects.
                objectsPassed.Push(r.ParentObjectName);                
                VerifyCircular(model, r.ChildObjectName, objectsPassed);
                objectsPassed.Pop();
            }
        }

        /// <summary>
        /// objectName is checked for being empty first, so the name lookup below never gets an
        /// empty name.
        /// </summary>
        private void VerifyRelationshipObject(
            ModelVerificationContext context,
            IRelationship relationship,
            string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                // An index of -1 marks an error that cannot be tied to a position.
                AddVerificationError(
                    context,
                    Localizable.Strings.Relationship, 
                    -1, 
                    Localizable.Messages.ParentOrChildCannotBeNull.Text);

                return;
            }                                

            // --- Check for the presence of the object.
            if (context.Model.MetaObjects.IndexOf(objectName) < 0)
            {             
                // The relationship is identified by its parent alias in both the message and the
                // index lookup.
                string msg = string.Format(Localizable.Messages.ObjectP0ReferencedInRelationshipP1DoesNotExist.Text, objectName, relationship.ParentAlias);
                AddVerificationError(
                    context,
                    Localizable.Strings.Relationship,
                    context.Model.Relationships.IndexOf(relationship.ParentAlias),
                    msg);                
            }
        }

        /// <summary>
        /// Verifies the specified relationship field.
        /// </summary>
        /// <param name="context">VerificationContext object for the model.</param>
        /// <param name="relationship">DbRelationship being checked.</param>
        /// <param name="field">Relationship field that needs to be verified.</param>
        private void VerifyRelationshipField(
            ModelVerificationContext context,
            IRelationship relationship,
            IRelationshipField field)
        {
            // Only element existence is checked; CheckRelationshipFieldDatatype is not called from
            // here.
            CheckRelationshipElements(context, relationship, field);
        }

        /// <summary>
        /// Checks whether parent and child elements of the specified DbRelationship object exist.
        /// </summary>
        /// <param name="context">VerificationContext used to check the model.</param>
        /// <param name="relationship">Relationship to be checked.</param>
        /// <param name="field">Relationship field that contains the elements to check.</param>
        private void CheckRelationshipElements(
            ModelVerificationContext context,
            IRelationship relationship,
            IRelationshipField field)
        {
            // --- Check for the presence of the child element.
            IMetaObject o = context.Model.MetaObjects[relationship.ChildObjectName];

            // --- Check for the presence of the element.
            CheckRelationshipElementInMeta(context, o, field.ChildElementName, relationship.ParentAlias);

            // Both lookups rely on VerifyRelationship having already confirmed that both objects
            // exist.
            o = context.Model.MetaObjects[relationship.ParentObjectName];

            // --- Check for the presence of the element.
            CheckRelationshipElementInMeta(context, o, field.ParentElementName, relationship.ParentAlias);
        }

        /// <summary>
        /// Checks whether the parent and child elements in the specified relationship field have the same data type.
        /// </summary>
        /// <param name="context">VerificationContext used to check the model.</param>
        /// <param name="relationship">Relationship that is checked.</param>
        /// <param name="field">Relationship field that contains the elements to check.</param>
        private void CheckRelationshipFieldDatatype(
            ModelVerificationContext context,
            IRelationship relationship,
            IRelationshipField field)
        {
            // This assumes both objects exist; element lookups that return null are handled below.
            IMetaObject moParent = context.Model.MetaObjects[relationship.ParentObjectName];
            IMetaObject moChild = context.Model.MetaObjects[relationship.ChildObjectName];
            
            IMetaElement parentElement = moParent.Elements[field.ParentElementName];
            IMetaElement childElement = moChild.Elements[field.ChildElementName];            

            // A missing element is reported elsewhere, so it is skipped here instead of giving a
            // type mismatch.
            if (parentElement == null || childElement == null)
            {
                return;
            }

            if (parentElement.DataType != childElement.DataType)
            {
                // The message text is also passed as the item type.
                string msg = String.Format(Localizable.Messages.RelationshipAliasP0_ParentElementP1AndChildElementP2DataTypesDoNotMatch.Text, relationship.ParentAlias, field.ParentElementName, field.ChildElementName);
                AddVerificationError(
                    context,
                    msg,
                    context.Model.Relationships.IndexOf(relationship.ParentAlias),
                    msg);
            }
        }

        /// <summary>
        /// Checks whether the specified element name exists in the specified object.
        /// </summary>
        /// <param name="meta">Object to check for existence of element.</param>
        /// <param name="name">Name of the element to check.</param>
        /// <param name="relationshipAlias">Alias of the relationship being checked.</param>
        private void CheckRelationshipElementInMeta(
            ModelVerificationContext context,
            IMetaObject meta,
            string name,
            string relationshipAlias)
        {
            // The relationship is found by its alias; the index is looked up before it is known
            // whether an error is needed.
            int index = context.Model.Relationships.IndexOf(relationshipAlias);

            // FYI: this condition is true, when the element was not found in the list 
            if (meta.Elements.IndexOf(name) < 0)
            {
                string msg = string.Format(Localizable.Messages.RelationshipAliasP0_ElementP1ReferencedInRelationshipFieldDoesNotExistInTableP2.Text, relationshipAlias, name, meta.Name);
                AddVerificationError(
                    context,
                    Localizable.Strings.Relationship,
                    index,
                    msg);
            }
        }
    }
}
