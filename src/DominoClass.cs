/*
 * Drives a physics domino: Awake starts it InPool and kinematic with rotation frozen, and Place
 * lifts it into position, records that pose and makes it a dynamic Upright body. When an enabled
 * domino collides with another DominoClass, it calls MakeDominoFall on that one, which pushes an
 * upright domino once and marks it Fallen. ResetToOrigin returns enabled pieces to the recorded
 * pose, and RemoveFromScreen sends a piece to DominoManager.offScreenPosition and makes it
 * kinematic again.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]

public class DominoClass : MonoBehaviour {

    public enum DominoState {
        Fallen,
        Upright,
        Placed,
        InPool
    }

    public DominoState m_dominoState;
    public bool m_isEnabled;
    public bool m_hasImpulse;

    private Rigidbody m_rigidBody;
    private Vector3 m_initialPos;
    private Quaternion m_initialRot;

    public float m_YDif;
    public float m_forceDamper = 1f;

    public Vector3 m_lastForceDirection = Vector3.zero;

    private void Awake() {

        m_dominoState = DominoState.InPool;
        m_rigidBody = GetComponent<Rigidbody>();
        ApplyRigidBodyConstraints(true);

    }
    private void Start() {
        m_initialPos = DominoManager.offScreenPosition;
    }
    public void Place(Vector3 position, Vector3 forward) 
    {
        // The piece is lifted 0.3 units above the given point before the pose is recorded.
        position.y += 0.3f;
        this.transform.position = position;
        this.transform.forward = forward;

        m_initialPos = position;
        m_initialRot = this.transform.rotation;

        m_rigidBody.isKinematic = false;
        m_isEnabled = true;
        m_dominoState = DominoState.Upright;
    }
    public void ResetToOrigin() 
    {
        // Pieces not enabled are left where they are; enabled ones become Upright and
        // non-kinematic with rotation still frozen.
        if(m_isEnabled) 
        {
            m_dominoState = DominoState.Upright;
            ApplyRigidBodyConstraints(false);
            transform.rotation = m_initialRot;
            transform.position = m_initialPos;
        }
    }
    public void RemoveFromScreen() 
    {
        transform.position = DominoManager.offScreenPosition;
        m_isEnabled = false;
        ApplyRigidBodyConstraints(true);
    }
    public void MakeDominoFall(Vector3 direction) 
    {
        // Only an Upright domino takes a push, and it becomes Fallen at once, so repeated contacts
        // push it only once until ResetToOrigin or Place sets Upright again.
        if (m_dominoState == DominoState.Upright) 
        {
           
            // The force acts one unit along forward from the center, raised by m_YDif, and is
            // divided by m_forceDamper; a damper of 2, for example, halves the push.
            Vector3 pos = transform.position + transform.forward;
            pos.y += m_YDif;

            m_rigidBody.AddForceAtPosition(direction / m_forceDamper, pos);
            m_lastForceDirection = direction;

            m_dominoState = DominoState.Fallen;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if(m_isEnabled)
        {
            DominoClass dclass = other.collider.transform.GetComponent<DominoClass>();

            if (dclass != null)
            {

                // The push always points within 90 degrees of the other domino's own forward: with
                // forwards (0,0,1) and (0,0,-1) the dot is -1, so the push is (0,0,-1). A dot of
                // exactly 0 takes the reversed branch.
                if(Vector3.Dot(transform.forward, dclass.transform.forward) > 0)
                {
                    Debug.Log("Bigger than 0");
                    dclass.MakeDominoFall(transform.forward);
                    
                    
                }
                else
                {
                    Debug.Log("Smaller than 0");
                    dclass.MakeDominoFall(-transform.forward);
                   
                }

            }
        }
    }
    /// <summary>
    /// Rotation stays frozen on all axes whatever the argument; only kinematic mode changes, and
    /// RemoveRigidBodyConstraints is what frees rotation.
    /// </summary>
    private void ApplyRigidBodyConstraints(bool isKinematic) 
    {
        m_rigidBody.isKinematic = isKinematic;
        m_rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
    }

    public void RemoveRigidBodyConstraints()
    {
        m_rigidBody.isKinematic = false;
        m_rigidBody.constraints = RigidbodyConstraints.None;
    }
}
