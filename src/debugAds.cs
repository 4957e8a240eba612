using UnityEngine;
using UnityEngine.UI;

public class debugAds : MonoBehaviour {
	public Sprite[] Sprites;
	public Image ImageChange;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ChangeAdsConfig(){
		// Flips Profile.Debug, showing Sprites[0] when it turns on and Sprites[1] when off.
		if (!GameFlow_Template.i.Profile.Debug) {
			ImageChange.sprite=Sprites[0];
			GameFlow_Template.i.Profile.Debug=true;
			
		} 
		else if (GameFlow_Template.i.Profile.Debug) {
			ImageChange.sprite=Sprites[1];
			GameFlow_Template.i.Profile.Debug=false;
		} 
	}
}
