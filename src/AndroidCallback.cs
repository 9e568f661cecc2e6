using System.Security.Cryptography;
using UnityEngine;

public class AndroidCallback : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Records the Custom_Push analytics event and does nothing else.
    /// </summary>
    public void OnClickPush()
    {
        StatManager.instance.Event(StatEvent.Custom_Push);
    }
}
