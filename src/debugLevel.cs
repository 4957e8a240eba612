/*
 * A debug panel that shows the stored MyLevel value, raises or lowers it by one, and refreshes the
 * label after each change.
 */
using UnityEngine;
using UnityEngine.UI;
public class debugLevel : MonoBehaviour {

	public Text LevelText;
	
	// Use this for initialization
	void Start () {
		ActualizeText();
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void ActualizeText(){
			// If MyLevel is missing, the label shows 0.
			LevelText.text = PlayerPrefs.GetInt("MyLevel").ToString();
	}

	public void LevelUp(){
		PlayerPrefs.SetInt("MyLevel",PlayerPrefs.GetInt("MyLevel")+1);
		Debug.Log("el valor que tengo de mylevel"+PlayerPrefs.GetInt("MyLevel"));
		ActualizeText();
	}

	public void LevelDown(){
		PlayerPrefs.SetInt("MyLevel",PlayerPrefs.GetInt("MyLevel")-1);
		ActualizeText();
	}
}
