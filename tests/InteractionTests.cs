using UnityEngine;
using VRTK;
using VRTK.Examples;
using Xunit;

public class InteractionTests
{
    [Fact]
    public void J20_ToyTouchedAndGrabbed_ActivatesAchievementAndPlaysGrabClip_ReleasePlaysDropState()
    {
        Host.Clear();
        var rig = Scene.Rig();
        var toy = Scene.Make("Rattle", new Vector3(0, 1, 1), typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(Animator),
            typeof(BabyVRTK_InteractiveObject)).GetComponent<BabyVRTK_InteractiveObject>();
        toy.GetComponent<Rigidbody>().useGravity = false;
        toy.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        var achievement = Scene.Make("RattleAchievement", Vector3.zero);
        achievement.SetActive(false);
        var grabClip = new AudioClip("rattle-grab");
        toy.isGrabbable = true;
        toy.achievment = achievement;
        toy.playAudio = true;
        toy.grabClips = new[] { grabClip };
        toy.dropClips = new AudioClip[0];
        toy.audioSource = toy.GetComponent<AudioSource>();
        toy.ungrabbedAnim = toy.GetComponent<Animator>();
        toy.ungrabbedAnimStateName = "Rattle_Drop";

        Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress);
        Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress, false);
        Assert.False(toy.IsGrabbed());

        Scene.Reach(rig.right, toy.transform.position);
        Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress);
        Assert.True(toy.IsGrabbed());
        Assert.Same(rig.right, toy.GetGrabbingObject());
        Assert.Same(toy.gameObject, rig.right.GetComponent<VRTK_InteractGrab>().GetGrabbedObject());
        Assert.True(achievement.activeSelf);
        Assert.Same(grabClip, toy.audioSource.clip);
        Assert.True(toy.audioSource.isPlaying);

        Scene.Reach(rig.right, new Vector3(0.5f, 1.2f, 0.8f));
        Assert.Equal(new Vector3(0.5f, 1.2f, 0.8f), toy.transform.position);
        Scene.Press(rig.right, VRTK_ControllerEvents.ButtonAlias.GripPress, false);
        Assert.False(toy.IsGrabbed());
        Assert.Null(toy.transform.parent);
        Assert.Equal("Rattle_Drop", toy.GetComponent<Animator>().CurrentState);
    }
}
