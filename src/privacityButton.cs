/*
 * Gives UpdateGDPR_PopUp on the ad manager singleton a callback that ignores consent.
 */
using UnityEngine;

public class privacityButton : MonoBehaviour
{
    public void UpdateGDPR()
    {
        AdManager_Template.i.UpdateGDPR_PopUp((bool hasConsent) => { });
    }
}
