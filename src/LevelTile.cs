/*
 * Tile kinds; empty is 0, so default tile values read as empty.
 */
using UnityEngine;

public enum LevelTile
{
    empty = 0,
    floor,
    wall,
    bottomWall,
}
