/*
 * Points a hand at the beam it holds or, with none, turns it back toward its ball, and shows a
 * sparks child for 0.85 s on request.
 */
using UnityEngine;
using System.Collections;

public class GuyHands : MonoBehaviour {

	public static readonly float WAIT_FOR_SPARKS=0.85f;

	public enum HandSide{left,right}
	public HandSide side;

	public Transform tboll;

	public Transform beam;
	private Transform m_tme;

	private Transform m_fillPlane;

	public Vector3 GetPosition{
		get{
			return m_fillPlane.position;
		}
	}

	private float m_stepToBoll;
	private Quaternion m_lastDir;

	// Use this for initialization
	public void Start () {
		m_tme=transform;
		m_fillPlane=transform.FindChild("fill_plane");
		m_stepToBoll=0;
		m_lastDir=m_tme.rotation;
		m_sparks=transform.FindChild("noray_out").gameObject;
	}
	
	// Update is called once per frame
	public void FixedUpdate () {
		if(beam!=null){
			if(beam.gameObject.activeInHierarchy){		
				Vector3 dist=(beam.position-m_tme.position);

				m_tme.rotation= Quaternion.FromToRotation(Vector3.left,dist);
				m_lastDir=m_tme.rotation;
				m_stepToBoll=0;
			} else {
				// An inactive beam object makes the parent drop that CatchPoint and frees this
				// hand for a new throw.
				transform.parent.SendMessage("RemoveCathPoint",beam.GetComponent<CatchPoint>());
				beam=null;
			}
		} else {
			Vector3 dist=(tboll.position-m_tme.position);
			
			// m_stepToBoll rises by 2*deltaTime from 0, so the turn from the last beam direction
			// to the ball takes about 0.5 s; Quaternion.Lerp clamps values past 1.
			m_tme.rotation=Quaternion.Lerp(m_lastDir,Quaternion.FromToRotation(Vector3.left,dist),m_stepToBoll);

			if(m_stepToBoll<1){
				m_stepToBoll+=Time.deltaTime*2.0f;
			}
		}
	}

	private GameObject m_sparks;

	public bool IsStillSparks{
		get{
			return m_sparks.activeSelf;
		}
	}

	public void ShowSparks(){
		StartCoroutine(Sparks());
	}

	private IEnumerator Sparks(){
		m_sparks.SetActive(true);

		yield return new WaitForSeconds(WAIT_FOR_SPARKS);

		m_sparks.SetActive(false);
	}

}
