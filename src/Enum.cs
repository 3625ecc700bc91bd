/// <summary>
/// The game's state numbers: b_state for Variable.Game_State, all_state for Variable.All_State.
/// </summary>
public class Enum
{
	public enum b_state
	{
		INIT = 1,
		BLOCK_SET = 2,
		CHECK = 4,
		STATE_INIT = 5,
		MOVE = 6,
		ITEM_END = 7,
		ITEM_WAIT = 8,
		ITEM_USE = 9,
		CLEAR_BOMB = 10,
		RESULT = 11,
		TUTORIAL = 12
	}

	public enum all_state
	{
		MAIN = 2,
		MAIN_WAIT = 3
	}
}
