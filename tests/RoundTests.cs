/*
 * Plays one round of the boat scene, records each step message, then checks the catch's parent,
 * resting height, final message, collected count and top text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : SceneTest
{
    [Fact]
    public void OneRoundEndsWithTheCatchAtRestOnTheDeckCountedAndInTheJournal()
    {
        var scene = new BoatScene();
        var steps = new List<string>();
        Round.Play(scene, steps.Add);

        Assert.Equal(6, steps.Count);
        // Single fails unless exactly one prefab name finds an object in the scene.
        GameObject caught = scene.prefabs.Select(p => GameObject.Find(p.name)).Single(go => go != null);
        Assert.Equal(scene.boat.transform, caught.transform.parent);
        Near(0, caught.transform.position.y);
        Assert.Contains("came to rest at height 0.00 on the Deck", steps[5]);
        Assert.Equal(1, scene.radio.itemsCollected);
        Assert.Equal(caught.name + "... ", GameObject.Find("topText").GetComponent<Text>().text);
    }
}
