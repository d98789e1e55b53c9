/*
 * Shows this popup only when the remotely configured version code is above 55, and opens the store
 * page from its button.
 */
using UnityEngine;

public class PopupUpdate : MonoBehaviour
{
	private void Start()
	{
	}

	public void Check()
	{
		if (RemoteConfigController.GetInstance()._VersionCode > 55)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	public void OnBack()
	{
		base.gameObject.SetActive(false);
	}

	public void OnUpdate()
	{
		Application.OpenURL("market://details?id=com.example.prisonclicker");
	}
}
