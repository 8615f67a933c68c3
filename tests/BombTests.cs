/*
 * Tests of bombs striking soil or a bumper and of an exploding ball. An exploding bomb moves to
 * the hidden layer, stops simulating, cuts soil around itself and pushes the ball away. It also
 * adds Explosion and BombParty overlays under the game view, which these facts find by their clone
 * names and watch disappear.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BombTests : Game
{
    public BombTests()
    {
        Play();
    }

    static BombScript Bomb => Scene.bomb.GetComponent<BombScript>();
    static Collider2D Soil => Scene.Soil().First().GetComponent<Collider2D>();

    /// <summary>
    /// Returns null when no overlay of that name is present.
    /// </summary>
    static Transform Overlay(string name) => GameView.instance.transform.Cast<Transform>().FirstOrDefault(t => t.name == name + "(Clone)");

    [Fact]
    public void HardHitMakesTheBombBlinkAndExplodeAtRest()
    {
        float before = SoilArea;
        Host.Contact(Scene.bomb, Soil, new Vector2(0, 6), new Vector2(30, 48));
        Host.Step(0.05f);

        Assert.Equal(LayerMask.NameToLayer("hidden"), Scene.bomb.layer);
        Assert.False(Scene.bomb.GetComponent<Rigidbody2D>().simulated);
        // a star of radii 8 and 5.5 round the bomb
        Assert.InRange(before - SoilArea, 100f, 200f);
        Vector2 push = Scene.ball.GetComponent<Rigidbody2D>().velocity;
        Vector3 away = Scene.ball.transform.position - Scene.bomb.transform.position;
        // The push is bombForce times the unit direction away from the bomb, divided by the
        // distance, so it weakens as one over distance.
        Assert.Equal((Vector2)(GameGlobals.bombForce * away.normalized / away.magnitude), push);

        RectTransform explosion = (RectTransform)Overlay("Explosion");
        Vector3 viewport = Camera.main.WorldToViewportPoint(Scene.bomb.transform.position);
        // The explosion sits at the viewport offset from the centre scaled to 1080 by 1920 at z
        // -1; viewport (0.75, 0.5) gives (270, 0, -1).
        Assert.Equal(new Vector3((viewport.x - 0.5f) * 1080, (viewport.y - 0.5f) * 1920, -1), explosion.anchoredPosition3D);
        Transform party = Overlay("BombParty");
        // The party holds 20 star particles; after 3.1 s they and the explosion are gone.
        Assert.Equal(20, party.Cast<Transform>().Count(t => t.GetComponent<StarParticle>() != null));
        Host.Step(3.1f);
        Assert.Null(Overlay("Explosion"));
        Assert.Equal(0, party.Cast<Transform>().Count(t => t.GetComponent<StarParticle>() != null));
    }

    [Fact]
    public void MovingBombWaitsUntilItSlowsDown_AndASoftHitDoesNothing()
    {
        Rigidbody2D body = Scene.bomb.GetComponent<Rigidbody2D>();
        // A (0, 4) contact leaves the bomb on layer 0.
        Host.Contact(Scene.bomb, Soil, new Vector2(0, 4), new Vector2(30, 48));
        Host.Step(0.1f);
        Assert.Equal(0, Scene.bomb.layer);

        body.velocity = new Vector2(3, 0);
        Host.Contact(Scene.bomb, Soil, new Vector2(0, 6), new Vector2(30, 48));
        // A (0, 6) contact while moving at 3 still waits after 2.5 s, with the second material
        // glowing red at 0.1.
        Host.Step(2.5f);
        Assert.Equal(0, Scene.bomb.layer);
        Assert.Equal(Color.red * 0.1f, Bomb.renderer.materials[1].GetColor("_EmissionColor"));

        // Slowed to 2, the bomb explodes within 0.05 s.
        body.velocity = new Vector2(2, 0);
        Host.Step(0.05f);
        Assert.Equal(LayerMask.NameToLayer("hidden"), Scene.bomb.layer);
    }

    [Fact]
    public void VeryHardHitExplodesAtOnce_ButNotFromABumper()
    {
        // Tagging the basket as a bumper makes a (0, 16) contact with it harmless; the same
        // contact with soil explodes with no time step.
        Scene.basket.tag = "bumper";
        Scene.bomb.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
        Host.Contact(Scene.bomb, Scene.basket.GetComponent<Collider2D>(), new Vector2(0, 16), new Vector2(30, 48));
        Assert.Equal(0, Scene.bomb.layer);

        Host.Contact(Scene.bomb, Soil, new Vector2(0, 16), new Vector2(30, 48));
        Assert.Equal(LayerMask.NameToLayer("hidden"), Scene.bomb.layer);
    }

    [Fact]
    public void ExplodingBallCutsAStarAndIsHidden()
    {
        float before = SoilArea;
        Ball.Explode();
        // One frame is enough for the ball to be hidden, the soil cut and the explosion shown.
        Host.Frame();

        Assert.Equal(LayerMask.NameToLayer("hidden"), Scene.ball.layer);
        Assert.InRange(before - SoilArea, 100f, 200f);
        Assert.NotNull(Overlay("Explosion"));
    }
}
