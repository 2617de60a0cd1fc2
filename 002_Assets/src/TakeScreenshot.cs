/*
 * Component holding a public portrait flag and two private fields.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour {
	
	private bool takingScreenshot;
	private int startNumber = 1;
	public bool portrait = false;	


}
