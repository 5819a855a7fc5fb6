/*
 * Contract for binary heap items: each exposes a float CompareValue for ordering.
 */
using UnityEngine;

public interface iBinaryHeapData
{
    float CompareValue { get; }
}
