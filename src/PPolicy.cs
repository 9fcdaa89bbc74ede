/*
 * Opens the privacy policy web page with Application.OpenURL when OpenLink is called.
 */
using UnityEngine;

public class PPolicy : MonoBehaviour {
	public void OpenLink()
    {
        Application.OpenURL("http://appvendor.example/privacy-policy.php");
    }
}
