/*
 * Runs a sprite-drawn domino through Straight and Fallen states. While it is in play, a
 * Domino-tagged collider entering its trigger plays a random falling sound, may turn the other
 * domino 180 degrees, and starts a coroutine that switches the state to Fallen after
 * m_fallingTime. Each FixedUpdate applies the current state: it resizes the box collider and,
 * while m_isFalling, steps through the frame animation before showing the static straight sprite
 * or a cached fallen face with its shadow. Place stores the pose that ResetToOrigin restores, and
 * both reset paths clear the flags and stop coroutines.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(SpriteRenderer))]

public class Domino2D : MonoBehaviour {
    public enum DominoState {
        Straight,
        Fallen
	}
    /// <summary>
    /// One clip is picked at random each time a trigger starts a fall, so the array must be
    /// non-empty or the indexing throws.
    /// </summary>
    public AudioClip[] m_fallingSounds;

    public float m_fallingTime = 0.5f;
    /// <summary>
    /// Collider size and center for each state; DominoStateChanged applies the matching pair on
    /// every physics step.
    /// </summary>
    private Vector3 BOXCOLLIDER_FALLEN = new Vector3(0.28f, 0.49f, 1f);
    private Vector3 BOXCOLLIDER_UPRIGHT = new Vector3(0.28f, 0.07f, 1f);
    private Vector3 BOXCOLLIDER_CENTER_FALLEN = new Vector3(0.0f, -0.22f, 0f);
    private Vector3 BOXCOLLIDER_CENTER_UPRIGHT = new Vector3(0.0f, 0.03f, 0f);

    public DominoState m_dominoState;
    public bool m_isInPlay;
    public bool m_isFalling;
    public bool m_didTurn;

    //Animation
    private int maxDelay = 2;
    public int m_currentAnimFrame;

    public Sprite[] m_FallenPieces;
    public Sprite[] m_spriteAnimation;
    public Sprite m_Straight;

    public GameObject m_shadow;
    public GameObject m_direction;

    private Vector3 m_initialPosition;
    private Quaternion m_initialRotation;
    private BoxCollider m_boxCollider;
    private SpriteRenderer m_spriteRenderer;

    /// <summary>
    /// Chosen once when first needed; ResetDominoValues does not clear it, so a reset domino shows
    /// the same face again.
    /// </summary>
    private Sprite m_fallenPiece;

    private int currentDelay = 0;

	private void Awake() {
        m_boxCollider = GetComponent<BoxCollider>();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_dominoState = DominoState.Straight;

        m_spriteRenderer.castShadows = true;
        m_spriteRenderer.receiveShadows = true;

        m_shadow.SetActive(false);
        m_direction.SetActive(false);
    }

    private void OnTriggerEnter(Collider collider) 
    {
        // Only dominoes tagged Domino start a fall, and only while this one is in play.
        if (collider.CompareTag("Domino") && m_isInPlay) 
        {
            // A negative dot product of the up vectors means the other domino faces the opposite
            // way; if it is still straight and not yet turned, it is rotated 180 degrees about Y,
            // and m_didTurn keeps a later contact from turning it back.
            if (Vector3.Dot(collider.transform.up, transform.up) < 0f && 
                !collider.GetComponent<Domino2D>().m_didTurn && 
                collider.GetComponent<Domino2D>().m_dominoState == DominoState.Straight) 
            {
                TurnDominoAround(collider.transform);
                collider.GetComponent<Domino2D>().m_didTurn = true;
            }
            PlayRandomFallingSound();
            // Every qualifying entry starts another StartFalling coroutine, each of which sets
            // Fallen after m_fallingTime.
            StartCoroutine(StartFalling());
        }
    }
    private void TurnDominoAround(Transform domino) {
        Vector3 newRotation = new Vector3(
            domino.rotation.eulerAngles.x,
            domino.rotation.eulerAngles.y + 180,
            domino.rotation.eulerAngles.z
            );
        domino.rotation = Quaternion.Euler(newRotation);
    }
    private void PlayRandomFallingSound() 
    {
        audio.PlayOneShot(m_fallingSounds[Random.Range(0, m_fallingSounds.Length)]);
    }
    private void FixedUpdate() {
        DominoStateChanged();
    }
    public void Place(Vector3 position, Vector3 forward) 
    {
        transform.position = position;
        transform.forward = forward;
        // After aiming along forward, the piece is tilted 90 degrees about X and its yaw flipped
        // by 180; this final pose, not the raw forward, is what ResetToOrigin restores.
        Vector3 newRotation = new Vector3
            (90, transform.rotation.eulerAngles.y + 180, transform.rotation.eulerAngles.z);
        transform.rotation = Quaternion.Euler(newRotation);

        m_initialPosition = position;
        m_initialRotation = transform.rotation;
    }
    public void ResetToOrigin() {
        ResetDominoValues();
        transform.position = m_initialPosition;
        transform.rotation = m_initialRotation;
    }
    public void RemoveFromScreen() 
    {
        Destroy(gameObject);
        transform.position = DominoManager.offScreenPosition;
        ResetDominoValues();
    }
    public void MakeDominoFall() 
    {
        m_isFalling = true;
        m_dominoState = DominoState.Fallen;
    }

    private void ResetDominoValues() {
        // Stopping coroutines keeps a pending StartFalling from setting Fallen after the reset.
        StopAllCoroutines();
        m_isInPlay = false;
        m_isFalling = false;
        m_didTurn = false;
        m_shadow.SetActive(false);
        m_currentAnimFrame = 0;

        m_dominoState = DominoState.Straight;
    }

    IEnumerator StartFalling() {
        // The flag is set right away, so the animation begins while the state is still Straight;
        // the switch to Fallen comes m_fallingTime seconds later.
        m_isFalling = true;
        yield return new WaitForSeconds(m_fallingTime);
        m_dominoState = DominoState.Fallen;
    }
    private void DominoStateChanged() 
    {
        switch(m_dominoState) 
        {
            case DominoState.Straight:
                ChangeBoxColliderValues(true);
                ChangeSpriteRendererValues(true);
                break;
            case DominoState.Fallen:
                ChangeBoxColliderValues(false);
                ChangeSpriteRendererValues(false);
                break;
        }
    }
    private void ChangeSpriteRendererValues(bool straight) 
    {
        // The falling flag overrides both branches: while it is set the frame animation runs
        // whatever the state, and the static sprite or shadow is applied only after it clears.
        if(m_isFalling) 
        {
            AnimateDomino();
            return;
        }
        if(straight) 
        {
            m_spriteRenderer.sprite = m_Straight;
        } else 
        {
            m_spriteRenderer.sprite = m_fallenPiece != null ? m_fallenPiece : (m_fallenPiece = RandomDominoFace());
            m_shadow.SetActive(true);
        }
    }
    private void AnimateDomino() 
    {
        if(m_currentAnimFrame < m_spriteAnimation.Length) 
        {
            m_spriteRenderer.sprite = m_spriteAnimation[m_currentAnimFrame];
            MoveToNextFrame();
        } else 
        {
            // Past the last frame the flag clears, so the next physics step shows the static
            // sprite for the current state.
            m_isFalling = false;
        }
    }
    private void MoveToNextFrame() {
        // With maxDelay 2 and currentDelay starting at 0, the counter goes 0, 1, 2 before the
        // first advance and then restarts at 1, so frame 0 lasts three physics steps and each
        // later frame two.
        if (currentDelay >= maxDelay)
        {
            m_currentAnimFrame++;
            currentDelay = 0;
        }
        currentDelay++;
    }

    private Sprite RandomDominoFace() 
    {
        // m_FallenPieces must be non-empty, or the indexing throws.
        return m_FallenPieces[Random.Range(0, m_FallenPieces.Length)];
    }

    private void ChangeBoxColliderValues(bool straight) 
    {
        if(straight) 
        {
            m_boxCollider.center = BOXCOLLIDER_CENTER_UPRIGHT;
            m_boxCollider.size = BOXCOLLIDER_UPRIGHT;
            
        } else {
            m_boxCollider.center = BOXCOLLIDER_CENTER_FALLEN;
            m_boxCollider.size = BOXCOLLIDER_FALLEN;
        }
    }
}
