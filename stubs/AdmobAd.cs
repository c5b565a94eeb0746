// Stand-in for the AdMob plug-in (ad service), not the SDK: an interstitial is ready as soon as it is
// requested, showing it only logs, and Close and Tap let the host's part play the viewer.
using System;
using UnityEngine;

namespace AdmobAdLib
{
    public static class AdmobAdAgent
    {
        public static Action OnReceiveAdInterstitial, OnDismissScreenInterstitial, OnLeaveApplicationInterstitial;
    }

    public class AdmobAd
    {
        static readonly AdmobAd instance = new AdmobAd();

        public static AdmobAd Instance() => instance;

        public void LoadInterstitialAd(bool isTest)
        {
            Debug.Log("AdMob: interstitial requested");
            AdmobAdAgent.OnReceiveAdInterstitial?.Invoke();
        }

        public void ShowInterstitialAd() => Debug.Log("AdMob: interstitial shown");

        public void Close() => AdmobAdAgent.OnDismissScreenInterstitial?.Invoke();

        public void Tap() => AdmobAdAgent.OnLeaveApplicationInterstitial?.Invoke();
    }
}
