using UnityEngine;

/// <summary>
/// Ads are not part of this build; only the store page link that the shared message carries.
/// </summary>
public class AdManagerScript : MonoBehaviour {
	public static string StorePage () {
		return "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
	}
}
