using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : SceneTest
{
    [Fact]
    public void OneRoundEndsWithTheCatchOnDeckCountedAndInTheJournal()
    {
        var scene = new BoatScene();
        var steps = new List<string>();
        Round.Play(scene, steps.Add);

        Assert.Equal(6, steps.Count);
        GameObject caught = scene.prefabs.Select(p => GameObject.Find(p.name)).Single(go => go != null);
        Assert.Equal(scene.boat.transform, caught.transform.parent);
        Rigidbody body = caught.GetComponent<Rigidbody>();
        Assert.False(body.isKinematic);
        Assert.True(body.useGravity);
        Assert.Equal(1, scene.radio.itemsCollected);
        Assert.Equal(caught.name + "... ", GameObject.Find("topText").GetComponent<Text>().text);
    }
}
