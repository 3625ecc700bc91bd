using UnityEngine;

/// <summary>
/// Holds editor-assigned clips; other scripts read the public array directly.
/// </summary>
public class Sound_Var : MonoBehaviour {

//Assign array of internal sounds
public AudioClip[] sound;

}
