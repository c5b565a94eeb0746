// The engine's part for the main menu scene: builds the scene with the scripts' inspector fields set,
// runs it on the Unity stand-in's loop, delivers the trigger contacts that physics would (each fallen
// piece touches the next in the row) and presses the buttons a player would.
using System;
using AdmobAdLib;
using MELRATEC.Adverts;
using UnityEngine;

// Top-level statements build the objects, set their inspector fields, and then alternate Run,
// which advances simulated time, with Press, which logs a timestamped press and calls its handler.
// Run keeps the row and the wasFallen flags made here, so a contact goes out when a piece turns
// fallen, not on every step it lies fallen.
Application.loadedLevelName = "MainMenu";
IAS.Instance.AdUrl = "http://localhost/advert";

var adManager = new GameObject("AdManager").AddComponent<AdManager>();
adManager.m_numberOfPlaysAllowed = 3;
var advert = new GameObject("In-house advert");
advert.AddComponent<UITexture>();
var iasTexture = advert.AddComponent<IASTexture>();

var tutorialObject = new GameObject("Tutorial");
tutorialObject.SetActive(false);
var row = new Domino2D[4];
var wasFallen = new bool[row.Length];
for (int i = 0; i < row.Length; i++)
{
    var go = Child(tutorialObject, "Domino " + i);
    go.tag = "Domino";
    var piece = row[i] = go.AddComponent<Domino2D>();
    go.AddComponent<AudioSource>();
    piece.m_shadow = Child(go, "Shadow");
    piece.m_direction = Child(go, "Direction");
    piece.m_Straight = new Sprite();
    piece.m_spriteAnimation = new[] { new Sprite(), new Sprite(), new Sprite() };
    piece.m_FallenPieces = new[] { new Sprite(), new Sprite() };
    piece.m_fallingSounds = new[] { new AudioClip { name = "knock" }, new AudioClip { name = "clack" } };
    piece.m_isInPlay = true;
    // Pieces stand 0.3 apart along x, at 0, 0.3, 0.6 and 0.9, each placed facing +x.
    piece.Place(new Vector3(i * 0.3f, 0, 0), new Vector3(1, 0, 0));
}
var tutorial = tutorialObject.AddComponent<DominoTutorial>();
tutorial.m_firstDomino = row[0];
tutorial.m_showDominosInTime = 0.5f;
tutorial.m_makeDominosFallInTime = 1f;
tutorial.m_hideDominosInTime = 2f;
tutorial.m_startBtnTween = Child(tutorialObject, "Start button").AddComponent<TweenAlpha>();
tutorial.m_startBtnTween.enabled = false;

var menu = new GameObject("Main menu").AddComponent<MainMenuActions>();
menu.m_firstScreen = new GameObject("First screen");
menu.m_secondScreen = new GameObject("Second screen");
menu.m_secondScreen.SetActive(false);
menu.m_tutorial = tutorialObject;
menu.m_trail = new GameObject("Trail");
menu.m_trail.SetActive(false);
var recorder = new GameObject("Recorder").AddComponent<EveryplayManager>();

Run(1f);
Press("the in-house advert", iasTexture.OpenURL);
Press("second screen", menu.GotoSecondScreen);
Run(5f);
Press("record", recorder.StartRecording);
Run(0.5f);
Press("pause", recorder.PauseRecording);
Press("stop", recorder.StopRecording);
Press("play last", recorder.PlayLastVideo);
Press("share", recorder.ShareVideo);
Press("more games", adManager.MoreGamesBtnClicked);
Press("play", menu.PlayGame);
Run(1f);
Press("close on the advert", AdmobAd.Instance().Close);

static GameObject Child(GameObject parent, string name)
{
    var go = new GameObject(name);
    go.transform.parent = parent.transform;
    return go;
}

static void Press(string button, Action action)
{
    Console.WriteLine($"[{Engine.time:F2} s] player presses {button}");
    action();
}

void Run(float seconds)
{
    // Steps are 0.02 s each, so Run(0.5f) takes 25 steps and Run(5f) takes 250.
    for (int n = (int)Math.Round(seconds / Engine.fixedDeltaTime); n > 0; n--)
    {
        Engine.Step();
        for (int i = 0; i < row.Length; i++)
        {
            // A hidden piece does not count, so hiding or resetting the row clears its flag and
            // the next fall of that piece is reported again.
            bool fallen = row[i].m_dominoState == Domino2D.DominoState.Fallen && row[i].gameObject.activeInHierarchy;
            // The last piece has no neighbour, so its fall sends nothing.
            if (fallen && !wasFallen[i] && i + 1 < row.Length)
            {
                Console.WriteLine($"[{Engine.time:F2} s] {row[i].gameObject.name} has fallen onto {row[i + 1].gameObject.name}");
                row[i + 1].gameObject.SendMessage("OnTriggerEnter", row[i].GetComponent<BoxCollider>());
            }
            wasFallen[i] = fallen;
        }
    }
}
