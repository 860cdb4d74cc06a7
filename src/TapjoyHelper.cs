/*
 * Singleton component that starts the Tapjoy Android SDK. Two seconds after Start, unless the
 * platform settings choose T-store, it gets the running Unity activity through JNI. It then calls
 * the SDK's connect method with the Android app ID and secret key. This GameObject's name is
 * passed to the SDK as its handler.
 */
using System;
using UnityEngine;
using PriveLio;

public class TapjoyHelper : AutoActivatorSingleton<TapjoyHelper>
{
    [Serializable]
    public class AppDetails
    {
        public bool enable_iOS = true;
        public string appID_iOS = "YOUR_TAPJOY_IOS_APP_ID";
        public string secretKey_iOS = "YOUR_TAPJOY_IOS_SECRET_KEY";
        
        public bool enable_Android = true;
        public string appID_Android = "YOUR_TAPJOY_ANDROID_APP_ID";
        public string secretKey_Android = "YOUR_TAPJOY_ANDROID_SECRET_KEY";
     
        /// <summary>
        /// Both properties return the Android values whatever platform the game runs on.
        /// </summary>
        public string appID
        { 
            get 
            {
                return appID_Android;
            }
        }

        public string secretKey
        { 
            get 
            {
                return secretKey_Android;
            }
        }
    }
    public AndroidJavaClass tapjoyConnect;
    public AndroidJavaObject currentActivity;
    
    public AppDetails appDetails = new AppDetails();
    protected override void Awake()
    {
        base.Awake();
        // A copy returns here after base.Awake has queued its destruction.
        if (this != Instance) return;
    }
    // Use this for initialization
    void Start()
    {
	    if (!Platform.Info.useTstore)
        {
            // Invoke finds the method by its name string, so renaming requestTapjoyConnect
            // silently stops the call.
            Invoke("requestTapjoyConnect", 2f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void requestTapjoyConnect()
    {
        if (appDetails.enable_Android)
        { 
            _requestTapjoyConnect(appDetails.appID, appDetails.secretKey);
        }
    }
    public void _requestTapjoyConnect(string appID, string secretKey)
    {
        AndroidJavaClass clsUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // currentActivity is UnityPlayer's static field holding the running Android Activity,
        // which the connect call needs.
        currentActivity = clsUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        tapjoyConnect = new AndroidJavaClass("com.tapjoy.TapjoyConnect");
        // The GameObject's name is registered as the handler before the connect request is sent.
        tapjoyConnect.CallStatic("setHandlerClass", gameObject.name);
        tapjoyConnect.CallStatic("requestTapjoyConnect", currentActivity, appID, secretKey);
    }
}
