// Stand-in for the Simple Waypoint System plug-in: EventReceiver, the component that waypoint events may call on.
using UnityEngine;

namespace SWS
{
    public class EventReceiver : MonoBehaviour
    {
    }
}
