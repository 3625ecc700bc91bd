/*
 * Runs one board block: an idle flicker of its overlay objects, and the press-drag-release gesture
 * that picks a start cell and a drop cell and hands them to G_Main. The block finds its cell by
 * parsing its object name: the first character is the column and the text from index 2 is the row,
 * so "3_5" maps to Block_Data[3,5]. Update and OnPress share block_select, which stops the idle
 * flicker during a drag. Drag endpoints, targets and move counts go into the shared Variable and
 * G_Main singletons.
 */
using UnityEngine;
using System.Collections.Generic;

public class G_Block : MonoBehaviour {

	/// <summary>
	/// Overlay objects, with secondOBJ the one shown at rest. Block_animation indexes entries 0 and
	/// 1, so the list needs at least two.
	/// </summary>
	public GameObject[] secondOBJ_List;
	public GameObject secondOBJ;
    /// <summary>
    /// Block_ani marks a running idle animation, ani_time counts its seconds, and ani_type below
    /// picks which of two variants plays.
    /// </summary>
    bool Block_ani = false;
    float ani_time = 0;

    bool ani_type = false;

    /// <summary>
    /// Set when a press starts and cleared at the end of a release; while it is set, Update does
    /// nothing.
    /// </summary>
    bool block_select = false;
    void Awake()
    {
    }

	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(block_select)
			return;

        if (!Variable.Instance.Block_Data[int.Parse(transform.name.Substring(0, 1)), int.Parse(transform.name.Substring(2))].Block_Move)
            return;

        // Random.Range on ints excludes the upper bound, so 3 of 2000 values start an animation:
        // 0.15% per frame, about 9% per second at 60 frames per second.
        if (Random.Range(0, 2000) < 3 && !Block_ani)
        {
            Block_ani = true;
            ani_time = 0;
            ani_type = Random.Range(0, 2) == 0 ? false : true;
            Block_animation();
        }
        else if (Block_ani)
        {

            
            ani_time += Time.deltaTime;
            // After half a second the overlays return to rest, with only secondOBJ active.
            if (ani_time > 0.5f)
            {
                Block_ani = false;
                ani_time = 0;
                for (int a = 0; a < secondOBJ_List.Length; a++)
                {
                    if (secondOBJ == secondOBJ_List[a])
                    {
                        secondOBJ_List[a].SetActive(true);
                    }
                    else
                    {
                        secondOBJ_List[a].SetActive(false);
                    }
                }
            }
        }
    
	}

    /// <summary>
    /// Variant false shows the resting overlay plus entry 0; variant true hides every overlay
    /// except entry 1.
    /// </summary>
    void Block_animation()
    {
        if (!ani_type)
        {
            for (int a = 0; a < secondOBJ_List.Length; a++)
            {
                if (secondOBJ == secondOBJ_List[a])
                {
                    secondOBJ_List[a].SetActive(true);
                }
                else
                {
                    secondOBJ_List[a].SetActive(false);
                }
            }
            secondOBJ_List[0].SetActive(true);
        }
        else
        {
            for (int a = 0; a < secondOBJ_List.Length; a++)
            {
                secondOBJ_List[a].SetActive(false);
            }
            secondOBJ_List[1].SetActive(true);
        }
    }

    /// <summary>
    /// Maps a local position to a cell in a 7-column by 8-row grid of 96-unit cells. Column a is
    /// centred at x = 96a - 288 and row b at y = 336 - 96b, each spanning centre - 48 inclusive to
    /// centre + 48 exclusive. Example: (100, 0) gives column 4 (48 &lt;= 100 &lt; 144) and row 3 (0
    /// &lt;= 0 &lt; 96).
    /// </summary>
    GameObject Check_Release(Vector3 _vector)
    {
        float x = _vector.x, y = _vector.y;
        int no_start = 3, no_end = 4;
        float tag_x = 0, tag_y = 0;
        int x_deep = -1, y_deep = -1;
        for (int a = 0; a < 7; a++)
        {
            for (int b = 0; b < 8; b++)
            {
                tag_x = a * 96 + (-96 * no_start);
                tag_y = 96 * no_end - b * 96 - 48;

                if (tag_x - 48 <= x && tag_x + 48 > x && tag_y - 48 <= y && tag_y + 48 > y)
                {
                    x_deep = a;
                    y_deep = b;
                    a = 100;
                    break;
                }
            }
        }
        if (x_deep == -1 && y_deep == -1)
        {
            // Outside the grid the block returns itself, so the drop cell equals the start cell,
            // the tags match and the release snaps back.
            return this.gameObject;
        }
        else
        {
            return Variable.Instance.Block_Data[x_deep, y_deep].Block_object;
        }
    }

	/// <summary>
	/// NGUI press message, true on touch down and false on release. Input is accepted only in game
	/// states 5 and 8 and only for a movable cell; otherwise the drag target is cleared so
	/// UIDragObject leaves the block in place.
	/// </summary>
	void OnPress(bool press)
	{
        if ((Variable.Instance.Game_State != 5 && Variable.Instance.Game_State != 8) || !Variable.Instance.Block_Data[int.Parse(transform.name.Substring(0, 1)), int.Parse(transform.name.Substring(2))].Block_Move)
        {
            this.transform.GetComponent<UIDragObject>().target = null;
            return;
        }
        // State 8 picks a cell for an item instead of dragging: the cell goes to I_Control, the
        // state becomes 9 and the item animation starts.
        if (Variable.Instance.Game_State == 8) 
        {
            Util.Debug_PJO("Item_Block     ");
            I_Control.Instance.target = Variable.Instance.Block_Data[int.Parse(transform.name.Substring(0, 1)), int.Parse(transform.name.Substring(2))];
            Variable.Instance.Game_State = 9;
            this.transform.GetComponent<UIDragObject>().target = null;
            I_Control.Instance.item_ani_start();
            return;
        }

		
		G_Main.Instance.time_mode_Check = false;
		block_select = true;

        Block_ani = false;
		for (int a = 0; a < secondOBJ_List.Length; a++)
		{
			if (secondOBJ == secondOBJ_List[a])
			{
				secondOBJ_List[a].SetActive(true);
			}
			else
			{
				secondOBJ_List[a].SetActive(false);
			}
		}

		collider.enabled = !press;
        // The combo is kept as a high mark in achievement slots 22 and 23 before it is reset; a
        // slot holding -1 is already reported and is left alone.
        if (Variable.Instance.Stage_Info.combo > User_Info.achieve_val[22] && User_Info.achieve_val[22] > -1)
        {
            User_Info.achieve_val[22] = Variable.Instance.Stage_Info.combo;
        }
        if (Variable.Instance.Stage_Info.combo > User_Info.achieve_val[23] && User_Info.achieve_val[23] > -1)
        {
            User_Info.achieve_val[23] = Variable.Instance.Stage_Info.combo;
        }


        Variable.Instance.Stage_Info.combo = 0;
		this.transform.GetComponent<UIDragObject>().target = this.transform;
		if (press)
		{
			Util.PlaySound(User_Info.Sound.sound[0]);
            CancelInvoke();
            StopAllCoroutines();
			G_Controler.Instance.BoomBlock.RemoveRange(0, G_Controler.Instance.BoomBlock.Count);
            Variable.Instance.drag_start_x = int.Parse(transform.name.Substring(0, 1));
            Variable.Instance.drag_start_y = int.Parse(transform.name.Substring(2));

            if (Variable.Instance.drag_start_x == -1 || Variable.Instance.drag_start_y == -1)
            {
                G_Main.Instance.target1 = Vector3.zero;
                G_Main.Instance.target2 = Vector3.zero;
                return;
            }

            // Adding 20 to the depth of the block, its overlay and any special-object children
            // draws the dragged block above its neighbours.
            transform.GetComponent<UISprite>().depth += 20;
            secondOBJ.transform.GetComponent<UISprite>().depth += 20;

            if (Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].Special_object != null)
            {
                 List<GameObject> gameobj =
                  Util.Select_FindChild_List(Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].Special_object, true);


                 for (int b2 = 0; b2 < gameobj.Count; b2++)
                 {
                     gameobj[b2].transform.GetComponent<UISprite>().depth += 20;
                 }
                gameobj.RemoveRange(0, gameobj.Count);
            }

            this.gameObject.GetComponent<UIButtonScale>().pressed = new Vector3(1.3f, 1.3f, 1);
			
		}
		else
		{
            GameObject _release_Block = Check_Release(this.gameObject.transform.localPosition);

            Variable.Instance.drag_end_x = int.Parse(_release_Block.transform.name.Substring(0, 1));
            Variable.Instance.drag_end_y = int.Parse(_release_Block.transform.name.Substring(2));

            if (Variable.Instance.drag_start_x == -1 || Variable.Instance.drag_start_y == -1 || Variable.Instance.drag_end_x == -1 || Variable.Instance.drag_end_y == -1)
            {
                G_Main.Instance.target1 = Vector3.zero;
                G_Main.Instance.target2 = Vector3.zero;
                return;
            }
            
            G_Main.Instance.User_Move = true;
            G_Main.Instance.switching_Targer = true;

            // The swap is refused when the drop cell cannot move or holds a block with the same
            // tag. Only the immovable case vibrates and plays the error sound, and target2 and
            // Block_target point back at the start cell.
            if (!Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_Move || Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].Block_object.tag == Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_object.tag)
			{
				if (!Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Block_Move)
				{
					Util.PlayVib(100);
					Util.PlaySound(User_Info.Sound.sound[3]);
				}
				G_Main.Instance.User_Move = false;
				G_Main.Instance.switching_Targer = false;
				G_Main.Instance.target2 = new Vector3(Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].x, Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].y, 0);
				G_Main.Instance.Block_target = Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y];
			}
			else
			{
                
                // The swapped block gets +15, below the dragged block's +20, so the dragged block
                // stays drawn on top.
                _release_Block.transform.GetComponent<UISprite>().depth += 15;
                _release_Block.transform.GetComponent<G_Block>().secondOBJ.transform.GetComponent<UISprite>().depth += 15;
                if (Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Special_object != null)
                {
                    List<GameObject> gameobj =
                        Util.Select_FindChild_List(Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].Special_object, true);


                    for (int b2 = 0; b2 < gameobj.Count; b2++)
                    {
                        gameobj[b2].transform.GetComponent<UISprite>().depth += 15;
                    }
                    gameobj.RemoveRange(0, gameobj.Count);
                }

                // In game type 0 each accepted swap spends one move, floored at 0, and the
                // remaining count is shown on the label.
                if (Variable.Instance.Stage_Info.game_type == 0)
                {
                    Variable.Instance.Stage_Info.move_or_time_max--;
                    if (Variable.Instance.Stage_Info.move_or_time_max < 0)
                        Variable.Instance.Stage_Info.move_or_time_max = 0;
                    Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
                    G_Main.Instance.Now_Max.text = Util.string_connect(1);
                }
				// target1 is the drop cell's position and target2 the start cell's; the dragged
				// block is placed at target1 before Change_Position runs.
				G_Main.Instance.target1 = new Vector3(Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].x, Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y].y, 0);
				G_Main.Instance.target2 = new Vector3(Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].x, Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].y, 0);
				G_Main.Instance.Block_target = Variable.Instance.Block_Data[Variable.Instance.drag_end_x, Variable.Instance.drag_end_y];
				Variable.Instance.Block_Data[Variable.Instance.drag_start_x, Variable.Instance.drag_start_y].Block_object.transform.localPosition = G_Main.Instance.target1;
			}
			// Both refused and accepted releases reach Change_Position. This is the only place
			// block_select is cleared.
			G_Main.Instance.Change_Position();
            block_select = false;
		}
	}
}
