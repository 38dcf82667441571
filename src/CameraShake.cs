/*
 * Shifts the object by random offsets of up to 0.2 units each frame for 0.5 s of scaled time, then
 * puts it back where it started.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {

	public static readonly float SHAKE_TIME=0.5f;
	public static readonly float SHAKE_POWER=0.2f;

	public void Shake(){
		StartCoroutine(Shaking());
	}

	private IEnumerator Shaking(){
		Vector3 origin=transform.position;
		for(float t=0;t<SHAKE_TIME;t+=Time.deltaTime){
			transform.position=origin+new Vector3(Random.Range(-SHAKE_POWER,SHAKE_POWER),Random.Range(-SHAKE_POWER,SHAKE_POWER),0);
			yield return null;
		}
		transform.position=origin;
	}
}
