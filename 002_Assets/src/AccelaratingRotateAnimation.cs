/*
 * Spins the object by rotation degrees per second in the chosen space. After each enable it starts
 * slower and eases up to full speed. reset restores the local rotation recorded in Start.
 */
using UnityEngine;

public class AccelaratingRotateAnimation : MonoBehaviour {

	public Vector3 rotation;		//rotation step by step

	private Quaternion initial;

	internal void Start(){
		initial = transform.localRotation;
	}

	internal void OnEnable(){
		acc = accelarationSize;		//障碍物入场时的速度
		// With the defaults, acc starts at 10 and accStep is 1.002. Dividing acc by accStep each
		// frame raises the speed from a tenth of full, and acc falls to 1 after about 1150 frames.
		accStep = accelarationSpeed * 0.001f + 1f;
	}

	internal void Update(){
		// An accelarationSize of 1 or less skips the ramp and rotates at full speed at once.
		if(acc <= 1f) {
			transform.Rotate(rotation * Time.deltaTime, this.space);
		} else {
			acc /= accStep;
			transform.Rotate(rotation*Time.deltaTime/acc, this.space);			//由快逐渐转慢
		}
	}

	public void reset() {
		transform.localRotation = initial;
	}

	public Space space = Space.Self;
	public float accelarationSize = 10f;		//踩油门后开始的转速倍数
	public float accelarationSpeed = 2f;		//踩油门后转速恢复到1倍速的速度
	private float acc = 0f;
	private float accStep=1.002f;
}
