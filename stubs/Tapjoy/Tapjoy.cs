// Plain stand-in for the Tapjoy Unity SDK's Tapjoy class (offer-wall currency): no network.
// Always connected; the balance is 0 unless a test added to it; requests answer on a later frame.
// Connect, view, award, earned and video events are never raised here (no server, no content).
#pragma warning disable CS0414
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        private const string CurrencyName = "Credits";

        private static int balance;

        /// <summary>Every TrackPurchase call as "productId currencyCode price", in order.</summary>
        public static List<string> TrackedPurchases = new List<string>();

        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<int> OnViewWillOpen;
        public static event Action<int> OnViewDidOpen;
        public static event Action<int> OnViewWillClose;
        public static event Action<int> OnViewDidClose;
        public static event Action<string, int> OnAwardCurrencyResponse;
        public static event Action<string> OnAwardCurrencyResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;
        public static event Action OnVideoStart;
        public static event Action<string> OnVideoError;
        public static event Action OnVideoComplete;

        static Tapjoy()
        {
            Engine.OnReset += () =>
            {
                balance = 0;
                TrackedPurchases.Clear();
                OnConnectSuccess = null;
                OnConnectFailure = null;
                OnViewWillOpen = null;
                OnViewDidOpen = null;
                OnViewWillClose = null;
                OnViewDidClose = null;
                OnAwardCurrencyResponse = null;
                OnAwardCurrencyResponseFailure = null;
                OnSpendCurrencyResponse = null;
                OnSpendCurrencyResponseFailure = null;
                OnGetCurrencyBalanceResponse = null;
                OnGetCurrencyBalanceResponseFailure = null;
                OnEarnedCurrency = null;
                OnVideoStart = null;
                OnVideoError = null;
                OnVideoComplete = null;
            };
        }

        public static bool IsConnected
        {
            get { return true; }
        }

        /// <summary>Test-only: adds offer-wall points to the balance; Engine.Reset puts it back to 0.</summary>
        public static void AddCurrencyForTest(int amount)
        {
            balance += amount;
        }

        public static void GetCurrencyBalance()
        {
            Engine.Later(() => OnGetCurrencyBalanceResponse?.Invoke(CurrencyName, balance));
        }

        public static void SpendCurrency(int amount)
        {
            // The balance is checked and reduced locally on the next frame, and the failure text
            // is built here, whereas the Tapjoy SDK settles spending with its server.
            Engine.Later(() =>
            {
                if (amount <= balance)
                {
                    balance -= amount;
                    OnSpendCurrencyResponse?.Invoke(CurrencyName, balance);
                }
                else
                {
                    OnSpendCurrencyResponseFailure?.Invoke("Balance too low: " + balance + " " + CurrencyName + ", " + amount + " asked");
                }
            });
        }

        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
        {
            // campaignId is ignored and nothing is reported to Tapjoy, unlike the SDK; the price
            // is written in invariant form, so 0.99 stays "0.99" under any culture.
            TrackedPurchases.Add(productId + " " + currencyCode + " " + productPrice.ToString(CultureInfo.InvariantCulture));
        }
    }
}
