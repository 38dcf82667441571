using UnityEngine;

// The anchor of one beam line from the guy.
public class CatchPoint : MonoBehaviour {

	public static readonly Color LAST_LINE_COLOR=Color.red;
	public static readonly Color SECOND_LINE_COLOR=Color.green;

	public Color color;

	// Shown where the line goes.
	public GameObject destroyEffect;

	private Guy m_guy;
	private GuyHands m_hand;
	private float m_distance;

	// A line to the first thing within distance along dir, as its child; null on a miss.
	public static GameObject Throw(Vector3 dir,Guy guy,GameObject prefab,float distance){
		RaycastHit hit;
		if(!Physics.Raycast(guy.transform.position,dir,out hit,distance)){
			return null;
		}
		GameObject point=Instantiate(prefab,hit.point,Quaternion.identity) as GameObject;
		point.transform.parent=hit.transform;
		CatchPoint cp=point.GetComponent<CatchPoint>();
		cp.m_guy=guy;
		cp.m_distance=hit.distance;
		point.SetActive(true);
		return point;
	}

	// The rest length becomes the current length times the value.
	public float Distance{
		set{
			m_distance=(transform.position-m_guy.transform.position).magnitude*value;
		}
	}

	private Vector3 From{
		get{
			return m_hand!=null ? m_hand.GetPosition : m_guy.transform.position;
		}
	}

	public void TakeHand(GuyHands hand){
		m_hand=hand;
	}

	public void ShowDestroyLine(){
		GameObject effect=Instantiate(destroyEffect,transform.position,Quaternion.identity) as GameObject;
		effect.SetActive(true);
		Destroy(effect,1.0f);
	}

	// The line only pulls, while the guy is farther than the rest length.
	public void FixedUpdate(){
		Vector3 pull=transform.position-m_guy.transform.position;
		float length=pull.magnitude;
		if(length>m_distance){
			// Stiffness 100, as the balls have.
			m_guy.rigidbody.AddForce(pull.normalized*((length-m_distance)*100),ForceMode.Force);
		}
	}

	public void Update(){
		LineRenderer line=GetComponent<LineRenderer>();
		line.SetPosition(0,From);
		line.SetPosition(1,transform.position);
		line.SetColors(color,color);
	}

	// A swipe that crosses the line in the x-y plane has the guy remove it.
	public bool Cut(Vector3 start,Vector3 end){
		Vector3 from=From;
		Vector3 to=transform.position;
		if(Side(start,end,from)*Side(start,end,to)<0 && Side(from,to,start)*Side(from,to,end)<0){
			m_guy.RemoveCathPoint(this);
			return true;
		}
		return false;
	}

	private static float Side(Vector3 a,Vector3 b,Vector3 p){
		return (b.x-a.x)*(p.y-a.y)-(b.y-a.y)*(p.x-a.x);
	}
}
