/*
 * Destroys its GameObject once no camera renders it any longer.
 */
using UnityEngine;

public class Disapear : MonoBehaviour {

	void OnBecameInvisible(){
		Destroy (this.gameObject);

	}
}
