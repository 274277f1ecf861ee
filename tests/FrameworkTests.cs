/*
 * Starts the game scene and checks its camera size, its looping background music and its home
 * panel. It then runs the home panel's move-in tween and checks the panel's start state, end state
 * and callback.
 */
using UnityEngine;
using Xunit;

public class FrameworkTests : SceneTest
{
    [Fact]
    public void GameSceneStartsWithCameraMusicAndHome()
    {
        Scene.Start("GameScene");
        Assert.Equal(5f, Camera.main.orthographicSize);
        AudioSource music = Obj("Sound").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("bg", music.clip.name);
        Assert.NotNull(Obj("Canvas/Home(Clone)").GetComponent<Panel.Home>());
    }

    [Fact]
    public void TransitionEndsInPlaceAndRunsItsCallback()
    {
        Scene.Start("GameScene");
        Panel.Home home = Obj("Home(Clone)").GetComponent<Panel.Home>();
        Panel.Home done = null;
        home.MoveInForUp<Panel.Home>(0.3f, DG.Tweening.Ease.InOutSine, h => done = h);
        Engine.Frame();
        // After one frame the panel starts above the screen with raycasts blocked. After 0.4 s,
        // which is longer than the 0.3 s tween, it rests at the origin, the callback has received
        // the panel and raycasts are allowed again.
        Assert.True(home.transform.localPosition.y > 1000);
        Assert.False(home.GetComponent<CanvasGroup>().blocksRaycasts);
        Engine.Wait(0.4f);
        Assert.Equal(Vector3.zero, home.transform.localPosition);
        Assert.Same(home, done);
        Assert.True(home.GetComponent<CanvasGroup>().blocksRaycasts);
    }
}
