/*
 * On Start, puts an active copy of explodeParts at the given world position with this object's
 * rotation, as its child.
 */
using UnityEngine;

public class GuyParts : MonoBehaviour {

	public Vector3 positionOfExplodeParts;
	public GameObject explodeParts;

	public void Start(){
		GameObject parts=Instantiate(explodeParts,positionOfExplodeParts,transform.rotation) as GameObject;
		parts.transform.parent=transform;
		parts.SetActive(true);
	}
}
