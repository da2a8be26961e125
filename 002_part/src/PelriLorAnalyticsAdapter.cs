/*
 * Lazily created singleton that turns analytics calls into calls on the Android analytics manager
 * object. Each method is named by string and its arguments are passed straight through. The
 * session, event, screen and debug-mode calls all go through AndroidHelper, and the adapter keeps
 * no state of its own between calls.
 */
using UnityEngine;

public class PelriLorAnalyticsAdapter {
  private static PelriLorAnalyticsAdapter _instance;

  /// <summary>
  /// Each value is the exact Java method name that Call looks up at run time, so renaming one on
  /// either side breaks that call.
  /// </summary>
  private static string _methodStartSession    = "startSession";
  private static string _methodStartAllSession = "startAllSessions";
  private static string _methodEndSession      = "endSession";
  private static string _methodSendEvent       = "sendEvent";
  private static string _methodSendScreen      = "sendScreenEvent";
  private static string _methodSetDebugMode    = "setDebugMode";
  private static string _methodGetDebugMode    = "getDebugMode";
  private static string _methodSetGameObjName  = "setGameObjName";

  private string _gameObjName;


  PelriLorAnalyticsAdapter()
  {
  }

  public static PelriLorAnalyticsAdapter getInstance()
  {
    if (_instance == null)
    {
      _instance = new PelriLorAnalyticsAdapter();
    }
    return _instance;
  }

  public void startSession(int type)
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodStartSession, type);
  }

  public void startAllSession()
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodStartAllSession);
  }

  public void endSession()
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodEndSession);
  }


  /// <summary>
  /// Sends two strings under the same method name as the four-argument overload below.
  /// </summary>
  public void sendEvent(string action, string label)
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodSendEvent, action, label);
  }


  /// <summary>
  /// The Java side must have an overload taking three strings and a long, because JNI picks the
  /// method from the argument count and types. The C# long maps to a Java long.
  /// </summary>
  public void sendEvent(string category, string action, string label, long value)
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodSendEvent, category, action, label, value);
  }

  public void sendScreen(string screenName)
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodSendScreen, screenName);
  }

  public void setDebugMode(bool debug)
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodSetDebugMode, debug);
  }

  public bool getDebugMode()
  {
    // Call<bool> requires the Java method to return a primitive boolean.
    return AndroidHelper.getAnalyticsManagerAndroidObject().Call<bool>(_methodGetDebugMode);
  }

  public void setGameObjName(string name)
  {
    AndroidHelper.getAnalyticsManagerAndroidObject().Call(_methodSetGameObjName, name);
  }
}
