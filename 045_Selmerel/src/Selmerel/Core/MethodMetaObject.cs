/*
 * Describes one .NET method with reflection-built metadata and calls it on data objects. Invoke
 * converts the first referenced object of the incoming editable object into a positional argument
 * array through the Inbound meta. When IsWithProperties is set, it appends a properties argument.
 * It then calls the method by reflection, copies element-type out values back into the input, and
 * converts the result through Outbound into an object shaped by Display. NetMetaBuilder.Build
 * fills Inbound, Outbound, Display and Parameters before Invoke is used. Enumerable results are
 * converted one item at a time as the caller enumerates them.
 */
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    public class MethodMetaObject
    {
        internal MethodMetaObject()
        {
        }

        /// <summary>
        /// There is one entry per described method parameter, in signature order. Index is the
        /// position inside the Inbound list (Elements, Referenced or Children) that matches
        /// MemberType. Invoke pairs Parameters[i] with args[i].
        /// </summary>
        internal MethodMetaParameterList Parameters { get; } = new MethodMetaParameterList();

        private MethodInfo _MethodInfo;

        public MethodInfo MethodInfo
        {
            get => _MethodInfo;
            // Setting MethodInfo also recomputes IsWithProperties from a non-inherited
            // FunctionWithPropertiesAttribute. NetMetaBuilder.Build sets MethodInfo in the object
            // initializer so that the flag is ready before it decides how many parameters to
            // describe.
            set
            {
                _MethodInfo = value;
                object[] customAttributes = value.GetCustomAttributes(typeof(FunctionWithPropertiesAttribute), false);
                IsWithProperties = customAttributes.Length != 0;
            }
        }

        public bool ReturnsEnumerable { get; set; }

        public bool IsWithProperties { get; set; }

        public NetMetaObject Inbound { get; set; }
        public NetMetaObject Outbound { get; set; }
        public NetMetaObject Display { get; set; }

        /// <summary>
        /// When the method has exactly one parameter and Inbound is not single-valued, the whole
        /// object becomes the single argument. Otherwise every element, referenced object and child
        /// of obj is converted and written at its ParameterIndex, so the array follows the method
        /// signature rather than the order of the meta lists.
        /// </summary>
        private object[] ConvertParamsToNet(IDataObject obj)
        {
            var inbound = Inbound;
            if (Parameters.Count == 1 && !inbound.IsSingleValue)
            {
                return new[] { Inbound.ToDotNet(obj) };
            }

            // The array has one slot per Inbound member. For example, Foo(int a, Bar b, int[] c)
            // gives 1 + 1 + 1 = 3 slots. Slots for referenced objects reported as null are left
            // null.
            var ret = new object[inbound.Elements.Count + inbound.Referenced.Count + inbound.Children.Count];
            for (var i = 0; i < obj.Meta.Elements.Count; i++)
            {
                var element = (NetMetaElement)obj.Meta.Elements[i];
                var value = obj.GetValue(i);
                value = GetBinaryData(value);

                var elementType = element.Type.GetUnderlyingNullableType();
                try
                {
                    // Nulls, and non-value data types that are not enums, are passed through
                    // unchanged. Enums are parsed from their string form, so a non-string value
                    // fails the cast and ends in the CPException below. Other values go through
                    // Convert.ChangeType to the non-nullable type; for example, a long 5 for an
                    // int? parameter becomes int 5.
                    if (value == null || !element.DataType.IsValueType() && !elementType.IsEnum)
                    {
                        ret[element.ParameterIndex] = value;
                    }
                    else if (elementType.IsEnum)
                    {
                        ret[element.ParameterIndex] = Enum.Parse(elementType, (string)value);
                    }
                    else
                    {
                        ret[element.ParameterIndex] = Convert.ChangeType(value, elementType);
                    }
                }
                catch (Exception e)
                {
                    throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ParameterP0_ErrorConvertingValueP1ToTypeP2.Text, element.Name, value, elementType.FullName), e);
                }
            }

            for (var i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                if (obj.IsReferencedNull(i))
                {
                    continue;
                }

                var child = (NetMetaObject)obj.Meta.Referenced[i];
                ret[child.ParameterIndex] = child.ToDotNet(obj.GetReferenced(i));
            }
            for (var i = 0; i < obj.Meta.Children.Count; i++)
            {
                var child = (NetMetaObject)obj.Meta.Children[i];
                var convertedChild = child.ToDotNet(obj);
                ret[child.ParameterIndex] = convertedChild;

            }

            return ret;
        }

        /// <summary>
        /// A BlobKey is read in full into a new byte array of blob.Length bytes, so the method
        /// receives plain bytes.
        /// </summary>
        private static object GetBinaryData(object value)
        {
            if (value is BlobKey blob)
            {
                var buffer = new byte[blob.Length];
                blob.Retrieve(buffer, 0, blob.Length);
                value = buffer;
            }

            return value;
        }


        /// <summary>
        /// Returns null when there is no Outbound, which is the case for void methods. Otherwise it
        /// fills a Display-shaped object. Slot 0 gets the input's first referenced object when the
        /// method has parameters, and the converted return value goes in the next slot, with its
        /// Meta replaced by the Display entry at that position. This mirrors the
        /// Inbound-then-Outbound order NetMetaBuilder.Build uses for Display.
        /// </summary>
        private object ConvertReturnValueToLorlavia(IEditableObject input, object value)
        {
            if (Outbound == null)
            {
                return null;
            }

            var returnedObj = (CDataObject)Outbound.ToLorlavia(value);
            var displayResult = new CDataObject(Display, null);
            var resCount = 0;
            // get input wrapper reference from DisplayMeta
            if (MethodInfo.GetParameters().Length != 0)
            {
                // The caller's input object is changed here: its Meta is replaced by Display.
                input.Meta = Display;
                displayResult.SetReferenced(input.GetReferenced(0), resCount++);
            }

            if (MethodInfo.ReturnType != typeof(void))
            {
                returnedObj.Meta = Display.GetReferencedAt(resCount);
                displayResult.SetReferenced(returnedObj, resCount);
            }

            return displayResult;
        }

        /// <summary>
        /// The method's arguments come from param.GetReferenced(0), and properties is used only
        /// when IsWithProperties is set. Failures are rethrown as CPException. For reflection's
        /// TargetInvocationException, the message comes from the exception thrown inside the called
        /// method.
        /// </summary>
        public object Invoke(object instance, IEditableObject param, object properties = null)
        {
            try
            {
                var args = Array.Empty<object>();
                if (Inbound != null)
                {
                    args = ConvertParamsToNet(param.GetReferenced(0));
                }

                if (IsWithProperties)
                {
                    // For example, two converted arguments plus properties give a three-slot array
                    // with properties at index 2. This matches the trailing parameter that Build
                    // leaves out of Inbound.
                    var localParameterArray = new object[args.Length + 1];
                    for (var i = 0; i < args.Length; i++)
                    {
                        localParameterArray[i] = args[i];
                    }

                    localParameterArray[localParameterArray.Length - 1] = properties;
                    args = localParameterArray;
                }

                var returnValue = MethodInfo.Invoke(instance, args);

                // After the call, reflection has stored out and ref results in args. Only
                // element-type out parameters are written back into the input object, at their
                // element Index.
                for (var i = 0; i < Parameters.Count; i++)
                {
                    var param1 = Parameters[i];
                    if (param1.IsOut && param1.MemberType == MemberType.Element)
                    {
                        ((IEditableObject)param.GetReferenced(0)).SetValue(param1.Index, args[i]);
                    }
                }

                if (ReturnsEnumerable)
                {
                    return BuildEnumerable(param, returnValue);
                }

                return ConvertReturnValueToLorlavia(param, returnValue);
            }
            catch (TargetInvocationException e)
            {
                throw new CPException(e.InnerException.Message, e);
            }
            catch (Exception e)
            {
                throw new CPException(e.Message, e);
            }
        }

        /// <summary>
        /// Because this is an iterator, conversion runs only when the caller enumerates the result,
        /// which happens outside Invoke's try block. A null return yields an empty sequence, and
        /// null items are skipped.
        /// </summary>
        private IEnumerable<object> BuildEnumerable(IEditableObject input, object returnValue)
        {
            if (returnValue == null)
            {
                yield break;
            }

            var returnList = ((IEnumerable)returnValue).Cast<object>().Where(obj => obj != null);
            foreach (var obj in returnList)
            {
                yield return ConvertReturnValueToLorlavia(input, obj);
            }
        }
    }

    internal class MethodMetaParameter : INamed
    {
        public MemberType MemberType { get; set; }

        public NetMetaObject MetaObject { get; set; }
        
        [JsonIgnore]
        public Type Type { get; set; }

        public int Index { get; set; }

        public bool IsOut { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Parses an XML string with an XmlSerializer for Type. Type is excluded from JSON, so it
        /// must be set in code before this is called.
        /// </summary>
        public object Deserialize(string value)
        {
            var serializer = new XmlSerializer(Type);
            return serializer.Deserialize(new StringReader(value));
        }
    }

    internal class MethodMetaParameterList : NamedObjectList<MethodMetaParameter>
    {
    }
}
