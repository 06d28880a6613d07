/*
 * Runs xUnit play-mode scenarios for toys that are ridden, thrown and launched, using a simulated
 * VR rig. Each test first calls Host.Clear. It then builds objects with the static helpers, moves
 * the rig's hands and presses their buttons through Scene, advances time with Host.Frame or
 * Host.Run, and asserts on transforms, physics flags, played clips and animator states. Off,
 * MakeArrow, Sucker and Course create objects inactive and fill private fields by reflection
 * through Scene.Set, so the test has to activate them, or their parent, before they act. Parts
 * builds the static BabyParts set that the bow and astronaut tests inspect, and the waypoint tests
 * read manager events in firing order through the closure that Listen returns.
 */
using System.Collections.Generic;
using System.Linq;
using Dreamteck.Splines;
using MelvoLor.Interactables;
using MelvoLor.Interactables.Equipment.Bow;
using MelvoLor.OrderedWaypointSystem;
using MelvoLor.OrderedWaypointSystem.ManagerModules;
using MelvoLor.OrderedWaypointSystem.ManagerModules.Timers;
using MelvoLor.OrderedWaypointSystem.ManagerModules.VRTK;
using MelvoLor.OrderedWaypointSystem.Waypoints;
using MelvoLor.Utilities;
using MelvoLor.Utilities.Animations;
using UnityEngine;
using UnityEngine.Events;
using VRTK;
using VRTK.Examples;
using Xunit;
using Activator = MelvoLor.OrderedWaypointSystem.ManagerModules.VRTK.OrderedWaypointInteractableActivation.InteractableActivator;

public class RideAndLaunchTests
{
    /// <summary>
    /// Button aliases passed to Scene.Press. Grip grabs and releases toys; Trig draws the bow,
    /// pulls the nerf gun trigger and uses the horn.
    /// </summary>
    const VRTK_ControllerEvents.ButtonAlias Grip = VRTK_ControllerEvents.ButtonAlias.GripPress, Trig = VRTK_ControllerEvents.ButtonAlias.TriggerPress;

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    /// <summary>
    /// Moves the hand onto the item's position and then presses grip. There is no frame in between,
    /// so the grab happens at once without advancing time.
    /// </summary>
    static void Grab(GameObject hand, Component item)
    {
        Scene.Reach(hand, item.transform.position);
        Scene.Press(hand, Grip);
    }

    /// <summary>
    /// Moves the hand to the target, lets one frame run with the item held there, and only then
    /// releases grip. Callers that need the item to land somewhere in particular, such as the car
    /// start zone or the cannon mouth, rely on this order.
    /// </summary>
    static void Drop(GameObject hand, Vector3 at)
    {
        Scene.Reach(hand, at);
        Host.Frame();
        Scene.Press(hand, Grip, false);
    }

    /// <summary>
    /// Builds an active grabbable toy with a 0.2 m box collider and a rigidbody. Passing
    /// resting=true makes it kinematic, so it stays where it was placed until grabbed; with the
    /// default false it falls under physics.
    /// </summary>
    static T Toy<T>(string name, Vector3 at, bool resting = false) where T : VRTK_InteractableObject
    {
        var toy = Scene.Make(name, at, typeof(BoxCollider), typeof(Rigidbody), typeof(T)).GetComponent<T>();
        toy.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        toy.isKinematic = resting;
        toy.isGrabbable = true;
        return toy;
    }

    /// <summary>
    /// Places a box collider with the given tag. With trigger=true other bodies pass through it and
    /// only raise trigger events. J39 uses this for its "Floor"-tagged floor.
    /// </summary>
    static GameObject Box(string name, Vector3 at, Vector3 size, string tag = "Untagged", bool trigger = false)
    {
        var box = Scene.Make(name, at, typeof(BoxCollider));
        box.tag = tag;
        box.GetComponent<BoxCollider>().size = size;
        box.GetComponent<BoxCollider>().isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The child is created at the parent's world position plus the offset and then reparented. The
    /// offset is therefore a world-space displacement, and it also equals the local position only
    /// while the parent has no rotation or scale.
    /// </summary>
    static Transform Child(Component parent, string name, Vector3 offset, params System.Type[] components)
    {
        var child = Scene.Make(name, parent.transform.position + offset, components).transform;
        child.SetParent(parent.transform);
        return child;
    }

    /// <summary>An object as the scene file loads it: its components get their fields before Awake.</summary>
    static GameObject Off(string name, Vector3 at, params System.Type[] components)
    {
        // The object is made inactive before any component is added. Its components stay dormant
        // until the caller, or an ancestor, calls SetActive(true), which gives the test a window
        // to fill their fields with Scene.Set.
        var go = Scene.Make(name, at);
        go.SetActive(false);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Applies each (field, value) pair in order through Scene.Set, which lets a test fill private
    /// serialized fields by name in one call.
    /// </summary>
    static void SetAll(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Scene.Set(target, field, value);
    }

    /// <summary>
    /// Creates a moving body through Scene.Body and shrinks its collider to 0.1 m. The darts in J42
    /// and J43 rely on the "Projectile" tag set here.
    /// </summary>
    static Rigidbody Flyer(string name, Vector3 at, Vector3 velocity, string tag = "Untagged")
    {
        var body = Scene.Body(name, at, velocity);
        body.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        body.tag = tag;
        return body;
    }

    /// <summary>
    /// Appends one world-space point per argument at index pointCount, so the points keep the order
    /// they are given in. For example, (0,1,1), (0,1,6), (5,1,6) gives a track that runs forward
    /// and then turns right.
    /// </summary>
    static SplineComputer Track(string name, params Vector3[] points)
    {
        var track = Scene.Make(name, Vector3.zero, typeof(SplineComputer)).GetComponent<SplineComputer>();
        foreach (Vector3 p in points)
        {
            var point = new SplinePoint();
            point.SetPosition(p);
            track.SetPoint(track.pointCount, point, SplineComputer.Space.World);
        }
        return track;
    }

    /// <summary>
    /// The six components are added to one inactive "Body" object and stored by reflection into the
    /// private fields of a fresh BabyParts. The tests then read them back through BabyParts' static
    /// properties, such as LeftHandModule and StandComponent.
    /// </summary>
    static void Parts()
    {
        var body = Off("Body", Vector3.zero);
        var parts = new GameObject("BabyParts", typeof(BabyParts)).GetComponent<BabyParts>();
        foreach (var (field, type) in new[] { ("_StandComponent", typeof(StandUp)), ("_DashBackComponent", typeof(DashBack)), ("_LeftHandTurn", typeof(BabyVRTK_TurnAction)),
            ("_RightHandTurn", typeof(BabyVRTK_TurnAction)), ("_LeftHandModule", typeof(HandModule)), ("_RightHandModule", typeof(HandModule)) })
            Scene.Set(parts, field, body.AddComponent(type));
        // Only the left HandModule is flagged; the right one keeps its default for isLeftHand.
        // This has to run after the loop, because the loop is what assigns the module that the
        // property returns.
        Scene.Set(BabyParts.LeftHandModule, "isLeftHand", true);
    }

    /// <summary>
    /// The course sits under an inactive "Arena", so the manager and its rings stay dormant until
    /// the test activates course.transform.parent. The manager is at the origin, so each ring
    /// offset is also its world position.
    /// </summary>
    static OrderedWaypointManager Course(GameObject flyer, params Vector3[] rings)
    {
        var course = new GameObject("Course");
        course.transform.SetParent(Off("Arena", Vector3.zero).transform);
        var manager = course.AddComponent<OrderedWaypointManager>();
        // Only the listed flyer counts for waypoint progress. Other bodies, such as the "Bird" in
        // J47, can cross rings without advancing the sequence.
        manager.validObjects = new List<GameObject> { flyer };
        // Child adds only a RingWaypoint, yet a SphereCollider is read from the ring, and it is
        // set as a trigger so flyers pass through the ring instead of bouncing off.
        foreach (Vector3 at in rings) Child(manager, "Ring", at, typeof(RingWaypoint)).GetComponent<SphereCollider>().isTrigger = true;
        return manager;
    }

    /// <summary>
    /// Subscribes to all seven manager events and records a short word for each one as it fires.
    /// Each call to the returned function joins the whole history so far, for example "next start
    /// reached success end reset".
    /// </summary>
    static System.Func<string> Listen(OrderedWaypointManager m)
    {
        var log = new List<string>();
        m.SequenceStarted += () => log.Add("start");
        m.WaypointStarted += () => log.Add("next");
        m.WaypointReached += () => log.Add("reached");
        m.Success += () => log.Add("success");
        m.Failure += () => log.Add("fail");
        m.SequenceEnded += () => log.Add("end");
        m.SequenceReset += () => log.Add("reset");
        return () => string.Join(" ", log);
    }

    /// <summary>
    /// Builds an arrow whose sphere collider (radius 0.05 m) is the head at the object's origin,
    /// with a "Shaft" box child 0.2 m behind it. The object is inactive, so Bow or the test must
    /// activate it. J44's rule test grabs the shaft child and not the head.
    /// </summary>
    static Arrow MakeArrow(string name, Vector3 at)
    {
        var go = Off(name, at, typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(VRTK_InteractableObject), typeof(Arrow));
        go.GetComponent<SphereCollider>().radius = 0.05f;
        go.GetComponent<VRTK_InteractableObject>().isGrabbable = true;
        Child(go.transform, "Shaft", V(0, 0, -0.2f), typeof(BoxCollider)).GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        var sound = go.GetComponent<AudioSource>();
        sound.playOnAwake = false;
        // The suction clip is not played on wake, so AudioSource.Played only grows when Arrow
        // plays it. J44 expects one entry per stuck arrow and a second entry after the arrow is
        // regrabbed.
        sound.clip = new AudioClip("suction");
        SetAll(go.GetComponent<Arrow>(), ("head", go.transform), ("headCollider", go.GetComponent<SphereCollider>()), ("suctionSound", sound));
        return go.GetComponent<Arrow>();
    }

    /// <summary>
    /// Builds an inactive suction toy with a solid 0.2 m box, a 0.1 m trigger sphere, a "Ray" child
    /// 0.1 m above it, a "Visual" child and an "Anchor" 0.1 m below it. tilt rotates the ray away
    /// from straight down, and maxAngle caps how far a surface may be from that ray and still be
    /// stuck to.
    /// </summary>
    static StickToSurface Sucker(Vector3 at, float tilt = 0, float maxAngle = 60)
    {
        var go = Off("Sucker", at, typeof(BoxCollider), typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(VRTK_InteractableObject), typeof(StickToSurface));
        var sucker = go.GetComponent<StickToSurface>();
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        var trigger = go.GetComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.1f;
        go.GetComponent<VRTK_InteractableObject>().isGrabbable = true;
        var ray = Child(sucker, "Ray", Vector3.up * 0.1f);
        // Euler(90 - tilt, 0, 0) turns the ray's forward axis about X. tilt 0 gives 90°, which
        // points forward at -Y (straight down). tilt 45 points down and forward at 45°. tilt 90
        // gives 0°, which points along +Z, toward a wall ahead.
        ray.rotation = Quaternion.Euler(90 - tilt, 0, 0);
        sucker.canStick = true;
        SetAll(sucker, ("visual", Child(sucker, "Visual", Vector3.zero)), ("trigger", trigger), ("source", go.GetComponent<AudioSource>()), ("popSound", new AudioClip("pop")));
        // These values go into the nested defaultState object, not into the StickToSurface itself.
        // A minimum stick speed of 0.05 and a maximum angle of 60 are the baseline that the J45
        // theory rows change one at a time.
        SetAll(sucker.defaultState, ("minimumStickSpeed", 0.05f), ("raycast", ray), ("stickAnchor", Child(sucker, "Anchor", Vector3.down * 0.1f)), ("maxStickAngle", maxAngle));
        return sucker;
    }

    /// <summary>
    /// The top is tilted 30° and dropped from 1.2 m. The loop waits until the rigidbody constraints
    /// change from None, or until time reaches 2 s, which marks the landing. The top must then lie
    /// within 0.2 m of the floor, with rotation about X and Y frozen and its orientation within
    /// 0.1° of the expected upright one. It is 70–80° off after one more second, and after four
    /// more the constraints are released again.
    /// </summary>
    [Fact]
    public void J39_TiltedTopLandingOnTheFloor_SpinsUpright_ThenTopples()
    {
        Host.Clear();
        var (_, _, right) = Scene.Rig();
        var top = Toy<BabyVRTK_Top>("Top", V(0, 1, 1));
        var rb = top.GetComponent<Rigidbody>();
        var spinner = Child(top, "Spinner", Vector3.zero);
        top.transform.rotation = Quaternion.Euler(-30, 0, 0);
        Box("Table", V(0, 0.6f, 1), Vector3.one * 0.3f, trigger: true);
        Box("Floor", Vector3.zero, V(4, 0.1f, 4), "Floor", true);

        Grab(right, top);
        Drop(right, V(0, 1.2f, 1));
        while (rb.constraints == RigidbodyConstraints.None && Time.time < 2) Host.Frame();
        Assert.InRange(top.transform.position.y, 0f, 0.2f);
        Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY, rb.constraints);
        Quaternion upright = Quaternion.Euler(-90, -90, 90);
        Assert.InRange(Quaternion.Angle(upright, top.transform.rotation), 0f, 0.1f);
        Host.Run(1f);
        Assert.InRange(Quaternion.Angle(upright, top.transform.rotation), 70f, 80f);
        Host.Run(4f);
        Assert.Equal(RigidbodyConstraints.None, rb.constraints);
        // The dot product of a quaternion with itself is its squared length, so matching 1 to four
        // decimals checks that the final rotation is still normalized after the spin.
        Assert.Equal(1f, Quaternion.Dot(top.transform.rotation, top.transform.rotation), 4);
        // The "Spinner" child keeps no offset rotation of its own, so its world rotation must
        // still match the top's within 0.01°.
        Assert.InRange(Quaternion.Angle(top.transform.rotation, spinner.rotation), 0f, 0.01f);
    }

    /// <summary>
    /// The track starts inside the 0.4 m start zone at (0,1,1). The first car (speed 1) and the
    /// second car (speed 2) start resting beside it with auto-follow off, and placing a car in the
    /// zone is what attaches it to the track. The achievement object is expected to appear only
    /// after both assigned cars have been placed.
    /// </summary>
    [Fact]
    public void J40_CarsOnTheStartZone_FollowTheTrack_TheOneBehindSlowsDown()
    {
        Host.Clear();
        var (_, _, right) = Scene.Rig();
        var track = Track("Spline", V(0, 1, 1), V(0, 1, 6), V(5, 1, 6));
        var zone = Scene.Make("CarStart", V(0, 1, 1), typeof(CarSnapDrop)).GetComponent<CarSnapDrop>();
        Scene.Trigger(zone.gameObject, 0.4f);
        SplineFollower Car(string name, float x, float speed)
        {
            var car = Toy<BabyVRTK_CarGrab>(name, V(x, 1, 0.4f), true).gameObject.AddComponent<SplineFollower>();
            car.autoFollow = false;
            car.followSpeed = speed;
            return car;
        }
        var first = Car("RaceCar", 1, 1);
        var second = Car("Delorean", 2, 2);
        zone.achivementObj1 = second.gameObject;
        (zone.achievment1 = new GameObject("Achievement")).SetActive(false);
        zone.achivementObj2 = first.gameObject;
        // After each drop the hand moves off to (2,1.5,0). This keeps the just-placed car out of
        // reach, and with it out of the zone, before the next step.
        void PutOnStart(SplineFollower car)
        {
            Grab(right, car);
            Drop(right, zone.transform.position);
            Scene.Reach(right, V(2, 1.5f, 0));
        }

        PutOnStart(first);
        Assert.Same(track, first.computer);
        Assert.False(zone.achievment1.activeSelf);
        Host.Run(1f);
        // The car starts at z = 1 and moves at 1 m/s for 1 s, so it should be at about z = 2. The
        // 0.05 m tolerance allows for frame timing.
        Assert.InRange(first.transform.position.z, 2f, 2.05f);
        PutOnStart(second);
        Assert.True(second.autoFollow && zone.achievment1.activeSelf);
        float slowest = second.followSpeed;
        // Over 150 frames the faster second car must never pass the first (its clampedPercent
        // stays lower). Its lowest recorded followSpeed must be 0.95 to three decimals, while the
        // first car keeps its speed of 1.
        for (int i = 0; i < 150; i++)
        {
            Host.Frame();
            slowest = Mathf.Min(slowest, second.followSpeed);
            Assert.True(second.clampedPercent < first.clampedPercent);
        }
        Assert.Equal(0.95f, slowest, 3);
        Assert.Equal(1f, first.followSpeed);
    }

    /// <summary>
    /// All three cars start at the origin, inside the 1 m ramp trigger and at the start of the
    /// default "Spline", which runs along +Z. Within 0.2 s the motorcycle plays "wheelie", and by
    /// 0.4 s it is back to "normal". By then the DeLorean's fire effect has played and the truck
    /// has switched to the "TruckSpline" running along +X and played its crash clip once. After 3 s
    /// in total, the truck has stopped following, its physics are live, the cab is hidden and the
    /// wreck is shown.
    /// </summary>
    [Fact]
    public void J40_Rules_TruckCrashesOff_MotorcycleWheelies_DeloreanFiresTheRamp()
    {
        Host.Clear();
        Track("Spline", Vector3.zero, Vector3.forward * 10);
        var crash = Track("TruckSpline", Vector3.zero, Vector3.right * 10);
        var ramp = new GameObject("Ramp", typeof(SplineSnapDrop)).GetComponent<SplineSnapDrop>();
        ramp.snapOnTrigger = true;
        Scene.Trigger(ramp.gameObject, 1);
        BabyVRTK_CarGrab Car(string name, System.Type follower)
        {
            var car = Toy<BabyVRTK_CarGrab>(name, Vector3.zero, true);
            var ride = (SplineFollower)car.gameObject.AddComponent(follower);
            ride.autoFollow = false;
            ride.followSpeed = 2;
            return car;
        }
        var truck = Car("Truck", typeof(SplineFollower));
        truck.truck = true;
        truck.sfx_audioSource = truck.gameObject.AddComponent<AudioSource>();
        truck.sfx_truckCrash = new AudioClip("crash");
        var wreck = Child(truck, "Wreck", Vector3.up).gameObject;
        wreck.SetActive(false);
        var cab = Child(truck, "Cab", Vector3.zero).gameObject;
        var ride = truck.GetComponent<SplineFollower>();
        var bike = Car("Motorcycle", typeof(SplineFollower));
        bike.motorcycle = true;
        bike.anim = bike.gameObject.AddComponent<Animator>();
        var delorean = Car("Delorean", typeof(DeloreanSplineFollower)).GetComponent<DeloreanSplineFollower>();
        delorean.fireEffect = Child(delorean, "RampFire", Vector3.up, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // The play count is captured before time advances, so the later check only counts plays
        // caused by the ramp during the run.
        int fires = delorean.fireEffect.PlayCount;

        Host.Run(0.2f);
        Assert.Equal("wheelie", bike.anim.CurrentState);
        Host.Run(0.2f);
        Assert.Equal("normal", bike.anim.CurrentState);
        Assert.True(delorean.fireEffect.PlayCount > fires);
        Assert.Same(crash, ride.computer);
        Assert.Equal(new[] { truck.sfx_truckCrash }, truck.sfx_audioSource.Played);
        Host.Run(2.6f);
        Assert.False(ride.autoFollow || truck.isKinematic || cab.activeSelf);
        Assert.True(wreck.activeSelf);
    }

    /// <summary>
    /// Dragging the grabbed "Wand" from z = 1 to z = 5 replaces its old path with a new
    /// SplineComputer instance that the bubble follows. The test expects points at z 1, 1, 3 and 5
    /// and two path balls. On release the wand is parented to the bubble and carried about 1–1.3 m
    /// forward in 1 s. Regrabbing clears the balls and leaves the bubble's path at two points.
    /// </summary>
    [Fact]
    public void J41_DraggedHandle_DrawsAPathWithBalls_TheBubbleRidesIt()
    {
        Host.Clear();
        var (_, left, right) = Scene.Rig();
        var bubble = new GameObject("Bubble", typeof(SplineFollower)).GetComponent<SplineFollower>();
        AutoSpline Handle(string name, float x, GameObject spline)
        {
            var h = Toy<AutoSpline>(name, V(x, 1, 1), true);
            h.follower = bubble.gameObject;
            h.spline = spline;
            h.splinePrefab = new GameObject("Path", typeof(SplineComputer));
            h.pathBallPrefab = Scene.Make("Ball", Vector3.down);
            return h;
        }
        var oldPath = new GameObject("OldPath", typeof(SplineComputer));
        var wand = Handle("Wand", 0, oldPath);
        // This handle's spline object has no SplineComputer. Grabbing it must not add a second
        // "Path(Clone)", as the final count checks.
        var broken = Handle("BrokenWand", -1, new GameObject("NoPath"));
        int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

        Grab(right, wand);
        for (int z = 2; z <= 5; z++) Scene.Reach(right, V(0, 1, z));
        var path = wand.spline.GetComponent<SplineComputer>();
        // Assert.False on a UnityEngine.Object uses Unity's overloaded bool conversion, so this
        // passes once the old path has been destroyed, even though the C# reference is still set.
        Assert.False(oldPath);
        Assert.Same(path, bubble.computer);
        Assert.Equal(new[] { 1f, 1, 3, 5 }, Enumerable.Range(0, path.pointCount).Select(i => path.GetPoint(i).position.z));
        Assert.Equal(2, Count("Ball(Clone)"));
        Scene.Press(right, Grip, false);
        Assert.Same(bubble.transform, wand.transform.parent);
        Host.Run(1f);
        Assert.InRange(wand.transform.position.z, 2f, 2.3f);

        Grab(right, wand);
        Host.Frame();
        Assert.Equal(0, Count("Ball(Clone)"));
        Assert.Equal(2, bubble.computer.pointCount);
        Grab(left, broken);
        Host.Frame();
        Assert.Equal(1, Count("Path(Clone)"));
    }

    /// <summary>
    /// The nerf gun has a 0.5 s cooldown and a two-dart pool parked away from it. The empty clip,
    /// toggle and particle arrays keep those steps from having anything to play.
    /// </summary>
    [Fact]
    public void J42_NerfGun_IgnoresTheFirstPull_ThenFiresPooledDartsPerCooldown()
    {
        Host.Clear();
        var (_, _, right) = Scene.Rig();
        var gun = Toy<BabyVRTK_NerfGun>("NerfGun", V(0, 1, 1), true);
        gun.anim = gun.gameObject.AddComponent<Animator>();
        gun.audioSource = gun.gameObject.AddComponent<AudioSource>();
        gun.isUsable = true;
        gun.grabClips = gun.dropClips = new AudioClip[0];
        gun.usingToggle = new GameObject[0];
        gun.useParticles = new ParticleSystem[0];
        gun.fireClip = new AudioClip("fire");
        gun.coolDown = 0.5f;
        gun.launchPoint = Child(gun, "Muzzle", V(0, 0, 0.2f));
        gun.bullet = new[] { Flyer("Dart0", V(-1, 0, 5), Vector3.zero, "Projectile"), Flyer("Dart1", V(-2, 0, 5), Vector3.zero, "Projectile") };
        // One pull is a full trigger press followed by a release, with no frame in between.
        void Pull()
        {
            Scene.Press(right, Trig);
            Scene.Press(right, Trig, false);
        }

        Grab(right, gun);
        Pull();
        // The first pull after the grab plays no animation at all, as the test name says it is
        // ignored.
        Assert.Empty(gun.anim.Played);
        Pull();
        Assert.Equal("NerfFireAnim", gun.anim.CurrentState);
        Assert.Single(VRTK_ControllerHaptics.Pulses);
        Assert.Equal(gun.launchPoint.position, gun.bullet[0].position);
        Host.Frame();
        // A dart is moved to the muzzle at the pull and only gets its velocity on the next frame:
        // 20 m/s along +Z.
        Assert.Equal(20f, gun.bullet[0].velocity.z, 3);
        // This third pull comes with no time passing since the second, which is inside the 0.5 s
        // cooldown, so Dart1 must stay at its parked spot (-2,0,5).
        Pull();
        Assert.Equal(V(-2, 0, 5), gun.bullet[1].position);
        // After the full cooldown a pull takes the next pooled dart, Dart1. Two fire clips in
        // total confirm that the blocked pull made no sound.
        Host.Run(0.5f);
        Pull();
        Assert.Equal(gun.launchPoint.position, gun.bullet[1].position);
        Assert.Equal(new[] { gun.fireClip, gun.fireClip }, gun.audioSource.Played);
    }

    /// <summary>
    /// Two balloons float at z = 3. Each has a balloon mesh and a target mesh with 0.2 m triggers
    /// and a Hit component. The first wave's spawn spot is (1,2,6), made of Wave0 at (0,2,6) plus a
    /// child one metre to the right, and the second wave's spot is (4,2,6).
    /// </summary>
    [Fact]
    public void J43_Darts_StartTheWaveAndPopBalloons_TheNextWaveRespawns()
    {
        Host.Clear();
        var range = new GameObject("Range", typeof(TargetManager)).GetComponent<TargetManager>();
        var wave0 = Scene.Make("Wave0", V(0, 2, 6)).transform;
        var spot = Child(wave0, "Spot", Vector3.right);
        var wave1 = Scene.Make("Wave1", V(3, 2, 6)).transform;
        Child(wave1, "Spot1", Vector3.right);
        range.spawnPointParents = new[] { wave0, wave1 };
        Target_Balloon Balloon(string name, float x, bool first)
        {
            var b = Scene.Make(name, V(x, 1, 3), typeof(Rigidbody), typeof(Target_Balloon)).GetComponent<Target_Balloon>();
            b.balloonPhysics = b.GetComponent<Rigidbody>();
            b.balloonPhysics.useGravity = false;
            GameObject Part(string part, float y) => Child(b, part, Vector3.up * y).gameObject;
            b.balloonMesh = Part("Balloon", 0.4f);
            b.stringMesh = Part("String", 0.2f);
            b.targetMesh = Part("Target", 0);
            (b.balloonFX = Part("Pop", 0.4f)).SetActive(false);
            (b.targetFX = Part("Burst", 0)).SetActive(false);
            foreach (var mesh in new[] { b.balloonMesh, b.targetMesh })
            {
                Scene.Trigger(mesh, 0.2f);
                var hit = mesh.AddComponent<Hit>();
                hit.targetBalloon = b;
                hit.targetManager = range;
                // Only A's target mesh is marked as the first target, and the test expects a dart
                // hitting it to start the wave.
                hit.firstTarget = first && mesh == b.targetMesh;
                // Only target meshes get the nested private HitType set to the member with
                // underlying value 1. Balloon meshes keep the enum's default value.
                if (mesh == b.targetMesh) Scene.Set(hit, "choice", System.Enum.ToObject(typeof(Hit).GetNestedType("HitType", System.Reflection.BindingFlags.NonPublic), 1));
            }
            return b;
        }
        var a = Balloon("A", 0, true);
        var b2 = Balloon("B", 2, false);
        range.targetBalloons = new[] { a, b2 };
        Vector2 Spot(Target_Balloon b) => new Vector2(b.transform.position.x, b.transform.position.z);

        // The "Block" moves at 10 m/s along +Z toward B's balloon, at about the same height, but
        // it is not tagged "Projectile", and B's balloon must still be shown afterwards.
        Scene.Body("Block", V(2, 1.4f, 2), V(0, 0, 10));
        Host.Run(0.3f);
        Assert.True(b2.balloonMesh.activeSelf);
        // A dart at x = 0 hits A's first-target mesh. A then keeps its target, gets an upForce of
        // 1 and is moved to the first wave's spot, whose x and z are (1,6).
        Flyer("Dart0", V(0, 1, 2), V(0, 0, 10), "Projectile");
        Host.Run(0.2f);
        Assert.True(a.targetMesh.activeSelf);
        Assert.Equal(1f, a.upForce);
        Assert.Equal(new Vector2(1, 6), Spot(a));
        // Each dart starts 0.5 m in front of the balloon's current position, moving at 10 m/s, so
        // it reaches the balloon within the 0.2 s that follows.
        Flyer("Dart1", a.balloonMesh.transform.position - Vector3.forward * 0.5f, V(0, 0, 10), "Projectile");
        Host.Run(0.2f);
        Assert.True(a.balloonFX.activeSelf && !a.balloonMesh.activeSelf);
        // After A pops, popCount reads 0 and B has moved to the second wave's spot (4,6). After B
        // pops, A's balloon is shown again at (1,6), which is the respawn named in the test.
        Assert.Equal(0, range.popCount);
        Assert.Equal(new Vector2(4, 6), Spot(b2));
        Flyer("Dart2", b2.balloonMesh.transform.position - Vector3.forward * 0.5f, V(0, 0, 10), "Projectile");
        Host.Run(0.2f);
        Assert.True(a.balloonMesh.activeSelf && !b2.balloonMesh.activeSelf);
        Assert.Equal(new Vector2(1, 6), Spot(a));
    }

    /// <summary>
    /// The right hand holds the bow and the left hand draws it. Both hands are tagged
    /// "HandCollider" and carry a HandIdentifier with the correct side. The bow has two arrows and
    /// a 0.3 m-deep "Nock", and the drawn-arrow display is created hidden.
    /// </summary>
    [Fact]
    public void J44_BowDrawnWithTheOtherHand_ShootsArrowsThatStick()
    {
        Host.Clear();
        Parts();
        var (_, left, right) = Scene.Rig();
        foreach (var hand in new[] { left, right })
        {
            hand.tag = "HandCollider";
            hand.AddComponent<HandIdentifier>().isLeftHand = hand == left;
        }
        var bow = Toy<VRTK_InteractableObject>("Bow", V(0, 1, 1), true).gameObject;
        bow.GetComponent<BoxCollider>().isTrigger = true;
        var frames = bow.AddComponent<AnimationFrameSetter>();
        SetAll(frames, ("animationTimeline", bow.AddComponent<Animation>()), ("clipName", "Draw"));
        var audio = bow.AddComponent<AudioSource>();
        var arrows = new[] { MakeArrow("Arrow0", Vector3.right * 5), MakeArrow("Arrow1", Vector3.right * 6) };
        var shown = Off("ShownArrow", Vector3.zero);
        var pullClip = new AudioClip("creak");
        SetAll(bow.AddComponent<Bow>(), ("displayArrow", shown), ("nock", Child(bow.transform, "Nock", V(0, 0, -0.3f))), ("powerMultiplier", 10f),
            ("pullMultiplier", 2f), ("pullOffset", 0.1f), ("arrowToUse", arrows.Select(x => x.gameObject).ToArray()), ("pullClip", pullClip), ("audioSource", audio));
        var wall = Box("Wall", V(0, 1, 3), V(2, 2, 0.2f));
        void Draw(float back)
        {
            Scene.Reach(left, V(0, 1, 0.9f));
            Scene.Press(left, Trig);
            Scene.Reach(left, V(0, 1, 1 - back));
        }

        Grab(right, bow.transform);
        // This glove is tagged like a hand but has no HandIdentifier, and the next frame is
        // expected to write a log line naming IHandIdentifier.
        Box("Glove", bow.transform.position, Vector3.one * 0.1f, "HandCollider", true);
        Host.Frame();
        Assert.Contains(Host.Log, l => l.Contains("IHandIdentifier"));
        // A trigger press made away from the bow does not show the drawn arrow.
        Scene.Press(left, Trig);
        Assert.False(shown.activeSelf);
        Scene.Press(left, Trig, false);
        // Draw presses the left trigger at z = 0.9, just behind the bow's z = 1, and pulls back. A
        // 0.6 m pull shows the arrow, turns off crawling for both hands, sets the "Draw" clip time
        // to 1, plays the creak clip and sends haptic pulses to two different hands.
        Draw(0.6f);
        Assert.True(shown.activeSelf);
        Assert.False(BabyParts.LeftHandModule.CrawlEnabled || BabyParts.RightHandModule.CrawlEnabled);
        Assert.Equal(1f, frames.animationTimeline["Draw"].time, 3);
        Assert.Contains(pullClip, audio.Played);
        Assert.Equal(2, VRTK_ControllerHaptics.Pulses.Select(p => p.controller.hand).Distinct().Count());
        // Releasing the trigger fires the first arrow at exactly (0,0,10) and turns crawling back
        // on for the right hand, the one holding the bow.
        Scene.Press(left, Trig, false);
        Assert.True(BabyParts.RightHandModule.CrawlEnabled);
        Assert.Equal(V(0, 0, 10), arrows[0].GetComponent<Rigidbody>().velocity);
        Host.Run(0.5f);
        // A shorter 0.4 m draw fires the second arrow. After 0.5 s both arrows must be parented to
        // the wall, each having played its suction clip once.
        Draw(0.4f);
        Scene.Press(left, Trig, false);
        Host.Run(0.5f);
        Assert.All(arrows, arrow => Assert.True(arrow.transform.parent == wall.transform && arrow.GetComponent<AudioSource>().Played.Count == 1));
        // Both arrows have already been shot when this third draw starts. Dropping the bow with
        // grip released must then turn crawling back on for both hands.
        Draw(0.6f);
        Scene.Press(right, Grip, false);
        Host.Frame();
        Assert.True(BabyParts.LeftHandModule.CrawlEnabled && BabyParts.RightHandModule.CrawlEnabled);
    }

    /// <summary>
    /// Three arrows fly at a 20 m wall at z = 3. "Square" moves straight along +Z at 5 m/s.
    /// "Glancing" moves at (4.7, 0, 1.71), about 5 m/s but roughly 70° away from the wall normal,
    /// since atan(4.7/1.71) ≈ 70°. "Backwards" flies tail-first because it is turned by 180° yaw.
    /// Only the square hit may stick, and the other two must stay unparented and non-kinematic.
    /// </summary>
    [Fact]
    public void J44_Rules_OnlyASquareHeadHitSticks_ARegrabPopsIt()
    {
        Host.Clear();
        var (_, _, right) = Scene.Rig();
        var wall = Box("Wall", V(0, 1, 3), V(20, 4, 0.2f));
        Rigidbody Shoot(string name, float x, Vector3 velocity, float yaw = 0)
        {
            var arrow = MakeArrow(name, V(x, 1, 2));
            arrow.transform.rotation = Quaternion.Euler(0, yaw, 0);
            arrow.gameObject.SetActive(true);
            var body = arrow.GetComponent<Rigidbody>();
            body.velocity = velocity;
            return body;
        }
        var square = Shoot("Square", 0, V(0, 0, 5));
        var glancing = Shoot("Glancing", 4, V(4.7f, 0, 1.71f));
        var backwards = Shoot("Backwards", -4, V(0, 0, 5), 180);
        Host.Run(0.5f);
        Assert.Same(wall.transform, square.transform.parent);
        Assert.False(glancing.isKinematic || backwards.isKinematic || glancing.transform.parent || backwards.transform.parent);

        // Grabbing the stuck arrow by its shaft plays the suction clip a second time. After it is
        // dropped and one frame passes it is no longer kinematic, so it falls freely.
        Grab(right, square.transform.Find("Shaft"));
        Assert.Equal(2, square.GetComponent<AudioSource>().Played.Count);
        Drop(right, V(0, 1, 1));
        Host.Frame();
        Assert.False(square.isKinematic);
    }

    /// <summary>
    /// The sucker is dropped onto a 4 m stickable floor. It must reparent itself and its visual to
    /// the floor, turn off its trigger, point its forward axis straight up within 0.01° and play
    /// its pop clip once.
    /// </summary>
    [Fact]
    public void J45_SuctionToy_SticksToTheFloor_PopsOffWhenPulledFar()
    {
        Host.Clear();
        var (_, left, right) = Scene.Rig();
        var sucker = Sucker(V(0, 1, 1));
        var go = sucker.gameObject;
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.SetActive(true);
        var visual = go.transform.Find("Visual");
        var trigger = go.GetComponent<SphereCollider>();
        var source = go.GetComponent<AudioSource>();
        // The shelf carries NoStick. Dropping the sucker there leaves the visual exactly at the
        // root's position, meaning it is not moved off onto a surface anchor.
        Box("Shelf", V(0, 0.8f, 1), V(0.5f, 0.1f, 0.5f)).AddComponent<NoStick>();
        var floor = Box("Floor", V(0, 0, 1), V(4, 0.2f, 4));
        floor.AddComponent<StickableSurface>();

        Grab(right, sucker);
        Drop(right, V(0, 1.5f, 1));
        Host.Run(1f);
        Assert.Same(floor.transform, go.transform.parent);
        Assert.Same(floor.transform, visual.parent);
        Assert.False(trigger.enabled);
        Assert.True(Vector3.Angle(Vector3.up, go.transform.forward) < 0.01f);
        Assert.Single(source.Played);
        Grab(right, sucker);
        Drop(right, V(0, 0.8f, 1));
        Assert.Equal(visual.position, go.transform.position);
        Grab(right, sucker);
        // Pulling the held sucker up to 1.5 m pops it off. This is the third sound, after two that
        // came earlier in the test, and the visual and trigger return to the sucker.
        Scene.Reach(right, V(0, 1.5f, 1));
        Assert.Equal(3, source.Played.Count);
        Assert.Same(go.transform, visual.parent);
        Assert.True(trigger.enabled);
        var wall = Box("Wall", V(0, 1, 3), V(4, 4, 0.2f));
        // With tilt 90 the ray points along +Z. Carried toward the wall at z = 3 and released with
        // forward speed, the toy sticks to the wall within 0.5 s.
        var thrown = Sucker(V(1, 1, 1), 90);
        thrown.gameObject.SetActive(true);
        Grab(left, thrown);
        Scene.Reach(left, V(1, 1, 1.2f));
        Scene.Press(left, Grip, false);
        Host.Run(0.5f);
        Assert.Same(wall.transform, thrown.transform.parent);
    }

    /// <summary>
    /// Each row changes one condition from the baseline: the floor tag, canStick, the minimum speed
    /// or the maximum angle. The ray is always tilted 45°, so a 60° limit allows a stick and a 40°
    /// limit does not. A floor tagged "HandCollider" never counts as a surface.
    /// </summary>
    [Theory]
    [InlineData("Untagged", true, 0.05f, 60, true)]
    [InlineData("Untagged", true, 0.05f, 40, false)]
    [InlineData("HandCollider", true, 0.05f, 60, false)]
    [InlineData("Untagged", false, 0.05f, 60, false)]
    [InlineData("Untagged", true, 0.5f, 60, false)]
    public void J45_Rules_StickingNeedsSpeedANonHandSurfaceAndTheAngle(string tag, bool canStick, float minSpeed, float maxAngle, bool sticks)
    {
        Host.Clear();
        var sucker = Sucker(V(0, 1.5f, 1), 45, maxAngle);
        sucker.canStick = canStick;
        Scene.Set(sucker.defaultState, "minimumStickSpeed", minSpeed);
        sucker.gameObject.SetActive(true);
        var floor = Box("Floor", V(0, 0, 1), V(4, 0.2f, 4), tag);
        Host.Run(1f);
        Assert.Equal(sticks, sucker.transform.parent == floor.transform);
    }

    /// <summary>
    /// The sucker is carried down in 0.01 m steps from 0.6 m to about 0.1 m over a 1 m floor whose
    /// top is at 0.1 m. Even with contact reached, this slow approach must not stick it.
    /// </summary>
    [Fact]
    public void J45_Rules_ACarriedToySetDownSlowlyDoesNotStick()
    {
        Host.Clear();
        var (_, _, right) = Scene.Rig();
        var sucker = Sucker(V(0, 1, 1));
        sucker.GetComponent<Rigidbody>().isKinematic = true;
        sucker.gameObject.SetActive(true);
        var floor = Box("Floor", V(2, 0, 1), V(1, 0.2f, 1));
        Grab(right, sucker);
        for (float y = 0.6f; y > 0.1f; y -= 0.01f) Scene.Reach(right, V(2, y, 1));
        Assert.NotSame(floor.transform, sucker.transform.parent);
    }

    /// <summary>
    /// The astronaut counts down from 3 while held, with a 0.6 s start delay. Releasing it early
    /// stops the launch: the counter is left at "2" and the course stays inactive. A full countdown
    /// locks the toy out of grabbing and swaps the player's controls over to flying.
    /// </summary>
    [Fact]
    public void J46_Astronaut_CountsDown_FliesTheCourse_UntilItHits()
    {
        Host.Clear();
        Parts();
        var (_, _, right) = Scene.Rig();
        var go = Off("Astronaut", V(0, 1, 1), typeof(BoxCollider), typeof(Rigidbody), typeof(VRTK_InteractableObject), typeof(Astronaut));
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        var toy = go.GetComponent<VRTK_InteractableObject>();
        toy.isGrabbable = true;
        var counter = Child(toy, "Counter", Vector3.up, typeof(TextMesh)).GetComponent<TextMesh>();
        var flame = Child(toy, "Flame", Vector3.down * 0.1f).gameObject;
        var course = Course(go, V(0, 2.5f, 2));
        // The single ring at (0,2.5,2) is in the flight path. The thruster list holds only the
        // flame, which is expected to turn on once the flight input arrives.
        SetAll(go.GetComponent<Astronaut>(), ("waypointManager", course), ("counter", counter), ("thrusters", new[] { flame }), ("startDelay", 0.6f));
        course.transform.parent.gameObject.SetActive(true);
        go.SetActive(true);
        Box("Paw", V(0, 1.8f, 1), Vector3.one * 0.2f, "HandCollider");
        Box("Ceiling", V(0, 4, 1), V(4, 0.2f, 4));
        var grab = right.GetComponent<VRTK_InteractGrab>();

        Grab(right, toy);
        Host.Run(0.3f);
        Scene.Press(right, Grip, false);
        Host.Run(0.3f);
        Assert.True(counter.text == "2" && !course.IsActive);
        Grab(right, toy);
        var shown = new List<string> { counter.text };
        while (counter.gameObject.activeSelf && Time.time < 3)
        {
            Host.Frame();
            if (shown.Last() != counter.text) shown.Add(counter.text);
        }
        Assert.Equal(new[] { "3", "2", "1" }, shown);
        // Once the counter hides, the toy is released and cannot be grabbed, the flame is still
        // off and the right hand's VRTK_InteractGrab is disabled.
        Assert.False(toy.IsGrabbed() || toy.isGrabbable || flame.activeSelf || grab.enabled);
        Assert.True(course.IsActive && BabyParts.LeftHandTurn.enabled);
        Assert.False(BabyParts.StandComponent.enabled || BabyParts.DashBackComponent.enabled || BabyParts.RightHandTurn.enabled);
        // Disabling the astronaut turns standing, dashing back, right-hand turning and grabbing
        // back on, and enabling it again turns them off. The test expects the flight state to be
        // applied again on enable.
        go.SetActive(false);
        Assert.True(BabyParts.StandComponent.enabled && BabyParts.DashBackComponent.enabled && BabyParts.RightHandTurn.enabled && grab.enabled);
        go.SetActive(true);
        Assert.False(BabyParts.StandComponent.enabled || BabyParts.RightHandTurn.enabled || grab.enabled);

        var events = right.GetComponent<VRTK_ControllerEvents>();
        // A trigger pressure of 0.5 and a touchpad value of (1,0) are sent straight to the right
        // controller's events. Within 0.3 s the flame is on and the toy has climbed above 2 m.
        events.OnTriggerAxisChanged(new ControllerInteractionEventArgs { buttonPressure = 0.5f });
        events.OnTouchpadAxisChanged(new ControllerInteractionEventArgs { touchpadAxis = new Vector2(1, 0) });
        Host.Run(0.3f);
        Assert.True(flame.activeSelf && go.transform.position.y > 2);
        while (!toy.isGrabbable && Time.time < 5) Host.Frame();
        // A precision of 0 rounds both values to whole numbers, so any height from 3.5 up to 4.5
        // passes. The ceiling centre is at y = 4.
        Assert.Equal(4f, go.transform.position.y, 0);
        // The touchpad input turned the toy about its vertical axis by a small positive amount,
        // between 0.01° and 5°.
        Assert.InRange(go.transform.eulerAngles.y, 0.01f, 5f);
        Assert.True(course.Succeeded && go.GetComponent<Rigidbody>().useGravity && grab.enabled && !flame.activeSelf);
        Assert.True(BabyParts.StandComponent.enabled && BabyParts.DashBackComponent.enabled && BabyParts.RightHandTurn.enabled);
    }

    /// <summary>
    /// A trigger-only "Current" visual with scale 0.5 marks the active ring and drops a "Ground"
    /// marker onto layer 1 within 3 m. A "Next" visual marks the following ring. With
    /// activeOnEnable set, activating the arena starts the sequence at once.
    /// </summary>
    [Fact]
    public void J47_Course_ValidFlyerPassesTheRingsInOrder_VisualsFollow()
    {
        Host.Clear();
        var kite = Flyer("Kite", V(0, 1, 0), Vector3.zero);
        var course = Course(kite.gameObject, V(0, 1, 3), V(0, 1, 6));
        var rings = course.transform.Cast<Transform>().ToArray();
        Scene.Set(rings[1].GetComponent<RingWaypoint>(), "size", 2f);
        Scene.Set(rings[0].GetComponent<RingWaypoint>(), "allowedVelocityAngle", 45f);
        var current = new GameObject("Current", typeof(OrderedWaypointVisualBase));
        current.transform.localScale = Vector3.one * 0.5f;
        var ground = new GameObject("Ground");
        SetAll(current.GetComponent<OrderedWaypointVisualBase>(), ("ground", ground), ("floorMask", (LayerMask)1), ("maxGroundDistance", 3f));
        var next = new GameObject("Next", typeof(WaypointVisualTransform));
        SetAll(course, ("currentWaypointVisual", current), ("nextWaypointVisual", next), ("activeOnEnable", true));
        Box("Floor", V(0, -0.1f, 3), V(9, 0.2f, 9));
        var log = Listen(course);

        course.transform.parent.gameObject.SetActive(true);
        // WaypointStarted fires before SequenceStarted, so the log begins "next start".
        Assert.Equal("next start", log());
        // The ground marker sits under ring 0 at (0,1,3), on the floor's top surface: the centre
        // is at -0.1 and the height is 0.2, so the top is at y = 0.
        Assert.Equal(V(0, 0, 3), ground.transform.position);
        Assert.Equal(rings[1].position, next.transform.position);
        // The scale (2,2,1) matches ring 1's size of 2 on X and Y, with Z left at 1.
        Assert.Equal(V(2, 2, 1), next.transform.localScale);
        // The bird is not in validObjects, so flying it through ring 0 must leave ring 0 current.
        Flyer("Bird", V(0, 1, 1), V(0, 0, 10));
        Host.Run(0.8f);
        Assert.Same(rings[0], course.CurrentWaypoint.transform);
        kite.transform.position = V(0, 1, 4);
        // Ring 0 only allows velocities within 45° of its direction. Crossing it backwards at -10
        // on Z is 180° off, so it does not count.
        kite.velocity = V(0, 0, -10);
        Host.Run(0.2f);
        Assert.Same(rings[0], course.CurrentWaypoint.transform);
        kite.transform.position = V(0, 1, 0);
        kite.velocity = V(0, 0, 10);
        // From z = 0 at 10 m/s the kite crosses ring 0 at z = 3 within 0.4 s. The current visual
        // then moves to ring 1, scaled 0.5 × size 2 = 1 on X and Y and 0.5 on Z. The "Next" visual
        // hides because no ring follows.
        Host.Run(0.4f);
        Assert.Equal(rings[1].position, current.transform.position);
        Assert.Equal(V(1, 1, 0.5f), current.transform.localScale);
        Assert.False(next.activeSelf);
        Host.Run(0.4f);
        // Reaching the last ring fires reached, success, end and reset in that order, and then the
        // manager and the current visual go inactive.
        Assert.Equal("next start reached next reached success end reset", log());
        Assert.False(course.IsActive || current.activeSelf);
    }

    /// <summary>
    /// The bird is listed first in validObjects but stays 0.3 m from the ring plane, outside the
    /// 0.1 m activation distance. It must not stop the kite, listed after it, from counting its
    /// crossing.
    /// </summary>
    [Fact]
    public void J47_Rules_AFlyerFarFromTheRingPlaneDoesNotHideOneCrossingIt()
    {
        Host.Clear();
        var course = Course(Flyer("Kite", V(0, 1, 0), V(0, 0, 5)).gameObject, V(0, 1, 3));
        Scene.Set(course.transform.GetChild(0).GetComponent<RingWaypoint>(), "activationDistance", 0.1f);
        course.validObjects.Insert(0, Flyer("Bird", V(0.2f, 1, 2.7f), Vector3.zero).gameObject);
        Scene.Set(course, "activeOnEnable", true);
        var log = Listen(course);
        course.transform.parent.gameObject.SetActive(true);
        Host.Run(1f);
        Assert.Equal("next start reached success end reset", log());
    }

    /// <summary>
    /// activeOnEnable is not set, so only the explicit StartWaypointSequence calls start the
    /// course. Disabling the manager logs only "end", with no reset, and while it is disabled the
    /// kite's crossing of ring 0 logs nothing.
    /// </summary>
    [Fact]
    public void J47_Rules_ADisabledCourseEnds_ARestartBeginsAtTheFirstRing()
    {
        Host.Clear();
        var course = Course(Flyer("Kite", V(0, 1, 0), V(0, 0, 5)).gameObject, V(0, 1, 3), V(0, 1, 9));
        var log = Listen(course);
        course.transform.parent.gameObject.SetActive(true);
        course.StartWaypointSequence();
        course.enabled = false;
        Host.Run(1f);
        course.enabled = true;
        course.StartWaypointSequence();
        Assert.Equal("next start end next start", log());
    }

    /// <summary>
    /// The event relay and the sound module sit on the arena above the manager. The seven
    /// UnityEvents are stored by field name, and each adds its own name to the log when invoked.
    /// </summary>
    [Fact]
    public void J48_Modules_RaiseUnityEvents_AndPlayTheSoundPerRing()
    {
        Host.Clear();
        var course = Course(Flyer("Kite", V(0, 1, 0), V(0, 0, 10)).gameObject, V(0, 1, 2), V(0, 1, 4));
        Scene.Set(course, "activeOnEnable", true);
        var arena = course.transform.parent.gameObject;
        var relay = arena.AddComponent<OrderedWaypointManagerModuleUnityEvents>();
        var log = new List<string>();
        foreach (string name in new[] { "Started", "WaypointReached", "WaypointStarted", "Succeeded", "Failed", "Reset", "Ended" })
        {
            var e = new UnityEvent();
            e.AddListener(() => log.Add(name));
            Scene.Set(relay, name, e);
        }
        var source = arena.AddComponent<AudioSource>();
        SetAll(arena.AddComponent<OrderedWaypointPlaySound>(), ("managerEvent", OrderedWaypointManagerFunction.ManagerEventType.WaypointReached),
            ("clip", new AudioClip("ding")), ("source", source), ("minPitch", 0.8f), ("volume", 0.5f));
        var stray = new GameObject("Stray", typeof(OrderedWaypointManagerModuleUnityEvents));

        arena.SetActive(true);
        Host.Run(1f);
        // The relay keeps the manager's order, including WaypointStarted before Started and Ended
        // before Reset, and raises WaypointReached once per ring, for the two rings.
        Assert.Equal("WaypointStarted Started WaypointReached WaypointStarted WaypointReached Succeeded Ended Reset", string.Join(" ", log));
        Assert.Equal(2, source.Played.Count);
        // One "ding" plays per reached ring. The volume must equal the configured 0.5, and the
        // pitch must lie between minPitch 0.8 and 1.
        Assert.True(source.volume == 0.5f && source.pitch >= 0.8f && source.pitch <= 1);
        // The stray relay has no manager above it, and the test expects the component to be gone
        // from the object.
        Assert.Null(stray.GetComponent<OrderedWaypointManagerModule>());
    }

    /// <summary>
    /// A 1 s limit, where reaching ring 0 adds a 0.5 s bonus. The kite moves at 1 m/s, so it
    /// reaches ring 0 at z = 1 after about 1 s but has no way to reach ring 1 at z = 9 in time.
    /// </summary>
    [Fact]
    public void J49_Timer_ShowsSecondsLeft_RingBonusExtends_TimeOutFails()
    {
        Host.Clear();
        var course = Course(Flyer("Kite", V(0, 1, 0), V(0, 0, 1)).gameObject, V(0, 1, 1), V(0, 1, 9));
        Scene.Set(course, "activeOnEnable", true);
        course.transform.GetChild(0).gameObject.AddComponent<WaypointTimerAddition>().timerAddition = 0.5f;
        var clock = new GameObject("Clock", typeof(TextMesh), typeof(OrderedWaypointTimerTextMesh));
        var arena = course.transform.parent.gameObject;
        SetAll(arena.AddComponent<OrderedWaypointPerPointAdditionTimeLimit>(), ("timeLimit", 1f), ("visual", clock.GetComponent<OrderedWaypointTimerTextMesh>()));
        var broken = new GameObject("BrokenClock", typeof(OrderedWaypointTimerTextMesh));
        var log = Listen(course);

        arena.SetActive(true);
        Host.Run(0.3f);
        // At 0.3 s about 0.7 s remain, and the text mesh shows "1".
        Assert.Equal("1", clock.GetComponent<TextMesh>().text);
        Host.Run(0.9f);
        Assert.Equal("next start reached next", log());
        Host.Run(0.5f);
        // The ring-0 bonus keeps the course going past 1.2 s. By 1.7 s the time-out fires fail,
        // end and reset.
        Assert.Equal("next start reached next fail end reset", log());
        // The broken clock has no TextMesh, and the test expects its OrderedWaypointTimerTextMesh
        // to be gone.
        Assert.Null(broken.GetComponent<OrderedWaypointTimerTextMesh>());
    }

    /// <summary>
    /// Each timer kind, given a 1 s limit, must not fail before failsAt - 0.1 s and must fail
    /// within the next 0.2 s. Because loop is set, the failure must be followed directly by "end
    /// reset next start".
    /// </summary>
    [Theory]
    [InlineData(typeof(OrderedWaypointTimeLimit), 1f)]
    [InlineData(typeof(OrderedWaypointPerPointTimeLimit), 1.48f)]
    [InlineData(typeof(OrderedWaypointPerPointAdditionTimeLimit), 6f)]
    public void J49_Rules_EachTimerKindFailsOnTime_ALoopRestarts(System.Type timer, float failsAt)
    {
        Host.Clear();
        var course = Course(Flyer("Kite", V(0, 1, 0), V(0, 0, 1)).gameObject, V(0, 1, 1), V(0, 1, 9), V(0, 1, 12));
        SetAll(course, ("activeOnEnable", true), ("loop", true));
        Scene.Set(course.transform.parent.gameObject.AddComponent(timer), "timeLimit", 1f);
        var log = Listen(course);
        course.transform.parent.gameObject.SetActive(true);
        Host.Run(failsAt - 0.1f);
        Assert.DoesNotContain("fail", log());
        Host.Run(0.2f);
        // The assertion only checks the part of the log that starts at the first "fail", so any
        // ring events logged earlier do not matter.
        Assert.StartsWith("fail end reset next start", log().Substring(log().IndexOf("fail")));
    }

    /// <summary>
    /// At 1 m/s the first leg (z 0 to 1) and the second leg (z 1 to 1.8) each take at most about 1
    /// s, so a 1 s limit per point never runs out and the course succeeds.
    /// </summary>
    [Fact]
    public void J49_Rules_PerPointLimit_ACourseWithEveryLegInTimeSucceeds()
    {
        Host.Clear();
        var course = Course(Flyer("Kite", V(0, 1, 0), V(0, 0, 1)).gameObject, V(0, 1, 1), V(0, 1, 1.8f));
        Scene.Set(course, "activeOnEnable", true);
        Scene.Set(course.transform.parent.gameObject.AddComponent<OrderedWaypointPerPointTimeLimit>(), "timeLimit", 1f);
        var log = Listen(course);
        course.transform.parent.gameObject.SetActive(true);
        Host.Run(2f);
        Assert.Equal("next start reached next reached success end reset", log());
    }

    /// <summary>
    /// Turning the timer off and on again before the sequence starts must not shorten its count:
    /// 0.8 s into a 1 s limit, nothing has failed.
    /// </summary>
    [Fact]
    public void J49_Rules_ATimerDisabledAndEnabledAgainCountsOnce()
    {
        Host.Clear();
        var course = Course(Flyer("Kite", V(0, 1, 0), Vector3.zero).gameObject, V(0, 1, 5));
        var timer = course.transform.parent.gameObject.AddComponent<OrderedWaypointTimeLimit>();
        Scene.Set(timer, "timeLimit", 1f);
        var log = Listen(course);
        course.transform.parent.gameObject.SetActive(true);
        timer.enabled = false;
        timer.enabled = true;
        course.StartWaypointSequence();
        Host.Run(0.8f);
        Assert.Equal("next start", log());
    }

    /// <summary>
    /// The first activation module starts the course when either ball is grabbed, and force-resets
    /// it when the horn is used. The second module has empty activators and must add nothing. The
    /// kite sits at y = -1, far from the ring at height 3.
    /// </summary>
    [Fact]
    public void J50_GrabStartsTheCourse_UseRestartsIt()
    {
        Host.Clear();
        var (_, left, right) = Scene.Rig();
        var course = Course(Scene.Make("Kite", Vector3.down), V(0, 3, 3));
        var arena = course.transform.parent.gameObject;
        var ballA = Toy<VRTK_InteractableObject>("BallA", V(-0.5f, 1, 1), true);
        var ballB = Toy<VRTK_InteractableObject>("BallB", V(0.5f, 1, 1), true);
        var horn = Toy<VRTK_InteractableObject>("Horn", V(1.5f, 1, 1), true);
        horn.isUsable = true;
        SetAll(arena.AddComponent<OrderedWaypointInteractableActivation>(), ("activeOnGrab", new Activator { interactables = new[] { ballA, ballB } }),
            ("activeOnUse", new Activator { interactables = new[] { horn }, forceReset = true }));
        SetAll(arena.AddComponent<OrderedWaypointInteractableActivation>(), ("activeOnGrab", new Activator()),
            ("activeOnUse", new Activator { interactables = new VRTK_InteractableObject[0] }));
        var log = Listen(course);
        arena.SetActive(true);

        Grab(right, ballA);
        Assert.Equal("next start", log());
        Grab(left, ballB);
        // A second grab while the course is running does not start it again.
        Assert.Equal("next start", log());
        Scene.Press(right, Grip, false);
        Scene.Reach(right, horn.transform.position);
        Scene.Press(right, Trig);
        // Using the horn with forceReset logs end and reset, and then a fresh "next start".
        Assert.Equal("next start end reset next start", log());
    }

    /// <summary>
    /// Three 0.1 m hand steps before release make a fast throw. The toy plane must switch off
    /// gravity, freeze its rotation, show its achievement and fly above 1.5 m and past z = 4. It
    /// keeps flying until it hits the roof at 2.5 m, which turns gravity on again and unfreezes its
    /// rotation.
    /// </summary>
    [Fact]
    public void J51_FastThrownPlaneFliesUntilItHits_ASlowThrowFalls()
    {
        Host.Clear();
        var (_, left, right) = Scene.Rig();
        var jet = Toy<BabyVRTK_PaperAirPlaneRegular>("ToyPlane", V(0, 1, 1));
        jet.toyPlane = true;
        (jet.achievment = new GameObject("FlightAchievement")).SetActive(false);
        var body = jet.GetComponent<Rigidbody>();
        var paper = Toy<BabyVRTK_PaperAirPlane>("PaperPlane", V(-1, 1, 1));
        Box("Roof", V(0, 2.5f, 1), V(4, 0.2f, 20));
        void Throw(GameObject hand, Component plane, float step)
        {
            Grab(hand, plane);
            for (int i = 0; i < 3; i++) Scene.Reach(hand, hand.transform.position + Vector3.forward * step);
            Scene.Press(hand, Grip, false);
        }

        Throw(right, jet, 0.1f);
        Host.Run(0.5f);
        Assert.True(jet.achievment.activeSelf && body.freezeRotation && !body.useGravity && jet.transform.position.y > 1.5f && jet.transform.position.z > 4);
        while (!body.useGravity && Time.time < 5) Host.Frame();
        // The roof's underside is at 2.4 and the plane's half-size is 0.1, which gives 2.3.
        // Precision 0 only checks that the height rounds to 2, so any value from 1.5 up to 2.5
        // passes.
        Assert.Equal(2.3f, jet.transform.position.y, 0);
        Assert.False(body.freezeRotation);
        // Steps of 0.005 m make a slow throw. The paper plane is expected to have gravity on and
        // to fall more than 0.5 m within 0.5 s.
        Throw(left, paper, 0.005f);
        float from = paper.transform.position.y;
        Host.Run(0.5f);
        Assert.True(paper.rb.useGravity && paper.transform.position.y < from - 0.5f);
    }

    /// <summary>
    /// The plane is turned 90° in yaw, so its nose points along +X, and it is thrown along +X. Its
    /// z must stay at 1 to two decimals, with no sideways drift.
    /// </summary>
    [Fact]
    public void J51_Rules_TurnedPaperPlaneFliesAlongItsNose()
    {
        Host.Clear();
        var (_, _, right) = Scene.Rig();
        var plane = Toy<BabyVRTK_PaperAirPlaneRegular>("PaperPlane", V(0, 1, 1));
        plane.transform.rotation = Quaternion.Euler(0, 90, 0);
        Grab(right, plane);
        for (int i = 0; i < 3; i++) Scene.Reach(right, right.transform.position + Vector3.right * 0.1f);
        Scene.Press(right, Grip, false);
        Host.Run(0.5f);
        Assert.Equal(1f, plane.transform.position.z, 2);
    }

    /// <summary>
    /// The cannon's 0.4 m trigger holds dropped balls for one second and then fires them along its
    /// forward axis, which is pitched 45° upward. A ball taken back out before the delay must never
    /// fire.
    /// </summary>
    [Fact]
    public void J52_Cannon_FiresDroppedBallsAfterTheDelay()
    {
        Host.Clear();
        var (_, left, right) = Scene.Rig();
        var cannon = Scene.Make("Cannon", V(0, 1, 2), typeof(AudioSource), typeof(BabyVRTK_Cannon)).GetComponent<BabyVRTK_Cannon>();
        Scene.Trigger(cannon.gameObject, 0.4f);
        cannon.transform.rotation = Quaternion.Euler(-45, 0, 0);
        cannon.audioSource = cannon.GetComponent<AudioSource>();
        cannon.fireClip = new AudioClip("boom");
        cannon.forcePower = 500;
        cannon.timerLimit = 1;
        var smoke = Off("Smoke", Vector3.zero);
        cannon.objsToActivate = new[] { smoke };
        var ballA = Toy<VRTK_InteractableObject>("BallA", V(0.3f, 1, 0.3f));
        var ballB = Toy<VRTK_InteractableObject>("BallB", V(-0.3f, 1, 0.3f), true);

        Grab(right, ballA);
        Drop(right, cannon.transform.position);
        // Regrabbing straight after the drop removes the ball before the 1 s delay, so there is no
        // boom even after 1.1 s.
        Grab(right, ballA);
        Host.Run(1.1f);
        Assert.Empty(cannon.audioSource.Played);
        Grab(right, ballA);
        Drop(right, cannon.transform.position);
        Assert.Same(cannon.transform, ballA.transform.parent);
        // After 0.9 s there is still no shot. By 1.1 s the ball has been fired within 5° of the
        // cannon's forward axis, with its physics live and the smoke on. The ball is unparented
        // 0.2 s later.
        Host.Run(0.9f);
        Assert.Empty(cannon.audioSource.Played);
        Host.Run(0.2f);
        Assert.False(ballA.isKinematic);
        Assert.InRange(Vector3.Angle(cannon.transform.forward, ballA.GetComponent<Rigidbody>().velocity), 0f, 5f);
        Assert.True(smoke.activeSelf);
        Host.Run(0.2f);
        Assert.Null(ballA.transform.parent);
        // BallB is created kinematic, resting, and is handled the same way. Its shot adds the
        // second boom, and the smoke turns off 1.5 s later.
        Grab(left, ballB);
        Drop(left, cannon.transform.position);
        Assert.Same(cannon.transform, ballB.transform.parent);
        Host.Run(1.1f);
        Assert.Null(ballB.transform.parent);
        Assert.Equal(new[] { cannon.fireClip, cannon.fireClip }, cannon.audioSource.Played);
        Host.Run(1.5f);
        Assert.False(smoke.activeSelf);
    }

    /// <summary>
    /// The pad's 1 m trigger catches a falling ball and hides it while the hold effect and hold
    /// clip play. After timerLimit it shows the ball again and launches it from a point 2 m up,
    /// pitched 45°. The duck is in ignoreObjs and falls straight through, past y = -1.
    /// </summary>
    [Fact]
    public void J53_Pad_HoldsALooseToy_ThenLaunchesIt()
    {
        Host.Clear();
        var pad = new GameObject("Pad", typeof(AudioSource), typeof(HoldAndLaunch)).GetComponent<HoldAndLaunch>();
        Scene.Trigger(pad.gameObject, 1);
        pad.audioSource = pad.GetComponent<AudioSource>();
        pad.holdClip = new AudioClip("whirr");
        pad.fireClip = new AudioClip("whoosh");
        pad.holdParticalEffect = Off("HoldFx", Vector3.zero);
        pad.lanchParticalEffect = Off("LaunchFx", Vector3.zero);
        pad.launchPoint = Child(pad, "LaunchPoint", Vector3.up * 2);
        pad.launchPoint.rotation = Quaternion.Euler(-45, 0, 0);
        pad.forcePower = 300;
        pad.timerLimit = 1;
        var ball = Toy<VRTK_InteractableObject>("Ball", V(0, 1, 0));
        var duck = Toy<VRTK_InteractableObject>("Duck", V(0.3f, 1, 0));
        pad.ignoreObjs.Add(duck.gameObject);

        Host.Run(0.4f);
        Assert.False(ball.gameObject.activeSelf);
        Assert.True(duck.gameObject.activeSelf && pad.holdParticalEffect.activeSelf);
        Assert.Equal(new[] { pad.holdClip }, pad.audioSource.Played);
        Host.Run(1f);
        Assert.True(ball.gameObject.activeSelf && pad.lanchParticalEffect.activeSelf);
        Assert.Equal(new[] { pad.holdClip, pad.fireClip }, pad.audioSource.Played);
        // The launched ball must end up ahead of the pad (z > 0.5) and above 1.5 m.
        Assert.True(ball.transform.position.z > 0.5f && ball.transform.position.y > 1.5f && duck.transform.position.y < -1);
        Host.Run(1.5f);
        Assert.False(pad.holdParticalEffect.activeSelf || pad.lanchParticalEffect.activeSelf);

        // Adding the car to includeObjs while it falls onto the pad produces a second full cycle,
        // so the played clips repeat as hold, fire.
        var car = Toy<VRTK_InteractableObject>("Car", V(0, 1, 0));
        pad.includeObjs.Add(car.gameObject);
        Host.Run(2f);
        Assert.Equal(new[] { pad.holdClip, pad.fireClip, pad.holdClip, pad.fireClip }, pad.audioSource.Played);
    }

    /// <summary>
    /// Only bodies listed in triggerTrans can fire the pad. The unlisted ball reaches it first and
    /// does nothing. The bottle, listed, falls in from 2 m and fires the pump animation, the rocket
    /// force and the toggles; the jug follows and plays the animation again.
    /// </summary>
    [Fact]
    public void J54_ListedBottleOnThePad_LaunchesTheRocket_FlipsToggles()
    {
        Host.Clear();
        var pad = new GameObject("Pad", typeof(Animator), typeof(AirRocket)).GetComponent<AirRocket>();
        Scene.Trigger(pad.gameObject, 1);
        var rocket = Scene.Make("Rocket", V(2, 0, 0), typeof(Rigidbody), typeof(AudioSource), typeof(ForceObject)).GetComponent<ForceObject>();
        rocket.rb = rocket.GetComponent<Rigidbody>();
        rocket.rb.isKinematic = true;
        // The rocket is pushed up with a force of 500 once it stops being kinematic. The test
        // expects an upward speed above 5 m/s and one fizz clip.
        rocket.forceVector = Vector3.up;
        rocket.forcePower = 500;
        rocket.audioSource = rocket.GetComponent<AudioSource>();
        rocket.fireClip = new AudioClip("fizz");
        pad.forceObject = rocket;
        pad.triggerTrans = new[] { Flyer("Bottle", V(0, 2, 0), Vector3.down * 2).transform, Flyer("Jug", V(0, 3, 0), Vector3.down * 2).transform };
        Flyer("Ball", V(0, 1, 0), Vector3.down * 2);
        var lid = new GameObject("Lid");
        var flame = Off("Flame", Vector3.zero);
        pad.toggleObject = new[] { lid, flame };
        pad.anim = pad.GetComponent<Animator>();
        pad.animName = "Pump";

        Host.Run(0.4f);
        Assert.True(pad.anim.Played.Count == 0 && rocket.rb.isKinematic && lid.activeSelf);
        Host.Run(0.5f);
        Assert.Equal("Pump", pad.anim.CurrentState);
        Assert.False(rocket.rb.isKinematic || lid.activeSelf);
        Assert.True(rocket.rb.velocity.y > 5 && flame.activeSelf);
        Assert.Equal(new[] { rocket.fireClip }, rocket.audioSource.Played);
        Host.Run(0.5f);
        Assert.Equal(2, pad.anim.Played.Count);
        // The jug's trigger plays "Pump" a second time, but the toggled objects keep their state:
        // the flame stays on and the lid stays off.
        Assert.True(flame.activeSelf && !lid.activeSelf);
    }
}
