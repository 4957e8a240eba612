/*
 * Follows the player horizontally every frame at a fixed y of 3.2 and z of -2.78. Jumps and
 * gravity flips therefore never move the camera vertically.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public bool invertido;
    public GameObject player;
    public bool desinvertido;
    private Vector3 offset;
    Vector3 Vector_Invertido;
    public bool start = false;


    // Use this for initialization
    void Start()
    {
        offset = transform.position - player.transform.position;
        Vector_Invertido = new Vector3(0f, 0f, 0f);

    }

    // Update is called once per frame 
    void Update()
    {
        transform.position = new Vector3(player.transform.position.x, 3.2f, -2.78f);
    }
    void StopCamera(){
	}
    public void setInvertido(bool value)
    {
        invertido = value;
    }
    public void setdesInvertido(bool value)
    {
        desinvertido = value;
    }
    }
