/*
 * Shows a boost offer popup for one of three boosts (starter pack, dog pack, tap damage) and lets
 * the player buy it, claim it once for free, or earn it by watching a reward video. Init must run
 * first: it resets the daily video count when the saved day changes, loads that count, picks which
 * view to show, and lays out the buy, free and trial buttons. The free claim and the video
 * callback both grant the boost through BoostManager and close the popup. In tutorial mode the buy
 * button and closing are blocked until the free reward clears the mode.
 */
using System;
using UnityEngine;

public class PopupTrial : MonoBehaviour
{
	public GameObject starterView;

	public GameObject dogView;

	public GameObject gunView;

	public GameObject btBuy;

	public GameObject btTrial;

	public GameObject btFree;

	private BtBoostTrial.BOOST_TYPE boostType;

	/// <summary>
	/// Static, so the daily count of rewarded gun videos is shared by every instance; it is
	/// reloaded from prefs in Init.
	/// </summary>
	private static int boostTimeGun = 0;

	private static int boostTimeDog = 0;

	private bool isTut;

	private Transform handMap;

	/// <summary>
	/// Overwritten in each Init; the trial button shows only while the day's count is below this.
	/// </summary>
	private int ADS_TIME_MAX = 4;

	private int ADS_TIME_REMAIN = 43200;

	private int GetSaveDay(BtBoostTrial.BOOST_TYPE pType)
	{
		return Constant.GetIntPref("saveAdsDay" + pType, -1);
	}

	private void GetBoostTime(BtBoostTrial.BOOST_TYPE pType)
	{
		if (pType == BtBoostTrial.BOOST_TYPE.DOG)
		{
			boostTimeDog = Constant.GetIntPref("BoostTimeDog", 0);
		}
		else if (pType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
		{
			boostTimeGun = Constant.GetIntPref("BoostTimeGun", 0);
		}
	}

	private void AddBoostTime(BtBoostTrial.BOOST_TYPE pType)
	{
		// Only dog and tap damage are counted; the starter type changes nothing.
		if (pType == BtBoostTrial.BOOST_TYPE.DOG)
		{
			boostTimeDog++;
			Constant.SetIntPref("BoostTimeDog", boostTimeDog);
		}
		else if (pType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
		{
			boostTimeGun++;
			Constant.SetIntPref("BoostTimeGun", boostTimeGun);
		}
	}

	/// <summary>
	/// Only the day of the month (1–31) is stored and compared. For example, saved 5 and today 6
	/// zero that type's count and store 6.
	/// </summary>
	private void CheckDay(BtBoostTrial.BOOST_TYPE pType)
	{
		int intPref = GetSaveDay(pType);
		int day = DateTime.Now.Day;
		if (intPref != day)
		{
			if (pType == BtBoostTrial.BOOST_TYPE.DOG)
			{
				boostTimeDog = 0;
				Constant.SetIntPref("BoostTimeDog", 0);
			}
			else if (pType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
			{
				boostTimeGun = 0;
				Constant.SetIntPref("BoostTimeGun", 0);
			}
			Constant.SetIntPref("saveAdsDay" + pType, day);
		}
	}

	public void OnStarterClick()
	{
		Init(BtBoostTrial.BOOST_TYPE.STARTER);
		ObdetecControl.LogEvent("Click on the police button", "214000");
	}

	public void OnDogClick()
	{
		Init(BtBoostTrial.BOOST_TYPE.DOG);
		ObdetecControl.LogEvent("Click the Dogs button", "215000");
	}

	public void OnGunClick()
	{
		Init(BtBoostTrial.BOOST_TYPE.TAP_DAMAGE);
		ObdetecControl.LogEvent("Click the Mini gun button", "216000");
	}

	public void OnGunClickFree()
	{
		Init(BtBoostTrial.BOOST_TYPE.TAP_DAMAGE, true);
	}

	public void Init(BtBoostTrial.BOOST_TYPE pType, bool tmpFree = false)
	{
		isTut = tmpFree;
		// CheckDay must come before GetBoostTime so the count read back is the reset value on a
		// new day.
		CheckDay(pType);
		GetBoostTime(pType);
		// Both dog and tap damage read their limit from the dog ad position.
		ADS_TIME_MAX = DALVEREX_BaseGameData.TypeADSPosition.TRY_DOG.GetLimitedAdsUse();
		boostType = pType;
		// All three views are hidden first so only the view chosen below stays visible when the
		// popup is reused.
		base.gameObject.SetActive(true);
		starterView.SetActive(false);
		dogView.SetActive(false);
		gunView.SetActive(false);
		// Stays false until the free claim for this type is used in OnFreeClick.
		bool boolPref = Constant.GetBoolPref("free_" + pType, false);
		switch (pType)
		{
		case BtBoostTrial.BOOST_TYPE.TAP_DAMAGE:
			gunView.SetActive(true);
			btFree.gameObject.SetActive(!boolPref);
			// Unclaimed: free shows and trial hides, and buy moves to x=120 so the two sit side by
			// side. Claimed with a ready ad and count below the limit: trial takes the free slot.
			// Otherwise buy is centred at x=0.
			if (!boolPref)
			{
				btTrial.gameObject.SetActive(false);
				btBuy.transform.localPosition = new Vector3(120f, btBuy.transform.localPosition.y, 0f);
			}
			else if (boostTimeGun < ADS_TIME_MAX && AdManager.IsReady())
			{
				btBuy.transform.localPosition = new Vector3(120f, btBuy.transform.localPosition.y, 0f);
				btTrial.gameObject.SetActive(true);
			}
			else
			{
				btBuy.transform.localPosition = new Vector3(0f, btBuy.transform.localPosition.y, 0f);
				btTrial.gameObject.SetActive(false);
			}
			ObdetecControl.LogEvent("Dogs Package reward interface impressions", "210601");
			break;
		case BtBoostTrial.BOOST_TYPE.DOG:
			dogView.SetActive(true);
			btFree.gameObject.SetActive(!boolPref);
			if (!boolPref)
			{
				btTrial.gameObject.SetActive(false);
				btBuy.transform.localPosition = new Vector3(120f, btBuy.transform.localPosition.y, 0f);
			}
			else if (boostTimeDog < ADS_TIME_MAX && AdManager.IsReady())
			{
				btBuy.transform.localPosition = new Vector3(120f, btBuy.transform.localPosition.y, 0f);
				btTrial.gameObject.SetActive(true);
			}
			else
			{
				btBuy.transform.localPosition = new Vector3(0f, btBuy.transform.localPosition.y, 0f);
				btTrial.gameObject.SetActive(false);
			}
			ObdetecControl.LogEvent("Dogs Package reward interface impressions", "210501");
			break;
		case BtBoostTrial.BOOST_TYPE.STARTER:
			starterView.SetActive(true);
			btBuy.transform.localPosition = new Vector3(0f, btBuy.transform.localPosition.y, 0f);
			btTrial.gameObject.SetActive(false);
			btFree.gameObject.SetActive(false);
			break;
		}
		GameManager.instance.SetPopup(base.gameObject);
		SoundManager.PlaySound("popup");
		// The pointer hand is spawned only once under the free button; keeping handMap stops a
		// reopen from adding another. It is turned -180° about z.
		if (isTut && !boolPref && handMap == null)
		{
			handMap = MyPool.SpawnObj("UI", "handmap", btFree.transform);
			handMap.localPosition = Vector3.zero;
			handMap.localEulerAngles = Vector3.forward * -180f;
		}
	}

	public void OnBuyClick()
	{
		// Buying is ignored during the tutorial, so the free button is the only way on.
		if (!isTut)
		{
			if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
			{
				dogView.GetComponent<ShopItem>().OnClick();
			}
			else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
			{
				gunView.GetComponent<ShopItem>().OnClick();
			}
			else if (boostType == BtBoostTrial.BOOST_TYPE.STARTER)
			{
				starterView.GetComponent<ShopItem>().OnClick();
			}
		}
	}

	public void OnFreeClick()
	{
		// The flag is saved before the reward is granted, so the next Init hides the free button
		// for this type.
		Constant.SetBoolPref("free_" + boostType, true);
		OnFreeReward();
	}

	public void OnTrialClick()
	{
		// The request is reported with the ad state before the check below, whether or not a video
		// can play. The starter type plays nothing.
		if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
		{
			ObdetecSDK.OnRewardRequest("Dogspackage", AdManager.IsReady());
		}
		else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
		{
			ObdetecSDK.OnRewardRequest("miniGun", AdManager.IsReady());
		}
		if (AdManager.IsReady())
		{
			if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
			{
				// OnDoneVideo runs as the completion callback and grants the reward.
				AdManager.ShowRewardVideo(OnDoneVideo, null, "try_dog", "Dogspackage");
				ObdetecControl.LogEvent("Dogs Package reward video is ready", "210502");
				ObdetecControl.LogEvent("Dogs Package reward video play button click", "210504");
				ObdetecControl.LogEvent("Dogs Package reward video show", "210505");
			}
			else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
			{
				AdManager.ShowRewardVideo(OnDoneVideo, null, "try_gun", "miniGun");
				ObdetecControl.LogEvent("Mini Gun reward video is ready", "210602");
				ObdetecControl.LogEvent("Mini Gun reward video play button click", "210604");
				ObdetecControl.LogEvent("Mini Gun reward video show", "210605");
			}
		}
		else if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
		{
			ObdetecControl.LogEvent("Dogs Package reward video not ready", "210503");
		}
		else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
		{
			ObdetecControl.LogEvent("Mini Gun reward video not ready", "210603");
		}
	}

	private void OnDoneVideo()
	{
		if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
		{
			// Raising the saved daily count is what hides the trial button once ADS_TIME_MAX is
			// reached on a later Init.
			AddBoostTime(BtBoostTrial.BOOST_TYPE.DOG);
			BoostManager._instance.AddBoost(BoostManager.BoostType.DOG);
			OnBack();
			ObdetecControl.LogEvent("Dogs Package reward video rewarded", "210506");
		}
		else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
		{
			AddBoostTime(BtBoostTrial.BOOST_TYPE.TAP_DAMAGE);
			// The tap damage popup grants the AUTO_TAP boost.
			BoostManager._instance.AddBoost(BoostManager.BoostType.AUTO_TAP);
			OnBack();
			ObdetecControl.LogEvent("Mini Gun reward video rewarded", "210606");
		}
	}

	private void OnFreeReward()
	{
		// The tutorial flag is cleared before OnBack below, so the popup can close on this path.
		if (isTut)
		{
			GameManager.instance.StartMonsterEvent();
			GameManager.instance.MoveToMonsterFight();
			isTut = false;
		}
		if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
		{
			AddBoostTime(BtBoostTrial.BOOST_TYPE.DOG);
			BoostManager._instance.AddBoost(BoostManager.BoostType.DOG);
			OnBack();
		}
		else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
		{
			AddBoostTime(BtBoostTrial.BOOST_TYPE.TAP_DAMAGE);
			BoostManager._instance.AddBoost(BoostManager.BoostType.AUTO_TAP);
			OnBack();
		}
	}

	public void OnBack()
	{
		// While the tutorial flag is set the popup stays open and registered.
		if (!isTut)
		{
			base.gameObject.SetActive(false);
			GameManager.instance.RemovePopup(base.gameObject);
		}
	}
}
