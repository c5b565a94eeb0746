/*
 * Shows one ad image on this object's UITexture with its link; LoadAD stores both, and OpenURL
 * opens the link and logs a click.
 */
using UnityEngine;

public class IASTexture : MonoBehaviour {
	UITexture m_texture;
	string m_url;
	
	// Use this for initialization
	void Awake () {
		m_texture = GetComponent<UITexture> ();
	}

	public void LoadAD(Texture2D texture, string url) {
		m_texture.mainTexture = texture;
		m_url = url;
		// The ad stays hidden after loading until the object is activated again.
		gameObject.SetActive (false);
	}

	public void OpenURL(){
		if (!string.IsNullOrEmpty (m_url)) {
			Application.OpenURL (m_url);
			GoogleUniversalAnalytics.Instance.sendEventHit("Internal Advertisements","AdClicked",
			                                               "Screen:"+Application.loadedLevelName+"  || URL: "+m_url, -1);
		}
	}
			
			
}
