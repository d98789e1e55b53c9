/*
 * Shows a popup confirming a shop purchase. Init activates it, grows the model holder from zero to
 * scale 200 over half a second, spawns the 3D model for the bought pack from the "GamePool" pool
 * under that holder, and writes a localized congratulation text. The spawned model is kept in obj
 * so that OnClose can restore its renderer's sorting and return it to the pool. Init must
 * therefore run before OnClose, and OnClose handles only the model from the latest Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPurchaseComplete : MonoBehaviour {
	public Transform			modelView;
	public Text					textDes;

	/// <summary>
	/// Model spawned by the latest Init; OnClose reads it to reset sorting and despawn it.
	/// </summary>
	private Transform			obj;
	
	public void Init (ShopItem.ItemType pType) {
		gameObject.SetActive (true);
		modelView.localScale = Vector3.zero;
		// The scale is set to zero just before, so the tween animates the holder from nothing up
		// to 200 on each axis over 0.5 seconds; each model's own scale below is relative to this.
		LeanTween.scale (modelView.gameObject, new Vector3 (200.0f, 200.0f, 200.0f), 0.5f);
		switch (pType) {
			case ShopItem.ItemType.DOG_PACK:
				obj = MyPool.SpawnObj ("GamePool", "DogModel", modelView);
				obj.localPosition = Vector3.zero;
				obj.localEulerAngles = Vector3.zero;
				obj.localScale = Vector3.one;
				// The heading is wrapped in a rich-text size tag, so the congratulation line shows
				// at size 35 above the pack-specific line, giving "<size=35>heading</size>\nline".
				textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_dog");
				break;
			case ShopItem.ItemType.START_PACK:
				obj = MyPool.SpawnObj ("GamePool", "ModelCaptain", modelView);
				obj.localPosition = Vector3.zero;
				obj.localEulerAngles = Vector3.zero;
				// Relative to the holder's scale of 200, the captain and thunder models use 0.8,
				// the girl models 0.4 and the dog 1.0.
				obj.localScale = Vector3.one * 0.8f;
				textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_captain");
				break;
			case ShopItem.ItemType.ADVANCE_PACK:
				obj = MyPool.SpawnObj ("GamePool", "ModelThunder", modelView);
				obj.localPosition = Vector3.zero;
				obj.localEulerAngles = Vector3.zero;
				obj.localScale = Vector3.one * 0.8f;
				textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_black");
				break;
			case ShopItem.ItemType.GIRL_PACK1:
				obj = MyPool.SpawnObj ("GamePool", "ModelGirl1", modelView);
				obj.localPosition = Vector3.zero;
				obj.localEulerAngles = Vector3.zero;
				obj.localScale = Vector3.one * 0.4f;
				textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_jen");
				break;
			case ShopItem.ItemType.GIRL_PACK2:
				obj = MyPool.SpawnObj ("GamePool", "ModelGirl2", modelView);
				obj.localPosition = Vector3.zero;
				obj.localEulerAngles = Vector3.zero;
				obj.localScale = Vector3.one * 0.4f;
				textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_scar");
				break;
			case ShopItem.ItemType.GIRL_PACK3:
				obj = MyPool.SpawnObj ("GamePool", "ModelGirl3", modelView);
				obj.localPosition = Vector3.zero;
				obj.localEulerAngles = Vector3.zero;
				obj.localScale = Vector3.one * 0.4f;
				textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_valentine");
				break;
			case ShopItem.ItemType.AUTO_PACK:
				// The gun model and the "[VALUE]" placeholder in the text both follow
				// GameManager's gunPackLevel; for example, level 2 spawns GunModel2 and the text
				// gets "2".
				if (GameManager.instance.gunPackLevel == 1) {
					obj = MyPool.SpawnObj ("GamePool", "GunModel1", modelView);
					textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_gun").Replace ("[VALUE]", "1");
				} else if (GameManager.instance.gunPackLevel == 2) {
					obj = MyPool.SpawnObj ("GamePool", "GunModel2", modelView);
					textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_gun").Replace ("[VALUE]", "2");
				} else if (GameManager.instance.gunPackLevel == 3) {
					obj = MyPool.SpawnObj ("GamePool", "GunModel3", modelView);
					textDes.text = "<size=35>" + CustomLocalization.Get ("congratulation") + "</size>\n" + CustomLocalization.Get ("get_gun").Replace ("[VALUE]", "3");
				}
				// Unlike the other packs, the gun is offset by (-0.5, 0.7, 0) inside the holder
				// and scaled to 0.7.
				obj.localPosition = new Vector3 (-0.5f,0.7f,0.0f);
				obj.localEulerAngles = Vector3.zero;
				obj.localScale = Vector3.one * 0.7f;
				break;
		}

		// Moving the mesh to the "UI" sorting layer at order 3 draws it over the popup; both lines
		// expect the spawned model to carry a MeshRenderer.
		obj.GetComponent<MeshRenderer> ().sortingLayerName = "UI";
		obj.GetComponent<MeshRenderer> ().sortingOrder = 3;
	}

	public void OnClose() {
		// The renderer is set back to the "Default" layer at order 1 before despawning, so a later
		// spawn of the same pooled object does not draw on the UI layer.
		obj.GetComponent<MeshRenderer> ().sortingLayerName = "Default";
		obj.GetComponent<MeshRenderer> ().sortingOrder = 1;
		MyPool.DespawnObj ("GamePool", obj);
		gameObject.SetActive (false);
	}
}
