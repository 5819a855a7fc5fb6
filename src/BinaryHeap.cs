/*
 * Min binary heap ordered by CompareValue, with the smallest item on top. It records the index of
 * each item so that items can be found and adjusted.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Items sit in m_ltItem as an implicit tree: slot i has children 2i+1 and 2i+2 and parent (i-1)/2.
/// Swap keeps m_mapIndex in step with every move, and Contains and UpdateValue depend on that.
/// </summary>
public class BinaryHeap<T> where T : iBinaryHeapData
{
    private List<T> m_ltItem = new List<T>();
    private Dictionary<T, int> m_mapIndex = new Dictionary<T, int>();

    public int Count
    {
        get { return m_ltItem.Count; }
    }

    public bool Contains(T item)
    {
        return m_mapIndex.ContainsKey(item);
    }

    public void Push(T item)
    {
        m_ltItem.Add(item);
        m_mapIndex[item] = m_ltItem.Count - 1;
        // The new item starts in the last slot and climbs. With values 1, 5, 3, pushing 2 into
        // slot 3 swaps it with the 5 in slot 1, then it stops under the 1 in slot 0.
        SiftUp(m_ltItem.Count - 1);
    }

    // 取出最小的元素
    public T Pop()
    {
        // Pop on an empty heap throws from the list indexer, so callers check Count first. The
        // last item replaces the top and sinks; with one item, Swap(0, 0) changes nothing.
        T aTop = m_ltItem[0];
        int nLast = m_ltItem.Count - 1;
        Swap(0, nLast);
        m_ltItem.RemoveAt(nLast);
        m_mapIndex.Remove(aTop);
        SiftDown(0);
        return aTop;
    }

    // 元素的值改变后重新放到正确位置
    public void UpdateValue(T item)
    {
        int n;
        if (m_mapIndex.TryGetValue(item, out n))
        {
            // SiftUp returns the slot where the item stopped, and SiftDown continues from there,
            // so one call handles a value that fell or rose. An item not in the heap is ignored.
            SiftDown(SiftUp(n));
        }
    }

    // 按堆中的顺序打印
    public void Log()
    {
        StringBuilder sb = new StringBuilder("BinaryHeap(" + m_ltItem.Count + "):");
        foreach (T item in m_ltItem)
        {
            sb.Append(" ").Append(item.CompareValue);
        }
        Debug.Log(sb.ToString());
    }

    private int SiftUp(int n)
    {
        while (n > 0)
        {
            int nParent = (n - 1) / 2;
            // Equal values stop the climb, so ties are never swapped.
            if (m_ltItem[nParent].CompareValue <= m_ltItem[n].CompareValue)
            {
                break;
            }
            Swap(n, nParent);
            n = nParent;
        }
        return n;
    }

    private void SiftDown(int n)
    {
        int nCount = m_ltItem.Count;
        while (true)
        {
            int nMin = n;
            int nLeft = n * 2 + 1;
            int nRight = nLeft + 1;
            if (nLeft < nCount && m_ltItem[nLeft].CompareValue < m_ltItem[nMin].CompareValue)
            {
                nMin = nLeft;
            }
            if (nRight < nCount && m_ltItem[nRight].CompareValue < m_ltItem[nMin].CompareValue)
            {
                nMin = nRight;
            }
            if (nMin == n)
            {
                return;
            }
            Swap(n, nMin);
            n = nMin;
        }
    }

    private void Swap(int a, int b)
    {
        T aTemp = m_ltItem[a];
        m_ltItem[a] = m_ltItem[b];
        m_ltItem[b] = aTemp;
        m_mapIndex[m_ltItem[a]] = a;
        m_mapIndex[m_ltItem[b]] = b;
    }
}
