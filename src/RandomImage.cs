/*
 * Gives the attached Image one sprite picked at random from ltSprite when the component starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
[RequireComponent(typeof(Image))]
public class RandomImage : MonoBehaviour
{
    /// <summary>
    /// 图片列表
    /// </summary>
    public List<Sprite> ltSprite = new List<Sprite>();
    public void Start()
    {
        int count = this.ltSprite.Count;
        // The int overload of Range excludes the upper bound, so indices run from 0 to count-1,
        // and the list needs at least one sprite.
        int random = UnityEngine.Random.Range(0, count);
        GetComponent<Image>().sprite = this.ltSprite[random];
    }
}
