// Stand-ins for two third-party assets that Virtual only declares fields of: a footstep system and a weather system.
using UnityEngine;

public class AdvFootstepSystem : MonoBehaviour
{
}

public class UniStormMobileWeatherSystem_C : MonoBehaviour
{
}
