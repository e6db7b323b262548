/*
 * Declares an empty sealed handle type that holds no state.
 */
namespace MovementEffects
{
    public sealed class CoroutineHandle
    {
    }
}
