using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Selmerel.Core
{
    public class NetObjectConverterBuilder2
    {
        /// <summary>
        /// Names given to the generated parameters and variables. They only label nodes, because
        /// expression trees match parameters by instance and not by name.
        /// </summary>
        private const string STR_netObject = "netObj";
        private const string STR_dataObject = "dataObj";
        private const string STR_meta = "meta";
        private const string STR_net = "net";
        private const string STR_seenBefore = "seenBefore";
        /// <summary>
        /// Looked up once per builder. GetConstructor returns null if CDataObject has no public
        /// constructor taking IMetaObject, and Expression.New then throws when the block is built.
        /// </summary>
        private readonly ConstructorInfo constructor = typeof(CDataObject).GetConstructor(new Type[] { typeof(IMetaObject) });
        /// <summary>
        /// A separate ParameterExpression from paramMeta even though both are named meta. Code that
        /// reads metaRef and code that reads paramMeta refer to different nodes.
        /// </summary>
        private readonly Expression metaRef = Expression.Parameter(typeof(NetMetaObject), "meta");
        /// <summary>
        /// Constant of type object, used as the right-hand side of every generated null comparison.
        /// </summary>
        private readonly Expression nullExpr = Expression.Constant(null);
        private readonly Expression obj = Expression.Parameter(typeof(object), STR_netObject);

        /// <summary>
        /// Inputs of the ToLorlavia direction: paramMeta is passed to the CDataObject constructor,
        /// and paramNet is cast to meta.DotNetType wherever a property is read.
        /// </summary>
        private readonly Expression paramMeta = Expression.Parameter(typeof(NetMetaObject), STR_meta);
        private readonly Expression paramNet = Expression.Parameter(typeof(object), STR_net);
        /// <summary>
        /// The data-object variable that every generated statement in both directions reads or
        /// writes. It is also the final expression of BuildToLorlavia's block.
        /// </summary>
        private readonly Expression rule = Expression.Variable(typeof(CDataObject), STR_dataObject);
        private readonly Expression ruleObjDecl = Expression.Variable(typeof(CDataObject), STR_dataObject);
        /// <summary>
        /// Stack passed unchanged into every nested ToLorlavia call emitted for referenced objects
        /// and children.
        /// </summary>
        private readonly Expression seenBefore = Expression.Parameter(typeof(Stack<object>), STR_seenBefore);
        /// <summary>
        /// Statement order for a meta with 2 elements, 1 referenced and 1 child: create dataObj,
        /// cast net, two element stores, one referenced store, a childMeta variable node, then that
        /// child's childMeta assignment, i = 0 and the guarded loop. Last comes rule, so the block
        /// evaluates to the data object.
        /// </summary>
        public Expression BuildToLorlavia(NetMetaObject meta)
        {
            var netObject = Expression.Convert(paramNet, meta.DotNetType);


            //             var res = new CDataObject(meta);
            var newExpression = Expression.New(constructor, paramMeta);
            // Must come first, because every later statement calls methods on dataObj.
            var newRes = Expression.Assign(rule, newExpression);

            //            var netObj = (<class>)net;
            var netObjDecl = Expression.Variable(netObject.Type, STR_netObject);
            // Element reads below cast paramNet again rather than reading this variable.
            var net_netObj = Expression.Assign(netObjDecl, netObject);

            var blockStarements = new List<Expression>();
            blockStarements.Add(newRes);
            blockStarements.Add(net_netObj);

            // Loop index i becomes the SetValue slot, so slot numbers follow meta.Elements order.
            for (var i = 0; i < meta.Elements.Count; ++i)
            {
                ToLorlaviaBuildElementSet(blockStarements, meta, i);
            }

            for (var i = 0; i < meta.Referenced.Count; ++i)
            {
                ToLorlaviaBuildReferenced(blockStarements, meta, i);
            }

            // Added at most once, however many children there are, and only when there is at least
            // one.
            if (meta.Children.Count > 0)
            {
                blockStarements.Add(Expression.Variable(typeof(NetMetaObject), "childMeta"));
            }

            for (var i = 0; i < meta.Children.Count; ++i)
            {
                ToLorlaviaBuildChild(blockStarements, meta, i);
            }

            // Expression.Block takes its value from its last expression, so the data object is the
            // block's result.
            blockStarements.Add(rule);
            return Expression.Block(blockStarements);
        }

        private MethodInfo ToLorlavia()
        {
            return null;
        }

        private MethodInfo ToDotNet()
        {
            return null;
        }

        /// <summary>
        /// Resolved by name and signature. Type.GetMethod returns null when CDataObject has no
        /// public SetReferenced(IDataObject, int).
        /// </summary>
        private MethodInfo SetReferenced()
        {
            return typeof(CDataObject).GetMethod("SetReferenced", new Type[] { typeof(IDataObject), typeof(int) });
        }

        /// <summary>
        /// Convert.ChangeType(object, Type) does the value conversion in both directions, between
        /// the stored element type and the .NET member type.
        /// </summary>
        private MethodInfo ChangeType()
        {
            return typeof(Convert).GetMethod("ChangeType", new Type[] { typeof(object), typeof(Type) });
        }

        private MethodInfo GetValue()
        {
            return typeof(CDataObject).GetMethod("GetValue", new Type[] { typeof(int) });
        }

        /// <summary>
        /// IList.Add is resolved on the interface, so it applies to ArrayList, the only receiver it
        /// is used with here.
        /// </summary>
        private MethodInfo Add()
        {
            return typeof(IList).GetMethod("Add");
        }

        /// <summary>
        /// For child slot index, emits three statements: a childMeta assignment, i = 0, and a loop
        /// guarded by a null check on the collection. The loop converts each non-null item with
        /// ToLorlavia and appends the result to dataObj.Children[index].
        /// </summary>
        private void ToLorlaviaBuildChild(List<Expression> blockStarements, NetMetaObject meta, int index)
        {
            var childMeta = (NetMetaObject)meta.Children[index];

            // Arrays expose Length and other collections expose Count. For example, a List<T>
            // child is bounded by Count and a T[] child by Length.
            var lengthProp = childMeta.CollectionType.IsArray ? "Length" : "Count";

            // The collection is read from paramNet cast to the parent type, using the child's Name
            // as the property name.
            var collection = Expression.Property(Expression.Convert(paramNet, meta.DotNetType), childMeta.Name);
            var elementCount = Expression.Property(collection, lengthProp);

            var breakLabel = Expression.Label(typeof(int));

            //            var i = 0;
            var index_0 = Expression.Variable(typeof(int), "i");
            // Trace for a collection of 3 items: i takes 0, 1 and 2 with one body each. At i = 3
            // the check fails and the Goto leaves the loop.
            var indexInit = Expression.Assign(index_0, Expression.Constant(0));

            //            If(i < <collection>.Length)
            var breakCheck = Expression.LessThan(index_0, elementCount);

            //            ++i
            var indexInc = Expression.PreIncrementAssign(index_0);

            //            var childMeta = (NetMetaObject)meta.Children[index];
            var cast = Expression.Convert(Expression.ArrayIndex(Expression.Property(metaRef, "Children"),
                                                                    Expression.Constant(index)),
                                          typeof(NetMetaObject));

            // meta.Children[index] is evaluated at run time through metaRef, not embedded as a
            // constant. The same cast expression is reused as the meta argument of each item's
            // ToLorlavia call.
            var newVariable = Expression.Assign(Expression.Variable(typeof(NetMetaObject), "childMeta"), cast);
            blockStarements.Add(newVariable);
            var loopvar = Expression.Variable(childMeta.DotNetType, "child");
            var arrayIndexExpression = Expression.ArrayIndex(collection, index_0);
            var assignmentExpression = Expression.Assign(loopvar, arrayIndexExpression);
            var childValue = Expression.Call(loopvar, "ToLorlavia",
                                            new Type[] { typeof(object), typeof(NetMetaObject), typeof(Stack<object>) }, loopvar, cast, seenBefore);

            //            <dataObj>.Children[index].Add(ToLorlavia(child));
            var nullExp = Expression.NotEqual(loopvar, Expression.Constant(null));
            var childList = Expression.Call(Expression.ArrayIndex(Expression.Property(rule, "Children"), Expression.Constant(index)), "Add", new Type[] { typeof(object) }, childValue);

            //            loopExpression
            //            {
            //                If(!(i < <collection>.Length))
            //                {
            //                   Goto(break)
            //                }
            //                child = <collection[i]>;
            //                if(child != null)
            //                   <dataObj>.Children[index].Add(ToLorlavia(child))
            //                ++i
            //            }
            var ifExpression = Expression.IfThen(nullExp, childList);
            var loopExpression = Expression.Loop(Expression.Block(Expression.IfThen(Expression.Not(breakCheck),
                                                                                    Expression.Goto(breakLabel)),
                                                                 assignmentExpression,
                                                                 ifExpression,
                                                                 indexInc), breakLabel);

            //             if(<collection> != null)
            //             {
            //                 loop...
            //             }
            var ifCollectionNotNull = Expression.IfThen(Expression.NotEqual(collection, nullExpr), loopExpression);


            // The counter reset comes before the null-guarded loop, so i starts at 0 even when the
            // collection turns out to be null.
            blockStarements.Add(indexInit);
            blockStarements.Add(ifCollectionNotNull);
        }


        /// <summary>
        /// Emits if (obj.&lt;prop&gt; != null) dataObj.SetReferenced(ToLorlavia(prop,
        /// meta.Referenced[i], seenBefore), i). The referenced slot number equals the position in
        /// meta.Referenced.
        /// </summary>
        private void ToLorlaviaBuildReferenced(List<Expression> blockStarements, NetMetaObject meta,
                                                  int referencedIndex)
        {
            var referenced = (NetMetaObject)meta.Referenced[referencedIndex];

            //var childMeta = meta.Referenced[referencedIndex];
            var cast = Expression.Convert(Expression.ArrayIndex(Expression.Property(metaRef, "Referenced"),
                                                                Expression.Constant(referencedIndex)),
                                          typeof(NetMetaObject));

            //var obj = <class>.<prop>;
            var prop = Expression.Property(obj, referenced.Name);

            //if(obj != null)
            var nullCheck = Expression.NotEqual(prop, nullExpr);

            var referencedDataObject = Expression.Call(cast, ToLorlavia(), prop, cast, seenBefore);
            var setReferenced = Expression.Call(rule, SetReferenced(), referencedDataObject,
                                                Expression.Constant(referencedIndex));
            var ifStatement = Expression.IfThen(nullCheck, setReferenced);

            blockStarements.Add(ifStatement);
        }

        /// <summary>
        /// Reads the property, boxes it to object, converts it to element.Type with
        /// Convert.ChangeType and stores it with SetValue(index, value). For example, an int
        /// property holding 5 with element.Type long stores a boxed long 5.
        /// </summary>
        private void ToLorlaviaBuildElementSet(List<Expression> blockStatements, NetMetaObject meta, int index)
        {
            var element = meta.Elements[index];
            var objProp = Expression.Property(Expression.Convert(paramNet, meta.DotNetType), element.Name);
            var changeType =
                Expression.Call(ChangeType(), Expression.Convert(objProp, typeof(object)), Expression.Constant(element.Type, typeof(Type)));
            var setValue = Expression.Call(rule, "SetValue", new Type[] { typeof(int), typeof(object) },
                                           Expression.Constant(index), changeType);
            var checkForNull = Expression.IfThen(Expression.NotEqual(Expression.Convert(objProp, typeof(object)),
                                                                     nullExpr), setValue);

            // Only Boolean elements get the null guard; every other element is stored even when the
            // property is null.
            blockStatements.Add(element.DataType != DataType.Boolean ? setValue : checkForNull);
        }

        /// <summary>
        /// Reverse direction. Expression.New(Type) needs a public parameterless constructor or a
        /// value type. The instance goes into obj, which the later sections write into.
        /// </summary>
        private Expression ToDotNet(NetMetaObject meta)
        {
            var block = new List<Expression>();

            var newInstance = Expression.New(meta.DotNetType);

            //<class> obj = new <class>();
            var newMap = Expression.Assign(obj, newInstance);
            block.Add(newMap);

            // Same section order as BuildToLorlavia, so slot numbers line up with the ones written
            // by the ToLorlavia direction.
            ToDotNetBuildPropertySets(meta, block);
            ToDotNetBuildReferenced(meta, block);
            ToDotNetBuildChildren(meta, block);

            return Expression.Block(block);
        }

        /// <summary>
        /// Elements without the CanWrite flag are skipped, but i is still their original position,
        /// so GetValue reads the same slot that SetValue wrote.
        /// </summary>
        private void ToDotNetBuildPropertySets(NetMetaObject meta, List<Expression> blockStatements)
        {
            for (var i = 0; i < meta.Elements.Count; ++i)
            {
                var element = meta.Elements[i];

                //    res.entityset.entityelement = (type)dataObject.Element[0];
                if ((element.Flags & NetMetaElementFlags.CanWrite) != 0)
                {
                    ToDotNetBuildPropertySet(blockStatements, meta, i);
                }
            }
        }

        /// <summary>
        /// Emits if (dataObj.GetValue(index) != null) obj.&lt;name&gt; =
        /// (T)Convert.ChangeType(value, T). A null slot leaves the property unchanged. GetValue
        /// appears in both the test and the assignment, so it runs twice when the value is
        /// non-null.
        /// </summary>
        private void ToDotNetBuildPropertySet(List<Expression> blockStatements, NetMetaObject meta, int index)
        {
            var element = meta.Elements[index];
            var type = GetElementType(meta, element);
            var set = Expression.Property(obj, element.Name);
            var value = Expression.Call(rule, GetValue(), Expression.Constant(index));
            // ChangeType returns object, so the outer Convert casts or unboxes to the exact member
            // type. For example, a stored long 7 with an int property becomes a boxed int 7 and
            // then int 7.
            var changeType =
                Expression.Convert(
                                   Expression.Call(
                                                      ChangeType(),
                                                      value,
                                                      Expression.Constant(type, typeof(Type))),
                                   type);
            var equals = Expression.Assign(set, changeType);
            var checkEquals = Expression.IfThen(Expression.NotEqual(value, nullExpr), equals);

            blockStatements.Add(checkEquals);
        }

        /// <summary>
        /// Prefers the real member type: the first public instance member with the element's name,
        /// as a property type or else as a field type. With no such member, indexing [0] throws
        /// IndexOutOfRangeException. When DotNetType is null, the metadata's element.Type is used
        /// instead.
        /// </summary>
        private static Type GetElementType(NetMetaObject meta, NetMetaElement element)
        {
            if (meta.DotNetType != null)
            {
                var mi = meta.DotNetType.GetMember(element.Name, BindingFlags.Public | BindingFlags.Instance)[0];
                return (mi is PropertyInfo info) ? info.PropertyType : ((FieldInfo)mi).FieldType;
            }

            return element.Type;
        }

        /// <summary>
        /// Read-only referenced entries emit nothing. The others keep their original index, so
        /// GetReferenced(i) matches SetReferenced(…, i).
        /// </summary>
        private void ToDotNetBuildReferenced(NetMetaObject meta, List<Expression> blockStatements)
        {
            for (var i = 0; i < meta.Referenced.Count; ++i)
            {
                if (((NetMetaObject)meta.Referenced[i]).IsReadOnly)
                {
                    continue;
                }

                ToDotNetBuildReferenced(meta, i, blockStatements);
            }
        }

        /// <summary>
        /// The two variable nodes are added once per meta, ahead of all per-child statements, and
        /// only when there is at least one child.
        /// </summary>
        private void ToDotNetBuildChildren(NetMetaObject meta, List<Expression> blockStatements)
        {
            if (meta.Children.Count > 0)
            {
                //IEnumerator enumerator;
                var childCollection = Expression.Variable(typeof(IEnumerable), "ChildCollection");
                blockStatements.Add(childCollection);

                var enumeratorDecl = Expression.Variable(typeof(IEnumerator), "enumerator");
                blockStatements.Add(enumeratorDecl);
            }

            for (var i = 0; i < meta.Children.Count; ++i)
            {
                ToDotNetBuildChild(blockStatements, meta, i);
            }
        }

        private void ToDotNetBuildChild(List<Expression> blockStatements, NetMetaObject meta, int index)
        {

            var childCollection = Expression.Variable(typeof(IEnumerable), "ChildCollection");

            var childMetaObject = (NetMetaObject)meta.Children[index];

            // Read-only children get no CreateCollectionIfNull, so AddRange on them relies on the
            // property already holding a collection.
            if (!childMetaObject.IsReadOnly)
            {
                CreateCollectionIfNull(blockStatements, meta, index);
            }

            //            var childMeta = (NetMetaObject)meta.Children[0];
            var cast = Expression.Convert(Expression.ArrayIndex(Expression.Property(metaRef, "Children"),
                                                                Expression.Constant(index)),
                                          typeof(NetMetaObject));


            var collectionType = childMetaObject.DotNetType;

            // set-up logic for generated code based on whether destination type is array or collection
            var arrayList = Expression.Variable(typeof(ArrayList), "arrayList");
            // A new ArrayList is assigned for every child slot, so items gathered for one
            // collection never carry over into the next.
            blockStatements.Add(Expression.Assign(arrayList, Expression.New(typeof(ArrayList))));
            var temCollName = "tempCollection" + index;
            var tempCollVarRef = new CodeVariableReferenceExpression(temCollName);

            // generated code - get collection of child objects
            var ccollection = Expression.Call(rule, "GetChild", new Type[] { typeof(int) }, Expression.Constant(index));
            var assignChildCollection = Expression.Assign(childCollection, ccollection);
            blockStatements.Add(assignChildCollection);

            var childCollectionEnumerator = Expression.Call(childCollection, "GetEnumerator", new Type[] { });
            var enumerator = Expression.Variable(typeof(IEnumerator), "enumerator");
            var assignEnumerator = Expression.Assign(enumerator, childCollectionEnumerator);
            blockStatements.Add(assignEnumerator);

            var test = Expression.Property(rule, "Children");
            var enumeratorMoveNext = Expression.Call(enumerator, "MoveNext", new Type[] { });
            var moved = Expression.Variable(typeof(bool), "moved");
            var dataObjectProp = Expression.Property(enumerator, "Current");
            var childVar = Expression.Variable(typeof(IDataObject), "child");
            var assignChild = Expression.Assign(childVar, Expression.Convert(dataObjectProp, typeof(IDataObject)));

            var cast2 = Expression.Convert(Expression.Call(GetToDotNet(cast), childVar), collectionType);
            var nogosetters = Expression.Property(obj, meta.Children[index].Name);

            var add = Expression.Call(arrayList, Add(), cast2);
            var check = Expression.Equal(moved, Expression.Constant(false));
            var breakLabel = Expression.Label();

            // Trace for GetChild returning 2 items: MoveNext gives true twice and each item is
            // added. The third MoveNext gives false and the Break exits the loop.
            var check4null = Expression.IfThen(check,
                                               Expression.Break(breakLabel));

            //for(DataObject child; enumerator.next;)
            //{
            //   child = enumerator.current;
            //   tempCollection.Add(toDotNet(child));
            //}
            var loopExpression = Expression.Loop(
                                                 Expression.Block(new List<Expression>
                                                                      {
                                                                          Expression.Assign(moved, enumeratorMoveNext),
                                                                          check4null,
                                                                          childVar,
                                                                          assignChild,
                                                                          add
                                                                      })
                                                 );

            blockStatements.Add(loopExpression);

            var toArray = Expression.Call(arrayList, "ToArray", new Type[] { });
            var listType = (childMetaObject.CollectionType);
            // A target declared as an array is replaced wholesale with ToArray's result. Any other
            // collection keeps its current items, and the converted items are appended.
            if (listType != null && listType.IsArray)
            {
                blockStatements.Add(Expression.Assign(nogosetters, toArray));
            } else
            {
                blockStatements.Add(Expression.Call(nogosetters, "AddRange", new Type[] { }, toArray));
            }



        }

        /// <summary>
        /// Only non-array collections are created, because array targets are assigned outright
        /// after the loop. The null check leaves an existing collection and its items in place.
        /// Expression.New(collectionType) needs a public parameterless constructor.
        /// </summary>
        private void CreateCollectionIfNull(List<Expression> blockStatements, NetMetaObject meta, int index)
        {
            var collectionType = ((NetMetaObject)meta.Children[index]).CollectionType;
            if (collectionType.IsArray)
            {
                return;
            }
            var checknull = Expression.Property(obj, meta.Children[index].Name);
            var check = Expression.Equal(checknull, Expression.Constant(null));
            var newCollection = Expression.New(collectionType);
            var assignCollection = Expression.Assign(checknull, newCollection);
            var checkAssing = Expression.IfThen(check, assignCollection);

            blockStatements.Add(checkAssing);
        }

        private void ToDotNetBuildReferenced(NetMetaObject meta, int index, List<Expression> blockStatements)
        {
            var referenced = (NetMetaObject)meta.Referenced[index];

            //if(!res.IsReferencedNull(i)
            var nullcheck = Expression.Equal(Expression.Call(ruleObjDecl, "IsReferencedNull", new[] { typeof(int) }, new Expression[] { Expression.Constant(index) }), Expression.Constant(false));

            //toDotNet(<prop>)
            var refDotNetType = Expression.Call(rule, "GetReferenced", new Type[] { typeof(int) }, Expression.Constant(index));
            var toDotNet = Expression.Convert(Expression.Call(GetToDotNet(GetMeta(refDotNetType)), refDotNetType), referenced.DotNetType);

            //<class>.<prop> = toDotNet(<prop>);
            var assign = Expression.Assign(Expression.Property(obj, meta.Referenced[index].Name), toDotNet);

            //if(!res.IsReferencedNull(i))
            //{
            //  <class>.<prop> = toDotnet(<prop>);
            //}
            var assignIf = Expression.IfThen(nullcheck, assign);

            blockStatements.Add(assignIf);
        }

        private static MethodInfo GetToDotNet(Expression expr)
        {
            return typeof(NetMetaObject).GetMethod("ToDotNet");
        }

        /// <summary>
        /// Resolves NetMetaObject's public ToLorlavia method by name, with the same single-overload
        /// requirement as GetToDotNet.
        /// </summary>
        private static MethodInfo GetToLorlavia(Expression expr)
        {
            return typeof(NetMetaObject).GetMethod("ToLorlavia");
        }

        /// <summary>
        /// Reads the Meta property of the given expression and casts it to NetMetaObject. It throws
        /// an InvalidCastException at run time if Meta holds another IMetaObject type.
        /// </summary>
        private static Expression GetMeta(Expression ruleObject)
        {
            return Expression.Convert(Expression.Property(ruleObject, "Meta"), typeof(NetMetaObject));
        }
    }
}
