using UnityEngine;

/// <summary>
/// Marks the node that windows hang under; UICameraEffect puts windows back here when their
/// highlight ends. The last one woken is current.
/// </summary>
public class WindowRoot : MonoBehaviour
{
    private static WindowRoot _current;

    public static WindowRoot current
    {
        get { return _current; }
    }

    void Awake()
    {
        _current = this;
    }

    void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
        }
    }
}
