/*
 * Moves a projectile forward along its own local right axis every frame and records which side and
 * which controller fired it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float fSpeed = 1;
    public T_PlayerType m_aOwn;
    public int nSkillID = 0;
    public ControlBase m_aControl;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Space.Self makes the object's rotation set the heading, and the step is fSpeed per
        // frame.
        transform.Translate(Vector3.right * fSpeed, Space.Self);
    }

    public void SetOwn(T_PlayerType eOwn, ControlBase aControl)
    {
        m_aOwn = eOwn;
        m_aControl = aControl;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

    }
}
