using System.IO;
using UnityEngine;
using Xunit;

// NGUI events reaching the project's own components: a click sent as the engine message OnClick runs the
// handler the component hooked on UIEventListener, and a scroll bar's onChange drives the component.
[Collection("Engine")]
public class NguiTests
{
    public NguiTests()
    {
        EngineLoop.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "ngui-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        EngineLoop.DataFolder = folder;
        EngineLoop.ResourcesFolder = folder;
    }

    [Fact]
    public void ClickingTheRightArrowOfAScrollPromptScrollsItsBarToTheEnd()
    {
        GameObject root = new GameObject("prompt");
        UIScrollBar bar = new GameObject("bar").AddComponent<UIScrollBar>();
        bar.value = 0f;
        GameObject left = new GameObject("left");
        GameObject right = new GameObject("right");
        ScrollPrompt prompt = root.AddComponent<ScrollPrompt>();
        prompt.uiScrollBar = bar;
        prompt.leftProTrs = left.transform;
        prompt.rightProTrs = right.transform;
        EngineLoop.RunFrame(0.1f);
        Assert.Equal(Vector3.zero, left.transform.localScale);

        right.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        EngineLoop.RunFrame(0.1f);
        Assert.InRange(bar.value, 0.04f, 0.06f);
        Assert.Equal(Vector3.one, left.transform.localScale);
        Assert.Equal(Vector3.one, right.transform.localScale);

        for (int i = 0; i < 25; i++) EngineLoop.RunFrame(0.1f);
        Assert.Equal(1f, bar.value);
        Assert.Equal(Vector3.zero, right.transform.localScale);
    }
}
