/*
 * Plays a looping domino demo on start. Every Domino2D in the scene is gathered and hidden, then
 * after one second a chain of coroutines repeats for as long as this component runs: wait, show
 * the dominos, fade the start button in, wait, topple the first domino, fade the button out, wait,
 * then reset and hide the dominos. Each coroutine starts the next one, so a single chain cycles.
 */
using UnityEngine;
using System.Collections;

public class DominoTutorial : MonoBehaviour {

    public delegate void SimpleCallBack();

    [HideInInspector]
    public Domino2D[] m_dominosInTutorial;
    public Domino2D   m_firstDomino;

    public float m_showDominosInTime;
    public float m_makeDominosFallInTime;
    public float m_hideDominosInTime;

    public TweenAlpha m_startBtnTween;
    void Start()
    {
        // FindObjectsOfType returns only active objects, so dominos must be active when the scene
        // starts or they are never shown, reset or hidden.
        m_dominosInTutorial = FindObjectsOfType<Domino2D>();

        SetDominoGameObjectState(false);

        StartCoroutine(IntroMovement());
    }

    IEnumerator IntroMovement()
    {
        yield return new WaitForSeconds(1f);
        StartCoroutine(ShowDominos());

    }

    IEnumerator ShowDominos()
    {
        
        yield return new WaitForSeconds(m_showDominosInTime);

        SetDominoGameObjectState(true);

        StartCoroutine(MakeDominoFall());
        
    }

    IEnumerator MakeDominoFall()
    {
        m_startBtnTween.enabled = true;
        m_startBtnTween.PlayForward();

        yield return new WaitForSeconds(m_makeDominosFallInTime);

      

        m_firstDomino.MakeDominoFall();

        StartCoroutine(HideDominos());
    }

    IEnumerator HideDominos()
    {
        m_startBtnTween.PlayReverse();
        yield return new WaitForSeconds(m_hideDominosInTime);

        // The callback runs synchronously right after the reset loop, so the dominos are already
        // hidden before ShowDominos begins its wait.
        ResetDominos(delegate {

            SetDominoGameObjectState(false);
        
        });
        
        StartCoroutine(ShowDominos());
    }
    
    void ResetDominos(SimpleCallBack callback)
    {
        for(int i =0; i< m_dominosInTutorial.Length; i++)
        {
            m_dominosInTutorial[i].m_isFalling = false;
            m_dominosInTutorial[i].m_didTurn = false;
            m_dominosInTutorial[i].m_shadow.SetActive(false);

            m_dominosInTutorial[i].m_currentAnimFrame = 0;
            m_dominosInTutorial[i].m_dominoState = Domino2D.DominoState.Straight;
        }

        callback();
    }

    void SetDominoGameObjectState(bool state)
    {
        for(int i =0; i< m_dominosInTutorial.Length; i ++)
        {
            m_dominosInTutorial[i].gameObject.SetActive(state);
        }
    }
}
