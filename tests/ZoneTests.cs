using UnityEngine;
using Xunit;

public class ZoneTests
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
}
