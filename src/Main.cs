/*
 * Startup object that persists across scenes. It sets up the engine, keeps a user id in
 * PlayerPrefs and starts TapDB with it. It also passes the inspector skill list to PublicConst,
 * reads the save data and loads the Lobby scene. Each frame it ticks the command and UI managers.
 * Every 60 seconds TapDB is stopped and resumed one second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
    public List<int> ltInitOpenSkill = new List<int>();
    private float fTime;
    void Start()
    {

        EngineFactory.Init();
        // The object survives scene loads, so Update keeps ticking after the Lobby loads.
        DontDestroyOnLoad(this);

        string strUserID=PlayerPrefs.GetString("UserID");
        // On first run, the id is made from the system tick count and stored so later runs reuse
        // it.
        if (string.IsNullOrEmpty(strUserID))
        {
            strUserID = Environment.TickCount.ToString();
            PlayerPrefs.SetString("UserID", strUserID);
        }
        TapDB.onStart("YOUR_TAPDB_APP_ID", "11111111111111", "v1.0");
        TapDB.setUser(strUserID);


        // Must be set before the save data is read and the Lobby loads.
        PublicConst.ltInitOpenSkill = ltInitOpenSkill;
        Singleton<GameData>.Instance.ReadSaveData();
        // First call after 60 s, then every 60 s. Each call stops TapDB and resumes it one second
        // later.
        InvokeRepeating("StopTapDB", 60, 60);
        LoadMainGameScene();
    }

    // Update is called once per frame
    void Update()
    {
        Singleton<CommandManager>.Instance.VTick(2000);
        Singleton<UIManager>.Instance.Tick(Time.deltaTime);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Tells TapDB when the app pauses or resumes.
        if (!pauseStatus)
        {
            TapDB.onResume();
        }
        else
        {
            TapDB.onStop();
        }
        Debug.Log("pauseStatus = " + pauseStatus);
    }
    private void StopTapDB()
    {
        TapDB.onStop();
        Invoke("ResumeTapDB", 1.0f);
    }
    private void ResumeTapDB()
    {
        TapDB.onResume();
    }
    void LoadMainGameScene()
    {
        SceneManager.LoadScene("Lobby");
    }
}
