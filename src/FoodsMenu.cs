/*
 * Builds a grid of food entries from the foods table and scrolls it to a chosen food. OnShow
 * destroys earlier entries, skips the ids in exceptFoodsid and clones foodItems for each other
 * row. Fooditem then labels each clone, loads its picture and greys it while the food is locked.
 * Entries fill two per column, so the column count and the scroll stops in itemPositions come from
 * the shown count, and ChangeScrollPosWithID reads both.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ClientCore;
using System.Collections.Generic;

public class Fooditem : MonoBehaviour
{
    public UnityEngine.UI.Text foodname;
    public UnityEngine.UI.Image foodimg;

    public int fooid;
    public void InitFooditem(TableFoods item, bool islock)
    {
        fooid = item.m_ID;
        foodname.text = item.m_ID + " " + item.m_FoodName;
        foodimg.sprite = TSingleton<RTexture>.Singleton.LoadSprite("Prefabs/Food/", item.m_PictureName);
        if (islock)
        {
            // Only locked foods are tinted; the rest keep the template's colour, since every entry
            // is a fresh clone.
            foodimg.color = Color.grey;
        }
    }
}

public class FoodsMenu : BaseWindow 
{
    private int ScorllHorNum;//横向节点数量
    public GameObject foodItems;
    public GameObject content;
    public ScrollRect foodScroll;
    private List<GameObject> _ItemList = new List<GameObject>();
    private List<float> itemPositions;
    private List<int> exceptFoodsid = new List<int>() { 12, 13, 14 };//不读取图片、字段

    protected override void OnShow(params object[] param)
    {
        for (int i = 0; i < _ItemList.Count; i++)
        {
            Destroy(_ItemList[i]);
        }

        _ItemList = new List<GameObject>();
        MainPanelControl.instance.MaskImage.gameObject.SetActive(true);
        int rowcount = TSingleton<TableDB>.Singleton.FoodsTable.RowCount();
        // Two foods per column, rounded up: 25 rows less 3 excluded leave 22 foods in 11 columns,
        // while 23 foods would need 12.
        ScorllHorNum = ((rowcount - exceptFoodsid.Count + 1) / 2);
        SetPositionsWithCount();
        for (int i = 0; i < rowcount; i++)
        {
            TableFoods row = TSingleton<TableDB>.Singleton.FoodsTable.GetRowByIndex(i);
            bool isExcepted = false;
            for (int j = 0; j < exceptFoodsid.Count; j++)
            {
                if (exceptFoodsid[j] == row.m_ID)
                {
                    isExcepted = true;
                    break;
                }
            }
            if (isExcepted)
            {
                continue;
            }

            bool islockFood = true;
            for (int j = 0; j < GameRecord.User.UnlockFoods.Count; j++)
            {
                if (GameRecord.User.UnlockFoods[j] == row.m_ID)
                {
                    islockFood = false;
                    break;
                }
            }
            GameObject clone = UnityEngine.Object.Instantiate(foodItems);
            clone.transform.SetParent(content.transform, false);
            clone.GetComponent<Fooditem>().InitFooditem(row, islockFood);
            _ItemList.Add(clone);
        }
    }

    private void SetPositionsWithCount()
    {
        // Stops are built on the first show only and kept afterwards, even if the row count
        // changes.
        if (itemPositions == null)
        {
            itemPositions = new List<float>();
            for (int i = 0; i < ScorllHorNum; i++)
            {
                // Index 3 maps to 0 and index ScorllHorNum - 2 maps to 1. With 11 columns the
                // divisor is 6, so index 6 gives 0.5.
                float posindex = (i - 3) * 1f / (ScorllHorNum - 3 - 3 + 1);
                itemPositions.Add(posindex);
            }
        }
    }

    public void ChangeScrollPosWithID(int id)
    {
        // Converts a food id to its 1-based column among the shown foods, two per column, e.g.
        // id 7 (the 7th dish) goes to column 4 and id 15 (the 12th, after the excluded ids) to 6.
        int column = _ItemList.FindIndex(item => item.GetComponent<Fooditem>().fooid == id) / 2 + 1;
        float posindex = 0;
        // An id not in _ItemList makes FindIndex return -1, which integer division turns into
        // column 1 and so position 0. The first three and last three columns pin the scroll to its
        // ends. Between them, column 6 of 11 reads stop 5, which is 2/6 ≈ 0.33.
        if (column < 4)
        {
            posindex = 0;
        }
        else if (column > ScorllHorNum - 3)
        {
            posindex = 1;
        }
        else
            posindex = itemPositions[column - 1];

        foodScroll.horizontalNormalizedPosition = posindex;
    }

    public void Close()
    {
        StartCoroutine(waitForClose());
    }

    IEnumerator waitForClose()
    {
        this.GetComponent<Animator>().SetInteger("state", 1);
        MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
    }
}
