/*
 * Both public methods set the object's world rotation to the Euler angles x, y and z, replacing
 * any current rotation.
 */
using UnityEngine;

public class ChangeRotation : MonoBehaviour {

	public float x = 0f;
	public float y = 0f;
	public float z = 0f;

	public void ChangeRotationOfThisObject(){

		transform.rotation = Quaternion.Euler (x,y,z);

	}

	public void ChangeRotationR(){
	
		transform.rotation = Quaternion.Euler (x,y,z);
	
	}
}
