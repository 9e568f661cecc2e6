/*
 * Keeps restaurant-profit counters and ids in PlayerPrefs and opens the GetProfits popup, either
 * for a profit payout with a chance of a random item bonus or for the deposit box contents, saving
 * the user record after each. The instance is created on first access.
 */
using UnityEngine;
using ClientCore;

public class ProfitManager
{
	private static ProfitManager _instance;
	public ProfitManager ()
	{
	}
	public static ProfitManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new ProfitManager ();
			}
			return _instance;
		}
	}
	/// <summary>
	/// Each getter returns 0 for a key never written; setters write straight to PlayerPrefs.
	/// </summary>
	public int morningCount
	{
		set
		{
			PlayerPrefs.SetInt ("morningCount",value);
		}
		get
		{
			return PlayerPrefs.HasKey ("morningCount") ? PlayerPrefs.GetInt ("morningCount") : 0;
		}
	}
	public int noonCount
	{
		set
		{
			PlayerPrefs.SetInt ("noonCount",value);
		}
		get
		{
			return PlayerPrefs.HasKey ("noonCount") ? PlayerPrefs.GetInt ("noonCount") : 0;
		}
	}
	public int nightCount
	{
		set
		{

			PlayerPrefs.SetInt ("nightCount",value);
		}
		get
		{
			return PlayerPrefs.HasKey ("nightCount") ? PlayerPrefs.GetInt ("nightCount") : 0;

		}
	}
	public int morningId
	{
		set
		{
			PlayerPrefs.SetInt ("morningId",value);
		}
		get
		{
			return PlayerPrefs.HasKey ("morningId") ? PlayerPrefs.GetInt ("morningId") : 0;
		}
	}
	public int noonId
	{
		set
		{
			PlayerPrefs.SetInt ("noonId",value);
		}
		get
		{
			return PlayerPrefs.HasKey ("noonId") ? PlayerPrefs.GetInt ("noonId") : 0;
		}
	}
	public int nightId
	{
		set
		{

			PlayerPrefs.SetInt ("nightId",value);
		}
		get
		{
			return PlayerPrefs.HasKey ("nightId") ? PlayerPrefs.GetInt ("nightId") : 0;

		}
	}
	public void ShowProfitReward(int profitId,int gold)
	{
		RewardType[] rewardType = new RewardType[]
		{
			RewardType.ZhaDanType,
			RewardType.RainbowType,
			RewardType.ZhaYaoType,
			RewardType.HammerType
		};
		// Integer Random.Range excludes the maximum, so the index is 0 to 3; a type is picked even
		// when no accident occurs.
		int rewardIndex = Random.Range (0, rewardType.Length);
		int itemCount = 0;
		bool isAccident = false;
		TableRestaurantProfit table = TSingleton<TableDB>.Singleton.RestaurantProfitTable [profitId];
		float percent = Random.value;
		// Example: with m_AccidentProbability 0.2 and m_ItemsProbability 0.7, about 20% of payouts
		// are accidents, 14% give one item and 6% give two.
		if (percent <= table.m_AccidentProbability)
		{
			isAccident = true;
			float percent2 = Random.value;
			if(percent2 <= table.m_ItemsProbability)
			{
				itemCount = 1;
			}
			else
			{
				itemCount = 2;
			}
		}

		// The popup parameters are, in order: gold, accident flag, reward type and item count.
		TSingleton<UIManager>.Singleton.ShowWindow("GetProfits",new object[]{gold,isAccident,rewardType[rewardIndex],itemCount},UILayer.Popup);

		TSingleton<GameRecord>.Singleton.SaveUser ();
	}

	public void GetDepositBoxMoney ()
	{
		TSingleton<UIManager>.Singleton.ShowWindow("GetProfits",new object[]{
			GameRecord.User.DepositBoxCount,
			false,
			RewardType.None,
			0
		}, UILayer.Popup);

		// The popup already received the amount before the box is zeroed and saved.
		GameRecord.User.DepositBoxCount = 0;

		TSingleton<GameRecord>.Singleton.SaveUser ();
	}
}
