/*
 * Scales the beam-area effect smoothly toward zero or back to its remembered size, and flashes a
 * "noray_far" child for 0.4 s.
 */
using UnityEngine;
using System.Collections;

public class GuyBeam : MonoBehaviour {

	private Vector3 m_backupScale=Vector3.zero;
	private Vector3 m_endScale;

	private GameObject m_norayFar;

	public void HideBeam(){
		// The original scale is captured on the first hide only, so ShowBeam before any HideBeam
		// targets zero.
		if(m_backupScale==Vector3.zero){
			m_backupScale=transform.localScale;
		}
		m_endScale=Vector3.zero;
		enabled=true;
	}

	public void ShowBeam(){
		m_endScale=m_backupScale;
		enabled=true;
	}

	public void ShowNoBeam(){
		if(m_norayFar.activeSelf){
			return;
		}
		StartCoroutine(NoBeam());
	}

	public void Awake(){
		m_norayFar=transform.FindChild("noray_far").gameObject;
		enabled = false;
	}

	public void Update(){
		transform.localScale=Vector3.Lerp(transform.localScale,m_endScale,Time.deltaTime*7);
		if((transform.localScale-m_endScale).magnitude <= 0.01){
			enabled=false;
		}
	}

	private IEnumerator NoBeam(){
		m_norayFar.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		m_norayFar.SetActive(false);
	}

}
