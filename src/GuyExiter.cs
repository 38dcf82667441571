/*
 * Plays the exit effect: each physics step pulls the object toward the finish_level position,
 * shrinks and spins it, and spawns a spark about every 0.06 s.
 */
using UnityEngine;

public class GuyExiter : MonoBehaviour {

	public GameObject sparks;

	private Vector3 finishLevelPos;
	private Rigidbody rme;
	private Transform tme;
	float time;

	private void Start(){
		Invoke("ShowFadeOut",0.5f);
		finishLevelPos=GameObject.FindWithTag(Tags.finish_level).transform.position;
		rme=rigidbody;
		tme=transform;

		time=0;
	}
	
	private void FixedUpdate(){
		rme.AddForce(finishLevelPos-tme.position,ForceMode.VelocityChange);
		// At 3% shrink per step, a scale of 1 drops below 0.05 after 99 steps.
		tme.localScale=tme.localScale*0.97f;
		tme.Rotate(Vector3.back*5);

		if(tme.localScale.x<0.05f){
			enabled=false;
			Destroy(gameObject);
			return;
		}

		time+=Time.deltaTime;

		if(time>0.06f){
			time=0;
			GameObject spark=Instantiate(sparks,tme.position,Quaternion.identity) as GameObject;
			spark.SetActive(true);
			Destroy(spark,1.0f);
		}
	}

	private void ShowFadeOut(){
		GameObject.FindWithTag(Tags.clear).SendMessage("Show");
	}
}
