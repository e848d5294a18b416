/*
 * Turns a meta object's layouts into the OpenAPI media type for one operation and registers every
 * nested layout as a named component schema in the shared context. A referenced layout makes the
 * media schema a reference. A child layout makes it an array whose items reference the child's
 * schema. Keys come from the operation type and resource, and Context.Schemas.GetUniqueKey keeps
 * them distinct.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Microsoft.OpenApi.Models;

namespace Selmerel.Transfer
{
	public class OpenApiMediaBuilder : DisposableBase
	{
		private readonly IMetaObject Meta;
		private readonly SwaggerOperationContext Context;
		private readonly OpenApiMediaType Media;
		private readonly string ComponentSchemaKey;
		private readonly string Name;

		public OpenApiMediaBuilder(IMetaObject meta, SwaggerOperationContext context, string name = null)
		{
			Meta = meta;
			Context = context;
			Media = new OpenApiMediaType
			{
				Schema = new OpenApiSchema()
			};
			ComponentSchemaKey = GetComponentSchemaKey();
			Name = name;
		}
		/// <summary>
		/// Example: an operation type that prints as Post and the resource "orders/items" give
		/// "Post-orders_items".
		/// </summary>
		private string GetComponentSchemaKey()
		{
			Selmerel.DataTransfer.REST.DataflowItemDataRestRequest request = Context.Request;
			string restResource = request.Resource.Replace("/", "_");
			return $"{Context.OperationType}-{restResource}";
		}
		public OpenApiMediaType Build()
		{
			// Referenced layouts run before children, so when both exist the media schema ends up
			// with a Reference and also with array Type and Items.
			BuildReferenced();
			BuildChild();
			return Media;
		}
		private void BuildReferenced() => Meta.Referenced.OfType<BaseLayout>().ForEach(AddReferenceToSchema);
		private void BuildChild() => Meta.Children.OfType<BaseLayout>().ForEach(AddChildToSchema);
		private void AddReferenceToSchema(BaseLayout referenced)
		{
			var schema = GetReferencedSchema(referenced);
			// With several referenced layouts each call overwrites Reference, so the last one is
			// kept, though each still gets its own component schema.
			Media.Schema.Reference = schema.Reference;
		}
		private OpenApiSchema GetReferencedSchema(BaseLayout referenced)
		{
			// A non-blank name from the constructor replaces the layout's own name in the key,
			// giving for example "Post-orders_items_Body".
			var name = !string.IsNullOrWhiteSpace(Name) ? Name : referenced.Name;
			var schemaKey = ComponentSchemaKey + "_" + name;
			var key = Context.Schemas.GetUniqueKey(schemaKey);
			return CreateSchemaObject(referenced, key);
		}
		private OpenApiSchema CreateSchemaObject(BaseLayout MetaObject, string key)
		{
			// The component is registered before the reference is returned, and nested layouts
			// recurse back through this method.
			BuildSchema(MetaObject, key);
			return new OpenApiSchema
			{
				Reference = new OpenApiReference()
				{
					ExternalResource = "#/components/schemas/" + key
				}
			};
		}
		private void BuildSchema(BaseLayout MetaObject, string Key)
		{
			var Schema = new OpenApiSchema();
			// The schema is registered while still empty and then filled in place, so the stored
			// component ends up complete.
			AddSchemaInComponent(Schema, Key);
			MetaObject.Referenced.OfType<BaseLayout>().ForEach(referenced =>
			{
				// A nested key extends its parent key, for example
				// "Post-orders_items_Body_Address".
				var referencedKey = Context.Schemas.GetUniqueKey(Key + "_" + referenced.Name);
				var schema = CreateSchemaObject(referenced, referencedKey);

				Schema.Type = "object";
				// Properties is a dictionary, so Add throws if a referenced, child or field name
				// repeats within one layout.
				Schema.Properties.Add(referenced.Name, schema);
			});
			MetaObject.Children.OfType<BaseLayout>().ForEach(child =>
			{
				var childKey = Context.Schemas.GetUniqueKey(Key + "_" + child.Name);
				// Each child becomes a nullable array whose items reference the child's own
				// component schema.
				Schema.Properties.Add(child.Name, new OpenApiSchema
				{
					Title = child.Name,
					Type = "array".ToLower(),
					Items = CreateSchemaObject(child, childKey),
					Nullable = true,
				});
			});
			MetaObject.Fields.OfType<BaseField>().ForEach(field =>
			{
				// Fields become inline property schemas through ToSchemaField and are not
				// registered as components.
				Schema.Properties.Add(field.Name, field.ToSchemaField());
			});
		}
		private void AddSchemaInComponent(OpenApiSchema Schema, string Key) => Context.Schemas.Add(Key, Schema);
		private void AddChildToSchema(BaseLayout child)
		{
			var childKey = Context.Schemas.GetUniqueKey(ComponentSchemaKey + "_" + child.Name);

			Media.Schema.Type = "array";
			Media.Schema.Items = CreateSchemaObject(child, childKey);
		}
	}
}
