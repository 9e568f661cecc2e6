/*
 * Builds a level-select list at Start by loading Levels/1.txt, 2.txt and so on from streaming
 * assets until one fails, then creates one button per number found. A click flags PlayerData as a
 * test load and saves the current user level. It then sets the level from the button text and
 * opens the StartLevel window.
 */
using UnityEngine;
using System.Collections;
using ClientCore;
using System.Collections.Generic;
using UnityEngine.UI;
using MatchGame.MapEditor;

public class ChooseLevel : MonoBehaviour
{

    public ScrollRect scrollview;
    public RectTransform content;
    public GameObject myImage;
    private System.Collections.ArrayList list;
    // Use this for initialization
    void Start()
    {
        getLevelAndroid();
    }

    IEnumerator getAndroidLevel()
    {
        int i = 1;
        while (true)
        {
            string path = Application.streamingAssetsPath + "/Levels/" + i + ".txt";
            WWW www = new WWW(path);
            yield return www;
            if (www.isDone)
            {
                
                // The first failed load ends the scan, so a gap in the numbering hides every later
                // file. If 1.txt is missing, ShowLevel runs with an empty list.
                if (www.error == null)
                {
                    list.Add(i);
                    i++;
                }
                else
                {
                    ShowLevel();
                    break;
                }
            }
            
     
        }
    }

    private string getLevelPath(string filePath)
    {
        return filePath;
    }
    private void getLevelEditor()
    {
        list = EditorFileUtils.getDirecotryInfo(getLevelPath(PathUtils.LevelsWWWPath), ".txt");
    }

    private void getLevelAndroid()
    {
        list = new System.Collections.ArrayList();
        StartCoroutine(getAndroidLevel());

    }

    private void ShowLevel()
    {
        for (int i = 0; i < list.Count; i++)
        {
            var levelItem = GameObject.Instantiate(myImage);

            levelItem.transform.SetParent(content);
            levelItem.transform.localScale = new Vector3(1, 1, 1);
            levelItem.transform.Find("Text").GetComponent<Text>().text = list[i].ToString();
            levelItem.GetComponent<Button>().onClick.AddListener(() =>
            {


                PlayerData.instance.LoadTest = true;
                PlayerData.instance.LoadTestLevel = GameRecord.User.level;
                // The level comes from the clicked button's own label, read back as an integer.
                GameRecord.User.level = System.Convert.ToInt32(levelItem.transform.Find("Text").GetComponent<Text>().text);
                TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new Object[0]);



            });
        }
        // Content height is cell height times level count: 5 levels with 100-pixel cells give 500.
        // The width delta stays 0.
        content.sizeDelta = new Vector2(0, content.GetComponent<GridLayoutGroup>().cellSize.y * list.Count);
    }

}
