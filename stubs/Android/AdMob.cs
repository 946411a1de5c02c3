// Stand-in for the Android native plug-in's AdMob interstitials: the ad is shown and closed at once.
using System;
using UnityEngine;

public class AndroidAdMobController : MonoBehaviour
{
    public static Action didComplete;

    public bool IsInited { get; private set; }
    public string InterstisialUnitId { get; private set; } = string.Empty;

    public void Init(string unitId)
    {
        IsInited = true;
        InterstisialUnitId = unitId;
    }

    public void SetInterstisialsUnitID(string unitId) => InterstisialUnitId = unitId;

    public void StartInterstitialAd() => didComplete?.Invoke();
}
