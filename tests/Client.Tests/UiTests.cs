using System.IO;
using UnityEngine;
using Xunit;

// A project panel opened through UIManager from a view on disk: its view arrives (OnUIResLoaded
// fills it), the next frame starts it (OnStart hooks its buttons), it is found by type, and its
// OK button calls back and closes it.
[Collection("Engine")]
public class UiTests
{
    const string View = @"{""name"":""ConfirmWithCheckPanel"",""active"":true,""children"":[
        {""name"":""Anchor"",""children"":[{""name"":""Offset"",""children"":[
            {""name"":""Close""},
            {""name"":""Title"",""components"":[{""type"":""UILabel""}]},
            {""name"":""Text"",""components"":[{""type"":""UILabel""}]},
            {""name"":""Switch"",""components"":[{""type"":""UIToggle""}]},
            {""name"":""Tip"",""components"":[{""type"":""UILabel""}]},
            {""name"":""OK"",""children"":[{""name"":""Text"",""components"":[{""type"":""UILabel""}]}]},
            {""name"":""Cancel"",""children"":[{""name"":""Text"",""components"":[{""type"":""UILabel""}]}]}
        ]}]}]}";

    public UiTests()
    {
        EngineLoop.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "ui-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "UI/Panel/PlayerInfoPanel"));
        File.WriteAllText(Path.Combine(folder, "UI/Panel/PlayerInfoPanel/ConfirmWithCheckPanel.prefab"), View);
        EngineLoop.DataFolder = folder;
        EngineLoop.ResourcesFolder = folder;
        // The game registers its view loader at start; the synchronous path instantiates the view
        // and hands it to the canvas.
        UI.ExMethodRegForUI.InitMethod(null, null, null,
            (path, pool, sync, callback, arr) => callback(((GameObject)Object.Instantiate(Resources.Load(path))).transform, path, arr),
            null, null, null, null, null, null, null, null, null, null);
        Common.UIManager.Destroy();
        Common.UIManager.Instance.Initialize();
    }

    [Fact]
    public void PanelOpensFromItsViewStartsIsFoundAndClosesFromItsButton()
    {
        bool? answer = null;
        ConfirmWithCheckPanel panel = ConfirmWithCheckPanel.Open("Sell it?", null, check => answer = check);

        Assert.True(panel.hasLoaded);
        Transform offset = panel.rootTransform.Find("Anchor/Offset");
        Assert.Equal("Sell it?", offset.Find("Text").GetComponent<UILabel>().text);
        Assert.Same(panel, Common.UIManager.Instance.FindUISceneByType<ConfirmWithCheckPanel>());

        GameObject ok = offset.Find("OK").gameObject;
        ok.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Assert.Null(answer);

        EngineLoop.RunFrame(0.1f);
        ok.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

        Assert.Equal(false, answer);
        Assert.Null(Common.UIManager.Instance.FindUISceneByType<ConfirmWithCheckPanel>());
    }

    // A Sig channel (a group of its own, as Sig.scene is shared with the game code other tests run):
    // the first subscriber takes the default listener's place, and leaving puts the default back.
    [Fact]
    public void SigChannelReachesItsSubscriberInPlaceOfTheDefaultListener()
    {
        Game.SigDef.EnterScene dummy = Game.SigDef.dummy_handle_EnterScene;
        Game.scene_SigGroup scene = new Game.scene_SigGroup();
        int entered = 0;
        Game.SigDef.EnterScene onEnter = mapid => entered = mapid;

        scene.slot_EnterScene += onEnter;
        scene.emit_EnterScene(12);

        Assert.Equal(12, entered);
        Assert.Equal(new System.Delegate[] { onEnter }, scene.emit_EnterScene.GetInvocationList());
        scene.slot_EnterScene -= onEnter;
        Assert.Equal(dummy, scene.emit_EnterScene);
    }
}
