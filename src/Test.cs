/*
 * Box distance helpers plus a heap check. Start fills a binary heap, logs it, pops once and logs
 * it again. sdInclineBox moves a point into a rotated box's local frame to get its signed
 * distance. The gradient helpers pick a direction from the corner region or the nearest face.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;
using Random = System.Random;

public class TestData : iBinaryHeapData
{
    public float fCompareValue;
    public float CompareValue => fCompareValue;
}

public class Test : MonoBehaviour
{
    TestData[] arrTestData = new TestData[7];
    BinaryHeap<TestData> Open = new BinaryHeap<TestData>();
    public GameObject a;
    public GameObject b;
    void Start()
    {
       

        for (int i = 0; i < 7; i++)
        {
            TestData aTestData = new TestData();
            aTestData.fCompareValue = i + 1;
            arrTestData[i] = aTestData;
        }
        // Items are pushed in reverse, with values 7 down to 1, so the heap has to reorder them.
        for (int i = 6; i >=0 ; i--)
        {
            Open.Push(arrTestData[i]);
        }
        Open.Log();
        TestData aTemp=Open.Pop();
        // TestData does not override ToString, so the log shows the type name.
        Debug.Log("Pop----------- " + aTemp);
        Open.Log();
    }


    // Update is called once per frame
    void Update()
    {
        

    }

   private float sdInclineBox(Vector2 vP, Vector2 vC, float fAngleZ, Vector2 _vSize)
   {
        
        // Builds the box's local-to-world transform and inverts it, so the point is expressed
        // relative to the box's centre and rotation.
        Quaternion aQua = Quaternion.Euler(new Vector3(0, 0, fAngleZ));
        Matrix4x4 aLocalToWorld = Matrix4x4.TRS(vC, aQua, Vector3.one);
        Matrix4x4 aWorldToLocal = aLocalToWorld.inverse;
        var vLocalPoint = aWorldToLocal.MultiplyPoint(vP);
        Vector2 p = new Vector2(vLocalPoint.x, vLocalPoint.y);

        // Treats _vSize as half-extents. The result is negative inside the box and zero on its
        // edge.
        Vector2 d = new Vector2(Mathf.Abs(p.x), Mathf.Abs(p.y)) - _vSize;


        // Example with the box at the origin, no rotation and size (1,1): (3,1) gives d=(2,0) and
        // returns 2, while (0.5,0) gives d=(-0.5,-1) and returns -0.5.
        return Mathf.Min(Mathf.Max(d.x, d.y), 0.0f) + Vector2.Max(d, Vector2.zero).magnitude;
    }


   public Vector2 GetInclineBoxGradient(Vector2 p,  Vector2 vC, float fAngleZ)
   {
        Quaternion aQua = Quaternion.Euler(new Vector3(0, 0, fAngleZ));
        Matrix4x4 aLocalToWorld = Matrix4x4.TRS(vC, aQua, Vector3.one);
        Matrix4x4 aWorldToLocal = aLocalToWorld.inverse;
        var vLocalPoint = aWorldToLocal.MultiplyPoint(p);
        Vector2 vLocal = new Vector2(vLocalPoint.x, vLocalPoint.y);


        Vector2 d =new Vector2(Mathf.Abs(vLocal.x), Mathf.Abs(vLocal.y)) ;

        Vector2 s = new Vector2(Mathf.Sign(vLocal.x), Mathf.Sign(vLocal.y));

        if (d.x>0&& d.y>0)
        {
            return (d * s).normalized;
        }

        float r = Mathf.Max(d.x, d.y);
        return (new Vector2(r == d.x ? 1 : 0, r == d.y ? 1 : 0)*s).normalized;
    }

    public Vector2 GetBoxGradient(Vector2 p, Vector2 vC)
    {
        // Treats vC as half-extents of a box at the origin.
        Vector2 d = new Vector2(Mathf.Abs(p.x), Mathf.Abs(p.y)) -vC;

        Vector2 s = new Vector2(Mathf.Sign(p.x), Mathf.Sign(p.y));

        // When both components are positive, the point is beyond a corner and the direction points
        // out of that corner.
        if (d.x > 0 && d.y > 0)
        {
            return (d * s).normalized;
        }

        // Picks the axis with the largest signed gap: the face the point is beyond, or inside the
        // box the nearest face. For example, with p=(0.9,0.2) and size (1,1), d is (-0.1,-0.8),
        // and with p=(1.5,0.9) it is (0.5,-0.1): both give (1,0). A tie gives the normalized diagonal.
        float r=Mathf.Max(d.x, d.y);

        return (new Vector2(r == d.x?1:0, r == d.y ? 1 : 0) * s).normalized;
    }
}
