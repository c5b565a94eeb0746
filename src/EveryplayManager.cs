/*
 * Exposes Everyplay's shared-instance recording controls, replay of the last recording and the
 * sharing dialog as parameterless public methods, each forwarding one call with no state or checks
 * of its own.
 */
using UnityEngine;

public class EveryplayManager : MonoBehaviour {

    public void StartRecording()
    {
        Everyplay.SharedInstance.StartRecording();
    }

    public void PauseRecording()
    {
        Everyplay.SharedInstance.PauseRecording();
    }

    public void StopRecording()
    {
        Everyplay.SharedInstance.StopRecording();
    }

    public void PlayLastVideo()
    {
        Everyplay.SharedInstance.PlayLastRecording();
    }

    public void ShareVideo()
    {
        Everyplay.SharedInstance.ShowSharingModal();
    }
}
