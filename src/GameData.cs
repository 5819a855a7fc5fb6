/*
 * Loads and saves the SaveData object as JSON in the app's persistent data folder; if there is no
 * file, a new initialised SaveData is used.
 */
using System.IO;
using UnityEngine;

public class GameData : Singleton<GameData>
{
    public SaveData m_aSaveData;
    public string m_strSaveDataPath = Application.persistentDataPath + "/SaveData.json";
    public void ReadSaveData()
    {
        Debug.Log(m_strSaveDataPath);
        if (File.Exists(m_strSaveDataPath))
        {
            string json = File.ReadAllText(m_strSaveDataPath);
            m_aSaveData = JsonUtility.FromJson<SaveData>(json);
        }
        else
        {
            m_aSaveData = new SaveData();
            m_aSaveData.Init();
        }
    }

    public void SavePlayerData()
    {
        // The JSON is pretty-printed and replaces the whole file each time.
        string json = JsonUtility.ToJson(m_aSaveData, true); // 格式化输出
        File.WriteAllText(m_strSaveDataPath, json);
    }
}
