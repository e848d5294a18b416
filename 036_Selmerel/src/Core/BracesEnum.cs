/*
 * Four bracket shapes, implicitly numbered 0 to 3, Curly first.
 */
namespace Selmerel.Core;
public enum BracesEnum
{
    Curly,
    Square,
    Round,
    Angular
}
