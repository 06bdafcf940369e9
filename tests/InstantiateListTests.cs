using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class InstantiateListTests
{
    // A console button's UIGameObjectList names its own parts; a copy of the button names the copy's parts.
    [Fact]
    public void CopiedButtonListsItsOwnParts()
    {
        EngineLoop.Reset();
        var button = new GameObject("BarrageBtn");
        var on = new GameObject("On");
        var off = new GameObject("Off");
        on.transform.SetParent(button.transform, false);
        off.transform.SetParent(button.transform, false);
        var outside = new GameObject("Outside");
        button.AddComponent<UIGameObjectList>().objects = new[] { on, off, outside };

        var copy = Object.Instantiate(button);
        var list = copy.GetComponent<UIGameObjectList>().objects;
        Assert.Same(copy.transform.Find("On").gameObject, list[0]);
        Assert.Same(copy.transform.Find("Off").gameObject, list[1]);
        Assert.Same(outside, list[2]);

        Object.Destroy(button);
        EngineLoop.Frame();
        Assert.True(on == null);
        Assert.False(list[0] == null);
    }
}
