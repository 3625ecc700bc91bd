/*
 * Passes each sub-map click on to Main_Menu.sub_map_click with the clicked object.
 */
using UnityEngine;

public class S_Control : MonoBehaviour {

	public GameObject[] sub_Map;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

    public void Click_Sub_Map(GameObject _obj)
    {
        Main_Menu.Instance.sub_map_click(_obj);
    }
}
