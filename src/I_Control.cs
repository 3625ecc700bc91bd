/*
 * Handles using a consumable item from a button. item_select spends one from the player's stock,
 * or opens a shop when none is left or the menu scene is loaded. Items 0, 2 and 3 first highlight
 * some board cells and set ITEM_WAIT, so target, which this class never assigns, must hold a block
 * before item_ani_start runs for them. item_ani_start spawns an overlay and a per-item animation,
 * then a timed step (Hammer, Bomb, the Twiste_start/Twiste_End rounds or an iTween callback) acts
 * on the 7 by 8 Block_Data grid. Each path ends in Item_iTween_End, which removes the overlay,
 * restores backgrounds, extends the limit for items 4 and 5 and sets ITEM_END.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class I_Control : MonoBehaviour 
{
	private static I_Control _instance;
	public int item_index;
	public Variable.Block target;

	public GameObject		layer_object;
	
	private int twist_count;
	
	/// <summary>
	/// Returns the cached instance, else the first I_Control found in the scene, else a new
	/// GameObject named I_Control carrying this component, and caches the result.
	/// </summary>
	public static I_Control Instance
	{
		get
		{
			if( _instance == null)
			{
				_instance = GameObject.FindObjectOfType(typeof(I_Control)) as I_Control;
				
				
				if( _instance == null )
				{
					_instance = new GameObject("I_Control").AddComponent<I_Control>();
				}
			}
			
			return _instance;
		}
	}
	
	/**
	 * In order to enable us to call I_Control in Application.quit without creating a new Instance in OnApplicationQuit
	 * we use this pattern. 

	 */
	public virtual void OnApplicationQuit()
	{
		_instance = null;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Waits for the particle system's duration and then destroys the object; a null object just
	/// yields one frame and ends.
	/// </summary>
	IEnumerator particle_destroy(GameObject obj)
	{

		if(obj!=null)
		{
			
			yield return new WaitForSeconds(obj.particleSystem.duration);
			GameObject.Destroy(obj);
		}
		else yield return null; 
		
	}
	public void item_select(GameObject _obj)
	{
		// The button's tag holds a 1-based item number, so tag "3" gives index 2; a non-numeric
		// tag makes int.Parse throw.
		item_index = int.Parse (_obj.tag)-1;

		twist_count = 0;

		// With no stock left in a game scene the shop opens and nothing is spent.
		if(User_Info.item[item_index] <= 0 && Application.loadedLevelName != "MenuScene")
		{
			G_Main.Instance.Item_shop();
		}
		else if(Application.loadedLevelName != "MenuScene")
		{

			User_Info.item[item_index] --;

			GameObject particle = Instantiate(G_Main.Instance.bomb_particle, Vector3.zero, Quaternion.identity) as GameObject;

			// The coroutine waits for the particle's duration, so starting it before the effect is
			// parented and placed does not cut the effect short.
			StartCoroutine("particle_destroy",particle);
			
			particle.transform.parent = _obj.transform;
			particle.transform.localScale = new Vector3(1f,1f,1f);
			particle.transform.localPosition = new Vector3(1f,1f,1f);
			//item particle 
			particle.SetActive(true);
			
			// The new count goes through Util.inttostring and string_connect(1) to refresh this
			// item's label.
			Util.inttostring[0] = User_Info.item[item_index];
			G_Main.Instance.item_text[item_index].text = Util.string_connect(1);


			// Items 0, 2 and 3 need a chosen block and wait for it; item 1 and items 4 and above
			// start their animation at once.
			if(item_index!=1 && item_index<4)
			{
					for(int i=0;i<7;i++)
					{
						for(int j=0;j<8;j++)
						{
							//블럭 하얀색으로 !
							if(G_Controler.Instance.Block_type_check(Variable.Instance.Block_Data[i,j],2))
							{
								// Cells matched by Block_type_check(...,2) have their background
								// found by object name; break stops at the first match, so
								// duplicate names beyond it are untouched.
								for(int k=0;k<G_Main.Instance.back_OBJECT.Count;k++)
								{
									if(Variable.Instance.Block_Data[i,j].Block_object.name == G_Main.Instance.back_OBJECT[k].name)
									{
										//1번 2번 백그라운드 off
										G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_1").gameObject.SetActive(false);
										G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_2").gameObject.SetActive(false);
										
										//3번 백그라운드 on
										G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_3").gameObject.SetActive(true);
										break;
									}
								}
							}
							
						}
					}
					
					// Nothing here starts the animation for these items; the game waits in
					// ITEM_WAIT for a block to be chosen.
					Variable.Instance.Game_State =  (int)Enum.b_state.ITEM_WAIT;				
				}
				
				else
				{
					item_ani_start();
				}
				

		}

		else if(Application.loadedLevelName == "MenuScene")
		{
			P_Control.Instance.Item_shop();
		}
			
	}


	public void item_ani_start()
	{
		// Achievement counters at item_index and item_index+1 advance only when they are not
		// negative.
		if(User_Info.achieve_val[item_index] > -1)
		{
			User_Info.achieve_val[item_index] ++;
		}

		if(User_Info.achieve_val[item_index+1] > -1)
		{
			User_Info.achieve_val[item_index+1] ++;
		}

		// Every animation except item 3's explosions is parented to this overlay, so destroying it
		// in Item_iTween_End removes them.
		layer_object  = Instantiate(G_Main.Instance. item_layer, Vector3.zero, Quaternion.identity) as GameObject;

		layer_object.transform.parent = GameObject.Find ("G_Main").GetComponent <Transform> ();
		layer_object.transform.localPosition = new Vector3(1f,1f,1f);
		layer_object.transform.localScale = new Vector3(1f,1f,1f);



		//서버에 값 보냄
		Net_Control.Instance.PostITEM_USE();
		//망치 소리
		if(item_index == 0)
		{
			Util.PlaySound(User_Info.Sound.sound[8]);
			GameObject item_hammer = Instantiate(G_Main.Instance. item_ani[0], Vector3.zero, Quaternion.identity) as GameObject;
			item_hammer.transform.parent = layer_object.transform;
			item_hammer.transform.localScale = new Vector3(1f,1f,1f);
			// The hammer sits 188 right and 30 up from the target block's local position.
			item_hammer.transform.localPosition = new Vector3(Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.transform.localPosition.x+188f,
			                                                  Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.transform.localPosition.y+30f,1f); 
			Invoke("Hammer", 0.6f);
		}
		//뒤집은 총 block_control twiste 
			
		else if(item_index == 1)
		{
			Util.PlaySound(User_Info.Sound.sound[13]);
			GameObject item_twiste = Instantiate(G_Main.Instance. item_ani[1], Vector3.zero, Quaternion.identity) as GameObject;
			item_twiste.transform.parent = layer_object.transform;
			item_twiste.transform.localScale = new Vector3(1f,1f,1f);
			item_twiste.transform.localPosition = new Vector3(1f,1f,1f); 
			twist_count = 0;

			// Twiste_start runs every 0.1s after a 0.3s delay until it cancels itself at the
			// fourth ring.
			InvokeRepeating("Twiste_start",0.3f,0.1f);

		}
		//폭탄 boom_check     
		else if(item_index == 2)
		{


			Util.PlaySound(User_Info.Sound.sound[7]);
			GameObject item_bomb = Instantiate(G_Main.Instance. item_ani[2], Vector3.zero, Quaternion.identity) as GameObject;
			item_bomb.transform.parent = layer_object.transform;
			item_bomb.transform.localScale = new Vector3(1f,1f,1f);
			item_bomb.transform.localPosition = new Vector3(Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.transform.localPosition.x,
			                                                Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.transform.localPosition.y,1f); 
			Invoke("Bomb", 0.01f);

		}
		//폭팔 G_Control.CheckBlockMatch   
		else if(item_index == 3)
		{


			Util.PlaySound(User_Info.Sound.sound[12]);
			// CheckBlockMatch is called for the target cell, and every block left in RemoveBlock
			// afterwards gets an explosion effect as its child.
			G_Controler.Instance.CheckBlockMatch(target.Block_arr_x, target.Block_arr_y);
			
			for(int i = 0 ; i < G_Controler.Instance.RemoveBlock.Count ; i++)
			{
				GameObject bomb = Instantiate(G_Main.Instance. item_ani[3], Vector3.zero, Quaternion.identity) as GameObject;
				bomb.transform.parent = G_Controler.Instance.RemoveBlock[i].Block_object.transform;
				bomb.transform.localScale = new Vector3(1f,1f,1f);
				bomb.transform.localPosition = Vector3.zero;
			}
			
			
			// This item has no timed step, so it ends at once.
			Item_iTween_End();
		}
		//add 5 moves or 60 seconds
		else
		{

			if(item_index == 4)
			{
				Util.PlaySound(User_Info.Sound.sound[11]);
			}
			else
			{
				Util.PlaySound(User_Info.Sound.sound[10]);
			}
			GameObject time_bomb = Instantiate(G_Main.Instance. item_ani[4], Vector3.zero, Quaternion.identity) as GameObject;
			time_bomb.transform.parent = layer_object.transform;
			time_bomb.transform.localScale = new Vector3(1f,1f,1f);
			time_bomb.transform.localPosition = new Vector3(-250f,470f,1f); 


			// Shakes the move/time label for 0.5s, and iTween then calls Item_iTween_End on this
			// object.
			iTween.ShakeScale ( G_Main.Instance.Now_Max.gameObject, iTween.Hash("amount", new Vector3(0.3f, 0.3f, 0.3f), "time", 0.5f, "oncomplete", "Item_iTween_End","oncompletetarget", gameObject));
				
		}



	}

	//망치
	void Hammer()
	{
		G_Controler.Instance.CheckBlockMatch(target.Block_arr_x, target.Block_arr_y);
		Item_iTween_End();
	}
	//폭탄 boom_check 
	void Bomb()
	{
		// A bomb special object is built on the target cell; of its children only "block_cross" or
		// those with tag 0 stay active. Because || short-circuits, "block_cross" needs no numeric
		// tag.
		Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Special_object = Instantiate(SetBlock.Instance.Get ("bomb"), Vector3.zero, Quaternion.identity) as GameObject;
		List<GameObject> temp_list = Util.Select_FindChild_List(Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Special_object,true);
		
		for(int i = 0 ; i < temp_list.Count ; i ++)
		{
			temp_list[i].SetActive(false);
			
			if(temp_list[i].name == "block_cross" || int.Parse(temp_list[i].tag) == 0)
			{
				temp_list[i].SetActive(true);
				
			}
		}
		
		temp_list.RemoveRange (0, temp_list.Count);
		
		//폭탄 블럭으로 바꿔주는
		Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_type = 703;
		Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.GetComponent<G_Block>().secondOBJ = Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.GetComponent<G_Block>().secondOBJ_List[4];
		Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.GetComponent<G_Block>().secondOBJ.SetActive(true);
		
		Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Special_object.transform.parent = Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Block_object.transform;
		Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Special_object.transform.localScale = new Vector3(1f,1f,1f);
		Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y].Special_object.transform.localPosition = Vector3.zero;
		
		G_Controler.Instance.BoomBlock.Add(Variable.Instance.Block_Data[target.Block_arr_x, target.Block_arr_y]);
		
		Item_iTween_End();
	}



	/// <summary>
	/// Each tick pulls ring twist_count, the border of rows twist_count..6-twist_count and columns
	/// twist_count..7-twist_count, toward the overlay's position over 0.1s. Only movable blocks are
	/// pulled. Ticks 0 to 3 cover four rings, from the outer edge inward.
	/// </summary>
	void Twiste_start()
	{
		
		if(twist_count > 4)return;


		for(int i=twist_count;i<7-twist_count;i++)
		{
			for(int j=twist_count;j<8-twist_count;j++)
			{

				if(Variable.Instance.Block_Data[i,j].Block_Move)
				{
					if(i==twist_count || j==twist_count || i ==6-twist_count || j ==7-twist_count)
					{
						iTween.MoveTo(Variable.Instance.Block_Data[i,j].Block_object,iTween.Hash("position",layer_object.transform.localPosition,"easeType",iTween.EaseType.linear,"time",0.1f, "islocal", true));
					}

				}
			}
		}

		twist_count++;


		if(twist_count==4)
		{
			CancelInvoke();
			// Setting 3 makes Twiste_End start from the innermost ring, rows 3 to 3 and columns 3
			// to 4.
			twist_count=3;
			//섞는다
			for(int i=0;i<300;i++)
			{
				int start_x;
				int start_y;
				int target_x;
				int target_y;

				start_x = UnityEngine.Random.Range(0,7);
				start_y = UnityEngine.Random.Range(0,8);

				target_x = UnityEngine.Random.Range(0,7);
				target_y = UnityEngine.Random.Range(0,8);
				
				// A swap happens only when both cells are movable and differ in both row and
				// column, so the 300 draws give a varying number of swaps.
				if(Variable.Instance.Block_Data[start_x,start_y].Block_Move == true && Variable.Instance.Block_Data[target_x,target_y].Block_Move == true && start_x != target_x && start_y!= target_y)
					G_Controler.Instance.Change_Block_Arr(start_x,start_y,target_x,target_y);

			}




			InvokeRepeating("Twiste_End",0.3f,0.1f);

		}

	}

	/// <summary>
	/// Sends rings 3 down to 0 of movable blocks back to their stored x,y, outward one ring per
	/// tick. After ring 0 the count reaches -1 and the end is scheduled.
	/// </summary>
	void Twiste_End()
	{
		// Later ticks do nothing until Item_iTween_End's CancelInvoke stops the repeat.
		if(twist_count < 0)return;



		for(int i=6-twist_count;i>=twist_count;i--)
		{
			for(int j=7-twist_count;j>=twist_count;j--)
			{
				
				if(Variable.Instance.Block_Data[i,j].Block_Move==true)
				{
					if(i==twist_count || j==twist_count || i ==6-twist_count || j ==7-twist_count)
					{
						iTween.MoveTo(Variable.Instance.Block_Data[i,j].Block_object,iTween.Hash("position",new Vector3(Variable.Instance.Block_Data[i,j].x,Variable.Instance.Block_Data[i,j].y,1f),"easeType",iTween.EaseType.linear,"time",0.1f, "islocal", true));
					}
					
				}
			}
		}
		
		twist_count--;
		
		
		if(twist_count==-1)
		{
			Invoke ("Item_iTween_End", 0.3f);

		}
	}



	void Item_iTween_End()
	{
		GameObject.Destroy (layer_object);
		layer_object = null;


		// Restores the checkerboard background: cell (2,3) has an odd sum of 5 and gets back_2,
		// while (2,2) gets back_1.
		if(item_index<4)
		{
		
		
			for(int i=0;i<7;i++)
			{
				for(int j=0;j<8;j++)
				{
					//어두운 블럭으로 돌려준다.
					if(G_Controler.Instance.Block_type_check(Variable.Instance.Block_Data[i,j],2))
					{
						for(int k=0;k<G_Main.Instance.back_OBJECT.Count;k++)
						{
							if(Variable.Instance.Block_Data[i,j].Block_object.name == G_Main.Instance.back_OBJECT[k].name)
							{
								G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_3").gameObject.SetActive(false);
								
								if((i+j)%2==0)
								{
									G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_1").gameObject.SetActive(true);
									G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_2").gameObject.SetActive(false);
								}
								else
								{
									G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_2").gameObject.SetActive(true);
									G_Main.Instance.back_OBJECT[k].transform.FindChild ("back_1").gameObject.SetActive(false);
								}
								break;
							}
						}
					}
					
				}
			}
		}

		if(item_index == 4)
		{
			// Extends the limit by the number currently shown: a label of "20" becomes 25 here,
			// and item 5 adds 60 instead.
			Variable.Instance.Stage_Info.move_or_time_max = int.Parse (G_Main.Instance.Now_Max.text) + 5;
			
			Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
			G_Main.Instance.Now_Max.text = Util.string_connect(1);
			item_index = -1;
		}

		else if(item_index == 5)
		{
			Variable.Instance.Stage_Info.move_or_time_max = int.Parse (G_Main.Instance.Now_Max.text) + 60;
			
			Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
			G_Main.Instance.Now_Max.text = Util.string_connect(1);
			item_index = -1;
		}


		G_Main.Instance.User_Move = false;
		// Stops any remaining repeated Invoke on this component, such as the Twiste_End repeat.
		CancelInvoke();
		Variable.Instance.Game_State =  (int)Enum.b_state.ITEM_END;

	}
}
