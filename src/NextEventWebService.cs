/*
 * Coroutine that asks the game server for the next event description in the player's language. It
 * passes the raw response text to MenuController and then finalizes the server action as OK, or as
 * cancelled on error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NextEventWebService {
    public static IEnumerator GetNextEventInfo() {
        // lang carries the Language enum name; english is 1 only for English and 0 otherwise.
        string language = "&lang=" + PlayerConfig.instance.GetLanguage().ToString();
        int isEnglish = (PlayerConfig.instance.GetLanguage() == PlayerConfig.Language.English) ? 1 : 0;
        // A random nocache value makes each URL differ, so no cached reply is reused.
        WWW request = new WWW("http://game.example/ServerScripts/NextEventInfo.php?english=" + isEnglish
                              + "&Version=1.5.1" + language + "&nocache=" + UnityEngine.Random.value);

        yield return request;

        MenuController menu = Utils.FindSceneObject<MenuController>();
        ServerController server = Utils.FindSceneObject<ServerController>();
        if (request.error != null) {
            Debug.LogError("Get NextEventInfo failed: " + request.error);
            request.Dispose();
            server.FinalizeCancelled();
            yield break;
        }

        menu.SetNextEventInfo(request.text);
        request.Dispose();
        server.FinalizeOK();
    }
}
