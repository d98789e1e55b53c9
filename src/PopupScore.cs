/*
 * Shows a leaderboard popup backed by Facebook login and an HTTP score service. Active shows a
 * login view when FacebookManager cannot log in; otherwise it shows the loading view, starts
 * PostScore and begins login. When FacebookManager raises onGetPlayerData, PostScore sends the
 * player's id, name and score. On success, GetScore fetches the board, and ReadData fills reusable
 * ScoreItem rows and the player's own row before the score view replaces the loading view. Event
 * handlers are added in OnEnable and removed in OnDisable and OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

public class PopupScore : MonoBehaviour {
	public GameObject scoreView;
	public GameObject loadingView;
	public GameObject loginView;
	public GameObject listScore;
	public ScoreItem playerScore;
	private List<ScoreItem> listScoreItem;

	public void Active () {
		// Created lazily on the first Active; ReadData adds to and indexes this list, so it must
		// exist before any response arrives.
		if (listScoreItem == null) {
			listScoreItem = new List<ScoreItem> ();
		}
		gameObject.SetActive (true);
		if (FacebookManager.instance.canLogin) {
			loadingView.SetActive (true);
			loginView.SetActive (false);
			// PostScore ends at once while FacebookManager.player is null, so after a fresh login
			// the post comes from OnGetPlayerData instead.
			StartCoroutine (PostScore());
			OnClickLogin ();
		} else {
			loginView.SetActive (true);
			loadingView.SetActive (false);
			scoreView.SetActive (false);
		}

		GameManager.instance.SetPopup(gameObject);
		AdManager.ShowAdUnit ("highscore");
		ObdetecControl.LogEvent ("Click the leaderboard button", "203000");
	}

	public void OnBack () {
		gameObject.SetActive (false);
		GameManager.instance.RemovePopup(gameObject);
	}

	public void OnClickLogin () {
		loginView.SetActive (false);
		loadingView.SetActive (true);
		FacebookManager.instance.OnLoginClick ();
	}

	public void OnGetPlayerData () {
		print ("On Get Player Data");
		StartCoroutine(PostScore ());
	}

	void OnLoggedIn () {
		print ("On Logged In");
	}

	IEnumerator PostScore () {
		if (FacebookManager.player == null)
			yield break;
		string url = "http://scores.example/service/board/prison_post.php";
		WWWForm form = new WWWForm ();
		form.AddField ("userID", FacebookManager.player.userID);
		form.AddField ("name", FacebookManager.player.userName);
		form.AddField ("authen_type", "fb");
		// The submitted score is VangManager's AllHuyChuong, converted to text.
		form.AddField ("score", VangManager.GetInstance().AllHuyChuong.ToString ());
		using (UnityWebRequest www = UnityWebRequest.Post (url, form)) {
			yield return www.SendWebRequest ();

			// On a network or HTTP error only the error is logged and the loading view stays
			// shown; GetScore runs only after a successful post.
			if (www.isNetworkError || www.isHttpError) {
				Debug.Log (www.error);
			} else {
				Debug.Log ("Form upload complete!");
				Debug.Log (www.downloadHandler.text);
				StartCoroutine (GetScore ());
			}
		}
	}

	IEnumerator GetScore () {
		string url = "http://scores.example/service/board/prison_get.php";
		WWWForm form = new WWWForm ();
		form.AddField ("userID", FacebookManager.player.userID);
		// The fetch is also a POST, carrying only userID; ReadData parses the response text.
		using (UnityWebRequest www = UnityWebRequest.Post (url, form)) {
			yield return www.SendWebRequest ();

			if (www.isNetworkError || www.isHttpError) {
				Debug.Log (www.error);
			} else {
				ReadData (www.downloadHandler.text);
				loadingView.SetActive (false);
				scoreView.SetActive (true);
			}
		}
	}

	void ReadData (string data) {
		var jsonNode = JSON.Parse (data);
		var arrayScore = jsonNode ["list_player"];
		// Rows are reused by index. For 5 entries and 3 existing rows, rows 0 to 2 are re-shown
		// and re-initialized, while rows 3 and 4 are spawned from the "UI" pool and appended.
		for (int i = 0; i < arrayScore.Count; i++) {
			if (listScoreItem.Count <= i) {
				ScoreItem item = MyPool.SpawnObj ("UI", "ScoreItem", listScore.transform).GetComponent<ScoreItem>();
				item.transform.localPosition = Vector3.zero;
				listScoreItem.Add (item);
				item.Init (arrayScore [i] ["userID"].Value, arrayScore [i] ["name"].Value, Constant.ToDoubleString (arrayScore [i] ["score"].AsDouble), arrayScore [i] ["position"].AsInt, arrayScore [i] ["country"].Value);
			} else {
				listScoreItem [i].gameObject.SetActive (true);
				listScoreItem [i].Init (arrayScore [i] ["userID"].Value, arrayScore [i] ["name"].Value, Constant.ToDoubleString (arrayScore [i] ["score"].AsDouble), arrayScore [i] ["position"].AsInt, arrayScore [i] ["country"].Value);
			}
		}
		// Rows left over from a longer earlier list are hidden.
		for (int i = arrayScore.Count; i < listScoreItem.Count; i++) {
			listScoreItem [i].gameObject.SetActive (false);
		}
		// The player's own row takes id and name from FacebookManager, and only score, position
		// and country from "current_player".
		var playerData = jsonNode ["current_player"];
		playerScore.Init (FacebookManager.player.userID, FacebookManager.player.userName, Constant.ToDoubleString (playerData ["score"].AsDouble), playerData ["position"].AsInt, playerData ["country"].Value);
	}

	void OnEnable () {
		// Subscribing here ties the callbacks to the popup being active; the SetActive(true) in
		// Active triggers this before login starts.
		FacebookManager.onLoggedIn += OnLoggedIn;
		FacebookManager.onGetPlayerData += OnGetPlayerData;
	}
	void OnDisable () {
		FacebookManager.onLoggedIn -= OnLoggedIn;
		FacebookManager.onGetPlayerData -= OnGetPlayerData;
		AdManager.ShowAdUnit ("highscore");
	}
	void OnDestroy () {
		FacebookManager.onLoggedIn -= OnLoggedIn;
		FacebookManager.onGetPlayerData -= OnGetPlayerData;
	}
}
