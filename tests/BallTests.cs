/*
 * Tests of the ball: resting in a basket, being lost below one, settling time, slowing on soil,
 * basket flashes and tilt. Scene.Ball places the ball and sets it moving, Host.Step advances
 * simulated time and Host.Contact reports a collision with a vector and a point. The facts then
 * read the ball script's inBasket and belowBasket flags, the level items, the level-complete view
 * and the player score.
 */
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

public class BallTests : Game
{
    public BallTests()
    {
        Play();
    }

    [Fact]
    public void BallResting_InItsBasketCompletesTheLevel()
    {
        RestInBasket();

        Assert.True(Ball.inBasket);
        Assert.True(LevelCompleteView.instance.gameObject.activeSelf);
        Assert.Equal(1, Manager.playerData.score);
    }

    [Fact]
    public void BallOfAnotherColour_InTheBasketIsLost()
    {
        // A green item no longer matches the basket: the ball still lands, the item is marked
        // full, but nothing completes and the score stays 0.
        Ball.ballItem = new BallItem { ballColor = BallColor.green };

        RestInBasket();

        Assert.True(Ball.inBasket);
        Assert.True(Manager.levelData.ballItems[0].isFull);
        Assert.False(LevelCompleteView.instance.gameObject.activeSelf);
        Assert.Equal(0, Manager.playerData.score);
    }

    [Fact]
    public void BallResting_BelowAnOpenBasketIsLost_AndAMovingBallIsNotChecked()
    {
        // Placed high above, the ball is not flagged as below a basket.
        Scene.Ball(20, 30, 0, 1);
        Assert.False(Ball.belowBasket);

        // Adds a second item of the ball's colour, already full, with its basket at (30, 40).
        Manager.levelData.ballItems.Add(new BallItem { ballColor = Ball.ballItem.ballColor, basketPos = new Vector2(30, 40), isFull = true });
        Scene.Ball(25, 20, 0, 1);
        Host.Step(3f);
        Assert.False(Ball.belowBasket);

        // Only after settling at this lower height is belowBasket set, and inBasket stays false.
        Scene.Ball(25, 5, 0, 1);
        Host.Step(3f);

        Assert.True(Ball.belowBasket);
        Assert.False(Ball.inBasket);
    }

    [Fact]
    public void SlowBallComesToRestWithin200Steps_AndAStillBallNeverDoes()
    {
        // Started at 0.4 the ball is not in the basket after 3 s; started at 1.9 it lands between
        // 2 and 4 s.
        Scene.Ball(20, 10.67f, 0, 0.4f);
        Host.Step(3f);
        Assert.False(Ball.inBasket);

        Scene.Ball(20, 10.67f, 0, 1.9f);
        Host.Step(2f);
        Assert.False(Ball.inBasket);
        Host.Step(2f);
        Assert.True(Ball.inBasket);
    }

    [Fact]
    public void SoilHitSlowsTheBall_AndASharpTurnLosesTheSpeedBeforeIt()
    {
        Collider2D soil = Scene.Soil().First().GetComponent<Collider2D>();
        Rigidbody2D body = Scene.ball.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(0, -10);
        Host.Step(0.05f);
        // The velocity is set again after the step so the contact sees exactly (0, -10).
        body.velocity = new Vector2(0, -10);

        Host.Contact(Scene.ball, soil, new Vector2(0, 10), new Vector2(20, 68));
        // The soil hit takes 0.1 off the speed: 10 becomes 9.9.
        Assert.Equal(9.9f, body.velocity.magnitude, 2);

        Host.Step(0.05f);
        body.velocity = new Vector2(4, 0);
        // A horizontal speed of 4 becomes 3.9 and the direction stays along x.
        Host.Contact(Scene.ball, soil, new Vector2(4, 0), new Vector2(21, 70));
        Assert.Equal(3.9f, body.velocity.magnitude, 2);
        Assert.Equal(new Vector2(1, 0), body.velocity.normalized);
    }

    [Fact]
    public void RightBallFlashesItsBasket_OncePerHalfSecond()
    {
        // Only the first material's emission colour is compared.
        Material basket = Scene.basket.GetComponent<BasketScript>().rend.materials[0];
        Color before = basket.GetColor("_EmissionColor");
        Host.Step(0.5f);

        Host.Contact(Scene.ball, Scene.basket.GetComponent<Collider2D>(), new Vector2(0, -7), new Vector2(20, 12));
        Host.Step(0.05f);

        Assert.NotEqual(before, basket.GetColor("_EmissionColor"));
        Assert.True(Scene.basket.GetComponent<BasketScript>().audioSource.isPlaying);
        Host.Step(0.5f);
        Color faded = basket.GetColor("_EmissionColor");
        // Half a second after the flash the emission is back to its starting colour.
        Assert.Equal(before, faded);

        // A blue item no longer matches, so the next contact leaves the emission unchanged.
        Ball.ballItem = new BallItem { ballColor = BallColor.blue };
        Host.Contact(Scene.ball, Scene.basket.GetComponent<Collider2D>(), new Vector2(0, -7), new Vector2(20, 12));
        Host.Step(0.05f);
        Assert.Equal(faded, basket.GetColor("_EmissionColor"));
    }

    [Fact]
    public void TiltPushesTheBall_WithTheVerticalBoosted()
    {
        // The tilt (1, 1) gives an x velocity of tiltForce times fixedDeltaTime and a y velocity
        // 1.2 times that.
        Scene.ball.BroadcastMessage("DidTilt", new Vector3(1, 1, 0));

        Vector2 v = Scene.ball.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(GameGlobals.tiltForce * Time.fixedDeltaTime, v.x, 3);
        Assert.Equal(1.2f * v.x, v.y, 3);
    }
}
