/*
 * Registers itself as Virtual.MissionControl; DoUseMission marks a Use-type mission ended and
 * leaves other types unchanged.
 */
using UnityEngine;

public class MissionController : MonoBehaviour
{
    public MissionBase[] Missions;

    void Awake()
    {
        Virtual.MissionControl = this;
    }

    public void DoUseMission(int id)
    {
        // An id outside Missions throws IndexOutOfRangeException.
        if (Missions[id].DoType == MissionDoType.Use && !Missions[id].Ended)
        {
            Missions[id].Ended = true;
        }
    }
}
