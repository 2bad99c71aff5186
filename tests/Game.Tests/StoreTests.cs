/*
 * Drives the store through its real UI and singletons inside the engine test harness, then asserts
 * on visible labels, player state, saved prefs and posted notifications. Static helpers resolve
 * window paths under the store camera, click through SendMessage("OnClick") and step frames so
 * handlers that act over later frames can settle. Most tests first call StartStore or OpenStore,
 * and paid billing must be armed with AnswerNextPurchasePaid before the click that buys. Tests
 * that alter shared lists, static events or static flags restore them at the end, because those
 * persist between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using pririto.storage.utils;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The store view, buying, receipts, coupons, special purchases, out of credits.</summary>
    public class StoreTests : EngineTest
    {
        /// <summary>
        /// Path prefix of the first_time coupon card inside the coupon display, joined with a child
        /// name such as "Name/Label".
        /// </summary>
        private const string FTB = "CouponDisplay/Coupons/first_time/";

        /// <summary>
        /// Every helper path is relative to StoreCamera/Windows under the store view singleton;
        /// Transform.Find returns null for a wrong path, so the helpers then fail with a null
        /// reference instead of a clear assertion.
        /// </summary>
        private static Transform W(string path) { return StoreViewUI.Instance.transform.Find("StoreCamera/Windows/" + path); }
        private static string Text(string path) { return W(path).GetComponent<UILabel>().text; }
        private static bool Shown(string path) { return W(path).gameObject.activeInHierarchy; }
        /// <summary>
        /// Three frames after the click let windows opened or queued by the handler become active
        /// before the next assertion.
        /// </summary>
        private static void Click(string path) { W(path).SendMessage("OnClick"); EngineLoop.Frames(3); }
        /// <summary>
        /// Takes the first StoreTabContents, counting inactive ones too, so it reads the first
        /// tab's buttons even while another tab is showing.
        /// </summary>
        private static StoreItemButton[] Buttons() { return W("StoreWindow/TabContents").GetComponentsInChildren<StoreTabContents>(true)[0].buttons; }
        /// <summary>
        /// Only active buttons count, so buttons hidden for a short list drop out; four visible
        /// packages give a string such as "$4.99 $9.99 $49.99 $0.00".
        /// </summary>
        private static string Prices() { return string.Join(" ", Buttons().Where(b => b.gameObject.activeSelf).Select(b => b.salePriceLabel.text)); }

        private static void StartStore()
        {
            // The store view is created during startup, so the test waits for its singleton rather
            // than assuming it exists after StartApp.
            StartApp();
            // RunUntil returns false if the condition never holds within its limit, which turns a
            // missing store into a test failure.
            Assert.True(EngineLoop.RunUntil(() => StoreViewUI.Instance != null, 20));
            // Extra frames let the store finish building its windows before the helpers look them
            // up.
            EngineLoop.Frames(6);
        }

        private static void OpenStore()
        {
            StartStore();
            // A fresh ButtonOpenStore is enough to open the store; it needs no parent or wiring.
            new GameObject("storeButton").AddComponent<ButtonOpenStore>().SendMessage("OnClick");
            EngineLoop.Frames(2);
        }

        /// <summary>
        /// The index addresses the first tab's buttons, so in the store tests 0 is the first paid
        /// package and 3 the free one.
        /// </summary>
        private static void Buy(int button, bool paid)
        {
            StoreItemButton item = Buttons()[button];
            // Unless a paid answer is armed first, billing answers unpaid, which is what the
            // failure tests rely on.
            if (paid)
            {
                PurchasesComponent.AnswerNextPurchasePaid();
            }
            item.SendMessage("OnClick");
            EngineLoop.Frames(3);
        }

        /// <summary>
        /// Builds a coupon from its stored definition and fixes its expiry relative to now, so
        /// hoursLeft of 26 leaves just over a day and a negative value gives an expired coupon.
        /// </summary>
        private static Coupon Definition(string id, double hoursLeft)
        {
            Coupon coupon = new Coupon();
            // getData is cast straight to a dictionary; a definition id that is not found fails
            // here.
            coupon.Decode((Dictionary<string, object>)CouponsHandler.GetCouponDefinitionById(id).getData());
            coupon.ExpirationDate = DateTime.UtcNow.AddHours(hoursLeft);
            return coupon;
        }

        /// <summary>
        /// Parents a new GameObject so lookups through transform.Find by name reach it.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        private static UILabel Label(GameObject parent, string name) { return Child(parent, name).AddComponent<UILabel>(); }

        private static void StartOutOfCredits()
        {
            StartStore();
            // The out-of-credits flow and the HUD controller must exist before the notification is
            // posted, or nothing reacts to it.
            new GameObject("ooc").AddComponent<OOCFlow>();
            new GameObject("hud").AddComponent<GameControlUI>();
        }

        private static void PostOutOfCredits()
        {
            // The notification is posted with a null sender, the same way the award test posts
            // OnDataReady.
            NotificationCenter.DefaultCenter.PostNotification(null, "ShowOutOfCredits");
            EngineLoop.Frames(2);
        }

        private static bool Queued<T>() where T : Component
        {
            // True while the window of type T is either on screen or waiting in the other-windows
            // queue, so follow-up popups count even before they show.
            return OtherWindowsManager.Instance.IsShowingOrQueued(ConnectionlessPopupManager.GetWindow<T>().gameObject);
        }

        /// <summary>
        /// The private methods carry the same names as the observed notifications and each appends
        /// its own name, so got records the notifications that arrived, in order.
        /// </summary>
        private class Notes : MonoBehaviour
        {
            /// <summary>
            /// Tests compare this list exactly, so a duplicate or unexpected notification fails
            /// them.
            /// </summary>
            public readonly List<string> got = new List<string>();

            public static Notes Observe(params string[] names)
            {
                // Each observer is a new GameObject, so every test gets an empty list.
                Notes notes = new GameObject("notes").AddComponent<Notes>();
                foreach (string name in names)
                {
                    NotificationCenter.DefaultCenter.AddObserver(notes, name);
                }
                return notes;
            }

            private void OnStoreOpened() { got.Add("OnStoreOpened"); }
            private void OnPurchaseCompleted() { got.Add("OnPurchaseCompleted"); }
            private void BackupFreeRedeemed() { got.Add("BackupFreeRedeemed"); }
            private void UpdatePlayerVIPBar() { got.Add("UpdatePlayerVIPBar"); }
        }

        // The store button opens the store view; four packages around 19.99, the free one last; a tab per kind of package.
        [Fact]
        public void StoreButton_OpensTheStoreListingPackagesWithTheFreeItemLastAndATabForEachKind()
        {
            StartStore();
            // Observing before the click makes sure the open notification is caught.
            Notes notes = Notes.Observe("OnStoreOpened");
            new GameObject("storeButton").AddComponent<ButtonOpenStore>().SendMessage("OnClick");
            EngineLoop.Frames(2);
            Assert.True(StoreViewUI.Instance.StoreCameraActive());
            Assert.Equal(new[] { "OnStoreOpened" }, notes.got);
            // The free package sits last at $0.00 after the three paid ones.
            Assert.Equal("$4.99 $9.99 $49.99 $0.00", Prices());
            Assert.Equal("6,000", Buttons()[0].transform.Find("Display/Value").GetComponent<UILabel>().text);
            // The free button shows its free display in place of the price and sale group.
            Assert.True(Buttons()[3].freeDisplay.activeSelf);
            Assert.False(Buttons()[3].priceAndSale.activeSelf);

            // a tab for each kind of package; a bundle bought from its tab credits each of its rewards
            Assert.Equal(new[] { "0 - credits", "1 - keys", "2 - powerups", "3 - eggs", "4 - bundles" },
                W("StoreWindow/TabButtons").GetComponentsInChildren<StoreTabButton>(true).Select(t => t.name));
            // Clicking a tab shows only its contents; the next line checks that only the fifth
            // panel is active.
            Click("StoreWindow/TabButtons/4 - bundles");
            StoreTabContents[] contents = W("StoreWindow/TabContents").GetComponentsInChildren<StoreTabContents>(true);
            Assert.Equal(new[] { false, false, false, false, true }, contents.Select(c => c.gameObject.activeSelf));
            StoreItemButton bundle = contents[4].buttons[0];
            // The bundle's reward displays read in order: credits, keys, powerups, eggs.
            Assert.Equal(new[] { "5,000", "20", "3", "1" }, bundle.bundleItemDisplay.Select(d => d.transform.Find("Value").GetComponent<UILabel>().text));
            decimal before = App.Player.credits;
            int keys = App.Player.Properties.keys;
            // The bundle is paid for, so the paid answer is armed before its button is clicked.
            PurchasesComponent.AnswerNextPurchasePaid();
            bundle.SendMessage("OnClick");
            // The credits and keys are compared as increases, but powerups and eggs as totals of 3
            // and 1, so the player is expected to start with none of either.
            Assert.Equal((before + 5000, keys + 20, 3, 1), (App.Player.credits, App.Player.Properties.keys, App.Player.Properties.GetPowerupTotalQuantity(), App.Player.Properties.Eggs.Count));
            Assert.Empty(EngineLoop.Exceptions);
        }

        // After a 99.99 purchase the list centres on the dearest package and keeps it (even count shown).
        [Fact]
        public void Store_AfterTheDearestPurchaseStillListsThatPackage()
        {
            StartStore();
            // Recording a 99.99 purchase before opening shifts the listing up, so $99.99 appears
            // and the cheapest paid package drops off.
            App.Player.TotalPurchase = App.Player.LastPurchasePrice = 99.99f;
            new GameObject("storeButton").AddComponent<ButtonOpenStore>().SendMessage("OnClick");
            EngineLoop.Frames(2);
            Assert.Equal("$9.99 $19.99 $49.99 $99.99", Prices());
        }

        // One store however many store roots a scene holds or the accessor makes.
        [Fact]
        public void StoreRoot_InTheSceneOrLoadedAgainKeepsOneStore()
        {
            // One root exists before startup and another is added after the store exists;
            // Assert.Single then proves neither created a second StoreViewUI.
            new GameObject("StoreRoot").AddComponent<StoreRoot>();
            StartStore();
            new GameObject("StoreRoot").AddComponent<StoreRoot>();
            EngineLoop.Frames(6);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<StoreViewUI>());
        }

        // Asked for no preference the controller lists the first packages; the out-of-credits
        // message resumes into the store only when asked to.
        [Fact]
        public void Controller_ListsThePackagesAndResumesAfterOutOfCreditsAsAsked()
        {
            StartStore();
            // Asked for four credit packages, the controller returns the first four by sale price,
            // from $1.99 up to $19.99.
            Assert.Equal(new[] { 1.99f, 4.99f, 9.99f, 19.99f }, StoreController.Instance.GetDisplayPurchases(Consumable.credits, 4).Select(p => p.SalePrice));
            StoreController.Instance.ShowOutOfCreditsMessage();
            // With the default arguments, resuming leaves the store window closed.
            StoreController.Instance.ResumeAfterOutOfCredits();
            Assert.False(W("StoreWindow").gameObject.activeSelf);
            // The second argument asks for the store to come back when the flow resumes.
            StoreController.Instance.ShowOutOfCreditsMessage(false, true);
            StoreController.Instance.ResumeAfterOutOfCredits();
            Assert.True(W("StoreWindow").gameObject.activeSelf);
        }

        // Buttons hidden while the package list was short come back when it is long again.
        [Fact]
        public void Refresh_ShowsAgainTheButtonsHiddenWhileTheListWasShort()
        {
            OpenStore();
            // GetPackages hands back the live list the store reads, so changing it changes what
            // the store shows.
            IList credits = PackagesManager.GetPackages("credits");
            // A copy is taken before the list is changed so the finally block can put every
            // package back.
            List<object> all = credits.Cast<object>().ToList();
            try
            {
                // Removing the highest index first keeps the lower indices valid: removing 3 first
                // would shift the later packages down and take out different entries.
                credits.RemoveAt(5); credits.RemoveAt(4); credits.RemoveAt(3);
                StoreController.Instance.UpdateStore();
                // With three credit packages left the store shows two paid and the free one,
                // hiding the other buttons.
                Assert.Equal("$1.99 $4.99 $0.00", Prices());
            }
            finally
            {
                // Restoring in finally keeps the shared package list whole for later tests even if
                // the assertion above fails.
                credits.Clear();
                all.ForEach(p => credits.Add(p));
            }
            // A second UpdateStore on the full list must bring the hidden buttons back.
            StoreController.Instance.UpdateStore();
            Assert.Equal("$4.99 $9.99 $49.99 $0.00", Prices());
        }

        // The free package credits at once, shows its receipt and is offered no more.
        [Fact]
        public void FreePackage_CreditsShowsItsReceiptAndLeavesTheList()
        {
            OpenStore();
            Notes notes = Notes.Observe("BackupFreeRedeemed", "OnPurchaseCompleted");
            decimal before = App.Player.credits;
            // The free package needs no billing answer, so it is bought with paid false.
            Buy(3, false);
            Assert.Equal(before + 2000, App.Player.credits);
            // This pref marks the free item as taken, which is what keeps it out of later
            // listings.
            Assert.Equal(1, PlayerPrefs.GetInt("player_got_free_item"));
            // Only BackupFreeRedeemed arrives; the free item posts no OnPurchaseCompleted.
            Assert.Equal(new[] { "BackupFreeRedeemed" }, notes.got);
            Assert.True(Shown("Receipts/Display"));
            Assert.Equal("2,000", Text("Receipts/Display/Item/Value"));
            // With the free item gone, $19.99 takes the last slot.
            Assert.Equal("$4.99 $9.99 $49.99 $19.99", Prices());
        }

        // Billing answers unpaid: the failure window opens and nothing is credited or recorded.
        [Fact]
        public void PaidPackage_Unpaid_OpensTheFailureWindowWithCreditsUnchanged()
        {
            OpenStore();
            Notes notes = Notes.Observe("OnPurchaseCompleted");
            decimal before = App.Player.credits;
            // No paid answer is armed, so billing answers unpaid.
            Buy(0, false);
            Assert.True(Shown("PurchaseFailed"));
            Assert.Equal(before, App.Player.credits);
            // Neither the purchase count nor the total changes when billing fails.
            Assert.Equal(0, App.Player.NumPurchase);
            Assert.Equal(0f, App.Player.TotalPurchase);
            // No OnPurchaseCompleted is posted on failure.
            Assert.Empty(notes.got);
        }

        // The test's paid answer goes through the purchase processor: credited, recorded, saved, receipts queued.
        [Fact]
        public void PaidPackage_Paid_CreditsRecordsSavesAndQueuesTheReceipts()
        {
            OpenStore();
            Notes notes = Notes.Observe("OnPurchaseCompleted");
            decimal before = App.Player.credits;
            Buy(0, true);
            Assert.Equal(before + 6000, App.Player.credits);
            // The package bought is stored as the largest item purchased, and its price as the
            // last purchase price.
            Assert.Equal("slots_credits2", App.Player.MaxItemPurchased);
            Assert.Equal(1, App.Player.NumPurchase);
            Assert.Equal(4.99f, App.Player.LastPurchasePrice);
            Assert.Equal(new[] { "OnPurchaseCompleted" }, notes.got);
            // A freshly initialized Player reads saved state, so matching credits show the
            // purchase was saved and not just held in memory.
            Player saved = new Player();
            saved.Initialize();
            Assert.Equal(before + 6000, saved.credits);
            Assert.Equal("6,000", Text("Receipts/Display/Item/Value"));
            // Five windows are counted: the receipt on screen and the four queued after it.
            Assert.Equal(5, StoreWindowManager.Instance.GetQueuedWindowCount()); // the receipt shown and the four queued
        }

        // Receipt, club points, VIP upsell and scratch card one after another; then the store again.
        [Fact]
        public void Receipts_ShowOneAfterAnotherThenTheStoreComesBack()
        {
            OpenStore();
            Notes notes = Notes.Observe("UpdatePlayerVIPBar");
            Buy(0, true);
            // Collecting the receipt posts UpdatePlayerVIPBar and moves on to the club points
            // receipt.
            Click("Receipts/Display/CollectButton");
            Assert.Equal(new[] { "UpdatePlayerVIPBar" }, notes.got);
            Assert.True(Shown("ClubReceipt"));
            // The points label is polled until it reads 50 rather than checked once, since it may
            // take several frames to settle.
            Assert.True(EngineLoop.RunUntil(() => Text("ClubReceipt/Points") == "50", 60));
            Click("ClubReceipt/CollectButton");
            // The VIP upsell shows level 0 and a next-level amount of $0.01.
            Assert.Equal("0", Text("VipUpsell/Level"));
            Assert.Equal("$0.01", Text("VipUpsell/NextLevel"));
            Click("VipUpsell/CloseButton");
            decimal before = App.Player.credits;
            // The card's cover is clicked before collecting; collecting then adds 600 credits.
            Click("ScratchCard/Cover");
            Click("ScratchCard/CollectButton");
            Assert.Equal(before + 600, App.Player.credits);
            // Once the last queued window closes, the store window is shown again and the queue is
            // empty.
            Assert.True(Shown("StoreWindow"));
            Assert.Equal(0, StoreWindowManager.Instance.GetQueuedWindowCount());
        }

        // The server's awards become receipts (chances get none) and are all cashed out.
        [Fact]
        public void Awards_BecomeReceiptsAndAreCashedOut()
        {
            StartStore();
            // Clearing first leaves only the two awards queued here.
            ServerHandler.Awards.Clear();
            ServerHandler.QueueAward(new Award { id = "a1", amount = 500 });
            ServerHandler.QueueAward(new Award { id = "a2", kind = "chances", amount = 3 });
            new GameObject("awards").AddComponent<AwardController>();
            // OnDataReady makes the award controller take the queued awards, which empties
            // ServerHandler.Awards.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            EngineLoop.Frames(3);
            Assert.Empty(ServerHandler.Awards);
            // Only the credits award shows a receipt, with its 500; the chances award gets none.
            Assert.Equal("500", Text("Receipts/Display/Item/Value"));
            Assert.StartsWith("Bible Slots", Text("Receipts/Display/Title"));
            Click("Receipts/Display/CollectButton");
            // Collecting the one receipt closes the receipts window.
            Assert.False(Shown("Receipts"));
        }

        // A store message shows its text and the buttons of its prompt.
        [Theory]
        [InlineData(PromptType.OK, true, false)]
        [InlineData(PromptType.CLOSE, false, true)]
        [InlineData(PromptType.OK_CLOSE, true, true)]
        public void Notification_ShowsItsTextAndThePromptsButtons(PromptType prompt, bool ok, bool close)
        {
            StartStore();
            // Each prompt type decides which buttons show: OK shows only the OK button, CLOSE only
            // the close button, OK_CLOSE both.
            StoreController.Instance.ShowNotification("Hello", prompt);
            EngineLoop.Frames(2);
            Assert.Equal("Hello", Text("MessagePopup/Message"));
            Assert.Equal(ok, Shown("MessagePopup/OkButton"));
            Assert.Equal(close, Shown("MessagePopup/CloseButton"));
        }

        // A missing purchase shows no receipt instead of failing.
        [Fact]
        public void Receipts_OfNoPurchase_ShowNothing()
        {
            StartStore();
            // The cast picks the PurchaseModel overload; a null purchase leaves the store camera
            // off.
            StoreViewUI.Instance.ShowReceipts((PurchaseModel)null);
            EngineLoop.Frames(2);
            Assert.False(StoreViewUI.Instance.StoreCameraActive());
        }

        // The queuer awards the first-time coupon, shows it, saves it, and the coupons button counts it.
        [Fact]
        public void CouponQueuer_AwardsShowsAndSavesTheFirstTimeCouponAndTheButtonCountsIt()
        {
            StartStore();
            // The player level is raised before the queuer runs.
            App.Player.level = 6;
            GameObject button = new GameObject("coupons");
            UILabel count = Label(button, "count");
            Child(button, "numberBG");
            // The button is inactive while it is wired so that its component starts with
            // amountLabel already set, once it is activated again.
            button.SetActive(false);
            button.AddComponent<CouponsButton>().amountLabel = count.gameObject;
            button.SetActive(true);
            // With no coupons held, the count label starts hidden.
            Assert.False(count.gameObject.activeSelf);
            new GameObject("queuer").AddComponent<StoreCouponQueuer>();
            EngineLoop.Frames(3);
            Assert.Equal("Welcome Offer", Text(FTB + "Name/Label"));
            Assert.Equal("6,000", Text(FTB + "Amount"));
            Assert.Equal("$1.99", Text(FTB + "Price"));
            // The details line starts with the $6.99 amount followed by a line break.
            Assert.StartsWith("$6.99\n", Text(FTB + "Details"));
            // The awarded coupon is saved to prefs as soon as it is shown.
            Assert.Contains("slots_coupon_ftb1", PlayerPrefs.GetString("player_coupons"));
            // OnDataReady refreshes the button, which then counts one coupon and shows its number
            // background.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            Assert.Equal("1", count.text);
            Assert.True(button.transform.Find("numberBG").gameObject.activeSelf);
        }

        // Redeeming goes to billing: unpaid keeps the coupon; paid credits it and uses it up.
        [Fact]
        public void Coupon_Redeem_UnpaidKeepsItPaidCreditsAndUsesItUp()
        {
            StartStore();
            new GameObject("queuer").AddComponent<StoreCouponQueuer>();
            EngineLoop.Frames(3);
            decimal before = App.Player.credits;
            // Nothing is armed, so this redeem is answered unpaid; the failure window is awaited
            // because it may take several frames to appear.
            Click("CouponDisplay/RedeemButton");
            Assert.True(EngineLoop.RunUntil(() => Shown("PurchaseFailed"), 20));
            // A failed redeem leaves the coupon with the player and the credits unchanged.
            Assert.Single(App.Player.Coupons);
            Assert.Equal(before, App.Player.credits);
            // The coupon is shown again and given 30 frames to open before it is redeemed.
            StoreController.Instance.ShowCoupon(App.Player.Coupons[0]);
            EngineLoop.Frames(30);
            // This time the purchase is armed as paid, which credits 6000, removes the coupon and
            // records its $1.99 as the purchase total.
            PurchasesComponent.AnswerNextPurchasePaid();
            Click("CouponDisplay/RedeemButton");
            Assert.Equal(before + 6000, App.Player.credits);
            Assert.Empty(App.Player.Coupons);
            Assert.Equal("slots_coupon_ftb1", App.Player.last_used_coupon);
            Assert.Equal(1.99f, App.Player.TotalPurchase);
        }

        // A special coupon shows its percent extra and the hours left beyond a day.
        [Fact]
        public void SpecialCoupon_ShowsPercentExtraAndAllTheHoursLeft()
        {
            StartStore();
            // A purchase total is set before the special coupon is added and shown.
            App.Player.TotalPurchase = 10f;
            App.Player.AddCoupon(Definition("slots_coupon_special1", 26));
            StoreController.Instance.TryToShowCoupon();
            EngineLoop.Frames(31);
            Assert.StartsWith("25%\n", Text("CouponDisplay/Coupons/special/Details"));
            // 26 hours less the moments the test takes reads 25:59 and some seconds, so hours
            // beyond a day are not folded into days.
            Assert.Contains("25:59:", Text("CouponDisplay/Coupons/special/Expiration"));
        }

        // An expired coupon shows alone (the card of a live one shown before stays off) and
        // can only be closed; the player no longer holds it, and keeps the live one.
        [Fact]
        public void ExpiredCoupon_ShowsAloneWithOnlyCloseAndIsDropped()
        {
            StartStore();
            Coupon live = Definition("slots_coupon_special1", 26);
            App.Player.AddCoupon(live);
            StoreController.Instance.ShowCoupon(live);
            EngineLoop.Frames(31);
            // Saving closes the live coupon's card; ten frames let it finish closing before the
            // next coupon is shown.
            Click("CouponDisplay/SaveButton");
            EngineLoop.Frames(10);
            Coupon coupon = CouponsHandler.Instance.AwardCoupon();
            // Moving the expiry one minute into the past makes this coupon expired when it is
            // shown.
            coupon.ExpirationDate = DateTime.UtcNow.AddMinutes(-1);
            StoreController.Instance.ShowCoupon(coupon);
            EngineLoop.Frames(31);
            // Without the include-inactive flag only active cards are returned, so the live
            // coupon's special card must be off.
            Assert.Equal(new[] { "first_time" }, W("CouponDisplay/Coupons").GetComponentsInChildren<CouponInfo>().Select(c => c.name));
            Assert.False(Shown("CouponDisplay/RedeemButton"));
            Assert.False(Shown("CouponDisplay/SaveButton"));
            Assert.True(Shown("CouponDisplay/CloseButton"));
            // The live coupon is the only one left, so the expired one was removed from the
            // player.
            Assert.Equal(new[] { live }, App.Player.Coupons);
        }

        // First-time coupons come one after the other; a buyer gets another kind once per interval.
        [Fact]
        public void AwardCoupon_FollowsTheFirstTimeSequenceAndTheBuyersInterval()
        {
            StartStore();
            // A new player first gets the first first-time coupon; the next call returns null at
            // once.
            Assert.Equal("slots_coupon_ftb1", CouponsHandler.Instance.AwardCoupon().Id);
            Assert.Null(CouponsHandler.Instance.AwardCoupon());
            // Dating the last fresh-player coupon 25 hours back lets the next one in the sequence
            // be awarded.
            App.Player.last_fresh_player_coupon = DateTime.UtcNow.AddHours(-25);
            Assert.Equal("slots_coupon_ftb2", CouponsHandler.Instance.AwardCoupon().Id);
            // Once the player is a buyer with no coupons held, nothing is awarded until
            // last_coupon is also 25 hours old.
            App.Player.TotalPurchase = 5f;
            App.Player.coupons.Clear();
            Assert.Null(CouponsHandler.Instance.AwardCoupon());
            App.Player.last_coupon = DateTime.UtcNow.AddHours(-25);
            // The buyer's coupon is of a kind other than first_time.
            Assert.NotEqual("first_time", CouponsHandler.Instance.AwardCoupon().CouponType);
        }

        /// <summary>
        /// The window is built inactive so all its fields and button targets are in place before
        /// its own setup runs on SetActive(true).
        /// </summary>
        private static NewCouponWindow NewCouponWindowFor(Coupon coupon)
        {
            GameObject go = new GameObject("newCoupon");
            go.SetActive(false);
            NewCouponWindow window = go.AddComponent<NewCouponWindow>();
            window.couponTitleLabel = Label(go, "title").gameObject;
            window.descriptionLabel = Label(go, "description").gameObject;
            window.expirationLabel = Label(go, "expiration").gameObject;
            window.totalAmountLabel = Label(go, "total").gameObject;
            window.saveButton = Child(go, "save");
            // The save button gets a background sprite and a save_label child; the expired-coupon
            // test reads "Trash" from that label.
            Child(window.saveButton, "background").AddComponent<UISprite>();
            Label(window.saveButton, "save_label");
            window.redeemButton = Child(go, "redeem");
            foreach (GameObject b in new[] { window.saveButton, window.redeemButton })
            {
                // Each UIButtonMessage sends Save or Redeem to the window's GameObject, so
                // clicking the child buttons calls the window's handlers.
                UIButtonMessage message = b.AddComponent<UIButtonMessage>();
                message.target = go;
                message.functionName = b == window.saveButton ? "Save" : "Redeem";
            }
            window.currentCoupon = coupon;
            go.SetActive(true);
            return window;
        }

        // The new coupon window shows the coupon; save keeps a live one, redeem goes to billing.
        [Fact]
        public void NewCouponWindow_SaveKeepsALiveCouponRedeemGoesToBilling()
        {
            StartStore();
            NewCouponWindow window = NewCouponWindowFor(CouponsHandler.Instance.AwardCoupon());
            Assert.Equal("Welcome Offer", window.couponTitleLabel.GetComponent<UILabel>().text);
            Assert.Equal(string.Format(Localization.Localize("({0} Coins!)"), 6000), window.totalAmountLabel.GetComponent<UILabel>().text);
            // A freshly awarded first-time coupon shows less than a full day left, so the label
            // starts "0 days, 23 hours".
            Assert.StartsWith("Expires in: 0 days, 23 hours", window.expirationLabel.GetComponent<UILabel>().text);
            window.saveButton.SendMessage("OnClick");
            // Saving a live coupon closes the window and keeps the coupon with the player.
            Assert.False(window.gameObject.activeSelf);
            Assert.Single(App.Player.Coupons);
            // The window is reactivated so the same coupon can be redeemed through it.
            window.gameObject.SetActive(true);
            window.redeemButton.SendMessage("OnClick");
            EngineLoop.Frames(2);
            Assert.False(window.gameObject.activeSelf);
            // Redeem goes to billing, which answers unpaid, so the failure window opens and the
            // coupon is kept.
            Assert.True(Shown("PurchaseFailed"));
            Assert.Single(App.Player.Coupons);
        }

        // Once expired the window offers Trash, and saving deletes the coupon.
        [Fact]
        public void NewCouponWindow_ExpiredCouponIsTrashedOnSave()
        {
            StartStore();
            Coupon coupon = CouponsHandler.Instance.AwardCoupon();
            NewCouponWindow window = NewCouponWindowFor(coupon);
            // The window has its own expirationDate field, so both it and the coupon are moved
            // into the past.
            coupon.ExpirationDate = window.expirationDate = DateTime.UtcNow.AddMinutes(-1);
            // Thirty frames let the window notice the expiry and switch its buttons.
            EngineLoop.Frames(30);
            Assert.False(window.redeemButton.activeSelf);
            Assert.Equal("Trash", window.saveButton.transform.Find("save_label").GetComponent<UILabel>().text);
            window.saveButton.SendMessage("OnClick");
            Assert.DoesNotContain(coupon, App.Player.coupons);
        }

        private static SpecialPurchaseButton NoAdsButton()
        {
            SpecialPurchaseButton button = new GameObject("noAds").AddComponent<SpecialPurchaseButton>();
            // PackageName is private, so it is set through reflection to the first in-game
            // purchase; if the field were not found, GetField would return null and SetValue would
            // throw.
            typeof(SpecialPurchaseButton).GetField("PackageName", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(button, InGamePurchasesSettings.GetInGamePurchases()[0]);
            return button;
        }

        // The no-ads product paid goes to its handler: ads off, saved, announced, thanked.
        [Fact]
        public void NoAds_Paid_TurnsAdsOffAndThanksThePlayer()
        {
            StartStore();
            int raised = 0;
            // The handler counts how often the static event is raised.
            EventHandler handler = (sender, e) => raised++;
            RemoveAdsPurchasedHandler.RemoveAdsPurchased += handler;
            try
            {
                PurchasesComponent.AnswerNextPurchasePaid();
                NoAdsButton().SendMessage("OnClick");
                EngineLoop.Frames(2);
            }
            finally
            {
                // Unsubscribing in finally keeps the static event from holding this handler in
                // later tests.
                RemoveAdsPurchasedHandler.RemoveAdsPurchased -= handler;
            }
            Assert.Equal(1, raised);
            Assert.True(RemoveAdsPurchasedHandler.PurchasedRemoveAds);
            // The no-ads handler stores 2 in no_ads and adds the $2.99 price to the purchase
            // total.
            Assert.Equal(2, App.Player.no_ads);
            Assert.Equal(2.99f, App.Player.TotalPurchase);
            Assert.Equal(Localization.Localize("remove_ads_thank_you"), Text("MessagePopup/Message"));
            Assert.True(Shown("MessagePopup/OkButton"));
        }

        // Unpaid with the store closed, the failure window shows at once and is queued; ads stay on.
        [Fact]
        public void NoAds_Unpaid_ShowsTheFailureWindowAtOnce()
        {
            StartStore();
            // Billing is not armed, so the special purchase fails while the store is closed.
            NoAdsButton().SendMessage("OnClick");
            Assert.True(Shown("PurchaseFailed"));
            // The failure window is also the window manager's current window, not just visible.
            Assert.Equal(W("PurchaseFailed").gameObject, StoreWindowManager.Instance.GetCurrentWindow);
            Assert.False(RemoveAdsPurchasedHandler.PurchasedRemoveAds);
            Assert.Equal(0f, App.Player.TotalPurchase);
        }

        // The texts the receipt, coupon, no-ads, subscription, egg and tournament result windows
        // look up are in the language file and take the values the code formats in.
        [Fact]
        public void LanguageFile_HoldsTheWindowsTextsWithTheirValues()
        {
            // Each entry holds a language key followed by the values the windows format into it;
            // keys with no values only need a non-blank text.
            object[][] lookups =
            {
                new object[] { "Great Purchase!" }, new object[] { "has_given_you_lower" },
                new object[] { "Expired" }, new object[] { "expires_in" }, new object[] { "off_exclamation_upper" },
                new object[] { "value_lower" }, new object[] { "more_exclamation_lower" }, new object[] { "regular_price" },
                new object[] { "percent_off" }, new object[] { "percent_extra" }, new object[] { "({0} Coins!)", 6000 },
                new object[] { "remove_ads_thank_you" }, new object[] { "SUBSCRIBE \nAND SAVE!" },
                new object[] { "subscription_at", "Monday", "3 P" }, new object[] { "get_now_and", "100,000", "20,000" },
                new object[] { "CONTINUE" }, new object[] { "will_be_avail", "Coins" },
                new object[] { "no_eggs" }, new object[] { "eggs_ready", 2, 5 }, new object[] { "day" }, new object[] { "days" },
                new object[] { "egg_ready_to_hatch" }, new object[] { "top_in_position", 25 },
            };
            foreach (object[] lookup in lookups)
            {
                // The empty default makes a missing key show up as blank text, which the next
                // assertion rejects.
                string text = Localization.Localize((string)lookup[0], string.Empty);
                Assert.False(text.Trim().Length == 0, (string)lookup[0]);
                // A text with placeholders beyond the values given makes string.Format throw; for
                // "eggs_ready" with 2 and 5 the result must contain both "2" and "5".
                string filled = string.Format(text, lookup.Skip(1).ToArray());
                Assert.All(lookup.Skip(1), value => Assert.Contains(value.ToString(), filled));
            }
            // One formatted text is checked in full: 25 gives "You finished in the top 25!".
            Assert.Equal("You finished in the top 25!", string.Format(Localization.Localize("top_in_position"), 25));
        }

        // Out of credits: the message's store button opens the store; closing it without buying
        // queues the bonus reminder and, for a non-purchaser, the watch-videos popup.
        [Fact]
        public void OutOfCredits_StoreClosedWithoutBuying_ShowsTheFollowUps()
        {
            StartOutOfCredits();
            PostOutOfCredits();
            // The out-of-credits message comes from the connectionless popup manager and must be
            // active after the post.
            OutOfCreditsMessage message = ConnectionlessPopupManager.GetWindow<OutOfCreditsMessage>();
            Assert.True(message.gameObject.activeSelf);
            message.transform.Find("storeButton").SendMessage("OnClick");
            EngineLoop.Frames(2);
            Assert.True(StoreViewUI.Instance.StoreCameraActive());
            // Opening the store from the message records OUT_OF_CREDITS as the context.
            Assert.Equal(StoreOpenedContext.OUT_OF_CREDITS, StoreClosedContextHandler.Instance.Context);
            W("StoreWindow/CloseButton").SendMessage("OnClick");
            Assert.False(StoreViewUI.Instance.StoreCameraActive());
            // Closing without buying queues the watch-videos popup and the bonus reminder, then
            // resets the context to NONE.
            Assert.True(Queued<WatchVideosPopupStandalone>());
            Assert.True(Queued<BonusCollectCountdown>());
            Assert.Equal(StoreOpenedContext.NONE, StoreClosedContextHandler.Instance.Context);
        }

        // A purchase made in the store ends the flow: no follow-ups when it closes.
        [Fact]
        public void OutOfCredits_PurchaseInTheStore_EndsTheFlow()
        {
            StartOutOfCredits();
            PostOutOfCredits();
            ConnectionlessPopupManager.GetWindow<OutOfCreditsMessage>().transform.Find("storeButton").SendMessage("OnClick");
            EngineLoop.Frames(2);
            // A paid purchase made in the store opened from the message means no bonus reminder is
            // queued when the store closes.
            Buy(0, true);
            Click("StoreWindow/CloseButton");
            Assert.False(Queued<BonusCollectCountdown>());
        }

        // A whale gets the consolation once a day; closing the message then cancels the flow.
        [Fact]
        public void OutOfCredits_Whale_GetsTheConsolationOnceADay()
        {
            StartOutOfCredits();
            // A purchase total of 100 makes this player get the consolation window in place of the
            // message.
            App.Player.TotalPurchase = 100f;
            decimal before = App.Player.credits;
            PostOutOfCredits();
            OOCWhaleRewardWindow reward = ConnectionlessPopupManager.GetWindow<OOCWhaleRewardWindow>();
            Assert.Equal("+2000", reward.transform.Find("creditsLabel").GetComponent<UILabel>().text);
            // The 2000 is credited as soon as the window shows, before Collect is clicked.
            Assert.Equal(before + 2000, App.Player.credits);
            reward.transform.Find("collectButton").SendMessage("OnClick");
            Assert.False(reward.gameObject.activeSelf);
            EngineLoop.Frames(2);
            // A second out-of-credits on the same day shows the plain message and no second
            // reward.
            PostOutOfCredits();
            OutOfCreditsMessage message = ConnectionlessPopupManager.GetWindow<OutOfCreditsMessage>();
            Assert.True(message.gameObject.activeSelf);
            // Closing the message cancels the flow, so a store opened afterwards and closed
            // without buying queues no bonus reminder.
            message.transform.Find("closeButton").SendMessage("OnClick");
            StoreController.Instance.ShowBuyWindow();
            EngineLoop.Frames(2);
            Click("StoreWindow/CloseButton");
            Assert.False(Queued<BonusCollectCountdown>());
            // The credits still show only the single 2000 consolation.
            Assert.Equal(before + 2000, App.Player.credits);
        }

        // Out of credits with the free item: the store button is lifted over a dimmed
        // background once, and put back when clicked.
        [Fact]
        public void TutorialFocus_LiftsTheStoreButtonOnceUntilItIsClicked()
        {
            StartStore();
            // Zero credits puts the player out of credits for the focus check.
            App.Player.SetCredits(0m);
            GameObject hud = new GameObject("hud");
            GameObject storeButton = Child(hud, "storeButton");
            storeButton.AddComponent<ButtonOpenStore>();
            GameObject go = new GameObject("focus");
            // The focus object is built inactive so its fields are all set before its own setup
            // runs on SetActive(true).
            go.SetActive(false);
            StoreTutorialFocus focus = go.AddComponent<StoreTutorialFocus>();
            focus.preferredStoreButton = focus.affectedObject = storeButton;
            focus.panel = Child(go, "panel").AddComponent<UIPanel>();
            focus.backgroundAlpha = Child(go, "dim").AddComponent<TweenAlpha>();
            focus.backgroundAlpha.duration = 0.2f;
            go.SetActive(true);
            // On activation the store button is moved under the focus panel, lifting it over the
            // dimmed background.
            Assert.Same(focus.panel.transform, storeButton.transform.parent);
            // The pref records that the focus has been shown, so it is shown only once.
            Assert.Equal(1, PlayerPrefs.GetInt("OOCTUTORIALKEY"));
            storeButton.SendMessage("OnClick");
            // After the click the button is put back under the HUD within the wait, and the store
            // opens.
            Assert.True(EngineLoop.RunUntil(() => storeButton.transform.parent == hud.transform, 10));
            Assert.True(StoreViewUI.Instance.StoreCameraActive());
            Assert.True(UITutorialManager.canShowStoreCloseTutorial);
            // The static tutorial flag is cleared so it does not carry into other tests.
            UITutorialManager.canShowStoreCloseTutorial = false;
        }
    }
}
