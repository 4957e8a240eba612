using UnityEngine;

public class finishController : MonoBehaviour
{
    /// <summary>
    /// Plays the finish's "Pick" animation when the runner reaches it.
    /// </summary>
    public void ChangeatPick()
    {
        GetComponent<Animator>().Play("Pick");
    }
}
