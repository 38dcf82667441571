/*
 * Counts scaled seconds each frame until StopCount disables it, and splits level names into world
 * and level numbers.
 */
using UnityEngine;

public class TimeStat : MonoBehaviour {

	public class LevelNumber {
		public int word;
		public int level;
	}

	private float m_time;

	public float CurrentTime{
		get{
			return m_time;
		}
	}

	// Level names read "level_W_L", e.g. "level_1_3"; any other name gives null.
	public static LevelNumber GetLevelNumber(string levelName){
		string[] parts=levelName.Split('_');
		LevelNumber n=new LevelNumber();
		if(parts.Length!=3 || parts[0]!="level" || !int.TryParse(parts[1],out n.word) || !int.TryParse(parts[2],out n.level)){
			return null;
		}
		return n;
	}

	public void Update(){
		// deltaTime is 0 while paused, so paused time is not counted.
		m_time+=Time.deltaTime;
	}

	public void StopCount(){
		enabled=false;
	}
}
