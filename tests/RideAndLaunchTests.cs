using Dreamteck.Splines;
using UnityEngine;
using VRTK;
using VRTK.Examples;
using Xunit;

public class RideAndLaunchTests
{
    [Fact]
    public void J40_CarPutOnTheStartZone_FollowsTheTrack_AndACarClosingUpBehindSlowsToItsSpeed()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var track = Scene.Make("Spline", Vector3.zero, typeof(SplineComputer)).GetComponent<SplineComputer>();
        foreach (Vector3 p in new[] { new Vector3(0, 1, 1), new Vector3(0, 1, 6), new Vector3(5, 1, 6) })
        {
            var point = new SplinePoint();
            point.SetPosition(p);
            track.SetPoint(track.pointCount, point, SplineComputer.Space.World);
        }
        var zone = Scene.Make("CarStart", new Vector3(0, 1, 1), typeof(CarSnapDrop));
        Scene.Trigger(zone, 0.4f);
        SplineFollower Car(string name, float x, float speed)
        {
            var car = Scene.Make(name, new Vector3(x, 1, 0.4f), typeof(BoxCollider), typeof(Rigidbody), typeof(SplineFollower), typeof(BabyVRTK_CarGrab));
            car.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
            car.GetComponent<Rigidbody>().useGravity = false;
            car.GetComponent<BabyVRTK_CarGrab>().isGrabbable = true;
            var follower = car.GetComponent<SplineFollower>();
            follower.autoFollow = false;
            follower.followSpeed = speed;
            return follower;
        }
        var first = Car("RaceCar", 1, 1);
        var second = Car("Delorean", 2, 2);
        void PutOnStart(SplineFollower car)
        {
            Scene.Reach(rig.right, car.transform.position);
            Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress);
            Scene.Reach(rig.right, zone.transform.position);
            Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress, false);
            Scene.Reach(rig.right, new Vector3(2, 1.5f, 0));
        }

        PutOnStart(first);
        Assert.True(first.autoFollow);
        Assert.Same(track, first.computer);
        Host.Run(1f);
        Assert.Equal(0f, first.transform.position.x);
        Assert.InRange(first.transform.position.z, 2f, 2.05f);
        Assert.Equal(Vector3.forward, first.transform.forward);

        PutOnStart(second);
        Assert.True(second.autoFollow);
        float slowest = second.followSpeed;
        for (int i = 0; i < 150; i++)
        {
            Host.Frame();
            slowest = Mathf.Min(slowest, second.followSpeed);
            Assert.True(second.clampedPercent < first.clampedPercent);
        }
        Assert.Equal(0.95f, slowest, 3);
        Assert.Equal(1f, first.followSpeed);
        Assert.True((first.transform.position - second.transform.position).magnitude < 0.5f);
    }
}
