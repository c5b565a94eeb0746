using UnityEngine;

public class DominoManager : MonoBehaviour {

    // Where pieces that are out of play are parked, well outside the camera's view.
    public static Vector3 offScreenPosition = new Vector3(-1000f, -1000f, 0f);
}
