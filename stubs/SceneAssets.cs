// Stand-ins for the scene's other assets: the enemy's waypoint mover, the touch controls and the
// radar display. Their movement, input and drawing are the engine's and are not rebuilt.
using UnityEngine;

public class hoMove : MonoBehaviour
{
}

public class TouchController : MonoBehaviour
{
}

public class RadarSystem : MonoBehaviour
{
}
