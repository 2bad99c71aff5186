/*
 * Drives the slot game's feature screens through their real UI and checks the results they leave
 * in the engine, machine, player and labels. Features holds the shared steps: an idle check, a
 * spin that clicks the spin button and waits for the reels to settle, and a lobby builder that
 * wires machine buttons under a Grid object. Each test calls StartApp, usually builds the spin
 * scene, attaches the components the feature needs, and then steps frames with EngineLoop until an
 * expected state appears or a frame bound runs out. Debug flags on SlotsEngine force free spins,
 * minigames or fixed reels, and each test clears them after the one spin they should affect.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Spins and lobby pieces shared by the feature tests.</summary>
    public static class Features
    {
        /// <summary>
        /// The slot machine currently owned by the engine singleton, read fresh on each access so
        /// that a machine switch, such as the one the lobby buttons make, is picked up.
        /// </summary>
        public static SlotMachine Machine { get { return SlotsEngine.Instance.machine; } }

        /// <summary>
        /// Both checks must pass: the engine must be idle and the reels must be in their Idle spin
        /// state, so a spin whose reels are still stopping does not count as finished.
        /// </summary>
        public static bool Idle()
        {
            return SlotsEngine.Instance.IsIdle() && ReelsManager.Instance.GetSpinState() == ReelsManager.SpinState.Idle;
        }

        /// <summary>
        /// The spin has to move through two phases in order. It must leave idle within 5 frames,
        /// which proves the click started a spin, and then return to idle within 400. Without the
        /// first wait, the second would pass at once on a click that did nothing.
        /// </summary>
        public static void Spin()
        {
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => !Idle(), 5));
            Assert.True(EngineLoop.RunUntil(Idle, 400));
        }

        /// <summary>The lobby: machine buttons built by MachineStateManager and the menu's GameControlUI.</summary>
        public static GameObject Lobby()
        {
            // Lets a few frames run after start-up before the lobby objects are created.
            EngineLoop.Frames(6);
            // Gives the atlas loader a symbols atlas so that machine displays built from it have
            // one to reference.
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            GameObject prefab = new GameObject("MachineButton");
            prefab.AddComponent<MachineButton>();
            // The prefab's display root gets one child display, a lock toggle on a "Play" child.
            // Every button built from this prefab therefore carries that toggle.
            SpinScene.Set(prefab.AddComponent<MachineDisplayRoot>(), "childDisplayComponents", new MachineDisplay[] { SpinScene.Go("Play", prefab).AddComponent<ToggleBasedOnMachineLocked>() });
            // The manager receives the prefab and the Grid parent through named members.
            // MachineButton later finds the built buttons under that Grid by name.
            MachineStateManager manager = new GameObject("MachineStateManager").AddComponent<MachineStateManager>();
            SpinScene.Set(manager, "machineDisplayPrefab", prefab.GetComponent<MachineDisplayRoot>());
            SpinScene.Set(manager, "machineDisplayParent", new GameObject("Grid"));
            // The UI object is created inactive and activated only after all its fields are
            // filled, because Unity runs a component's start-up on an inactive object only when
            // that object becomes active.
            GameObject ui = SpinScene.Go("GameUI", null, false);
            ui.AddComponent<PlayerScore>();
            GameControlUI controls = ui.AddComponent<GameControlUI>();
            controls.expSliderEffect = ui.AddComponent<SliderParticleEffect>();
            controls.expSliderEffect.particles = ui.AddComponent<ParticleSystem>();
            controls.expSlider = ui.AddComponent<UISlider>();
            // An empty panel array rather than null, so code that iterates the menu panels finds
            // nothing to do.
            controls.mainMenuUIPanels = new UIPanel[0];
            ui.SetActive(true);
            EngineLoop.Frame();
            // The manager builds one button per frame, so launching is allowed only after all of
            // them exist, within 40 frames.
            Assert.True(EngineLoop.RunUntil(() => manager.isMachineLaunchingAllowed, 40)); // a button a frame
            return ui;
        }

        public static GameObject MachineButton(string name)
        {
            // The button object is named with the prefix "MachineDisplayRoot_" followed by the
            // machine name. If Grid or the button is missing, Find returns null and the member
            // access throws.
            return GameObject.Find("Grid").transform.Find("MachineDisplayRoot_" + name).gameObject;
        }
    }

    /// <summary>Free spins, power spins, minigame, bonus spins, level-up, queen's favor, reel effects and help.</summary>
    public class FeatureTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Resets the static scene and minigame flags that some tests change, so that later tests
        /// start in the main menu and outside a minigame. Because the class lists IDisposable
        /// itself, xUnit's dispose call maps to this method even though it hides the base one, and
        /// the base cleanup still runs last.
        /// </summary>
        public new void Dispose()
        {
            Game.currentScene = Game.GameScenes.mainMenu;
            Game.playing_miniGame = false;
            base.Dispose();
        }

        /// <summary>
        /// Shortcut to the same live machine the Features helper reads.
        /// </summary>
        private static SlotMachine Machine { get { return Features.Machine; } }

        // ---- free spins ----

        [Fact]
        public void FreeSpins_WonByTheSymbolsRunFromTheStartBarAndTheResultsShowWhatTheSetPaid()
        {
            // The SpinEm button is added under the start bar. Clicking it begins the set, and the
            // test uses that path instead of calling the UI method directly.
            StartApp();
            SpinScene.Build();
            FreeSpinUI ui = FreeSpinUI.Instance;
            GameObject spinEm = SpinScene.Add<FreeSpinSpinEmButton>("SpinEm", ui.freeSpinStartBar.gameObject).gameObject;
            // The flag forces only the triggering spin. It is cleared at once so that the ten free
            // spins that follow are ordinary.
            SlotsEngine.Instance.debugForceFreespin = true;
            Features.Spin();
            SlotsEngine.Instance.debugForceFreespin = false;
            // Credits are read after the triggering spin has paid. The later difference is
            // therefore only what the free-spin set won.
            decimal credits = App.Player.credits;
            Assert.True(ui.freeSpinStartBar.gameObject.activeSelf);
            Assert.Equal("10", ui.freeSpinStartBar.spinsStartLabel.text);
            Assert.Equal(10, Machine.GetTokenCount(SlotMachine.SpinType.FREESPIN));
            int plays = App.Player.LifetimePlays;

            spinEm.SendMessage("OnClick");
            // The bound of 3000 frames covers all ten spins and the results window. Each spin adds
            // one lifetime play, so the count rises by exactly 10.
            Assert.True(EngineLoop.RunUntil(() => ui.freeSpinResults.gameObject.activeSelf && Features.Idle(), 3000));
            Assert.Equal(plays + 10, App.Player.LifetimePlays);
            Assert.False(ui.freeSpinStatusBar.gameObject.activeSelf);
            // The results label shows the set's total win in the game's number format. For
            // example, credits moving from 1000 to 1450 show 450 formatted.
            Assert.Equal((App.Player.credits - credits).ToString(Game.numberFormat), ui.freeSpinResults.spinsResultsLabel.text);
            Assert.Equal(credits.ToString(Game.numberFormat), SpinScene.CreditsLabel.text); // held during the set
            // After continue, the credits label catches up to the real balance, and the machine
            // has no tokens left, so NextToken returns NONE.
            ui.freeSpinResults.continueButton.SendMessage("OnClick");
            EngineLoop.Frames(60);
            Assert.False(ui.freeSpinResults.gameObject.activeSelf);
            Assert.Equal(App.Player.credits.ToString(Game.numberFormat), SpinScene.CreditsLabel.text);
            Assert.Equal(SlotMachine.SpinType.NONE, Machine.NextToken());
        }

        [Fact]
        public void FreeSpinResults_RespinWithTheTimedSaleActiveReplaysTheSetOnce()
        {
            // The respin sale is stored in PlayerPrefs before StartApp, so the app finds it
            // already saved when it starts.
            TimedSale sale = new TimedSale { saleType = SaleType.TimedSale4_Respin, durationInMinutes = 60 };
            PlayerPrefs.SetString("saved_time_sales", MiniJSON.Json.Serialize(new ArrayList { sale.Encode() }));
            StartApp();
            App.Player.level = 2;
            SpinScene.Build();
            FreeSpinUI ui = FreeSpinUI.Instance;
            GameObject respin = ui.freeSpinResults.transform.Find("Respin").gameObject;
            SlotsEngine.Instance.debugForceFreespin = true;
            Features.Spin();
            SlotsEngine.Instance.debugForceFreespin = false;
            // The set is started straight through the UI method here, not by a SpinEm click.
            ui.OnStartFreeSpinPressed();
            Assert.True(EngineLoop.RunUntil(() => ui.freeSpinResults.gameObject.activeSelf && Features.Idle(), 3000));
            // With the sale active, the results window offers Respin. Pressing it closes the
            // results, shows the start bar again and refills the free-spin tokens to 10.
            Assert.True(respin.activeSelf);
            respin.SendMessage("OnClick");
            Assert.False(ui.freeSpinResults.gameObject.activeSelf);
            Assert.True(ui.freeSpinStartBar.gameObject.activeSelf);
            Assert.Equal(10, Machine.GetTokenCount(SlotMachine.SpinType.FREESPIN));
            ui.OnStartFreeSpinPressed();
            Assert.True(EngineLoop.RunUntil(() => ui.freeSpinResults.gameObject.activeSelf && Features.Idle(), 3000));
            // After the replayed set, the Respin button is hidden, so the sale grants one replay
            // only.
            Assert.False(respin.activeSelf);
        }

        [Fact]
        public void FreeSpinLockedSymbolsIndicator_ShowsTheKindsOfLockedSymbolsWhenASpinEnds()
        {
            StartApp();
            SpinScene.Build();
            // The indicator is created inactive and its fields are set before Show. Before any
            // spin its locked-in label is hidden.
            FreeSpinLockedSymbolsIndicator indicator = SpinScene.Add<FreeSpinLockedSymbolsIndicator>("Locked", null, false);
            indicator.unlockedWild = SpinScene.Go("Wild", indicator.gameObject).transform;
            indicator.unlockedHigh = SpinScene.Go("High", indicator.gameObject).transform;
            indicator.lockedIn = SpinScene.Add<UILabel>("LockedIn", indicator.gameObject);
            indicator.respinsRemaining = SpinScene.Add<UILabel>("Respins", indicator.gameObject);
            indicator.Show();
            Assert.False(indicator.lockedIn.gameObject.activeSelf);
            // Locking cell (0,0) before the spin gives the indicator a locked symbol to report.
            // Whether that symbol is a wild decides which of the two markers is shown, and exactly
            // one of them is.
            Machine.symbolsLocked[0, 0] = true;
            Features.Spin();
            bool wild = Machine.GetSymbol(0, 0) == SlotMachine.SYMBOL_WILD;
            Assert.Equal(wild, indicator.unlockedWild.gameObject.activeSelf);
            Assert.Equal(!wild, indicator.unlockedHigh.gameObject.activeSelf);
            Assert.True(indicator.lockedIn.gameObject.activeSelf);
            Assert.Equal("0", indicator.respinsRemaining.text);
        }

        // ---- power spins ----

        /// <summary>The power meter, its multiplier choice (2X, 3X, 5X) and the bought power-up window on the HUD.</summary>
        private static PowerSpinActivateChoice PowerSpinHud()
        {
            GameControlUI controls = GameControlUI.Instance;
            GameObject hud = controls.gameObject;
            SpinScene.Add<PowerupSelectionHandle>("PowerupSelectionHandle", null);
            controls.powerUpSlider = SpinScene.Add<UISlider>("PowerSlider", hud);
            controls.powerSpinButton = SpinScene.Add<UIButton>("PowerSpin", hud, false);
            controls.powerUpSliderSprite = SpinScene.Add<UISprite>("PowerSprite", hud);
            controls.powerUpSliderLabel = SpinScene.Add<UILabel>("PowerLabel", hud);
            controls.powerUpChargingLabel = SpinScene.Add<UILabel>("Charging", hud);
            controls.powerUpChargingLabel2 = SpinScene.Add<UILabel>("Charging2", hud);
            PowerSpinActivateChoice choice = controls.powerUpActivate = SpinScene.Add<PowerSpinActivateChoice>("PowerChoice", hud, false);
            // Button order matters: index 0 is 2X, index 1 is 3X and index 2 is 5X, and the tests
            // click buttons by index.
            choice.multiplierButtons = new[] { SpinScene.Add<UIButton>("2", choice.gameObject), SpinScene.Add<UIButton>("3", choice.gameObject), SpinScene.Add<UIButton>("5", choice.gameObject) };
            PowerupPurchaseSucceededWindow bought = controls.powerupPurchaseSucceededWindow = SpinScene.Add<PowerupPurchaseSucceededWindow>("PowerBought", hud, false);
            bought.mutliplierLabel = SpinScene.Add<UILabel>("Label", bought.gameObject);
            bought.activateButton = SpinScene.Add<UIButton>("Activate", bought.gameObject);
            return choice;
        }

        [Fact]
        public void PowerSpins_AFullMeterOffersTheChoiceAndThePickedMultiplierPlaysUntilDrained()
        {
            StartApp();
            SpinScene.Build();
            PowerSpinActivateChoice choice = PowerSpinHud();
            SlotsEngine engine = SlotsEngine.Instance;
            // A charge chance of 1 makes every spin charge the meter, so one spin from 94 is
            // expected to land exactly on the full 100.
            engine.powerUpChargeChance = 1;
            engine.power_up_charge = 94;
            Features.Spin();
            Assert.Equal(100, engine.power_up_charge);
            Assert.True(EngineLoop.RunUntil(() => choice.gameObject.activeSelf, 100));
            Assert.Equal(1f, GameControlUI.Instance.powerUpSlider.sliderValue);
            EngineLoop.Frame();
            // Index 1 picks 3X. The play price triples from the base 20 that the end of the test
            // expects back, giving 60.
            choice.multiplierButtons[1].SendMessage("OnClick");
            Assert.False(choice.gameObject.activeSelf);
            Assert.True(engine.power_up_active);
            Assert.Equal("3X", GameControlUI.Instance.powerUpSliderLabel.text);
            Assert.Equal(60m, Machine.currentPlayPrice);
            decimal credits = App.Player.credits;
            Features.Spin();
            Assert.Equal(3, Machine.creditWinningsMult);
            // A power spin debits the raised 60 and credits the payout. For example, 1000 credits
            // with a 45 payout becomes 985.
            Assert.Equal(credits - 60 + Machine.finalCreditPayout, App.Player.credits);
            // The first power spin ran above. Nine more make ten, after which the multiplier is
            // expected to be off, the price back at 20 and the meter label reading CHARGING again.
            for (int spin = 1; spin < 10; spin++)
            {
                Assert.True(engine.power_up_active);
                Features.Spin();
            }
            Assert.False(engine.power_up_active);
            Assert.Equal(20m, Machine.currentPlayPrice);
            Assert.Equal("CHARGING", GameControlUI.Instance.powerUpChargingLabel.text);
        }

        [Fact]
        public void PowerupPurchaseSucceeded_ShowsTheBoughtMultiplierWhichActivatesOnTheButton()
        {
            StartApp();
            SpinScene.Build();
            // The bought window is reached through the choice window's parent, the HUD object that
            // PowerSpinHud built both windows under.
            PowerupPurchaseSucceededWindow window = PowerSpinHud().transform.parent.Find("PowerBought").GetComponent<PowerupPurchaseSucceededWindow>();
            SlotsEngine.Instance.powerUpChargeChance = 1;
            SlotsEngine.Instance.power_up_charge = 94;
            Features.Spin();
            // The purchase arrives as a notification with the multiplier in a hashtable. The
            // window shows it as "5X", and Activate sets the multiplier to 5, so the price becomes
            // 5 × 20 = 100.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnPowerupPurchaseSucceeded", new Hashtable { { "multiplier", 5 } });
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal("5X", window.mutliplierLabel.text);
            EngineLoop.Frame();
            window.activateButton.SendMessage("OnClick");
            Assert.Equal(5m, SlotsEngine.Instance.power_up_mult);
            Assert.Equal(100m, Machine.currentPlayPrice);
        }

        /// <summary>
        /// Each row sets lines, bet level and credits and gives the message the status label must
        /// show on activation. Fewer than 20 lines gives the max-lines message. At bet 1 the test
        /// expects 5000 credits to need a higher bet while 4000 is already active, and bet 2 is
        /// active at 50000.
        /// </summary>
        [Theory]
        [InlineData(10, 1, 1000, "Use max lines to activate!")]
        [InlineData(20, 1, 5000, "Raise your bet to activate!")]
        [InlineData(20, 1, 4000, "Active - Spin to charge!")]
        [InlineData(20, 2, 50000, "Active - Spin to charge!")]
        public void PowerSpinChargingStatus_TellsWhyTheMeterDoesNotCharge(int lines, int bet, int credits, string text)
        {
            StartApp();
            SpinScene.Build();
            Machine.SetLineLevel(lines);
            SlotsEngine.Instance.SetBetLevel(bet);
            PlayerScore.Instance.SetCredits(credits);
            // The status object is created inactive so that its label is assigned before
            // activation computes the text.
            PowerSpinChargingStatus status = SpinScene.Go("Status", null, false).AddComponent<PowerSpinChargingStatus>();
            status.label = SpinScene.Add<UILabel>("Label", status.gameObject);
            status.gameObject.SetActive(true);
            Assert.Equal(text, status.label.text);
        }

        // ---- minigame ----

        [Fact]
        public void Minigame_SymbolsLoadTheLevelsMinigameAndItsWinIsPaidWithTheSpin()
        {
            StartApp();
            SpinScene.Build();
            int loads = 0;
            // Loading the wheel scene only increments a counter. The test can then check that the
            // minigame is requested exactly once across the whole spin.
            EngineLoop.RegisterScene("MiniGame_Wheel", () => loads++);
            decimal credits = App.Player.credits;
            SlotsEngine.Instance.debugForceMinigame = true;
            SpinScene.SpinButton.SendMessage("OnClick");
            SlotsEngine.Instance.debugForceMinigame = false;
            Assert.True(EngineLoop.RunUntil(() => loads == 1, 400));
            Assert.True(Game.playing_miniGame);
            Assert.True(ConnectionlessPopupManager.GetWindow<WaitForMiniGameComplete>().gameObject.activeSelf);
            EngineLoop.Frames(100);
            // A hundred frames after the load, the spin must still be unfinished, which shows that
            // it waits for the minigame.
            Assert.False(Features.Idle()); // the spin waits for the minigame
            // The minigame value is set before the completion notification so that the resumed
            // spin includes it. The final payout is at least 750, and the balance changes by minus
            // 20 plus that payout.
            Machine.minigameCreditValue = 750;
            NotificationCenter.DefaultCenter.PostNotification(null, "OnMiniGameComplete");
            Assert.True(EngineLoop.RunUntil(Features.Idle, 400));
            Assert.True(Machine.finalCreditPayout >= 750);
            Assert.Equal(credits - 20 + Machine.finalCreditPayout, App.Player.credits);
            Assert.False(ConnectionlessPopupManager.GetWindow<WaitForMiniGameComplete>().gameObject.activeSelf);
            Assert.Equal(1, loads);
        }

        // ---- bonus spins ----

        [Fact]
        public void BonusSpins_TheButtonOpensTheMachineChoiceAndTheChosenMachineGetsTheSpins()
        {
            StartApp();
            // Level 3 is set before the lobby is built, so the machine buttons are created for
            // that level.
            App.Player.level = 3;
            Features.Lobby();
            Button5BonusSpins button = SpinScene.Add<Button5BonusSpins>("BonusSpins", null);
            BonusSpinsChooseMachine choose = SpinScene.Add<BonusSpinsChooseMachine>("Choose", null, false);
            choose.chooseAMachine = SpinScene.Add<UILabel>("Label", choose.gameObject);
            button.bonusSpinWindow = choose.gameObject;
            button.SendMessage("OnClick");
            Assert.True(choose.gameObject.activeSelf);
            Assert.Equal("[ffffff]Choose a machine for your 5 bonus spins[-]", choose.chooseAMachine.text);
            // Choosing Exodus switches the machine to the Tumble type and gives it 5 bonus tokens,
            // so the next spin is a bonus one.
            Features.MachineButton("Exodus").SendMessage("OnClick");
            Assert.Equal(SlotMachine.MachineType.Tumble, Machine.type);
            Assert.Equal(5, Machine.GetTokenCount(SlotMachine.SpinType.BONUS));
            Assert.Equal(SlotMachine.SpinType.BONUS, Machine.NextToken());
        }

        // ---- experience and level-up ----

        [Fact]
        public void LevelUp_TheSpinsExperienceFillsTheLevelAndTheLevelUpShows()
        {
            StartApp();
            SpinScene.Build();
            // The recorder lists every OnLevelUp notification, so a duplicate post would fail the
            // equality check.
            NotificationRecorder recorder = NotificationRecorder.Observe("OnLevelUp");
            App.Player.experience = 95;
            Features.Spin();
            Assert.Equal(2, App.Player.level);
            Assert.Equal(new[] { "OnLevelUp" }, recorder.received);
            Assert.Equal(250m, Economy.xpNeeded);
            // After one level-up the remaining experience must be above zero and below the new
            // level's 250, so the excess carries over without a second level.
            Assert.InRange(App.Player.experience, 0.01m, 249m);
            LevelupPopup popup = SpinScene.Scene.transform.Find("ExpBar/LevelUp").GetComponent<LevelupPopup>();
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("2", popup.levelLabel.text);
            EngineLoop.Frames(60);
            Assert.Equal("2", GameControlUI.Instance.levelLabel.text);
            // The percentage is truncated, not rounded, to two places. For example, 123.456
            // experience gives 0.493824, which becomes 4938.24, is floored to 4938 and shows as
            // "49.38%".
            Assert.Equal(string.Format("{0:F2}%", Math.Floor(App.Player.experience / 250 * 10000) / 100), GameControlUI.Instance.expLabel.text);
            Assert.False(ConnectionlessPopupManager.GetWindow<NewMachineUnlockedWindow>().gameObject.activeSelf);

            decimal credits = App.Player.credits;
            // Setting experience just short of the level and spinning again while the level-up
            // popup is still open makes the same popup update to 3. The spin's credit change must
            // also include one level credit bonus.
            App.Player.experience = 249; // a further level-up before the window is tapped
            Features.Spin();
            Assert.Equal(3, App.Player.level);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("3", popup.levelLabel.text);
            Assert.Equal(credits - Machine.currentPlayPrice + Machine.finalCreditPayout + Economy.levelCreditBonus, App.Player.credits);
        }

        [Fact]
        public void LevelUp_AnAwardOfManyLevelsGainsOneAndKeepsTheExperienceShortOfTheNext()
        {
            StartApp();
            SpinScene.Build();
            // An experience award far beyond one level still yields only one level. The bonus is
            // paid once, and experience is left at 249, one short of the 250 needed next.
            App.Player.experience = 100000;
            decimal credits = App.Player.credits;
            PlayerScore.Instance.CheckForLevelUp();
            Assert.Equal(2, App.Player.level);
            Assert.Equal(credits + Economy.levelCreditBonus, App.Player.credits);
            Assert.Equal(249m, App.Player.experience);
            PlayerScore.Instance.AddExp(1000);
            // The expected gain ignores the 1000 passed in and uses 250 times Economy.xpThrottle,
            // the level size scaled by the throttle.
            Assert.Equal(249m + 250m * Economy.xpThrottle, App.Player.experience);
        }

        [Fact]
        public void LevelUp_ReachingAMachinesLevelShowsItUnlockedAndPlayNowSwitchesToIt()
        {
            StartApp();
            SpinScene.Build();
            App.Player.level = 2;
            // The player and the economy are both set to level 2, so one spin from 249 experience
            // reaches level 3.
            Economy.setLevel(2);
            App.Player.experience = 249;
            Features.Spin();
            Assert.Equal(3, App.Player.level);
            NewMachineUnlockedWindow window = ConnectionlessPopupManager.GetWindow<NewMachineUnlockedWindow>();
            // Other popups queued ahead of the unlock window are closed one per frame, up to
            // three, until it becomes the shown window.
            for (int i = 0; i < 3 && !window.gameObject.activeSelf; i++) // the windows queued before it are closed
            {
                ConnectionlessPopupManager.Instance.transform.Find(OtherWindowsManager.Instance.DebugGetCurrentWindowName()).gameObject.SetActive(false);
                EngineLoop.Frame();
            }
            Assert.True(window.gameObject.activeSelf);
            Assert.True(window.playNowButton.activeSelf);
            // Play Now switches the current level to Exodus and the machine to the Tumble type.
            window.playNowButton.SendMessage("OnClick");
            Assert.Equal("Exodus", LevelManager.CurrentLevel.levelName);
            Assert.Equal(SlotMachine.MachineType.Tumble, Machine.type);
        }

        [Fact]
        public void LobbyExpUpdater_ShowsTheLevelAndTheShareOfTheLevelDone()
        {
            StartApp();
            App.Player.level = 4;
            Economy.setLevel(4);
            // At level 4, 250 experience is expected to read "33.33%" and fill a third of the bar,
            // so the test takes that level's requirement to be three times 250.
            App.Player.experience = 250;
            LobbyExpUpdater updater = SpinScene.Go("Exp", null, false).AddComponent<LobbyExpUpdater>();
            updater.PlayerLevel = SpinScene.Add<UILabel>("Level", updater.gameObject);
            updater.PlayerExperience = SpinScene.Add<UILabel>("Exp", updater.gameObject);
            updater.ExpBar = SpinScene.Add<UISlider>("Bar", updater.gameObject);
            updater.gameObject.SetActive(true);
            EngineLoop.Frame();
            Assert.Equal("4", updater.PlayerLevel.text);
            Assert.Equal("33.33%", updater.PlayerExperience.text);
            Assert.Equal(1f / 3, updater.ExpBar.sliderValue, 3);
        }

        // ---- queen's favor ----

        private static QueensFavorManager QueensFavor(string winnings, int spinsLeft)
        {
            // The saved winnings and spins left are written before the manager is activated, so it
            // starts from them.
            PlayerPrefs.SetString("QF_winnings", winnings);
            PlayerPrefs.SetInt("QF_spins_left", spinsLeft);
            QueensFavorManager favor = SpinScene.Go("QueensFavor", SpinScene.Scene, false).AddComponent<QueensFavorManager>();
            favor.winningsLabel = SpinScene.Add<UILabel>("Winnings", favor.gameObject);
            favor.levelLabel = SpinScene.Add<UILabel>("Level", favor.gameObject);
            favor.spinsLeftLabel = SpinScene.Add<UILabel>("Spins", favor.gameObject);
            // The collect button sends collectRewardsPopup to the manager, the same path a real
            // tap takes.
            favor.rewardsPopup = SpinScene.Go("Rewards", favor.gameObject, false);
            favor.popupInitialLevelLabel = SpinScene.Add<UILabel>("From", favor.rewardsPopup);
            favor.popupCurrentLevelLabel = SpinScene.Add<UILabel>("To", favor.rewardsPopup);
            favor.totalRewardsLabel = SpinScene.Add<UILabel>("Total", favor.rewardsPopup);
            UIButtonMessage collect = SpinScene.Add<UIButtonMessage>("Collect", favor.rewardsPopup);
            collect.target = favor.gameObject;
            collect.functionName = "collectRewardsPopup";
            favor.helpPopup = SpinScene.Add<UIPanel>("Help", favor.gameObject, false);
            favor.QFSlider = SpinScene.Add<UISlider>("Slider", favor.gameObject);
            favor.sliderEffect = favor.QFSlider.gameObject.AddComponent<SliderParticleEffect>();
            favor.sliderEffect.particles = favor.QFSlider.gameObject.AddComponent<ParticleSystem>();
            favor.gameObject.SetActive(true);
            EngineLoop.Frame();
            return favor;
        }

        [Fact]
        public void QueensFavor_WinsFillTheLevelAndTheCycleEndsWithTheRewardsToCollect()
        {
            StartApp();
            SpinScene.Build();
            QueensFavorManager favor = QueensFavor("999999", 1);
            // With the saved state above, the help panel is expected to be open on activation.
            Assert.True(favor.helpPopup.gameObject.activeSelf); // the first visit explains it
            // The winnings 999999 are expected to display as 1 with an M suffix inside the label
            // markup.
            Assert.Equal("$1[bbbbcc] M[-]", favor.winningsLabel.text);
            // One spin left means this spin ends the cycle. The saved winnings plus a positive
            // payout reach level 2, and the rewards popup shows levels 1 to 2 with 50,000 total.
            Features.Spin();
            Assert.True(Machine.finalCreditPayout > 0);
            Assert.Equal(2, App.Player.Properties.queensFavorLevel);
            Assert.True(favor.rewardsPopup.activeSelf);
            Assert.Equal("1", favor.popupInitialLevelLabel.text);
            Assert.Equal("2", favor.popupCurrentLevelLabel.text);
            Assert.Equal("50,000", favor.totalRewardsLabel.text);
            decimal credits = App.Player.credits;
            // Collecting pays the 50,000, restarts the cycle at 50 spins in both the label and
            // PlayerPrefs, and zeroes the saved session rewards.
            favor.transform.Find("Rewards/Collect").gameObject.SendMessage("OnClick");
            Assert.Equal(credits + 50000, App.Player.credits);
            Assert.Equal("50", favor.spinsLeftLabel.text);
            Assert.Equal(50, PlayerPrefs.GetInt("QF_spins_left"));
            Assert.Equal("0", PlayerPrefs.GetString("QF_session_rewards"));
        }

        [Fact]
        public void QueensFavor_ACycleWithoutALevelRestartsWithoutRewards()
        {
            StartApp();
            SpinScene.Build();
            // Small winnings with one spin left end the cycle below the next level. No popup
            // appears, the level stays 1, spins reset to 50 and the saved winnings reset to "0".
            QueensFavorManager favor = QueensFavor("10", 1);
            Features.Spin();
            Assert.False(favor.rewardsPopup.activeSelf);
            Assert.Equal(1, App.Player.Properties.queensFavorLevel);
            Assert.Equal(50, PlayerPrefs.GetInt("QF_spins_left"));
            Assert.Equal("0", PlayerPrefs.GetString("QF_winnings"));
        }

        // ---- reel effects and help ----

        [Fact]
        public void FiveOfAKind_AFullLineShowsTheWindowWhichBlastsAfterItsDelay()
        {
            StartApp();
            SpinScene.Build();
            // Fixed results put the same symbol on all five reels, which must produce at least one
            // full winning line.
            SlotsEngine.Instance.debugForceFixed = true;
            SlotsEngine.Instance.debugFixedResults = new[] { "01", "01", "01", "01", "01" };
            Features.Spin();
            Assert.NotEmpty(Machine.fullWinningLines);
            FiveOfAKind five = ConnectionlessPopupManager.GetWindow<FiveOfAKind>();
            Assert.True(five.gameObject.activeSelf);
            // Twelve frames after the window opens, the blast is expected to hold a single
            // particle.
            EngineLoop.Frames(12);
            Assert.Equal(1, five.blast.particleCount);
        }

        [Fact]
        public void DarkenReelsOnActivate_DarkensTheReelsWhileItsObjectIsActive()
        {
            StartApp();
            SpinScene.Build();
            // The panel is created inactive so that adding the component and then activating it
            // triggers the darkening. Ten frames let the alpha reach its target, and deactivating
            // returns it to 0.
            GameObject panel = SpinScene.Go("Panel", null, false);
            panel.AddComponent<DarkenReelsOnActivate>();
            panel.SetActive(true);
            EngineLoop.Frames(10);
            Assert.Equal(WinBoxes.Instance.darkenAlpha, WinBoxes.Instance.darkenBG.alpha);
            panel.SetActive(false);
            EngineLoop.Frames(10);
            Assert.Equal(0f, WinBoxes.Instance.darkenBG.alpha);
        }

        [Fact]
        public void SpecialSymbolEffects_ShowOnSpecialSymbolsInTheLevelsColorAndHideOnLineSymbols()
        {
            StartApp();
            SpinScene.Build();
            UIAtlas atlas = SpinScene.Add<UIAtlas>("FXAtlas", null);
            // The atlas needs these three sprite names for the effect to show on the scatter
            // symbol.
            foreach (string name in new[] { "sc-text", "sc-text-glow", "sc-symbol-glow" })
            {
                atlas.spriteList.Add(new UIAtlas.Sprite { name = name });
            }
            ReelSymbol symbol = SpinScene.Go("Symbol", null, false).AddComponent<ReelSymbol>();
            symbol.sprite = SpinScene.Add<UISprite>("Sprite", symbol.gameObject);
            SpecialSymbolAnimation fx = SpinScene.Add<SpecialSymbolAnimation>("FX", symbol.gameObject);
            fx.reelSymbol = symbol;
            fx.defaultColors = new SpecialSymbolAnimation.SpecialSymbolColors();
            fx.textRoot = SpinScene.Go("Text", fx.gameObject).transform;
            fx.centerOnChildSpritePadding = fx.textRoot.gameObject.AddComponent<CenterOnChildSpritePadding>();
            UISprite[] sprites = { fx.symbolSprite = SpinScene.Add<UISprite>("Symbol", fx.gameObject), fx.symbolSpriteGlow = SpinScene.Add<UISprite>("Glow", fx.gameObject),
                fx.textSprite = SpinScene.Add<UISprite>("T", fx.textRoot.gameObject), fx.textGlowSprite = SpinScene.Add<UISprite>("TG", fx.textRoot.gameObject), fx.textShadowSprite = SpinScene.Add<UISprite>("TS", fx.textRoot.gameObject) };
            // All five effect sprites share the test atlas.
            Array.ForEach(sprites, sprite => sprite.atlas = atlas);
            fx.centerOnChildSpritePadding.sprite = fx.textSprite;
            fx.textAnimation = fx.gameObject.AddComponent<Animation>();
            ParticleSystem particles = fx.gameObject.AddComponent<ParticleSystem>();
            SpecialSymbolParticleColor particleColor = fx.gameObject.AddComponent<SpecialSymbolParticleColor>();
            particleColor.reelSymbol = symbol;
            particleColor.specialSymbolAnimation = fx;
            symbol.gameObject.SetActive(true);
            EngineLoop.Frame();

            // A special symbol shows the text root with its text sprite and colours the particles.
            // The glow tween starts from the same colour.
            symbol.SetSymbol("sc");
            Assert.True(fx.textRoot.gameObject.activeSelf);
            Assert.Equal("sc-text", fx.textSprite.spriteName);
            Assert.Equal(new Color(1, 0.9f, 0.4f, 1), particles.startColor); // Genesis' scatter colour
            Assert.Equal(particles.startColor, fx.textGlowSprite.GetComponent<TweenColor>().from);
            // A line symbol hides the text root and the symbol glow and resets the particles to
            // white.
            symbol.SetSymbol("03");
            Assert.False(fx.textRoot.gameObject.activeSelf);
            Assert.False(fx.symbolSpriteGlow.gameObject.activeSelf);
            Assert.Equal(Color.white, particles.startColor);
        }

        [Fact]
        public void ExpandingWild_GrowsOverItsReelFromTheRowAndHides()
        {
            StartApp();
            SpinScene.Build();
            // The expanding-symbol effect is loaded before the handler is created, and one frame
            // passes so that an effect exists for reel 2.
            ReelsManager.Instance.reelFX.LoadOnDemand("ExpandingSymbolEffect (ReelFX)");
            ExpandingWildHandler handler = SpinScene.Add<ExpandingWildHandler>("ExpandingWilds", ReelsManager.Instance.gameObject);
            EngineLoop.Frame();
            ReelFX effect = ReelsManager.Instance.reelFX.GetReelFX<ReelFX.ReelFXTypeExpandingSymbol>(2);
            FullSymbolGrowEffect grow = ((ReelFX.ReelFXTypeExpandingSymbol)effect).fullSymbolGrowEffect;
            // Expanding at reel 2, row 0 sets the grow effect's index to that row and shows both
            // the effect and its energy background. HideAllEnergyBG clears only the background,
            // while HideAll hides the whole effect.
            handler.ExpandSymbol(2, 0);
            Assert.Equal(0, grow.desiredIndex);
            Assert.True(effect.gameObject.activeSelf);
            Assert.True(grow.energyBG.activeSelf);
            handler.HideAllEnergyBG();
            Assert.False(grow.energyBG.activeSelf);
            handler.HideAll();
            Assert.False(effect.gameObject.activeSelf);
        }

        [Fact]
        public void LineHelp_DrawsThePaylinesFromTheStartLineInTheirColours()
        {
            StartApp();
            SpinScene.Build();
            // The block and cell prefabs sit under the scene's prefab holder.
            LineHelpBlock block = SpinScene.Add<LineHelpBlock>("Block", SpinScene.Prefabs);
            block.cellPrefab = SpinScene.Add<UISprite>("Cell", SpinScene.Prefabs);
            // The page is created inactive so that its prefab and start line are set before
            // activation builds the blocks.
            LineHelpFactory page = SpinScene.Go("Page2", null, false).AddComponent<UIGrid>().gameObject.AddComponent<LineHelpFactory>();
            page.lineBlockPrefab = block;
            page.startLine = 15;
            page.gameObject.SetActive(true);
            EngineLoop.Frame();
            Assert.Equal(5, page.transform.childCount); // lines 16 to 20
            Transform line16 = page.transform.GetChild(0); // "02020"
            // Each line block holds 15 cells named "cell x,y". A cell on the line takes the line's
            // colour, and any other cell takes the block's empty colour.
            Assert.Equal(15, line16.childCount);
            // The first block is checked against line colour 16, one past the start line of 15.
            Assert.Equal(LinesManager.Instance.GetLineColor(16), line16.Find("cell 1,2").GetComponent<UISprite>().color);
            Assert.Equal(block.emptyCellColor, line16.Find("cell 1,0").GetComponent<UISprite>().color);
        }
    }
}
