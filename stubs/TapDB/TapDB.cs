// Stand-in for the TapDB analytics SDK: keeps the session state and logs each call; nothing leaves the machine.
using UnityEngine;

public static class TapDB
{
    public static bool started { get; private set; }
    public static bool paused { get; private set; }
    public static string appId { get; private set; }
    public static string channel { get; private set; }
    public static string version { get; private set; }
    public static string userId { get; private set; }
    public static int stopCount { get; private set; }
    public static int resumeCount { get; private set; }

    public static void onStart(string appId, string channel, string version)
    {
        TapDB.appId = appId;
        TapDB.channel = channel;
        TapDB.version = version;
        started = true;
        paused = false;
        Debug.Log("TapDB.onStart " + appId + " " + channel + " " + version);
    }

    public static void setUser(string userId)
    {
        TapDB.userId = userId;
        Debug.Log("TapDB.setUser " + userId);
    }

    public static void onStop()
    {
        paused = true;
        stopCount++;
        Debug.Log("TapDB.onStop");
    }

    public static void onResume()
    {
        paused = false;
        resumeCount++;
        Debug.Log("TapDB.onResume");
    }

    // Host/tests: forget the session.
    public static void ResetState()
    {
        started = paused = false;
        appId = channel = version = userId = null;
        stopCount = resumeCount = 0;
    }
}
