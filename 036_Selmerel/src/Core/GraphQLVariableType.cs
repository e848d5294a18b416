/*
 * Mirrors GraphQL type kinds used to declare query variable types.
 */
using Selmerel.Core;

namespace Selmerel.Core{public enum GraphQLVariableType
{
    ID,
    String,
    Int,
    Float,
    Boolean,
    Enum,
    List,
    Object,
    NotNull,
    Union,
    Interface
}}
