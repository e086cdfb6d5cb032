using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type)
    {
    }
}

public class AdsManager : Singleton<AdsManager>
{
    public bool IsAdsFree = false;

    private BannerView bannerView;

    // Use this for initialization
    void Awake()
    {
        base.Awake();

        // IsAdsFree is read here only to decide whether to create a banner, so it has to be set
        // before Awake.
        if (!IsAdsFree)
        {
            if (bannerView == null)
            {
                // The banner is loaded once at startup and hidden at once; it appears only through
                // ShowAds.
                this.RequestBanner();
                if (bannerView != null)
                {
                    bannerView.Hide();
                }
            }
        }
    }

    public void ShowAds()
    {
        if (!IsAdsFree)
        {
            if (this.bannerView != null)
            {
                this.bannerView.Show();
            }
        }
    }

    /// <summary>
    /// Each call ends the timer of an earlier one, so the banner stays for the time of the
    /// latest call.
    /// </summary>
    public void ShowAdsWithTimer(float timer)
    {
        this.StopAllCoroutines();
        this.StartCoroutine(this.AdsTimerEnumerator(timer));
    }

    private IEnumerator AdsTimerEnumerator(float timer)
    {
        this.ShowAds();

        yield return new WaitForSeconds(timer);

        this.HideAds();
    }

    public void HideAds()
    {
        if (!IsAdsFree)
        {
            if (this.bannerView != null)
            {
                this.bannerView.Hide();
            }
        }
    }

    private void RequestBanner()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";

        // Create a 320 x 50 banner at the bottom of the screen.
        AdSize size = new AdSize(320, 50);
        bannerView = new BannerView(adUnitId, size, AdPosition.Bottom);

        // Load a banner ad.
        bannerView.LoadAd(this.createAdRequest());
    }

    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
                                    .Build();
    }

    /// <summary>
    /// Releases the banner when the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }
}
