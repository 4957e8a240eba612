using UnityEngine;
using UnityEngine.UI;


// Handles the Settings Panel. Buttons and controls logic.
//
public class SettingsPanelController : SettingsPanelController_Template
{
    public SettingsPanelController() : base()
    {

    }

	void Start ()
    {
	
	}


}
