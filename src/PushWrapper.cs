/*
 * Keeps the server's message list current and tells the Android push service whether the game is
 * running. On Start it marks the app as launched, finds ECPNManager, requests a device token and
 * fetches messages. It fetches again on resume and whenever the manager flags a received push.
 * Gaining focus and quitting set the launched state through static Java calls over JNI.
 */
using System;
using UnityEngine;
using Prime31;

public class PushWrapper : MonoBehaviour
{
    private ECPNManager ecpn;
    private ServerController server;

    void Start()
    {
        server = Utils.FindSceneObject<ServerController>();
        InitPushNotifications();
        server.GetMessages();
    }

	
	void OnApplicationQuit()
    {
        SayIsNotLaunched();
    }

	void OnApplicationFocus(bool focus)
    {
		if (focus){
            SayIsLaunched();
        }
    }

    void OnApplicationPause(bool paused)
    {
        // server is assigned only in Start, so this check skips the fetch until then.
        if (!paused && server != null) {
            server.GetMessages();
        }
    }

    
    void Update()
    {
        // Polled every frame. The flag is reset after the fetch, so one received push triggers one
        // GetMessages call.
        if (ecpn.pushReceived) {
            server.GetMessages();
            ecpn.pushReceived = false;
        }
    }

    void SayIsLaunched()
    {
        //called by unityCode when the app is launched
        IntPtr clas = AndroidJNI.FindClass("com/brirero/carparkdrift/GCMIntentService");
        // Signature ()V means a static Java method with no arguments and no return value.
        IntPtr method = AndroidJNI.GetStaticMethodID(clas, "SetAppLaunched", "()V");
        AndroidJNI.CallStaticVoidMethod(clas, method, new jvalue[]{});
    }

    void SayIsNotLaunched()
    {
        //called by unityCode when the app isn't launched
        IntPtr clas = AndroidJNI.FindClass("com/brirero/carparkdrift/GCMIntentService");
        IntPtr method = AndroidJNI.GetStaticMethodID(clas, "SetAppNotLaunched", "()V");
        AndroidJNI.CallStaticVoidMethod(clas, method, new jvalue[]{});
    }
    
    public void InitPushNotifications()
    {
        SayIsLaunched();

        ecpn = Utils.FindSceneObject<ECPNManager>();
        ecpn.RequestDeviceToken();
    }
}
