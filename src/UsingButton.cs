/*
 * Passes MissionId to Virtual.MissionControl.DoUseMission and plays the Use animation, if one is
 * set, unless Ended is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsingButton : MonoBehaviour {
    public int MissionId;
    public Animation Animation;
    public bool Ended;

    public void ActivateButton() {
        if (!Ended) {
            Virtual.MissionControl.DoUseMission(MissionId);
            if (Animation) {
                Animation.Play("Use");
            }
        }
    }
}
