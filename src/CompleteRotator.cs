using UnityEngine;

public class CompleteRotator : MonoBehaviour {
	public float Revoluciones;
	
	// Update is called once per frame
	void Update () {
		// Spins about z at Revoluciones times 3 degrees per second.
		transform.Rotate(new Vector3(0, 0, Revoluciones) * Time.deltaTime *3);
	}
}
