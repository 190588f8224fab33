/*
 * Turns the object one degree about Y each frame, so speed follows frame rate.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour 
{
	
	void Update () 
	{
		gameObject.transform.eulerAngles += new Vector3(0,1,0);
	}
}
