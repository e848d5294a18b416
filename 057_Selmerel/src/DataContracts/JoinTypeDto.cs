/*
 * Join types: inner, left outer, right outer, or full outer.
 */
namespace Selmerel.DataContracts;

public enum JoinTypeDto{
     Inner,
     LeftOuter,
     RightOuter,
     FullOuter
}
