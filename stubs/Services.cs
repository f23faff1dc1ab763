// Stand-ins for the sign-in and leaderboard service (UnityEngine.Social, GooglePlayGames), the ad
// service (GoogleMobileAds) and the app store (UnityEngine.Purchasing). They print what a player
// would see and do no network work.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        internal static Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static LocalUser localUser = new LocalUser();

        /// <summary>Keeps the best score each board got.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            Scores.TryGetValue(board, out best);
            // The score stays in this process and the callback gets true at once, whereas Unity
            // hands the score to the active social platform.
            Scores[board] = Math.Max(best, score);
            Player.Log("leaderboard " + board + ": score " + score + " posted");
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Player.Log("leaderboards shown");
        }

        public static void ShowAchievementsUI()
        {
            Player.Log("achievements shown");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        /// <summary>Answers signed in at the next frame, as the service answers after the scene has started.</summary>
        public void Authenticate(Action<bool> callback)
        {
            // Sign-in never fails here, whereas with Unity the callback can get false.
            Player.Later(() =>
            {
                Player.Log("sign-in: signed in");
                callback(true);
            });
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Only here so that the namespace that GooglePlayManager names exists.</summary>
    internal static class GameCenterPlatform
    {
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            // Activate only returns Instance, whereas Play Games' Activate also makes the platform
            // Social.Active.
            return Instance;
        }

        public void ShowLeaderboardUI(string board)
        {
            long best;
            Social.Scores.TryGetValue(board, out best);
            Player.Log("leaderboard " + board + " shown: best score " + best);
        }
    }
}

namespace GoogleMobileAds
{
    /// <summary>A test's own setting: while FailLoads is set, every ad load fails.</summary>
    public static class AdSettings
    {
        public static bool FailLoads;
    }
}

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Male
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                // All builder settings are dropped and Build gives an empty request, whereas the
                // ads library carries them in the request.
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tag)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    /// <summary>An ad that loads at once (or fails, under AdSettings.FailLoads) and is shown once per load.</summary>
    public class Ad
    {
        protected bool Loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void Load()
        {
            // The load answers within the LoadAd call, whereas the ads library raises its load
            // events later.
            Loaded = !AdSettings.FailLoads;
            if (Loaded)
            {
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        protected bool Open(string what)
        {
            if (!Loaded)
            {
                return false;
            }
            Loaded = false;
            Player.Log("ad: " + what + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            return true;
        }

        protected void Close()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            if (Open("interstitial"))
            {
                Close();
            }
        }

        public void Destroy()
        {
            Loaded = false;
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        public void Show()
        {
            if (Open("rewarded video"))
            {
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                // The reward is always 1 coin, whereas the ads library takes it from the ad unit's
                // settings.
                OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
                Close();
            }
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        internal List<Product> All = new List<Product>();

        public Product WithID(string id)
        {
            return All.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection Products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is ignored, and hasReceipt comes only from earlier paid purchases
            // in this process.
            Products.All.Add(new Product { definition = new ProductDefinition { id = id }, hasReceipt = UnityPurchasing.Owned.Contains(id) });
            return this;
        }
    }

    /// <summary>
    /// The store: it initializes at once and refuses every purchase as unpaid. Only a test's own
    /// call to AcceptPayments makes it pay; a paid product is owned until Player.Reset.
    /// </summary>
    public static class UnityPurchasing
    {
        internal static HashSet<string> Owned = new HashSet<string>();
        internal static bool Paying;

        public static void AcceptPayments()
        {
            Paying = true;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Player.Log("store: initialized");
            // OnInitialized runs within Initialize, whereas Unity IAP answers asynchronously.
            listener.OnInitialized(new Store { Listener = listener, Products = builder.Products });
        }

        class Store : IStoreController
        {
            public IStoreListener Listener;
            public ProductCollection Products;

            public ProductCollection products
            {
                get { return Products; }
            }

            public void InitiatePurchase(Product product)
            {
                if (Paying)
                {
                    Player.Log("store: " + product.definition.id + " paid");
                    Owned.Add(product.definition.id);
                    product.hasReceipt = true;
                    Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    Player.Log("store: " + product.definition.id + " refused, unpaid");
                    Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
