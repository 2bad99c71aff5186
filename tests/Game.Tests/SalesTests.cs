/*
 * Builds sales and popup widgets from bare GameObjects and checks how they react to the player's
 * purchase history, time and notifications. Each widget is created inactive, and its serialized
 * fields are filled by reflection through Set and Child. Only then is it activated, so its Unity
 * start-up callbacks see the full references. Purchases succeed only after
 * PurchasesComponent.AnswerNextPurchasePaid. Server and plugin traffic is checked through the
 * console text captured by Log. Started runs the app, waits for the store UI and sets the player's
 * level, so every test begins from a running game.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Personal sales, limited-time offers, subscription, VIP bar, ads widgets, viral and Facebook popups, seasonal gift.</summary>
    public class SalesTests : EngineTest
    {
        /// <summary>
        /// Writes a public or private instance field by name. GetField returns null for an unknown
        /// name, so a misspelled field throws instead of being skipped.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// The name given here is the path that Text, Shown and Transform.Find use later.
        /// </summary>
        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Finds the labelled child by its path from the root and returns the label's text.
        /// </summary>
        private static string Text(Component root, string path) { return root.transform.Find(path).GetComponent<UILabel>().text; }

        /// <summary>
        /// Uses activeInHierarchy, so a child counts as hidden when any of its parents is inactive.
        /// </summary>
        private static bool Shown(Component root, string path) { return root.transform.Find(path).gameObject.activeInHierarchy; }

        /// <summary>
        /// Level 2 is the default because SalesTrigger_BelowLevelTwoClosesAtOnce shows that level 1
        /// closes the trigger. The level is set after the six start-up frames have run.
        /// </summary>
        private static void Started(int level = 2)
        {
            StartApp();
            Assert.True(EngineLoop.RunUntil(() => StoreViewUI.Instance != null, 20));
            EngineLoop.Frames(6);
            App.Player.level = level;
        }

        /// <summary>The sale window as the lobby scene holds it.</summary>
        private static SaleWindowManager SaleWindow()
        {
            // The root stays inactive while its fields are wired, because Unity runs Awake and
            // OnEnable of an added component only when its object becomes active.
            GameObject root = new GameObject("SaleWindowManager");
            root.SetActive(false);
            SaleWindowManager manager = root.AddComponent<SaleWindowManager>();
            GameObject window = Child<Transform>(root, "Window").gameObject;
            window.SetActive(false);
            // The window is stored inactive, so anything shown later was shown by the manager
            // itself.
            Set(manager, "window", window);
            foreach (string label in new[] { "titleLabel", "quantityLabel", "descriptionLabel", "regularPriceLabel", "timerLabel" })
                Set(manager, label, Child<UILabel>(window, label));
            Set(manager, "buyButton", Child<UIButton>(window, "buyButton"));
            Set(manager, "closeButton", Child<UIButton>(window, "closeButton"));
            root.SetActive(true);
            return manager;
        }

        /// <summary>
        /// Activating the object is what runs the trigger, so the sale window it opens must already
        /// exist.
        /// </summary>
        private static GameObject Trigger()
        {
            GameObject trigger = new GameObject("SalesTrigger");
            trigger.SetActive(false);
            trigger.AddComponent<SalesTrigger>();
            trigger.SetActive(true);
            return trigger;
        }

        /// <summary>
        /// Without AnswerNextPurchasePaid, the purchase fails and the store shows PurchaseFailed.
        /// Two frames let the result come through.
        /// </summary>
        private static void Buy(SaleWindowManager window, bool paid)
        {
            if (paid) PurchasesComponent.AnswerNextPurchasePaid();
            window.transform.Find("Window/buyButton").SendMessage("OnClick");
            EngineLoop.Frames(2);
        }

        /// <summary>
        /// Sets the four purchase-history fields that GetCurrentSale reads to choose the sale flow.
        /// </summary>
        private static void Purchaser(float total, int count, bool same, string maxItem)
        {
            App.Player.TotalPurchase = total;
            App.Player.NumPurchase = count;
            App.Player.SamePurchases = same;
            App.Player.MaxItemPurchased = maxItem;
        }

        /// <summary>What the game wrote to the console while running the action (the service stand-ins log the requests they get).</summary>
        private static string Log(Action action)
        {
            // Console output is restored in finally, so an exception inside the action cannot
            // leave the writer swapped.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try { action(); } finally { Console.SetOut(console); }
            return log.ToString();
        }

        /// <summary>
        /// Each counter rises when the method of the same name is called, which Observe arranges
        /// through NotificationCenter for the LTO-purchase and player-stats notifications.
        /// </summary>
        private class Observer : MonoBehaviour
        {
            public int lto, stats;
            private void LTOPurchased() { lto++; }
            private void UpdatePlayerStats() { stats++; }
        }

        private static Observer Observe()
        {
            Observer observer = new GameObject("observer").AddComponent<Observer>();
            NotificationCenter.DefaultCenter.AddObserver(observer, TimedSalesHandler.LTOPurchased);
            NotificationCenter.DefaultCenter.AddObserver(observer, "UpdatePlayerStats");
            return observer;
        }

        // personal sales

        [Fact]
        public void SalesTrigger_ShowsTheFirstTimeSaleAndBuyingItCreditsTheSale()
        {
            // A level-2 player with no purchases is offered the first-time sale as soon as the
            // trigger runs.
            Started();
            SaleWindowManager window = SaleWindow();
            GameObject trigger = Trigger();
            Assert.True(Shown(window, "Window"));
            Assert.Equal("You'll Always Remember\nYour First... Purchase", Text(window, "Window/titleLabel"));
            Assert.Equal("for [cc0051]$1.99![-]", Text(window, "Window/descriptionLabel"));
            // The countdown text must read minutes and seconds between 14:00 and 15:59.
            Assert.Matches("^1[45]:[0-5][0-9]$", Text(window, "Window/timerLabel"));
            decimal credits = App.Player.credits;
            Buy(window, true);
            // A paid purchase adds 13000 credits and records slots_first_time_sale1 as the largest
            // item bought. It also closes both the window and the trigger.
            Assert.Equal(credits + 13000m, App.Player.credits);
            Assert.Equal("slots_first_time_sale1", App.Player.MaxItemPurchased);
            Assert.False(Shown(window, "Window"));
            Assert.False(trigger.activeSelf);
            // Buying moves the flow on to Buyer_Sale2.
            Assert.Equal(SaleType.Buyer_Sale2, SalesHandler.Instance.GetCurrentSale().saleType);
        }

        [Fact]
        public void SaleWindow_UnpaidPurchaseKeepsTheSaleAndCredits()
        {
            // No paid answer is queued here, so the purchase fails.
            Started();
            SaleWindowManager window = SaleWindow();
            Trigger();
            Sale sale = SalesHandler.Instance.GetCurrentSale();
            decimal credits = App.Player.credits;
            Buy(window, false);
            Assert.Equal(credits, App.Player.credits);
            // Assert.Same requires the very same Sale object, which shows a failed purchase does
            // not create a new sale.
            Assert.Same(sale, SalesHandler.Instance.GetCurrentSale());
            Assert.True(Shown(StoreViewUI.Instance, "StoreCamera/Windows/PurchaseFailed"));
        }

        [Fact]
        public void SalesTrigger_BelowLevelTwoClosesAtOnce()
        {
            // At level 1, activating the trigger closes it before the window is shown.
            Started(1);
            SaleWindowManager window = SaleWindow();
            GameObject trigger = Trigger();
            Assert.False(Shown(window, "Window"));
            Assert.False(trigger.activeSelf);
        }

        /// <summary>
        /// Each row gives the total spent, the number of purchases, whether they were all the same
        /// item, and the largest item. For example, 9.98 over two identical slots_credits2 buys
        /// leads to Buyer_Same_Sale2, while no purchases lead to First_Time_Sale1.
        /// </summary>
        [Theory]
        [InlineData(0f, 0, false, " ", SaleType.First_Time_Sale1)]
        [InlineData(150f, 5, false, "slots_credits6", SaleType.VIP_Buyer_Sale1)]
        [InlineData(4.99f, 1, true, "slots_credits2", SaleType.Buyer_Sale2)]
        [InlineData(9.98f, 2, true, "slots_credits2", SaleType.Buyer_Same_Sale2)]
        [InlineData(19.98f, 2, false, "slots_credits3", SaleType.Buyer_Different_Sale3)]
        public void GetCurrentSale_FlowFollowsThePurchaseHistory(float total, int count, bool same, string maxItem, SaleType expected)
        {
            Started();
            Purchaser(total, count, same, maxItem);
            Assert.Equal(expected, SalesHandler.Instance.GetCurrentSale().saleType);
        }

        [Fact]
        public void SaleWindow_ClosesWhenTheSaleExpiresAndTheNextOneStepsOnUntilTheFlowIsUsedUp()
        {
            Started();
            SaleWindowManager window = SaleWindow();
            GameObject trigger = Trigger();
            // Setting the expiry one second in the past is enough. After one frame the window and
            // the trigger have closed, and the flow has moved to First_Time_Sale2.
            SalesHandler.Instance.GetCurrentSale().expirationTime = DateTime.UtcNow.AddSeconds(-1);
            EngineLoop.Frame();
            Assert.False(Shown(window, "Window"));
            Assert.False(trigger.activeSelf);
            Assert.Equal(SaleType.First_Time_Sale2, SalesHandler.Instance.GetCurrentSale().saleType);
            SalesHandler.Instance.GetCurrentSale().expirationTime = DateTime.UtcNow.AddSeconds(-1);
            // No frame runs here, so GetCurrentSale itself notices the expired sale and moves on.
            Assert.Equal(SaleType.First_Time_Sale3, SalesHandler.Instance.GetCurrentSale().saleType);
            SalesHandler.Instance.GetCurrentSale().expirationTime = DateTime.UtcNow.AddSeconds(-1);
            // After the third expiry, only the sale type's number is checked, and it must be at
            // least 4.
            Assert.True((int)SalesHandler.Instance.GetCurrentSale().saleType >= 4);
            // The collected bonus restarts the used-up non-buyer flow from its saved step.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnBonusCollected");
            Assert.Equal(SaleType.First_Time_Sale3, SalesHandler.Instance.GetCurrentSale().saleType);
        }

        [Fact]
        public void GetCurrentSale_StoredSaleIsKeptAfterARestart()
        {
            Started();
            Sale sale = SalesHandler.Instance.GetCurrentSale();
            // DestroyImmediate removes the handler at once. The next Instance access then gives a
            // new object, which must rebuild the same type and expiry from what it stored.
            UnityEngine.Object.DestroyImmediate(SalesHandler.Instance.gameObject);
            Sale reloaded = SalesHandler.Instance.GetCurrentSale();
            Assert.NotSame(sale, reloaded);
            Assert.Equal(sale.saleType, reloaded.saleType);
            Assert.Equal(sale.expirationTime, reloaded.expirationTime);
        }

        [Fact]
        public void RandomSale_IsLiftedToTheLargestPackageBought()
        {
            // The PlayerPrefs key ewf is set to 1 before the sales are drawn.
            Started();
            Purchaser(150f, 5, false, "slots_credits5");
            PlayerPrefs.SetInt("ewf", 1);
            // Forty resets draw many random sales. Every one must have a type number from the
            // list, with package index 1 for timed sales and -1 for the others.
            for (int i = 0; i < 40; i++)
            {
                SalesHandler.Instance.Reset();
                Sale sale = SalesHandler.Instance.GetCurrentSale();
                Assert.Contains((int)sale.saleType, new[] { 8, 13, 14, 19, 20, 21, 23, 24 });
                Assert.Equal(sale.IsTimedSale ? 1 : -1, sale.packageIndex);
            }
        }

        // limited-time offers

        [Fact]
        public void TimedSale_BoughtStartsTheLimitedTimeOfferAndANewSaleFollows()
        {
            Started();
            Observer observer = Observe();
            SaleWindowManager window = SaleWindow();
            // Shows the respin timed sale directly rather than through the trigger.
            SaleWindowManager.Instance.SetSaleAndShow(SaleType.TimedSale4_Respin, false);
            Assert.Equal("$4.99", Text(window, "Window/quantityLabel"));
            decimal credits = App.Player.credits;
            Buy(window, true);
            // Buying adds 6000 credits, starts the offer, and posts the LTO-purchased notification
            // exactly once.
            Assert.Equal(credits + 6000m, App.Player.credits);
            Assert.True(TimedSalesHandler.Instance.IsTimedSaleActive(SaleType.TimedSale4_Respin));
            Assert.Equal(1, observer.lto);
            // A fresh offer has between 59 and 60 minutes left.
            Assert.InRange(TimedSalesHandler.Instance.GetRemainingTimeForLTO(SaleType.TimedSale4_Respin).TotalMinutes, 59, 60);
            // Sixty-one frames later, the current sale is no longer a timed one.
            EngineLoop.Frames(61);
            Assert.False(SalesHandler.Instance.GetCurrentSale().IsTimedSale);
            // The replacement handler reads back that the offer is still running.
            UnityEngine.Object.DestroyImmediate(TimedSalesHandler.Instance.gameObject);
            Assert.True(TimedSalesHandler.Instance.IsTimedSaleActive(SaleType.TimedSale4_Respin));
        }

        [Fact]
        public void TimedSale_PurchaseBelowItsPriceDoesNotStartIt()
        {
            Started();
            // The offer is forced at a price point of 9.99, and then a paid slots_credits2
            // purchase is made.
            SalesHandler.Instance.ForceTimedSaleWithPricePoint(SaleType.TimedSale1_Jackpot, 9.99f);
            PurchasesComponent.AnswerNextPurchasePaid();
            App.Purchases.Purchase("slots_credits2");
            Assert.False(TimedSalesHandler.Instance.IsTimedSaleActive(SaleType.TimedSale1_Jackpot));
            // The offer stays the current sale, waiting for a purchase that qualifies.
            Assert.Equal(SaleType.TimedSale1_Jackpot, SalesHandler.Instance.GetCurrentSale().saleType);
        }

        [Fact]
        public void TimedSale_ExtensionsAddTimeToTheActiveOffer()
        {
            Started();
            decimal credits = App.Player.credits;
            // With no running offer, an extension purchase adds no credits.
            TimedSalesHandler.Instance.PurchaseExtensionOfLTO(SaleType.TimedSale3_DoubleUp);
            Assert.Equal(credits, App.Player.credits);
            SalesHandler.Instance.ForceSpecificSale(SaleType.TimedSale3_DoubleUp);
            PurchasesComponent.AnswerNextPurchasePaid();
            // Buying while the forced sale is current starts the offer.
            App.Purchases.Purchase("slots_credits2");
            PurchasesComponent.AnswerNextPurchasePaid();
            TimedSalesHandler.Instance.PurchaseExtensionOfLTO(SaleType.TimedSale3_DoubleUp);
            // The extension purchase brings the credit gain to 12000 and leaves 237 to 240
            // minutes.
            Assert.Equal(credits + 12000m, App.Player.credits);
            Assert.InRange(TimedSalesHandler.Instance.GetRemainingTimeForLTO(SaleType.TimedSale3_DoubleUp).TotalMinutes, 237, 240);
            // ExtendLTO(2) adds 120 minutes, which moves the range from 237–240 up to 357–360.
            TimedSalesHandler.Instance.ExtendLTO(2, SaleType.TimedSale3_DoubleUp);
            Assert.InRange(TimedSalesHandler.Instance.GetRemainingTimeForLTO(SaleType.TimedSale3_DoubleUp).TotalMinutes, 357, 360);
        }

        // subscription

        private static SubscriptionButton SubButton()
        {
            // One frame after activation lets the button set its countdown and container before
            // any check.
            GameObject go = new GameObject("SubscriptionButton");
            go.SetActive(false);
            SubscriptionButton button = go.AddComponent<SubscriptionButton>();
            Set(button, "countdownLabel", Child<UILabel>(go, "Countdown"));
            Set(button, "buttonContainer", Child<BoxCollider>(go, "Container").gameObject);
            go.SetActive(true);
            EngineLoop.Frame();
            return button;
        }

        /// <summary>
        /// The banner is kept inactive and handed to the manager as OnCollectBanner, so only the
        /// manager can show it.
        /// </summary>
        private static SubscriptionsManager Manager()
        {
            GameObject go = new GameObject("SubscriptionsManager");
            go.SetActive(false);
            SubscriptionsManager manager = go.AddComponent<SubscriptionsManager>();
            SubscriptionBanner banner = Child<SubscriptionBanner>(go, "Banner");
            banner.gameObject.SetActive(false);
            Set(banner, "quantityLabel", Child<UILabel>(banner.gameObject, "Quantity"));
            Set(manager, "OnCollectBanner", banner);
            go.SetActive(true);
            return manager;
        }

        private static void Subscribed(DateTime lastCollected)
        {
            // Records a first subscription seven days before the last collection, with a 7-day
            // period. It is stored encoded under player_subscribed_gift, where the button and
            // manager read it.
            SubscriptionModel model = new SubscriptionModel { FirstSubscribed = lastCollected.AddDays(-7), LastCollected = lastCollected, Period = 7, Id = "sub1", Token = "t" };
            PlayerPrefs.SetString("player_subscribed_gift", model.Encode());
        }

        [Fact]
        public void SubscriptionButton_OpensTheWindowWithItsPricesSubscribingGoesToBillingAndCloseLeavesIt()
        {
            Started();
            SubscriptionButton button = SubButton();
            Assert.True(Shown(button, "Container"));
            button.SendMessage("OnClick");
            EngineLoop.Frame();
            SubscriptionWindow window = ConnectionlessPopupManager.GetWindow<SubscriptionWindow>();
            Assert.True(window.gameObject.activeSelf);
            // The window lists three credit amounts and the price, read from its labels in that
            // order.
            Assert.Equal(new[] { "9,000", "27,000", "63,000", "$19.99" }, new[] { "quantityOneLabel", "quantityTwoLabel", "quantityThreeLabel", "priceLabel" }.Select(l => Text(window, l)));
            decimal credits = App.Player.credits;
            // No paid answer is queued, so subscribing fails with PurchaseFailed and no
            // subscription or credits.
            window.transform.Find("subscribeButton").SendMessage("OnClick");
            EngineLoop.Frames(2);
            Assert.True(Shown(StoreViewUI.Instance, "StoreCamera/Windows/PurchaseFailed"));
            Assert.Null(SubscriptionHandler.Instance.CurrentSubscription);
            Assert.Equal(credits, App.Player.credits);
            // A second window is queued while the subscription window is open. It must stay hidden
            // until closing the subscription window lets it show.
            GameObject next = new GameObject("next");
            next.SetActive(false);
            OtherWindowsManager.Instance.ShowWindow(next);
            window.transform.Find("closeButton").SendMessage("OnClick");
            EngineLoop.Frame();
            Assert.False(window.gameObject.activeSelf);
            Assert.True(next.activeSelf);
        }

        [Fact]
        public void Subscription_PaidButNotValidatedIsNotGiven()
        {
            // The purchase is answered as paid, but the server's POST answer says it is not valid.
            Started();
            decimal credits = App.Player.credits;
            PurchasesComponent.AnswerNextPurchasePaid();
            string log = Log(() => { SubscriptionsManager.Instance.PurchaseSubscription(); EngineLoop.Frames(2); });
            Assert.Contains("POST /api/subscriptions answered not valid", log);
            Assert.Null(SubscriptionHandler.Instance.CurrentSubscription);
            // Nothing is stored and no credits are added.
            Assert.False(PlayerPrefs.HasKey("player_subscribed_gift"));
            Assert.Equal(credits, App.Player.credits);
            Assert.False(ConnectionlessPopupManager.GetWindow<SubscriptionReceipt>().gameObject.activeSelf);
        }

        [Fact]
        public void Subscriber_ShowsTheNextCollectAndChecksInWithTheServerAgainAfterANotCollectedAnswer()
        {
            Started();
            DateTime last = new DateTime(2024, 1, 1, 10, 0, 0, DateTimeKind.Utc);
            Subscribed(last);
            SubscriptionButton button = SubButton();
            // The next collection is the last one plus the 7-day period, converted to local time
            // for the label's day name and hour.
            DateTime next = last.AddDays(7).ToLocalTime();
            Assert.Equal("Subscription\n" + next.DayOfWeek + " at " + next.ToString("h tt"), Text(button, "Countdown"));
            // The container's collider is disabled, so the button cannot be pressed before the
            // next collection.
            Assert.False(button.transform.Find("Container").GetComponent<Collider>().enabled);
            decimal credits = App.Player.credits;
            SubscriptionsManager manager = null;
            // Creating the manager sends exactly one check-in PUT. When the answer is that nothing
            // was collected, the banner stays hidden.
            string log = Log(() => { manager = Manager(); EngineLoop.Frames(2); });
            Assert.Single(Regex.Matches(log, "PUT /api/subscriptions/"));
            Assert.False(Shown(manager, "Banner"));
            // Moving lastCheckIn six minutes back lets one pause-and-resume cycle send exactly one
            // more PUT.
            Set(manager, "lastCheckIn", DateTime.UtcNow.AddMinutes(-6));
            log = Log(() => { EngineLoop.ApplicationPause(true); EngineLoop.ApplicationPause(false); });
            Assert.Single(Regex.Matches(log, "PUT /api/subscriptions/"));
            Assert.Equal(credits, App.Player.credits);
        }

        [Fact]
        public void SubscriptionReceipt_ContinueShowsTheBannerWithTheCredits()
        {
            Started();
            Observer observer = Observe();
            SubscriptionsManager manager = Manager();
            EngineLoop.Frame();
            // The receipt follows a bought subscription that the server validated (the stand-in never does).
            PurchasesComponent.AnswerNextPurchasePaid();
            App.Purchases.Purchase(App.StoreConfig.subscription);
            // The receipt window is opened by hand with priority 128 and shows the +36,000 credit
            // amount.
            ConnectionlessPopupManager.EnableWindow<SubscriptionReceipt>(128, true);
            SubscriptionReceipt receipt = ConnectionlessPopupManager.GetWindow<SubscriptionReceipt>();
            Assert.Equal("+36,000", Text(receipt, "quantityLabel"));
            // Continue closes the receipt and shows the manager's banner with the same amount.
            receipt.transform.Find("ContinueButton").SendMessage("OnClick");
            EngineLoop.Frame();
            Assert.False(receipt.gameObject.activeSelf);
            Assert.True(Shown(manager, "Banner"));
            Assert.Equal("SUBSCRIPTION! \n+36,000 Credits", Text(manager, "Banner/Quantity"));
            // After 25 frames, the player-stats update has been posted once. After 40 more frames,
            // the banner is hidden again.
            EngineLoop.Frames(25);
            Assert.Equal(1, observer.stats);
            EngineLoop.Frames(40);
            Assert.False(Shown(manager, "Banner"));
        }

        // VIP bar

        private static VIPBarDisplay VipBar()
        {
            // Wires the level and progress labels, the slider with its particle effect, the help
            // button and the level-up glow. The glow starts off.
            GameObject go = new GameObject("VIPBar");
            go.SetActive(false);
            VIPBarDisplay bar = go.AddComponent<VIPBarDisplay>();
            Set(bar, "vipLevel", Child<UILabel>(go, "Level"));
            Set(bar, "vipProgressLabel", Child<UILabel>(go, "Progress"));
            SmoothUISlider slider = Child<SmoothUISlider>(go, "Slider");
            SliderParticleEffect effect = Child<SliderParticleEffect>(slider.gameObject, "Sparks");
            effect.particles = effect.gameObject.AddComponent<ParticleSystem>();
            Set(slider, "sliderParticleEffect", effect);
            Set(bar, "progressSlider", slider);
            Set(bar, "helpButton", Child<UIButton>(go, "Help"));
            Set(bar, "vipLevelUpGlow", Child<Transform>(go, "Glow"));
            bar.transform.Find("Glow").gameObject.SetActive(false);
            go.SetActive(true);
            return bar;
        }

        [Fact]
        public void VipBar_CountsUpToTheLevelAPurchaseReaches()
        {
            Started();
            VIPBarDisplay bar = VipBar();
            // With nothing bought, the bar shows level 0 and progress toward the $5 threshold.
            Assert.Equal("0", Text(bar, "Level"));
            Assert.Equal("$0 / $5", Text(bar, "Progress"));
            PurchasesComponent.AnswerNextPurchasePaid();
            App.Purchases.Purchase("slots_credits4");
            // As the store's receipt queue posts it once the last receipt is closed.
            NotificationCenter.DefaultCenter.PostNotification(null, "UpdatePlayerVIPBar");
            Assert.Equal("0", Text(bar, "Level"));
            // The progress text jumps at once to the new total against the next threshold, while
            // the level shown is still 0.
            Assert.Equal("$9.99 / $10", Text(bar, "Progress"));
            // Over 150 frames the level counts up to 2 and the glow turns on. The slider ends at
            // 9.99 / 10 = 0.999.
            EngineLoop.Frames(150);
            Assert.Equal("2", Text(bar, "Level"));
            Assert.True(Shown(bar, "Glow"));
            Assert.Equal(0.999f, bar.transform.Find("Slider").GetComponent<UISlider>().sliderValue, 3);
        }

        [Fact]
        public void VipBar_AtTheTopLevelShowsMaximumAndHelpOpensTheVipWindow()
        {
            Started();
            VIPBarDisplay bar = VipBar();
            // A 10000 total is enough for the top level, 25, with the MAXIMUM VIP! text.
            App.Player.TotalPurchase = 10000f;
            NotificationCenter.DefaultCenter.PostNotification(null, "UpdatePlayerVIPBar");
            Assert.Equal("25", Text(bar, "Level"));
            Assert.Equal("MAXIMUM VIP!", Text(bar, "Progress"));
            Assert.False(EngineLoop.RunUntil(() => Text(bar, "Level") != "25", 1100)); // while the bar fills once per level gained
            NotificationCenter.DefaultCenter.PostNotification(null, "UpdatePlayerVIPBar"); // a later refresh replays nothing
            Assert.False(EngineLoop.RunUntil(() => Text(bar, "Level") != "25", 40));
            // At the top level the slider is full at 1.
            Assert.Equal(1f, bar.transform.Find("Slider").GetComponent<UISlider>().sliderValue);
            // Help opens the store's VipUpsell window.
            bar.transform.Find("Help").SendMessage("OnClick");
            EngineLoop.Frame();
            Assert.True(Shown(StoreViewUI.Instance, "StoreCamera/Windows/VipUpsell"));
        }

        // ads widgets

        [Fact]
        public void DisplayAdWindow_WithNoAdHidesHalfASecondLater()
        {
            // Activating the window logs that no interstitial is available.
            Started();
            GameObject window = new GameObject("DisplayAdWindow");
            window.SetActive(false);
            window.AddComponent<DisplayAdWindow>();
            string log = Log(() => window.SetActive(true));
            Assert.Contains("no interstitial available for OOCFLOW", log);
            // The window is still up after 8 frames and hidden after 12.
            EngineLoop.Frames(8);
            Assert.True(window.activeSelf);
            EngineLoop.Frames(4);
            Assert.False(window.activeSelf);
        }

        /// <summary>
        /// When data is ready, the video button stays shown at level 4 and is hidden at level 5.
        /// </summary>
        [Theory]
        [InlineData(5, false)]
        [InlineData(4, true)]
        public void VideoButton_OnDataReadyFromLevelFiveShowsOnlyWhenVideosAreAvailable(int level, bool shown)
        {
            Started(level);
            GameObject widget = new GameObject("VideoWidget");
            widget.SetActive(false);
            EnableBasedOnVideosAvailable enabler = widget.AddComponent<EnableBasedOnVideosAvailable>();
            Set(enabler, "childToEnableDisable", Child<Transform>(widget, "VideoButton").gameObject);
            widget.SetActive(true);
            // The data flush followed by one frame is what delivers the data-ready update to the
            // enabler.
            ServerHandler.Instance.RequestDataFlush();
            EngineLoop.Frame();
            Assert.Equal(shown, Shown(widget.transform, "VideoButton"));
        }

        [Fact]
        public void WatchVideosPopup_HidesAtOnceAndTheQueueMovesOn()
        {
            Started();
            // The blocking watch-videos popup hides as soon as it is enabled. One frame later the
            // queue shows the normal-priority login popup.
            ConnectionlessPopupManager.EnableWindow<WatchVideosPopupStandalone>(Priority.Blocking, true);
            ConnectionlessPopupManager.EnableWindow<FacebookLoginPopup>(Priority.Normal, true);
            Assert.False(ConnectionlessPopupManager.GetWindow<WatchVideosPopupStandalone>().gameObject.activeSelf);
            EngineLoop.Frame();
            Assert.True(ConnectionlessPopupManager.GetWindow<FacebookLoginPopup>().gameObject.activeSelf);
        }

        // viral and Facebook popups

        [Fact]
        public void ViralPopupPopper_NotSignedInShowsNoSharePopup()
        {
            // At level 10, the popper gets data and 110 frames, but without sign-in no share popup
            // appears.
            Started(10);
            new GameObject("ViralPopupPopper").AddComponent<ViralPopupPopper>();
            EngineLoop.Frame();
            ServerHandler.Instance.RequestDataFlush();
            EngineLoop.Frames(110);
            Assert.False(ConnectionlessPopupManager.GetWindow<ShareViralPopup>().gameObject.activeSelf);
            // The show counters are never written to PlayerPrefs.
            Assert.False(PlayerPrefs.HasKey("TimesShownFacebookViral"));
            Assert.False(PlayerPrefs.HasKey("TimesShownPinterestViral"));
        }

        [Fact]
        public void ShareViralPopup_FacebookShareClosesItAndPinterestModeHidesAtOnce()
        {
            Started();
            // The static Mode chooses which pair of buttons and explanations the popup shows.
            ShareViralPopup.Mode = "facebook";
            ConnectionlessPopupManager.EnableWindow<ShareViralPopup>(Priority.High, true);
            ShareViralPopup popup = ConnectionlessPopupManager.GetWindow<ShareViralPopup>();
            Assert.True(popup.gameObject.activeSelf);
            Assert.True(Shown(popup, "FacebookButton") && Shown(popup, "FacebookExplanation"));
            Assert.False(Shown(popup, "PinterestButton") || Shown(popup, "PinterestExplanation"));
            // Sharing without sign-in logs the failure and still closes the popup.
            string log = Log(() => popup.transform.Find("FacebookButton").SendMessage("OnClick"));
            Assert.Contains("FacebookPlugin: not signed in, nothing shared", log);
            Assert.False(popup.gameObject.activeSelf);
            EngineLoop.Frame();
            // In pinterest mode, enabling the popup leaves it hidden.
            ShareViralPopup.Mode = "pinterest";
            ConnectionlessPopupManager.EnableWindow<ShareViralPopup>(Priority.High, true);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void FacebookLoginPopup_SaveAdviceShowsItOnceWithHalfTheSmallestPackageAndConnectLogsIn()
        {
            Started();
            // The save-progress advice opens the login popup with a +1,000 credit amount.
            MonoSingletonSelfGenerating<SaveGameManager>.Instance.showSaveProgressAdvice();
            FacebookLoginPopup popup = ConnectionlessPopupManager.GetWindow<FacebookLoginPopup>();
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("+1,000", Text(popup, "creditsAmountLabel"));
            Assert.Contains("FacebookPlugin: task_login failed, not signed in", Log(() => popup.transform.Find("ConnectButton").SendMessage("OnClick")));
            // After it is closed once, a second advice call no longer brings the popup back.
            popup.transform.Find("CloseButton").SendMessage("OnClick");
            Assert.False(popup.gameObject.activeSelf);
            EngineLoop.Frame();
            MonoSingletonSelfGenerating<SaveGameManager>.Instance.showSaveProgressAdvice();
            Assert.False(popup.gameObject.activeSelf);
            GameObject receipt = new GameObject("FacebookLoginReceiptPopup");
            receipt.SetActive(false);
            // A receipt popup wired after the fact shows the same +1,000 amount when it is
            // activated.
            Set(receipt.AddComponent<FacebookLoginReceiptPopup>(), "creditsAmountLabel", Child<UILabel>(receipt, "Amount"));
            receipt.SetActive(true);
            Assert.Equal("+1,000", Text(receipt.transform, "Amount"));
            GameObject invite = new GameObject("FacebookInvitePopup");
            invite.AddComponent<FacebookInvitePopup>();
            // Dequeue hides the invite popup straight away.
            invite.SendMessage("Dequeue");
            Assert.False(invite.activeSelf);
        }

        // seasonal gift

        private static SpecialValentinesDayManager Valentines(bool today)
        {
            // Only when today is true is the private valentinesDay field set to now. The data
            // flush and one frame then let the manager decide whether to offer the gift.
            GameObject go = new GameObject("Valentines");
            SpecialValentinesDayManager manager = go.AddComponent<SpecialValentinesDayManager>();
            manager.valentinesDayPopup = Child<Transform>(go, "Popup").gameObject;
            manager.valentinesDayPopup.SetActive(false);
            manager.collectButton = Child<UIButton>(manager.valentinesDayPopup, "Collect");
            manager.giftPanel = Child<UIPanel>(manager.valentinesDayPopup, "Gift");
            manager.giftPanel.gameObject.SetActive(false);
            if (today) Set(manager, "valentinesDay", DateTime.Now);
            ServerHandler.Instance.RequestDataFlush();
            EngineLoop.Frame();
            return manager;
        }

        [Fact]
        public void ValentinesGift_OnItsDayIsOfferedAndCollectedOnce()
        {
            Started();
            Assert.False(Valentines(false).valentinesDayPopup.activeSelf);
            SpecialValentinesDayManager manager = Valentines(true);
            Assert.True(manager.valentinesDayPopup.activeSelf);
            manager.collectButton.SendMessage("OnClick");
            // Collecting raises the season gift from 1 to 2, both on the player and in
            // PlayerPrefs, and shows the gift panel.
            Assert.Equal(2, App.Player.Properties.SeasonGift);
            Assert.Equal(2, PlayerPrefs.GetInt("player_season_gift", 1));
            Assert.True(manager.giftPanel.gameObject.activeSelf);
            manager.valentinesDayPopup.SetActive(false);
            // Once closed, the popup stays closed over the next two frames.
            EngineLoop.Frames(2);
            Assert.False(manager.valentinesDayPopup.activeSelf);
        }

        [Fact]
        public void ValentinesGift_CollectIsIgnoredOnceALevelLoadIsAnnounced()
        {
            Started();
            SpecialValentinesDayManager manager = Valentines(true);
            // After OnLevelLoadingSoon, a collect click changes nothing. The gift stays at 1 and
            // the panel stays hidden.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnLevelLoadingSoon");
            manager.collectButton.SendMessage("OnClick");
            Assert.Equal(1, App.Player.Properties.SeasonGift);
            Assert.False(manager.giftPanel.gameObject.activeSelf);
        }
    }
}
