// Stand-in for the Everyplay SDK (video recording service): keeps the recorder's state and logs each
// call; it records, plays and shares nothing.
using UnityEngine;

public class Everyplay
{
    public static readonly Everyplay SharedInstance = new Everyplay();

    public bool IsRecording { get; private set; }
    public bool IsPaused { get; private set; }
    public bool HasRecording { get; private set; }

    public void StartRecording()
    {
        IsRecording = true;
        IsPaused = false;
        Debug.Log("Everyplay: recording started");
    }

    public void PauseRecording()
    {
        IsPaused = IsRecording;
        Debug.Log("Everyplay: recording paused");
    }

    public void StopRecording()
    {
        HasRecording = IsRecording;
        IsRecording = IsPaused = false;
        Debug.Log("Everyplay: recording stopped");
    }

    public void PlayLastRecording() =>
        Debug.Log(HasRecording ? "Everyplay: playing the last recording" : "Everyplay: no recording to play");

    public void ShowSharingModal() =>
        Debug.Log(HasRecording ? "Everyplay: sharing the last recording" : "Everyplay: no recording to share");
}
