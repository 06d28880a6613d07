using UnityEngine;
using VRTK;
using VRTK.Examples;
using Xunit;

public class ReactionTests
{
    [Fact]
    public void J70_TurnInZone_CompletesWhenAllObjectsAreIn_ThenForcesAndResets()
    {
        Host.Clear();
        var manager = Scene.Make("Manager", Vector3.zero, typeof(TurnInManager), typeof(AudioSource)).GetComponent<TurnInManager>();
        var achievement = Scene.Make("Achievement", Vector3.zero);
        achievement.SetActive(false);
        var force = Scene.Make("Force", Vector3.zero);
        force.SetActive(false);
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
        var blockA = Scene.Body("BlockA", new Vector3(3, 0, 0), new Vector3(-10, 0, 0));
        var blockB = Scene.Body("BlockB", new Vector3(0, 0, 3), Vector3.zero);
        foreach (var block in new[] { blockA, blockB })
        {
            var turnIn = zone.AddComponent<TurnIn>();
            turnIn.turnInObj = block.gameObject;
            turnIn.turnInManager = manager;
        }

        Host.Run(0.3f);
        Assert.Equal(1, manager.turnInsCollected);
        Assert.False(achievement.activeSelf);

        blockA.velocity = Vector3.zero;
        blockB.velocity = new Vector3(0, 0, -10);
        Host.Run(0.3f);
        Assert.True(achievement.activeSelf);
        Assert.True(manager.audioSource.isPlaying);
        Assert.False(force.activeSelf);

        Host.Run(0.5f);
        Assert.True(force.activeSelf);
        Assert.True(manager.turnOffCol.isTrigger);
        Assert.Equal(0, manager.turnInsCollected);

        Host.Run(1f);
        Assert.False(force.activeSelf);
        Assert.False(manager.turnOffCol.isTrigger);
    }

    [Fact]
    public void J66_SnapZone_RunsActivateListForKeyObject_EjectsOtherObjects()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var zone = Scene.Make("ToyBoxSlot", new Vector3(0, 1, 2)).AddComponent<BabyVRTK_OnSnapEvent>();
        Scene.Trigger(zone.gameObject, 0.3f);
        var lamp = Scene.Make("Lamp", Vector3.zero);
        lamp.SetActive(false);
        VRTK_InteractableObject Toy(string name, float x)
        {
            var toy = Scene.Make(name, new Vector3(x, 1, 1), typeof(BoxCollider), typeof(Rigidbody), typeof(VRTK_InteractableObject)).GetComponent<VRTK_InteractableObject>();
            toy.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
            toy.GetComponent<Rigidbody>().useGravity = false;
            toy.isGrabbable = true;
            return toy;
        }
        var key = Toy("Key", 0);
        var sock = Toy("Sock", 1);
        zone.keyObjs.Add(key.gameObject);
        zone.activateOther = true;
        zone.objsToActivate = new[] { lamp };
        void Deliver(VRTK_InteractableObject toy)
        {
            Scene.Reach(rig.right, toy.transform.position);
            Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress);
            Scene.Reach(rig.right, zone.transform.position);
            Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress, false);
        }

        Deliver(sock);
        Assert.Null(zone.GetCurrentSnappedObject());
        Assert.NotSame(zone.transform, sock.transform.parent);
        Assert.False(sock.isKinematic);
        Assert.False(lamp.activeSelf);

        Deliver(key);
        Assert.Same(key.gameObject, zone.GetCurrentSnappedObject());
        Assert.Same(zone.transform, key.transform.parent);
        Assert.True(key.isKinematic);
        Assert.True(lamp.activeSelf);
    }
}
