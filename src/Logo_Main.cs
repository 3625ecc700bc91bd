/*
 * Startup logo scene. Start initialises Google Play Games, game settings, notices, the shared
 * sound object and Facebook, and plays the logo music. It then starts the TitleScene load, a
 * server ping and an Android banner. LoadScene waits 0.8 s, then loads with activation held.
 * Update activates the scene once the rounded progress reaches 90 and 0.8 s have passed, and
 * update_check makes that a one-time switch. skip_button hides the intro and activates at once.
 */
using UnityEngine;
using System.Collections;

public class Logo_Main : MonoBehaviour {

	public AudioClip logo_sound;
	private AsyncOperation async = null;
	private int	pRounded = 0;
	private float time = 0;

	public GameObject Introobj;
	public GameObject Logoobj;

	private bool	update_check = false;

	void Aweak() {
	}

	public AudioClip title_sound;
	void Start () {

		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();
		GoogleGameService.Instance.Initialize(); //구글 플레이 초기화
		Util.GetSetting();	// 게임 초기화
		Util.getNotice ();	// 공지받아옴
		GameObject sound = Resources.Load("Sound_obj", typeof(GameObject)) as GameObject;
		// The Sound_Var component is stored in static User_Info, so later scenes play effects from
		// this same prefab.
		User_Info.Sound = sound.GetComponent<Sound_Var>();

		Util.consolbase.CallFBInit();

		Util.PlayMusic(logo_sound);
		StartCoroutine("LoadScene");
		Net_Connect.Instance.Net_Connect_Check(); //서버 핑체크
		AndroidBridge androidBridge = new AndroidBridge();
		androidBridge.show_banner ();
		if (User_Info.Test_MODE) {
			Net_Connect.Instance.start_fri_Pic_coroutine();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{


		time += Time.deltaTime;
		// Progress stops at 0.9 while activation is held, so 90 is the signal that loading has
		// finished.
		if(pRounded >= 90 && time >= 0.8f && !update_check) {
			update_check = true;
			async.allowSceneActivation = true;
		}
	}

	IEnumerator Intro() {
		Introobj.SetActive (true);
		Logoobj.SetActive (false);
		yield return new WaitForSeconds (11);
		Introobj.SetActive (false);
		async.allowSceneActivation = true;
	}

	IEnumerator LoadScene()
	{
		yield return new WaitForSeconds(0.8f);

		async = Application.LoadLevelAsync("TitleScene");
		async.allowSceneActivation = false;
		while(!async.isDone)
		{
			float progress = async.progress * 100;
			
			pRounded = Mathf.RoundToInt(progress);
			
			yield return true;
			
		}
		
	}
	/// <summary>
	/// Activates TitleScene immediately, without waiting for Update's progress and time check.
	/// </summary>
	public void skip_button() {
		Introobj.SetActive (false);
		async.allowSceneActivation = true;
		// 인트로영상 건너뛰기버튼
	}
}
