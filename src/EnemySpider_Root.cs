/*
 * Turns the object about its local up axis for one second when TurnMeLeft or TurnMeRight is
 * called, then snaps it to a fixed yaw and calls the supplied callback, enabling itself for each
 * turn and disabling itself at the end.
 */
using UnityEngine;

public class EnemySpider_Root : MonoBehaviour {

	public static readonly float TURN_STEP_LEFT = -180.0f;
	public static readonly float TURN_STEP_RIGHT = 180.0f;

	public static readonly float TURN_TIME = 1.0f;

	private float m_currRotation;

	private float m_currTime;

	private Transform m_tme;

	private Transform m_speederMesh;

	public void Awake() {
		m_tme = transform;
		m_currTime = 0;
		m_currRotation = 0;
	}

	public void Update (){
		float t=Time.deltaTime;

		m_currTime-=t;

		// Once time runs out the component disables itself, snaps to the exact end angle so
		// frame-time drift never accumulates, then fires the callback.
		if(m_currTime<0){
			enabled=false;

			if(m_currRotation==TURN_STEP_LEFT){
				MakeTurnLeft();
			} else {
				MakeTurnRight();
			}

			if(m_evt!=null){
				m_evt();
			}
		} else {
			// At 180 degrees per second for TURN_TIME of 1 s, the frames add up to about half a
			// turn; the snap afterwards removes the leftover.
			m_tme.Rotate(Vector3.up,m_currRotation*t,Space.Self);
		}
	}

	public void TurnMeLeft(TurnStopEvent evt){
		m_currTime=TURN_TIME;
		m_currRotation=TURN_STEP_LEFT;
		m_evt=evt;
		this.enabled=true;
	}

	public delegate void TurnStopEvent();
	TurnStopEvent m_evt;

	public void TurnMeRight(TurnStopEvent evt){
		m_currTime=TURN_TIME;
		m_currRotation=TURN_STEP_RIGHT;
		m_evt=evt;
		this.enabled=true;
	}

	public void MakeTurnLeft(){
		m_tme.localRotation=Quaternion.Euler(0,TURN_STEP_LEFT,0);
	}

	public void MakeTurnRight(){
		// Left turns end at yaw -180 and right turns at 0, so a right turn started from -180 at
		// +180 degrees per second lands where this snap puts it.
		m_tme.localRotation=Quaternion.Euler(0,0,0);
	}
}
