using AdmobAdLib;
using MELRATEC.Adverts;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    static AdManager Manager(int playsAllowed)
    {
        var manager = new GameObject("AdManager").AddComponent<AdManager>();
        manager.m_numberOfPlaysAllowed = playsAllowed;
        return manager;
    }

    static IASTexture Advert()
    {
        var go = new GameObject("IAS");
        go.AddComponent<UITexture>();
        return go.AddComponent<IASTexture>();
    }

    static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void MenuLoadsTheAdvertOpensTheSecondScreenAndPlaysAfterTheInterstitial()
    {
        Manager(3);
        var advert = Advert();
        var menu = new GameObject("Menu").AddComponent<MainMenuActions>();
        menu.m_firstScreen = new GameObject("First screen");
        menu.m_secondScreen = Hidden("Second screen");
        menu.m_tutorial = Hidden("Tutorial");
        menu.m_trail = Hidden("Trail");

        // From the first screen, play loads level 1 at once. Resetting loadedLevel to 0 lets the
        // next load show.
        menu.PlayGame();
        Assert.Equal(1, Application.loadedLevel);
        Application.loadedLevel = 0;

        Engine.Run(0.04f);
        Assert.NotNull(advert.GetComponent<UITexture>().mainTexture);

        menu.GotoSecondScreen();
        Assert.True(menu.m_secondScreen.activeInHierarchy && menu.m_tutorial.activeInHierarchy && menu.m_trail.activeInHierarchy);
        Assert.False(menu.m_firstScreen.activeInHierarchy);

        // On the second screen, play shows an interstitial and loads nothing. The next play loads
        // level 1, the first Close loads it again, and the second Close loads nothing.
        menu.PlayGame();
        Assert.Contains("AdMob: interstitial shown", Lines);
        Assert.Equal(0, Application.loadedLevel);
        menu.PlayGame();
        Assert.Equal(1, Application.loadedLevel);
        Application.loadedLevel = 0;
        AdmobAd.Instance().Close();
        Assert.Equal(1, Application.loadedLevel);
        Application.loadedLevel = 0;
        AdmobAd.Instance().Close();
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void InterstitialShowsOnEveryThirdPlayAndCountsAgainWithoutAnAd()
    {
        var manager = Manager(3);
        // With three plays allowed, six plays log the interstitial twice, on every third play, but
        // none is shown before the manager's first step.
        for (int play = 0; play < 6; play++) manager.ShowInterstitial();
        Assert.Equal(2, Count("Showing Interstitial"));
        Assert.Equal(0, Count("AdMob: interstitial shown"));

        Engine.Step();
        // The count kept running, so the third play after the step, the ninth in all, shows the ad
        // and logs AdShown.
        manager.ShowInterstitial();
        manager.ShowInterstitial();
        Assert.Equal(0, Count("AdMob: interstitial shown"));
        manager.ShowInterstitial();
        Assert.Equal(1, Count("AdMob: interstitial shown"));
        Assert.Contains("Analytics: External Advertisements / AdShown / Screen: MainMenu / -1", Lines);
        // The next three plays show nothing until Close requests a new interstitial.
        for (int play = 0; play < 3; play++) manager.ShowInterstitial();
        Assert.Equal(1, Count("AdMob: interstitial shown"));

        int requests = Count("AdMob: interstitial requested");
        AdmobAd.Instance().Close();
        Assert.Equal(requests + 1, Count("AdMob: interstitial requested"));
        // With zero plays allowed, the next play shows the ad at once, and Tap logs the click.
        manager.m_numberOfPlaysAllowed = 0;
        manager.ShowInterstitial();
        Assert.Equal(2, Count("AdMob: interstitial shown"));
        AdmobAd.Instance().Tap();
        Assert.Contains("Analytics: External Advertisements / AdClicked / Screen: MainMenu / -1", Lines);
    }

    [Fact]
    public void SecondAdManagerDestroysItself()
    {
        var first = Manager(3);
        var second = Manager(3);
        // The second manager is found inactive, leaving only the first for FindObjectsOfType.
        Assert.False(second.gameObject.activeInHierarchy);
        Assert.Equal(new[] { first }, GameObject.FindObjectsOfType<AdManager>());
    }

    [Fact]
    public void InHouseAdvertIsShownAndOpensItsAddressOnlyWhenItHasOne()
    {
        var manager = Manager(3);
        var advert = Advert();
        IAS.Instance.AdUrl = "http://localhost/advert";
        Engine.Step();

        // Each call fetches an advert that arrives after one step, so two calls log AdShown twice.
        manager.LoadIAS();
        manager.LoadIAS();
        Engine.Step();
        Assert.Equal(2, Count("Analytics: Internal Advertisements / AdShown"));
        Assert.True(advert.gameObject.activeInHierarchy);
        Assert.NotNull(advert.GetComponent<UITexture>().mainTexture);
        Assert.Contains("Analytics: Internal Advertisements / AdShown / Screen: MainMenu / -1", Lines);

        advert.OpenURL();
        Assert.Contains("Opening URL http://localhost/advert", Lines);
        Assert.Contains("Analytics: Internal Advertisements / AdClicked / Screen:MainMenu  || URL: http://localhost/advert / -1", Lines);

        // A new advert that has received no ad opens no address.
        Advert().OpenURL();
        Assert.Equal(1, Count("Opening URL"));
    }

    [Fact]
    public void MoreGamesOpensTheStorePage()
    {
        var manager = Manager(3);
        Engine.Step();
        manager.MoreGamesBtnClicked();
        Assert.Equal(1, Count("Opening URL https://play.google.com/store/apps/developer"));
        Assert.Contains("Analytics: More Games / ButtonClicked / Screen: MainMenu / -1", Lines);
    }

    [Fact]
    public void RecordingButtonsReachTheRecorderInOrder()
    {
        // The recorder's buttons reach Everyplay calls with other names, PlayLastVideo reaching
        // PlayLastRecording and ShareVideo reaching ShowSharingModal, as the log shows. Play and
        // share find a recording because stop came after start.
        var recorder = new GameObject("Recorder").AddComponent<EveryplayManager>();
        recorder.StartRecording();
        recorder.PauseRecording();
        recorder.StopRecording();
        recorder.PlayLastVideo();
        recorder.ShareVideo();
        Assert.Equal(new[] {
            "Everyplay: recording started", "Everyplay: recording paused", "Everyplay: recording stopped",
            "Everyplay: playing the last recording", "Everyplay: sharing the last recording" }, Lines);
    }
}
