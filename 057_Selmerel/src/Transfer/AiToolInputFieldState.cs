/*
 * Input field state; it has only the shared base properties.
 */
namespace Selmerel.Transfer;

public class AiToolInputFieldState : AiToolFieldStateBase
{
}
