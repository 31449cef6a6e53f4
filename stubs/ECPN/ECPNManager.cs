// Stand-in for the ECPN push plugin's ECPNManager: there is no push service here, so no device token is stored
// (PlayerPrefs "google_push_id" stays unset). The host sets pushReceived when a push message arrives.
using UnityEngine;

public class ECPNManager : MonoBehaviour
{
	public bool pushReceived;

	public void RequestDeviceToken()
	{
		Debug.Log("ECPN: no push service, no device token");
	}
}
