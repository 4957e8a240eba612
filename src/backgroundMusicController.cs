/*
 * Keeps one background-music player that survives scene loads, plays the next track in a rotation
 * stored in PlayerPrefs, and offers pause, resume and mute controls.
 */
using UnityEngine;

public class backgroundMusicController : MonoBehaviour {
	public AudioSource MusicBackground;
	public AudioClip [] Musics;
	public static backgroundMusicController i;
	public bool pause=false;
	public int BackGroundMusicIndex;
	//En caso de no tener
	public AudioSource BackGroundAudioSource;

    // Use this for initialization
    void Awake () {
		// The first instance becomes the shared i; a later duplicate is destroyed and returns
		// before RandomMusic, so the rotation advances only once.
		if (i != null) {
			
			Destroy (gameObject);
			return;
	} else {

			i = this;
	}
		RandomMusic();
    }
	
	void Start(){
		DontDestroyOnLoad (gameObject);
	}
	// Update is called once per frame
	void Update () {
		
	}

	public void RandomMusic(){
		BackGroundMusicIndex = PlayerPrefs.GetInt("BackGroundMusic");
		// The saved value is the next index: saved 0 plays clip 0 and saves 1, saved 1 plays clip
		// 1 and saves 2, and saved 2 wraps to clip 0 again.
		if (BackGroundMusicIndex >= 2) {
			BackGroundMusicIndex = 0;
		}
		MusicBackground.clip = Musics[BackGroundMusicIndex];
		BackGroundMusicIndex++;
		PlayerPrefs.SetInt("BackGroundMusic", BackGroundMusicIndex);
		MusicBackground.Play();
		
	}

	public void PauseMusic(){
		MusicBackground.Pause();
		pause = true;
	}

	public void ResumeMusic(){
		MusicBackground.UnPause();
		pause = false;
	}

	public void NoBackGroundMusic(){
        // Muting only zeroes the volume, so the clip keeps playing silently.
        PlayerPrefs.SetInt("NoMusic", 1);
        MusicBackground.volume = 0f;
	}

	public void YesBackGroundMusic(){
        PlayerPrefs.SetInt("NoMusic", 0);
        MusicBackground.volume = 1f;
	}


}
