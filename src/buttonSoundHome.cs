/*
 * A sound toggle button that flips the Sound preference between 0 (on) and 1 (off). It applies
 * that value to the button sprite, the background music and the SoundSystem master volumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class buttonSoundHome : MonoBehaviour {

	public Image SoundImage;
	public Sprite[] SoundImages;
	// Use this for initialization
	void Awake () {
		
	}
	void Start () {
        StartCoroutine(startUI());
        
    }

    /// <summary>
    /// ActualizeImage dereferences backgroundMusicController.i and SoundSystem.i, so both must be
    /// assigned by the time this wait ends.
    /// </summary>
    IEnumerator startUI()
    {
        yield return new WaitForSeconds(0.1f);
        ActualizeImage();
    }

    // Update is called once per frame
    void Update () {
		
	}

	public void ChangeSound(){
		// A missing Sound key reads as 0, so the first press turns sound off.
		if (PlayerPrefs.GetInt ("Sound") == 0) {

			PlayerPrefs.SetInt ("Sound", 1);
			ActualizeImage();
		} else {
			PlayerPrefs.SetInt ("Sound", 0);
			ActualizeImage();
		}
	}

	public void ActualizeImage(){
		if (PlayerPrefs.GetInt ("Sound") == 0) {
            //Aqui es cuando los sonidos están activados
            SoundImage.sprite = SoundImages [0];

            // This also stores NoMusic as 0, so the music preference follows the sound toggle.
            backgroundMusicController.i.YesBackGroundMusic();
            SoundSystem.i.MasterSoundVolume = 1f;
            SoundSystem.i.MasterMusicVolume = 1f;
			
		} else {
            //Aqui es cuando los sonidos están desactivados
            SoundImage.sprite = SoundImages [1];

            
			backgroundMusicController.i.NoBackGroundMusic();
            SoundSystem.i.MasterSoundVolume = 0f;
            SoundSystem.i.MasterMusicVolume = 0f;
		}
	}
}
