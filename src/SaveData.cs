/*
 * Save record for one player: name, level progress, and the ids of selected and unlocked skills.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveData
{
    public string strName;
    public int nOpenCopeScene;
    public List<int> ltSelectSkill = new List<int>();
    public List<int> ltUnLoackSkill = new List<int>();
    public void Init()
    {
        nOpenCopeScene = 0;
        // Ids are appended without clearing, so calling Init twice duplicates the starting ids.
        foreach (int nSkillSN in PublicConst.ltInitOpenSkill)
        {
            ltUnLoackSkill.Add(nSkillSN);
        }
    }
}
