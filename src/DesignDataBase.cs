/*
 * Base asset type giving design data an integer nSN and name.
 */
using UnityEngine;

public class DesignDataBase : ScriptableObject {
    [Header("资源唯一ID，必须填")]
    public int nSN;
    [Header("资源名称")]
    public string strName;
}
