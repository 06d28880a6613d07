/*
 * Drives the baby VR rig through scripted frames and checks what its components do in response:
 * crawling, dashing, standing, turning, height calibration, the start rattle, the tutorial, hand
 * poses and the rig lookups. Every test starts from Host.Clear, builds a rig with Scene.Rig or
 * Scene.Baby, and then injects input with Scene.Press, Scene.Reach or a raised touchpad-axis
 * event. It advances time with Host.Frame or Host.Run before it reads positions, flags and
 * Host.Log. The helpers at the top form the common vocabulary: floor strokes, axis nudges, clicks,
 * grabbable toys and the start rattle scene. They share only the scene that Host and Scene hold,
 * which is why each test resets it first.
 */
using System.Linq;
using MelvoLor.Interactables;
using UnityEngine;
using UnityEngine.AI;
using VRTK;
using VRTK.Examples;
using VRTK.GrabAttachMechanics;
using Xunit;
using Heads = VRTK.VRTK_DeviceFinder.Headsets;
using Pads = VRTK.SDK_BaseController.ControllerType;
using B = VRTK.VRTK_ControllerEvents.ButtonAlias;

public class RigTests
{

    /// <summary>Puts the hand on the floor in front and pulls it back 0.05 a frame.</summary>
    static void Stroke(GameObject hand, int frames)
    {
        // The loop runs frames + 1 times, so the hand visits frames + 1 positions and is pulled
        // back by frames steps. With frames = 6 the hand goes from z 0.4 to 0.1, a pull of 0.3.
        // With frames = 0 it is only set down at z 0.4, with no pull.
        for (int i = 0; i <= frames; i++)
        {
            // Only x is kept from the current local position. Local y is forced to 0, which puts
            // the hand at floor level relative to its parent.
            hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, 0, 0.4f - 0.05f * i);
            // One frame per position lets the crawl code see each 0.05 step as a separate delta.
            Host.Frame();
        }
    }

    /// <summary>
    /// Raises the axis-changed event directly, with no button press. The stick tests use this to
    /// move a thumbstick without clicking it.
    /// </summary>
    static void Axis(GameObject hand, float x, float y)
    {
        hand.GetComponent<VRTK_ControllerEvents>().OnTouchpadAxisChanged(new ControllerInteractionEventArgs { touchpadAxis = new Vector2(x, y) });
    }

    /// <summary>
    /// A full click: press, then release. Anything that fires on either edge sees both edges before
    /// the next line runs.
    /// </summary>
    static void Click(GameObject hand, B button)
    {
        Scene.Press(hand, button);
        Scene.Press(hand, button, false);
    }

    /// <summary>
    /// Builds a grabbable and usable interactable of type T with a 0.2 box collider. Its touch
    /// volume therefore spans 0.1 either side of its position. With gravity off it stays where it
    /// was placed between frames.
    /// </summary>
    static GameObject Toy<T>(string name, Vector3 position) where T : VRTK_InteractableObject
    {
        var go = Scene.Make(name, position, typeof(BoxCollider), typeof(Rigidbody));
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        go.GetComponent<Rigidbody>().useGravity = false;
        var toy = go.AddComponent<T>();
        toy.isGrabbable = toy.isUsable = true;
        return go;
    }

    /// <summary>The start: the rattle with its teleport mark, hand skins and family photos, the tutorial guide and the headset start.</summary>
    static BabyVRTK_StartRattle Rattle()
    {
        // The yaw of 90 on this mark is what J10 expects the head to face after teleporting.
        var mark = Scene.Make("TeleportLocation", new Vector3(4, 0, 3));
        mark.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The tutorial starts at (0, -10, 0). J11 checks that it is still there until the rattle
        // is used.
        var tutorial = Scene.Make("CrawlTutorial", new Vector3(0, -10, 0), typeof(Animator), typeof(CrawlTutorial)).GetComponent<CrawlTutorial>();
        // Scene.Set returns the object it was given, so the calls nest. Here "anim" and
        // "animStateName" are both set on the tutorial, and "Crawl" is the state J11 later expects
        // the Animator to enter.
        Scene.Set(Scene.Set(tutorial, "anim", tutorial.GetComponent<Animator>()), "animStateName", "Crawl");
        var rattle = Toy<BabyVRTK_StartRattle>("StartRattle", new Vector3(0.3f, 0.5f, 0.6f)).GetComponent<BabyVRTK_StartRattle>();
        rattle.teleportLocation = mark.transform;
        rattle.leftRenderer = BabyParts.LeftHandModule.GetComponentInChildren<MeshRenderer>();
        rattle.rightRenderer = BabyParts.RightHandModule.GetComponentInChildren<MeshRenderer>();
        // The three skin materials and the three family meshes line up by index. J10 depends on
        // this order when it looks up the mesh at the same index as the chosen skin.
        rattle.allHandMaterial = new[] { "SkinLight", "SkinTan", "SkinDark" }.Select(n => new Material((Shader)null) { name = n }).ToArray();
        rattle.familyFrameMesh = new[] { "FamilyLight", "FamilyTan", "FamilyDark" }.Select(n => new Mesh { name = n }).ToArray();
        rattle.familyFrameObj = Scene.Make("FamilyFrame", new Vector3(2, 1, 2), typeof(MeshFilter)).GetComponent<MeshFilter>();
        Scene.Set(rattle, "tutorial", tutorial);
        // The returned rattle also carries a HeadsetSpecificStart component, made here with the
        // default Vector3.zero position.
        return Scene.Set(rattle, "startScript", Scene.Make("HeadsetSpecificStart", Vector3.zero, typeof(HeadsetSpecificStart)).GetComponent<HeadsetSpecificStart>());
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // A tolerance of 0.001 world units, so the float error left over from rotations does not
        // fail vector checks.
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void J01_BabyParts_HandsOutTheRigParts_AndRestartsEatParticlesAndSounds()
    {
        // Resets the host state so that singletons such as BabyParts.Instance and the log from
        // earlier tests cannot leak in.
        Host.Clear();
        var rig = Scene.Baby();
        GameObject red = Scene.Make("EP_red", Vector3.zero, typeof(ParticleSystem)), bubble = Scene.Make("EP_bubble", Vector3.zero, typeof(ParticleSystem));
        var source = Scene.Make("EatSound", Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        // The particle objects and the audio source are assigned by field name on the BabyParts
        // instance before the first frame runs.
        Scene.Set(Scene.Set(Scene.Set(BabyParts.Instance, "EP_red", red), "EP_bubble", bubble), "eatSoundSource", source);
        Host.Frame();

        Assert.Same(rig.head.transform.parent, BabyParts.VRTKRoot);
        // Crawl and dash-back are expected to live on the same GameObject.
        Assert.Same(BabyParts.CrawlComponent.gameObject, BabyParts.DashBackComponent.gameObject);
        Assert.True(BabyParts.LeftHandModule.IsLeftHand && !BabyParts.RightHandModule.IsLeftHand);
        Assert.Same(rig.right, BabyParts.RightHandTurn.gameObject);
        Assert.Same(rig.head, BabyParts.HeadsetFader.gameObject);
        // Two plays of Red without a second argument and one play of Bubble with false give the
        // recorded counts of 3 and 1 below, so the argument changes how many plays a call records.
        BabyParts.PlayEatParticle(BabyParts.EatParticleType.Red);
        BabyParts.PlayEatParticle(BabyParts.EatParticleType.Red);
        BabyParts.PlayEatParticle(BabyParts.EatParticleType.Bubble, false);
        Assert.Equal(3, red.GetComponent<ParticleSystem>().PlayCount);
        Assert.Equal(1, bubble.GetComponent<ParticleSystem>().PlayCount);
        BabyParts.StopEatParticle(BabyParts.EatParticleType.Bubble);
        // Stopping a particle must both deactivate its object and stop the system.
        Assert.False(bubble.activeSelf || bubble.GetComponent<ParticleSystem>().isPlaying);
        // A type value outside the enum yields null instead of an exception.
        Assert.Null(BabyParts.GetParticleObjectByType((BabyParts.EatParticleType)99));

        AudioClip munch = new AudioClip("munch"), hiccup = new AudioClip("hiccup");
        BabyParts.PlayEatSoundEffect(munch);
        // The extra arguments are read by the assertions below as a pitch range of 0.9 to 1.1 and
        // a volume of 0.5.
        BabyParts.PlayEatSoundEffect(hiccup, 0.9f, 1.1f, 0.5f);
        // Both clips must be recorded in call order, so the second call must not replace the
        // first.
        Assert.Equal(new[] { munch, hiccup }, source.Played);
        Assert.True(source.isPlaying && source.clip == hiccup && source.volume == 0.5f);
        Assert.InRange(source.pitch, 0.9f, 1.1f);
    }

    [Fact]
    public void J02_DeviceInfo_AnswersFromTheRegisteredRig()
    {
        Host.Clear();
        // A Rift CV1 headset with Touch controllers, so the Oculus flags below are true and the
        // Vive flags are false.
        var rig = Scene.Rig(Heads.OculusRiftCV1, Pads.Oculus_OculusTouch);
        var scripts = Scene.Make("PlayAreaScripts", Vector3.zero);
        // The play-area scripts object is found by this tag. The lookup test later shows the
        // warning given when no such object exists.
        scripts.tag = "VRTKPlayAreaScripts";
        // The left grip is held down, so IsButtonPressed reports true only for the left hand and
        // the GripPress alias.
        Scene.Press(rig.left, B.GripPress);

        Assert.Same(rig.head, VRTKDeviceInfo.Head);
        Assert.Same(rig.head.GetComponent<Camera>(), VRTKDeviceInfo.Camera);
        Assert.Same(rig.head.transform.parent.gameObject, VRTKDeviceInfo.GetPart(VRRigPart.PlayArea));
        Assert.Same(scripts, VRTKDeviceInfo.VRTKPlayAreaScripts);
        Assert.True(VRTKDeviceInfo.IsUsingOculusTouch && VRTKDeviceInfo.IsOculusHeadset);
        Assert.False(VRTKDeviceInfo.IsUsingViveWand || VRTKDeviceInfo.IsViveHeadset);
        Assert.True(VRTKDeviceInfo.IsLeftHand(rig.left) && VRTKDeviceInfo.IsRightHand(rig.right) && !VRTKDeviceInfo.IsRightHand(rig.left));
        Assert.Same(rig.right, VRTKDeviceInfo.GetHand(SDK_BaseController.ControllerHand.Right));
        Assert.Same(rig.left.GetComponent<VRTK_ControllerEvents>(), VRTKDeviceInfo.GetControllerEvents(SDK_BaseController.ControllerHand.Left));
        Assert.True(VRTKDeviceInfo.IsButtonPressed(SDK_BaseController.ControllerHand.Left, B.GripPress));
        Assert.False(VRTKDeviceInfo.IsButtonPressed(SDK_BaseController.ControllerHand.Right, B.GripPress));
        // Undefined is never reported as pressed, even on a hand that has a button down.
        Assert.False(VRTKDeviceInfo.IsButtonPressed(SDK_BaseController.ControllerHand.Left, B.Undefined));

        rig.right.transform.rotation = Quaternion.Euler(0, 90, 0);
        // RealHandTransform is created as a child of the controller. The next two assertions show
        // that it is parented there and that a second read returns the same instance instead of
        // making a new one.
        Transform real = VRTKDeviceInfo.Right.RealHandTransform;
        Assert.Same(rig.right.transform, real.parent);
        Assert.Same(real, VRTKDeviceInfo.Right.RealHandTransform);
        // The expected forward is the controller's yaw of 90 applied after an 86-degree pitch
        // about x, so the real hand points almost straight down along the controller's yaw.
        Near(Quaternion.Euler(0, 90, 0) * Quaternion.Euler(86, 0, 0) * Vector3.forward, VRTKDeviceInfo.Right.RealHandForward);
    }

    [Fact]
    public void J03_Crawling_HandPulledBackAlongTheFloor_MovesBodyAndRootForwardAtBabyHeight()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var crawl = BabyParts.CrawlComponent;
        // Before Scene.Calibrate, a two-step stroke must not move the crawl body at all.
        Stroke(rig.right, 2);
        Assert.Equal(Vector3.zero, crawl.transform.position);
        Scene.Calibrate(rig);
        // Calibration sets the head to a baby height of 0.62 and records the floor at y 0.
        Assert.Equal(0.62f, rig.head.transform.position.y, 3);
        Assert.Equal(0f, crawl.FloorY);

        // Seven positions and six 0.05 steps give a 0.3 pull. The expected 0.375 is that pull
        // times 1.25, the same ratio J04 shows when a 0.04 pull becomes a crawlDelta of 0.05.
        Stroke(rig.right, 6);
        // The extra frame lets the last delta be applied before the root position is read.
        Host.Frame();
        Assert.True(crawl.isCrawling);
        Assert.Equal(0.375f, BabyParts.VRTKRoot.position.z, 3);
        // Crawling moves the root in z only; the head stays at the calibrated 0.62.
        Assert.Equal(0.62f, rig.head.transform.position.y, 3);
        Near(new Vector3(0, 0, 0.375f), crawl.transform.position);
    }

    [Fact]
    public void J04_HandModule_PinsALowHandToTheFloor_AndTurnsItsPullBackIntoCrawlDelta()
    {
        Host.Clear();
        var rig = Scene.Baby();
        HandModule left = BabyParts.LeftHandModule, right = BabyParts.RightHandModule;
        Scene.Calibrate(rig);
        Near(rig.left.transform.position, left.transform.position);
        Assert.False(left.HandColliding);

        // The right hand is behind the body (z -0.3) at floor level, and the left hand is ahead
        // and 0.02 below the floor. Both touch the floor, but only the left one counts as
        // crawling.
        rig.right.transform.localPosition = new Vector3(0.25f, 0, -0.3f);
        rig.left.transform.localPosition = new Vector3(-0.25f, -0.02f, 0.4f);
        Host.Frame();
        Assert.True(left.CrawlingOnHand && left.HandColliding);
        Assert.True(right.HandColliding);
        Assert.False(right.CrawlingOnHand);
        // The hand visual is held at y 0.045 while the controller is below the floor, and x still
        // follows the controller.
        Assert.Equal(0.045f, left.transform.position.y, 3);
        Assert.Equal(rig.left.transform.position.x, left.transform.position.x, 3);

        rig.left.transform.localPosition += new Vector3(0, 0, -0.04f);
        Host.Frame();
        // A pull of 0.04 becomes a crawlDelta of 0.05, a ratio of 1.25. The same ratio explains
        // the 0.375 in J03 and the 0.0375 in the two-hand test.
        Assert.Equal(0.05f, left.crawlDelta, 3);
        Assert.Equal(0f, right.crawlDelta);
        foreach (float y in new[] { -0.3f, 0.2f, -0.02f })
        {
            // The hand goes below the floor at -0.3, is lifted to 0.2, then returns to -0.02. The
            // 30 frames that follow check that the hand settles back into crawling and stays
            // there.
            rig.left.transform.localPosition = new Vector3(-0.25f, y, 0.36f);
            Host.Frame();
        }
        // Host.Frame is in the loop's increment, so each check is followed by a frame.
        for (int i = 0; i < 30; i++, Host.Frame())
            Assert.True(left.CrawlingOnHand);
    }

    [Fact]
    public void J05_DashBack_TouchpadPushedDown_DashesTheBodyBackOncePerPress()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var crawl = BabyParts.CrawlComponent;
        Scene.Calibrate(rig);
        // A pull of -0.5 is too shallow to dash, while -0.9 below dashes.
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0, -0.5f));
        Assert.False(crawl.isDashing);
        Scene.Press(rig.left, B.TouchpadPress, false);

        Scene.Press(rig.right, B.TouchpadPress, true, new Vector2(0, -0.9f));
        Assert.True(crawl.isDashing);
        // A dash is expected to finish within 0.4 seconds and move the body back by 0.02 to 0.03.
        Host.Run(0.4f);
        Assert.False(crawl.isDashing);
        float z = crawl.transform.position.z;
        Assert.InRange(z, -0.03f, -0.02f);
        Scene.Press(rig.right, B.TouchpadPress, false);
        // The right touchpad is released before the left presses, so this is a new press and
        // dashes again. The range allows a slightly shorter second dash.
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0.1f, -1));
        Host.Run(0.4f);
        Assert.InRange(crawl.transform.position.z, 2 * z - 0.005f, 2 * z + 0.001f);
        // The head follows the body in z after both dashes.
        Assert.Equal(crawl.transform.position.z, rig.head.transform.position.z, 4);
    }

    [Fact]
    public void J06_StandUp_TouchpadPushedUp_RaisesTheRootUntilReleased()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var crawl = BabyParts.CrawlComponent;
        Scene.Calibrate(rig);
        float y = BabyParts.VRTKRoot.position.y;
        // One hand pushed up to 0.5 is not enough to stand.
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0, 0.5f));
        Assert.False(crawl.isStanding);

        // Standing starts only once both touchpads are pushed up far enough: right at 0.9, then
        // left at 0.95 with a small x of 0.1.
        Scene.Press(rig.right, B.TouchpadPress, true, new Vector2(0, 0.9f));
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0.1f, 0.95f));
        Host.Run(0.1f);
        Assert.True(crawl.isStanding);
        // Standing raises the root by exactly 0.6.
        Assert.Equal(y + 0.6f, BabyParts.VRTKRoot.position.y, 4);
        Scene.Press(rig.right, B.TouchpadPress, false);
        Scene.Press(rig.left, B.TouchpadPress, false);
        // Releasing the touchpads ends standing at once, with no frame in between, and restores
        // the root height.
        Assert.False(crawl.isStanding);
        Assert.Equal(y, BabyParts.VRTKRoot.position.y, 4);
    }

    [Fact]
    public void J07_TurnAction_SwipesTurnThePlayAreaAboutTheHead45DegreesEach()
    {
        Host.Clear();
        var rig = Scene.Baby();
        // The head is offset 0.3 in x from the play area, so a turn must pivot on the head, not on
        // the area origin.
        rig.head.transform.localPosition = new Vector3(0.3f, 0.6f, 0);
        Host.Frame();
        // Both turn actions start without controller events and log this line once each while they
        // look the events up.
        Assert.Equal(2, Host.Log.Count(l => l == "controller event component not defined. attempting to find."));
        Vector3 head = rig.head.transform.position;
        Transform area = rig.head.transform.parent;

        foreach (float x in new[] { 0.45f, 0.7f, 0, 0.9f, -0.9f })
            Axis(rig.right, x, 0);
        rig.right.GetComponent<VRTK_ControllerEvents>().OnTouchpadTouchEnd(new ControllerInteractionEventArgs());
        Axis(rig.left, 0.7f, 0.1f);
        Host.Run(0.5f);
        Assert.Equal(90f, area.eulerAngles.y, 2);
        Near(head, rig.head.transform.position);
        // Yawing 90 degrees about the head point turns the area origin's offset from the head,
        // (-0.3, 0, 0), into (0, 0, 0.3). Adding the head's x of 0.3 gives (0.3, 0, 0.3).
        Near(new Vector3(0.3f, 0, 0.3f), area.position);
    }

    [Fact]
    public void J08_HeightAdjust_BothSecondButtonsHeld_RecalibratesCrawlHeightEveryFrame()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var crawl = BabyParts.CrawlComponent;
        Host.Frame();
        // With only one second button held, the height is not recalibrated.
        Scene.Press(rig.left, B.ButtonTwoPress);
        Host.Frame();
        Assert.False(crawl.Initialized);

        Scene.Press(rig.right, B.ButtonTwoPress);
        Host.Frame();
        // Calibration runs once both second buttons are held, and the root settles at y 0.02.
        Assert.True(crawl.Initialized);
        Assert.Equal(0.02f, BabyParts.VRTKRoot.position.y, 4);
        rig.head.transform.localPosition = new Vector3(0, 0.7f, 0);
        Host.Frame();
        // While both buttons are held, every frame recalibrates. Raising the head by 0.1 moves the
        // root to -0.06.
        Assert.Equal(-0.06f, BabyParts.VRTKRoot.position.y, 4);
        Scene.Press(rig.left, B.ButtonTwoPress, false);
        rig.head.transform.localPosition = new Vector3(0, 0.6f, 0);
        Host.Frame();
        // After one button is released the root keeps -0.06, even though the head goes back down.
        Assert.Equal(-0.06f, BabyParts.VRTKRoot.position.y, 4);
    }

    [Fact]
    public void J09_HeadsetSpecificStart_OnARift_PutsTheHeadOnTheStartMark_AndLocksHeightAdjust()
    {
        Host.Clear();
        // This is the OculusRift headset value, not OculusRiftCV1.
        var rig = Scene.Baby(Heads.OculusRift, Pads.Oculus_OculusTouch);
        // The head's own offset and yaw are given so that the start code must cancel them to reach
        // the mark.
        rig.head.transform.localPosition = new Vector3(0.2f, 0.6f, -0.1f);
        rig.head.transform.localRotation = Quaternion.Euler(0, 30, 0);
        var mark = Scene.Make("OculusHeadStart", new Vector3(2, 0.5f, 3));
        mark.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The start component gets its mark through a field set by name. It is made after the rig
        // so that the first frame below finds both.
        Scene.Set(Scene.Make("HeadsetSpecificStart", Vector3.zero, typeof(HeadsetSpecificStart)).GetComponent<HeadsetSpecificStart>(),
            "oculusHeadStartLocation", mark.transform);
        Host.Frame();

        Near(mark.transform.position, rig.head.transform.position);
        Assert.Equal(90f, rig.head.transform.eulerAngles.y, 2);
        // On this headset, height adjust is turned off and the turn actions stay on.
        Assert.False(BabyParts.HeightAdjustComponent.enabled);
        Assert.True(BabyParts.LeftHandTurn.enabled && BabyParts.RightHandTurn.enabled);
    }

    [Fact]
    public void J10_StartRattle_Used_FadesTeleportsToTheMark_SkinsHands_AndStartsTheGame()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var rattle = Rattle();
        Host.Run(0.1f);
        // The turns and height adjust are off until the rattle is used.
        Assert.False(BabyParts.LeftHandTurn.enabled || BabyParts.RightHandTurn.enabled || BabyParts.HeightAdjustComponent.enabled);
        // A trigger click while the rattle is not touched does nothing.
        Click(rig.right, B.TriggerPress);
        Assert.False(BabyParts.CrawlComponent.Initialized);

        Scene.Reach(rig.right, rattle.transform.position);
        // Using the touched rattle fades to black at once, moves the head to the mark at baby
        // height 0.62 facing the mark's yaw of 90, and initialises crawling.
        Scene.Press(rig.right, B.TriggerPress);
        Material fade = BabyParts.HeadsetFader.fadeRenderer.material;
        Assert.Equal(1f, fade.GetColor("_Color").a);
        Near(new Vector3(4, 0.62f, 3), rig.head.transform.position);
        Assert.Equal(90f, rig.head.transform.eulerAngles.y, 2);
        Assert.True(BabyParts.CrawlComponent.Initialized && BabyParts.CrawlComponent.CanCrawl);
        Material skin = rattle.leftRenderer.sharedMaterial;
        // Both hands get the same skin material, and the family photo mesh is the one at that
        // skin's index.
        Assert.Same(skin, rattle.rightRenderer.sharedMaterial);
        Assert.Same(rattle.familyFrameMesh[System.Array.IndexOf(rattle.allHandMaterial, skin)], rattle.familyFrameObj.mesh);
        Assert.True(BabyParts.LeftHandTurn.enabled && BabyParts.RightHandTurn.enabled && BabyParts.HeightAdjustComponent.enabled);
        Host.Run(0.5f);
        // The fade then clears over about a second: half gone at 0.5 seconds and fully clear by
        // 1.1 seconds.
        Assert.InRange(fade.GetColor("_Color").a, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal(0f, fade.GetColor("_Color").a);

        // A second use must release and press again. It fades and teleports again, and the photo
        // still matches whatever skin is now chosen.
        Scene.Press(rig.right, B.TriggerPress, false);
        Scene.Reach(rig.right, rattle.transform.position);
        Scene.Press(rig.right, B.TriggerPress);
        Assert.Equal(1f, fade.GetColor("_Color").a);
        Near(new Vector3(4, 0.62f, 3), rig.head.transform.position);
        Assert.Same(rattle.familyFrameMesh[System.Array.IndexOf(rattle.allHandMaterial, rattle.leftRenderer.sharedMaterial)], rattle.familyFrameObj.mesh);
    }

    [Fact]
    public void J11_CrawlTutorial_ShownInFrontOfTheHeadAtTheStart_PlaysOnceThePlayerHasMoved()
    {
        Host.Clear();
        // A Vive headset with SteamVR Oculus Touch controllers. The switcher below picks the
        // Oculus material, so it follows the controller type, not the headset.
        var rig = Scene.Baby(Heads.Vive, Pads.SteamVR_OculusTouch);
        var rattle = Rattle();
        var tutorial = Object.FindObjectOfType<CrawlTutorial>();
        var model = Scene.Make("TutorialController", Vector3.zero, typeof(MeshRenderer));
        // The model is made inactive while its fields are set, so the switcher starts with both
        // materials in place. With no renderer assigned it logs and searches for one.
        model.SetActive(false);
        Material vive = new Material((Shader)null) { name = "Vive" }, oculus = new Material((Shader)null) { name = "Touch" };
        Scene.Set(Scene.Set(model.AddComponent<ControllerTutorialMaterialSwitcher>(), "viveMat", vive), "oculusMat", oculus);
        model.SetActive(true);
        Host.Run(0.1f);
        Assert.Contains("No renderer defined, will try to find one.", Host.Log);
        Assert.Same(oculus, model.GetComponent<MeshRenderer>().sharedMaterial);
        Near(new Vector3(0, -10, 0), tutorial.transform.position);

        Scene.Reach(rig.right, rattle.transform.position);
        Click(rig.right, B.TriggerPress);
        Host.Run(0.1f);
        // After the rattle use, the tutorial sits 0.5 in front of the mark (whose forward is +x)
        // and 0.2 up, with its right axis along -x.
        Near(new Vector3(4.5f, 0.2f, 3), tutorial.transform.position);
        Near(new Vector3(-1, 0, 0), tutorial.transform.right);
        Assert.Null(tutorial.GetComponent<Animator>().CurrentState);
        // A head move of 0.1 is not enough to start the animation; a total of 0.25 is.
        rig.head.transform.position += new Vector3(0.1f, 0, 0);
        Host.Frame();
        Assert.Null(tutorial.GetComponent<Animator>().CurrentState);
        rig.head.transform.position += new Vector3(0.15f, 0, 0);
        Host.Frame();
        Assert.Equal("Crawl", tutorial.GetComponent<Animator>().CurrentState);
        // The KillMe message destroys the tutorial; after one frame the Unity null check is true.
        Host.SendMessage(tutorial.gameObject, "KillMe");
        Host.Frame();
        Assert.True(tutorial == null);
    }

    [Fact]
    public void J12_HeadFollow_AttachesToTheHeadsetAfterHalfASecond()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var hat = Scene.Make("Hat", new Vector3(3, 0, 3), typeof(HeadFollow));
        // The hat is still unparented at 0.4 seconds and is parented to the head by 0.6 seconds.
        Host.Run(0.4f);
        Assert.Null(hat.transform.parent);
        Host.Run(0.2f);
        Assert.Same(rig.head.transform, hat.transform.parent);
        rig.head.transform.position += new Vector3(0.5f, 0, 0);
        // Once parented, the hat moves with the head and has an identity local rotation.
        Near(rig.head.transform.position, hat.transform.position);
        Assert.Equal(Quaternion.identity, hat.transform.localRotation);
    }

    [Fact]
    public void J13_OculusOverrides_ReleaseOnButtonOne_AndHoldAtEachHandsSnapHandle()
    {
        Host.Clear();
        var rig = Scene.Rig(Heads.OculusRiftCV1, Pads.Oculus_OculusTouch);
        var bottle = Toy<BabyVRTK_InteractiveObject>("Bottle", new Vector3(0, 1, 1));
        bottle.AddComponent<VRTK_ChildOfControllerGrabAttach>();
        // Each handle is placed 0.1 above or below the bottle and parented to it, so each hand's
        // snap handle is a different point.
        Transform Handle(string name, float y)
        {
            var handle = Scene.Make(name, bottle.transform.position + new Vector3(0, y, 0)).transform;
            handle.SetParent(bottle.transform);
            return handle;
        }
        Transform left = Handle("LeftHandle", 0.1f), right = Handle("RightHandle", -0.1f);
        Scene.Set(Scene.Set(bottle.AddComponent<BabyVRTK_OculusSnapPointOverride>(), "leftSnapHandle", left), "rightSnapHandle", right);
        Scene.Set(bottle.AddComponent<BabyVRTK_OculusReleaseButtonOverride>(), "buttonOverride", B.ButtonOnePress);
        // Adding the release override with no interactable assigned logs this line while it
        // searches for one.
        Assert.Contains("no interactable defined on ObjectGrabInteraction. will attempt to find one.", Host.Log);
        Host.Frame();

        var toy = bottle.GetComponent<VRTK_InteractableObject>();
        // Each hand in turn grabs with a grip click, must hold the bottle at its own handle, and
        // releases with button one. It then moves away so the next hand starts from a clean state.
        foreach (var (hand, handle) in new[] { (rig.left, left), (rig.right, right) })
        {
            Scene.Reach(hand, bottle.transform.position);
            Click(hand, B.GripPress);
            Assert.True(toy.IsGrabbed(hand));
            Near(hand.transform.position, handle.position);
            Click(hand, B.ButtonOnePress);
            Assert.False(toy.IsGrabbed());
            Scene.Reach(hand, new Vector3(0, 2, -1));
        }
        // The override writes button one into the interactable's release button.
        Assert.Equal(B.ButtonOnePress, toy.releaseGrabOverrideButton);
    }

    [Fact]
    public void J14_HandPoses_TriggerClosesAndCurlsTheHand_AndAHazardFlashesItRed()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var model = Scene.Make("RightHandModel", rig.right.transform.position, typeof(Animator), typeof(MeshRenderer));
        GameObject open = Scene.Make("OpenCollider", Vector3.zero), closed = Scene.Make("ClosedCollider", Vector3.zero);
        model.transform.SetParent(rig.right.transform);
        var hand = rig.right.AddComponent<HandAnimation>();
        hand.animController = model.GetComponent<Animator>();
        hand.openCollider = open;
        hand.closedCollider = closed;
        hand.events = rig.right.GetComponent<VRTK_ControllerEvents>();
        var state = rig.right.AddComponent<HandState>();
        state.handMaterial = model.GetComponent<MeshRenderer>();
        // The shared material is assigned so that reading .material later gives the instance whose
        // emission the hazard changes.
        state.handMaterial.sharedMaterial = new Material((Shader)null) { name = "Skin" };
        state.timerLength = 5;
        Host.Frame();

        Scene.Press(rig.right, B.TriggerPress);
        // A trigger press closes the hand and turns on the closed collider; a release curls the
        // hand and turns on the open collider.
        Assert.Equal("Closed_Pose", hand.animController.CurrentState);
        Assert.True(hand.triggerPressed && closed.activeSelf && !open.activeSelf);
        Scene.Press(rig.right, B.TriggerPress, false);
        Assert.Equal("Curled_Pose", hand.animController.CurrentState);
        Assert.True(!hand.triggerPressed && open.activeSelf && !closed.activeSelf);
        // With the model inactive, a trigger press changes neither the flag nor the colliders.
        model.SetActive(false);
        Scene.Press(rig.right, B.TriggerPress);
        Assert.False(hand.triggerPressed || closed.activeSelf);
        Scene.Press(rig.right, B.TriggerPress, false);
        model.SetActive(true);

        var hazard = Scene.Make("Hazard", new Vector3(1, 1, 1));
        // The hazard is given a 0.3 trigger volume, and its hurt effect is turned on.
        Scene.Trigger(hazard, 0.3f);
        hazard.AddComponent<OnTriggerEvent>().hurtEffect = true;
        Scene.Reach(rig.right, hazard.transform.position);
        Material skin = state.handMaterial.material;
        Assert.True(skin.IsKeywordEnabled("_EMISSION"));
        Color flash = skin.GetColor("_EmissionColor");
        // Touching the hazard turns on emission with a pure red colour.
        Assert.True(flash.r > 0 && flash.g == 0 && flash.b == 0);
        // The flash lasts less than 0.08 seconds.
        Host.Run(0.08f);
        Assert.False(skin.IsKeywordEnabled("_EMISSION"));
    }

    [Fact]
    public void J15_HandChanger_TouchRecoloursBothHandsAndSwapsThePhoto_WhichStays()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var frame = Scene.Make("FamilyFrame", new Vector3(2, 1, 2), typeof(MeshFilter)).GetComponent<MeshFilter>();
        // Both hand renderers come from the hand modules, so both changers recolour the same two
        // objects.
        Renderer left = BabyParts.LeftHandModule.GetComponentInChildren<Renderer>(), right = BabyParts.RightHandModule.GetComponentInChildren<Renderer>();
        BabyVRTK_BabyHandChanger Changer(string skin, float x)
        {
            var changer = Toy<BabyVRTK_BabyHandChanger>(skin + "Block", new Vector3(x, 1, 1)).GetComponent<BabyVRTK_BabyHandChanger>();
            changer.handColor = new Material((Shader)null) { name = skin };
            changer.familyFrameObj = frame;
            changer.familyFrameMesh = new Mesh { name = skin + "Family" };
            changer.leftHandObj = left.gameObject;
            changer.rightHandObj = right.gameObject;
            return changer;
        }
        BabyVRTK_BabyHandChanger dark = Changer("Dark", 0.5f), light = Changer("Light", -0.5f);
        Host.Frame();

        Scene.Reach(rig.right, dark.transform.position);
        // Touching either block with either hand recolours both hands and swaps the photo mesh.
        Assert.True(left.sharedMaterial == dark.handColor && right.sharedMaterial == dark.handColor);
        Assert.Same(dark.familyFrameMesh, frame.mesh);
        // Moving the hand away keeps the last skin; nothing reverts on untouch.
        Scene.Reach(rig.right, new Vector3(0, 2, 0));
        Assert.Same(dark.handColor, right.sharedMaterial);
        Scene.Reach(rig.left, light.transform.position);
        Assert.True(left.sharedMaterial == light.handColor && right.sharedMaterial == light.handColor);
        Assert.Same(light.familyFrameMesh, frame.mesh);
    }

    [Fact]
    public void Crawl_TwoHandsAverage_ALiftedHandStopsAtOnce_AHandBelowTheFloorStopsAfterTheDelay()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var crawl = BabyParts.CrawlComponent;
        Scene.Calibrate(rig);
        // With frames = 0 each hand is only set down at z 0.4, so both are on the floor before the
        // pulls.
        Stroke(rig.left, 0);
        Stroke(rig.right, 0);
        float z = crawl.transform.position.z;
        rig.left.transform.localPosition += new Vector3(0, 0, -0.04f);
        rig.right.transform.localPosition += new Vector3(0, 0, -0.02f);
        Host.Run(0.04f);
        // The pulls of 0.04 and 0.02 average 0.03. Times 1.25 this gives the 0.0375 expected here.
        Assert.Equal(z + 0.0375f, crawl.transform.position.z, 4);

        rig.left.transform.localPosition += new Vector3(0, 0.2f, 0);
        rig.right.transform.localPosition += new Vector3(0, -0.3f, 0);
        // Lifting the left hand stops its crawl in the next frame. The right hand goes below the
        // floor and keeps crawling for now.
        Host.Frame();
        Assert.False(BabyParts.LeftHandModule.CrawlingOnHand);
        Assert.True(BabyParts.RightHandModule.CrawlingOnHand);
        // Within 0.6 seconds below the floor the right hand stops crawling, and it stays stopped
        // the frame after.
        Host.Run(0.6f);
        Assert.False(BabyParts.RightHandModule.CrawlingOnHand);
        Host.Frame();
        Assert.False(BabyParts.RightHandModule.CrawlingOnHand);
    }

    [Fact]
    public void Crawl_LockedByForceStand_IgnoresDashAndTouchpad_AndLeavesHandsUnpinned()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var crawl = BabyParts.CrawlComponent;
        Scene.Calibrate(rig);
        float y = BabyParts.VRTKRoot.position.y;
        var chair = Toy<VRTK_InteractableObject>("HighChair", new Vector3(0, 1, 1));
        // ForceStand is wired to the chair's interactable by field name. Using the chair toggles a
        // forced stand.
        Scene.Set(chair.AddComponent<ForceStand>(), "interactable", chair.GetComponent<VRTK_InteractableObject>());
        Scene.Reach(rig.right, chair.transform.position);
        Click(rig.right, B.TriggerPress);
        // The forced stand stands the body, blocks crawling and turns off the stand component.
        Assert.True(crawl.isStanding && !crawl.CanCrawl && !BabyParts.StandComponent.enabled);

        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0, -0.9f));
        Scene.Press(rig.left, B.TouchpadPress, false);
        // While locked, a deep dash push and a hand pushed below the floor neither dash nor pin
        // the hand.
        rig.left.transform.localPosition = new Vector3(-0.25f, -0.6f, 0.4f);
        Host.Frame();
        Assert.False(crawl.isDashing || BabyParts.LeftHandModule.HandColliding);
        Assert.Equal(y + 0.6f, BabyParts.VRTKRoot.position.y, 4);
        Scene.Reach(rig.right, chair.transform.position);
        // Using the chair a second time undoes the lock and restores the root height.
        Click(rig.right, B.TriggerPress);
        Assert.True(!crawl.isStanding && crawl.CanCrawl && BabyParts.StandComponent.enabled);
        Assert.Equal(y, BabyParts.VRTKRoot.position.y, 4);
    }

    [Fact]
    public void Crawl_FloorYKept_WhenTheRayHitsAnUntaggedOrMaskedObjectOrNothing()
    {
        Host.Clear();
        var rig = Scene.Baby();
        var crawl = BabyParts.CrawlComponent;
        void Box(string name, float x, float top, string tag, int layer)
        {
            // The default BoxCollider is one unit on a side, so a center of top - 0.5 puts the
            // box's upper face at top.
            var box = Scene.Make(name, new Vector3(x, top - 0.5f, 0), typeof(BoxCollider));
            box.tag = tag;
            box.layer = layer;
        }
        // The rug is untagged, the hidden step is tagged Floor but on layer 2 (Unity's Ignore
        // Raycast layer), and only the step is tagged Floor on layer 0.
        Box("Rug", 12, -0.2f, "Untagged", 0);
        Box("HiddenStep", 15, -0.1f, "Floor", 2);
        Box("Step", -12, -0.3f, "Floor", 0);
        Scene.Calibrate(rig);
        // FloorY keeps 0 over the rug, over the hidden step and over empty ground at x 18. Over
        // the step it becomes -0.3. Each calibration also moves the crawl body to the head's x.
        foreach (var (x, floorY) in new[] { (12f, 0f), (15f, 0f), (18f, 0f), (-12f, -0.3f) })
        {
            rig.head.transform.localPosition = new Vector3(x, 0.6f, 0);
            Scene.Calibrate(rig);
            Assert.Equal(x, crawl.transform.position.x, 3);
            Assert.Equal(floorY, crawl.FloorY, 4);
        }
    }

    [Fact]
    public void OculusSticks_DashOncePerPush_StandOnlyWhileHeldUp_PressesIgnored()
    {
        Host.Clear();
        var rig = Scene.Baby(Heads.OculusRiftCV1, Pads.Oculus_OculusTouch);
        var crawl = BabyParts.CrawlComponent;
        Scene.Calibrate(rig);
        // On Touch controllers, stick clicks at full tilt are ignored; only axis events drive dash
        // and stand.
        Scene.Press(rig.right, B.TouchpadPress, true, new Vector2(0, 0.9f));
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0, -0.9f));
        Assert.False(crawl.isStanding || crawl.isDashing);

        Axis(rig.left, 0, -0.9f);
        Assert.True(crawl.isDashing);
        Host.Run(0.4f);
        // A further move while the stick is still down does not dash again, and neither does
        // returning to -0.9 without first releasing.
        Axis(rig.left, 0.1f, -0.95f);
        Assert.False(crawl.isDashing);
        Axis(rig.left, 0, -0.9f);
        Assert.False(crawl.isDashing);
        Axis(rig.right, 0, 0.9f);
        // Stand needs the stick held up, and dropping to 0.5 ends it.
        Axis(rig.right, 0.1f, 0.95f);
        Assert.True(crawl.isStanding);
        Axis(rig.right, 0, 0.5f);
        Assert.False(crawl.isStanding);
    }

    [Fact]
    public void Turning_OculusStickTurnsOncePerPush_AndQueuesAtMostTwoSteps()
    {
        Host.Clear();
        var rig = Scene.Baby(Heads.OculusRiftCV1, Pads.Oculus_OculusTouch);
        Host.Frame();
        // 0.9 is a push, 0.95 is still held, 0.2 releases, 0.9 pushes again, 0.1 releases and 0.6
        // pushes a third time, giving the three pushes counted below.
        foreach (float x in new[] { 0.9f, 0.95f, 0.2f, 0.9f, 0.1f, 0.6f, 0.3f })
            Axis(rig.right, x, 0);
        Host.Run(0.6f);
        // each push turns one frame's step at once; what is left pending is capped at 90
        Assert.Equal(3 * 7.2f + 82.8f, rig.head.transform.parent.eulerAngles.y, 2);
        Axis(rig.left, -0.4f, 0);
        // The fall from 104.4 to 59.4 is one 45-degree left turn. The -0.4 does not count; the
        // diagonal does.
        Axis(rig.left, -0.7f, 0.7f);
        Host.Run(0.3f);
        Assert.Equal(59.4f, rig.head.transform.parent.eulerAngles.y, 2);
    }

    [Fact]
    public void Turning_ViveEdgePressTurns45_LegacyEdgeRotationTurns90_AndATurnWithoutEventsFails()
    {
        Host.Clear();
        var rig = Scene.Baby();
        // The nested enum is not public, so it is read by reflection. The value 1 is assigned to
        // the left turn action's Vive control field.
        var edge = System.Enum.ToObject(typeof(BabyVRTK_TurnAction).GetNestedType("ControlType", System.Reflection.BindingFlags.NonPublic), 1);
        Scene.Set(BabyParts.LeftHandTurn, "viveControllerAction", edge);
        var legacy = Scene.Make("Rotation", Vector3.zero);
        // The legacy rotation is made inactive while its events are assigned, then turned on.
        legacy.SetActive(false);
        var rotation = legacy.AddComponent<BabyVRTK_TouchpadRotation>();
        rotation.rotateObject = BabyParts.VRTKRoot;
        rotation.controllLeft = rotation.eventsLeft = rig.left.GetComponent<VRTK_ControllerEvents>();
        rotation.controllRight = rotation.eventsRight = rig.right.GetComponent<VRTK_ControllerEvents>();
        legacy.SetActive(true);
        Host.Frame();

        Click(rig.right, B.TouchpadPress);
        Scene.Press(rig.right, B.TouchpadPress, true, new Vector2(0.8f, 0));
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0.3f, 0.9f));
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(-0.5f, 0));
        // After these clicks and presses on both hands, the net yaw of the root is 45 degrees.
        Host.Run(0.3f);
        Assert.Equal(45f, BabyParts.VRTKRoot.eulerAngles.y, 2);
        // A turn action made without any controller events ends in a logged
        // NullReferenceException.
        Scene.Make("StrayTurn", Vector3.zero, typeof(BabyVRTK_TurnAction));
        Assert.StartsWith("System.NullReferenceException", Host.Log.Last());
    }

    [Fact]
    public void OculusOnlySetup_OnViveKeepsDefaults_AndMissingPartsAreLogged()
    {
        Host.Clear();
        // The default rig is not Oculus, so the Oculus overrides must leave grabbing and releasing
        // as they were.
        var rig = Scene.Rig();
        var bottle = Toy<BabyVRTK_InteractiveObject>("Bottle", new Vector3(0, 1, 1));
        bottle.AddComponent<VRTK_ChildOfControllerGrabAttach>();
        var handle = Scene.Make("Handle", new Vector3(0, 1.1f, 1)).transform;
        handle.SetParent(bottle.transform);
        Scene.Set(bottle.AddComponent<BabyVRTK_OculusSnapPointOverride>(), "rightSnapHandle", handle);
        Scene.Set(bottle.AddComponent<BabyVRTK_OculusReleaseButtonOverride>(), "buttonOverride", B.ButtonOnePress);
        // The spoon has no grab attach, and the bare model has no renderer. Each logs the message
        // checked below.
        Scene.Make("Spoon", Vector3.zero, typeof(BabyVRTK_OculusSnapPointOverride));
        var model = Scene.Make("TutorialController", Vector3.zero);
        var mesh = Scene.Make("Mesh", Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        // The renderer sits on a child, so the switcher must find it below the model; it gets the
        // Vive material on this rig.
        mesh.transform.SetParent(model.transform);
        model.SetActive(false);
        var vive = new Material((Shader)null) { name = "Vive" };
        Scene.Set(Scene.Set(model.AddComponent<ControllerTutorialMaterialSwitcher>(), "viveMat", vive), "oculusMat", new Material((Shader)null));
        model.SetActive(true);
        Scene.Make("BareModel", Vector3.zero, typeof(ControllerTutorialMaterialSwitcher));
        Host.Run(0.1f);
        Assert.Contains("Could not locate a suitable VRTK_BaseGrabAttch to override snap handles. Please add and assign in editor.", Host.Log);
        Assert.Contains("Could not find suitable MeshRenderer, please assign in Editor.", Host.Log);
        Assert.Same(vive, mesh.sharedMaterial);

        Scene.Reach(rig.right, bottle.transform.position);
        Scene.Press(rig.right, B.GripPress);
        // With no snap override, the bottle's own position follows the hand.
        Near(rig.right.transform.position, bottle.transform.position);
        // Releasing the grip still drops the bottle; the button-one override is not applied here.
        Scene.Press(rig.right, B.GripPress, false);
        Assert.False(bottle.GetComponent<VRTK_InteractableObject>().IsGrabbed());
    }

    [Fact]
    public void HandTouchPose_IdleOnASecondFreeInteractable_NotWhileTriggerHeldOrHolding_CurledWhenClear()
    {
        Host.Clear();
        var rig = Scene.Rig();
        // The stock touch component is replaced, and grab is pointed at the new one so that touch
        // and grab share it.
        Object.DestroyImmediate(rig.right.GetComponent<VRTK_InteractTouch>());
        var hand = rig.right.AddComponent<HandAnimation>();
        var anim = hand.animController = Scene.Make("Model", Vector3.zero, typeof(Animator)).GetComponent<Animator>();
        hand.openCollider = hand.closedCollider = Scene.Make("Collider", Vector3.zero);
        hand.events = rig.right.GetComponent<VRTK_ControllerEvents>();
        var touch = rig.right.AddComponent<BabyVRTK_InteractTouch>();
        touch.animController = anim;
        touch.handAnimation = hand;
        rig.right.GetComponent<VRTK_InteractGrab>().interactTouch = touch;
        var ball = Toy<VRTK_InteractableObject>("Ball", new Vector3(0.5f, 1, 1));
        Toy<VRTK_InteractableObject>("Block", new Vector3(0.66f, 1, 1));
        // The boxes span x 0.4 to 0.6 and 0.56 to 0.76, so 0.58 touches both the ball and the
        // block.
        Vector3 both = new Vector3(0.58f, 1, 1), away = new Vector3(0, 2, 0);
        Host.Frame();

        Scene.Reach(rig.right, both);
        // Touching two free interactables plays the idle pose; leaving both curls the hand.
        Assert.Equal("Interaction_Idle", anim.CurrentState);
        Scene.Reach(rig.right, away);
        Assert.Equal("Curled_Pose", anim.CurrentState);
        // With the trigger held, the closed pose wins over idle.
        Scene.Press(rig.right, B.TriggerPress);
        Scene.Reach(rig.right, both);
        Assert.Equal("Closed_Pose", anim.CurrentState);
        Scene.Press(rig.right, B.TriggerPress, false);
        Scene.Reach(rig.right, away);
        Scene.Reach(rig.right, ball.transform.position);
        // While the ball is held, touching two interactables stays curled. Idle is played only
        // once over the whole test.
        Scene.Press(rig.right, B.GripPress);
        Scene.Reach(rig.right, both);
        Assert.Equal("Curled_Pose", anim.CurrentState);
        Assert.Equal(1, anim.Played.Count(p => p == "Interaction_Idle"));
    }

    [Fact]
    public void HandModule_CrawlDisablesAreCountedPerHand_AndTheVisualHidesWhileHolding()
    {
        Host.Clear();
        var rig = Scene.Baby();
        HandModule left = BabyParts.LeftHandModule, right = BabyParts.RightHandModule;
        GameObject Pickup(string name, float x, bool both)
        {
            var toy = Toy<VRTK_InteractableObject>(name, new Vector3(x, 1, 1));
            // The cup disables crawling on the hand that holds it; the bow disables crawling on
            // both hands.
            Scene.Set(toy.AddComponent<DisableCrawlOnPickup>(), "bothHands", both);
            return toy;
        }
        GameObject cup = Pickup("Cup", 0.5f, false), bow = Pickup("Bow", -0.5f, true);
        void Grab(GameObject hand, GameObject toy, bool down)
        {
            if (down)
                Scene.Reach(hand, toy.transform.position);
            Scene.Press(hand, B.GripPress, down);
            Host.Frame();
        }
        Grab(rig.right, cup, true);
        // Holding the cup hides the right hand's first child, its visual, and stops only
        // right-hand crawl.
        Assert.True(!right.CrawlEnabled && left.CrawlEnabled && !right.transform.GetChild(0).gameObject.activeSelf);
        Grab(rig.left, bow, true);
        Assert.False(left.CrawlEnabled || right.CrawlEnabled);
        Grab(rig.left, bow, false);
        // Releasing the bow re-enables the left hand, while the cup still keeps the right hand
        // disabled. Disables are therefore tracked per hand and per pickup.
        Assert.True(left.CrawlEnabled && !right.CrawlEnabled);
        Grab(rig.right, cup, false);
        Assert.True(right.CrawlEnabled && right.transform.GetChild(0).gameObject.activeSelf);
        // Grabbing and releasing the cup with the other hand leaves left-hand crawl enabled.
        Grab(rig.left, cup, true);
        Grab(rig.left, cup, false);
        Assert.True(left.CrawlEnabled);
    }

    [Fact]
    public void Lookups_WithoutARig_GiveNullsAndWarn_AndBabyPartsFallsBackToTheSceneSearch()
    {
        Host.Clear();
        // With no rig registered, the lookups return null, and RealHandUp falls back to
        // Vector3.up.
        Assert.True(VRTKDeviceInfo.Head == null && VRTKDeviceInfo.PlayArea == null && VRTKDeviceInfo.Left.Events == null);
        Assert.Null(VRTKDeviceInfo.GetHand(SDK_BaseController.ControllerHand.None));
        Assert.Equal(Vector3.up, VRTKDeviceInfo.Right.RealHandUp);
        Assert.Null(VRTKDeviceInfo.VRTKPlayAreaScripts);
        Assert.Null(VRTKDeviceInfo.VRTKPlayAreaScripts);
        // A failed play-area scripts lookup is not cached, so each call searches and warns again.
        Assert.Equal(2, Host.Log.Count(l => l.StartsWith("Tried to find the play area scripts")));
        var bare = Scene.Make("Headset", Vector3.zero);
        // The rig is registered with the headset transform alone, so Head is found but there is no
        // Camera on it.
        VRTK_DeviceFinder.RegisterRig(bare.transform, bare.transform, null, null, null, Heads.Unknown, Pads.Undefined);
        Assert.True(VRTKDeviceInfo.Camera == null && VRTKDeviceInfo.Head == bare);

        var first = Scene.Make("PartsA", Vector3.zero, typeof(BabyParts)).GetComponent<BabyParts>();
        var second = Scene.Make("PartsB", Vector3.zero, typeof(BabyParts)).GetComponent<BabyParts>();
        // The most recently created BabyParts becomes the instance.
        Assert.Same(second, BabyParts.Instance);
        Object.Destroy(second.gameObject);
        Host.Frame();
        // Once that one is destroyed, the next read finds the remaining BabyParts by searching the
        // scene.
        Assert.Same(first, BabyParts.Instance);
    }
}
