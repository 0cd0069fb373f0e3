/*
 * Moves this object to the top edge of the screen at startup.
 */
using UnityEngine;

public class ToolBarManager : MonoBehaviour {

	void Awake(){
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x, Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height, 0)).y, gameObject.transform.position.z);
	}
}
