/*
 * Spins the object about z by fZ degrees per frame, not scaled by time, and resets the rotation on
 * enable.
 */
using UnityEngine;

/// <summary>
/// 在原地旋转,PK那种
/// </summary>
public class BulletRotationMove : MonoBehaviour
{
    //旋转速度
    [Header("旋转速度")]
    public float fZ = 1f;

    public void Update()
    {
        this.transform.Rotate(new Vector3(0, 0, fZ));
    }

    //重置角度还原
    public void OnEnable()
    {
        transform.localRotation = Quaternion.identity;
    }
}
