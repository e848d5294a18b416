/*
 * Turns a parsed rule expression into a MongoDB filter by walking its nodes with a stack. Each
 * identifier, member, constant or function result is pushed as a one-element document. Each
 * operator pops its operands and pushes the combined filter. When a member is visited, one
 * document of the collection is sampled to learn the field's BSON type, and later constants are
 * converted to that type. After the walk, Result reads the finished filter from the stack top.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using MongoDB.Bson;
using MongoDB.Driver;

namespace Selmerel.NoSql;

public class MongoDbVisitor(IMongoCollection<BsonDocument> mongoCollection) : AeVisitorBase
{
    /// <summary>
    /// Per instance, so the type found for one member carries over to later constants until the
    /// next member access or identifier resets it.
    /// </summary>
    private bool NeedTypeConversion;
    private BsonType BsonType; 
    private readonly IMongoCollection<BsonDocument> MongoCollection = mongoCollection;
    protected readonly Stack<FilterDefinition<BsonDocument>> MongoFilterStack = new Stack<FilterDefinition<BsonDocument>>();

    /// <summary>
    /// Peek leaves the filter on the stack, so reading Result more than once gives the same filter.
    /// </summary>
    public FilterDefinition<BsonDocument> Result => MongoFilterStack.Peek();

    protected override void RunVisitor(AlBase expr)
    {
        expr.Accept(this);
    }

    protected void Push(FilterDefinition<BsonDocument> document)
    {
        MongoFilterStack.Push(document);
    }

    protected FilterDefinition<BsonDocument> Pop()
    {
        return MongoFilterStack.Pop();
    }

    /// <summary>
    /// Operands are pushed left first, so right is popped before left. For x.age &gt; 30 with age
    /// stored as Int32, the stack holds {age: "age"} then {"30": 30}. The helpers read the field
    /// name age and the value 30, giving Gt("age", 30). And and Or instead join the two popped
    /// filters directly.
    /// </summary>
    public override void BinaryOP(AeBinaryOp node)
    {
        AeBinaryOpType binaryOperatorType = AeBinaryOp.GetBinaryOperatorType(node.Token);
        var right = Pop();
        var left = Pop();
        var leftDoc = ParseLeftOperand(left, binaryOperatorType);
        var rightDoc = ParseRightOperand(right, binaryOperatorType);
        FilterDefinition<BsonDocument> filterDefinition = binaryOperatorType switch
        {
            AeBinaryOpType.Equal => Builders<BsonDocument>.Filter.Eq(leftDoc, rightDoc),
            AeBinaryOpType.LessThan => Builders<BsonDocument>.Filter.Lt(leftDoc, rightDoc),
            AeBinaryOpType.LessThanOrEqual => Builders<BsonDocument>.Filter.Lte(leftDoc, rightDoc),
            AeBinaryOpType.GreaterThan => Builders<BsonDocument>.Filter.Gt(leftDoc, rightDoc),
            AeBinaryOpType.GreaterThanOrEqual => Builders<BsonDocument>.Filter.Gte(leftDoc, rightDoc),
            AeBinaryOpType.NotEqual => Builders<BsonDocument>.Filter.Ne(leftDoc, rightDoc),
            AeBinaryOpType.Or => left | right,
            AeBinaryOpType.And => left & right,
            _ => throw new ArgumentOutOfRangeException()
        };
        Push(filterDefinition);
    }

    private string ParseLeftOperand(FilterDefinition<BsonDocument> left, AeBinaryOpType opType)
    {
        // And and Or combine whole filters, so no field name or value is extracted for them.
        if (opType is AeBinaryOpType.And or AeBinaryOpType.Or)
        {
            return string.Empty;
        }
        // The second element of the serialized entry holds the pushed document, and that
        // document's first element name is the field name.
        var value = left.ToBsonDocument()?.Elements?.ToArray()[1].Value;
        return (value as BsonDocument).Elements?.FirstOrDefault().Name;
    }

    private BsonValue ParseRightOperand(FilterDefinition<BsonDocument> right, AeBinaryOpType opType)
    {
        if (opType is AeBinaryOpType.And or AeBinaryOpType.Or)
        {
            return string.Empty;
        }
        // Reads the value of the pushed document's first element, such as a converted constant or
        // a function result.
        var value = right.ToBsonDocument().Elements.ToArray()[1].Value as BsonDocument;
        return value.Elements.FirstOrDefault().Value;
    }

    public override void Identifier(AeIdentifier node)
    {
        // Resets conversion so constants after a plain identifier keep their raw token. Unlike a
        // member access, no type is sampled here.
        NeedTypeConversion = false;
        if (node.Path != null)
        {
            Push(new BsonDocument(node.Expression, node.Expression));
        }
    }

    public override void MemberAccess(AeMemberAccess node)
    {
        NeedTypeConversion = false;
        if (node.Path != null)
        {
            var expression = node.ToString();
            // Keeps everything after the first dot, so x.age becomes age and x.a.b becomes a.b.
            expression = expression.Substring(expression.IndexOf(".") + 1);
            Push(new BsonDocument(expression, expression));
            CheckIfConversionNeeded(expression);
        }
    }

    private void CheckIfConversionNeeded(string member)
    {
        // Samples the first document matched by an empty filter, projected to this member, to read
        // the field's stored type.
        var projection = Builders<BsonDocument>.Projection.Include(member);
        //check data type to convert it
        var firstBsonDoc = MongoCollection.Find(new BsonDocument()).Project(projection).Limit(1).FirstOrDefault()?.Elements.ToArray();
        // No document, or a single element that is not the field, leaves the flag false, so
        // following constants stay unconverted.
        if (firstBsonDoc == null || (firstBsonDoc.Length < 2 && firstBsonDoc.FirstOrDefault().Name != member))
        {
            return;
        }
        // The projection keeps _id next to the field, so the field is normally the second element;
        // with one element the first is used only when it is the field itself.
        BsonType = firstBsonDoc.Length > 1 ? firstBsonDoc[1].Value.BsonType : firstBsonDoc[0].Value.BsonType;
        NeedTypeConversion = true;
    }

    public override void Constant(AeConstant node)
    {
       PushConstant(node);
    }

    public void PushConstant(AeConstant node)
    {
        // With a sampled type the constant value is converted; otherwise the raw token is stored.
        // Either way the key is the constant's expression text.
        if (NeedTypeConversion)
        {
            Push(new BsonDocument(node.Expression, ConvertToBsonType(node)));
        }
        else
        {
            Push(new BsonDocument(node.Expression, node.Token));
        }
    }

    public BsonValue ConvertToBsonType(AeConstant node)
    {
        // Int32 and Int64 parse the value's text, so a constant 42 against an Int64 field becomes
        // BsonInt64 42. Other listed types use the matching Create call, and unlisted types fall
        // back to BsonValue.Create.
        return BsonType switch
        {
            BsonType.Double => BsonDouble.Create(node.Value),
            BsonType.String => BsonString.Create(node.Value),
            BsonType.Binary => BsonBinaryData.Create(node.Value),
            BsonType.ObjectId => BsonObjectId.Create(node.Value),
            BsonType.Boolean => BsonBoolean.Create(node.Value),
            BsonType.DateTime => BsonDateTime.Create(node.Value),
            BsonType.Int32 => BsonInt32.Create(int.Parse(node.Value.ToString())),
            BsonType.Int64 => BsonInt64.Create(long.Parse(node.Value.ToString())),
            BsonType.Timestamp => BsonTimestamp.Create(node.Value),
            BsonType.Decimal128 => BsonDecimal128.Create(node.Value),
            _ => BsonValue.Create(node.Value),
        };
    }
    
    public override void InClause(AeInClause inClause)
    {
        List<BsonValue> listOfArgs = [];
        // Every entry above the bottom one is taken as an argument, so this relies on the member
        // being the only entry beneath the list. For x.id in (1, 2, 3) the stack is {id}, {1},
        // {2}, {3}. Popping yields 3, 2, 1, and Reverse restores 1, 2, 3.
        while (MongoFilterStack.Count > 1)
        {         
           listOfArgs.Add(ParseRightOperand(Pop(), AeBinaryOpType.In));
        }
        listOfArgs.Reverse();
        var memberDoc = Pop();
        var memberName = ParseLeftOperand(memberDoc, AeBinaryOpType.In);
        
        Push(Builders<BsonDocument>.Filter.In(memberName, listOfArgs));
    }

    public override void Function(AeFunction node)
    {
        List<BsonValue> listOfArgs = [];
        // Pops exactly as many entries as the function has arguments and reverses them into call
        // order.
        for (var i = 0; i < node.Args.Nodes.Count; i++)
        {
            listOfArgs.Add(ParseRightOperand(Pop(), AeBinaryOpType.In));
        }
        listOfArgs.Reverse(); 
        var functionResult = new MongoDbFunctionManager().DefaultMap.GetMongoDbFunction(MongoCollection, node, listOfArgs.ToArray());
        // The result is keyed by the function token, so an enclosing comparison reads it as its
        // right operand.
        Push(new BsonDocument(node.Token, functionResult));
    }
}
