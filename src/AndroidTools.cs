/*
 * Singleton that calls Java methods on the current Android activity by name. Init must run first
 * on Android; otherwise _androidJavaObj is null and the calls fail. On other platforms every call
 * does nothing.
 */
using UnityEngine;

public class AndroidTools
{
    private static AndroidTools _instance;

    public static AndroidTools instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AndroidTools();
            }

            return _instance;
        }
    }

    private AndroidJavaClass _androidJavaClass;
    private AndroidJavaObject _androidJavaObj;


    public void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // UnityPlayer.currentActivity is the running activity, and it is the object on which
            // the named Java methods are called.
            _androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _androidJavaObj = _androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public void ChangeScreen(int screen)
    {
    }

    public void SetStamina(int stamina, int maxStamina,int staminaRecoverSpacing)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The arguments are passed positionally, so their order must match the Java method's
            // parameters.
            _androidJavaObj.Call("SetStamina", stamina, maxStamina, staminaRecoverSpacing);
        }
    }

    public void ChangeStamia(int stamina)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The C# method name differs from the Java method it calls, ChangeStamina.
            _androidJavaObj.Call("ChangeStamina", stamina);
        }
    }

    public void TakeSuperGift(int hour)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            _androidJavaObj.Call("TakeSuperGift", hour);
        }
    }
}
