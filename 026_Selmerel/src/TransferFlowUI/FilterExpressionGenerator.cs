/*
 * Turns a natural-language filter request into one prompt text for a language model, rather than
 * producing a filter expression itself. The method pairs a fixed guide with the caller's context
 * and instruction. The guide covers the expression grammar, the filterable properties, examples
 * and rules. The entity, attribute and relationship context is serialized as indented JSON. The
 * combined text is handed back inside a success response from the base class, and any exception
 * raised while building it becomes an error response instead. No state is kept between calls, so
 * calls need no particular order.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts.AI.MCP;
using DataModelDesigner.Interfaces;
using Newtonsoft.Json;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Inherits the success and error response builders from AiClientContext and supplies its service
/// name and category through the two overrides below.
/// </summary>
public class FilterExpressionGenerator : AiClientContext, IFilterExpressionGenerator
{
    /// <summary>
    /// Both labels are constant strings returned from overrides, so every instance and every call
    /// reports the same values.
    /// </summary>
    public override string ServiceName => "Data Model Service";
    public override string Category => "Data Models";
    
    /// <summary>
    /// Exposed as an MCP tool through the attribute; the body runs synchronously and wraps its
    /// outcome in an already completed task, so awaiting it finishes at once.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> LearnCreatingFilterExpression(FilterExpressionContext context, string naturalLanguageInstruction)
    {
        // Everything that can fail is inside this try, so the caller receives a response rather
        // than an exception. For example, a null context makes the property reads below throw, and
        // serializing the context objects can also fail.
        try
        {
            // A verbatim const literal, so the guide text is identical on every call and its line
            // breaks are kept as written. It is text for the model to read; this method neither
            // parses nor checks it, so editing it changes only what the model is told.
            const string expressionGuide = @"
# FILTER EXPRESSION GUIDE

## Expression Syntax
<expression> ::= <simple_expression> | <complex_expression>
<simple_expression> ::= <property> <operator> <value> | <function>(<property>, <value>)
<complex_expression> ::= <expression> <logical_operator> <expression> | NOT <expression> | (<expression>)

<property> ::= EntityName | EntityType | AttributeCount | ContainsPrimaryKey | FieldName | ParentEntityName | ...
<operator> ::= = | != | > | < | >= | <=
<logical_operator> ::= AND | OR
<function> ::= Contains | StartsWith | EndsWith
<value> ::= <string_literal> | <numeric_literal> | <boolean_literal>
<string_literal> ::= '...' (Always use single quotes for strings)
<numeric_literal> ::= [0-9]+(\.[0-9]+)?
<boolean_literal> ::= true | false

## Meta Objects (Filterable Properties)

### Entity Properties
- EntityName (string): The name of the entity
- EntityType (string): The type of entity (Dimension, Fact, etc.)
- EntitySchema (string): The schema the entity belongs to
- AttributeCount (number): Number of attributes in the entity
- ContainsPrimaryKey (boolean): Whether the entity has a primary key
- ContainsForeignKey (boolean): Whether the entity has foreign keys
- ContainsSCD (boolean): Whether the entity has slowly changing dimension fields
- ContainsOneToManyRelationship (boolean): Whether the entity has any one-to-many relationships where it is the parent
- ContainsManyToOneRelationship (boolean): Whether the entity has any many-to-one relationships where it is the child

### Attribute Properties
- FieldName (string): The name of the field
- FieldDataType (string): The data type of the field
- FieldLength (number): The length of the field
- FieldScale (number): The decimal places for numeric fields
- FieldIsPrimaryKey (boolean): Whether the field is a primary key
- FieldIsForeignKey (boolean): Whether the field is a foreign key
- FieldAllowsNull (boolean): Whether the field allows null values

### Relationship Properties
- ParentEntityName (string): The name of the parent entity
- ChildEntityName (string): The name of the child entity
- RelationshipType (string): The type of relationship
- IsIdentifying (boolean): Whether it's an identifying relationship
- IsNonIdentifying (boolean): Whether it's a non-identifying relationship
- IsSelfRelationship (boolean): Whether the relationship is to the same entity
- IsMandatory (boolean): Whether the relationship is mandatory
- IsOptional (boolean): Whether the relationship is optional
- IsOneToMany (boolean): Whether it's a one-to-many relationship
- IsOneToOne (boolean): Whether it's a one-to-one relationship
- IsManyToMany (boolean): Whether it's a many-to-many relationship
- FieldCount (number): Number of fields in the relationship
- HasMultipleFields (boolean): Whether the relationship has multiple fields
- HasSingleField (boolean): Whether the relationship has a single field
- ConstraintName (string): The name of the constraint
- ParentAlias (string): The alias of the parent entity
- ChildAlias (string): The alias of the child entity
- Description (string): The description of the relationship
- VerbPhrase (string): The verb phrase describing the relationship
- InverseVerbPhrase (string): The inverse verb phrase describing the relationship
- HasCustomName (boolean): Whether the relationship has a custom name
- HasDescription (boolean): Whether the relationship has a description

## Available Functions
- Find entities whose name contains 'Shipper':
  Contains('Shipper', EntityName)

- Find entities whose name starts with 'Cust':
  StartsWith(EntityName, 'Cust')

- Find entities whose name ends with 'GenID':
  EndsWith(EntityName, 'GenID')

- NOT: Negation
  Example: NOT ContainsPrimaryKey = true

## Examples

### Entity Filter Examples
- Find Customer entity:
  EntityName = 'Customer'
  
- Find dimension entities:
  EntityType = 'Dimension'
  
- Find entities with primary keys:
  ContainsPrimaryKey = true
  
- Find entities with names starting with 'Cust':
  StartsWith(EntityName, 'Cust')
  
- Find dimension entities with primary keys:
  EntityType = 'Dimension' AND ContainsPrimaryKey = true

- Find entities that have one-to-many relationships:
  ContainsOneToManyRelationship = true
  
- Find entities that have many-to-one relationships:
  ContainsManyToOneRelationship = true
  
- Find entities that have both types of relationships:
  ContainsOneToManyRelationship = true AND ContainsManyToOneRelationship = true

- Find entities that have no relationships:
  !(ContainsOneToManyRelationship = true AND ContainsManyToOneRelationship = true)

### Attribute Filter Examples
- Find all primary key fields:
  FieldIsPrimaryKey = true
  
- Find string fields with length > 50:
  FieldDataType = 'String' AND FieldLength > 50
  
- Find non-nullable fields:
  FieldAllowsNull = false

### Relationship Filter Examples
- Find relationships from Customer entity:
  ParentEntityName = 'Customer'

- check if Entity has any relationship with others:
  ParentEntityName = 'Customer' OR ChildEntityName = 'Customer'
  
- Find all identifying relationships:
  IsIdentifying = true
  
- Find mandatory one-to-many relationships:
  IsMandatory = true AND IsOneToMany = true
  
- Find relationships between Customer and Order:
  ParentEntityName = 'Customer' AND ChildEntityName = 'Order'

## Instructions
1. Analyze the natural language query to identify the intent and key elements
2. Determine which properties from the Meta Objects list are relevant
3. Use only the syntax and operators defined above
4. Construct a valid expression using the examples as a guide
5. For multiple entity names, use 'OR' with individual equality checks
   (e.g., EntityName = 'Customer' OR EntityName = 'Order')
6. DO NOT use SQL-style IN or BETWEEN operators
7. Always use single quotes for string literals
8. Return only the expression, without commentary
9. For string pattern matching, use Contains(), StartsWith(), and EndsWith() functions
10. These functions should follow the syntax: FunctionName(PropertyName, 'value'), except Contains('value', PropertyName)

## Invalid Examples (DO NOT GENERATE THESE)
- EntityName IN ('Customer', 'Order')  // INCORRECT - use OR instead
- EntityType BETWEEN 'A' AND 'Z'       // INCORRECT - use >= and <= with AND
- EntityName ~ 'Customer'              // INCORRECT - use Contains() instead
- ParentEntity = 'Customer'            // INCORRECT - use ParentEntityName
- EntityName LIKE 'Cust%'              // INCORRECT - use StartsWith(EntityName, 'Cust') instead
";

            // The guide is appended after a one-line role statement, so the role comes first in
            // the system section and the grammar follows it.
            string systemPrompt = "You are a filter expression generator. Use C#-like logical expressions based on the following grammar:\n" + expressionGuide;
            
            // Each of the three context parts is serialized separately with indentation, and then
            // the raw instruction follows. For example, an instruction such as 'entities starting
            // with Cust' lands after the three JSON blocks and before the closing request. The
            // instruction is interpolated without escaping, so whatever text it contains becomes
            // part of the prompt.
            string userPrompt = $@"Context:
Entity: {JsonConvert.SerializeObject(context.Entity, Formatting.Indented)}
Attribute: {JsonConvert.SerializeObject(context.Attribute, Formatting.Indented)}
Relationship: {JsonConvert.SerializeObject(context.Relationship, Formatting.Indented)}

Instruction: {naturalLanguageInstruction}

Generate the expression based on the above.";
            
            // System and user parts are joined into one string under plain headings with a blank
            // line between them, because the response carries a single prompt rather than separate
            // messages.
            string prompt = "System Prompt:\n" + systemPrompt + "\n\nUser Prompt:\n" + userPrompt;
            
            // The assembled prompt is the tool's result; producing the actual expression is left
            // to whatever consumes this response.
            return Task.FromResult(BuildSuccessResponse(prompt));
        }
        catch (Exception ex)
        {
            // Failures become an error response built from the exception, keeping the same
            // task-returning shape as the success path so callers handle both alike.
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
}
