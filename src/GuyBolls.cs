/*
 * Each physics step pulls a ball back toward its starting distance from the parent Guy with a
 * spring force and pushes it away from nextBoll.
 */
using UnityEngine;

public class GuyBolls : MonoBehaviour {

	private Transform tme;
	private Rigidbody rme;

	private Guy guy;
	private Transform tguy;
	private float distance;

	public Transform nextBoll;

	public void Start(){
		tme=transform;
		rme=rigidbody;

		guy=tme.parent.GetComponent<Guy>();
		tguy=guy.transform;
		distance=(tguy.position-tme.position).magnitude;

		rme.drag=6;
	}

	public void FixedUpdate(){
		//Притяжение к коробке
		Vector3 forceGuy=tguy.position-tme.position;
		float currDistance=forceGuy.magnitude;
		forceGuy=forceGuy.normalized*(currDistance-distance)*100;

		//Отталкивание
		Vector3 forceNext=tme.position-nextBoll.position;
		float currDistanceNext=forceNext.magnitude;
		// Repulsion is 2*(2/distance), so balls 1 unit apart push with 4; coincident balls give a
		// zero direction and get a random impulse instead.
		float weight=(currDistanceNext!=0.0f ? 2.0f/currDistanceNext : 200.0f);

		forceNext=forceNext.normalized*(2*weight);

		if(forceNext==Vector3.zero){
			rme.AddForce(Random.rotation*Vector3.right*100,ForceMode.Impulse);
		}

		//SumForace
		rme.AddForce(forceGuy+forceNext,ForceMode.Force);
	}

}
