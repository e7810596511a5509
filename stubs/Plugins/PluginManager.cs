// Stand-in for the ad, cross-promotion and store plug-ins: PluginManager and the services it holds.
// Nothing is shown or bought; each call prints what it does. Ads finish after a second of unscaled
// time, so they end while the game has paused time.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AdType
{
    ADType_Insert,
    InGame,
    Fullscreen,
    CROSS_SQUARE,
}

public class PluginManager
{
    private static PluginManager _instance;

    public static PluginManager Instance
    {
        get
        {
            if (null == _instance)
                _instance = new PluginManager();
            return _instance;
        }
    }

    internal static void Reset()
    {
        _instance = null;
    }

    public bool IsAdRemovedByIAP { get; set; }

    public AdsPlugin adsPlugin = new AdsPlugin();

    public MoreGame moreGame = new MoreGame();

    public Store store = new Store();

    public event Action<AdType> OnAdsShowHandler;

    public event Action<AdType> OnAdsRemoveHandler;

    /// <summary>Shows an interstitial unless ads were removed: show now, remove after 1 s unscaled.</summary>
    public void ShowInterstitial()
    {
        if (IsAdRemovedByIAP)
            return;
        Console.Out.WriteLine("[ads] interstitial");
        RaiseShow(AdType.ADType_Insert);
        Engine.Schedule(1f, () => RaiseRemove(AdType.ADType_Insert));
    }

    /// <summary>Plays a rewarded video (even with ads removed) and reports it watched.</summary>
    public void ShowRewardVideo(Action<bool> onFinished)
    {
        Console.Out.WriteLine("[ads] reward video");
        RaiseShow(AdType.Fullscreen);
        Engine.Schedule(1f, () =>
        {
            RaiseRemove(AdType.Fullscreen);
            Console.Out.WriteLine("[ads] reward video watched");
            if (null != onFinished)
                onFinished(true);
        });
    }

    private void RaiseShow(AdType type)
    {
        Action<AdType> handler = OnAdsShowHandler;
        if (null != handler)
            handler(type);
    }

    private void RaiseRemove(AdType type)
    {
        Action<AdType> handler = OnAdsRemoveHandler;
        if (null != handler)
            handler(type);
    }
}

public class AdsPlugin
{
    public void SetPosition(int x, int y)
    {
        Console.Out.WriteLine("[ads] banner position " + x + ", " + y);
    }
}

public class MoreGame
{
    public void show(int type)
    {
        Console.Out.WriteLine("[more games] show " + type);
    }
}

/// <summary>The store: a purchase answers unpaid unless the product was marked owned.</summary>
public class Store
{
    private readonly HashSet<string> _owned = new HashSet<string>();

    /// <summary>Answers after 0.5 s unscaled with whether the product is owned.</summary>
    public void Purchase(string productId, Action<bool> onResult)
    {
        Engine.Schedule(0.5f, () =>
        {
            bool paid = IsOwned(productId);
            Console.Out.WriteLine("[store] purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
            if (null != onResult)
                onResult(paid);
        });
    }

    public bool IsOwned(string productId)
    {
        return _owned.Contains(productId);
    }

    public bool HasAnyPurchase()
    {
        return _owned.Count > 0;
    }

    /// <summary>Marks a product owned, as a completed purchase would (stand-in only).</summary>
    public void MarkOwned(string productId)
    {
        Console.Out.WriteLine("[store] owned " + productId);
        _owned.Add(productId);
    }
}
