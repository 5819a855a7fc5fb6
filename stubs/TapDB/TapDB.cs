// Stand-in for the TapDB analytics SDK: logs each call; nothing leaves the machine.
using UnityEngine;

public static class TapDB
{
    public static void onStart(string appId, string channel, string version)
    {
        Debug.Log("TapDB.onStart " + appId + " " + channel + " " + version);
    }

    public static void setUser(string userId)
    {
        Debug.Log("TapDB.setUser " + userId);
    }

    public static void onStop()
    {
        Debug.Log("TapDB.onStop");
    }

    public static void onResume()
    {
        Debug.Log("TapDB.onResume");
    }
}
