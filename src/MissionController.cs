// The mission's kind, set in the scene (Constants.CARD_BONUS: a card-collecting mission).
using UnityEngine;

public class MissionController : MonoBehaviour
{
    public int missionType;

    public int CheckMission()
    {
        return missionType;
    }
}
