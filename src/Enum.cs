/// <summary>
/// The state numbers the scripts name: b_state for Variable.Game_State, all_state for Variable.All_State.
/// </summary>
public class Enum
{
	public enum b_state
	{
		STATE_INIT = 5,
		ITEM_END = 7,
		ITEM_WAIT = 8
	}

	public enum all_state
	{
		MAIN_WAIT = 3
	}
}
