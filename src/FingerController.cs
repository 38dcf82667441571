using System.Linq;
using UnityEngine;

// The player's finger (mouse button 0): a touch on the jump button jumps, a tap throws a line toward
// the point, a swipe cuts the lines it crosses.
public class FingerController : MonoBehaviour {

	// A touch released within this many world units of where it started is a tap.
	public static readonly float TAP_DISTANCE=0.3f;

	private GuiRoot[] m_excludedAreas;
	private Guy m_guy;
	private bool m_touch;
	private Vector3 m_start;

	public GuiRoot[] ExcludedAreas{
		set{
			m_excludedAreas=value;
		}
	}

	public void OnDestroyCutLine(){
		m_touch=false;
	}

	public void Update(){
		if(m_guy==null){
			GameObject guy=GameObject.FindWithTag(Tags.guy);
			if(guy==null){
				m_touch=false;
				return;
			}
			m_guy=guy.GetComponent<Guy>();
		}
		Vector3 point=Camera.main.ScreenToWorldPoint(Input.mousePosition);
		point.z=0;
		if(Input.GetMouseButtonDown(0)){
			m_start=point;
			m_touch=!m_excludedAreas.Any(root => root.area.Contains(Input.mousePosition))
				&& !Physics.OverlapSphere(point,0.05f).Any(m_guy.MakeJump);
		}
		if(m_touch && Input.GetMouseButtonUp(0)){
			m_touch=false;
			if((point-m_start).magnitude<TAP_DISTANCE){
				if(!m_guy.ShowSparks()){
					m_guy.ThrowBean(point-m_guy.transform.position);
				}
			} else {
				m_guy.CutPoint(m_start,point);
			}
		}
	}
}
