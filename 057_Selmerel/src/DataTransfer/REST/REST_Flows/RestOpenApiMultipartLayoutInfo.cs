/*
 * Lists the field properties a multipart layout supports, which differ between output and input
 * layouts.
 */
using Selmerel.Transfer;
using System.Collections.Generic;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    internal class RestOpenApiMultipartLayoutInfo : RestOpenApiLayoutInfo
    {
        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // A new list is built on every read, so changing a returned array does not affect
                // later reads.
                var basicProperties = new List<FieldPropertyTypes>
                {
                    FieldPropertyTypes.Name, FieldPropertyTypes.Type, FieldPropertyTypes.ContentType
                };
                AddContentFields(basicProperties);
                return basicProperties.ToArray();
            }
        }

        private void AddContentFields(List<FieldPropertyTypes> list)
        {
            if (IsOutputLayout)
            {
                AddOutputFields(list);
                return;
            }
            AddInputFields(list);
        }

        private void AddOutputFields(List<FieldPropertyTypes> list)
        {
            list.Add(FieldPropertyTypes.DestinationFolder);
            // The insert runs after the add, so the output order is Name, DefaultName, Type,
            // ContentType, DestinationFolder; the input order is Name, Type, ContentType, Content.
            list.Insert(1, FieldPropertyTypes.DefaultName);
        }

        private static void AddInputFields(List<FieldPropertyTypes> list)
        {
            list.Add(FieldPropertyTypes.Content);
        }
    }
}
