/*
 * Moves this object with a target Transform each frame, at the offset fixed by SetTarget.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {
    private Transform m_transform;
    private Transform target;
    private Vector3 offsetPos = Vector3.zero;

    void Awake()
    {
        m_transform = transform;
    }

    void Update()
    {
        if (target != null)
        {
            m_transform.position = target.position + offsetPos;
        }
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
        // Keeps the current gap minus 0.2 on z: self at (1,2,0) and target at (0,0,0) give an
        // offset of (1,2,-0.2).
        offsetPos = m_transform.position - target.position + new Vector3(0, 0, -0.2f);
    }

}
