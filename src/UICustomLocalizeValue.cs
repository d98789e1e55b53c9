/*
 * Writes the string that CustomLocalization returns for key into this object's Text, with the
 * placeholder swapped for replaceString, and does so on Start and on every later enable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class UICustomLocalizeValue : MonoBehaviour {

	public string key = string.Empty;

	public string replaceComma = "[VALUE]";
	public string replaceString;

	/// <summary>
	/// Stops OnEnable from localizing before Start has run.
	/// </summary>
	private bool mStarted;

	public string value
	{
		set
		{
			// A null or empty lookup leaves the current text unchanged.
			if (!string.IsNullOrEmpty(value))
			{
				// For example, "Score: [VALUE]" with replaceString "10" becomes "Score: 10".
				string mString = value.Replace (replaceComma, replaceString);
				Text comp = GetComponent<Text> ();
				if (comp != null)
				{
					comp.text = mString;
				}
			}
		}
	}

	private void OnEnable()
	{
		if (mStarted)
		{
			OnLocalize();
		}
	}

	private void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	public void OnLocalize()
	{
		if (!string.IsNullOrEmpty(this.key))
		{
			this.value = CustomLocalization.Get(this.key);
		}
	}
}
