/*
 * Starts ad loading when the menu starts, swaps the first screen for the second, and on play loads
 * scene 1 from the forced-ad callback.
 */
using UnityEngine;

public class MainMenuActions : MonoBehaviour {

	public GameObject m_secondScreen;
	public GameObject m_firstScreen;
	public GameObject m_tutorial;
	public GameObject m_trail;

	// Use this for initialization
	void Start () {
		FindObjectOfType<AdManager> ().LoadIAS ();
	}

	public void GotoSecondScreen(){
		m_secondScreen.SetActive (true);
		m_tutorial.SetActive (true);
		m_trail.SetActive (true);
		m_firstScreen.SetActive (false);
	}

	public void PlayGame() {
		FindObjectOfType<AdManager>().ShowForcedAds(() => {
			Application.LoadLevel(1);
		});
	}
}
