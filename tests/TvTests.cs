using System;
using System.Collections.Generic;
using MelvoLor.BabyVRTK.Interactables;
using MelvoLor.BabyVRTK.Interactables.Controllers;
using MelvoLor.Interactables;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using VRTK;
using VRTK.Examples;
using Xunit;

public class TvTests
{
    /// <summary>
    /// Short aliases for the controller buttons the tests press.
    /// </summary>
    const VRTK_ControllerEvents.ButtonAlias Grip = VRTK_ControllerEvents.ButtonAlias.GripPress, Pad = VRTK_ControllerEvents.ButtonAlias.TouchpadPress,
        Use = VRTK_ControllerEvents.ButtonAlias.TriggerPress;

    [Fact]
    public void J27_Handheld_TwoHandsGiveDPadAndButtons_Regrabbed()
    {
        Host.Clear();
        var rig = Scene.Rig();
        Baby();
        var pad = Prop("Nontendo", new Vector3(0, 1, 1), typeof(NontendoController), typeof(NontendoControllerSecondaryGrab)).GetComponent<NontendoController>();
        // The handle sits 0.1 to the right of the pad's origin. Gripping with the right hand
        // brings that handle to the hand, so the pad ends 0.1 to the left.
        pad.rightSnapHandle = Make("RightHandle", new Vector3(0.1f, 1, 1), pad.transform).transform;
        var heard = Listen(pad);
        // No interactable object is assigned, so the component is expected to say it will look for
        // one itself.
        Assert.Contains("No interactableObject defined. will attempt to find.", Host.Log);

        Grab(rig.right, pad.gameObject);
        // Grab moves the hand to the pad at (0, 1, 1). Pulling the +0.1 handle onto the hand puts
        // the pad at x = -0.1.
        Near(new Vector3(-0.1f, 1, 1), pad.transform.position);
        Click(rig.right, Pad, 0.5f);
        // With one hand and requireBothHands left at its default, pad presses must produce no
        // events. Compare the one-hand test, which sets it to false.
        Assert.Empty(heard);

        Grab(rig.left, pad.gameObject);
        Scene.Reach(rig.left, new Vector3(-0.4f, 1, 0.6f));
        // The pad sits between both hands. The midpoint of (0, 1, 1) and (-0.4, 1, 0.6) is (-0.2,
        // 1, 0.8).
        Near(new Vector3(-0.2f, 1, 0.8f), pad.transform.position);
        // While the pad is held in both hands, every locomotion and turn component is off.
        Assert.False(BabyParts.StandComponent.enabled || BabyParts.DashBackComponent.enabled || BabyParts.LeftHandTurn.enabled || BabyParts.RightHandTurn.enabled);
        Scene.Press(rig.left, Pad);
        Axis(rig.left, 0, -1);
        Click(rig.right, Pad, 0.5f);
        Click(rig.right, Pad, -0.5f);
        // The left pad gives the d-pad axis. On the right pad, x = +0.5 reads as the right button
        // and x = -0.5 as the left.
        Assert.Equal(new[] { "axis(0.00, -1.00)", "R", "r", "L", "l" }, heard);

        Scene.Press(rig.right, Grip, false);
        Host.Frame();
        Assert.Same(rig.left.transform, pad.transform.parent);
        // Letting go with one hand leaves the pad with the other and turns locomotion back on.
        Assert.True(BabyParts.StandComponent.enabled && BabyParts.RightHandTurn.enabled);
        Click(rig.right, Pad, 0.5f);
        // With one hand gone the pad is back in one-hand mode, so the right click adds nothing to
        // the five events.
        Assert.Equal(5, heard.Count);
    }

    [Fact]
    public void J27_Handheld_LetGoWithTheRightControllerOff()
    {
        Host.Clear();
        var rig = Scene.Rig();
        // The rig is registered with no right controller. The test then checks that releasing
        // copes with that null.
        VRTK_DeviceFinder.RegisterRig(rig.head.transform, rig.head.transform, rig.head.transform.parent, rig.left, null,
            VRTK_DeviceFinder.Headsets.Vive, SDK_BaseController.ControllerType.SteamVR_ViveWand);
        Baby();
        var pad = Prop("Nontendo", new Vector3(0, 1, 1), typeof(NontendoController)).GetComponent<NontendoController>();
        Grab(rig.left, pad.gameObject);
        Scene.Press(rig.left, Grip, false);
        Host.Frame();
        Assert.Null(pad.transform.parent);
        // Any exception would show up in the log, so the release path is expected to log none.
        Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void J28_Remote_DrivesAndSteersCar_TiltsSticks()
    {
        Host.Clear();
        var rig = Scene.Rig();
        Baby();
        var remote = Prop("Remote", new Vector3(0, 1, 1), typeof(BabyVRTK_RCCarController), typeof(RCCarController), typeof(RCCarControllerSecondaryGrab));
        var toy = remote.GetComponent<BabyVRTK_RCCarController>();
        toy.grabClips = toy.dropClips = new AudioClip[0];
        var control = remote.GetComponent<RCCarController>();
        var vertical = Scene.Make("LeftStick", Vector3.zero).transform;
        var horizontal = Scene.Make("RightStick", Vector3.zero).transform;
        var sticks = Make("Sticks", Vector3.zero, remote.transform, typeof(RCCarControllerAnimation)).GetComponent<RCCarControllerAnimation>();
        // Scene.Set returns the object it was given, so two named fields can be set in one chained
        // call.
        Scene.Set(Scene.Set(sticks, "verticalPivot", vertical), "horizontalPivot", horizontal);
        var car = Scene.Make("RCCar", new Vector3(5, 0, 5));
        var wheels = new List<WheelCollider>();
        // Front pair at z = 5.2, rear pair at z = 4.8. This order fixes the indices the asserts
        // below use: 0 and 1 are front, 2 and 3 are rear.
        foreach (var at in new[] { new Vector3(4.9f, 0, 5.2f), new Vector3(5.1f, 0, 5.2f), new Vector3(4.9f, 0, 4.8f), new Vector3(5.1f, 0, 4.8f) })
        {
            var wheel = Make("Wheel", at, car.transform, typeof(WheelCollider));
            // The tyre starts rolled 90 degrees on z. The assert below expects steering to replace
            // that rotation, not add to it.
            Make("Tyre", at, wheel.transform).transform.rotation = Quaternion.Euler(0, 0, 90);
            wheels.Add(wheel.GetComponent<WheelCollider>());
        }
        Scene.Set(car.AddComponent<RCCar>(), "controller", control);
        var changes = new List<float>();
        control.VerticalAxisChanged += changes.Add;

        Grab(rig.right, remote);
        Grab(rig.left, remote);
        // Both hands on the remote: crawling, hand collision and locomotion are all expected to be
        // off.
        Assert.False(BabyParts.LeftHandModule.CrawlEnabled || BabyParts.RightHandModule.CollisionEnabled);
        Assert.False(BabyParts.StandComponent.enabled || BabyParts.DashBackComponent.enabled || BabyParts.RightHandTurn.enabled);
        // The second call changes only x and keeps vertical at 0.5. VerticalAxisChanged must
        // therefore fire once, not twice.
        Axis(rig.left, 0.3f, 0.5f);
        Axis(rig.left, -0.3f, 0.5f);
        Axis(rig.right, -1, 0.2f);
        Host.Frame();
        Assert.Equal(new[] { 0.5f }, changes);
        // Throttle 0.5 from the left stick drives only the rear wheels, at 150 each.
        Assert.Equal(new[] { 0f, 0f, 150f, 150f }, wheels.ConvertAll(w => w.motorTorque));
        // Right stick x = -1 steers only the front wheels, to -30 degrees.
        Assert.Equal(new[] { -30f, -30f, 0f, 0f }, wheels.ConvertAll(w => w.steerAngle));
        // Unity's Quaternion == compares with a small tolerance, so these rotation checks allow
        // float error where Assert.Equal would not.
        Assert.True(wheels[0].transform.GetChild(0).rotation == Quaternion.Euler(0, -30, 0) && wheels[2].transform.GetChild(0).rotation == Quaternion.identity);
        // The stick models follow the input: throttle 0.5 tilts the left pivot 15 degrees, and
        // steer -1 turns the right pivot -30 degrees.
        Assert.True(vertical.localRotation == Quaternion.Euler(15, 0, 0) && horizontal.localRotation == Quaternion.Euler(0, -30, 0));

        // The touch on the left pad ends before the grips are released, so the throttle is
        // expected back at zero.
        rig.left.GetComponent<VRTK_ControllerEvents>().OnTouchpadTouchEnd(new ControllerInteractionEventArgs());
        Scene.Press(rig.left, Grip, false);
        Scene.Press(rig.right, Grip, false);
        Host.Frame();
        Assert.Equal(new[] { 0f, 0f, 0f, 0f }, wheels.ConvertAll(w => w.motorTorque));
        // After both hands let go, every movement part that was off is on again.
        Assert.True(BabyParts.LeftHandModule.CrawlEnabled && BabyParts.RightHandModule.CollisionEnabled && BabyParts.StandComponent.enabled && BabyParts.RightHandTurn.enabled);
    }

    [Fact]
    public void J29_StickTilt_SteersAlbert_ButtonsInDeadzone()
    {
        Host.Clear();
        var rig = Scene.Rig();
        Baby();
        var body = Prop("Notari", new Vector3(0, 1, 1), typeof(NotariController), typeof(NotariControllerAnimation));
        var notari = body.GetComponent<NotariController>();
        var stick = Make("Stick", new Vector3(0, 1.1f, 1), body.transform, typeof(NotariControllerJoystick));
        var pivot = Scene.Make("Pivot", Vector3.zero).transform;
        var fire = New<Animator>("FireButton");
        var top = New<Animator>("StickButton");
        Scene.Set(notari, "joystickPivot", pivot);
        Scene.Set(Scene.Set(body.GetComponent<NotariControllerAnimation>(), "primaryButtonAnim", fire), "joystickButtonAnim", top);
        var albert = Scene.Body("Albert", Vector3.zero, Vector3.zero).gameObject.AddComponent<Character>();
        albert.controller = notari;
        var heard = new List<string>();
        notari.Grabbed += () => heard.Add("grabbed");
        notari.Dropped += () => heard.Add("dropped");
        notari.JoystickButtonDown += () => heard.Add("J");
        notari.JoystickButtonUp += () => heard.Add("j");

        Grab(rig.right, body);
        // A centred press with the body held in the right hand plays the fire button animation.
        Click(rig.right, Pad);
        Assert.Equal("PressButton", fire.CurrentState);
        // The left hand is rolled 10 degrees and pitched -86. The stick should read that as half
        // deflection on x and drive Albert along x.
        rig.left.transform.rotation = Quaternion.Euler(0, 0, -10) * Quaternion.Euler(-86, 0, 0);
        Grab(rig.left, stick);
        Host.Frame();
        Assert.False(BabyParts.LeftHandModule.CrawlEnabled);
        Near(new Vector3(0.5f, 0, 0), notari.CurrentAxis);
        Assert.True(pivot.localRotation == Quaternion.Euler(10, 0, 0));
        Assert.Equal(new Vector3(1.5f, 0, 0), albert.move.velocity);
        // A press 0.9 from centre is ignored for the stick button. The press below, about 0.36
        // from centre, counts. The stick button only registers inside that inner area.
        Click(rig.left, Pad, 0.9f);
        Assert.Null(top.CurrentState);
        Click(rig.left, Pad, 0.2f, -0.3f);
        Assert.Equal("PressButton", top.CurrentState);
        // Both pads are left held down. The grip releases below must then clear the pressed state:
        // the left one raises a final "j", and neither button stays pressed.
        Scene.Press(rig.left, Pad);
        Scene.Press(rig.right, Pad);

        Scene.Press(rig.left, Grip, false);
        Host.Frame();
        // Letting go of the stick recentres the axis and the pivot, and stops Albert.
        Assert.Equal(Vector2.zero, notari.CurrentAxis);
        Assert.True(pivot.localRotation == Quaternion.identity && BabyParts.LeftHandModule.CrawlEnabled);
        Assert.Equal(Vector3.zero, albert.move.velocity);
        Scene.Press(rig.right, Grip, false);
        // The left-pad hold adds "J" here, and its stick release adds "j".
        Assert.Equal(new[] { "grabbed", "J", "j", "J", "j", "dropped" }, heard);
        Assert.False(notari.PrimaryButtonPressed || notari.JoystickButtonPressed);
    }

    [Fact]
    public void J30_SwordKillsBunny_UnarmedTouchRestarts()
    {
        Host.Clear();
        var game = Albert();
        var albert = game.albert;
        var sword = Make("Sword", Vector3.zero, albert.transform);
        // The tag marks the sword as the item that lets Albert kill a bunny on contact.
        sword.tag = "Weapon";
        var near = Bunny(game, new Vector3(2, 0, 0));
        var far = Bunny(game, new Vector3(0, 3, 0));
        var fly = Scene.Body("Fly", new Vector3(-3, 2, 0), Vector3.zero).gameObject.AddComponent<FlyEvil>();
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.04f);
        Assert.Equal(new Vector3(1.5f, 0, 0), albert.move.velocity);
        // Each bunny moves toward Albert along one axis at 0.5. The near one goes along -x, the
        // one above goes along -y.
        Assert.Equal(new Vector3(-0.5f, 0, 0), near.move.velocity);
        Assert.Equal(new Vector3(0, -0.5f, 0), far.move.velocity);

        Host.Run(1);
        Host.SetAxis("Horizontal", 0);
        // Running into the near bunny with the sword kills it (flipped sprite) and uses up the
        // sword.
        Assert.True(near.dead && near.GetComponent<SpriteRenderer>().flipY && !sword.activeSelf);
        Assert.InRange(fly.move.velocity.magnitude, 0.01f, 0.5f);
        // Cap the wait so the test ends even if the bunny never stops being dead.
        for (int i = 0; i < 1000 && near.dead; i++) Host.Frame();
        Assert.False(near.GetComponent<SpriteRenderer>().flipY);
        // Once the dead bunny comes back, the other bunny and Albert are expected at their
        // starting positions.
        Assert.Equal(new Vector3(0, 3, 0), far.transform.position);
        Assert.Equal(Vector3.zero, albert.transform.position);
    }

    [Fact]
    public void J30_HeroLeavesAndComesBack_BunnyTakesOneStepAtATime()
    {
        Host.Clear();
        var game = Albert();
        var bunny = Bunny(game, new Vector3(2, 0, 0));
        Host.Run(0.1f);
        game.albert.transform.position = new Vector3(20, 0, 0);
        // At 20 units away Albert is out of the bunny's range, so it stands still.
        Host.Run(0.1f);
        Assert.Equal(Vector3.zero, bunny.move.velocity);
        game.albert.transform.position = new Vector3(0, 3, 0);
        Host.Run(0.4f);
        // From (2, 0) toward (0, 3) the bunny first closes x only, never moving diagonally.
        Assert.Equal(new Vector3(-0.5f, 0, 0), bunny.move.velocity);
    }

    [Fact]
    public void J31_KeyPickedUp_RoomMovesCamera_KeyOpensDoor()
    {
        Host.Clear();
        var game = Albert();
        var albert = game.albert;
        // The hat is Albert's first child. The key check below expects a picked-up item at index
        // 0, ahead of it.
        Make("Hat", Vector3.zero, albert.transform);
        var key = Item(game, "Key", new Vector3(2, 0, 0));
        var sword = Item(game, "Sword", new Vector3(-3, 2, 0));
        var fly = Scene.Body("Fly", new Vector3(-3, 2, 0), Vector3.zero).gameObject.AddComponent<FlyEvil>();
        var room = Item(game, "Room2", new Vector3(5, 0, 0));
        room.isLevel = true;
        room.gameCam = Scene.Make("GameCamera", new Vector3(0, 0, -10)).transform;
        var passage = New<BoxCollider>("Passage");
        passage.enabled = false;
        var locked = Door(game, new Vector3(3.5f, 0, 0), Scene.Make("GoldKey", Vector3.zero).transform, passage.gameObject);
        var door = Door(game, new Vector3(7, 0, 0), key.transform, passage.gameObject);
        // One frame at each stop: key, gold-key door, room, key door.
        foreach (float x in new[] { 2, 3.5f, 5, 7 })
        {
            albert.transform.position = new Vector3(x, 0, 0);
            Host.Frame();
        }
        Assert.Same(key.transform, albert.transform.GetChild(0));
        // The fly starts on the sword, so it is expected to end up carrying it.
        Assert.Same(fly.transform, sword.transform.parent);
        // This door needs a key Albert never gets, so it stays shut.
        Assert.True(locked.gameObject.activeSelf);
        Assert.Same(room.transform, albert.level);
        // Entering the room moves the camera to the room's x and keeps the camera's own z of -10.
        Assert.Equal(new Vector3(5, 0, -10), room.gameCam.position);
        Assert.False(door.gameObject.activeSelf || key.gameObject.activeSelf);
        // The key door opens its passage and uses up both the door and the key.
        Assert.True(passage.enabled);
    }

    [Fact]
    public void J32_ExitSwapsLevelsOncePerVisit_EggTogglesLevel3()
    {
        Host.Clear();
        var game = Albert();
        Scene.Trigger(Scene.Make("Exit", new Vector3(3, 0, 0), typeof(DoorExitAlbert)), 0.3f).GetComponent<DoorExitAlbert>().mainGame = game;
        Scene.Trigger(Scene.Make("Egg", new Vector3(-3, 0, 0), typeof(AlbertEasterEgg)), 0.3f).GetComponent<AlbertEasterEgg>().mainGame = game;
        game.listOfDoors = new[] { Door(game, new Vector3(0, 4, 0), null, null), Door(game, new Vector3(4, 4, 0), null, null) };
        var frames = Array.ConvertAll(game.listOfDoors, d => d.transform.parent.gameObject);
        // Moves Albert, lets 0.04 seconds run, and returns the active levels as digits, e.g. "2".
        string Visit(float x)
        {
            game.albert.transform.position = new Vector3(x, 0, 0);
            Host.Run(0.04f);
            return (game.Level1.activeSelf ? "1" : "") + (game.Level2.activeSelf ? "2" : "") + (game.Level3.activeSelf ? "3" : "");
        }

        Assert.Equal("2", Visit(3));
        // Still standing on the exit, so no second swap. One swap per visit.
        Assert.Equal("2", Visit(3.1f));
        Assert.Equal("2", Visit(0));
        // Leaving and coming back swaps again, back to level 1.
        Assert.Equal("1", Visit(3));
        Assert.Equal("3", Visit(-3));
        // Level 3 from the egg hides every door frame. Door puts each door under its own frame,
        // which is why the frames are reached via the parent.
        Assert.False(frames[0].activeSelf || frames[1].activeSelf);
        Assert.Equal("3", Visit(0));
        Assert.Equal("1", Visit(-3));
        Assert.True(frames[0].activeSelf && frames[1].activeSelf);
    }

    [Fact]
    public void J33_Countdown_Restart_FlowerDropWins()
    {
        Host.Clear();
        var game = Albert();
        var albert = game.albert;
        var drop = Item(game, "Drop1", new Vector3(-1, 0, 0));
        var flower = Scene.Trigger(Scene.Make("Flower", new Vector3(-3, 0, 0), typeof(FlowerDone)), 0.3f).GetComponent<FlowerDone>();
        flower.Game = game;
        flower.Ending = Scene.Make("Ending", Vector3.zero);
        flower.Ending.SetActive(false);
        Host.Run(3.1f);
        // Counts down from 240. After 3.1 s that is 236.9, shown as 237.
        Assert.Equal("237", game.disTimer.text);
        game.CountPieces();
        game.CountPieces();
        game.OpenDoor();
        // Two pieces give 2 drops and a score of 20, so 10 per piece.
        Assert.Equal("2 20", game.disDrops.text + " " + game.disScore.text);
        Assert.False(game.door.gameObject.activeSelf);

        Bunny(game, new Vector3(-1, 1.5f, 0));
        albert.transform.position = new Vector3(-1, 0, 0);
        game.Level2.SetActive(true);
        // Albert at x = -1 touches the bunny. The loop waits until the restart moves him away,
        // capped at 200 frames.
        for (int i = 0; i < 200 && albert.transform.position.x < -0.5f; i++) Host.Frame();
        Assert.Same(game.Level1.transform, drop.transform.parent);
        Assert.Equal(new Vector3(-1, 0, 0), drop.transform.position);
        Assert.True(game.Level1.activeSelf && !game.Level2.activeSelf && game.door.gameObject.activeSelf);
        // The restart resets the timer to 240 and drops to 0 but keeps the score of 20. The
        // collected drop returns to Level1 at its first spot.
        Assert.Equal(new[] { 240, 0, 20 }, new[] { game.timer, game.drops, game.score });

        albert.transform.position = new Vector3(-1, 0, 0);
        Host.Frame();
        albert.transform.position = new Vector3(-3, 0, 0);
        Host.Frame();
        Assert.False(albert.gameObject.activeSelf || drop.gameObject.activeSelf);
        // Collecting the drop and then reaching the flower wins: Albert and the drop are hidden,
        // and the ending is shown.
        Assert.True(flower.Ending.activeSelf && game.setVictory);
    }

    [Fact]
    public void J33_TimeRunsOut_RestartCountsDownAgain()
    {
        Host.Clear();
        var game = Albert();
        // 245 one-second frames run past the 240-second countdown. The timer must stop at "0", not
        // go negative.
        for (int i = 0; i < 245; i++) Host.Frame(1);
        Assert.Equal("0", game.disTimer.text);
        game.RestartGame();
        Host.Frame(1);
        // A restart starts the countdown again: one second after it, 239 is shown.
        Assert.Equal("239", game.disTimer.text);
    }

    [Fact]
    public void J34_TapeInVCR_PlaysOnTV_UseEjects()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var tv = Tv();
        var vcr = New<BabyVRTK_VCRInteractive>("VCR", new Vector3(0, 0.5f, 2));
        vcr.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.2f, 0.4f);
        vcr.isUsable = true;
        vcr.anim = vcr.gameObject.AddComponent<Animator>();
        vcr.audioSource = vcr.gameObject.AddComponent<AudioSource>();
        vcr.tvManager = tv;
        var slot = Slot<BabyVRTK_VCRSnapDropZone>("TapeSlot", new Vector3(0, 0.5f, 1.7f), vcr);
        slot.vCRInteractive = vcr;
        slot.otherSnap = Scene.Make("CartridgeSlot", Vector3.zero);
        tv.vcrSnapDropZone = vcr.snapDropZone = slot;
        VCRTape Tape(string name, float x)
        {
            var tape = Prop(name, new Vector3(x, 1, 1), typeof(MeshRenderer), typeof(VCRTape)).GetComponent<VCRTape>();
            tape.videoClip = new VideoClip(name);
            tape.audioClip = new AudioClip(name);
            return tape;
        }
        var cartoons = Tape("Cartoons", 0.5f);
        var lullabies = Tape("Lullabies", 1);
        Put(rig.right, cartoons.gameObject, slot);
        // An inserted tape hides its own model and the other console's slot.
        Assert.False(slot.otherSnap.activeSelf || cartoons.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("Furniture_VCR_Insert", vcr.anim.CurrentState);
        Grab(rig.right, cartoons.gameObject);
        Assert.Same(cartoons.gameObject, rig.right.GetComponent<VRTK_InteractTouch>().GetTouchedObject());
        // Gripping a tape that is in the slot reaches it but must not take it out of the slot.
        Assert.Same(slot.transform, cartoons.transform.parent);
        Scene.Press(rig.right, Grip, false);
        // Sent by hand in place of the insert animation's end; this is what turns the TV on.
        Host.SendMessage(vcr.gameObject, "TapeInsertDone");
        Assert.Same(tv.tvOnMat, tv.rend.sharedMaterials[1]);
        Assert.True(tv.videoPlayer.isPlaying && tv.audioSource.isPlaying);
        Assert.Same(cartoons.videoClip, tv.videoPlayer.clip);
        Assert.Same(cartoons.audioClip, tv.audioSource.clip);

        Scene.Reach(rig.right, new Vector3(0.25f, 0.5f, 2.1f));
        Click(rig.right, Use);
        // Ejecting plays no sound on the VCR.
        Assert.Empty(vcr.audioSource.Played);
        Assert.Same(tv.tvOffMat, tv.rend.sharedMaterials[1]);
        Assert.False(tv.videoPlayer.isPlaying || tv.audioSource.isPlaying);
        Assert.Equal("Furniture_VCR_Eject", vcr.anim.CurrentState);
        Grab(rig.right, cartoons.gameObject);
        // After the eject the tape can be taken from the slot.
        Assert.Same(rig.right.transform, cartoons.transform.parent);
        Assert.True(slot.otherSnap.activeSelf && cartoons.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("Furniture_VCR_Closed", vcr.anim.CurrentState);
        Drop(rig.right);

        Put(rig.right, lullabies.gameObject, slot);
        Host.SendMessage(vcr.gameObject, "TapeInsertDone");
        // A second tape must replace the first tape's clips, not keep them.
        Assert.Same(lullabies.videoClip, tv.videoPlayer.clip);
        Assert.Same(lullabies.audioClip, tv.audioSource.clip);
    }

    [Fact]
    public void J35_CartridgeInConsole_ShowsGameOnTV()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var tv = Tv();
        var notari = New<BabyVRTK_NotariGameInteractive>("Notari", new Vector3(-0.5f, 0.5f, 2));
        var notariSlot = Slot<BabyVRTK_NotariGameSnapDropZone>("NotariSlot", new Vector3(-0.5f, 0.7f, 2), notari);
        notari.tvManager = tv;
        tv.notariGameSnapDropZone = notariSlot;
        notariSlot.videoGameInteractive = notari;
        var nontendo = New<BabyVRTK_NontendoGameInteractive>("Nontendo", new Vector3(0.5f, 0.5f, 2));
        var nontendoSlot = Slot<BabyVRTK_NontendoGameSnapDropZone>("NontendoSlot", new Vector3(0.5f, 0.7f, 2), nontendo);
        nontendo.tvManager = tv;
        tv.nontendoGameSnapDropZone = nontendoSlot;
        nontendoSlot.videoGameInteractive = nontendo;
        var world = Scene.Make("AlbertWorld", Vector3.zero);
        world.SetActive(false);
        var albert = Prop("AlbertCartridge", new Vector3(0, 1, 1), typeof(NotariCartridge)).GetComponent<NotariCartridge>();
        albert.gameCamera = Mat("AlbertCamera");
        albert.gameParent = world;
        var kart = Prop("KartCartridge", new Vector3(0.3f, 1, 1), typeof(NontendoCartridge)).GetComponent<NontendoCartridge>();
        kart.gameCamera = Mat("KartCamera");

        Put(rig.right, albert.gameObject, notariSlot);
        // Inserting the cartridge turns its game world on and puts its camera on the screen.
        // Material index 1 is the screen.
        Assert.True(world.activeSelf);
        Assert.Same(albert.gameCamera, tv.rend.sharedMaterials[1]);
        Grab(rig.right, albert.gameObject);
        Drop(rig.right);
        Assert.False(world.activeSelf);
        Assert.Same(tv.tvOffMat, tv.rend.sharedMaterials[1]);

        Put(rig.right, kart.gameObject, nontendoSlot);
        Assert.Same(kart.gameCamera, tv.rend.sharedMaterials[1]);
        Grab(rig.right, kart.gameObject);
        // For this console, grabbing the cartridge alone already turns the screen off, without
        // dropping it.
        Assert.Same(tv.tvOffMat, tv.rend.sharedMaterials[1]);
    }

    [Fact]
    public void J36_BallsFeedMonsters_PhotosCount_AllGiveAchievement()
    {
        Host.Clear();
        var rig = Scene.Rig();
        Baby();
        var dude = Prop("GameDude", new Vector3(0, 1, 1), typeof(BabyVRTK_GameDudeInteractive), typeof(MeshRenderer), typeof(AudioSource), typeof(GameDudeController), typeof(GameDudeControllerSecondaryGrab));
        dude.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.1f, 0.1f);
        var console = dude.GetComponent<BabyVRTK_GameDudeInteractive>();
        console.rend = dude.GetComponent<MeshRenderer>();
        console.rend.sharedMaterials = new[] { Mat("Screen") };
        console.gameDudeOffMat = Mat("DudeOff");
        console.flashMat = Mat("Flash");
        console.audioSource = dude.GetComponent<AudioSource>();
        console.sfx_fanfare = new AudioClip("Fanfare");
        console.sfx_cameraSnap = new AudioClip("Snap");
        var control = dude.GetComponent<GameDudeController>();
        control.requireBothHands = false;
        var counter = New<TextMesh>("Counter");
        control.counter = counter.gameObject;
        control.monsterAchievement = Scene.Make("MonsterAchievement", Vector3.zero);
        control.monsterAchievement.SetActive(false);
        var zone = Scene.Make("CartridgeSlot", new Vector3(0, 1.1f, 1));
        // The zone is filled in while inactive. Unity runs Awake and OnEnable only when an object
        // becomes active, so the components first see the fields already set.
        zone.SetActive(false);
        zone.transform.SetParent(dude.transform);
        var slot = zone.AddComponent<BabyVRTK_GameDudeSnapDropZone>();
        Scene.Set(slot, "snapColliders", new Collider[] { Scene.Trigger(zone, 0.1f) });
        console.gameDudeSnapDropZone = slot;
        slot.videoGameInteractive = console;
        zone.SetActive(true);
        var assets = Scene.Make("Assets", Vector3.zero);
        // An inactive parent keeps the ball template's components from running.
        assets.SetActive(false);
        GameDudeMonster Monster(string name)
        {
            var m = Scene.Make(name + "Monster", Vector3.zero, typeof(AudioSource), typeof(GameDudeMonster)).GetComponent<GameDudeMonster>();
            m.sfx_audioSource = m.GetComponent<AudioSource>();
            m.sfx_monsterSound = new AudioClip("Growl");
            m.sfx_chompSound = new AudioClip("Chomp");
            // Monsters start hidden. The cartridge is expected to show them.
            m.gameObject.SetActive(false);
            return m;
        }
        var monsters = new[] { Monster("Blobby"), Monster("Fuzz") };
        monsters[0].anim = Make("Blobby", Vector3.zero, monsters[0].transform, typeof(Animator)).GetComponent<Animator>();
        var cart = Prop("MonsterCartridge", new Vector3(0.3f, 1, 1), typeof(GameDudeCartridge)).GetComponent<GameDudeCartridge>();
        cart.rb = cart.GetComponent<Rigidbody>();
        cart.gameCamera = Mat("DudeCamera");
        cart.monsters = Array.ConvertAll(monsters, m => m.gameObject);
        cart.pokeballPrefab = Make("Ball", Vector3.zero, assets.transform, typeof(MonsterCatcher));

        Put(rig.right, cart.gameObject, slot);
        // A snapped cartridge turns kinematic, and its collider becomes a trigger.
        Assert.True(cart.rb.isKinematic && cart.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal("0/2", counter.text);
        // The hand grips the console at x = 0.12, inside its 0.3-wide collider.
        Scene.Reach(rig.right, new Vector3(0.12f, 1, 1));
        Scene.Press(rig.right, Grip);

        foreach (var m in monsters)
        {
            Scene.Reach(rig.right, m.transform.position + new Vector3(0.12f, 1, 0));
            Assert.Equal("Growl", m.sfx_audioSource.clip.name);
            Click(rig.right, Pad, 0.5f);
            Host.Run(0.5f);
            Assert.Equal("Chomp", m.sfx_audioSource.clip.name);
            // Wait for the fed monster to disappear, at most 100 frames. The extra frame after it
            // brings up the photo flash.
            for (int i = 0; i < 100 && m.gameObject.activeSelf; i++) Host.Frame();
            Host.Frame();
            Assert.Same(console.flashMat, console.rend.sharedMaterial);
            Host.Run(0.4f);
            // The flash lasts under 0.4 s, then the game camera returns to the screen.
            Assert.Same(cart.gameCamera, console.rend.sharedMaterial);
        }
        Assert.Equal("Blobby_happy 0", monsters[0].anim.CurrentState);
        Assert.Equal("2/2", counter.text);
        // One snap per photo, and the fanfare once both monsters are done.
        Assert.Equal(new[] { "Snap", "Snap", "Fanfare" }, console.audioSource.Played.ConvertAll(c => c.name));
        Assert.True(control.monsterAchievement.activeSelf);
    }

    [Fact]
    public void J36_Rules_SixMonsterCartridge_PlacesEveryMonster()
    {
        Host.Clear();
        var cart = new GameObject("Cartridge").AddComponent<GameDudeCartridge>();
        cart.monsters = new GameObject[6];
        for (int i = 0; i < 6; i++) (cart.monsters[i] = new GameObject("Monster" + i)).SetActive(false);
        cart.SpawnMonster();
        // With six monsters every one must be placed, none left hidden.
        Assert.All(cart.monsters, m => Assert.True(m.activeSelf));
    }

    [Fact]
    public void J37_GameDiskShows_EmptyDiskCopiedAfterLoading()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var pc = New<BabyVRTK_ComputerInteractive>("Computer", new Vector3(0, 0.5f, 2));
        pc.rend = pc.gameObject.AddComponent<MeshRenderer>();
        pc.rend.sharedMaterials = new[] { Mat("Case"), Mat("Screen") };
        pc.glass = Mat("Glass");
        pc.loading = Mat("Loading");
        pc.loadTime = 1;
        pc.computerSnapDropZone = Slot<BabyVRTK_ComputerSnapDropZone>("Slot1", new Vector3(-0.2f, 0.7f, 1.7f), pc);
        pc.driveSnapDropZone = Slot<BabyVRTK_ComputerSnapDropZone>("Slot2", new Vector3(0.2f, 0.7f, 1.7f), pc);
        // whichSnap tells the two zones apart: 1 is the computer slot, 2 is the drive.
        pc.computerSnapDropZone.whichSnap = 1;
        pc.driveSnapDropZone.whichSnap = 2;
        pc.computerSnapDropZone.computerInteractive = pc.driveSnapDropZone.computerInteractive = pc;
        var face = New<ComputerScreen>("Face");
        face.computerFaceMaterial = Mat("FaceSheet");
        var game = Prop("PuzzleDisk", new Vector3(0.3f, 1, 1), typeof(FloppyDisk)).GetComponent<FloppyDisk>();
        game.gameCamera = Mat("PuzzleCamera");
        game.screenToggle = face;
        game.screenToggleSpeed = 0.5f;
        var blank = Prop("BlankDisk", new Vector3(-0.3f, 1, 1), typeof(FloppyDisk)).GetComponent<FloppyDisk>();

        Put(rig.right, game.gameObject, pc.computerSnapDropZone);
        Assert.Same(game.gameCamera, pc.rend.sharedMaterials[1]);
        Host.Run(1);
        // With a toggle speed of 0.5, the face offset is expected at 0.5 after 1 s and back at 0
        // after 1.5 s.
        Assert.Equal(new Vector2(0.5f, 0), face.computerFaceMaterial.GetTextureOffset("_MainTex"));
        Host.Run(0.5f);
        Assert.Equal(Vector2.zero, face.computerFaceMaterial.GetTextureOffset("_MainTex"));

        Put(rig.right, blank.gameObject, pc.driveSnapDropZone);
        // A disk in the drive shows the loading screen for loadTime (1 s).
        Assert.Same(pc.loading, pc.rend.sharedMaterials[1]);
        // The blank disk is expected to copy the game disk's camera, screen toggle and speed at
        // once.
        Assert.Same(game.gameCamera, blank.gameCamera);
        Assert.Same(face, blank.screenToggle);
        Assert.Equal(0.5f, blank.screenToggleSpeed);
        Host.Run(1);
        Assert.Same(game.gameCamera, pc.rend.sharedMaterials[1]);
        Grab(rig.right, game.gameObject);
        // With no disk in the computer slot, the screen shows plain glass.
        Assert.Same(pc.glass, pc.rend.sharedMaterials[1]);
        Grab(rig.left, blank.gameObject);
        Put(rig.right, game.gameObject, pc.computerSnapDropZone);
        Assert.Same(game.gameCamera, pc.rend.sharedMaterials[1]);

        Grab(rig.right, game.gameObject);
        Drop(rig.left);
        var empty = Prop("EmptyDisk", new Vector3(0, 1, 1), typeof(FloppyDisk)).GetComponent<FloppyDisk>();
        Put(rig.left, empty.gameObject, pc.driveSnapDropZone);
        Put(rig.right, game.gameObject, pc.computerSnapDropZone);
        Grab(rig.left, empty.gameObject);
        Drop(rig.left);
        var spare = Prop("SpareDisk", new Vector3(0, 1, 0.8f), typeof(FloppyDisk)).GetComponent<FloppyDisk>();
        Put(rig.left, spare.gameObject, pc.driveSnapDropZone);
        // A disk put in the drive after the game disk is back in the slot still gets the copy.
        Assert.Same(game.gameCamera, spare.gameCamera);
    }

    [Fact]
    public void J38_WandAimedAtPanel_GivesAxisAndPresses()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var events = Panel(false);
        var wand = Wand(events, "interactable");
        var heard = new List<string>();
        events.OnAxisChanged += (a, d) => heard.Add("axis" + a + d);
        events.OnActionDown += a => heard.Add("down" + a);
        events.OnActionUp += () => heard.Add("up");
        void Aim(float x, float y)
        {
            Scene.Reach(rig.right, new Vector3(x, y, 1));
            Click(rig.right, Use);
        }
        Aim(0.5f, 1.25f);
        // Without the wand held, using the controller sends nothing.
        Assert.Empty(heard);

        Grab(rig.right, wand);
        Aim(0.5f, 1.25f);
        Aim(-0.25f, 1);
        Aim(2, 1);
        // The panel is 2 by 1, so the half-sizes are 1 and 0.5. Hand offset (0.5, 0.25) gives
        // (0.5, 0.5), with x reversed. The second shot's delta is (0.25, 0) - (-0.5, 0.5) = (0.75,
        // -0.5). The miss at x = 2 gives no axis or down, only an "up", as does the last release.
        Assert.Equal(new[] { "axis(-0.50, 0.50)(-0.50, 0.50)", "down(-0.50, 0.50)", "up", "axis(0.25, 0.00)(0.75, -0.50)", "down(0.25, 0.00)", "up", "up" }, heard);
        events.transform.rotation = Quaternion.Euler(0, 0, 90);
        events.BuildPlane(Vector3.zero, new Vector2(2, 1), Vector3.zero);
        Aim(0, 1.5f);
        // A plane turned 90 degrees on z maps the hand's vertical offset onto the axis x.
        Assert.Equal(-0.5f, events.CurrentAxis.x, 2);
        events.transform.rotation = Quaternion.identity;
        events.BuildPlane(Vector3.zero, new Vector2(2, 1), new Vector3(0, 30, 0));
        Aim(0.5f, 1);
        // A plane turned 30 degrees on y is hit further along: 0.5 / cos 30 ≈ 0.58.
        Assert.Equal(-0.58f, events.CurrentAxis.x, 2);
        Scene.Press(rig.right, Grip, false);
        Aim(0, 1);
        // The two aims after the rebuild add axis, down and up each: 7 + 6 = 13. Aiming after
        // letting go adds nothing.
        Assert.Equal(13, heard.Count);
    }

    [Theory]
    [InlineData(SDK_BaseController.ControllerType.SteamVR_ViveWand, "axis(0.00, 1.00) L l R r")]
    [InlineData(SDK_BaseController.ControllerType.Oculus_OculusTouch, "axis(1.00, 0.00) axis(0.00, 1.00) axis(-1.00, 0.00) L l R r")]
    public void Handheld_InOneHand_ReadsInputPerDevice(SDK_BaseController.ControllerType device, string expected)
    {
        Host.Clear();
        var rig = Scene.Rig(VRTK_DeviceFinder.Headsets.Vive, device);
        Baby();
        var pad = Prop("Nontendo", new Vector3(0, 1, 1), typeof(NontendoController)).GetComponent<NontendoController>();
        // One-hand mode is allowed, so a single hand gets input.
        pad.requireBothHands = false;
        var heard = Listen(pad);
        Grab(rig.left, pad.gameObject);
        Axis(rig.left, 1, 0);
        Scene.Press(rig.left, Pad);
        Axis(rig.left, 0, 1);
        Scene.Press(rig.left, Pad, false);
        Axis(rig.left, -1, 0);
        Host.Frame();
        Scene.Press(rig.left, Grip, false);
        Grab(rig.right, pad.gameObject);
        if (device == SDK_BaseController.ControllerType.SteamVR_ViveWand)
        {
            Scene.Press(rig.right, Pad);
            Axis(rig.right, 0.8f, 0);
            Scene.Press(rig.right, Pad, false);
            Click(rig.right, Pad, 0.5f);
        }
        else
        {
            Click(rig.right, VRTK_ControllerEvents.ButtonAlias.ButtonTwoPress);
            Click(rig.right, VRTK_ControllerEvents.ButtonAlias.ButtonOnePress);
        }
        Assert.Equal(expected, string.Join(" ", heard));
    }

    [Fact]
    public void Bunny_StillWithinMarginInBothSteps_IdleBeyondFiveUnits()
    {
        Host.Clear();
        var game = Albert();
        var close = Bunny(game, new Vector3(-0.05f, 0.05f, 2));
        var side = Bunny(game, new Vector3(0.5f, 0, 2));
        var away = Bunny(game, new Vector3(6, 0, 0));
        // The far bunny's velocity is set by hand. It is expected to be zeroed even without
        // moving.
        away.GetComponent<Rigidbody>().velocity = Vector3.one;
        Host.Run(0.1f);
        Assert.Equal(new Vector3(-0.5f, 0, 0), side.move.velocity);
        Host.Run(0.6f);
        // Within the margin on both x and y, the bunny never moves.
        Assert.Equal(new Vector3(-0.05f, 0.05f, 2), close.transform.position);
        Assert.Equal(Vector3.zero, away.move.velocity);
    }

    [Fact]
    public void Panel_ClampsMissesWhenSet_WandWithoutInteractableOnlyAims()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var events = Panel(true);
        var heard = new List<string>();
        events.OnAxisChanged += (a, d) => heard.Add("axis" + a);
        events.OnActionDown += a => heard.Add("down" + a);
        Grab(rig.right, Wand(events, "interactable"));
        Scene.Reach(rig.right, new Vector3(3, 2, 1));
        // With closest-hit set, a miss at (3, 2) is clamped to the panel corner (-1, 1) and still
        // presses.
        Click(rig.right, Use);
        Scene.Press(rig.right, Grip, false);
        var aimOnly = Wand(events, "inputActiveOnStart", true);
        aimOnly.transform.position = new Vector3(0.5f, 0.75f, 1);
        Scene.Reach(rig.right, aimOnly.transform.position);
        Click(rig.right, Use);
        // The wand with no interactable aims on its own without being held. A hand at (0.5, 0.75)
        // gives (-0.5, -0.5), and there is no "down".
        Assert.Equal(new[] { "axis(-1.00, 1.00)", "down(-1.00, 1.00)", "axis(-0.50, -0.50)" }, heard);
    }

    static List<string> Listen(NontendoController pad)
    {
        var heard = new List<string>();
        pad.OnAxisChanged += a => heard.Add("axis" + a);
        pad.OnLeftButtonDown += () => heard.Add("L");
        pad.OnLeftButtonUp += () => heard.Add("l");
        pad.OnRightButtonDown += () => heard.Add("R");
        pad.OnRightButtonUp += () => heard.Add("r");
        return heard;
    }

    static RaycastInputEvents Panel(bool closestHits)
    {
        var panel = Scene.Make("Panel", new Vector3(0, 1, 3));
        // Inactive while the fields are set, so the component starts up with them.
        panel.SetActive(false);
        var events = Scene.Set(panel.AddComponent<RaycastInputEvents>(), "bounds", new Vector2(2, 1));
        Scene.Set(Scene.Set(events, "axisAlwaysHits", closestHits), "receiveClosestHitOnMiss", closestHits);
        panel.SetActive(true);
        return events;
    }

    static GameObject Wand(RaycastInputEvents target, string field, object value = null)
    {
        var wand = Prop("Wand", new Vector3(0, 1, 1), typeof(VRTK_InteractableObject));
        wand.GetComponent<VRTK_InteractableObject>().isUsable = true;
        wand.SetActive(false);
        var input = Scene.Set(wand.AddComponent<RaycastInput>(), "target", target);
        // When no value is given, the field gets the wand's own interactable object.
        Scene.Set(input, field, value ?? wand.GetComponent<VRTK_InteractableObject>());
        wand.SetActive(true);
        return wand;
    }

    static BabyParts Baby()
    {
        var body = Scene.Make("Body", Vector3.zero);
        // Kept inactive so the parts added to it do not start up.
        body.SetActive(false);
        var baby = Scene.Make("Baby", Vector3.zero, typeof(BabyParts)).GetComponent<BabyParts>();
        Scene.Set(baby, "_StandComponent", body.AddComponent<StandUp>());
        Scene.Set(baby, "_DashBackComponent", body.AddComponent<DashBack>());
        Scene.Set(baby, "_LeftHandTurn", body.AddComponent<BabyVRTK_TurnAction>());
        Scene.Set(baby, "_RightHandTurn", body.AddComponent<BabyVRTK_TurnAction>());
        Scene.Set(baby, "_LeftHandModule", Scene.Set(body.AddComponent<HandModule>(), "isLeftHand", true));
        return Scene.Set(baby, "_RightHandModule", body.AddComponent<HandModule>());
    }

    static GameBase Albert()
    {
        var game = New<GameBase>("AlbertGame");
        game.disScore = New<Text>("Score");
        game.disTimer = New<Text>("Timer");
        game.disDrops = New<Text>("Drops");
        game.Level1 = Scene.Make("Level1", Vector3.zero);
        game.Level2 = Scene.Make("Level2", Vector3.zero);
        game.Level3 = Scene.Make("Level3", Vector3.zero);
        // Only Level1 is active at the start.
        game.Level2.SetActive(false);
        game.Level3.SetActive(false);
        // The gate starts well below the play area, away from everything the tests place.
        game.door = Scene.Make("Gate", new Vector3(0, -5, 0)).transform;
        game.albert = Scene.Body("Albert", Vector3.zero, Vector3.zero).gameObject.AddComponent<Character>();
        game.albert.game = game;
        game.albert.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
        // Empty arrays, not null. Bunny, Item and Door grow them by copying.
        game.evilBunnies = new BunnyEvil[0];
        game.listOfItems = new CollectableItem[0];
        game.listOfDoors = new GameDoor[0];
        return game;
    }

    static BunnyEvil Bunny(GameBase game, Vector3 at)
    {
        var bunny = Scene.Body("Bunny", at, Vector3.zero).gameObject;
        bunny.GetComponent<BoxCollider>().isTrigger = true;
        bunny.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
        bunny.AddComponent<SpriteRenderer>();
        var evil = bunny.AddComponent<BunnyEvil>();
        evil.hero = game.albert;
        game.evilBunnies = new List<BunnyEvil>(game.evilBunnies) { evil }.ToArray();
        return evil;
    }

    static CollectableItem Item(GameBase game, string name, Vector3 at)
    {
        var item = Scene.Trigger(Make(name, at, game.Level1.transform, typeof(CollectableItem)), 0.3f).GetComponent<CollectableItem>();
        game.listOfItems = new List<CollectableItem>(game.listOfItems) { item }.ToArray();
        return item;
    }

    static GameDoor Door(GameBase game, Vector3 at, Transform key, GameObject opens)
    {
        // Each door sits under its own frame in Level1. The level test toggles the frame.
        var door = Scene.Trigger(Make("Door", at, Make("DoorFrame", at, game.Level1.transform).transform, typeof(GameDoor)), 0.3f).GetComponent<GameDoor>();
        door.keyNeeded = key;
        door.doorToOpen = opens;
        return door;
    }

    static TVManager Tv()
    {
        var tv = New<TVManager>("TV", new Vector3(0, 1, 3));
        tv.rend = tv.gameObject.AddComponent<MeshRenderer>();
        // Index 1 is the screen. The tests check that slot for on, off and game materials.
        tv.rend.sharedMaterials = new[] { Mat("Cabinet"), Mat("Glass") };
        tv.tvOnMat = Mat("TVOn");
        tv.tvOffMat = Mat("TVOff");
        tv.videoPlayer = tv.gameObject.AddComponent<VideoPlayer>();
        tv.audioSource = tv.gameObject.AddComponent<AudioSource>();
        return tv;
    }

    static GameObject Prop(string name, Vector3 at, params Type[] parts)
    {
        var go = Scene.Make(name, at, typeof(BoxCollider), typeof(Rigidbody));
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        go.GetComponent<Rigidbody>().useGravity = false;
        // parts must not be empty. A first part that is already an interactable object is used in
        // place of a plain one.
        if (!typeof(VRTK_InteractableObject).IsAssignableFrom(parts[0])) go.AddComponent<VRTK_InteractableObject>();
        foreach (Type t in parts) go.AddComponent(t);
        // Set after all parts are added, so it reaches whichever interactable object the prop
        // ended up with.
        go.GetComponent<VRTK_InteractableObject>().isGrabbable = true;
        return go;
    }

    static GameObject Make(string name, Vector3 at, Transform parent, params Type[] parts)
    {
        var go = Scene.Make(name, at);
        go.transform.SetParent(parent);
        foreach (Type t in parts) go.AddComponent(t);
        return go;
    }

    static T Slot<T>(string name, Vector3 at, Component parent) where T : Component =>
        Scene.Trigger(Make(name, at, parent.transform, typeof(T)), 0.2f).GetComponent<T>();

    static T New<T>(string name, Vector3 at = default(Vector3)) where T : Component => Scene.Make(name, at, typeof(T)).GetComponent<T>();

    static Material Mat(string name) => new Material(Shader.Load("Standard")) { name = name };

    static void Grab(GameObject hand, GameObject thing)
    {
        Scene.Reach(hand, thing.transform.position);
        Scene.Press(hand, Grip);
    }

    static void Put(GameObject hand, GameObject thing, Component zone)
    {
        Grab(hand, thing);
        Scene.Reach(hand, zone.transform.position);
        // Gives the zone a frame with the held object inside it before the grip is let go.
        Host.Frame();
        Scene.Press(hand, Grip, false);
        // Moves the hand away so it no longer touches what it just placed.
        Scene.Reach(hand, new Vector3(0, 1.5f, 0));
    }

    static void Drop(GameObject hand)
    {
        // Moves away from every zone before letting go, so the object is simply dropped.
        Scene.Reach(hand, new Vector3(1, 1.5f, 0));
        Host.Frame();
        Scene.Press(hand, Grip, false);
    }

    static void Click(GameObject hand, VRTK_ControllerEvents.ButtonAlias button, float x = 0, float y = 0)
    {
        Scene.Press(hand, button, true, new Vector2(x, y));
        Scene.Press(hand, button, false);
    }

    static void Axis(GameObject hand, float x, float y) =>
        hand.GetComponent<VRTK_ControllerEvents>().OnTouchpadAxisChanged(new ControllerInteractionEventArgs { touchpadAxis = new Vector2(x, y) });

    /// <summary>
    /// Allows 0.01 of distance for float error in positions.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 0.01f, want + " != " + got);
}
