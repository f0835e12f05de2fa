/*
 * Runs the ad, analytics, sharing and recording integrations against recording fakes, and the
 * hotlink request against a real local TCP listener. The static constructor points http_proxy at
 * that listener, so the game's outgoing HTTP request arrives here. Accept waits for one request
 * and skips its headers, and Reply answers with a fixed URL body and closes the connection. The
 * other tests click buttons, fire fake plugin callbacks and check the recorded calls, events,
 * opened URLs and active objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Prime31;
using UnityEngine;
using Velvovex;
using Xunit;

public class ServiceTests
{
    // HttpClient reads http_proxy once, at the first request of the process.
    static readonly TcpListener Promo = new TcpListener(IPAddress.Loopback, 0);

    /// <summary>
    /// Runs before any test in the class, so the variable is set before the first request. Port 0
    /// lets the system pick a free port, which is read back from LocalEndpoint.
    /// </summary>
    static ServiceTests()
    {
        Promo.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)Promo.LocalEndpoint).Port);
    }

    static TcpClient Accept()
    {
        // Waits up to 5 s for a connection. The request line must name the geturl path, and the
        // loop consumes headers up to the blank line that ends them.
        Assert.True(SpinWait.SpinUntil(Promo.Pending, 5000));
        TcpClient client = Promo.AcceptTcpClient();
        StreamReader reader = new StreamReader(client.GetStream());
        Assert.Contains("promo.example/geturl.php", reader.ReadLine());
        while (reader.ReadLine() != "") { }
        return client;
    }

    static void Reply(TcpClient client)
    {
        // Content-Length 19 matches the 19-byte body, and Connection: close together with the
        // dispose marks the response as complete.
        client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 19\r\nConnection: close\r\n\r\nhttp://app.example/"));
        client.Dispose();
    }

    static bool Active(string name) { return Scene.Find(name).activeSelf; }

    static string Recording()
    {
        // Joins the names of the visible recording buttons, so an empty string means none is shown
        // and RecordShare means Record and Share are both visible.
        return (Active("RecordButton") ? "Record" : "") + (Active("StopButton") ? "Stop" : "") + (Active("ShareRecordButton") ? "Share" : "");
    }

    static bool Opened(string url) { return TestGame.Log.Contains("OpenURL: " + url); }

    [Fact]
    public void MoreAppsQuitInterstitialHotlinkButtonsAndStoreBanner()
    {
        TestGame.Start();
        Assert.True(Scene.Click("MoreAppsButton"));
        Assert.Equal(new[] { "CacheMoreApps", "ShowMoreApps" }, Chartboost.Calls);
        Assert.Contains(Flurry.Events, e => e.Name == "Open_AppWall");
        // The first quit check shows the end interstitial and returns false; only the second check
        // reports quitting.
        Assert.False(ChartboostController.Instance.UpdateQuit());
        Assert.Equal("end", AdServer.OpenInterstitial);
        Assert.True(ChartboostController.Instance.UpdateQuit());

        GameObject hotlink0 = Scene.Find("Hotlink0");
        // A slot stays unclickable and hidden until properties are announced with a hotlink added,
        // and one hotlink fills only slot 0.
        Assert.False(hotlink0.collider.enabled || Active("Hotlink0Label") || hotlink0.GetComponent<UITexture>().enabled);
        Texture2D icon = new Texture2D(4, 4);
        AdServer.AddHotlink("http://one.example/", icon);
        AdServerCustomManager.AnnouncePropertiesLoaded();
        Assert.True(hotlink0.collider.enabled && Active("Hotlink0Label") && hotlink0.GetComponent<UITexture>().enabled);
        Assert.Same(icon, hotlink0.GetComponent<UITexture>().mainTexture);
        Assert.False(Scene.Find("Hotlink1").collider.enabled || Active("Hotlink1Label"));
        Assert.True(Scene.Click("Hotlink0"));
        Assert.True(Opened("http://one.example/"));
        UnityEngine.Object.Destroy(hotlink0);
        Host.RunFrames(1);
        // Announcing again after the slot's object is destroyed must not log an error, which
        // NoErrors checks at the end.
        AdServerCustomManager.AnnouncePropertiesLoaded();

        Scene.Click("ShopButton");
        Assert.True(Active("BannerStore"));
        StoreController.Instance.HideStore(true);
        Assert.False(Active("BannerStore"));
        TestGame.NoErrors();
    }

    [Fact]
    public void AdsFlagSwitchesInterstitialsAndBannersAfterTheTutorial()
    {
        // Starting with the briefing unseen keeps the hiding banner up until the tutorial ends.
        TestGame.Start("WasBriefing=0");
        SaveController.Instance.IsEnableAds = true;
        Assert.True(Active("BannerHide"));
        BriefingController.Instance.EndBriefing();
        Assert.False(Active("BannerHide"));

        // Turning ads off raises the hiding banner again and stops both periodic interstitial
        // modes and the quit interstitial, and no ad call may have been made.
        SaveController.Instance.IsEnableAds = false;
        Assert.True(Active("BannerHide"));
        Assert.False(AdServer.EnableShowPeriodicInterstitial || AdServer.EnableShowTimePeriodicInterstitial);
        Assert.False(ChartboostController.Instance.UpdateQuit());
        Assert.Empty(AdServer.Calls);
        TestGame.NoErrors();
    }

    [Fact]
    public void HotlinkOpensTheAnsweredUrlAndScreenshotShowsItsPopup()
    {
        TestGame.Start();
        // The reply runs on another thread because frames are driven on this one. The second click
        // while a request is pending must not open another connection, which the final Pending
        // check confirms.
        Task answer = Task.Run(() => Reply(Accept()));
        Assert.True(Scene.Click("HotlinkButton"));
        Assert.True(Scene.Click("HotlinkButton"));
        Host.RunSeconds(0.5f);
        answer.Wait();
        Assert.True(Opened("http://app.example/"));
        Assert.False(Promo.Pending());

        File.Delete("screenshot.png");
        Assert.True(Scene.Click("ScreenshotButton"));
        Assert.True(File.Exists("screenshot.png"));
        // The file is written at click time, but its popup appears only between 0.45 s and 0.55 s
        // later.
        Host.RunSeconds(0.45f);
        Assert.False(Active("ScreenshotWindow"));
        Host.RunSeconds(0.1f);
        Assert.True(Active("ScreenshotWindow"));
        TestGame.NoErrors();
    }

    [Fact]
    public void HotlinkGivesUpAfterSixSecondsWithoutAnswer()
    {
        TestGame.Start();
        // The first request is accepted but never answered. After 6.6 s the game must have given
        // it up, and neither request may lead to an OpenURL entry.
        Task<TcpClient> silent = Task.Run(() => Accept());
        Scene.Click("HotlinkButton");
        Host.RunSeconds(6.6f);
        Task answer = Task.Run(() => Reply(Accept()));
        Scene.Click("HotlinkButton");
        answer.Wait();
        silent.Result.Dispose();
        Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("OpenURL"));
    }

    [Fact]
    public void TapjoyAsksPointsAndPaysEarnedOnes()
    {
        TestGame.Start();
        Assert.Equal("local-app-id", TapjoyController.Instance.m_appId);
        // At start the controller reads the app id from settings and asks for points once,
        // receiving 0.
        Assert.Equal(new[] { "GetTapPoints -> 0" }, TapjoyPlugin.Calls);

        Scene.Click("ShopButton");
        Scene.Click("HeartsButton");
        Assert.True(Scene.Click("InAppButton"));
        Assert.Equal(TapjoyViewType.OFFERWALL, TapjoyPlugin.OpenView);
        int money = MoneyBar.Instance.money;
        // Earned points go straight into the money bar. Closing the offer wall asks for the
        // balance again, which now returns 50.
        TapjoyPlugin.EarnTapPoints(50);
        Assert.Equal(money + 50, MoneyBar.Instance.money);
        TapjoyPlugin.CloseView();
        Assert.Equal("GetTapPoints -> 50", TapjoyPlugin.Calls[TapjoyPlugin.Calls.Count - 1]);
        TestGame.NoErrors();
    }

    [Fact]
    public void FlurryLogsSessionAndEventsOnlyWhileEnabled()
    {
        TestGame.Start();
        // Waiting 2.1 s lets the delayed start event fire before the other events.
        Host.RunSeconds(2.1f);
        Scene.Click("ShopButton");
        StoreController.Instance.HideStore(true);
        Scene.Click("BallButton");
        Scene.Tap(300f, 300f);
        FlurryController.Instance.EarnedMoney(3, 40);
        Assert.Equal(new[] { "Start_Application", "Open_Store", "Tap", "Money" }, Flurry.Events.ConvertAll(e => e.Name));
        // EarnedMoney stores its second argument under a key named after its first.
        Assert.Equal("40", Flurry.Events[3].Parameters["3"]);
        // Pausing ends the session once. After isEnabled is cleared, neither events nor another
        // session end are recorded.
        Host.Pause(true);
        Assert.Equal(1, Flurry.SessionsEnded);

        Flurry.Events.Clear();
        FlurryController.Instance.isEnabled = false;
        FlurryController.Instance.OpenStore();
        FlurryController.Instance.EarnedMoney(1, 5);
        Host.Pause(true);
        Assert.Empty(Flurry.Events);
        Assert.Equal(1, Flurry.SessionsEnded);
    }

    [Fact]
    public void ShareButtonOpensTheDialogWithTheBuildSettings()
    {
        TestGame.Start();
        Assert.True(Scene.Click("ShareButton"));
        // The dialog parameters come from the build settings: a store link ending in the bundle
        // id, the name, the icon address and a caption that starts with a fixed phrase.
        Dictionary<string, string> shared = FacebookCombo.LastDialogParameters;
        Assert.Equal("stream.publish", FacebookCombo.LastDialogMethod);
        Assert.EndsWith("?id=com.example.ragdollgame", shared["link"]);
        Assert.Equal("Ragdoll Game", shared["name"]);
        Assert.Equal("http://localhost/icon.png", shared["picture"]);
        Assert.StartsWith("Have you ever dreamed to Ragdoll Game?", shared["caption"]);
        TestGame.NoErrors();
    }

    [Fact]
    public void RecordingButtonsFollowTheRecordingEvents()
    {
        TestGame.Start();
        Assert.Equal("", Recording());
        // The buttons follow the events: Record when recording is ready, Stop while recording,
        // Record and Share after stopping, and none once recording becomes unavailable.
        Everyplay.AnnounceReadyForRecording(true);
        Assert.Equal("Record", Recording());
        Assert.True(Scene.Click("RecordButton"));
        Assert.Equal("Stop", Recording());
        Assert.True(Scene.Click("StopButton"));
        Assert.Equal("RecordShare", Recording());
        Assert.Equal("Ragdoll Game", Everyplay.Metadata["Title"]);
        // Sharing replays the last recording.
        Assert.True(Scene.Click("ShareRecordButton"));
        Assert.Equal("PlayLastRecording", Everyplay.Calls[Everyplay.Calls.Count - 1]);
        Everyplay.AnnounceReadyForRecording(false);
        Assert.Equal("", Recording());
        TestGame.NoErrors();
    }
}
