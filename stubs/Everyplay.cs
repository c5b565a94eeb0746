// Stand-in for the Everyplay SDK (video recording service): keeps the recorder's state and logs each
// call; it records, plays and shares nothing.
using UnityEngine;

public class Everyplay
{
    public static readonly Everyplay SharedInstance = new Everyplay();

    bool isRecording, hasRecording;

    public void StartRecording()
    {
        isRecording = true;
        Debug.Log("Everyplay: recording started");
    }

    public void PauseRecording() => Debug.Log("Everyplay: recording paused");

    public void StopRecording()
    {
        hasRecording = isRecording;
        isRecording = false;
        Debug.Log("Everyplay: recording stopped");
    }

    public void PlayLastRecording() =>
        Debug.Log(hasRecording ? "Everyplay: playing the last recording" : "Everyplay: no recording to play");

    public void ShowSharingModal() =>
        Debug.Log(hasRecording ? "Everyplay: sharing the last recording" : "Everyplay: no recording to share");
}
