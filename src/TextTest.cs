/*
 * Logs the GameObject name of every Text under this object once, at Start; the true argument
 * includes inactive children.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTest : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        init();
	}

    public Font mDefultFont;
    public void init()
    {
        Text[] textAry = this.GetComponentsInChildren<Text>(true);
        for(int i = 0;i< textAry.Length;i++)
        {
            string nameTemp = textAry[i].gameObject.name;
            Debug.Log("nameTemp:" + nameTemp);
        }
    }

   
}
