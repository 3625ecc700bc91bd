/*
 * Loading screen shown between scenes. Start reports to the server by way of Net_Control: a game
 * start when the next scene is GameScene, or a game result when returning to MenuScene under
 * compulsion. It also shows one random loading image and starts a server ping. Update waits for
 * the network, or for offline mode, before doing anything. The LoadScene coroutine loads
 * User_Info.next_scene with activation held back, and Update releases it once the rounded progress
 * reaches 90.
 */
using UnityEngine;
using System.Collections;

public class Load_Main : MonoBehaviour {
	
	
	
	private bool	changed = false;
	private AsyncOperation async = null;
	private int	pRounded = 0;
	void Start () {
		
		User_Info.Main_Obj = gameObject;
		
		if (User_Info.next_scene == "GameScene") {
			Net_Control.Instance.PostGameStart ();	// 게임시작함
		}
		
		if (User_Info.next_scene == "MenuScene" && User_Info.compulsion) {
			Net_Control.Instance.PostGameResult ();	// 게임종료함
		}
		
		
		// Random.Range with int arguments excludes the upper bound, so temp is 0 to 9 and one of
		// ten loading children is switched on.
		int temp = Random.Range(0, 10);
		Util.FindChild(name, Util.string_converting("loading0", temp, string.Empty)).gameObject.SetActive(true);
		
		Net_Connect.Instance.Net_Connect_Check(); //서버 핑체크
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// Nothing happens until the network is connected or offline mode is on; in offline mode
		// the server check is forced to pass.
		if(!User_Info.Connect_Network  && !User_Info.no_Network_Mode) {
			return;
		}
		
		if(!User_Info.Connect_Network && User_Info.no_Network_Mode){
			User_Info.connect_server = "Y";
		}
		
		
		if (User_Info.connect_server == "N") {
			Util.OBJ_FindChild(gameObject, "serverERROR").gameObject.SetActive(true);
		}
		
		if(User_Info.connect_server == "Y" ) {
			
			
			// With no lives left, a forced trip to GameScene is redirected to MenuScene; changed
			// keeps this from firing twice.
			if (User_Info.life == 0 && User_Info.next_scene == "GameScene" && User_Info.compulsion && async == null && !changed) {
				User_Info.next_scene = "MenuScene";
				StartCoroutine("LoadScene");
				changed = true;
			}
			
			
			else {
				if (User_Info.life > 0 || !User_Info.compulsion) {
					if(async == null) {
						StartCoroutine("LoadScene");
						// Returning here leaves the activation check to a later frame, after the
						// coroutine has set async.
						return;
					}
				}
				
				if (User_Info.next_scene == "MenuScene" && User_Info.compulsion && async == null) {
					StartCoroutine("LoadScene");
				}
				
				
				else if(pRounded >= 90) {
					async.allowSceneActivation = true;
					if (User_Info.next_scene == "MenuScene") {
						Util.Debug_SELMEDEX("  111111  ");
					} else {
						Util.Debug_SELMEDEX("  333333  ");
					}
				}
			}
			
			
		}
	}
	
	
	IEnumerator LoadScene()
	{
		async = Application.LoadLevelAsync(User_Info.next_scene);
		async.allowSceneActivation = false;
		while(!async.isDone)
		{
			float progress = async.progress * 100;
			
			pRounded = Mathf.RoundToInt(progress);
			
			yield return true;
		}
	}
	
}
