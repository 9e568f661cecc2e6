// Stand-in for the Simple Waypoint System plug-in: PathManager, a path of waypoint Transforms.
using System.Collections.Generic;
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        // The waypoints in order; when none are set, the path object's children are its waypoints.
        public Transform[] waypoints;

        public int GetWaypointCount()
        {
            return GetWaypoints().Length;
        }

        internal Transform[] GetWaypoints()
        {
            if (waypoints != null && waypoints.Length > 0)
            {
                return waypoints;
            }
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i));
            }
            return children.ToArray();
        }
    }
}
