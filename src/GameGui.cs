using UnityEngine;

public class GameGui : MonoBehaviour {

	// Shown when no lines are left.
	public GameObject counter;

	public void ShowCounter(){
		counter.SetActive(true);
	}

	public void HideCounter(){
		counter.SetActive(false);
	}
}
