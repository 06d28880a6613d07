/*
 * Exercises toy and zone components in scripted scenes and asserts on object activation, rigidbody
 * motion, audio plays, animator state and camera masks. Each test starts with Host.Clear and
 * builds objects through Scene. It then sets component fields directly and advances time with
 * Host.Frame or Host.Run, checking results between the steps. The static helpers Hidden, Toy and
 * Grab build inactive objects and simulate a controller grab, so fields can be set before a
 * component is enabled. Several tests end by asserting that Host.Log is empty, which checks that
 * the preceding edge cases logged nothing.
 */
using UnityEngine;
using VRTK;
using VRTK.Examples;
using Xunit;

public class ZoneTests
{
    /// <summary>
    /// Walks a turn-in zone through a full cycle: both tracked blocks enter and the goal of 2 is
    /// met, the force object appears after the delay, the blocks fall out, and after the reset time
    /// the same blocks count again.
    /// </summary>
    [Fact]
    public void J70_TurnInZone_CompletesWhenAllObjectsAreIn_ThenForcesAndResets()
    {
        Host.Clear();
        var manager = Scene.Make("Manager", Vector3.zero, typeof(TurnInManager), typeof(AudioSource)).GetComponent<TurnInManager>();
        var achievement = Hidden("Achievement");
        var force = Hidden("Force");
        var bin = Scene.Make("Bin", new Vector3(0, -5, 0), typeof(BoxCollider));
        manager.achievment = achievement;
        manager.audioSource = manager.GetComponent<AudioSource>();
        manager.completeClip = new AudioClip("complete");
        manager.turnOffCol = bin.GetComponent<BoxCollider>();
        manager.forceObj = force;
        manager.turnInGoal = 2;
        manager.delay = 0.5f;
        manager.reset = 1f;
        var zone = Scene.Make("Zone", Vector3.zero);
        Scene.Trigger(zone, 1);
        // BlockA starts at x = 3 moving at -10, so after Host.Run(0.3f) it sits at x = 0, inside
        // the zone. BlockB starts at z = 3 at rest and stays outside, which is why only 1 is
        // collected.
        var blockA = Scene.Body("BlockA", new Vector3(3, 0, 0), new Vector3(-10, 0, 0));
        var blockB = Scene.Body("BlockB", new Vector3(0, 0, 3), Vector3.zero);
        // One TurnIn per tracked block is added, all on the zone object and all reporting to the
        // same manager.
        foreach (var block in new[] { blockA, blockB })
        {
            var turnIn = zone.AddComponent<TurnIn>();
            turnIn.turnInObj = block.gameObject;
            turnIn.turnInManager = manager;
        }

        Host.Run(0.3f);
        Assert.Equal(1, manager.turnInsCollected);
        Assert.False(achievement.activeSelf);

        // Stopping A keeps it inside. B at -10 along z covers its 3 units in the next 0.3, which
        // reaches the goal and fires the achievement and completion clip while the force object is
        // still off.
        blockA.velocity = Vector3.zero;
        blockB.velocity = new Vector3(0, 0, -10);
        Host.Run(0.3f);
        Assert.True(achievement.activeSelf);
        Assert.True(manager.audioSource.isPlaying);
        Assert.False(force.activeSelf);
        blockB.velocity = Vector3.zero;

        // After a further 0.5, matching manager.delay, the force object is expected active and the
        // bin collider turned into a trigger.
        Host.Run(0.5f);
        Assert.True(force.activeSelf);
        Assert.True(manager.turnOffCol.isTrigger);
        // Both blocks drop at -10 for 0.2 and end 2 units below the zone, so the count returns to
        // 0.
        blockA.velocity = blockB.velocity = new Vector3(0, -10, 0);
        Host.Run(0.2f);
        Assert.Equal(0, manager.turnInsCollected);

        // The 0.2 and 0.8 runs add up to 1 of time, matching manager.reset, after which the force
        // object is expected off and the bin collider solid again.
        blockA.velocity = blockB.velocity = Vector3.zero;
        Host.Run(0.8f);
        Assert.False(force.activeSelf);
        Assert.False(manager.turnOffCol.isTrigger);
        // Rising at +10 for 0.2 brings both blocks back to y = 0. The count reaches 2 again, and
        // the second play of the completion clip shows that completion fires again after a reset.
        blockA.velocity = blockB.velocity = new Vector3(0, 10, 0);
        Host.Run(0.2f);
        Assert.Equal(2, manager.turnInsCollected);
        Assert.Equal(2, manager.audioSource.Played.Count);
    }

    /// <summary>
    /// Creates an object and deactivates it, so a test can check that it gets switched on or can
    /// configure components on it before enabling.
    /// </summary>
    static GameObject Hidden(string name)
    {
        var go = Scene.Make(name, Vector3.zero);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Builds an inactive, gravity-free toy with a 0.2 box collider at the given position. Callers
    /// add components and set their fields, then activate it.
    /// </summary>
    static GameObject Toy(string name, Vector3 at)
    {
        var go = Hidden(name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        go.AddComponent<Rigidbody>().useGravity = false;
        return go;
    }

    /// <summary>
    /// Moves the hand to the toy's position, then presses grip. Releasing is a separate Press call
    /// with false.
    /// </summary>
    static void Grab(GameObject hand, GameObject toy)
    {
        Scene.Reach(hand, toy.transform.position);
        Scene.Press(hand, VRTK_ControllerEvents.ButtonAlias.GripPress);
    }

    [Fact]
    public void J71_RemovalZone_AchievementWhenEveryTrackedObjectIsTakenOut()
    {
        Host.Clear();
        var zone = Scene.Make("Basket", Vector3.zero, typeof(RemovalManager)).GetComponent<RemovalManager>();
        Scene.Trigger(zone.gameObject, 1);
        zone.achievment = Hidden("Achievement");
        var a = Scene.Body("BallA", Vector3.zero, Vector3.zero);
        a.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
        var b = Scene.Body("BallB", new Vector3(0, 0.2f, 0), Vector3.zero);
        // The Cushion body stays in the zone throughout and is not listed, so the achievement
        // firing at the end shows that unlisted bodies do not hold it back.
        Scene.Body("Cushion", Vector3.zero, Vector3.zero);
        zone.objToRemove.AddRange(new[] { a.gameObject, b.gameObject });
        // One frame lets both balls register as inside before either is moved out.
        Host.Frame();
        // At 20 for 0.2 each ball travels 4 units, well clear of the zone. With only A gone, the
        // achievement must stay hidden.
        a.velocity = new Vector3(20, 0, 0);
        Host.Run(0.2f);
        Assert.False(zone.achievment.activeSelf);
        b.velocity = new Vector3(0, 20, 0);
        Host.Run(0.2f);
        Assert.True(zone.achievment.activeSelf);
    }

    /// <summary>
    /// Checks that holding the viewmaster shows its triggers, that each trigger click advances the
    /// dome texture with animation and sound, and that releasing hides the triggers.
    /// </summary>
    [Fact]
    public void J72_Viewmaster_HeldShowsTheViewTriggers_EachClickShowsTheNextSlide()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var go = Toy("Viewmaster", new Vector3(0, 1, 1));
        var viewer = go.AddComponent<BabyVRTK_Viewmaster>();
        viewer.isGrabbable = viewer.isUsable = true;
        viewer.anim = go.AddComponent<Animator>();
        viewer.animName = "Click";
        viewer.sfx_AudioSource = go.AddComponent<AudioSource>();
        viewer.sfx_AudioClip = new AudioClip("click");
        viewer.domeMat = new Material((Shader)null);
        var slides = new[] { new Texture("Zoo"), new Texture("Farm"), new Texture("Sea") };
        viewer.domeTextures = slides;
        viewer.biggerTrigger = Scene.Make("BigTrigger", Vector3.zero);
        viewer.viewTrigger = Hidden("ViewTrigger");
        go.SetActive(true);
        // After enabling, the bigger trigger is expected hidden even though it was created active.
        // Grabbing then turns it and the view trigger on.
        Assert.False(viewer.biggerTrigger.activeSelf);

        Grab(rig.right, go);
        Assert.True(viewer.viewTrigger.activeSelf && viewer.biggerTrigger.activeSelf);
        // The expected indices 0, 1, 2, 0 show that the first click shows the first slide and that
        // the slide wraps to the start after the last of the three textures.
        foreach (int i in new[] { 0, 1, 2, 0 })
        {
            Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.TriggerPress);
            Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.TriggerPress, false);
            Assert.Same(slides[i], viewer.domeMat.mainTexture);
        }
        // Four clicks give four animation plays and four click sounds.
        Assert.Equal(4, viewer.anim.Played.Count);
        Assert.Equal("Click", viewer.anim.CurrentState);
        Assert.Equal(4, viewer.sfx_AudioSource.Played.Count);
        // Releasing grip hides both triggers again.
        Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress, false);
        Assert.False(viewer.viewTrigger.activeSelf || viewer.biggerTrigger.activeSelf);
    }

    /// <summary>
    /// Checks that bringing the held kaleidoscope to a listed key object shows the skin and narrows
    /// the camera's culling mask, and that moving it away or disabling it restores both.
    /// </summary>
    [Fact]
    public void J73_Kaleidoscope_HeldToTheEyeShowsTheSkinAndMasksTheCamera_TakenAwayRestores()
    {
        Host.Clear();
        var rig = Scene.Rig();
        rig.head.AddComponent<SphereCollider>().radius = 0.1f;
        var camera = rig.head.GetComponent<Camera>();
        var go = Toy("Kaleidoscope", new Vector3(0, 1, 1));
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
        var scope = go.AddComponent<Kaleidoscope>();
        scope.kaleSkin = Scene.Make("KaleSkin", Vector3.zero);
        // 1 << 9 is 512, a mask with only layer 9 set. -1 sets every layer and is the camera's
        // mask when not viewing.
        scope.tempCulling = 1 << 9;
        scope.keyObjs.Add(rig.head);
        go.SetActive(true);
        // Enabling hides the skin, and disabling while not viewing leaves the mask at -1.
        Host.Frame();
        Assert.False(scope.kaleSkin.activeSelf);
        go.SetActive(false);
        Assert.Equal(-1, camera.cullingMask);
        go.SetActive(true);

        // Grabbing alone, away from the head, does not mask the camera. Only moving it to within
        // 0.1 of the head's position does.
        Grab(rig.right, go);
        Assert.Equal(-1, camera.cullingMask);
        Scene.Reach(rig.right, rig.head.transform.position + new Vector3(0, 0, 0.1f));
        Assert.True(scope.kaleSkin.activeSelf);
        Assert.Equal(1 << 9, camera.cullingMask);
        Scene.Reach(rig.right, new Vector3(0.3f, 1, 0.5f));
        Assert.False(scope.kaleSkin.activeSelf);
        Assert.Equal(-1, camera.cullingMask);

        // While viewing, a second key object, the left hand, also arrives. Disabling the toy must
        // still hide the skin and restore the mask.
        Scene.Reach(rig.right, rig.head.transform.position);
        Assert.Equal(1 << 9, camera.cullingMask);
        scope.keyObjs.Add(rig.left);
        Scene.Reach(rig.left, rig.head.transform.position);
        go.SetActive(false);
        Assert.False(scope.kaleSkin.activeSelf);
        Assert.Equal(-1, camera.cullingMask);
        go.SetActive(true);
        // The skin is destroyed and the toy is then disabled, and the final assertion checks that
        // the missing skin logged nothing.
        Object.Destroy(scope.kaleSkin);
        Host.Frame();
        go.SetActive(false);
        Assert.Empty(Host.Log);
    }

    /// <summary>
    /// Checks that the arrow settles at a random angle on enable, that using the toy plays "Pull",
    /// and that a SpinArrow message eases the arrow to a new random angle.
    /// </summary>
    [Fact]
    public void J74_SeeAndSay_PullPlaysTheAnimation_SpinEventTurnsTheArrowToARandomAnimal()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var go = Toy("SeeAndSay", new Vector3(0, 1, 1));
        go.AddComponent<SeeAndSayChoices>();
        var arrow = Scene.Make("Arrow", go.transform.position);
        arrow.transform.SetParent(go.transform);
        var spinner = arrow.AddComponent<RotateOnAxis>();
        spinner.rotateZ = 1;
        var toy = go.AddComponent<BabyVRTK_SeeAndSayManager>();
        toy.isUsable = true;
        toy.anim = go.AddComponent<Animator>();
        toy.animName = "Pull";
        toy.rotateOnAxis = spinner;
        go.SetActive(true);
        // After 10 of run time, the random angle must lie between -2160 and -1800, that is between
        // five and six full turns in the negative direction.
        Host.Run(10f);
        float first = spinner.randomAngle;
        Assert.InRange(first, -2160f, -1800f);
        // Quaternion.Angle compares orientations, so whole turns drop out and only the angle
        // modulo 360 matters.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, first), arrow.transform.localRotation) < 0.01f);

        // Pressing the trigger with the hand at the toy uses it, and the animator is expected in
        // the "Pull" state.
        Scene.Reach(rig.right, go.transform.position);
        Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.TriggerPress);
        Assert.Equal("Pull", toy.anim.CurrentState);
        Quaternion before = arrow.transform.localRotation;
        // After SpinArrow and one frame, the remaining angle to tempRotation is expected to be 98%
        // of the starting gap within 1 degree, so the first frame closes about 2% of it.
        Host.SendMessage(go, "SpinArrow");
        Host.Frame();
        Assert.NotEqual(first, spinner.randomAngle);
        Assert.Equal(0.98f * Quaternion.Angle(before, spinner.tempRotation), Quaternion.Angle(arrow.transform.localRotation, spinner.tempRotation), 1);
        // After 10 more of run time, the arrow has reached tempRotation exactly.
        Host.Run(10f);
        Assert.Equal(spinner.tempRotation, arrow.transform.localRotation);
        Assert.InRange(spinner.randomAngle, -2160f, -1800f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, spinner.randomAngle), arrow.transform.localRotation) < 0.01f);
    }

    [Fact]
    public void J75_DiaryKeyLock_CopperKeyOpensTheDiary_JadeAndCrystalKeysOpenTheirBoxes()
    {
        Host.Clear();
        var closed = Scene.Make("DiaryClosed", Vector3.zero);
        var opened = Hidden("DiaryOpened");
        // Each key gets its own AudioSource with an unlock clip and its own box Animator named
        // after it. All keys share one pair of diary objects.
        KeyLock Key(string name)
        {
            var key = Scene.Make(name, Vector3.zero, typeof(AudioSource), typeof(KeyLock)).GetComponent<KeyLock>();
            key.keyAudio = key.GetComponent<AudioSource>();
            key.keyAudio.clip = new AudioClip("unlock");
            key.anim = Scene.Make(name + "Box", Vector3.zero, typeof(Animator)).GetComponent<Animator>();
            key.diaryClosed = closed;
            key.diaryOpened = opened;
            return key;
        }
        var copper = Key("CopperKey");
        var jade = Key("JadeKey");
        var crystal = Key("CrystalKey");
        // Each key first gets PlayAudio, then a message named after its own GameObject, such as
        // "CopperKey".
        foreach (var key in new[] { copper, jade, crystal })
        {
            Host.SendMessage(key.gameObject, "PlayAudio");
            Assert.True(key.keyAudio.isPlaying);
            Host.SendMessage(key.gameObject, key.name);
        }
        // Copper swaps the closed diary for the opened one and hides itself without touching its
        // box animator, whose state stays null. Jade and crystal play "Open" on their boxes and
        // stay active.
        Assert.False(closed.activeSelf);
        Assert.True(opened.activeSelf);
        Assert.False(copper.gameObject.activeSelf);
        Assert.Null(copper.anim.CurrentState);
        Assert.Equal("Open", jade.anim.CurrentState);
        Assert.Equal("Open", crystal.anim.CurrentState);
        Assert.True(jade.gameObject.activeSelf);
    }

    /// <summary>
    /// Checks that Toggle shows the idle frog, hides the dance, forces release of the held hat and
    /// sends it off from the hat spot.
    /// </summary>
    [Fact]
    public void J76_FrogToggle_ResetsTheFrogAndPopsTheHeldHatOff()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var frog = Scene.Make("Frog", new Vector3(1, 1, 1), typeof(FrogToggle)).GetComponent<FrogToggle>();
        frog.frogIdle = Hidden("FrogIdle");
        frog.frogDance = Scene.Make("FrogDance", Vector3.zero);
        var hat = Toy("Hat", new Vector3(0, 1, 1));
        frog.interactive = hat.AddComponent<VRTK_InteractableObject>();
        frog.interactive.isGrabbable = true;
        hat.SetActive(true);
        frog.hat = hat.GetComponent<Rigidbody>();
        frog.hatPosition = Scene.Make("HatSpot", new Vector3(1, 1.2f, 1)).transform;
        // A 90 degree yaw turns local forward (0,0,1) into world (1,0,0), the axis of the hat
        // velocity expected later.
        frog.hatPosition.rotation = Quaternion.Euler(0, 90, 0);
        Grab(rig.right, hat);
        Assert.True(frog.interactive.IsGrabbed());

        // Toggle must force the hand to release, unparent the hat and snap it to HatSpot's
        // position at once.
        Host.SendMessage(frog.gameObject, "Toggle");
        Assert.True(frog.frogIdle.activeSelf);
        Assert.False(frog.frogDance.activeSelf);
        Assert.False(frog.interactive.IsGrabbed());
        Assert.Null(hat.transform.parent);
        Assert.Equal(new Vector3(1, 1.2f, 1), hat.transform.position);
        // The hat's velocity and spin are only checked after a frame.
        Host.Frame();
        Assert.True(frog.hat.velocity == new Vector3(0.1f, 0, 0));
        Assert.True(frog.hat.angularVelocity.x > 0);
    }

    [Fact]
    public void J77_PushAndSpinOnEnable_ReleaseAndPushTheBall_SpinTheTop()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var ball = Toy("Ball", new Vector3(0, 1, 1));
        var ballToy = ball.AddComponent<VRTK_InteractableObject>();
        ballToy.isGrabbable = true;
        ball.SetActive(true);
        Grab(rig.right, ball);
        var spring = Hidden("Spring");
        spring.transform.rotation = Quaternion.Euler(0, 90, 0);
        var push = spring.AddComponent<ToggleForce>();
        push.rb = ball.GetComponent<Rigidbody>();
        push.enableForce = 50;
        push.enableForceTransform = spring.transform;
        push.interactive = ballToy;
        // The idle spring has no interactive or force transform set. Enabling it must neither
        // release the grab nor log anything.
        var idle = Hidden("IdleSpring");
        idle.AddComponent<ToggleForce>().rb = push.rb;
        var top = Hidden("Top");
        top.AddComponent<Rigidbody>().useGravity = false;
        var spinner = top.AddComponent<ToySpinner>();
        spinner.rb = top.GetComponent<Rigidbody>();
        spinner.torque = 3;

        idle.SetActive(true);
        Assert.True(ballToy.IsGrabbed());
        // Enabling the configured spring releases the held ball.
        spring.SetActive(true);
        Assert.False(ballToy.IsGrabbed());
        // ToySpinner with torque 3 is expected to give an angular velocity of 3 about world up as
        // soon as it is enabled, before any frame.
        top.SetActive(true);
        Assert.Equal(new Vector3(0, 3, 0), spinner.rb.angularVelocity);
        // After one frame the ball moves at 1 along world +x, which is where the spring's 90
        // degree yaw points its forward axis.
        Host.Frame();
        Assert.True(push.rb.velocity == new Vector3(1, 0, 0));
        Assert.Empty(Host.Log);
    }

    [Fact]
    public void J78_ShelfPush_PushesBodiesAlongTheShelf_ExceptListedOnes()
    {
        Host.Clear();
        var shelf = Scene.Make("Shelf", Vector3.zero, typeof(ShelfPush)).GetComponent<ShelfPush>();
        shelf.transform.rotation = Quaternion.Euler(0, 90, 0);
        Scene.Trigger(shelf.gameObject, 1);
        var ball = Scene.Body("Ball", Vector3.zero, Vector3.zero);
        var cup = Scene.Body("Cup", Vector3.zero, Vector3.zero);
        var plate = Scene.Body("Plate", Vector3.zero, Vector3.zero);
        // The car's rigidbody is on the parent and its only collider is on the child Shell. The
        // test expects the car to stay still.
        var car = Scene.Make("Car", Vector3.zero, typeof(Rigidbody)).GetComponent<Rigidbody>();
        car.useGravity = false;
        Scene.Make("Shell", Vector3.zero, typeof(BoxCollider)).transform.SetParent(car.transform);
        shelf.neverThrow.Add(cup.gameObject);
        shelf.waitOnce.Add(plate.gameObject);
        // After 0.04, the unlisted ball moves at 2 along world +x, the shelf's forward under its
        // 90 degree yaw. The neverThrow cup and the waitOnce plate stay still.
        Host.Run(0.04f);
        Assert.True(ball.velocity == new Vector3(2, 0, 0));
        Assert.Equal(Vector3.zero, cup.velocity);
        Assert.Equal(Vector3.zero, plate.velocity);
        Assert.Equal(Vector3.zero, car.velocity);

        // Moving the plate to y = 3 takes it out of the zone, and one frame later it is gone from
        // waitOnce. On its return it is pushed like any other body.
        plate.position = new Vector3(0, 3, 0);
        Host.Frame();
        Assert.Empty(shelf.waitOnce);
        plate.position = Vector3.zero;
        Host.Run(0.04f);
        Assert.True(plate.velocity == new Vector3(2, 0, 0));
    }

    /// <summary>
    /// Checks that each shake of the held maraca plays the rattle, that the object switch happens
    /// on the first shake only, and that nothing plays once it is released.
    /// </summary>
    [Fact]
    public void J79_ShakeToy_ShakingPlaysTheRattleEachTime_SwitchesObjectsOnce()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var go = Toy("Maraca", new Vector3(0, 1, 1));
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
        var bead = Scene.Make("Bead", go.transform.position, typeof(SphereCollider));
        bead.GetComponent<SphereCollider>().radius = 0.02f;
        bead.transform.SetParent(go.transform);
        var shaken = go.AddComponent<Shaken>();
        shaken.shakeTrans = bead.transform;
        shaken.shakeClip = new AudioClip("rattle");
        shaken.audioSFX = go.AddComponent<AudioSource>();
        shaken.lerpSpeed = 10;
        shaken.activateOther = shaken.deactivateOther = true;
        shaken.objsToActivate = new[] { Hidden("Glow"), Hidden("Stars") };
        shaken.objsToDeactivate = new[] { Scene.Make("Plain", Vector3.zero), Scene.Make("Sleepy", Vector3.zero) };
        go.SetActive(true);
        // Enabling detaches the bead from the maraca.
        Assert.Null(bead.transform.parent);

        Grab(rig.right, go);
        // Holding still for 0.2 plays nothing. A jump of the hand by 0.3 in x and 0.5 in y within
        // one frame counts as a shake.
        Host.Run(0.2f);
        Assert.Empty(shaken.audioSFX.Played);
        Scene.Reach(rig.right, new Vector3(0.3f, 1.5f, 1));
        Host.Frame();
        Assert.Single(shaken.audioSFX.Played);
        Assert.All(shaken.objsToActivate, o => Assert.True(o.activeSelf));
        Assert.All(shaken.objsToDeactivate, o => Assert.False(o.activeSelf));

        // Glow is turned off by hand and the maraca is shaken again after 1. The rattle plays a
        // second time but Glow stays off, so the objects are switched only on the first shake.
        shaken.objsToActivate[0].SetActive(false);
        Host.Run(1f);
        Scene.Reach(rig.right, new Vector3(0, 1, 1));
        Host.Frame();
        Assert.Equal(2, shaken.audioSFX.Played.Count);
        Assert.False(shaken.objsToActivate[0].activeSelf);
        // After grip is released, moving the hand 2 units no longer moves the toy, and no rattle
        // plays.
        Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress, false);
        Scene.Reach(rig.right, new Vector3(2, 1, 1));
        Host.Frame();
        Assert.Equal(2, shaken.audioSFX.Played.Count);
    }

    /// <summary>
    /// Checks that a listed hand touching the toy sets the animator Speed to -1 for reverseTime
    /// before it returns to 1, with or without an audio source.
    /// </summary>
    [Fact]
    public void J80_AnimReverse_EitherHandTouchingTheToyPlaysItBackwardsForAWhile()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var toy = Scene.Make("JackInTheBox", new Vector3(0, 1, 1), typeof(Animator), typeof(AudioSource), typeof(AnimReverse)).GetComponent<AnimReverse>();
        Scene.Trigger(toy.gameObject, 0.2f);
        toy.anim = toy.GetComponent<Animator>();
        toy.audioSource = toy.GetComponent<AudioSource>();
        toy.audioSource.clip = new AudioClip("boing");
        toy.reverseTime = 0.5f;
        toy.keyObjects.AddRange(new[] { rig.left, rig.right });
        // The overlapping ball is not a key object and must leave Speed at 0.
        Scene.Body("Ball", toy.transform.position, Vector3.zero);
        Host.Frame();
        Assert.Equal(0f, toy.anim.GetFloat("Speed"));

        // The right hand entering sets Speed to -1 and starts the boing. After the reverseTime of
        // 0.5, Speed is back to 1.
        Scene.Reach(rig.right, toy.transform.position);
        Assert.Equal(-1f, toy.anim.GetFloat("Speed"));
        Assert.True(toy.audioSource.isPlaying);
        Host.Run(0.5f);
        Assert.Equal(1f, toy.anim.GetFloat("Speed"));

        // With the audio source cleared, the left hand still reverses the animation and nothing is
        // logged.
        toy.audioSource = null;
        Scene.Reach(rig.left, toy.transform.position);
        Assert.Equal(-1f, toy.anim.GetFloat("Speed"));
        Host.Run(0.5f);
        Assert.Equal(1f, toy.anim.GetFloat("Speed"));
        Assert.Empty(Host.Log);
    }

    /// <summary>
    /// Checks that a listed page inside the zone shows the book tip, that taking it out shows the
    /// wall tip, and that an unlisted body has no effect.
    /// </summary>
    [Fact]
    public void J81_PageHint_ABookPageInTheZoneShowsTheBookHint_TakenOutShowsTheWallHint()
    {
        Host.Clear();
        var zone = Scene.Make("PageZone", Vector3.zero, typeof(ColorToggle)).GetComponent<ColorToggle>();
        Scene.Trigger(zone.gameObject, 1);
        zone.wallTip = Hidden("WallTip");
        zone.bookTip = Scene.Make("BookTip", Vector3.zero);
        var red = Scene.Body("RedPage", new Vector3(0, 2, 0), Vector3.zero);
        var blue = Scene.Body("BluePage", new Vector3(0, 2, 0), Vector3.zero);
        var sock = Scene.Body("Sock", new Vector3(0, 2, 0), Vector3.zero);
        zone.validPages.AddRange(new[] { red.gameObject, blue.gameObject });
        // With no page inside, one frame shows the wall tip and hides the book tip, the reverse of
        // their initial states.
        Host.Frame();
        Assert.True(zone.wallTip.activeSelf);
        Assert.False(zone.bookTip.activeSelf);
        foreach (var page in new[] { red, blue })
        {
            page.position = Vector3.zero;
            Host.Frame();
            Assert.True(zone.bookTip.activeSelf);
            Assert.False(zone.wallTip.activeSelf);
            // An unlisted sock entering and leaving while a page is inside must not hide the book
            // tip.
            sock.position = page.position;
            Host.Frame();
            sock.position = new Vector3(0, 2, 0);
            Host.Frame();
            Assert.True(zone.bookTip.activeSelf);
            // Taking the page out brings back the wall tip. The loop checks both listed pages the
            // same way.
            page.position = new Vector3(0, 2, 0);
            Host.Frame();
            Assert.True(zone.wallTip.activeSelf);
            Assert.False(zone.bookTip.activeSelf);
        }
    }

    /// <summary>
    /// Checks that the drawer's move clip plays only above a speed threshold and is not restarted
    /// while it is still playing.
    /// </summary>
    [Fact]
    public void J82_DrawerSound_PlaysWhileTheDrawerMovesFastEnough_NotRestartedWhilePlaying()
    {
        Host.Clear();
        var drawer = Scene.Body("Drawer", Vector3.zero, Vector3.zero);
        var sfx = drawer.gameObject.AddComponent<DrawerAndDoorSFX>();
        sfx.rb = drawer;
        sfx.audioSource = drawer.gameObject.AddComponent<AudioSource>();
        sfx.moveClip = new AudioClip("slide", 0.5f);
        Host.Run(0.2f);
        // At a speed of 0.1 nothing plays. At 0.3 the clip plays once within 0.4.
        drawer.velocity = new Vector3(0, 0, 0.1f);
        Host.Run(0.2f);
        Assert.Empty(sfx.audioSource.Played);
        drawer.velocity = new Vector3(0, 0, 0.3f);
        Host.Run(0.4f);
        Assert.Single(sfx.audioSource.Played);
        Assert.Same(sfx.moveClip, sfx.audioSource.clip);
        // After 0.2 more, 0.6 in all at that speed and past the 0.5 given to the clip, it plays a
        // second time.
        Host.Run(0.2f);
        Assert.Equal(2, sfx.audioSource.Played.Count);
    }

    /// <summary>
    /// Checks delayed collider enabling, muting and flipping of objects after a delay, a hint that
    /// hides itself, and restoring of recorded child rotations on re-enable.
    /// </summary>
    [Fact]
    public void J83_ActivationHelpers_DelayedCollider_MuteAndFlip_SelfHide_RotationsRestored()
    {
        Host.Clear();
        var lid = Hidden("Lid");
        var lidCollider = lid.AddComponent<BoxCollider>();
        lidCollider.enabled = false;
        // Enabling the lid starts a 0.5 delay before its disabled box collider is turned on.
        lid.AddComponent<EnableToggleDelay>().defaultDelay = 0.5f;
        lid.SetActive(true);
        var intro = Scene.Make("Intro", Vector3.zero, typeof(EnableToggleObj)).GetComponent<EnableToggleObj>();
        // Intro is expected to mute AudioListener at once and, after toggleDelay 1, flip each
        // toggle object: Menu on, Logo off.
        intro.mute = true;
        intro.toggleDelay = 1;
        intro.toggleObjects = new[] { Hidden("Menu"), Scene.Make("Logo", Vector3.zero) };
        var hint = Scene.Make("Hint", Vector3.zero, typeof(ToggleDelay));
        hint.GetComponent<ToggleDelay>().delay = 0.8f;
        var mobile = Scene.Make("Mobile", Vector3.zero, typeof(ResetOrientation));
        var arms = new[] { Scene.Make("ArmA", Vector3.zero).transform, Scene.Make("ArmB", Vector3.zero).transform };
        // ArmB gets a 30 degree yaw before it is parented under the mobile at the origin with no
        // rotation, so its local rotation stays that yaw.
        arms[1].localRotation = Quaternion.Euler(0, 30, 0);
        foreach (var arm in arms) arm.SetParent(mobile.transform);
        mobile.GetComponent<ResetOrientation>().childTransforms = arms;

        // At 0.4 the lid collider is still off, the volume is 0 and Logo is still on.
        Host.Run(0.4f);
        Assert.False(lidCollider.enabled);
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(intro.toggleObjects[1].activeSelf);
        // Both arms are turned 80 degrees about x. Toggling the mobile then restores ArmA to
        // identity and ArmB to its 30 degree yaw.
        foreach (var arm in arms) arm.localRotation = Quaternion.Euler(80, 0, 0);
        mobile.SetActive(false);
        mobile.SetActive(true);
        Assert.Equal(Quaternion.identity, arms[0].localRotation);
        Assert.Equal(Quaternion.Euler(0, 30, 0), arms[1].localRotation);
        // At 0.6 the lid collider is on. By 1.1 the hint has hidden itself after its 0.8 delay,
        // and intro has flipped its objects.
        Host.Run(0.2f);
        Assert.True(lidCollider.enabled);
        Host.Run(0.5f);
        Assert.False(hint.activeSelf);
        Assert.True(intro.toggleObjects[0].activeSelf);
        Assert.False(intro.toggleObjects[1].activeSelf);
        // Disabling the lid turns its collider off again.
        lid.SetActive(false);
        Assert.False(lidCollider.enabled);
        Assert.Empty(Host.Log);
    }

    /// <summary>
    /// Checks that the count follows tracked bodies in and out, ignores unlisted ones, and that
    /// without a force object completion fires once and stays latched.
    /// </summary>
    [Fact]
    public void TurnIn_CountFollowsTargetsInAndOut_CompletionLatchesWithoutAForceObject()
    {
        Host.Clear();
        var manager = Scene.Make("Manager", Vector3.zero, typeof(TurnInManager), typeof(AudioSource)).GetComponent<TurnInManager>();
        manager.audioSource = manager.GetComponent<AudioSource>();
        manager.completeClip = new AudioClip("complete");
        manager.completePartical = Hidden("Confetti");
        manager.turnInGoal = 2;
        var zone = Scene.Make("Zone", Vector3.zero);
        Scene.Trigger(zone, 1);
        var a = Scene.Body("A", new Vector3(0, 3, 0), Vector3.zero);
        var b = Scene.Body("B", new Vector3(0, 3, 0), Vector3.zero);
        var other = Scene.Body("Other", new Vector3(0, 3, 0), Vector3.zero);
        foreach (var target in new[] { a, b })
        {
            var turnIn = zone.AddComponent<TurnIn>();
            turnIn.turnInObj = target.gameObject;
            turnIn.turnInManager = manager;
        }
        // Put moves a body to the given height and runs one frame. y = 0 is inside the zone and y
        // = 3 is outside.
        void Put(Rigidbody body, float y)
        {
            body.position = new Vector3(0, y, 0);
            Host.Frame();
        }

        // A enters and leaves, Other enters, then B enters, leaving a count of 1. This shows that
        // exits subtract and unlisted bodies are ignored.
        Put(a, 0);
        Put(a, 3);
        Put(other, 0);
        Put(b, 0);
        Assert.Equal(1, manager.turnInsCollected);
        Assert.False(manager.completePartical.activeSelf);
        // A returns and the goal of 2 is met, which shows the confetti.
        Put(a, 0);
        Assert.True(manager.completePartical.activeSelf);
        // A leaves and re-enters and 2 more of run time pass. The count stays at 2 and the
        // completion clip has played only once.
        Put(a, 3);
        Put(a, 0);
        Host.Run(2f);
        Assert.Equal(2, manager.turnInsCollected);
        Assert.Single(manager.audioSource.Played);
    }

    /// <summary>
    /// Runs once for each flag combination, including all flags off.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0)]
    [InlineData(0, 1, 0)]
    [InlineData(0, 0, 1)]
    [InlineData(1, 1, 0)]
    [InlineData(0, 0, 0)]
    public void RotateOnAxis_TurnsOnlyTheFlaggedAxesByTheRandomAngle(int x, int y, int z)
    {
        Host.Clear();
        var arrow = Hidden("Arrow");
        var spinner = arrow.AddComponent<RotateOnAxis>();
        spinner.rotateX = x;
        spinner.rotateY = y;
        spinner.rotateZ = z;
        arrow.SetActive(true);
        Host.Run(10f);
        float angle = spinner.randomAngle;
        // Each flag of 0 or 1 multiplies the random angle, so (1,1,0) expects Euler(angle, angle,
        // 0) and (0,0,0) expects identity.
        Assert.True(Quaternion.Angle(Quaternion.Euler(x * angle, y * angle, z * angle), arrow.transform.localRotation) < 0.01f);
    }

    /// <summary>
    /// Checks that the delayed enable targets the assigned collider, that re-enabling restarts the
    /// pending enable, and that Toggle switches after its own delay.
    /// </summary>
    [Fact]
    public void EnableToggleDelay_UsesTheGivenCollider_DisableCancelsThePendingEnable_ToggleSwitchesLater()
    {
        Host.Clear();
        var door = Scene.Make("Door", Vector3.zero, typeof(BoxCollider));
        door.GetComponent<BoxCollider>().enabled = false;
        var hinge = Scene.Make("Hinge", Vector3.zero, typeof(BoxCollider), typeof(EnableToggleDelay)).GetComponent<EnableToggleDelay>();
        var own = hinge.GetComponent<BoxCollider>();
        // The delay acts on the door's collider. The hinge's own collider must stay off.
        hinge.colliderComponent = door.GetComponent<BoxCollider>();
        hinge.defaultDelay = 0.5f;
        own.enabled = false;
        // The hinge is toggled off and on 0.3 into the 0.5 delay. 0.3 after re-enabling, the door
        // collider is still off, and 0.6 after re-enabling it is on, so the pending enable was
        // restarted.
        Host.Run(0.3f);
        hinge.gameObject.SetActive(false);
        hinge.gameObject.SetActive(true);
        Host.Run(0.3f);
        Assert.False(hinge.colliderComponent.enabled);
        Host.Run(0.3f);
        Assert.True(hinge.colliderComponent.enabled);
        Assert.False(own.enabled);
        // Toggle(false, 0.2) leaves the collider on at 0.1 and turns it off by 0.2.
        hinge.Toggle(false, 0.2f);
        Host.Run(0.1f);
        Assert.True(hinge.colliderComponent.enabled);
        Host.Run(0.1f);
        Assert.False(hinge.colliderComponent.enabled);
    }

    /// <summary>
    /// Checks that the achievement fires each time the listed objects leave the zone, and that
    /// unlisted bodies and a null achievement cause no effect or log.
    /// </summary>
    [Fact]
    public void RemovalZone_FiresAgainEachTimeItEmpties_UnlistedObjectsAndAMissingAchievementAreIgnored()
    {
        Host.Clear();
        var zone = Scene.Make("Basket", Vector3.zero, typeof(RemovalManager)).GetComponent<RemovalManager>();
        Scene.Trigger(zone.gameObject, 1);
        zone.achievment = Hidden("Achievement");
        var ball = Scene.Body("Ball", new Vector3(0, 3, 0), Vector3.zero);
        var sock = Scene.Body("Sock", new Vector3(0, 3, 0), Vector3.zero);
        zone.objToRemove.Add(ball.gameObject);
        // Through moves a body into the zone for one frame, then back out to y = 3 for one more
        // frame.
        void Through(Rigidbody body)
        {
            body.position = Vector3.zero;
            Host.Frame();
            body.position = new Vector3(0, 3, 0);
            Host.Frame();
        }

        // An unlisted sock passing through does nothing. The listed ball passing through empties
        // the zone and shows the achievement.
        Through(sock);
        Assert.False(zone.achievment.activeSelf);
        Through(ball);
        Assert.True(zone.achievment.activeSelf);
        // Hiding the achievement and passing the ball through again shows it again.
        zone.achievment.SetActive(false);
        Through(ball);
        Assert.True(zone.achievment.activeSelf);
        // With no achievement set, emptying the zone must log nothing.
        zone.achievment = null;
        Through(ball);
        Assert.Empty(Host.Log);
    }
}
