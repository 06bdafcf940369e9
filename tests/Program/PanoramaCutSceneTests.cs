using System.Reflection;
using UnityEngine;
using ValleTra;
using Xunit;
using Trigger = ValleTra.YKPanoramaCutScene.BlackCatPanoramaTriggerType;

/// <summary>
/// The panorama cut scene's state machine, as its Awake builds it and its Update runs it, driven by the event the
/// panorama manager raises: fade in, the loading animation until the video has started, fade out; a quit resets it.
/// </summary>
[Collection("Program")]
public class PanoramaCutSceneTests
{
    static void Raise(Trigger trigger) => EventMgr.TriggerEvent(EventMgr.OnVideoPanoramaFadeAnimationStateChanged, (int)trigger);

    [Fact]
    public void TheCutSceneWaitsForTheStartBeforeFadingOutAndAQuitResetsIt()
    {
        // The scene's object with its serialized parts: the black root, the loading animation and the faded renderer.
        var go = new GameObject("cut scene");
        go.SetActive(false);
        var cut = go.AddComponent<YKPanoramaCutScene>();
        var data = cut.MFsmCutSceneData = new YKPanoramaCutScene.FSMCutSceneData { mRoot = new GameObject("black"), mAnimationTarget = new GameObject("loading") };
        data.mRoot.transform.SetParent(go.transform);
        data.mAnimationTarget.transform.SetParent(go.transform);
        data.mTargetMaterailMeshRender = data.mRoot.AddComponent<MeshRenderer>();
        data.mTargetMaterailMeshRender.sharedMaterial = new Material((Shader)null);
        go.SetActive(true);
        try
        {
            Assert.False(cut.IsShowingCutSceneBlack());
            Raise(Trigger.StartCutScene);
            Assert.True(StartedProgram.RunUntil(() => data.mAnimationTarget.activeSelf, 2), "no loading animation after the fade in");
            Assert.True(cut.IsShowingCutSceneBlack());

            // Its time is over, yet it stays until the video has started.
            StartedProgram.RunUntil(() => false, 1.5);
            Assert.True(data.mAnimationTarget.activeSelf);
            Raise(Trigger.OnStarted);
            Assert.True(StartedProgram.RunUntil(() => !cut.IsShowingCutSceneBlack(), 2), "the cut scene did not fade out");
            Assert.False(data.mAnimationTarget.activeSelf);
            Assert.Equal(0f, data.mTargetMaterailMeshRender.sharedMaterial.color.a);

            // A quit leaves whatever state is current.
            Raise(Trigger.StartCutScene);
            Assert.True(StartedProgram.RunUntil(() => data.mAnimationTarget.activeSelf, 2));
            Raise(Trigger.Quit);
            Assert.True(StartedProgram.RunUntil(() => !cut.IsShowingCutSceneBlack(), 0.2), "the quit did not reset the cut scene");
            Assert.False(data.mAnimationTarget.activeSelf);
        }
        finally
        {
            Object.Destroy(go);
            StartedProgram.RunUntil(() => false, 0.1);
            typeof(YKPanoramaCutScene).GetField("mIns", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
