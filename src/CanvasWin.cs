using UnityEngine;
using UnityEngine.UI;


public class CanvasWin : MonoBehaviour {

	public Text lvlXText;
	public Image WaitImage;
	public Bird BirdScript;


	[SerializeField] private float ClockFillAmount=1;


	// Use this for initialization
	void Start () {
		int level = PlayerPrefs.GetInt("MyLevel");
		// The label shows the stored level plus one.
		lvlXText.text = (level+1).ToString();
		InvokeRepeating("ClockImage",0.1f,0.1f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ClockImage(){
        //Cuenta regresiva para que pase de nivel
		ClockFillAmount =ClockFillAmount - 0.025f;

		if (ClockFillAmount <= 0) {
			ClockFillAmount = 0;
			NextLevel ();
		}

		WaitImage.fillAmount = ClockFillAmount;

	}

	public void NextLevel(){
		BirdScript.WinLevel();
	}
}
