/*
 * Sells extra moves during a level for silver, following a chain of StepTable rows. stepId starts
 * at row 1, and BuyStep moves it to that row's m_NextId after each purchase, so price and bonus
 * item can change between purchases while this component lives. A purchase may first turn a random
 * normal piece into a special piece. It then adds 5 moves, refreshes the move counter and closes.
 * Closing without buying opens GameFail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class WBuySteps : BaseWindow {
    public Text[] rqeTexts;
    public Image[] reqImages;
    public GameObject itemsObj;
    public Image itemsImage;
    public Text stepPrice;
    private int stepId = 1;
    protected override void OnShow(params object[] param) {
        // An m_ItemsName of "NULL" marks a row with no bonus item; only other names show itemsObj
        // and load its image.
        stepPrice.text = TSingleton<TableDB>.Singleton.StepTable[stepId].m_PriceCount.ToString();
        itemsObj.gameObject.SetActive(false);
        if (TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsName != "NULL")
        {
            itemsObj.gameObject.SetActive(true);
            itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsImage);
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnClose();
        }
    }
    /// <summary>
    /// Counts purchases made through this window and is sent with each statistics event, so the
    /// third purchase reports 3.
    /// </summary>
    private int buyCount;

    public void BuyStep() {
        if (GameRecord.User.silver >= TSingleton<TableDB>.Singleton.StepTable[stepId].m_PriceCount)
        {
            if(TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsName != "NULL")
            {
                CreateBomb(TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsName);
            }
            GameRecord.User.silver -= TSingleton<TableDB>.Singleton.StepTable[stepId].m_PriceCount;
            stepId = TSingleton<TableDB>.Singleton.StepTable[stepId].m_NextId;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            // Adds 5 moves, then rewrites the game panel text from getStep so it shows the new
            // total.
            GridManager.Instance().targetManager.addStepCallback(5);
            GamePanelControl.instance.BuShuText.text = GridManager.instance.targetManager.getStep().ToString();
            StartCoroutine(waitForBuy());
            buyCount++;
            Dictionary<StatEventParam, string> dic = new Dictionary<StatEventParam, string>();
            dic.Add(StatEventParam.Level, TSingleton<TableDB>.Singleton.GoodsTable[1006].m_StatisticsId.ToString());
            StatManager.instance.Event(StatEvent.InLevel, dic, buyCount);
        }
        else
        {
            TSingleton<UIManager>.Singleton.ShowWindow("Shop", new UnityEngine.Object[0], UILayer.Popup, null);
            TSingleton<GoodsManager>.Singleton.TiShiType = 3;
            TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", new UnityEngine.Object[0], UILayer.Popup, null);
        }
    }
    void CreateBomb(string name)
    {
        List<BasePiece> curCanClickPieces = GridManager.Instance().GetNormalPieceList();
        if (curCanClickPieces.Count > 0)
        {
            BasePiece randomPiece = curCanClickPieces[ToolsFunctions.GetRandom(0, curCanClickPieces.Count)];
            MakeSpecialPiece(randomPiece.x, randomPiece.y, name);
        }
    }
    private BasePiece MakeSpecialPiece(int x, int y, string name)
    { 
        Grid curGrid = GridManager.Instance().m_grids[x, y];
        BasePiece specialpiece = null;

        // If the cell has no piece, nothing is replaced and null is returned. Otherwise the top
        // piece's object goes back to the pool and a special piece of the given name is created at
        // the same cell. The cell's new top piece is then returned.
        if (curGrid.getHighestPiece() != null)
        {
            specialpiece = curGrid.getHighestPiece();
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(specialpiece.m_piece, PREFAB_TYPE.PIECE);
            SpecialPiece.createSpecialPiece(new Vector2(x, y), null, name);
            specialpiece = curGrid.getHighestPiece();
        }
        return specialpiece;
    }
    IEnumerator waitForBuy() {
        GetComponent<Animator>().SetInteger("state", 1);
        yield return new WaitForSeconds(0.33f);
        OnDestroy();
        GamePanelControl.instance.bgMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// OnDestroy is called first, then the closing animation state is set, and GameFail appears
    /// 0.33 seconds later.
    /// </summary>
    public void OnClose()
    {
        OnDestroy();
        GetComponent<Animator>().SetInteger("state", 1);
        StartCoroutine(waitClose());
    }
    IEnumerator waitClose() {
        yield return new WaitForSeconds(0.33f);
        TSingleton<UIManager>.Singleton.ShowWindow("GameFail", new UnityEngine.Object[0], UILayer.Popup, null);
    }

     public void Target() {
        // Fills one text and image slot per target, in dictionary order. Targets beyond
        // rqeTexts.Length are skipped, and slots without a matching target keep their old
        // contents.
        int i = 0;
        foreach (var targetitem in GridManager.instance.targetManager.targetsDic) {
            if (i < rqeTexts.Length) {
                rqeTexts[i].text = targetitem.Value.targetVal.ToString();
                reqImages[i].gameObject.SetActive(true);
                reqImages[i].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(targetitem.Key);
            }
            i++;
        }
    }
}
