/*
 * Loads the main scene on top of the theater the program starts in and checks that it becomes
 * active. Asking again while it is loaded only makes it active, and unloading hands activity back
 * to the theater, after which the scene loads again. The finally restores the scene that was
 * active at launch.
 */
using UnityEngine.SceneManagement;
using ValleTra;
using VelteVio;
using Xunit;
using static VelteVio.YK_SceneLoaderManager;

[Collection("Program")]
public class SceneTests
{
    [Fact]
    public void MainSceneLoadsActiveAndUnloadsBackToTheTheater()
    {
        var scenes = ScriptManager.GetInstance().SceneLoaderManager;
        // Kept so the finally can make the launch scene active again, even when an assertion fails
        // partway.
        Scene launch = SceneManager.GetActiveScene();
        Assert.True(scenes.CheckSceneLoaded(DORDATORSceneName.CinemaTheater));
        try
        {
            // The call returns true at once while the load runs over later frames, with
            // InLoadingScene true until it ends.
            Assert.True(scenes.LoadAndActiveScene(DORDATORSceneName.Main, true));
            Assert.True(scenes.InLoadingScene);
            Assert.True(StartedProgram.RunUntil(() => !scenes.InLoadingScene, 5), "the scene did not load");
            Assert.Equal("iVALLETRA", SceneManager.GetActiveScene().name);

            // Loaded already: it is only made active again.
            Assert.True(scenes.LoadAndActiveScene(DORDATORSceneName.Main, true));
            // No new load starts for a scene that is already loaded, so InLoadingScene stays
            // false.
            Assert.False(scenes.InLoadingScene);

            scenes.UnLoadScene(DORDATORSceneName.Main, DORDATORSceneName.CinemaTheater);
            // The theater is active right after the call, while the unload itself finishes over
            // later frames, hence the wait below.
            Assert.Equal("iDORDATOR_MovieTheater", SceneManager.GetActiveScene().name);
            Assert.True(StartedProgram.RunUntil(() => !scenes.CheckSceneLoaded(DORDATORSceneName.Main), 5), "the scene did not unload");
            // Once unloaded it can be loaded again.
            Assert.True(scenes.LoadAndActiveScene(DORDATORSceneName.Main, false));
            Assert.True(StartedProgram.RunUntil(() => !scenes.InLoadingScene, 5));
            scenes.UnLoadScene(DORDATORSceneName.Main, DORDATORSceneName.CinemaTheater);
            Assert.True(StartedProgram.RunUntil(() => !scenes.CheckSceneLoaded(DORDATORSceneName.Main), 5));
        }
        finally
        {
            SceneManager.SetActiveScene(launch);
        }
    }
}
