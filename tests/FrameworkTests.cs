using System.IO;
using UnityEngine;
using UnityEngine.UI;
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
    public void FindComponentFindsAnInactiveGrandchild()
    {
        GameObject root = new GameObject("root");
        GameObject child = new GameObject("child");
        child.transform.SetParent(root.transform);
        GameObject grandchild = new GameObject("grandchild");
        grandchild.transform.SetParent(child.transform);
        Text text = grandchild.AddComponent<Text>();
        child.SetActive(false);
        Assert.Same(text, WJUtils.FindComponent<Text>(root, "grandchild"));
        Assert.Null(WJUtils.FindComponent<Text>(root, "child"));
    }

    public class OrderPanel : EffectWidget
    {
        public string Calls = "";
        protected override void SuperOnAwake() { base.SuperOnAwake(); Calls += "Awake "; }
        protected override void SuperOnStart() { Calls += "Start "; }
    }

    [Fact]
    public void PanelManagerSetsUpAfterAwakeAndBeforeStart()
    {
        Scene.Start("GameScene");
        Directory.CreateDirectory(Path.Combine(Dir, "P"));
        File.WriteAllText(Path.Combine(Dir, "P", "Order.prefab"), "{\"name\": \"Order\", \"components\": {\"OrderPanel\": {}}}");
        Resources.RootPath = Dir;
        OrderPanel panel = PanelManager.Create<OrderPanel>("P/Order", GameObject.Find("Canvas"), p => p.Calls += "setup ");
        Engine.Frame();
        Assert.Equal("Awake setup Start ", panel.Calls);
        Assert.Throws<System.ArgumentException>(() => PanelManager.Create<OrderPanel>("P/None", GameObject.Find("Canvas"), null));
    }

    [Fact]
    public void LevelFileWrittenByResourceManagerReadsBack()
    {
        string config = Path.Combine(Dir, "MapConfig") + "/";
        ResourceManager.CreateFile(config, "level_1001", "{\"root\":[]}");
        Assert.Equal("{\"root\":[]}", ResourceManager.LoadFile(config, "level_1001"));
        Assert.Null(ResourceManager.LoadFile(config, "level_1002"));
        Assert.Null(ResourceManager.LoadImageByte(config, "level_1001"));
    }

    [Fact]
    public void GetStringFormatsItsArgument()
    {
        Assert.Equal("第12关", Common.GetString("@1009", 12));
        Assert.Equal("@9999", Common.GetString("@9999"));
    }

    [Fact]
    public void TransitionEndsInPlaceAndRunsItsCallback()
    {
        Scene.Start("GameScene");
        Panel.Home home = Obj("Home(Clone)").GetComponent<Panel.Home>();
        Panel.Home done = null;
        home.MoveInForUp<Panel.Home>(0.3f, DG.Tweening.Ease.InOutSine, h => done = h);
        Engine.Frame();
        Assert.True(home.transform.localPosition.y > 1000);
        Assert.False(home.GetComponent<CanvasGroup>().blocksRaycasts);
        Engine.Wait(0.4f);
        Assert.Equal(Vector3.zero, home.transform.localPosition);
        Assert.Same(home, done);
        Assert.True(home.GetComponent<CanvasGroup>().blocksRaycasts);
    }
}
