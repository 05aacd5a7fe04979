// Plain stand-in for the Tapjoy Unity SDK's TJPlacement (offer-wall placement): no network.
// Requests succeed on a later frame, but content is never available.
// Only OnRequestSuccess is ever raised here (no content to get ready, show or dismiss).
#pragma warning disable CS0414
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        private readonly string name;

        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        static TJPlacement()
        {
            Engine.OnReset += () =>
            {
                OnRequestSuccess = null;
                OnRequestFailure = null;
                OnContentReady = null;
                OnContentShow = null;
                OnContentDismiss = null;
                OnPurchaseRequest = null;
                OnRewardRequest = null;
            };
        }

        private TJPlacement(string name)
        {
            this.name = name;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public string GetName()
        {
            return name;
        }

        public void RequestContent()
        {
            Engine.Later(() => OnRequestSuccess?.Invoke(this));
        }

        public bool IsContentReady()
        {
            return false;
        }

        public bool IsContentAvailable()
        {
            return false;
        }

        public void ShowContent()
        {
            Engine.Print("Tapjoy: no content");
        }
    }
}
