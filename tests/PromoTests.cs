/*
 * Tests the app promotion widgets against two local HTTP servers that serve app catalogues. The
 * static constructor starts both servers once for the class: port 5081 serves the catalogue.json
 * from the test binaries' folder, and port 5082 serves a two-entry catalogue written to a temp
 * folder. Web resets the engine, points requests at a port through UNITY_WEB_BASE and adds a
 * FirstTime object. A widget created after Web fetches its data during the next EngineLoop.Run,
 * and Fresh.Console captures the log where URL openings and errors are written.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PromoTests
{
    static PromoTests()
    {
        PromoServer.Start("http://127.0.0.1:5081/", Path.Combine(AppContext.BaseDirectory, "catalogue.json"));
        string two = Path.Combine(Path.GetTempPath(), "ludo-tests", "two", "catalogue.json");
        Directory.CreateDirectory(Path.GetDirectoryName(two));
        // Both entries are approved and have empty icon and link fields.
        File.WriteAllText(two, "[" + string.Join(",", new[] { "1", "2" }.Select(id =>
            "{\"app_id\":\"" + id + "\",\"is_approve\":\"1\",\"application_name\":\"App " + id + "\",\"icon_link\":\"\",\"application_link\":\"\"}")) + "]");
        PromoServer.Start("http://127.0.0.1:5082/", two);
    }

    static void Web(int port)
    {
        Fresh.Engine();
        // Set before FirstTime is added, so that its request goes to the chosen port.
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE", "http://127.0.0.1:" + port);
        new GameObject("FirstTime").AddComponent<FirstTime>();
    }

    /// <summary>An app's tile: icon, name and its button, as both lists' prefabs have them.</summary>
    static GameObject Tile(string name)
    {
        var g = new GameObject(name) { isPrefab = true };
        g.AddComponent<Image>();
        g.AddComponent<Button>();
        // Each child carries an Image, a Text and a Button, so any child index a widget reads
        // finds the component it looks up.
        foreach (string part in new[] { "Icon", "Name", "Link" })
        {
            var child = new GameObject(part);
            child.transform.SetParent(g.transform);
            child.AddComponent<Image>();
            child.AddComponent<Text>();
            child.AddComponent<Button>();
        }
        return g;
    }

    static RectTransform ListApps()
    {
        var info = new GameObject("MoreApps").AddComponent<AppInfo>();
        info.content = new GameObject("Content").GetComponent<RectTransform>();
        info.data1 = Tile("App");
        // Two tenths of a unit is enough for the local fetch to finish and the list to fill.
        EngineLoop.Run(0.2f);
        return info.content;
    }

    [Fact]
    public void AppInfoListsTheCatalogueAndOpensAnAppsLink()
    {
        Web(5081);
        RectTransform content = ListApps();
        Assert.Equal(new[] { "Carrom Board", "Snakes and Ladders", "Chess Master" },
            Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetChild(0).GetComponent<Text>().text));
        // Tile width depends on the number of apps: 160 for the three-app catalogue, 200 for the
        // two-app one.
        Assert.Equal(160, content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(64, content.GetChild(2).GetComponent<Image>().sprite.texture.width);
        // Capture starts only here, so the log holds just what the click writes.
        var log = Fresh.Console();
        Assert.True(content.GetChild(2).GetComponent<Button>().Click());
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.chess", log.ToString());

        Web(5082);
        content = ListApps();
        Assert.Equal(2, content.childCount);
        Assert.Equal(200, content.GetChild(1).GetComponent<RectTransform>().sizeDelta.x);
    }

    [Fact]
    public void SplaceExitFillsItsNumberedSlots()
    {
        Web(5081);
        var exit = new GameObject("Exit").AddComponent<SplaceExit>();
        exit.id = 1008;
        exit.content = new GameObject("Grid").GetComponent<RectTransform>();
        // Slots are children named 1 to 3 and start inactive; the widget switches on only the
        // slots it fills.
        for (int slot = 1; slot <= 3; slot++)
        {
            var g = new GameObject(slot.ToString());
            g.transform.SetParent(exit.content);
            g.SetActive(false);
        }
        exit.Banner = Tile("Banner");
        exit.Banner1 = Tile("Banner1");
        exit.bannerSpite = new[] { LudoScene.Blank("a"), LudoScene.Blank("b"), LudoScene.Blank("c"), LudoScene.Blank("d") };
        EngineLoop.Run(0.2f);
        Transform first = exit.content.GetChild(0), second = exit.content.GetChild(1);
        Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
        Assert.False(exit.content.GetChild(2).gameObject.activeSelf);
        Assert.Equal("Carrom Board", first.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("Chess Master", second.GetChild(1).GetChild(1).GetComponent<Text>().text);
        Assert.Same(exit.bannerSpite[1], second.GetChild(1).GetComponent<Image>().sprite);
        Assert.Equal(64, first.GetChild(0).GetChild(0).GetComponent<Image>().sprite.texture.width);
    }

    [Fact]
    public void FirstTimePostsItsTokenOncePerInstallAndServerErrorsAreLogged()
    {
        // PromoServer.tokens is static and shared by the tests in this class, so the check counts
        // from the size before this test.
        int before = PromoServer.tokens.Count;
        Web(5081);
        EngineLoop.Run(0.2f);
        Assert.Equal(before + 1, PromoServer.tokens.Count);
        Assert.Equal("1008 " + Application.productName, PromoServer.tokens.Last());
        Assert.Equal(1, PlayerPrefs.GetInt("FirstTime"));
        // FirstTime has already been set to 1 in PlayerPrefs, so a second FirstTime in the same
        // run posts nothing.
        new GameObject("NextRun").AddComponent<FirstTime>();
        EngineLoop.Run(0.2f);
        Assert.Equal(before + 1, PromoServer.tokens.Count);

        Web(5089);
        var log = Fresh.Console();
        ListApps();
        // No server is started on 5089, so the requests made there fail; Split gives one more
        // piece than there are matches, so subtracting 1 counts exactly two refused connections.
        Assert.Equal(2, log.ToString().Split("Connection refused").Length - 1);
    }

    [Fact]
    public void TheGameOverScreenShowsTheInterstitialAndTheNativeAd()
    {
        Fresh.Game(2, 0, 2, 0);
        EngineLoop.Step();
        var log = Fresh.Console();
        GameManager.instance.showGameOver();
        EngineLoop.Run(1);
        // Split gives one more piece than there are matches, so a length of 2 means the
        // interstitial was shown once here, and 3 later means twice.
        Assert.Equal(2, log.ToString().Split("Interstitial ad shown").Length);
        Transform ad = NativeUnifiedUI.Instance.transform;
        // The native ad's parts are found by child index, so reordering the ad's children breaks
        // these checks.
        Assert.Equal("Test Ad: Google Mobile Ads", ad.GetChild(0).GetComponent<Text>().text);
        Assert.NotNull(ad.GetChild(1).GetComponent<RawImage>().texture);
        Assert.True(ad.GetChild(5).gameObject.activeSelf);
        Assert.True(ad.GetChild(4).GetComponent<Button>().Click());
        Assert.Contains("OpenURL: Install", log.ToString());
        GameUiManager.instance.showFullScreenAd();
        Assert.Equal(3, log.ToString().Split("Interstitial ad shown").Length);
    }
}
