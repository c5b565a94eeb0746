using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DominoTests : SceneTest
{
    // A tutorial piece as the scene holds it: set up while inactive, then activated.
    static Domino2D Piece(string name)
    {
        var go = new GameObject(name) { tag = "Domino" };
        go.SetActive(false);
        var piece = go.AddComponent<Domino2D>();
        go.AddComponent<AudioSource>();
        piece.m_shadow = new GameObject(name + " shadow");
        piece.m_direction = new GameObject(name + " direction");
        piece.m_Straight = new Sprite { name = "upright" };
        piece.m_spriteAnimation = new[] { new Sprite { name = "frame0" }, new Sprite { name = "frame1" } };
        piece.m_FallenPieces = new[] { new Sprite { name = "face0" }, new Sprite { name = "face1" } };
        piece.m_fallingSounds = new[] { new AudioClip { name = "knock" } };
        piece.m_isInPlay = true;
        go.SetActive(true);
        return piece;
    }

    static DominoClass Piece3D(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        return go.AddComponent<DominoClass>();
    }

    /// <summary>
    /// Gives the touched piece the hitter's BoxCollider as its trigger contact, the way Program's
    /// Run does.
    /// </summary>
    static void Touch(Domino2D hitter, Domino2D piece) =>
        piece.gameObject.SendMessage("OnTriggerEnter", hitter.GetComponent<BoxCollider>());

    [Fact]
    public void PiecePlacedFlatFallsAtOnceResetsToThatPoseAndLeavesTheScreen()
    {
        var piece = Piece("d");
        piece.Place(new Vector3(1, 2, 3), new Vector3(0, 0, 1));
        // Placing with direction (0,0,1) lays the piece flat: its rotation reads (90, 180, 0) and
        // its up points along -z.
        Assert.Equal(new Vector3(90, 180, 0), piece.transform.rotation.eulerAngles);
        Assert.Equal(new Vector3(0, 0, -1), piece.transform.up);

        piece.MakeDominoFall();
        Assert.True(piece.m_isFalling);
        Assert.Equal(Domino2D.DominoState.Fallen, piece.m_dominoState);
        Engine.Run(0.1f);
        Touch(Piece("hitter"), piece);
        piece.transform.position = Vector3.zero;
        piece.transform.rotation = Quaternion.identity;
        // The transform is moved to the origin first, so the checks pass only if the reset
        // restores the pose Place gave, (1,2,3) and (90,180,0). The 0.5 s run lets any pending
        // coroutine finish, and the reset also clears m_isInPlay.
        piece.ResetToOrigin();
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(1, 2, 3), piece.transform.position);
        Assert.Equal(new Vector3(90, 180, 0), piece.transform.rotation.eulerAngles);
        Assert.Equal(Domino2D.DominoState.Straight, piece.m_dominoState);
        Assert.False(piece.m_isFalling || piece.m_isInPlay);
        Assert.Equal(0, piece.m_currentAnimFrame);

        piece.RemoveFromScreen();
        Assert.Equal(DominoManager.offScreenPosition, piece.transform.position);
        // FindObjectsOfType lists only objects active in the hierarchy, so removal leaves the
        // piece inactive or destroyed as well as parked.
        Assert.DoesNotContain(piece, GameObject.FindObjectsOfType<Domino2D>());
    }

    [Fact]
    public void TouchedPieceAnimatesThenLiesFallenWithAFaceAndShadow()
    {
        var piece = Piece("d");
        piece.m_fallingTime = 0.1f;
        var renderer = piece.GetComponent<SpriteRenderer>();
        var box = piece.GetComponent<BoxCollider>();

        Touch(Piece("hitter"), piece);
        Assert.Contains("d plays knock", Lines);
        Assert.True(piece.m_isFalling);

        var frames = new List<string>();
        // A 0.1 s fall is five steps, and the state stays Straight through all of them. With two
        // animation frames, the first shows for three steps and the second for two.
        for (int step = 0; step < 5; step++)
        {
            Assert.Equal(Domino2D.DominoState.Straight, piece.m_dominoState);
            Engine.Step();
            frames.Add(renderer.sprite.name);
        }
        Assert.Equal(new[] { "frame0", "frame0", "frame0", "frame1", "frame1" }, frames);
        // The box shrinks to 0.07 tall as the fall ends, on the same step the state becomes
        // Fallen.
        Assert.Equal(new Vector3(0.28f, 0.07f, 1f), box.size);
        Assert.Equal(Domino2D.DominoState.Fallen, piece.m_dominoState);

        // One step later the box is 0.49 tall, centred 0.22 below the piece, with the shadow
        // hidden. On the step after that, a face from m_FallenPieces is set, the shadow is shown,
        // and the face is kept on later steps.
        Engine.Step();
        Assert.Equal(new Vector3(0.28f, 0.49f, 1f), box.size);
        Assert.Equal(new Vector3(0f, -0.22f, 0f), box.center);
        Assert.False(piece.m_shadow.activeInHierarchy);

        Engine.Step();
        var face = renderer.sprite;
        Assert.Contains(face, piece.m_FallenPieces);
        Assert.True(piece.m_shadow.activeInHierarchy);
        Engine.Run(0.1f);
        Assert.Same(face, renderer.sprite);
    }

    [Fact]
    public void OppositeStandingHitterTurnsOnceAndOtherTouchesChangeNothing()
    {
        var hitter = Piece("hitter");
        var piece = Piece("d");
        hitter.Place(Vector3.zero, new Vector3(0, 0, 1));
        piece.Place(new Vector3(0, 0, 1), new Vector3(0, 0, -1));

        Touch(hitter, piece);
        // The touch turns the hitter so both ups share a direction, and it marks m_didTurn.
        Assert.True(Vector3.Dot(hitter.transform.up, piece.transform.up) > 0);
        Assert.True(hitter.m_didTurn);

        // Placed back facing +z, the hitter touches the now falling piece again and is not turned
        // a second time, nor is a fallen hitter below.
        hitter.Place(Vector3.zero, new Vector3(0, 0, 1));
        Touch(hitter, piece);
        Assert.True(Vector3.Dot(hitter.transform.up, piece.transform.up) < 0);

        var fallen = Piece("fallen");
        fallen.Place(Vector3.zero, new Vector3(0, 0, 1));
        fallen.MakeDominoFall();
        Touch(fallen, piece);
        Assert.False(fallen.m_didTurn);

        var notInPlay = Piece("idle");
        notInPlay.m_isInPlay = false;
        Touch(hitter, notInPlay);
        var untouched = Piece("untouched");
        hitter.gameObject.tag = "Untagged";
        Touch(hitter, untouched);
        Assert.False(notInPlay.m_isFalling || untouched.m_isFalling);
        // Neither a piece out of play nor a hitter without the Domino tag starts a fall or a
        // sound.
        Assert.Equal(0, Count("idle plays") + Count("untouched plays"));
    }

    [Fact]
    public void PhysicsPieceIsPlacedPushedOnceResetAndRemoved()
    {
        var piece = Piece3D("d");
        var body = piece.GetComponent<Rigidbody>();
        var frozen = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        Assert.Equal(DominoClass.DominoState.InPool, piece.m_dominoState);
        Assert.True(body.isKinematic);
        Assert.Equal(frozen, body.constraints);

        Engine.Step();
        piece.m_forceDamper = 2f;
        piece.m_YDif = 0.5f;
        piece.Place(new Vector3(1, 0, 0), new Vector3(1, 0, 0));
        // The placed height is 0.3 above the given point, not the 0.5 set in m_YDif, and forward
        // takes the given direction.
        Assert.Equal(new Vector3(1, 0.3f, 0), piece.transform.position);
        Assert.Equal(new Vector3(1, 0, 0), piece.transform.forward);
        Assert.Equal(DominoClass.DominoState.Upright, piece.m_dominoState);
        Assert.True(piece.m_isEnabled && !body.isKinematic);

        piece.MakeDominoFall(new Vector3(4, 0, 0));
        piece.MakeDominoFall(new Vector3(0, 0, 4));
        // Only the first push acts. Velocity is (4,0,0) / m_forceDamper 2 = (2,0,0). The angular
        // velocity Cross(offset, (2,0,0)) = (0,0,-1) means the force acted 0.5 above the piece's
        // position, the m_YDif value. m_lastForceDirection keeps the undamped (4,0,0).
        Assert.Equal(new Vector3(2, 0, 0), body.velocity);
        Assert.Equal(new Vector3(0, 0, -1), body.angularVelocity);
        Assert.Equal(new Vector3(4, 0, 0), piece.m_lastForceDirection);
        Assert.Equal(DominoClass.DominoState.Fallen, piece.m_dominoState);

        piece.transform.position = Vector3.zero;
        piece.ResetToOrigin();
        Assert.Equal(new Vector3(1, 0.3f, 0), piece.transform.position);
        Assert.Equal(DominoClass.DominoState.Upright, piece.m_dominoState);

        piece.RemoveRigidBodyConstraints();
        Assert.Equal(RigidbodyConstraints.None, body.constraints);

        piece.RemoveFromScreen();
        piece.ResetToOrigin();
        // Once the piece is removed, a reset leaves it parked, kinematic and frozen.
        Assert.Equal(DominoManager.offScreenPosition, piece.transform.position);
        Assert.True(!piece.m_isEnabled && body.isKinematic);
        Assert.Equal(frozen, body.constraints);
    }

    [Fact]
    public void CollisionPushesTheTouchedPieceAlongOrAgainstTheTouchersForward()
    {
        var toucher = Piece3D("a");
        var ahead = Piece3D("b");
        var facing = Piece3D("c");
        var idle = Piece3D("idle");
        var standing = Piece3D("standing");
        Engine.Step();
        standing.Place(new Vector3(0, 0, 2), new Vector3(0, 0, 1));
        // The toucher faces +z. Ahead's forward (1,0,1) leans the same way and is pushed along +z,
        // while facing's (-1,0,-1) leans against it and is pushed along -z, each with a unit
        // force.
        toucher.Place(Vector3.zero, new Vector3(0, 0, 1));
        ahead.Place(new Vector3(0, 0, 1), new Vector3(1, 0, 1));
        facing.Place(new Vector3(0, 0, -1), new Vector3(-1, 0, -1));

        toucher.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = ahead.GetComponent<BoxCollider>() });
        toucher.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = facing.GetComponent<BoxCollider>() });
        Assert.Equal(new Vector3(0, 0, 1), ahead.m_lastForceDirection);
        Assert.Equal(new Vector3(0, 0, -1), facing.m_lastForceDirection);

        idle.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = standing.GetComponent<BoxCollider>() });
        Assert.Equal(DominoClass.DominoState.Upright, standing.m_dominoState);
    }

    [Fact]
    public void TutorialShowsDropsResetsAndHidesItsRowWhileActive()
    {
        var pieces = new[] { Piece("d0"), Piece("d1") };
        var tween = new GameObject("Start button").AddComponent<TweenAlpha>();
        tween.enabled = false;
        var go = new GameObject("Tutorial");
        var tutorial = go.AddComponent<DominoTutorial>();
        tutorial.m_firstDomino = pieces[0];
        tutorial.m_startBtnTween = tween;
        tutorial.m_showDominosInTime = tutorial.m_makeDominosFallInTime = tutorial.m_hideDominosInTime = 0.5f;

        // One step in, the tutorial has hidden its row, including d1, which it was not given.
        Engine.Step();
        Assert.All(pieces, p => Assert.False(p.gameObject.activeInHierarchy));

        // After 1.5 s more, the row shows and the start button tween is enabled and played forward
        // to 1.
        Engine.Run(1.5f);
        Assert.All(pieces, p => Assert.True(p.gameObject.activeInHierarchy));
        Assert.True(tween.enabled);
        Assert.Equal(1f, tween.value);

        // After 0.5 s more, the first piece is falling and has reached Fallen, and the tween is
        // back at 0.
        Engine.Run(0.5f);
        Assert.True(pieces[0].m_isFalling);
        Assert.Equal(Domino2D.DominoState.Fallen, pieces[0].m_dominoState);
        Assert.Equal(0f, tween.value);

        // After 0.48 s more, the shadow is up. m_didTurn is set so the reset can be seen to clear
        // it, and one more step hides the row and resets the first piece.
        Engine.Run(0.48f);
        Assert.True(pieces[0].m_shadow.activeInHierarchy);
        pieces[0].m_didTurn = true;
        Engine.Step();
        Assert.All(pieces, p => Assert.False(p.gameObject.activeInHierarchy));
        Assert.Equal(Domino2D.DominoState.Straight, pieces[0].m_dominoState);
        Assert.False(pieces[0].m_isFalling || pieces[0].m_didTurn || pieces[0].m_shadow.activeInHierarchy);
        Assert.Equal(0, pieces[0].m_currentAnimFrame);

        // Half a second later the row shows again as the cycle repeats. Deactivating the tutorial
        // stops its coroutines, so no further fall comes.
        Engine.Run(0.5f);
        Assert.All(pieces, p => Assert.True(p.gameObject.activeInHierarchy));
        go.SetActive(false);
        Engine.Run(1f);
        Assert.False(pieces[0].m_isFalling);
    }
}
