/*
 * A button handler that loads build scene 1, the same scene the other back buttons load.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaptoPlayScript : MonoBehaviour 
{
	public void LoadMenuScene()
    {
        Application.LoadLevel(1);
    }
}
