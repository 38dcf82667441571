/*
 * Keeps the guy's thrown lines as an ordered list of CatchPoint objects, oldest first, and ties
 * each new one to a free hand. ThrowBean creates a point with CatchPoint.Throw, appends and
 * recolours it, gives it to a GuyHands child and raises eventThrowLine. The Space key,
 * RemoveCathPoint and DestroyCathPoints remove points, and CutPoint passes a swipe segment to each
 * point. Hands are found by name both lazily and in Start, so a throw that arrives before Start
 * still finds them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Guy : MonoBehaviour {

	public float blindSpotRay=2;

	public CatchPoint catchPoint;

	public delegate void DelThrowLine();
	public event DelThrowLine eventThrowLine;

	public delegate void DelCutLine();
	public event DelCutLine eventCutLine;

	private LinkedList<CatchPoint> m_catchPoints = new LinkedList<CatchPoint>();

	private GuyHands m_handLeft;
	private GuyHands m_handRight;

	private bool m_stopThrowLines;

	private float m_beamDistance=10f;

	private GameObject m_beamArea;

	public float BeamDistance{
		set{
			m_beamDistance=value;
			// The beam-area effect is scaled by distance/12.5, so the 10.5 set by GuyConfigGUI
			// gives 0.84 on x and y, with z at 0.
			value/=12.5f;
			transform.FindChild("fx_beam_area").localScale=new Vector3(value,value,0);
		}
	}

	public void ActiveThrowsLine(){
		m_stopThrowLines=false;
	}

	public void StopThrowsLine(){
		m_stopThrowLines=true;
	}

	public LinkedList<CatchPoint> GetCatchPoints(){
		return m_catchPoints;
	}

	public void TakeBeamToHand(Transform t){

		if(m_handLeft==null){
			m_handLeft=transform.FindChild("hand_1").GetComponent<GuyHands>();
		}

		if(m_handRight==null){
			m_handRight=transform.FindChild("hand_2").GetComponent<GuyHands>();
		}

		// The left hand is filled first; if both hands already hold a beam, the new point stays
		// unheld.
		if(m_handLeft.beam==null){
			m_handLeft.beam=t;
			t.SendMessage("TakeHand",m_handLeft);
		}else if(m_handRight.beam==null){
			m_handRight.beam=t;
			t.SendMessage("TakeHand",m_handRight);
		}
	}

	public void ThrowBean(Vector3 thrDir){
		thrDir.z=0;
		GameObject newBean= CatchPoint.Throw(thrDir,this,catchPoint.gameObject,m_beamDistance);
		if(newBean!=null){
			// With a single point, the oldest node is the new one, so it ends as LAST_LINE_COLOR
			// rather than SECOND_LINE_COLOR.
			CatchPoint cp=m_catchPoints.AddLast(newBean.GetComponent<CatchPoint>()).Value;
			cp.color=CatchPoint.SECOND_LINE_COLOR;
			m_catchPoints.First.Value.color=CatchPoint.LAST_LINE_COLOR;

			TakeBeamToHand(newBean.transform);

			//Event
			if(eventThrowLine!=null){
				eventThrowLine();
			}

		} else {
			ShowNoBeamArea();
		}
	}

	public void DestroyCathPoints(){
		GameObject.FindWithTag(Tags.finger_controller).SendMessage("OnDestroyCutLine");
		LinkedListNode<CatchPoint> cp=m_catchPoints.First;
		while(cp!=null){
			if(cp.Value==null){
				cp=cp.Next;
				continue;
			}

			cp.Value.SendMessage("ShowDestroyLine");

			Destroy(cp.Value.gameObject);

			cp=cp.Next;
		}

		m_catchPoints.Clear();
	}

	bool isDestroyRightNow=false;

	private IEnumerator DestroyFirstCatchPoint(){
		isDestroyRightNow = true;
		GameObject.FindWithTag(Tags.finger_controller).SendMessage("OnDestroyCutLine");
		LinkedListNode<CatchPoint> cp=m_catchPoints.First;
		if(cp!=null && cp.Value!=null){
			cp.Value.SendMessage("ShowDestroyLine");
			
			Destroy(cp.Value.gameObject);
		}
		// RemoveFirst runs even when the first entry compares null, dropping that stale node too;
		// Update starts this only with a non-empty list.
		m_catchPoints.RemoveFirst();
		if(m_catchPoints.First!=null && m_catchPoints.First.Value!=null){
			m_catchPoints.First.Value.color=CatchPoint.LAST_LINE_COLOR;
		}

		// Holding Space keeps isDestroyRightNow set, so one press removes only one line.
		while(Input.GetKey(KeyCode.Space)){
			yield return new WaitForSeconds(0.05f);
		}
		isDestroyRightNow = false;
	}

	public void DestroyMe(){
		DestroyCathPoints();
		Destroy(gameObject);
	}

	public bool CutPoint(Vector3 startPoint,Vector3 endPoint){
		bool isCut=false;

		bool doneCut;
		// Each cut breaks out of the foreach and the scan restarts from the first point, so the
		// loop ends only after a pass with no cut, and eventCutLine fires once per cut.
		do{
			doneCut=false;
			foreach(CatchPoint point in m_catchPoints){
				if(point.Cut(startPoint,endPoint)){
					doneCut=true;
					isCut=true;
					//Event
					if(eventCutLine!=null){
						eventCutLine();
					}
					break;
				}
			}
		}while(doneCut);

		if(isCut){

			foreach(CatchPoint point in m_catchPoints){
				point.Distance=0.95f;
			}
		}

		return isCut;
	}

	public LinkedList<CatchPoint> CatchPoints{
		get{
			return m_catchPoints;
		}
	}

	//Возаращает true, когда можно показывать лучи на руках
	public bool ShowSparks(){
		// While throwing is stopped, each free hand without running sparks starts a burst, and the
		// result is true.
		if(m_stopThrowLines){
			if(m_handLeft!=null && m_handLeft.beam==null && !m_handLeft.IsStillSparks){
				m_handLeft.ShowSparks();
			}
			if(m_handRight!=null && m_handRight.beam==null && !m_handRight.IsStillSparks){
				m_handRight.ShowSparks();
			}
			return true;
		}
		
		// With two or more points and a free hand, null entries at either end are trimmed and
		// false is returned; both hands busy returns true.
		if(m_catchPoints.Count>=2){

			if(((m_handLeft!=null && m_handLeft.beam==null) ||
			   (m_handRight!=null && m_handRight.beam==null))){
				if(m_catchPoints.First.Value==null){
					m_catchPoints.RemoveFirst();
				}
				
				if(m_catchPoints.Last.Value==null){
					m_catchPoints.RemoveLast();
				}
			} else {
				return true;
			}
		}
		return false;
	}

	//Обработка кнопки прыжка
	private GuyJumper m_jumper;
	private Collider m_jumpJoyCollider;
	/// <summary>
	/// Only the child "jump joy" collider triggers a jump; the result tells the caller whether it
	/// matched.
	/// </summary>
	public bool MakeJump(Collider c){
		if(c==m_jumpJoyCollider){
			m_jumper.MakeJump();
			return true;
		}
		return false;
	}
	public void MakeJump(GameObject hitSaw ){
		m_jumper.MakeJumpSaw(hitSaw);
	}

	public void Awake() {
		tag=Tags.guy;
	}

	// Use this for initialization
	public void Start () {
		m_stopThrowLines = false;

		if(m_handLeft==null){
			m_handLeft=transform.FindChild("hand_1").GetComponent<GuyHands>();
		}
		
		if(m_handRight==null){
			m_handRight=transform.FindChild("hand_2").GetComponent<GuyHands>();
		}

		m_jumper=transform.FindChild("guy_jumper").GetComponent<GuyJumper>();
		m_jumpJoyCollider=transform.FindChild("jump joy").collider;
	}
	
	// Update is called once per frame
	public void Update () {
		if (Input.GetKeyDown(KeyCode.Space) && !isDestroyRightNow && m_catchPoints.Count > 0) {
			StartCoroutine(DestroyFirstCatchPoint());
		}
	}

	private void ShowNoBeamArea(){
		if(m_beamArea==null){
			m_beamArea=transform.FindChild("fx_beam_area").gameObject;
		}
		m_beamArea.SendMessage("ShowNoBeam");
	}

    public void RemoveCathPoint(CatchPoint c)
    {

        if (c == null)
            return;

        int pointCount=m_catchPoints.Count;
        
        c.SendMessage("ShowDestroyLine", SendMessageOptions.DontRequireReceiver);
        // The object is destroyed even when c was not in the list; only a successful Remove
        // recolours the new first node.
        if(m_catchPoints.Remove(c)) {
            if (m_catchPoints.First != null && m_catchPoints.First.Value != null)
            {
                m_catchPoints.First.Value.color = CatchPoint.LAST_LINE_COLOR;
            }
        }

        Destroy(c.gameObject);

    }
}
