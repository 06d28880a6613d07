/*
 * Exercises the baby interaction components with xUnit facts that build a scene, drive controller
 * buttons, advance time through Host, and then assert on rig parts, toy fields and the Host log.
 * Every test begins with Host.Clear and then builds a plain rig with Scene.Rig or the baby rig
 * with Baby, so no test relies on another's objects. The static helpers chain the common steps:
 * Toy builds a prop, Grab reaches to it and grips, Use presses and releases the trigger, and Drop
 * runs a frame and then releases the grip. Setup order matters wherever a component looks up or
 * logs when it is added or activated.
 */
using System;
using MelvoLor.Interactables;
using UnityEngine;
using UnityEngine.AI;
using VRTK;
using VRTK.Examples;
using Xunit;
using B = VRTK.VRTK_ControllerEvents.ButtonAlias;

public class InteractionTests
{
    /// <summary>A grabbable, usable prop: a 0.2 box with a body, the given parts, an interactable, then T.</summary>
    static T Toy<T>(float x, float z, params Type[] parts) where T : Component
    {
        // The prop is placed at height 1 over (x, z). Gravity is turned off so it stays where it
        // was put until a test moves it.
        var go = Scene.Make(typeof(T).Name, new Vector3(x, 1, z), typeof(BoxCollider), typeof(Rigidbody));
        go.GetComponent<Rigidbody>().useGravity = false;
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        // The extra parts are added before the interactable and T, so they already exist when T is
        // added; tests then wire them into T's fields.
        foreach (Type t in parts) go.AddComponent(t);
        // When T is itself an interactable type, no second plain interactable is added. This keeps
        // one interactable on the object.
        if (!typeof(VRTK_InteractableObject).IsAssignableFrom(typeof(T))) go.AddComponent<VRTK_InteractableObject>();
        var toy = go.AddComponent<T>();
        // This runs after T is added, so it also marks T as grabbable and usable when T is an
        // interactable.
        foreach (var i in go.GetComponents<VRTK_InteractableObject>()) i.isGrabbable = i.isUsable = true;
        return toy;
    }

    static void Grab(GameObject hand, Component toy)
    {
        // The hand is first moved to the toy's position, so the grip press has something within
        // reach.
        Scene.Reach(hand, toy.transform.position);
        Scene.Press(hand, B.GripPress);
    }

    static void Drop(GameObject hand)
    {
        // One frame is run before the grip is released. Frame-driven effects that need a held toy,
        // such as the haptic pulse counted in the buzz test, get one more tick while the toy is
        // still held.
        Host.Frame();
        Scene.Press(hand, B.GripPress, false);
    }

    static void Use(GameObject hand)
    {
        // A full press and release counts as one use. Toggle toys therefore switch once per call:
        // two calls turn a radio on and then off.
        Scene.Press(hand, B.TriggerPress);
        Scene.Press(hand, B.TriggerPress, false);
    }

    static GameObject Off(string name)
    {
        // The object starts inactive, so a later activeSelf check shows that the code under test
        // turned it on.
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Unity's Vector3 equality is approximate, so small float error still passes. The message
    /// shows both vectors when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, expected + " != " + actual);

    /// <summary>The baby rig with its crawl height measured so that the play area stays at floor height.</summary>
    static (GameObject head, GameObject left, GameObject right) Baby(VRTK_DeviceFinder.Headsets headset = VRTK_DeviceFinder.Headsets.Vive)
    {
        var rig = Scene.Baby(headset);
        // The offset is set before Calibrate so the calibration uses it. The push-toy test then
        // expects the rig root at y 0.6 while standing and at 0 after standing ends.
        Scene.Set(BabyParts.CrawlComponent, "babyHeadHeightOffset", 0.48f);
        Scene.Calibrate(rig);
        return rig;
    }

    [Fact]
    public void J16_BaseClasses_FindChildInteractable_RouteGrabAndUse_RememberHand_UntilDisabled()
    {
        Host.Clear();
        var rig = Baby();
        var handle = Toy<VRTK_InteractableObject>(-0.3f, 0.6f);
        var walker = Scene.Make("Walker", Vector3.zero);
        // The interactable is parented under the walker before ForceStand is added, so the
        // automatic lookup can find it among the walker's children.
        handle.transform.SetParent(walker.transform);
        var stand = walker.AddComponent<ForceStand>();
        // With the start action set to Grab, picking the handle up makes the baby stand.
        Scene.Set(stand, "start", ForceStand.Action.Grab);
        walker.AddComponent<DisableCrawlCollision>();
        // No interactable was assigned, so the component logs this message before it searches. The
        // next assert checks that the search picked the child handle.
        Assert.Contains("no interactable defined on ObjectGrabInteraction. will attempt to find one.", Host.Log);
        Assert.Same(handle, stand.Interactable);

        Grab(rig.left, handle);
        // The grab stands the baby and turns off collision only on the left hand, the one that is
        // holding.
        Assert.True(BabyParts.CrawlComponent.isStanding);
        Assert.False(BabyParts.LeftHandModule.CollisionEnabled);
        Assert.True(BabyParts.RightHandModule.CollisionEnabled);
        // A use while the handle is held ends standing, and dropping it turns the left hand's
        // collision back on.
        Use(rig.left);
        Assert.False(BabyParts.CrawlComponent.isStanding);
        Drop(rig.left);
        Assert.True(BabyParts.LeftHandModule.CollisionEnabled);

        // With ForceStand disabled, a grab no longer stands the baby. DisableCrawlCollision still
        // acts on its own and turns collision off for the holding hand.
        stand.enabled = false;
        Grab(rig.left, handle);
        Assert.False(BabyParts.CrawlComponent.isStanding);
        Assert.False(BabyParts.LeftHandModule.CollisionEnabled);
    }

    [Fact]
    public void J17_Holding_LocksStandDashTurnCrawlAndCollision_PerHandAndHeadset_ReleaseUnlocks()
    {
        Host.Clear();
        var rig = Baby();
        var bottle = Toy<DisableControlsOnGrab>(-0.3f, 0.6f);
        bottle.gameObject.AddComponent<DisableCrawlOnPickup>();
        var phone = Toy<DisableControlsOnGrab>(0.3f, 0.6f);
        // The phone's filter is Oculus while the rig defaults to Vive, so the phone's grab must
        // not lock the controls that DisableControlsOnGrab handles.
        Scene.Set(phone, "disableFor", DisableControlsOnGrab.Headsets.Oculus);
        // bothHands makes the phone's collision lock cover both hands, not only the right one.
        Scene.Set(phone.gameObject.AddComponent<DisableCrawlCollision>(), "bothHands", true);
        HandModule left = BabyParts.LeftHandModule, right = BabyParts.RightHandModule;

        Grab(rig.left, bottle);
        Grab(rig.right, phone);
        // Only the left-held bottle locks stand, dash back and turning. Right-hand turning stays
        // on because the phone's headset filter does not match.
        Assert.False(BabyParts.StandComponent.enabled || BabyParts.DashBackComponent.enabled || BabyParts.LeftHandTurn.enabled);
        Assert.True(BabyParts.RightHandTurn.enabled);
        Assert.False(left.CrawlEnabled || left.CollisionEnabled || right.CrawlEnabled || right.CollisionEnabled);

        // Dropping the phone frees the right hand's crawl and collision and the left hand's
        // collision. The bottle still holds its own locks on stand and left crawl, so each toy
        // releases only what it locked.
        Drop(rig.right);
        Assert.False(BabyParts.StandComponent.enabled || left.CrawlEnabled);
        Assert.True(left.CollisionEnabled && right.CrawlEnabled && right.CollisionEnabled);
        Drop(rig.left);
        // After both drops, every locked part is enabled again.
        Assert.True(BabyParts.StandComponent.enabled && BabyParts.DashBackComponent.enabled && BabyParts.LeftHandTurn.enabled && left.CrawlEnabled);
    }

    [Fact]
    public void J18_HandPinnedToFloor_DropsCup_OffsetsAndTurnsSpoon_LiftingUndoesOffset()
    {
        Host.Clear();
        var rig = Baby();
        var cup = Toy<ForceDropOnCrawl>(0.3f, 0.6f);
        var spoon = Toy<ObjectCrawlPositionOffset>(-0.3f, 0.6f);
        Scene.Set(spoon, "positionOffset", new Vector3(0, 0.1f, 0));
        Scene.Set(spoon.gameObject.AddComponent<ObjectCrawlRotation>(), "leftRotationOverride", new Vector3(0, 0, 45));
        Grab(rig.right, cup);
        Grab(rig.left, spoon);

        // The left hand is placed at floor height directly, while the right hand goes there
        // through Reach. Both then count as colliding.
        rig.left.transform.position = new Vector3(-0.3f, 0.02f, 0.6f);
        Scene.Reach(rig.right, new Vector3(0.3f, 0.02f, 0.6f));
        Assert.True(BabyParts.RightHandModule.HandColliding && BabyParts.LeftHandModule.HandColliding);
        // ForceDropOnCrawl lets go of the cup once its hand touches the floor, while the spoon
        // stays in the left hand.
        Assert.False(cup.Interactable.IsGrabbed());
        Assert.Same(rig.left, spoon.Interactable.GetGrabbingObject());
        // The spoon sits at the hand position plus the 0.1 up offset: (-0.3, 0.02, 0.6) plus (0,
        // 0.1, 0) gives (-0.3, 0.12, 0.6).
        Near(new Vector3(-0.3f, 0.12f, 0.6f), spoon.transform.position);
        // The left hand must face along the direction from the origin to (-0.3, 0, 0.6), rolled 45
        // degrees about Z by the left override, to within 0.1 degree.
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(new Vector3(-0.3f, 0, 0.6f)) * Quaternion.Euler(0, 0, 45), BabyParts.LeftHandModule.transform.rotation) < 0.1f);

        Host.Run(0.1f);
        // Lifting the hand back up removes the crawl offset, so the spoon matches the hand
        // position exactly.
        Scene.Reach(rig.left, new Vector3(-0.3f, 1, 0.6f));
        Near(new Vector3(-0.3f, 1, 0.6f), spoon.transform.position);
        // The dropped cup stays on the floor where it fell.
        Near(new Vector3(0.3f, 0.02f, 0.6f), cup.transform.position);
        Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void J19_PushToy_GrabDoesNotStand_UseLocksStanding_SecondUseReleases()
    {
        Host.Clear();
        var rig = Baby();
        // This ForceStand keeps its default start action, so grabbing alone must not stand the
        // baby.
        var walker = Toy<ForceStand>(0.3f, 0.6f);
        var crawl = BabyParts.CrawlComponent;
        Grab(rig.right, walker);
        Assert.False(crawl.isStanding);

        Use(rig.right);
        // The first use stands the baby and locks crawling, the nav agent and the stand component.
        // The rig root rises to 0.6.
        Assert.True(crawl.isStanding && !crawl.CanCrawl && !crawl.NavAgent.enabled && !BabyParts.StandComponent.enabled);
        Assert.Equal(0.6f, BabyParts.VRTKRoot.position.y, 3);
        // A second use reverses every lock and returns the root to the floor.
        Use(rig.right);
        Assert.True(!crawl.isStanding && crawl.CanCrawl && crawl.NavAgent.enabled && BabyParts.StandComponent.enabled);
        Assert.Equal(0f, BabyParts.VRTKRoot.position.y, 3);
        // Log lines with no space are the one-word event markers. Exactly these three must appear,
        // in this order.
        Assert.Equal(new[] { "Activated", "Reached", "deactivate" }, Host.Log.FindAll(l => !l.Contains(" ")));
    }

    [Fact]
    public void J20_ToyGrabbed_ActivatesAchievementAndPlaysGrabClip_ReleasePlaysDropClipAndState()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var toy = Toy<BabyVRTK_InteractiveObject>(0, 1, typeof(AudioSource), typeof(Animator));
        var achievement = Off("RattleAchievement");
        AudioClip grabClip = new AudioClip("rattle-grab"), dropClip = new AudioClip("rattle-drop");
        toy.achievment = achievement;
        toy.playAudio = true;
        toy.grabClips = new[] { grabClip, new AudioClip("rattle-grab2") };
        toy.dropClips = new[] { dropClip };
        toy.audioSource = toy.GetComponent<AudioSource>();
        toy.ungrabbedAnim = toy.GetComponent<Animator>();
        toy.ungrabbedAnimStateName = "Rattle_Drop";

        // No toy is within reach of the right hand here, so gripping and dropping must leave the
        // rattle ungrabbed.
        Scene.Press(rig.right, B.GripPress);
        Drop(rig.right);
        Assert.False(toy.IsGrabbed());

        Grab(rig.right, toy);
        Assert.Same(rig.right, toy.GetGrabbingObject());
        Assert.Same(toy.gameObject, rig.right.GetComponent<VRTK_InteractGrab>().GetGrabbedObject());
        Assert.True(achievement.activeSelf);
        // The first grab plays the first clip in grabClips.
        Assert.Same(grabClip, toy.audioSource.clip);
        Assert.True(toy.audioSource.isPlaying);

        Scene.Reach(rig.right, new Vector3(0.5f, 1.2f, 0.8f));
        // The held toy follows the hand exactly.
        Assert.Equal(new Vector3(0.5f, 1.2f, 0.8f), toy.transform.position);
        Drop(rig.right);
        Assert.False(toy.IsGrabbed());
        // Releasing the toy leaves it with no parent and switches its animator to the drop state.
        Assert.Null(toy.transform.parent);
        Assert.Equal("Rattle_Drop", toy.GetComponent<Animator>().CurrentState);
        // One grab clip and one drop clip have played, in that order, and the drop clip is still
        // sounding.
        Assert.Equal(new[] { grabClip, dropClip }, toy.audioSource.Played);
        Assert.True(toy.audioSource.isPlaying);

        // With an override release button set, the touchpad acts only for the hand holding the
        // toy. After the left hand takes it, a right touchpad press leaves the left grab in place,
        // and a left press ends it.
        toy.releaseGrabOverrideButton = B.TouchpadPress;
        Grab(rig.right, toy);
        Scene.Press(rig.right, B.TouchpadPress);
        Scene.Press(rig.right, B.TouchpadPress, false);
        Grab(rig.left, toy);
        Scene.Press(rig.right, B.TouchpadPress);
        Scene.Press(rig.right, B.TouchpadPress, false);
        Assert.Same(rig.left, toy.GetGrabbingObject());
        Scene.Press(rig.left, B.TouchpadPress);
        Scene.Press(rig.left, B.TouchpadPress, false);
        Assert.False(toy.IsGrabbed());
    }

    [Fact]
    public void J21_GrabFlipsObjects_StartsLoopWhileHeldAndPausesOnRelease_StopsOtherLoopWhileHeld()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var box = Toy<BabyVRTK_GrabMultiStageToggle>(0.3f, 0.6f, typeof(AudioSource));
        GameObject closed = new GameObject("Closed"), open = Off("Open");
        box.toggleObjects = new[] { closed, open };
        box.audioSource = box.GetComponent<AudioSource>();
        var music = Toy<BabyVRTK_StartAnimOnGrab>(-0.3f, 0.6f, typeof(Animator), typeof(AudioSource));
        music.anim = music.GetComponent<Animator>();
        music.animLoopName = "Spin";
        music.sfx_loopAudioSource = music.GetComponent<AudioSource>();
        music.sfx_loopAudioClip = new AudioClip("tune", 5);
        var fan = Toy<BabyVRTK_StopAnimOnGrab>(0.3f, 1, typeof(Animator));
        fan.anim = fan.GetComponent<Animator>();

        // Grabbing the box flips its toggle objects: Closed hides and Open shows. The box plays no
        // sound.
        Grab(rig.right, box);
        Grab(rig.left, music);
        Assert.False(closed.activeSelf);
        Assert.True(open.activeSelf);
        Assert.Empty(box.audioSource.Played);
        // Holding the music toy starts the Spin loop and its looping audio.
        Assert.Equal("Spin", music.anim.CurrentState);
        Assert.True(music.sfx_loopAudioSource.isPlaying);

        Drop(rig.left);
        Drop(rig.right);
        // Releasing the toy pauses the loop: animator speed drops to 0 and the audio stops.
        Assert.Equal(0f, music.anim.speed);
        Assert.False(music.sfx_loopAudioSource.isPlaying);
        // The fan works the other way round: a grab freezes its animator and a release sets speed
        // back to 1.
        Grab(rig.right, fan);
        Assert.Equal(0f, fan.anim.speed);
        Drop(rig.right);
        Assert.Equal(1f, fan.anim.speed);
    }

    [Fact]
    public void J22_HeldBuzzToy_PulsesHoldingControllerEachFrameWithClip_ReleaseStops()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var toy = Toy<BabyVRTK_HapticOnGrab>(0.3f, 0.6f, typeof(AudioSource));
        toy.audioSource = toy.GetComponent<AudioSource>();
        toy.hapticClip = new AudioClip("buzz", 5);
        toy.hapticStrength = 0.7f;

        Grab(rig.right, toy);
        Host.Run(0.1f);
        // Holding the toy for 0.1 s produces five pulses. Each one goes to the holding right
        // controller at the configured 0.7 strength.
        Assert.Equal(5, VRTK_ControllerHaptics.Pulses.Count);
        Assert.All(VRTK_ControllerHaptics.Pulses, p => Assert.True(p.controller.actual == rig.right && p.strength == 0.7f));
        Assert.True(toy.audioSource.isPlaying);
        Drop(rig.right);
        Host.Run(0.1f);
        // Only one more pulse arrives, which matches the single frame Drop runs before releasing.
        // After the release no pulses follow and the haptic audio stops.
        Assert.Equal(6, VRTK_ControllerHaptics.Pulses.Count);
        Assert.False(toy.audioSource.isPlaying);
    }

    [Fact]
    public void J23_UseButton_RadioTogglesSoundAndEffects_BoxOpensOnce_DoorOpensAndCloses()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var radio = Toy<BabyVRTK_OnUseEvent>(0.3f, 0.6f, typeof(AudioSource));
        radio.isAudioEvent = radio.isParticalEvent = radio.activateOther = true;
        radio.sfx_AudioSource = radio.GetComponent<AudioSource>();
        radio.sfx_AudioClip = new AudioClip("song", 9);
        GameObject notes = Off("Notes"), lamp1 = Off("Lamp1"), lamp2 = Off("Lamp2");
        // The particle list has a null entry; the use must still turn on the non-null effects.
        radio.particles = new[] { notes, null };
        radio.objsToActivate = new[] { lamp1, lamp2 };
        var box = Toy<BabyVRTK_AnimOnUse>(-0.3f, 0.6f, typeof(Animator), typeof(AudioSource));
        box.anim = box.GetComponent<Animator>();
        box.animName = "Pop";
        box.audioSource = box.GetComponent<AudioSource>();
        box.audioClip = new AudioClip("pop");
        GameObject jack = Off("Jack"), confetti = Off("Confetti");
        box.activateOther = new[] { jack, confetti };
        var door = Toy<BabyVRTK_Door>(0.3f, 1, typeof(Animator), typeof(AudioSource));
        door.anim = door.GetComponent<Animator>();
        door.animOpen = "Open";
        door.animClose = "Close";
        door.audioSource = door.GetComponent<AudioSource>();
        door.audioClip = new AudioClip("creak");

        Scene.Reach(rig.right, radio.transform.position);
        Use(rig.right);
        // One use starts the song and activates the notes and both lamps; the next use stops the
        // song.
        Assert.True(radio.sfx_AudioSource.isPlaying && notes.activeSelf && lamp1.activeSelf && lamp2.activeSelf);
        Use(rig.right);
        Assert.False(radio.sfx_AudioSource.isPlaying);

        Scene.Reach(rig.left, box.transform.position);
        Use(rig.left);
        Use(rig.left);
        // Two uses on the box play Pop and its sound once, so the box opens only one time; both
        // extra objects turn on.
        Assert.Equal(new[] { "Pop" }, box.anim.Played);
        Assert.Single(box.audioSource.Played);
        Assert.True(jack.activeSelf && confetti.activeSelf);

        Scene.Reach(rig.right, door.transform.position);
        Use(rig.right);
        Use(rig.right);
        // The door alternates Open and Close on each use and plays the creak each time. The pitch
        // must stay between 0.8 and 1.2.
        Assert.Equal(new[] { "Open", "Close" }, door.anim.Played);
        Assert.Equal(2, door.audioSource.Played.Count);
        Assert.InRange(door.audioSource.pitch, 0.8f, 1.2f);
    }

    [Fact]
    public void J24_HoldUse_LoopsWhileHeldAcrossHolds_FinishesAfterLoopTime_NextUseRestarts()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var toy = Toy<BabyVRTK_HoldUseToAnim>(0.3f, 0.6f, typeof(Animator), typeof(AudioSource));
        toy.anim = toy.GetComponent<Animator>();
        toy.sfx_loopAudio = toy.GetComponent<AudioSource>();
        toy.sfx_loopAudio.clip = new AudioClip("crank");
        toy.sfx_loopAudio.loop = true;
        toy.animLoopName = "Crank";
        toy.animFinishName = "Pop";
        toy.toggleFinish = Off("Clown");
        // loopTime is 1 s, so two 0.6 s holds together pass it, while one hold alone does not.
        toy.loopTime = 1;
        Scene.Reach(rig.right, toy.transform.position);

        Scene.Press(rig.right, B.TriggerPress);
        Host.Run(0.6f);
        Assert.True(toy.sfx_loopAudio.isPlaying);
        Assert.Equal("Crank", toy.anim.CurrentState);
        Scene.Press(rig.right, B.TriggerPress, false);
        // Releasing early pauses the crank: animator speed 0 and the loop audio stops.
        Assert.Equal(0f, toy.anim.speed);
        Assert.False(toy.sfx_loopAudio.isPlaying);
        Scene.Press(rig.right, B.TriggerPress);
        Host.Run(0.6f);
        Scene.Press(rig.right, B.TriggerPress, false);
        // The second hold brings the total to 1.2 s, past loopTime. The toy finishes with Pop at
        // normal speed and shows the clown.
        Assert.Equal("Pop", toy.anim.CurrentState);
        Assert.Equal(1f, toy.anim.speed);
        Assert.True(toy.toggleFinish.activeSelf);

        Scene.Press(rig.right, B.TriggerPress);
        // The next press restarts the cycle. The clown hides, Crank plays again, and 0.6 s later
        // it is still cranking because the hold time started over.
        Assert.False(toy.toggleFinish.activeSelf);
        Assert.Equal("Crank", toy.anim.CurrentState);
        Host.Run(0.6f);
        Assert.Equal("Crank", toy.anim.CurrentState);
    }

    [Fact]
    public void J25_Dispenser_ParksNextPageHidden_GrabShowsItAndParksNext_ReleaseDropsIt()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var spawn = Scene.Make("Spawn", new Vector3(0.3f, 1, 0.6f)).transform;
        var pool = Off("Book").AddComponent<PooledGrabbables>();
        pool.spawnPoint = spawn;
        pool.achievment = Off("TearAchievement");
        pool.sfx_AudioSource = pool.gameObject.AddComponent<AudioSource>();
        pool.sfx_AudioClip = new AudioClip("rip");
        pool.pageRenderer = pool.gameObject.AddComponent<MeshRenderer>();
        pool.page0 = new Material(Shader.Load("Page")) { name = "Page0" };
        pool.page1 = new Material(Shader.Load("Page")) { name = "Page1" };
        var pages = new BabyVRTK_VisibleOnGrab[3];
        for (int i = 0; i < 3; i++)
        {
            // Page 1 carries its MeshRenderer itself. Pages 0 and 2 get a MultiStageToggle and a
            // child Paper renderer, which is why the later checks use GetComponentInChildren for
            // them.
            pages[i] = Toy<BabyVRTK_VisibleOnGrab>(i, 2, i == 1 ? typeof(MeshRenderer) : typeof(MultiStageToggle));
            pages[i].pooledGrabbables = pool;
            if (i != 1) Scene.Make("Paper", Vector3.zero, typeof(MeshRenderer)).transform.SetParent(pages[i].transform);
        }
        var stages = pages[0].GetComponent<MultiStageToggle>();
        stages.stages = new[] { Off("Whole"), new GameObject("Torn") };
        // Page 0 is made inactive while ResetObject is added and wired. In Unity, an inactive
        // object's new components do not start until it is activated, so the reset setup runs only
        // once the spawn point and toggle are assigned.
        pages[0].gameObject.SetActive(false);
        var reset = pages[0].gameObject.AddComponent<ResetObject>();
        reset.spawnPoint = spawn;
        reset.multiStageToggle = stages;
        pages[0].gameObject.SetActive(true);
        pages[2].gameObject.AddComponent<ResetObject>();
        // Activating page 0 led the reset to configure the toggle to reset at the spawn point.
        Assert.True(stages.shouldReset && stages.resetPoint == spawn);
        pool.pooledGrabbables = Array.ConvertAll(pages, p => p.transform);
        // The pool is activated only after its page list is assigned. One frame then lets it park
        // the first page.
        pool.gameObject.SetActive(true);
        Host.Frame();

        // Page 1 is parked under the spawn point, kinematic and hidden. The book shows page1, and
        // the achievement and rip sound fire.
        Assert.Same(spawn, pages[1].transform.parent);
        Assert.True(pages[1].isKinematic);
        Assert.False(pages[1].GetComponent<MeshRenderer>().enabled);
        Assert.Same(pool.page1, pool.pageRenderer.material);
        Assert.True(pool.achievment.activeSelf && pool.sfx_AudioSource.isPlaying);

        // Grabbing the parked page shows it, parks page 2 hidden under the spawn point, and
        // switches the book to page0.
        Grab(rig.right, pages[1]);
        Assert.True(pages[1].GetComponent<MeshRenderer>().enabled);
        Assert.Same(spawn, pages[2].transform.parent);
        Assert.False(pages[2].GetComponentInChildren<MeshRenderer>().enabled);
        Assert.Same(pool.page0, pool.pageRenderer.material);
        Scene.Reach(rig.right, new Vector3(0, 1, 1));
        Drop(rig.right);
        // Released away from the spawn point, the page is unparented and non-kinematic again.
        Assert.Null(pages[1].transform.parent);
        Assert.False(pages[1].isKinematic);

        Grab(rig.right, pages[2]);
        Assert.True(pages[2].GetComponentInChildren<MeshRenderer>().enabled);
        // Taking page 2 wraps the pool around to page 0. Its stages reset to Whole shown and Torn
        // hidden.
        Assert.Same(spawn, pages[0].transform.parent);
        Assert.True(stages.stages[0].activeSelf && !stages.stages[1].activeSelf);
    }

    [Fact]
    public void J26_AnimationEvents_PlayParticlesToggleObjectsGrabbabilityPhysicsAndSounds()
    {
        Host.Clear();
        var prop = Scene.Make("JackInTheBox", Vector3.zero, typeof(VRTK_InteractableObject), typeof(AudioSource), typeof(Rigidbody));
        var hooks = prop.AddComponent<VRTK.Examples.AnimationEvent>();
        hooks.grabbingScript = prop.GetComponent<VRTK_InteractableObject>();
        hooks.rb = prop.GetComponent<Rigidbody>();
        hooks.sfx_AudioSource = prop.GetComponent<AudioSource>();
        hooks.sfx_AudioClip = new AudioClip("boing");
        hooks.sfx_AudioClip2 = new AudioClip("squeak");
        hooks.particlesToPlay = new[] { Off("Sparks").AddComponent<ParticleSystem>(), Off("Stars").AddComponent<ParticleSystem>() };
        hooks.objsToTurnOn = new[] { Off("Clown"), Off("Spring") };
        hooks.objsToTurnOn2 = new[] { Off("Hat") };
        hooks.objsToTurnOff = new[] { new GameObject("Lid"), new GameObject("Latch") };
        hooks.objsToTurnOff2 = new[] { new GameObject("Crank") };

        // Each name is sent as a message to the prop the way an animation event would send it. The
        // first batch plays both particle systems, makes the prop grabbable, flips both object
        // sets and sets kinematic with gravity off.
        foreach (string e in new[] { "PlayParticles", "MakeGrabbable", "TurnOnObj", "TurnOnObj2", "TurnOffObj", "TurnOffObj2", "SetKinimatic", "AudioEvent" })
            Host.SendMessage(prop, e);
        Assert.All(hooks.particlesToPlay, p => Assert.True(p.isPlaying));
        Assert.True(hooks.grabbingScript.isGrabbable && hooks.rb.isKinematic && !hooks.rb.useGravity);
        Assert.All(hooks.objsToTurnOn, o => Assert.True(o.activeSelf));
        Assert.True(hooks.objsToTurnOn2[0].activeSelf && !hooks.objsToTurnOff[0].activeSelf && !hooks.objsToTurnOff[1].activeSelf && !hooks.objsToTurnOff2[0].activeSelf);

        // The second batch reverses grabbability and physics. AudioEvent2 plays the second clip
        // after the first.
        foreach (string e in new[] { "MakeUngrabbable", "SetGravity", "AudioEvent2" })
            Host.SendMessage(prop, e);
        Assert.True(!hooks.grabbingScript.isGrabbable && !hooks.rb.isKinematic && hooks.rb.useGravity);
        Assert.Equal(new[] { hooks.sfx_AudioClip, hooks.sfx_AudioClip2 }, hooks.sfx_AudioSource.Played);
    }

    [Fact]
    public void ObjectInteraction_SetInEditorIsKept_NoneAnywhereLogsErrorAndThrows()
    {
        Host.Clear();
        var toy = Toy<VRTK_InteractableObject>(0, 0);
        var remote = Off("Remote");
        // The interactable is assigned while the object is inactive, so when the object is
        // activated no search runs and nothing is logged.
        Scene.Set(remote.AddComponent<ForceStand>(), "interactable", toy);
        remote.SetActive(true);
        Assert.Empty(Host.Log);
        // This object has no interactable anywhere. After the search message, an error is logged
        // at index 1 and a NullReferenceException follows at index 2.
        new GameObject("Loose").AddComponent<ForceStand>();
        Assert.Equal("Could not auto find suitable interactable component. please assign in editor.", Host.Log[1]);
        Assert.Contains("NullReferenceException", Host.Log[2]);
    }

    [Theory]
    [InlineData(DisableControlsOnGrab.Headsets.Oculus, VRTK_DeviceFinder.Headsets.OculusRiftCV1, false, true)]
    [InlineData(DisableControlsOnGrab.Headsets.Vive, VRTK_DeviceFinder.Headsets.OculusRift, true, false)]
    [InlineData(DisableControlsOnGrab.Headsets.Vive, VRTK_DeviceFinder.Headsets.ViveMV, true, true)]
    public void DisableControls_HeadsetFilterAndBothHands_DecideWhatAGrabLocks(DisableControlsOnGrab.Headsets filter, VRTK_DeviceFinder.Headsets headset, bool bothHands, bool locks)
    {
        Host.Clear();
        var rig = Baby(headset);
        var toy = Toy<DisableControlsOnGrab>(0.3f, 0.6f);
        Scene.Set(toy, "disableFor", filter);
        Scene.Set(toy, "disableBothHands", bothHands);
        // With disableBackUp off, dash back must stay enabled whatever the row.
        Scene.Set(toy, "disableBackUp", false);
        Grab(rig.right, toy);
        Assert.Equal(!locks, BabyParts.StandComponent.enabled);
        Assert.Equal(!locks, BabyParts.RightHandTurn.enabled);
        // Left-hand turning is locked only when the filter matches and bothHands is set.
        Assert.Equal(!(locks && bothHands), BabyParts.LeftHandTurn.enabled);
        Assert.True(BabyParts.DashBackComponent.enabled);
        Drop(rig.right);
        Assert.True(BabyParts.StandComponent.enabled && BabyParts.LeftHandTurn.enabled && BabyParts.RightHandTurn.enabled);
    }

    [Fact]
    public void CrawlHand_CollisionOffNeverDrops_ReleaseWhilePinnedUndoesWorldOffset()
    {
        Host.Clear();
        var rig = Baby();
        var cup = Toy<ForceDropOnCrawl>(0.3f, 0.6f);
        // With collision disabled on the holding hand, the right hand never counts as colliding or
        // crawling on that hand, so ForceDropOnCrawl keeps the cup.
        cup.gameObject.AddComponent<DisableCrawlCollision>();
        var spoon = Toy<ObjectCrawlPositionOffset>(-0.3f, 0.6f);
        Scene.Set(spoon, "positionOffset", new Vector3(0, 0.1f, 0));
        // The offset is applied in world space. The spoon still ends 0.1 above the pinned hand, at
        // y 0.12.
        Scene.Set(spoon, "worldSpace", true);
        Grab(rig.right, cup);
        Grab(rig.left, spoon);
        rig.left.transform.position = new Vector3(-0.3f, 0.02f, 0.6f);
        Scene.Reach(rig.right, new Vector3(0.3f, 0.02f, 0.6f));
        Host.Frame();
        Assert.True(cup.Interactable.IsGrabbed() && !BabyParts.RightHandModule.HandColliding && !BabyParts.RightHandModule.CrawlingOnHand);
        Near(new Vector3(-0.3f, 0.12f, 0.6f), spoon.transform.position);
        Drop(rig.left);
        // Releasing while the hand is pinned takes the offset away, leaving the spoon at the
        // hand's floor position.
        Near(new Vector3(-0.3f, 0.02f, 0.6f), spoon.transform.position);
    }

    [Fact]
    public void ForceStand_TouchpadCannotSitOrDash_AfterStopItWorksAgain()
    {
        Host.Clear();
        var rig = Baby();
        var walker = Toy<ForceStand>(0.3f, 0.6f);
        var crawl = BabyParts.CrawlComponent;
        Scene.Reach(rig.right, walker.transform.position);
        Use(rig.right);
        // While ForceStand is active, a touchpad press down neither sits the baby nor starts a
        // dash.
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0, -1));
        Scene.Press(rig.left, B.TouchpadPress, false);
        Assert.True(crawl.isStanding && !crawl.isDashing);
        // After the second use ends forced standing, an up press keeps the baby standing. A down
        // press then sits the baby and starts a dash.
        Use(rig.right);
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0, 1));
        Assert.True(crawl.isStanding);
        Scene.Press(rig.left, B.TouchpadPress, false);
        Scene.Press(rig.left, B.TouchpadPress, true, new Vector2(0, -1));
        Assert.True(!crawl.isStanding && crawl.isDashing);
    }

    [Fact]
    public void Hinge_LayersWhileHeld_OverrideButtonReleasesOnlyInsideDeadzone()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var lid = Toy<BabyVRTK_HingeInteractive>(0.3f, 0.6f);
        lid.hingeColliders = new Collider[] { lid.GetComponent<BoxCollider>(), Scene.Make("Hinge", Vector3.zero, typeof(BoxCollider)).GetComponent<BoxCollider>() };
        lid.releaseGrabOverrideButton = B.TouchpadPress;
        lid.releaseButtonDeadzone = 0.5f;
        Grab(rig.right, lid);
        // The override button is set, so releasing the grip leaves the lid held.
        Drop(rig.right);
        // A touchpad point at x 0.6 lies outside the 0.5 deadzone, so the press does not release
        // the lid. While held, both hinge colliders sit on layer 22.
        Scene.Press(rig.right, B.TouchpadPress, true, new Vector2(0.6f, 0));
        Scene.Press(rig.right, B.TouchpadPress, false);
        Assert.True(lid.IsGrabbed());
        Assert.All(lid.hingeColliders, c => Assert.Equal(22, c.gameObject.layer));
        // (0.3, -0.2) lies inside the 0.5 deadzone whether it is measured per axis or by length
        // (about 0.36). This press releases the lid and returns the colliders to layer 0.
        Scene.Press(rig.right, B.TouchpadPress, true, new Vector2(0.3f, -0.2f));
        Scene.Press(rig.right, B.TouchpadPress, false);
        Assert.False(lid.IsGrabbed());
        Assert.All(lid.hingeColliders, c => Assert.Equal(0, c.gameObject.layer));
    }

    [Fact]
    public void Toy_GrabAndDropClipsCycleApart_ParticlesFollowHold_OtherOnLate_UseFlips()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var toy = Toy<BabyVRTK_InteractiveObject>(0.3f, 0.6f, typeof(AudioSource), typeof(Animator));
        toy.audioSource = toy.GetComponent<AudioSource>();
        toy.playAudio = toy.playPartical = toy.turnOtherOn = toy.turnOnDelay = toy.crawlOffsetObj = true;
        AudioClip g1 = new AudioClip("g1"), g2 = new AudioClip("g2"), d1 = new AudioClip("d1"), d2 = new AudioClip("d2");
        toy.grabClips = new[] { g1, g2 };
        toy.dropClips = new[] { d1, d2 };
        var sparks = Off("Sparks").AddComponent<ParticleSystem>();
        toy.particles = new[] { sparks, null };
        toy.otherTurnOn = Off("Glow");
        toy.usingToggle = new[] { new GameObject("Smile"), Off("Frown") };
        toy.useParticles = new[] { Off("Bubbles").AddComponent<ParticleSystem>() };
        toy.useAnim = toy.GetComponent<Animator>();
        toy.useAnimStateName = "Squeak";
        toy.useAudio = new GameObject("Squeaker").AddComponent<AudioSource>();
        toy.useClip = new AudioClip("squeak");

        Grab(rig.right, toy);
        // Grabbing shows and plays the sparks and records the holding hand. Glow stays off at
        // first because turnOnDelay is set.
        Assert.True(sparks.isPlaying && sparks.gameObject.activeSelf && toy.isHeld && toy.currentGameObj == rig.right && !toy.otherTurnOn.activeSelf);
        Host.Run(0.2f);
        // Glow turns on once 0.2 s has passed with the toy held.
        Assert.True(toy.otherTurnOn.activeSelf);
        Use(rig.right);
        // A use flips the Smile and Frown toggle and plays the bubbles, the squeak clip and the
        // Squeak state.
        Assert.True(!toy.usingToggle[0].activeSelf && toy.usingToggle[1].activeSelf && toy.useParticles[0].isPlaying);
        Assert.True(toy.useAudio.isPlaying && toy.useAudio.clip == toy.useClip && toy.useAnim.CurrentState == "Squeak");
        Drop(rig.right);
        // Dropping the toy hides the sparks and the glow and clears isHeld.
        Assert.False(sparks.gameObject.activeSelf || toy.otherTurnOn.activeSelf || toy.isHeld);
        Grab(rig.right, toy);
        Drop(rig.right);
        Grab(rig.right, toy);
        // Grab and drop clips advance separately and wrap around. Three grabs and two drops give
        // g1, d1, g2, d2, g1.
        Assert.Equal(new[] { g1, d1, g2, d2, g1 }, toy.audioSource.Played);
    }

    [Fact]
    public void UseProps_PlayOnceFiresFirstUseOnly_UsedBoxTurnsGrabbable_FallsFreeUnparented()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var bell = Toy<BabyVRTK_OnUseEvent>(0.3f, 0.6f, typeof(Animator));
        bell.playOnce = bell.isAnimEvent = bell.deactivateOther = true;
        bell.anim = bell.GetComponent<Animator>();
        bell.animName = "Ring";
        bell.objsToDeactivate = new[] { new GameObject("Bow"), new GameObject("Ribbon") };
        var box = Toy<BabyVRTK_AnimOnUse>(-0.3f, 0.6f, typeof(Animator));
        box.transform.SetParent(Scene.Make("Shelf", Vector3.zero).transform);
        box.anim = box.GetComponent<Animator>();
        box.rb = box.GetComponent<Rigidbody>();
        box.rb.isKinematic = true;
        box.isGrabbable = false;
        box.grabbableAfterUse = true;

        Scene.Reach(rig.right, bell.transform.position);
        Use(rig.right);
        Use(rig.right);
        // With playOnce set, only the first of two uses rings the bell, and that use deactivates
        // both decorations.
        Assert.Equal(new[] { "Ring" }, bell.anim.Played);
        Assert.All(bell.objsToDeactivate, o => Assert.False(o.activeSelf));

        Grab(rig.left, box);
        // The box starts ungrabbable, so the grip does nothing.
        Assert.False(box.IsGrabbed());
        Drop(rig.left);
        Use(rig.left);
        // Using the box makes it grabbable and no longer usable, so the next grip press picks it
        // up.
        Assert.True(box.isGrabbable && !box.isUsable);
        Scene.Press(rig.left, B.GripPress);
        Assert.True(box.IsGrabbed());
        Drop(rig.left);
        // Dropping the box unparents it from the shelf and lets it fall under gravity, no longer
        // kinematic.
        Assert.True(box.transform.parent == null && !box.rb.isKinematic && box.rb.useGravity);
    }
}
