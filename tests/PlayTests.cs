/*
 * Dragging down from (20, 60) to (20, 40) must cut 100 to 200 units of soil and remove the piece
 * centred at (22, 50).
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : Game
{
    [Fact]
    public void DragAcrossTheSoilCutsItAway()
    {
        Play();
        float before = SoilArea;

        Scene.Drag(20, 60, 20, 40);

        Assert.InRange(before - SoilArea, 100f, 200f);
        Assert.DoesNotContain(Scene.Soil(), p => p.GetComponent<PolygonCollider2D>().bounds.center == new Vector3(22, 50, 0));
    }
}
