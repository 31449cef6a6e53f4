/*
 * On click, optionally sends the named message to a receiver, then loads the configured scene; the
 * name "_SELF_" reloads the current scene.
 */
using UnityEngine;

public class StartGameButton : MonoBehaviour {
    public GameObject eventReceiver;
    public string levelName = "Main";
    public string callFunction = string.Empty;
    
    public void OnClick() {
		if(callFunction.Length > 0 && eventReceiver != null) {
			eventReceiver.SendMessage(callFunction, SendMessageOptions.DontRequireReceiver);
		}
		if(levelName == "_SELF_") {
			levelName = Application.loadedLevelName;
		}
		Application.LoadLevel(levelName);
    }
}
