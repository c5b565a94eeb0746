// Stand-in for NGUI (UI rendering), not the library: a texture widget and an alpha tween that jumps
// to its end value; nothing is drawn.
using UnityEngine;

public class UITexture : MonoBehaviour
{
    public Texture2D mainTexture;
}

public class TweenAlpha : MonoBehaviour
{
    public float value;

    public void PlayForward() => value = 1f;

    public void PlayReverse() => value = 0f;
}
