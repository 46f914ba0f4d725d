/** This class is a type safe enum. It will protect agast rogue stings being sent as events.
 */
public class GameEvent : TypeSafeEnum
{
    public static readonly GameEvent OnGameEventExample1 = new GameEvent();

    // This converts a string to a GameEvent for internal use.
    public static implicit operator GameEvent(string value)
    {
        return CastedImplicitOperator<GameEvent>(value);
    }
}
