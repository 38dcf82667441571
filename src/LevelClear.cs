/*
 * Showing the panel also calls SaveAClassLevel with the loaded level name.
 */
using UnityEngine;

// The level-clear screen.
public class LevelClear : MonoBehaviour {

	public GameObject panel;

	public void Show(){
		panel.SetActive(true);
		GuyConfigGUI.SaveAClassLevel(Application.loadedLevelName);
	}
}
