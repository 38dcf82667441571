using UnityEngine;

// Escape (Android's back key) pauses and resumes the game until the pause is locked.
public class PauseControl : MonoBehaviour {

	private bool m_locked;

	public void LockPause(){
		m_locked=true;
	}

	public void Update(){
		if(!m_locked && Input.GetKeyDown(KeyCode.Escape)){
			Time.timeScale=(Time.timeScale==0 ? 1 : 0);
		}
	}
}
