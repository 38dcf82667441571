/*
 * Launches the parent's Rigidbody upward by adding 5 units/s of velocity; the saw variant first
 * shows a hit effect for 2 seconds.
 */
using UnityEngine;

public class GuyJumper : MonoBehaviour {

	public static readonly float JUMP_SPEED=5.0f;

	public void MakeJump(){
		transform.parent.rigidbody.AddForce(Vector3.up*JUMP_SPEED,ForceMode.VelocityChange);
	}

	public void MakeJumpSaw(GameObject hitSaw){
		GameObject effect=Instantiate(hitSaw,transform.position,Quaternion.identity) as GameObject;
		effect.SetActive(true);
		Destroy(effect,2.0f);
		MakeJump();
	}
}
