/*
 * Checks that one set of managers is built at start with its store, portal and ad providers. The
 * set must survive a trip to the game scene and back without duplicates or errors, and
 * AdManager.Instance must be able to build it from the loader's prefab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
    [Fact]
    public void OneManagersSetWithBazaarProvidersSurvivesSceneLoads()
    {
        Fresh.Start();
        AdManager ads = Assert.Single(Object.FindObjectsOfType<AdManager>());
        Assert.Same(ads, AdManager.Instance);
        Assert.NotNull(ads.MyAdadBanner);
        Assert.NotNull(ads.GetComponent<AdManager.TapsellVideo>());
        Assert.Single(Object.FindObjectsOfType<StoreManager>());
        Assert.Single(Object.FindObjectsOfType<PortalManager>());

        Fresh.Run("UIManager.changeUIStat mission", "click 1", "wait 1");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Fresh.Run("MissionController.backToMainMenu", "wait 0.5");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // After the round trip the same AdManager is still the only one, so the loader does not
        // add a second set.
        Assert.Same(ads, Assert.Single(Object.FindObjectsOfType<AdManager>()));
        Assert.Single(Object.FindObjectsOfType<StoreManager>());
        Assert.Single(Object.FindObjectsOfType<ManagersLoader>());
        Assert.Empty(Host.Errors);

        // Instance asked for before any AdManager has woken: the loader's prefab builds its providers.
        Object.Destroy(ads.gameObject);
        // Destroy takes effect at the end of the frame, so a short wait is needed before no
        // AdManager is left.
        Fresh.Run("wait 0.1");
        ManagersLoader loader = Object.FindObjectOfType<ManagersLoader>();
        GameObject prefab = loader.ManagersPrefab;
        // The prefab is copied and marked as an asset so that the test can change and destroy the
        // copy, and finally puts the original back.
        Host.Build(() => { loader.ManagersPrefab = Object.Instantiate(prefab); Host.MakeAsset(loader.ManagersPrefab); });
        try { Assert.NotNull(AdManager.Instance.MyAdadBanner); }
        finally { Object.Destroy(loader.ManagersPrefab); loader.ManagersPrefab = prefab; Fresh.Run("wait 0.1"); }
    }
}
