/*
 * Shows the upgrade popup for one room. Init fills the text fields with the room's current
 * figures, the next level's gains and the price, sizes two star bars, then shows the popup and
 * registers it with GameManager. OnUpgrade passes the upgrade to the stored controller and closes
 * the popup, so Init must run first to set the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPromote : MonoBehaviour {
	public Text cellTitle;

	public Text cellPrisoner;

	public Text cellPrisonerBunos;

	public Text cellProduction;

	public Text cellProductionBonus;

	public Text textLevel;

	public Text textPrice;

	public Image tileStar;

	public Image tileStarUpgrade;

	private RoomController controller;

	public void Init(RoomController controller, double price) {
		this.controller = controller;
		int upgradeTime = controller.GetUpgradeTime();
		int nextLevel = upgradeTime + 1;
		// Integer division gives one star per 100 upgrades; for example, upgradeTime 250 gives 2
		// stars, so the bars are 42 and 63 units wide.
		int starCount = upgradeTime / 100;
		if(starCount < 5) {
			tileStar.rectTransform.sizeDelta = new Vector2((float)(21 * starCount), 23f);
			tileStarUpgrade.rectTransform.sizeDelta = new Vector2((float)(21 * (starCount + 1)), 23f);
		} else {
			// From five stars on, the current bar stays at five stars (21 × 5 = 105) and the
			// upgrade bar shrinks to zero width.
			tileStar.rectTransform.sizeDelta = new Vector2(105f, 23f);
			tileStarUpgrade.rectTransform.sizeDelta = new Vector2(0f, 23f);
		}
		string text = CustomLocalization.Get("mine") + " " + (GameManager.CurrentMineIndex + 1) + " - " + CustomLocalization.Get("cell") + " " + (controller.index - Constant.START_ROOM[GameManager.CurrentMineIndex] + 1);
		cellTitle.text = text;
		textLevel.text = "Level " + nextLevel;
		cellPrisoner.text = Constant.ToDoubleString(controller.GetPrisoner());
		cellPrisonerBunos.text = "+" + Constant.ToDoubleString(DALVEREX_FormulaSystem.ResetSystemGeneratorTotalPrisoner(controller.index, nextLevel) - (double)controller.GetPrisoner());
		int bonusPercent = (int)DALVEREX_BaseGameDataMethodExtension.GetPercentageBonusUpgrade(controller.index, upgradeTime, nextLevel);
		float multiValue = controller.GetMultiValue();
		cellProduction.text = Constant.ToDoubleString(controller.GetCurrentProduction()) + "/s";
		cellProductionBonus.text = "+" + bonusPercent + "%";
		textPrice.text = Constant.ToDoubleString(price);
		base.gameObject.SetActive(true);
		GameManager.instance.SetPopup(base.gameObject);
	}

	public void OnUpgrade() {
		controller.OnUpgradeRoom1();
		Deactive();
	}

	public void Deactive() {
		base.gameObject.SetActive(false);
		GameManager.instance.RemovePopup(base.gameObject);
	}
}
