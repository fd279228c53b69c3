/*
 * Plays a clip from sounds through one of auSources; instance is only set once Start runs, and
 * isSounded false mutes every call.
 */
using UnityEngine;

public class Sound : MonoBehaviour {
	static Sound own;
	public static bool isSounded = true;
	public static Sound instance {
		get {
			return own;
		}
	}
	public AudioClip[] sounds;
	public AudioSource[] auSources;
	void Start () {
		own = this;
	}

	public void soundAt(int index, float vol=0.5f, int sourceIndex=0, bool reStart=true){
		if(!isSounded){
			return;
		}

		AudioSource auSource = auSources[sourceIndex];

		// When false, a source that is already playing keeps its current clip.
		if(!reStart){
			if(auSource.isPlaying){
				return;
			}
		}

		auSource.volume=vol;
		auSource.clip=sounds[index];
		auSource.Play();
	}

}
