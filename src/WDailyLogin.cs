/*
 * Shows the daily sign-in window and hands out the reward for the sign-in day held in
 * GameRecord.User.OnDay. OnInited masks the days not yet claimed and fills the reward labels from
 * ActivityTable, and OnShow loads the row for the current day into activity. GetReward flies
 * today's tile to the spinning texiaoImage and starts waitForReward, which fills the gold and item
 * panels a second later and reports each bonus to StatManager. Close then runs waitTime, which
 * flies the icons to the main panel, credits the user record, advances OnDay, saves and closes the
 * window. Both coroutines read the activity row and bonusRoll, so on day 7 the reward shown is the
 * one credited only if waitForReward has run before Close.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using ClientCore;

public class WDailyLogin : BaseWindow {

	/// <summary>
	/// Holds the ActivityTable row for the current day; it is a freshly constructed row until
	/// OnShow replaces it.
	/// </summary>
	ClientCore.TableActivity activity = new ClientCore.TableActivity();//签到信息表

	public Text FirstRewardText;
	public Text SecondRewardText;
	public Text FourRewardText;
	public Text FiveRewardText;

	/// <summary>
	/// Index i belongs to day i+1, the same mapping rewardAni uses with OnDay-1.
	/// </summary>
	public Image[] maskImage;//前六天遮罩（替换签到图片）
	public GameObject objReward;//领取奖励图片
	public GameObject[] effect;

	public GameObject jinbiFry;

	public Image rewardFly;

	public Animator[] rewardAni;//领取动画

	bool isShowAni = true;
	bool isDailyEnd = true;

	protected override void OnCreated ()
	{
		base.OnCreated();
	}

	protected override void OnInited ()
	{
		base.OnInited();
		InitImage();
	}

	protected override void OnShow (params object[] param)
	{
		isTexiaoRotate = false;
		// ActivityTable is keyed by the day number itself, so OnDay selects the row directly; the
		// day-7 branches further down show that 7 is one of its keys.
		activity = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.ActivityTable[GameRecord.User.OnDay];
	}

	//初始化UI
	void InitImage(){
		// Example: with OnDay 3, masks 0 and 1 (days 1 and 2) are hidden, mask 2 (today) is left
		// as it is, and masks 3 onward are shown. GetReward hides today's mask when the reward is
		// taken.
		for (int i = 0; i < maskImage.Length; i++) {
			if(i!=GameRecord.User.OnDay-1){
				if(i<GameRecord.User.OnDay-1){
					maskImage[i].gameObject.SetActive(false);
				}else{
					maskImage[i].gameObject.SetActive(true);	
				}
			}
		}
		for (int i = 0; i < effect.Length; i++) {
			effect[i].gameObject.SetActive(false);
		}
		// These labels read fixed rows rather than the current day: gold for days 1 and 4, ZhaDan
		// for day 2 and CaiHong for day 5.
		FirstRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[1].m_GoldAward.ToString();
		SecondRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[2].m_ZhaDanAward.ToString();
		FourRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[4].m_GoldAward.ToString();
		FiveRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[5].m_CaiHongAward.ToString();
	}

	IEnumerator waitAni(int id){
		rewardAni[id].enabled = true;
		rewardAni[id].SetBool("isPlay",true);
		yield return new WaitForSeconds(1f);
		rewardAni[id].SetBool("isPlay",false);
		yield return new WaitForSeconds(1f);
		isShowAni = true;
	}

	//---------领取奖励----------
	bool isTexiaoRotate;
	public Image texiaoImage;
	int bonusRoll = 0;
	//---------领取奖励----------

	void Update(){
		if(isTexiaoRotate){
			// Turns the image by 1.5 degrees about the negative z axis on every frame, so the
			// speed depends on the frame rate.
			texiaoImage.transform.Rotate(Vector3.back*1.5f);
		}
	}

	public GameObject content;
	public RectTransform GoldGroup;
	public Image GoldImage;
	public Text GoldText;
	public RectTransform ItemsGroup;
	public GameObject[] ItemsObj;
	public Image[] ItemsImage;
	public Text[] ItemsText;

	public void GetReward(){
		isDailyEnd = false;
		// OnDay-1 indexes both maskImage and rewardAni, so OnDay must lie between 1 and the length
		// of those arrays.
		maskImage[GameRecord.User.OnDay-1].gameObject.SetActive(false);
		// Reparenting the tile to the window and moving it to the last sibling makes it draw above
		// the other tiles while it flies.
		rewardAni[GameRecord.User.OnDay-1].transform.SetParent(transform);
		rewardAni[GameRecord.User.OnDay-1].transform.SetAsLastSibling();
		Fly (rewardAni[GameRecord.User.OnDay-1].gameObject, rewardAni[GameRecord.User.OnDay-1].transform.position, texiaoImage.transform.position);
		// Fly lasts 0.8 seconds and waitForReward waits 1 second, so the tile has arrived before
		// it is hidden.
		StartCoroutine(waitForReward());
	}

	IEnumerator waitForReward(){
		yield return new WaitForSeconds(1f);
		rewardAni[GameRecord.User.OnDay-1].gameObject.SetActive(false);
		isTexiaoRotate = true;
		texiaoImage.gameObject.SetActive(true);
		// Row 1 of RewardImageTable supplies the sprite name for every reward kind.
		TableRewardImage rewardTable = TSingleton<TableDB>.Singleton.RewardImageTable[1];
		// This only shows the rewards and reports them to StatManager; the user record is credited
		// in waitTime. Each positive field turns on its slot: 0 ChuiZi, 1 ZhaDan, 2 CaiHong, 3
		// ZhaYao, 4 infinite strength. rewardFly keeps the sprite of the last positive field in
		// that order.
		if(GameRecord.User.OnDay!=7){
			if(activity.m_GoldAward>0){
				GoldGroup.gameObject.SetActive(true);
				GoldImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardGold);
				GoldImage.gameObject.SetActive(true);
				GoldText.text = activity.m_GoldAward.ToString();
				StatManager.instance.Bonus(activity.m_GoldAward, StatBonusSource.DailyLogin);
			}
			if(activity.m_ChuiZiAward>0){
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj[0].SetActive(true);
				ItemsImage[0].sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardHammer);
				ItemsText[0].text = activity.m_ChuiZiAward.ToString();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardHammer);
				// Each item kind is reported under the m_StatisticsId of a fixed GoodsTable row:
				// 1004 for ChuiZi, 1003 for ZhaDan, 1001 for CaiHong, 1002 for ZhaYao and 1007 for
				// infinite strength.
				StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), activity.m_ChuiZiAward,0 ,StatBonusSource.DailyLogin);
			}
			if(activity.m_ZhaDanAward>0){
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj[1].SetActive(true);
				ItemsImage[1].sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardBomb);
				ItemsText[1].text = activity.m_ZhaDanAward.ToString();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardBomb);
				StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), activity.m_ZhaDanAward, 0, StatBonusSource.DailyLogin);
			}
			if(activity.m_CaiHongAward>0){
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj[2].SetActive(true);
				ItemsImage[2].sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardRainbow);
				ItemsText[2].text = activity.m_CaiHongAward.ToString();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardRainbow);
				StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), activity.m_CaiHongAward, 0, StatBonusSource.DailyLogin);
			}
			if(activity.m_ZhaYaoAward>0){
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj[3].SetActive(true);
				ItemsImage[3].sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardSalute);
				ItemsText[3].text = activity.m_ZhaYaoAward.ToString();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardSalute);
				StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), activity.m_ZhaYaoAward, 0, StatBonusSource.DailyLogin);
			}
			if(activity.m_InfiniteStrength>0){
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj[4].SetActive(true);
				ItemsImage[4].sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardInfiniteStrength);
				// Infinite strength is a number of minutes, so the label gets a "min" suffix.
				ItemsText[4].text = activity.m_InfiniteStrength + "min";
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardInfiniteStrength);
				StatManager.instance.Bonus(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1007].m_StatisticsId.ToString(), activity.m_InfiniteStrength, 0, StatBonusSource.DailyLogin);
			}
		}
		// Day 7 always gives gold, then one bonus: Random.Range(1, 11) returns 1 to 10, so bonusRoll >=
		// 3 gives the hammer 8 times in 10 and infinite stamina 2 times in 10.
		if (GameRecord.User.OnDay == 7) {
			// bonusRoll is kept in a field because waitTime reads it later to credit the same bonus that
			// was shown here.
			bonusRoll = Random.Range (1, 11);
			if(activity.m_GoldAward>0){
				GoldGroup.gameObject.SetActive(true);
				GoldImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardGold);
				GoldImage.gameObject.SetActive(true);
				GoldText.text = activity.m_GoldAward.ToString();
				StatManager.instance.Bonus(activity.m_GoldAward, StatBonusSource.DailyLogin);
			}
			if(bonusRoll >= 3){
				if(activity.m_ChuiZiAward>0){
					ItemsGroup.gameObject.SetActive(true);
					ItemsObj[0].SetActive(true);
					ItemsImage[0].sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardHammer);
					ItemsText[0].text = activity.m_ChuiZiAward.ToString();
					rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardHammer);
					StatManager.instance.Bonus(TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), activity.m_ChuiZiAward, 0 ,StatBonusSource.DailyLogin);
				}
			}else{
				if(activity.m_InfiniteStrength>0){
					ItemsGroup.gameObject.SetActive(true);
					ItemsObj[4].SetActive(true);
					ItemsImage[4].sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardInfiniteStrength);
					ItemsText[4].text = activity.m_InfiniteStrength + "min";
					rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite(rewardTable.m_RewardInfiniteStrength);
					StatManager.instance.Bonus(ClientCore.TSingleton<ClientCore.TableDB>.Singleton.GoodsTable[1007].m_StatisticsId.ToString(), activity.m_InfiniteStrength, 0 ,StatBonusSource.DailyLogin);
				}
			}
		}
		// Hides the sign-in grid and shows the reward panel, whose Button and Animator are used
		// later by Close and waitTime.
		content.SetActive(false);
		objReward.SetActive(true);
	}

	IEnumerator waitTime(){
		objReward.GetComponent<Animator>().SetBool("isFly",true);
		yield return new WaitForSeconds(0.25f);
		// When there is gold, five pooled E_Gold_Fly effects are spawned 0.05 seconds apart and
		// flown to the main panel's gold icon. The same guard protects the despawn loop, so the
		// array is only read after it has been filled.
		GameObject[] gold = new GameObject[5];
		if(activity.m_GoldAward>0){//显示金币动画
			GoldImage.enabled = false;
			GoldText.enabled = false;
			for(int i=0;i<5;i++){
				gold[i] = ClientCore.TSingleton<ClientCore.PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly", ClientCore.PREFAB_TYPE.EFFECT, 1);
				gold[i].transform.position = GoldImage.transform.position;
				Fly(gold[i].gameObject, gold[i].transform.position, MainPanelControl.instance.GoldImage.transform.position);
				yield return new WaitForSeconds(0.05f);
			}
		}
		if(activity.m_ChuiZiAward>0||activity.m_ZhaDanAward>0||activity.m_CaiHongAward>0||activity.m_ZhaYaoAward>0||activity.m_InfiniteStrength>0){
			for(int i = 0;i<ItemsObj.Length;i++){
				ItemsObj[i].gameObject.SetActive(false);
			}
			rewardFly.gameObject.SetActive(true);
			// The item icon always starts from slot 1's position, whichever item it shows.
			rewardFly.transform.position = ItemsObj[1].transform.position;
			Fly(rewardFly.gameObject, rewardFly.transform.position, MainPanelControl.instance.StartImage.transform.position);
		}
		yield return new WaitForSeconds(1f);
		jinbiFry.SetActive(false);	
		rewardFly.gameObject.SetActive(false);
		if(activity.m_GoldAward>0){
			for(int i=0;i<5;i++){
				ClientCore.TSingleton<ClientCore.PrefabPoolManager>.Singleton.DespawnObject(gold[i], ClientCore.PREFAB_TYPE.EFFECT);
			}
		}
		if(activity.m_GoldAward>0){//领取完毕最终动画
			MainPanelControl.instance.GoldImage.GetComponent<Animator>().SetBool("isGet",true);
		}
		if(activity.m_ChuiZiAward>0||activity.m_ZhaDanAward>0||activity.m_CaiHongAward>0||activity.m_ZhaYaoAward>0||activity.m_InfiniteStrength>0){
			MainPanelControl.instance.StartImage.GetComponent<Animator>().SetBool("isGet",true);
		}
		// Days other than 7 credit every field; m_InfiniteStrength minutes extend a running
		// infinite stamina or start one from now.
		if(GameRecord.User.OnDay!=7){
			// Every field is added even when it is zero, so a zero has no effect.
			GameRecord.User.silver += activity.m_GoldAward;
			GameRecord.User.itemChuiziCount += activity.m_ChuiZiAward;
			GameRecord.User.itemZhaDanCount += activity.m_ZhaDanAward;
			GameRecord.User.itemCaihongCount += activity.m_CaiHongAward;
			GameRecord.User.itemZhaYaoCount += activity.m_ZhaYaoAward;
			if(activity.m_InfiniteStrength>0){
				if(Stamina.instance.staminaIsInfinite){
					// myTime is kept as a string and parsed back. Example: a myTime of 10:00 and
					// an award of 30 minutes gives 10:30; with no infinite stamina running it
					// becomes now plus 30 minutes, and the flag is set.
					GameRecord.User.myTime = System.DateTime.Parse(GameRecord.User.myTime).AddMinutes(activity.m_InfiniteStrength).ToString();
				}else{
					GameRecord.User.myTime = System.DateTime.Now.AddMinutes(activity.m_InfiniteStrength).ToString();
					GameRecord.User.staminaIsInfinite = 1;
				}
			}
		}
		// Day 7 credits the gold plus either the ChuiZi award or a fixed 60 minutes of infinite
		// stamina, chosen by the bonusRoll stored in waitForReward.
		if(GameRecord.User.OnDay == 7){
			StatManager.instance.FirstEvent(StatEvent.SignIn_SevenDay);
			if(bonusRoll >= 3){
				GameRecord.User.silver += activity.m_GoldAward;
				GameRecord.User.itemChuiziCount += activity.m_ChuiZiAward;
			}else{
				GameRecord.User.silver += activity.m_GoldAward;
				if(Stamina.instance.staminaIsInfinite){
					GameRecord.User.myTime = System.DateTime.Parse(GameRecord.User.myTime).AddMinutes(60d).ToString();
				}else{
					GameRecord.User.myTime = System.DateTime.Now.AddMinutes(60d).ToString();
					GameRecord.User.staminaIsInfinite = 1;
				}
			}
		}
		// OnDay is raised before the event is logged, so Day_Count carries the next day: claiming
		// day 3 logs "4".
		GameRecord.User.OnDay++;//天数自增
		Dictionary<StatEventParam, string> signParam = new Dictionary<StatEventParam, string>();
		signParam.Add(StatEventParam.Day_Count, GameRecord.User.OnDay.ToString());
		StatManager.instance.Event(StatEvent.SignIn_Day, signParam);
		// Records the claim time and clears IsGetReward before SaveUser(true) writes the record.
		PlayerData.instance.LastDayTime = SystemTime.instance.GetNowTime();
		PlayerData.instance.IsGetReward = false;
		ClientCore.TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);
		objReward.SetActive(false);
		GetComponent<Animator>().SetInteger("state",1);
		MainPanelControl.instance.MaskImage.gameObject.SetActive(false);
		MainPanelControl.instance.DesActiveHit();
		// The one-second wait lets the state-1 close animation play before OnDestroy.
		yield return new WaitForSeconds(1f);
		OnDestroy();
	}

	//奖励动画结束
	public void Close(){
		// Turning off the button keeps a second tap from starting another waitTime that would
		// credit the reward twice.
		objReward.GetComponent<Button>().enabled = false;
		isTexiaoRotate = false;
		texiaoImage.gameObject.SetActive(false);
		StartCoroutine(waitTime());
	}

	/// <summary>
	/// Builds a four-point LTBezierPath: the start, two points gapoffest below the start height
	/// (first at the target's x, then at the start's x, both with z set to 0) and the target.
	/// Example: from (0,0) to (5,10) with a gapoffest of 2 gives (0,0), (5,-2), (0,-2), (5,10). The
	/// object moves along it in 0.8 seconds with easeInQuad.
	/// </summary>
	void Fly(GameObject obj, Vector3 from, Vector3 to) {
		Vector3 middle1 = new Vector3(to.x, from.y - ClientCore.Constants.gapoffest, 0);
		Vector3 middle2 = new Vector3(from.x, from.y - ClientCore.Constants.gapoffest, 0);
		Vector3[] path = new Vector3[]{from, middle1, middle2, to};
		LTBezierPath ltPath = new LTBezierPath(path);
		float time = 0.8f;
		LeanTween.move(obj, ltPath.pts, time).setEase(LeanTweenType.easeInQuad);
	}
}
