/*
 * Holds per-level settings for the guy and applies them in Start. It subscribes to the guy's throw
 * and cut events, throws the starting beams without using up lines, sets the beam reach and passes
 * excluded GUI areas to FingerController. The throw handler counts maxLinesCount down and stops
 * throwing at zero, and AddLinesCount turns throwing back on. Static helpers write and read a
 * PlayerPrefs flag per level for runs at or under the A-class time.
 */
using UnityEngine;

public class GuyConfigGUI : MonoBehaviour {

	public static readonly string PREF_A_CLASS="a_class_level:{0}-{1}";

	public int maxLinesCount=10;
	
	public Vector3 startBeamLeft=Vector3.up;
	public Vector3 startBeamRight=Vector3.zero;

	public string nextLevelName=string.Empty;
	
	public GameObject tutorial;
	
	public GameObject guyExiter;	
	public GameGui gameGui;

	public string aClassLevel="0:01:00";

	public static void SaveAClassLevel(string levelName){		
		TimeStat.LevelNumber nLevel=TimeStat.GetLevelNumber(levelName);
		TimeStat times=GameObject.FindWithTag(Tags.time_stat).GetComponent<TimeStat>();
		if(nLevel==null){
			return;
		}
		string pref=string.Format(PREF_A_CLASS,nLevel.word,nLevel.level);

		int fromPrefs = PlayerPrefs.GetInt(pref, 0);
		//A-Class time format = "0:00:00"
		string[] strTime = GameObject.FindWithTag(Tags.guy_config)
										.GetComponent<GuyConfigGUI>()
										.aClassLevel.Split(':');
		// The first part is multiplied by 60 and the third divided by 100, so "0:01:00" gives 1.0
		// and "1:30:50" gives 90.5.
		float aClassTime=float.Parse(strTime[0])*60+
		                float.Parse(strTime[1])+
		                    float.Parse(strTime[2])/100;
	
		// The flag is only ever set to 1 here, never cleared.
		if(times.CurrentTime<=aClassTime && fromPrefs==0){
			PlayerPrefs.SetInt(pref,1);
		}
	}

	public static bool LoadAClassLevel(string levelName){
		if(levelName==null){
			return false;
		}
		TimeStat.LevelNumber nLevel=TimeStat.GetLevelNumber(levelName);
		if(nLevel==null){
			return false;
		}
		string pref=string.Format(PREF_A_CLASS,nLevel.word,nLevel.level);
		return PlayerPrefs.GetInt(pref, 0)==1;
	}

	public void GoNextLevel(Vector3 position){		
		if(guyExiter!=null){
			guyExiter.transform.position=position;
			guyExiter.gameObject.SetActive(true);
			guyExiter.GetComponent<GuyExiter>().enabled=true;
		}
	}

	public GuiRoot[] excludedGuiAreas;

	private Guy m_guy;

	private bool m_protectBeamThrow;

	private void ProtectBeam(){
		startBeamLeft.z=0;
		startBeamRight.z=0;
		startBeamLeft=startBeamLeft.normalized;
		startBeamRight=startBeamRight.normalized;

		// A line limit above 999 becomes 999; zero or less stays, keeping throwing disabled.
		if(maxLinesCount>999){
			maxLinesCount=999;
		}
	}

	public void AddLinesCount(int i){
		// Throwing and the beam area come back only if the count had reached zero; the count is
		// raised in every case.
		if(maxLinesCount<=0){
			m_guy.ActiveThrowsLine();
			m_guy.transform.FindChild("fx_beam_area").SendMessage("ShowBeam");
			gameGui.HideCounter();
		}
		maxLinesCount+=i;
	}

	public float beamDistance=10.5f;
	
	public void OnDrawGizmos(){

		Gizmos.color=Color.white;
		Gizmos.DrawWireCube(transform.position,Vector3.one*0.15f);

		startBeamLeft.z=0;
		startBeamRight.z=0;
		startBeamLeft=startBeamLeft.normalized;
		startBeamRight=startBeamRight.normalized;

		GameObject guy=GameObject.FindWithTag(Tags.guy);

		if(guy==null){
			return;
		}
		
		Vector3 pos=guy.transform.position;

		Gizmos.color=Color.white;
		Gizmos.DrawRay(pos,startBeamLeft);
		Gizmos.DrawRay(pos,startBeamRight);

		Gizmos.color=Color.green;
		Gizmos.DrawSphere(pos+startBeamLeft,0.1f);
		Gizmos.DrawSphere(pos+startBeamRight,0.1f);

		Gizmos.color=Color.black;
		Gizmos.DrawWireSphere(pos,beamDistance);
	}

	public void Start(){
		m_guy=GameObject.FindWithTag(Tags.guy).GetComponent<Guy>();

		m_guy.eventCutLine+=delegate() {
			if(tutorial!=null){
				Destroy(tutorial);
				tutorial=null;
			}
		};

		m_guy.eventThrowLine+=delegate() {
			// A starting-beam throw passes once without using a line, and the handler clears the
			// flag.
			if(m_protectBeamThrow){
				m_protectBeamThrow=false;
				return;
			}
			if(--maxLinesCount<=0){
				maxLinesCount=0;
				m_guy.StopThrowsLine();
				m_guy.transform.FindChild("fx_beam_area").SendMessage("HideBeam");
				gameGui.ShowCounter();
			}
		};

		
		ProtectBeam();
		int backupStartPoints=maxLinesCount;
		
		if(startBeamLeft!=Vector3.zero){
			m_protectBeamThrow=true;
			m_guy.SendMessage("ThrowBean",startBeamLeft);
		}
		
		if(startBeamRight!=Vector3.zero){
			m_protectBeamThrow=true;
			m_guy.SendMessage("ThrowBean",startBeamRight);
		}
		
		// Restoring the backup makes the starting beams leave maxLinesCount unchanged.
		maxLinesCount=backupStartPoints;

		// The starting throws above run before this, so they use the reach Guy held at that point.
		m_guy.BeamDistance = beamDistance;

		// A limit of zero or less starts the level with throwing stopped and the beam-area
		// animation halted and hidden.
		if(maxLinesCount<=0){
			m_guy.StopThrowsLine();
			m_guy.transform.FindChild("fx_beam_area").animation.Stop();
			m_guy.transform.FindChild("fx_beam_area").SendMessage("HideBeam");
		}

		GameObject root = GameObject.FindWithTag(Tags.finger_controller);

		root.GetComponent<FingerController>().ExcludedAreas = excludedGuiAreas;



	}
}
