/*
 * xUnit tests for the interactive props built on VRTK. Each test clears the host, places objects
 * with Scene, moves the rig's hands with Scene.Reach, presses controller buttons with Scene.Press,
 * and then checks sounds, animator states, activation flags and snap-zone contents. Shared helpers
 * build inactive effect targets, small grabbable boxes, breakable props and trigger volumes. Other
 * helpers script grab–move–release and trigger-click sequences, so most tests are a short series
 * of carries and pulls followed by assertions. Sounds and animations are checked through the
 * Played lists and CurrentState that the AudioSource and Animator expose here.
 */
using System.Collections.Generic;
using System.Linq;
using MelvoLor.Interactables.Equipment;
using UnityEngine;
using VRTK;
using VRTK.Examples;
using Xunit;
using B = VRTK.VRTK_ControllerEvents.ButtonAlias;

public class ReactionTests
{
    /// <summary>
    /// Achievement and effect targets start inactive, so a later activeSelf of true proves the
    /// component under test switched them on.
    /// </summary>
    static GameObject Off(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A named material without a shader is enough for slots the assertions compare by reference.
    /// </summary>
    static Material Mat(string name) => new Material((Shader)null) { name = name };

    static VRTK_InteractableObject Toy(string name, Vector3 position)
    {
        // Gravity is off, so a released toy stays where the hand left it unless a component moves
        // it. The 0.1 box keeps the toy's collider small next to the trigger volumes it is carried
        // into.
        var toy = Scene.Make(name, position, typeof(BoxCollider), typeof(Rigidbody), typeof(VRTK_InteractableObject)).GetComponent<VRTK_InteractableObject>();
        toy.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        toy.GetComponent<Rigidbody>().useGravity = false;
        toy.isGrabbable = true;
        return toy;
    }

    /// <summary>
    /// Reaches to the toy, grips it, reaches to the target and steps one frame so the held toy
    /// arrives. It then lets go unless release is false. Keeping the grip lets a caller move or
    /// rotate the hand further before releasing.
    /// </summary>
    static void Carry(GameObject hand, Component toy, Vector3 to, bool release = true)
    {
        Scene.Reach(hand, toy.transform.position);
        Scene.Press(hand, B.GripPress);
        Scene.Reach(hand, to);
        Host.Frame();
        if (release) Scene.Press(hand, B.GripPress, false);
    }

    /// <summary>
    /// A full trigger click, press then release, with no frame stepped between them.
    /// </summary>
    static void Pull(GameObject hand)
    {
        Scene.Press(hand, B.TriggerPress);
        Scene.Press(hand, B.TriggerPress, false);
    }

    [Fact]
    public void J55_DJButtons_FirstPressCountsDown_RepeatedSequenceGrows_WrongPressEndsGame()
    {
        Host.Clear();
        var rig = Scene.Rig();
        // The four sounds are 0.3 s clips on the desk object. The buttons sit 0.3 apart on x so
        // each Reach lands in exactly one button's collider.
        var m = new GameObject("DJDesk").AddComponent<DJButtonManager>();
        AudioSource Sound(string clip)
        {
            var s = m.gameObject.AddComponent<AudioSource>();
            s.clip = new AudioClip(clip, 0.3f);
            return s;
        }
        m.startSound = Sound("start");
        m.failSound = Sound("fail");
        m.successSound = Sound("success");
        m.choiceSound = Sound("choice");
        m.buttonsArray = new DJButtonPress[4];
        for (int i = 0; i < 4; i++)
        {
            var b = Scene.Make("Button" + i, new Vector3(i * 0.3f, 1, 1), typeof(BoxCollider), typeof(Animator), typeof(AudioSource)).AddComponent<DJButtonPress>();
            b.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
            b.isUsable = true;
            b.buttonManager = m;
            b.buttonNum = i;
            b.animName = "Press";
            b.anim = b.GetComponent<Animator>();
            b.audioEffect = b.GetComponent<AudioSource>();
            b.audioEffect.clip = new AudioClip("click");
            m.buttonsArray[i] = b;
        }
        void Push(int i)
        {
            Scene.Reach(rig.right, m.buttonsArray[i].transform.position);
            Pull(rig.right);
        }
        // Steps frames while the manager is in its wait state and records every button whose
        // animator played, in order. The last level entries are the newest round of the shown
        // sequence. The 999-frame cap stops the loop if wait never clears. GetRange throws if
        // fewer than level buttons lit.
        List<int> Watch(int level)
        {
            var lit = new List<int>();
            foreach (var b in m.buttonsArray) b.anim.Played.Clear();
            for (int n = 0; n < 999 && m.wait; n++)
            {
                Host.Frame();
                for (int i = 0; i < 4; i++)
                    if (m.buttonsArray[i].anim.Played.Count > 0)
                    {
                        lit.Add(i);
                        m.buttonsArray[i].anim.Played.Clear();
                    }
            }
            return lit.GetRange(lit.Count - level, level);
        }

        // The first press on any button only starts the game: wait turns on and the start sound
        // plays.
        Push(2);
        Assert.True(m.wait);
        Assert.Single(m.startSound.Played);
        // A press while the sequence is showing is ignored and does not even play the button's
        // click.
        Push(1);
        Assert.Empty(m.buttonsArray[1].audioEffect.Played);

        var first = Watch(1);
        Push(first[0]);
        var second = Watch(2);
        Assert.Single(m.successSound.Played);
        // The second round must begin with the same button as the first, so the sequence grows by
        // one rather than being drawn fresh.
        Assert.Equal(first[0], second[0]);
        Push(second[0]);
        Push(second[1]);
        // Pressing both buttons of round two correctly starts round three, so wait is on again.
        Assert.True(m.wait);

        Watch(3);
        // The sequence starts with first[0], so its neighbour (mod 4) is a wrong first press that
        // ends the game. The second wrong press comes straight after and must not add a fail
        // sound.
        Push((first[0] + 1) % 4);
        Push((first[0] + 1) % 4);
        Assert.Single(m.failSound.Played);
        // Waiting 0.4 s, longer than the 0.3 s clips, lets a new press start a fresh game and play
        // the start sound a second time.
        Host.Run(0.4f);
        Push(0);
        Assert.Equal(2, m.startSound.Played.Count);
    }

    [Fact]
    public void J56_Instrument_HitsPlayRandomNotesRoundRobin_HitWithinDelayIgnored()
    {
        Host.Clear();
        var x = Scene.Make("Xylophone", new Vector3(0, 1, 1)).AddComponent<Instrument>();
        // The xylophone gets a 0.4 trigger volume. Two mallets start 2 units away on either side,
        // outside it, so each Hit moves one in.
        Scene.Trigger(x.gameObject, 0.4f);
        var clips = new[] { new AudioClip("C"), new AudioClip("E"), new AudioClip("G") };
        x.clips = clips;
        x.audioSources = new[] { x.gameObject.AddComponent<AudioSource>(), x.gameObject.AddComponent<AudioSource>() };
        x.minPitch = 0.9f;
        x.maxPitch = 1.1f;
        x.achievment = Off("Achievement");
        var a = Scene.Body("MalletA", new Vector3(2, 1, 1), Vector3.zero);
        var b = Scene.Body("MalletB", new Vector3(-2, 1, 1), Vector3.zero);
        void Hit(Rigidbody mallet)
        {
            mallet.position = x.transform.position;
            Host.Frame();
        }

        Hit(a);
        Assert.Contains(x.audioSources[0].clip, clips);
        Assert.True(x.audioSources[0].isPlaying);
        Assert.InRange(x.audioSources[0].pitch, 0.9f, 1.1f);
        Assert.True(x.achievment.activeSelf);
        // The second mallet lands right after the first, inside the instrument's delay, so the
        // second audio source must stay silent.
        Hit(b);
        Assert.Empty(x.audioSources[1].Played);

        // The mallet is moved out and time advanced so its next Hit is a fresh entry after the
        // delay has passed.
        b.position = new Vector3(-2, 1, 1);
        Host.Run(0.3f);
        Hit(b);
        Assert.Single(x.audioSources[1].Played);
        // The accepted hit plays on the second source while the first still has one play, so
        // sources are used round robin.
        Assert.Single(x.audioSources[0].Played);
    }

    static Breakables Vase(string name, Vector3 position)
    {
        // The vase is its own broken parent, renderer, rigidbody and grab target. Its reset point
        // is a separate object at the starting position.
        var v = Scene.Make(name, position, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(VRTK_InteractableObject)).AddComponent<Breakables>();
        v.parentBroke = v.gameObject;
        v.parentBrokeRend = v.GetComponent<MeshRenderer>();
        v.parentBrokeRb = v.GetComponent<Rigidbody>();
        v.parentBrokeRb.useGravity = false;
        v.grabingScript = v.GetComponent<VRTK_InteractableObject>();
        v.grabingScript.isGrabbable = true;
        v.resetPoint = Scene.Make(name + "Spot", position).transform;
        return v;
    }

    /// <summary>
    /// Places the ball 1.1 in front of the prop on z, sends it along +z at the given speed for 0.1
    /// s, then parks it at y = 50. Parking it lets the next Throw enter again.
    /// </summary>
    static void Throw(Rigidbody ball, Breakables at, float speed)
    {
        ball.position = at.transform.position - new Vector3(0, 0, 1.1f);
        ball.velocity = new Vector3(0, 0, speed);
        Host.Run(0.1f);
        ball.position = new Vector3(0, 50, 0);
        Host.Frame();
    }

    [Fact]
    public void J57_Breakables_HardHitsShatterProps_CountAndResetAfterCoolDown()
    {
        Host.Clear();
        var counter = new GameObject("VaseCounter").AddComponent<Counter>();
        var achievement = Off("Achievement");
        var shelf = new GameObject("Shelf");
        var a = Vase("VaseA", new Vector3(0, 1, 2));
        var b = Vase("VaseB", new Vector3(3, 1, 2));
        // VaseA is parented to a shelf so the test can check that breaking detaches it from its
        // parent.
        a.transform.SetParent(shelf.transform);
        var shard = Scene.Make("Shard", new Vector3(0.2f, 1, 2), typeof(Rigidbody)).GetComponent<Rigidbody>();
        shard.useGravity = false;
        shard.gameObject.SetActive(false);
        var dust = Off("Dust");
        a.brokenChunks = new[] { shard };
        a.particles = new[] { dust };
        a.breakClip = new AudioClip("crash");
        a.audioSource = a.gameObject.AddComponent<AudioSource>();
        // Only VaseA is resetable and has chunks, particles and a sound. VaseB breaks with none of
        // these and is never reset.
        a.resetable = true;
        foreach (var v in new[] { a, b })
        {
            v.counter = counter;
            v.achievment = achievement;
        }
        var ball = Scene.Body("Ball", new Vector3(0, 50, 0), Vector3.zero);

        Throw(ball, a, 5);
        Assert.Null(a.transform.parent);
        // The inactive shard is expected to be switched on and pushed up and outward (positive x
        // and y), and the dust object shown.
        Assert.True(shard.gameObject.activeSelf && shard.velocity.x > 0 && shard.velocity.y > 0 && dust.activeSelf);
        Assert.True(a.audioSource.isPlaying && a.audioSource.clip == a.breakClip);
        Assert.True(a.GetComponent<Collider>().isTrigger && a.parentBrokeRb.isKinematic);
        // A broken prop is hidden and cannot be picked up: renderer off, not grabbable, and the
        // interactable disabled.
        Assert.False(a.parentBrokeRend.enabled || a.grabingScript.isGrabbable || a.grabingScript.enabled);

        Throw(ball, b, 5);
        // Both vases share one counter, so two breaks count 2. With the counter at 2 the shared
        // achievement is not yet shown.
        Assert.Equal(2, counter.intCounter);
        Assert.False(achievement.activeSelf);

        // After one second the resetable vase is expected back. The assertions compare its
        // renderer, collider, rigidbody and grab state with the broken state, while VaseB stays
        // hidden.
        Host.Run(1f);
        Assert.False(dust.activeSelf);
        Assert.True(a.parentBrokeRend.enabled);
        Assert.False(a.GetComponent<Collider>().isTrigger || a.parentBrokeRb.isKinematic);
        Assert.True(a.grabingScript.isGrabbable);
        Assert.False(b.parentBrokeRend.enabled);
        var rig = Scene.Rig();
        Scene.Reach(rig.right, a.transform.position);
        Scene.Press(rig.right, B.GripPress);
        // A real grab after the reset proves the vase is usable again, not merely marked
        // grabbable.
        Assert.True(a.grabingScript.IsGrabbed());
    }

    [Fact]
    public void J57_Breakables_SlowHitKeepsProp_CounterAchievementOnFifthBreak_WithoutCounterOnFirst()
    {
        Host.Clear();
        var vase = Vase("Vase", new Vector3(0, 1, 2));
        var cup = Vase("Cup", new Vector3(3, 1, 2));
        vase.counter = new GameObject("Counter").AddComponent<Counter>();
        vase.achievment = Off("FiveBreaks");
        cup.achievment = Off("CupBreak");
        vase.resetable = true;
        vase.coolDown = 0.5f;
        var ball = Scene.Body("Ball", new Vector3(0, 50, 0), Vector3.zero);

        // A throw at speed 2 is too slow to break the vase, so it stays visible.
        Throw(ball, vase, 2);
        Assert.True(vase.parentBrokeRend.enabled);
        for (int i = 1; i <= 5; i++)
        {
            // Each pass waits 0.6 s, longer than the 0.5 s coolDown, so the vase has reset before
            // the next hard hit breaks it again.
            Host.Run(0.6f);
            Throw(ball, vase, 5);
            Assert.Equal(i, vase.counter.intCounter);
            // The counter's achievement turns on only when the count reaches 5.
            Assert.Equal(i == 5, vase.achievment.activeSelf);
        }
        // The cup has no counter, so its achievement is expected on its first break.
        Throw(ball, cup, 5);
        Assert.True(cup.achievment.activeSelf);
    }

    [Fact]
    public void J58_TrashHoop_DunkCloseAndFarShots_UnlistedBallIgnored()
    {
        Host.Clear();
        var rig = Scene.Rig();
        // The hoop is a 0.4 trigger at z = 2 and the baby starts 1.5 in front of it. shortShot 2
        // and longShot 4 are the distances between the baby and the hoop that decide a close or
        // far shot.
        var hoop = Scene.Make("TrashCan", new Vector3(0, 0.5f, 2)).AddComponent<TrashHoop>();
        Scene.Trigger(hoop.gameObject, 0.4f);
        hoop.babySelf = Scene.Make("Baby", new Vector3(0, 0.5f, 0.5f));
        hoop.shortShot = 2;
        hoop.longShot = 4;
        hoop.dropInAchievement = Off("Dunk");
        hoop.shootCloseAchievement = Off("Close");
        hoop.shootFarAchievement = Off("Far");
        hoop.multiShotsAchievement = Off("TwentyFive");
        var balls = new[] { Toy("Ball1", new Vector3(0, 1, 1)), Toy("Ball2", new Vector3(1, 1, 1)), Toy("Ball3", new Vector3(2, 1, 1)) };
        // Only these three balls count. The sock is grabbable but not in paperBalls.
        hoop.paperBalls = balls.Select(b => b.gameObject).ToList();
        var sock = Toy("Sock", new Vector3(-1, 1, 1));
        // Puts the baby "from" units in front of the hoop, carries the ball there, and swings the
        // hand 0.2 toward the hoop before letting go, so the released ball carries that motion. It
        // then waits 0.6 s for the ball to land.
        void Shoot(Component ball, float from)
        {
            hoop.babySelf.transform.position = new Vector3(0, 0.5f, 2 - from);
            Carry(rig.right, ball, hoop.babySelf.transform.position, false);
            Scene.Reach(rig.right, new Vector3(0, 0.5f, 2.2f - from));
            Scene.Press(rig.right, B.GripPress, false);
            Host.Run(0.6f);
        }

        // The sock dropped straight into the hoop must not count as a drop-in.
        Carry(rig.right, sock, hoop.transform.position);
        Assert.False(hoop.hasDropIn);
        // A ball carried into the hoop and released there counts as a drop-in, with no close or
        // far shot.
        Carry(rig.right, balls[0], hoop.transform.position);
        Assert.True(hoop.dropInAchievement.activeSelf);
        Assert.False(hoop.hasShootClose || hoop.hasShootFar);

        // A shot from 3 units is at least shortShot 2 but less than longShot 4, so only the close
        // shot is set.
        Shoot(balls[1], 3);
        Assert.True(hoop.shootCloseAchievement.activeSelf);
        Assert.False(hoop.hasShootFar);
        // A shot from 5 is past longShot 4 and sets the far shot.
        Shoot(balls[2], 5);
        Assert.True(hoop.shootFarAchievement.activeSelf);
        Assert.False(hoop.multiShotsAchievement.activeSelf);
    }

    [Fact]
    public void J58_TrashHoop_ShotAtLongShotCountsBoth_ShortOfShortShotNeither_TwentyFifthBasketUnlocks()
    {
        Host.Clear();
        var hoop = new GameObject("TrashCan").AddComponent<TrashHoop>();
        Scene.Trigger(hoop.gameObject, 0.4f);
        // The hoop sits at the origin, so the baby at z = -1 is 1 unit away, below shortShot 2.
        hoop.babySelf = Scene.Make("Baby", new Vector3(0, 0, -1));
        hoop.shortShot = 2;
        hoop.longShot = 4;
        hoop.shootCloseAchievement = Off("Close");
        hoop.shootFarAchievement = Off("Far");
        hoop.multiShotsAchievement = Off("TwentyFive");
        var ball = Toy("Ball", new Vector3(0, 2, 0));
        hoop.paperBalls.Add(ball.gameObject);
        // Moves the ball into the hoop's trigger and out again over two frames, scoring one basket
        // without any throw.
        void Basket()
        {
            ball.transform.position = Vector3.zero;
            Host.Frame();
            ball.transform.position = new Vector3(0, 2, 0);
            Host.Frame();
        }

        Basket();
        Assert.False(hoop.hasShootClose || hoop.hasShootFar);
        // The baby is now exactly 4 units away, which equals longShot. A basket from there is
        // expected to set both the close and the far flags.
        hoop.babySelf.transform.position = new Vector3(0, 0, -4);
        Basket();
        Assert.True(hoop.hasShootClose && hoop.hasShootFar);
        // Two baskets so far plus 22 here (i = 2..23) make 24, one short of the 25 needed.
        for (int i = 2; i < 24; i++) Basket();
        Assert.False(hoop.has25Shots);
        Basket();
        Assert.True(hoop.multiShotsAchievement.activeSelf);
    }

    [Fact]
    public void J59_SetupPaperballs_StartGivesEachBallOneActiveObject()
    {
        Host.Clear();
        // One ball is a bare GameObject and one comes from Scene.Make, so both kinds must receive
        // the component.
        var balls = new[] { new GameObject("PaperBall1"), Scene.Make("PaperBall2", Vector3.one) };
        new GameObject("PaperBalls").AddComponent<SetupPaperballs>().paperballs = balls;

        Host.Frame();
        // A second frame is stepped, and Single then also confirms that the setup does not add a
        // second ActiveObject.
        Host.Frame();
        Assert.All(balls, b => Assert.Single(b.GetComponents<ActiveObject>()));
    }

    [Fact]
    public void J60_SquirtGun_HitsRunElectricAndWaterReactions_UnlistedTargetIgnored()
    {
        Host.Clear();
        var gun = Scene.Make("SquirtGun", Vector3.zero, typeof(ParticleSystem)).AddComponent<SquirtGunParticles>();
        var tv = Scene.Make("TV", Vector3.zero, typeof(AudioSource), typeof(Animator)).AddComponent<ElectricObject>();
        var sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
        var smoke = Off("Smoke");
        tv.activateOther = true;
        tv.objsToActivate = new[] { sparks.gameObject };
        tv.isAudioEvent = true;
        tv.sfx_AudioSource = tv.GetComponent<AudioSource>();
        tv.sfx_AudioClip = new AudioClip("buzz");
        tv.isAnimEvent = true;
        tv.anim = tv.GetComponent<Animator>();
        tv.animName = "Glitch";
        tv.isParticalEvent = true;
        // The null first entry in particles must be skipped without errors. The empty log at the
        // end checks this.
        tv.particles = new[] { null, smoke };
        var plant = new GameObject("Plant").AddComponent<WaterTrigger>();
        plant.achivement = Off("Watered");
        var lamp = new GameObject("Lamp").AddComponent<ElectricObject>();
        lamp.activateOther = true;
        // The lamp is an electric object but is not in the gun's electricObjects, so hits on it
        // must do nothing.
        lamp.objsToActivate = new[] { Off("Bulb") };
        gun.electricObjects = new List<GameObject> { tv.gameObject };
        gun.achievmentObj = new List<GameObject> { plant.gameObject };
        // Sends the particle collision message straight to the gun with the target object as
        // argument, with no real particles involved.
        void Hit(Component target) => Host.SendMessage(gun.gameObject, "OnParticleCollision", target.gameObject);

        Hit(tv);
        // The sparks system is expected to have been played twice after the first hit and three
        // times after the second.
        Assert.Equal(2, sparks.PlayCount);
        Assert.True(tv.sfx_AudioSource.isPlaying);
        Assert.Equal("Glitch", tv.anim.CurrentState);
        Assert.True(smoke.activeSelf);
        Hit(tv);
        Assert.Equal(3, sparks.PlayCount);
        // A second hit on the TV leaves its buzz sound stopped.
        Assert.False(tv.sfx_AudioSource.isPlaying);

        Hit(plant);
        Assert.True(plant.achivement.activeSelf);
        Hit(lamp);
        Assert.False(lamp.objsToActivate[0].activeSelf);
        Assert.Empty(Host.Log);
    }

    [Fact]
    public void J60_PlayOnceBlocksLaterHits_WaterAchievementShownOnce()
    {
        Host.Clear();
        var gun = new GameObject("SquirtGun").AddComponent<SquirtGunParticles>();
        var both = new GameObject("Robot").AddComponent<ElectricObject>();
        both.gameObject.AddComponent<WaterTrigger>().achivement = Off("Soaked");
        var lights = new GameObject("Lights");
        // The robot has both an ElectricObject and a WaterTrigger, so one hit drives both
        // reactions.
        both.playOnce = true;
        both.deactivateOther = true;
        both.objsToDeactivate = new[] { lights };
        gun.electricObjects = new List<GameObject> { both.gameObject };
        gun.achievmentObj = new List<GameObject> { both.gameObject };
        var soaked = both.GetComponent<WaterTrigger>().achivement;

        Host.SendMessage(gun.gameObject, "OnParticleCollision", both.gameObject);
        Assert.False(lights.activeSelf);
        Assert.True(soaked.activeSelf);
        // Both results are undone by hand. The second hit must leave them undone: playOnce blocks
        // the electric reaction and the water achievement does not fire again.
        lights.SetActive(true);
        soaked.SetActive(false);
        Host.SendMessage(gun.gameObject, "OnParticleCollision", both.gameObject);
        Assert.True(lights.activeSelf);
        Assert.False(soaked.activeSelf);
    }

    [Fact]
    public void J61_Pouring_TiltedJugEmitsWithSound_UprightStops()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var jug = Toy("Jug", new Vector3(0, 1, 1));
        var p = jug.gameObject.AddComponent<ParticlePouring>();
        // The spout sits 0.15 above and 0.1 forward of the jug and is parented to it, so it tilts
        // with the jug.
        p.forwardTrans = Scene.Make("Spout", new Vector3(0, 1.15f, 1.1f)).transform;
        p.forwardTrans.SetParent(jug.transform);
        p.particle = new GameObject("Stream").AddComponent<ParticleSystem>();
        p.particle_col = new GameObject("Splash").AddComponent<ParticleSystem>();
        // Both particle systems start with emission off, so an enabled emission can only come from
        // the pouring component.
        foreach (var s in new[] { p.particle, p.particle_col })
        {
            var e = s.emission;
            e.enabled = false;
        }
        p.sfx_AudioSource = jug.gameObject.AddComponent<AudioSource>();
        p.sfx_AudioClip = new AudioClip("pour");
        p.minPitch = 0.9f;
        p.maxPitch = 1.1f;

        // The jug is held upright (grip kept) and must neither emit nor play its sound.
        Carry(rig.right, jug, new Vector3(0, 1, 0.8f), false);
        Assert.False(p.particle.emission.enabled);
        Assert.Empty(p.sfx_AudioSource.Played);
        // Rolling the hand 180° about x turns the held jug upside down.
        rig.right.transform.rotation = Quaternion.Euler(180, 0, 0);
        Host.Frame();
        Assert.True(p.particle.emission.enabled && p.particle_col.emission.enabled);
        Assert.True(p.sfx_AudioSource.isPlaying);
        Assert.InRange(p.sfx_AudioSource.pitch, 0.9f, 1.1f);
        Host.Run(0.1f);
        // After another 0.1 s of pouring there is still one play, so the sound is not restarted
        // every frame.
        Assert.Single(p.sfx_AudioSource.Played);
        rig.right.transform.rotation = Quaternion.identity;
        Host.Frame();
        Assert.False(p.particle.emission.enabled || p.particle_col.emission.enabled);
    }

    static ParticleTrigger Candle(out ParticleSystem steam)
    {
        // Steam starts with emission off. The two toggle targets start in opposite states (Flame
        // on, Ember off), so a flip shows on both.
        var candle = new GameObject("Candle").AddComponent<ParticleTrigger>();
        steam = new GameObject("Steam").AddComponent<ParticleSystem>();
        var e = steam.emission;
        e.enabled = false;
        candle.particles = new[] { steam };
        candle.toggleObjects = new[] { new GameObject("Flame"), Off("Ember") };
        return candle;
    }

    [Fact]
    public void J62_ParticleTrigger_FirstHitEmitsFlipsAndPlays_LaterHitsIgnored_EmissionEndsAfterDelay()
    {
        Host.Clear();
        var candle = Candle(out var steam);
        candle.audioSource = candle.gameObject.AddComponent<AudioSource>();
        candle.audioSource.clip = new AudioClip("hiss");
        candle.deactivateDelay = 1;
        var water = Scene.Make("SquirtGun", Vector3.zero, typeof(ParticleSystem));

        Host.SendMessage(candle.gameObject, "OnParticleCollision", water);
        Assert.True(steam.emission.enabled);
        Assert.False(candle.toggleObjects[0].activeSelf);
        Assert.True(candle.toggleObjects[1].activeSelf);
        Assert.True(candle.audioSource.isPlaying);
        // With the default single activation, a second hit changes nothing: Flame stays off and
        // the hiss plays once.
        Host.SendMessage(candle.gameObject, "OnParticleCollision", water);
        Assert.False(candle.toggleObjects[0].activeSelf);
        Assert.Single(candle.audioSource.Played);
        // deactivateDelay is 1, so 1.1 s later the steam emission has been turned off again.
        Host.Run(1.1f);
        Assert.False(steam.emission.enabled);
    }

    [Fact]
    public void J62_ParticleTrigger_RepeatableHitsFlipBack_ZeroDelayKeepsEmitting_NoAudioSourceSkipped()
    {
        Host.Clear();
        var candle = Candle(out var steam);
        // With singleActivation off, each hit flips the toggles, so two hits restore Flame on and
        // Ember off.
        candle.singleActivation = false;
        var water = new GameObject("SquirtGun");

        Host.SendMessage(candle.gameObject, "OnParticleCollision", water);
        Host.SendMessage(candle.gameObject, "OnParticleCollision", water);
        Assert.True(candle.toggleObjects[0].activeSelf);
        Assert.False(candle.toggleObjects[1].activeSelf);
        // deactivateDelay is left at its default, and the steam must still be emitting 2 s later.
        // No audio source is set, and the empty log shows that this is skipped without errors.
        Host.Run(2f);
        Assert.True(steam.emission.enabled);
        Assert.Empty(Host.Log);
    }

    [Fact]
    public void J63_Water_ReleasesDippedToys_FloatableFloatsUpright_LiftingOutRestoresGravity()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var pool = Scene.Make("Pool", new Vector3(0, 0.5f, 1));
        var water = Scene.Make("Water", new Vector3(0, 0.5f, 1));
        water.transform.SetParent(pool.transform);
        // The water is a unit trigger parented to the pool. The floating duck's floatParent is
        // expected to move under the pool, not under the water object.
        Scene.Trigger(water, 1);
        water.AddComponent<WaterManager>();
        var duck = Toy("Duck", new Vector3(0, 1.5f, 1));
        // The duck starts tilted 30° in pitch and 45° in yaw, so the assertions can check that
        // floating keeps the yaw and removes the tilt.
        duck.transform.rotation = Quaternion.Euler(30, 45, 0);
        duck.GetComponent<Rigidbody>().useGravity = true;
        var floater = duck.gameObject.AddComponent<FloatableObject>();
        floater.floatParent = new GameObject("DuckFloat").transform;
        floater.floatParent.SetParent(duck.transform, false);
        var rock = Toy("Rock", new Vector3(1, 1.5f, 1));

        // The hand keeps its grip, yet dipping the rock into the water is expected to make the
        // hand let go of it.
        Carry(rig.right, rock, new Vector3(0.3f, 0.8f, 1), false);
        Assert.False(rock.IsGrabbed());
        Carry(rig.right, duck, new Vector3(-0.3f, 0.8f, 1), false);
        Assert.False(duck.IsGrabbed());
        Assert.False(duck.GetComponent<Rigidbody>().useGravity);
        Assert.True(floater.isFloating);
        Assert.Same(pool.transform, floater.floatParent.parent);
        Host.Run(0.1f);
        // The duck keeps the x and z where it was dipped and snaps to the water's y of 0.5.
        Assert.Equal(new Vector3(-0.3f, 0.5f, 1), duck.transform.position);
        Assert.Equal(45, duck.transform.eulerAngles.y, 2);
        // The 2 here is decimal precision. Yaw stays at 45° and the duck's up axis lines up with
        // world up.
        Assert.Equal(0, Vector3.Angle(Vector3.up, duck.transform.up), 2);

        // Carry grabs the duck again and lifts it to y = 1.5, out of the water, which turns
        // gravity back on and ends floating.
        Carry(rig.right, duck, new Vector3(-0.3f, 1.5f, 1), false);
        Assert.True(duck.GetComponent<Rigidbody>().useGravity);
        Assert.False(floater.isFloating);
        Assert.Empty(Host.Log);
    }

    /// <summary>
    /// Builds a trigger volume of the given size at (0, 1.2, 1) with its own AudioSource and
    /// Animator, which tests wire into the component's fields.
    /// </summary>
    static T Volume<T>(string name, float size) where T : Component
    {
        var go = Scene.Make(name, new Vector3(0, 1.2f, 1), typeof(AudioSource), typeof(Animator));
        Scene.Trigger(go, size);
        return go.AddComponent<T>();
    }

    [Fact]
    public void J64_KeyObjectTrigger_EachKeyRemovedWithEffects_OtherObjectsIgnored()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var mouth = Volume<OnTriggerEvent>("Mouth", 0.2f);
        var cookies = new[] { Toy("Cookie1", new Vector3(0, 1, 0.5f)), Toy("Cookie2", new Vector3(0.5f, 1, 0.5f)) };
        var sock = Toy("Sock", new Vector3(-0.5f, 1, 0.5f));
        var crumbs = Off("Crumbs");
        var face = new GameObject("Face").AddComponent<MeshRenderer>();
        // The face has two material slots. Only slot 1 (materialLayer) is expected to be replaced.
        face.sharedMaterials = new[] { Mat("Skin"), Mat("Mouth") };
        mouth.keyObjs = cookies.Select(c => c.gameObject).ToList();
        mouth.removeKeyObj = true;
        mouth.isAudioEvent = true;
        mouth.sfx_AudioSource = mouth.GetComponent<AudioSource>();
        mouth.sfx_AudioClip = new AudioClip("munch");
        mouth.isAnimEvent = true;
        mouth.anim = mouth.GetComponent<Animator>();
        mouth.animSpeed = 2;
        mouth.animName = "Chew";
        mouth.isParticalEvent = true;
        mouth.particles = new[] { null, crumbs };
        mouth.changeMat = true;
        mouth.rend = face;
        mouth.materialLayer = 1;
        mouth.mat = Mat("Yum");
        var sparkle = mouth.gameObject.AddComponent<TriggerParticles>();
        // The sparkle component uses the same list object as the mouth, so both watch the same
        // cookies.
        sparkle.keyObj = mouth.keyObjs;
        sparkle.playParticles = new GameObject("Sparkle").AddComponent<ParticleSystem>();

        // The sock is not a key object, so it stays in the hand and nothing plays.
        Carry(rig.right, sock, mouth.transform.position, false);
        Assert.True(sock.IsGrabbed());
        Assert.Empty(mouth.sfx_AudioSource.Played);
        Scene.Press(rig.right, B.GripPress, false);
        foreach (var c in cookies)
        {
            // Each cookie is eaten while the grip is still held. It is deactivated, taken from the
            // hand and left without a parent.
            Carry(rig.right, c, mouth.transform.position, false);
            Assert.False(c.gameObject.activeSelf);
            Assert.Null(rig.right.GetComponent<VRTK_InteractGrab>().GetGrabbedObject());
            Assert.Null(c.transform.parent);
        }
        Assert.Equal(2, mouth.sfx_AudioSource.Played.Count);
        Assert.Equal(new[] { "Chew", "Chew" }, mouth.anim.Played);
        Assert.Equal(2, mouth.anim.speed);
        Assert.True(crumbs.activeSelf);
        Assert.Same(mouth.mat, face.sharedMaterials[1]);
        // With two cookies eaten, the sparkle system is expected to have been played three times.
        Assert.Equal(3, sparkle.playParticles.PlayCount);
    }

    [Fact]
    public void J64_TriggerModes_PlayOnce_EveryOtherAfterTimer_EmptyKeyListAnyCollider_HurtsHand()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var once = Volume<OnTriggerEvent>("Once", 0.2f);
        var other = Volume<OnTriggerEvent>("EveryOther", 0.2f);
        other.transform.position = new Vector3(1, 1.2f, 1);
        var stove = Volume<OnTriggerEvent>("Stove", 0.2f);
        stove.transform.position = new Vector3(-1, 1.2f, 1);
        var glove = rig.right.AddComponent<MeshRenderer>();
        // The glove is the right hand's renderer, and HandState uses it to show that the hand was
        // hurt.
        glove.sharedMaterial = Mat("");
        var hand = rig.right.AddComponent<HandState>();
        hand.handMaterial = glove;
        hand.timerLength = 5;
        once.playOnce = true;
        other.playEveryOther = true;
        other.timerLimit = 0.5f;
        stove.hurtEffect = true;
        stove.playOnce = true;
        foreach (var t in new[] { once, other, stove })
        {
            t.isAudioEvent = true;
            t.sfx_AudioSource = t.GetComponent<AudioSource>();
            t.sfx_AudioClip = new AudioClip("ding");
        }
        // Once and EveryOther react only to the right hand. Stove has an empty key list, so any
        // collider sets it off.
        once.keyObjs.Add(rig.right);
        other.keyObjs.Add(rig.right);
        // Reaches into the volume and back out to (0, 3, 0), so each call is one separate entry.
        void Visit(Component t)
        {
            Scene.Reach(rig.right, t.transform.position);
            Scene.Reach(rig.right, new Vector3(0, 3, 0));
        }

        Visit(once);
        Visit(once);
        Assert.Single(once.sfx_AudioSource.Played);
        Visit(other);
        // With playEveryOther, the second visit right after the first is skipped.
        Visit(other);
        Assert.Single(other.sfx_AudioSource.Played);
        // After timerLimit (0.5 s) has passed, the next visit plays again.
        Host.Run(0.5f);
        Visit(other);
        Assert.Equal(2, other.sfx_AudioSource.Played.Count);

        Visit(stove);
        // The stove hurts the hand by turning on the emission keyword of the glove's material.
        Assert.True(glove.material.IsKeywordEnabled("_EMISSION"));
        Visit(stove);
        Assert.Single(stove.sfx_AudioSource.Played);
        var fire = Volume<OnTriggerEvent>("Fire", 0.2f);
        fire.transform.position = new Vector3(0, 1.2f, -1);
        fire.hurtEffect = fire.playOnce = true;
        // The left hand has no HandState added here. Touching the hurting fire with it must still
        // mark the trigger as played.
        Scene.Reach(rig.left, fire.transform.position);
        Assert.True(fire.hasPlayed);
    }

    static PullTriggerEvent Reacher((GameObject head, GameObject left, GameObject right) rig, GameObject lid, GameObject jack)
    {
        var go = Scene.Make("JackInTheBox", new Vector3(0, 1, 1), typeof(AudioSource), typeof(Animator));
        Scene.Trigger(go, 0.3f);
        // The object is kept inactive while it is wired, so the controller events and key objects
        // are in place before the component is first enabled.
        go.SetActive(false);
        var p = go.AddComponent<PullTriggerEvent>();
        p.events_LeftHand = rig.left.GetComponent<VRTK_ControllerEvents>();
        p.events_RightHand = rig.right.GetComponent<VRTK_ControllerEvents>();
        p.keyObjects = new List<GameObject> { rig.left, rig.right };
        p.isAudioEvent = true;
        p.sfx_AudioSource = go.GetComponent<AudioSource>();
        p.sfx_AudioClip = new AudioClip("pop");
        p.deactivateOther = true;
        p.objsToDeactivate = new[] { lid };
        p.activateOther = true;
        p.objsToActivate = new[] { jack };
        go.SetActive(true);
        return p;
    }

    [Fact]
    public void J65_ReachInAndPullTrigger_EitherHandFiresOncePerEntry()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var lid = new GameObject("Lid");
        var jack = Off("Jack");
        var confetti = Off("Confetti");
        var box = Reacher(rig, lid, jack);
        box.isAnimEvent = true;
        box.anim = box.GetComponent<Animator>();
        box.animName = "Spring";
        box.animSpeed = 1.5f;
        box.isParticalEvent = true;
        box.particles = new[] { null, confetti };

        // Pulling the trigger outside the box does nothing. The hand must be inside the volume.
        Pull(rig.right);
        Assert.True(lid.activeSelf);
        Scene.Reach(rig.right, box.transform.position);
        Pull(rig.right);
        Assert.False(lid.activeSelf);
        Assert.True(jack.activeSelf && confetti.activeSelf);
        Assert.Equal("Spring", box.anim.CurrentState);
        Assert.Equal(1.5f, box.anim.speed);
        Assert.True(box.sfx_AudioSource.isPlaying);
        // A second pull without leaving the box must not replay, so the box fires once per entry.
        Pull(rig.right);
        Assert.Single(box.sfx_AudioSource.Played);

        // After the right hand leaves, an entry by the other hand fires again.
        Scene.Reach(rig.right, new Vector3(0.3f, 1, 0.3f));
        Scene.Reach(rig.left, box.transform.position);
        Pull(rig.left);
        Assert.Equal(2, box.sfx_AudioSource.Played.Count);
    }

    [Fact]
    public void J65_PlayOnceLocksBothHands_MaterialSwapped_DisabledStopsListening()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var box = Reacher(rig, new GameObject("Lid"), Off("Jack"));
        var rend = box.gameObject.AddComponent<MeshRenderer>();
        rend.sharedMaterials = new[] { Mat(""), Mat("") };
        box.changeMat = true;
        box.rend = rend;
        box.materialLayer = 1;
        box.mat = Mat("Open");
        box.playOnce = true;

        // Both hands are inside when the right hand pulls. playOnce then blocks the left hand's
        // pull as well.
        Scene.Reach(rig.right, box.transform.position);
        Scene.Reach(rig.left, box.transform.position);
        Pull(rig.right);
        Assert.Same(box.mat, rend.sharedMaterials[1]);
        Pull(rig.left);
        Assert.Single(box.sfx_AudioSource.Played);

        // hasPlayed is cleared by hand to lift the playOnce lock, so only the disabled state can
        // block the next pull.
        box.hasPlayed = false;
        box.enabled = false;
        Scene.Reach(rig.left, Vector3.zero);
        // The left hand leaves and re-enters while the component is disabled, and that pull must
        // not fire.
        Scene.Reach(rig.left, box.transform.position);
        Pull(rig.left);
        Assert.Single(box.sfx_AudioSource.Played);
        box.enabled = true;
        // After re-enabling, a pull with the left hand, which entered while the component was
        // disabled, is expected to fire.
        Pull(rig.left);
        Assert.Equal(2, box.sfx_AudioSource.Played.Count);
    }

    [Fact]
    public void J66_SnapZone_RunsActivateListForKeyObject_EjectsOtherObjects()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var zone = Scene.Make("ToyBoxSlot", new Vector3(0, 1, 2)).AddComponent<BabyVRTK_OnSnapEvent>();
        Scene.Trigger(zone.gameObject, 0.3f);
        var lamp = Off("Lamp");
        var key = Toy("Key", new Vector3(0, 1, 1));
        var sock = Toy("Sock", new Vector3(1, 1, 1));
        zone.keyObjs.Add(key.gameObject);
        zone.activateOther = true;
        zone.objsToActivate = new[] { lamp };

        // A released object that is not a key is not snapped or parented to the zone and stays
        // non-kinematic.
        Carry(rig.right, sock, zone.transform.position);
        Assert.Null(zone.GetCurrentSnappedObject());
        Assert.NotSame(zone.transform, sock.transform.parent);
        Assert.False(sock.isKinematic);
        Assert.False(lamp.activeSelf);

        // The key is snapped: it becomes a child of the zone, turns kinematic and runs the
        // activate list.
        Carry(rig.right, key, zone.transform.position);
        Assert.Same(key.gameObject, zone.GetCurrentSnappedObject());
        Assert.Same(zone.transform, key.transform.parent);
        Assert.True(key.isKinematic);
        Assert.True(lamp.activeSelf);
    }

    [Fact]
    public void J66_OnSnapEventPlayOnceRunsEffectsOnce_SnapDropEventRunsOnEverySnap()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var slot = Volume<BabyVRTK_OnSnapEvent>("Slot", 0.3f);
        var pad = Volume<BabyVRTK_SnapDropEvent>("Pad", 0.3f);
        pad.transform.position = new Vector3(1, 1.2f, 1);
        var key = Toy("Key", new Vector3(0, 1, 0.5f));
        var ball = Toy("Ball", new Vector3(1, 1, 0.5f));
        var glow = Off("Glow");
        var rend = slot.gameObject.AddComponent<MeshRenderer>();
        rend.sharedMaterials = new[] { Mat("") };
        slot.keyObjs.Add(key.gameObject);
        slot.playOnce = true;
        slot.isAudioEvent = slot.randomPitch = true;
        slot.sfx_AudioSource = slot.GetComponent<AudioSource>();
        slot.sfx_AudioClip = new AudioClip("click");
        // Each sound is expected to play with a random pitch within [1.2, 1.3].
        slot.minPitch = 1.2f;
        slot.maxPitch = 1.3f;
        slot.isAnimEvent = true;
        slot.anim = slot.GetComponent<Animator>();
        slot.animSpeed = 3;
        slot.animName = "Open";
        slot.isParticalEvent = true;
        slot.particles = new[] { null, glow };
        slot.changeMat = true;
        slot.rend = rend;
        slot.mat = Mat("Lit");
        pad.isAudioEvent = pad.isAnimEvent = pad.isParticalEvent = pad.deactivateOther = true;
        pad.sfx_AudioSource = pad.GetComponent<AudioSource>();
        pad.sfx_AudioClip = new AudioClip("boing");
        pad.anim = pad.GetComponent<Animator>();
        pad.animName = "Bounce";
        pad.particles = new[] { null, Off("Dust") };
        pad.objsToDeactivate = new[] { new GameObject("Sign") };

        Carry(rig.right, key, slot.transform.position);
        Assert.InRange(slot.sfx_AudioSource.pitch, 1.2f, 1.3f);
        Assert.Equal("Open", slot.anim.CurrentState);
        Assert.Equal(3, slot.anim.speed);
        Assert.True(glow.activeSelf);
        // materialLayer is left at its default, and the new material is expected in slot 0, the
        // only slot.
        Assert.Same(slot.mat, rend.sharedMaterials[0]);
        // Taking the key out and snapping it back re-snaps it, but playOnce keeps the sound at one
        // play.
        Carry(rig.right, key, slot.transform.position);
        Assert.Same(key.gameObject, slot.GetCurrentSnappedObject());
        Assert.Single(slot.sfx_AudioSource.Played);

        // The drop pad has no playOnce. Each of the two snaps of the ball adds one sound and one
        // animation play.
        for (int i = 1; i <= 2; i++)
        {
            Carry(rig.right, ball, pad.transform.position);
            Assert.Equal(i, pad.sfx_AudioSource.Played.Count);
            Assert.Equal(i, pad.anim.Played.Count);
        }
        Assert.True(pad.particles[1].activeSelf);
        Assert.False(pad.objsToDeactivate[0].activeSelf);
    }

    [Fact]
    public void J67_SnapAnim_SnapPlaysAssemblyAndHidesParts_GrabOutReverses()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var zone = Volume<BabyVRTK_OnSnapAnim>("WheelMount", 0.3f);
        zone.anim = zone.GetComponent<Animator>();
        zone.animClip = new AnimationClip { name = "Wheel_On" };
        zone.unSnapAnimClip = new AnimationClip { name = "Wheel_Off" };
        zone.audioSource = zone.GetComponent<AudioSource>();
        zone.OnSnapClip = new AudioClip("clunk");
        zone.minPitch = 0.9f;
        zone.maxPitch = 1.1f;
        zone.snapObj = Scene.Make("GhostWheel", Vector3.zero, typeof(MeshRenderer));
        zone.snapObjRend = zone.snapObj.GetComponent<MeshRenderer>();
        zone.otherSnap = new GameObject("SpareMount");
        var wheels = new[] { Toy("Wheel1", new Vector3(0, 1, 0.5f)), Toy("Wheel2", new Vector3(0.5f, 1, 0.5f)) };

        foreach (var w in wheels)
        {
            // Snapping a wheel plays the Wheel_On clip, hides the ghost wheel and switches off the
            // spare mount.
            Carry(rig.right, w, zone.transform.position);
            Assert.Same(w.gameObject, zone.GetCurrentSnappedObject());
            Assert.Equal("Wheel_On", zone.anim.CurrentState);
            Assert.False(zone.snapObjRend.enabled || zone.otherSnap.activeSelf);
            Assert.True(zone.audioSource.isPlaying);
            Assert.InRange(zone.audioSource.pitch, 0.9f, 1.1f);

            // Pulling the wheel out plays Wheel_Off and shows the ghost and the spare mount again.
            // Each wheel gets one clunk, two in total.
            Carry(rig.right, w, new Vector3(1, 1, 0.5f));
            Assert.Equal("Wheel_Off", zone.anim.CurrentState);
            Assert.True(zone.snapObjRend.enabled && zone.otherSnap.activeSelf);
        }
        Assert.Equal(2, zone.audioSource.Played.Count);
        Assert.Empty(Host.Log);
    }

    [Fact]
    public void J67_ActivateOtherOnlyForItsPart_UnsnapAlwaysRestores_InactiveHidesHighlightAndModel()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var slot = Volume<BabyVRTK_OnSnapActivateOther>("Slot", 0.3f);
        var part = Toy("Part", new Vector3(0, 1, 0.5f));
        var block = Toy("Block", new Vector3(0.5f, 1, 0.5f));
        slot.snapObj = part.gameObject;
        // The renderer to hide is on the part itself, so snapping the right part hides that part's
        // own mesh.
        slot.snapObjRend = part.gameObject.AddComponent<MeshRenderer>();
        slot.activeObj = Off("Built");
        slot.achievment = Off("Achievement");
        var rest = Volume<BabyVRTK_OnSnapInactive>("Rest", 0.3f);
        rest.transform.position = new Vector3(1, 1.2f, 1);
        rest.inactiveObj = new GameObject("Outline").AddComponent<SkinnedMeshRenderer>();

        // A block that is not the expected part snaps without activating the built object.
        Carry(rig.right, block, slot.transform.position);
        Assert.False(slot.activeObj.activeSelf);
        Carry(rig.right, block, new Vector3(0.5f, 1, 0.5f));
        Carry(rig.right, part, slot.transform.position);
        Assert.False(slot.snapObjRend.enabled);
        Assert.True(slot.activeObj.activeSelf && slot.achievment.activeSelf);
        Carry(rig.right, part, new Vector3(0, 1, 0.5f));
        Assert.True(slot.snapObjRend.enabled);
        Assert.False(slot.activeObj.activeSelf);
        // Unsnapping the part hides the built object again but leaves the achievement on.
        Assert.True(slot.achievment.activeSelf);

        block.touchHighlightColor = Color.white;
        // The inactive zone clears the snapped block's touch highlight to transparent black and
        // hides the outline. The original white returns when the block is taken out.
        Carry(rig.right, block, rest.transform.position);
        Assert.Equal(new Color(0, 0, 0, 0), block.touchHighlightColor);
        Assert.False(rest.inactiveObj.enabled);
        Carry(rig.right, block, new Vector3(0.5f, 1, 0.5f));
        Assert.Equal(Color.white, block.touchHighlightColor);
        Assert.True(rest.inactiveObj.enabled);
    }

    [Fact]
    public void J68_Wearables_AchievementsSoundEquippables_HelmetEjectsGlasses()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var eyes = Volume<BabyVRTK_WareableSnapDropZone>("Eyes", 0.2f);
        var head = Volume<BabyVRTK_WareableSnapDropZone>("Head", 0.2f);
        head.transform.position = new Vector3(0, 1.6f, 1);
        var glasses = Toy("Glasses", new Vector3(0, 1, 0.5f));
        var helmet = Toy("Helmet", new Vector3(0.5f, 1, 0.5f));
        var tint = Off("Tint");
        var toggle = new GameObject("Frame").AddComponent<EquipToggle>();
        toggle.toggleObjects = new[] { tint };
        toggle.transform.SetParent(glasses.transform);
        eyes.achivementObj1 = glasses.gameObject;
        eyes.achievment1 = Off("Cool");
        eyes.audioObject = glasses.gameObject;
        eyes.sfx_AudioSource = eyes.GetComponent<AudioSource>();
        eyes.sfx_AudioClip = new AudioClip("ding");
        head.achivementObj2 = helmet.gameObject;
        head.achievment2 = Off("Safe");
        // Snapping the helmet on the head is set up to force whatever is in the eyes zone out of
        // it.
        head.forceUnsapOther = helmet.gameObject;
        head.otherSnap = eyes;
        head.audioObject = helmet.gameObject;
        helmet.touchHighlightColor = Color.white;

        // With nothing in the eyes zone, the helmet only sets its achievement and clears its
        // highlight.
        Carry(rig.right, helmet, head.transform.position);
        Assert.True(head.achievment2.activeSelf);
        Assert.Equal(new Color(0, 0, 0, 0), helmet.touchHighlightColor);
        Carry(rig.right, helmet, new Vector3(0.5f, 1, 0.5f));
        Assert.Equal(255, helmet.touchHighlightColor.a);

        Carry(rig.right, glasses, eyes.transform.position);
        // The EquipToggle child of the glasses switches the tint on when they are worn.
        Assert.True(eyes.achievment1.activeSelf && tint.activeSelf);
        Assert.True(eyes.sfx_AudioSource.isPlaying);
        Carry(rig.right, helmet, head.transform.position);
        Assert.Null(eyes.GetCurrentSnappedObject());
        // The ejected glasses lose their tint and stop the eyes zone's sound, and their highlight
        // colour is reset to the value checked next.
        Assert.False(tint.activeSelf || eyes.sfx_AudioSource.isPlaying);
        Assert.Equal(0.922f, glasses.touchHighlightColor.r);
        Assert.Empty(Host.Log);
    }

    [Fact]
    public void J69_BlockSorter_SixRightBlocksPlayBoxAnimation_WrongBlockEjected()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var box = Scene.Make("SorterBox", Vector3.zero, typeof(Animator)).AddComponent<BlockBoxManager>();
        box.anim = box.GetComponent<Animator>();
        box.animName = "Box_Open";
        box.timerLength = 5;
        box.objsToActivate = new[] { Off("Prize") };
        box.objsToDeactivate = new[] { new GameObject("Lid") };
        var holes = new BabyVRTK_OnSnapBlockTurnIn[6];
        var blocks = new VRTK_InteractableObject[6];
        for (int i = 0; i < 6; i++)
        {
            blocks[i] = Toy("Block" + i, new Vector3(i * 0.3f, 1, 0.5f));
            blocks[i].gameObject.AddComponent<MeshRenderer>();
            // Each hole is placed 0.7 further along z than its block and accepts only the block
            // with the same index.
            var h = holes[i] = Scene.Make("Hole" + i, new Vector3(i * 0.3f, 1, 1.2f), typeof(AudioSource)).AddComponent<BabyVRTK_OnSnapBlockTurnIn>();
            Scene.Trigger(h.gameObject, 0.1f);
            h.turnInBlock = blocks[i].gameObject;
            h.orgBlockRend = blocks[i].GetComponent<MeshRenderer>();
            h.orgBlockRB = blocks[i].GetComponent<Rigidbody>();
            h.animObj = Off("Drop" + i);
            h.blockCounter = box;
            h.sfxSource = h.GetComponent<AudioSource>();
            h.sfxClip = new AudioClip("plop");
        }

        // Block 1 dropped into hole 0 is refused. It stays visible, grabbable and uncounted.
        Carry(rig.right, blocks[1], holes[0].transform.position);
        Assert.Null(holes[0].GetCurrentSnappedObject());
        Assert.True(blocks[1].isGrabbable && blocks[1].GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0, box.blocksCollected);
        // The refused block is carried back to its own starting spot before the correct turn-ins.
        Carry(rig.right, blocks[1], new Vector3(0.3f, 1, 0.5f));
        for (int i = 0; i < 6; i++)
        {
            Carry(rig.right, blocks[i], holes[i].transform.position);
            // An accepted block is hidden, cannot be grabbed, turns kinematic with a trigger
            // collider and is left without a parent. The hole shows its drop object and plays its
            // sound.
            Assert.False(blocks[i].GetComponent<MeshRenderer>().enabled || blocks[i].isGrabbable);
            Assert.True(blocks[i].isKinematic && blocks[i].GetComponent<Collider>().isTrigger);
            Assert.Null(blocks[i].transform.parent);
            Assert.True(holes[i].animObj.activeSelf && holes[i].sfxSource.isPlaying);
        }
        Assert.Equal(6, box.blocksCollected);
        // The box animation does not start at the sixth block. It is expected within the next half
        // second, together with the prize shown and the lid hidden.
        Assert.Null(box.anim.CurrentState);
        Host.Run(0.5f);
        Assert.Equal(new[] { "Box_Open" }, box.anim.Played);
        Assert.True(box.objsToActivate[0].activeSelf);
        Assert.False(box.objsToDeactivate[0].activeSelf);
    }
}
