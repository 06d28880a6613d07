using UnityEngine;
using VRTK;
using VRTK.Examples;
using Xunit;

public class ReactionTests
{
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
