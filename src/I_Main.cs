using UnityEngine;

public class I_Main : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Item buttons respond only at the start of a stage or while the main screen is waiting for
	/// input.
	/// </summary>
	public void Item_Select()
	{
		if(Variable.Instance.Game_State == (int)Enum.b_state.STATE_INIT || Variable.All_State == (int)Enum.all_state.MAIN_WAIT)
		{
			I_Control.Instance.item_select (gameObject);

		}
	}


}
