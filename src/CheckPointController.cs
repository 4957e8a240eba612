/*
 * Shows the checkpoint text the first time Checked is called and hides it again half a second
 * later through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckPointController : MonoBehaviour {
	public GameObject greenGO;
	public GameObject redGO;
	public GameObject TextoCheckPoint;
	private bool checkPoint=false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Checked(){
      
		// The flag is set once and never cleared, so repeated triggers on this component do
		// nothing.
		if (!checkPoint) {
			TextoCheckPoint.SetActive(true);
			checkPoint = true;
			StartCoroutine(CheckPointFade());
		}
	}

	IEnumerator CheckPointFade(){
		yield return new WaitForSeconds (0.5f);
		TextoCheckPoint.SetActive(false);
	}
}
