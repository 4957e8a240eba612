using UnityEngine;

public class DontDestroy : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Keeps this object across scene loads; nothing here prevents duplicates.
		DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
		
	}

	void Update () {
		
	}
}
