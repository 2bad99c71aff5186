/*
 * Builds a slot machine game scene in code and drives it through its UI to check spinning, paying,
 * bet choice, autospin, respins, recovery of an interrupted spin and the HUD. SpinScene keeps
 * static references to the built objects, which Build overwrites on every call. The tests click
 * these objects with SendMessage("OnClick"), advance time with EngineLoop.Frames or
 * EngineLoop.RunUntil, then read the player, SlotsEngine and label state. Game.currentScene and
 * Game.tournamentMode are static, so Build or a test sets them and SpinTests.Dispose puts both
 * back.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The game scene as it holds a machine: the level set up as the lobby's LevelManager.SetCurrentLevel
    /// does, the reels (ReelsManager with its reel, symbol and strip prefabs), win boxes, lines, the HUD
    /// (GameControlUI, spin, auto-spin and max-bet buttons, bet popup with plus/minus, total bet, credits
    /// and last-win labels, experience bar) and the free spin screens. Call after StartApp().
    /// </summary>
    public static class SpinScene
    {
        /// <summary>
        /// Static handles to the last built scene. Each Build replaces them, so before Build runs
        /// in a test they are null or still point at the previous test's objects.
        /// </summary>
        public static GameObject Prefabs, Scene, SpinButton, AutoSpinButton, MaxBetButton, BetPlus, BetMinus, LowCredits;
        /// <summary>
        /// Each of these is the same UILabel that its view component writes to
        /// (PlayerCurrencyStatView, LastWinLabel, TotalBetLabel, UIPopupList and BetPopupList), so
        /// the tests compare them with formatted numbers.
        /// </summary>
        public static UILabel CreditsLabel, LastWinLabelText, TotalBetText, BetPopupText;

        /// <summary>
        /// Assigns an instance field by reflection, public or not, for the fields the builder does
        /// not assign directly. Type.GetField returns null when the field is absent or private to a
        /// base class, and the call then throws a NullReferenceException, so a renamed field makes
        /// Build fail at once.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Sets the new object's own active flag before parenting it. A component added to an
        /// inactive object, or to one under an inactive parent, gets no Awake until its hierarchy
        /// becomes active, which lets Build wire every reference first.
        /// </summary>
        public static GameObject Go(string name, GameObject parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.SetActive(active);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            return go;
        }

        /// <summary>
        /// Shorthand for a new child object holding one component of type T. It returns the
        /// component, whose gameObject carries the given name.
        /// </summary>
        public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
        {
            return Go(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// The NGUI button sends the message named by function to target on click. Spin targets the
        /// reels object, and BetPlus and BetMinus target the bet popup.
        /// </summary>
        private static UIButtonMessage Button(string name, GameObject parent, GameObject target, string function)
        {
            UIButtonMessage button = Add<UIButtonMessage>(name, parent);
            button.target = target;
            button.functionName = function;
            return button;
        }

        /// <summary>
        /// Wires the whole scene while it is inactive, then wakes it and runs frames so the scene
        /// has settled before a test touches it. The level defaults to Genesis.
        /// </summary>
        public static void Build(string level = "Genesis")
        {
            // This static flag outlives the test, and SpinTests.Dispose sets it back to mainMenu.
            Game.currentScene = Game.GameScenes.game;
            UnityEngine.Random.seed = 1; // a fresh session, repeatable
            SlotsRNGGod.rand = new System.Random(1);
            SlotsRNGGod.earlySessionSpins = 0;
            // The atlas holder exists before the LevelManager instance is made and the level is
            // set on the next lines.
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            UnityEngine.Object.Instantiate(Resources.Load("LevelManager_BibleSlots"));
            // LevelManager.Instance is read right after the resource above is instantiated.
            LevelManager.Instance.SetCurrentLevel(level);

            // prefabs: kept under an inactive holder, as assets stay out of the scene
            Prefabs = Go("Prefabs", null, false);
            // Reel prefab with a symbols root, a blur UIPanel carrying a TweenAlpha on the same
            // object, and a strip prefab with its own symbols root. ReelsManager receives it
            // through reelDisplayPrefab below.
            Reel reel = Add<Reel>("Reel", Prefabs);
            reel.symbolsRoot = Go("Symbols", reel.gameObject).transform;
            reel.motionBlurRoot = Add<UIPanel>("Blur", reel.gameObject);
            reel.motionBlurRoot.gameObject.AddComponent<TweenAlpha>();
            reel.tumblerParticleBurstPrefab = Add<ParticleSystem>("Burst", Prefabs);
            reel.reel2DSymbolsStripPrefab = Add<Reel2DSymbolsStrip>("Strip", Prefabs);
            reel.reel2DSymbolsStripPrefab.symbolsRoot = Go("Symbols", reel.reel2DSymbolsStripPrefab.gameObject).transform;
            ReelSymbol symbol = Add<ReelSymbol>("ReelSymbol", Prefabs);
            symbol.sprite = Add<UISprite>("Sprite", symbol.gameObject);
            // The hitbox starts hidden, and so do the WinBox parts below.
            symbol.hitboxSprite = Add<UISprite>("Hitbox", symbol.gameObject, false);
            WinBoxHighlighter winBox = Add<WinBoxHighlighter>("WinBox", Prefabs);
            winBox.box = Add<UISprite>("Box", winBox.gameObject, false);
            winBox.topSprite = Add<UISprite>("Top", winBox.gameObject, false);
            winBox.lockedMarker = Go("Lock", winBox.gameObject, false);
            winBox.lightning = Go("Lightning", winBox.gameObject, false);
            // One sprite with a child label serves as the star, power-up and bible flying prefab
            // at once.
            GameObject flyer = Add<UISprite>("Flyer", Prefabs).gameObject;
            Add<UILabel>("Label", flyer);
            // WinMessage shares its object with the UILabel it writes to, and WinMessageStack
            // later takes it as its prefab.
            WinMessage winMessage = Add<UILabel>("WinMessage", Prefabs).gameObject.AddComponent<WinMessage>();
            winMessage.messageLabel = winMessage.GetComponent<UILabel>();

            // the scene, built inactive and then woken at once as a scene load does
            Scene = Go("GameScene", null, false);
            // The Reels object sits under a camera under the scene root. It carries the
            // AudioSource and the ReelsManager, and it receives the spin button's
            // SpinButtonPressed message.
            GameObject reels = Go("Reels", Add<Camera>("ReelsCamera", Scene).gameObject);
            reels.AddComponent<AudioSource>();
            ReelsManager manager = reels.AddComponent<ReelsManager>();
            // reelDisplayPrefab, symbolsPanel, animConfig and expandingWildHandlerPrefab go
            // through Set, while the other manager fields are assigned directly.
            Set(manager, "reelDisplayPrefab", reel);
            Set(manager, "symbolsPanel", Add<UIPanel>("Symbols", reels));
            Set(manager, "animConfig", Add<ReelAnimationConfiguration>("AnimConfig", reels));
            manager.reelFX = Add<ReelFX.ReelFXRoot>("FX", reels);
            manager.highlightersPanel = Add<UIPanel>("Highlighters", reels);
            manager.motionBlurSymbolPrefab = Add<UISprite>("Blur", Prefabs);
            manager.reelSymbolPrefab = symbol;
            // Empty arrays rather than null, here for spin sounds and below for the GameControlUI
            // effect and panel lists.
            manager.spinLoopsSounds = new AudioClip[0];
            // Two normal spin direction patterns: the first keeps its defaults and the second has
            // five entries of -1. Free spins get one default pattern.
            manager.spinDirectionsNormal = new[] { new ReelsManager.SpinDirectionPattern(), new ReelsManager.SpinDirectionPattern { pattern = new[] { -1, -1, -1, -1, -1 } } };
            manager.spinDirectionsFreespin = new[] { new ReelsManager.SpinDirectionPattern() };
            Set(manager, "expandingWildHandlerPrefab", Add<ExpandingWildHandler>("ExpandingWilds", Prefabs));

            // WinBoxes, LinesManager and ReelWinCycler sit at the scene root beside the reels
            // camera.
            WinBoxes winBoxes = Add<WinBoxes>("WinBoxes", Scene);
            winBoxes.winBoxPrefab = winBox;
            winBoxes.darkenBG = Add<UISprite>("Darken", winBoxes.gameObject);
            winBoxes.flyingStarPrefab = winBoxes.flyingPowerUpPrefab = winBoxes.flyingBiblePrefab = flyer;
            LinesManager lines = Add<LinesManager>("Lines", Scene);
            lines.linesRoot = Go("Root", lines.gameObject).transform;
            ReelWinCycler cycler = Add<ReelWinCycler>("Cycler", Scene);
            cycler.winLabel = Add<UILabel>("Label", cycler.gameObject);
            // LastWinLabel is given the label on its own object, the same label the first test
            // compares with the last win.
            LastWinLabelText = Add<UILabel>("LastWin", Scene);
            LastWinLabelText.gameObject.AddComponent<LastWinLabel>().lastWinLabel = LastWinLabelText;

            // The free spin start bar, status bar and results screen start inactive, each with the
            // labels and buttons its component needs. The star bar stays active.
            FreeSpinUI freeSpins = Add<FreeSpinUI>("FreeSpinUI", Scene);
            freeSpins.freeSpinStartBar = Add<FreeSpinStartBar>("Start", freeSpins.gameObject, false);
            freeSpins.freeSpinStartBar.spinsStartLabel = Add<UILabel>("Label", freeSpins.freeSpinStartBar.gameObject);
            freeSpins.freeSpinStartBar.buttonCollider = freeSpins.freeSpinStartBar.gameObject.AddComponent<BoxCollider>();
            freeSpins.freeSpinStatusBar = Add<FreeSpinStatusBar>("Status", freeSpins.gameObject, false);
            freeSpins.freeSpinStatusBar.spinsRemainingLabel = Add<UILabel>("Remaining", freeSpins.freeSpinStatusBar.gameObject);
            freeSpins.freeSpinStatusBar.spinsTotalWonLabel = Add<UILabel>("Won", freeSpins.freeSpinStatusBar.gameObject).gameObject.AddComponent<CountUpLabel>();
            freeSpins.freeSpinStatusBar.freeSpin2XLabel = Go("X2", freeSpins.freeSpinStatusBar.gameObject);
            freeSpins.freeSpinStatusBar.freeSpin3XLabel = Go("X3", freeSpins.freeSpinStatusBar.gameObject);
            freeSpins.freeSpinResults = Add<FreeSpinResults>("Results", freeSpins.gameObject, false);
            freeSpins.freeSpinResults.spinsResultsLabel = Add<UILabel>("Label", freeSpins.freeSpinResults.gameObject);
            freeSpins.freeSpinResults.continueButton = Add<UIButton>("Continue", freeSpins.freeSpinResults.gameObject);
            // respinButton goes through Set, while continueButton is assigned directly.
            Set(freeSpins.freeSpinResults, "respinButton", Add<UIButton>("Respin", freeSpins.freeSpinResults.gameObject));
            freeSpins.freeSpinResults.continueEffect = freeSpins.freeSpinResults.gameObject.AddComponent<ParticleSystem>();
            freeSpins.bonusStarsBar = Add<BonusStarsBar>("Stars", freeSpins.gameObject);
            // Exactly five stars, filled by the loop. Each flies to its own transform, and its
            // filled sprite starts hidden.
            freeSpins.bonusStarsBar.stars = new FilledStar[5];
            for (int i = 0; i < 5; i++)
            {
                FilledStar star = freeSpins.bonusStarsBar.stars[i] = Add<FilledStar>("S" + i, freeSpins.bonusStarsBar.gameObject);
                star.flyToPoint = star.transform;
                star.filledSprite = Go("F", star.gameObject, false);
            }

            ExperienceBar(Add<PlayerExperienceBar>("ExpBar", Scene));
            // Unity throws when a tag is not defined in the project, so this tag and the
            // RubyExpBar and MaxBet tags must exist there.
            Go("PowerUpSlider", Scene).tag = "PowerUpParticleDestination";
            GameObject hud = Go("GameUI", Scene);
            hud.AddComponent<PlayerScore>();
            // GameControlUI and PlayerScore share the GameUI object. Its lists are empty or hold
            // one panel, the panel that MainMenuAndSpinControls_HideAndShow fades.
            GameControlUI controls = hud.AddComponent<GameControlUI>();
            controls.powerUpReelGlowEffect = new GameObject[0];
            controls.powerUpActivateEffect = controls.powerUpSpinEffect = new ParticleSystem[0];
            controls.mainMenuUIPanels = new[] { Add<UIPanel>("MainMenuPanel", hud) };
            controls.deactivateDuringMiniGame = new GameObject[0];
            controls.hideDuringBonusSpins = new HideDuringBonusSpins[0];
            controls.winMessageStack = Add<UIGrid>("Stack", hud).gameObject.AddComponent<WinMessageStack>();
            controls.winMessageStack.winMessagePrefab = winMessage;
            controls.coinStacks = Add<GeneralCoinStackManager>("Coins", hud);
            // The hidden amount label doubles as the coinStack object.
            controls.coinStacks.amountLabel = Add<UILabel>("Stack", controls.coinStacks.gameObject, false);
            controls.coinStacks.coinStack = controls.coinStacks.amountLabel.gameObject;
            controls.bonusSpinCount = Go("BonusSpins", hud, false);
            // The prompt starts active, and Spin_LeavingLowCreditsShowsThePrompt expects it to
            // close within 30 frames when credits are plentiful.
            controls.lowCreditsSlideDownPrompt = LowCredits = Go("LowCredits", hud);
            // The hide/show test finds this object by the path GameUI/SpinControls and checks its
            // active flag.
            Add<HideSpinControlsTween>("SpinControls", hud);
            SpinButton = Button("Spin", hud, reels, "SpinButtonPressed").gameObject;
            AutoSpinButton = Add<ButtonAutoSpin>("AutoSpin", hud).gameObject;
            controls.maxBetButton = Add<UIButton>("MaxBet", hud);
            MaxBetButton = controls.maxBetButton.gameObject;
            MaxBetButton.tag = "MaxBet";
            // The max bet object carries a UIButton, a MaxBetButton component and the MaxBet tag.
            MaxBetButton.AddComponent<MaxBetButton>();
            CreditsLabel = Add<UILabel>("Credits", hud);
            // A single PlayerCurrencyStatView, which the free spin UI on the next line also uses.
            CreditsLabel.gameObject.AddComponent<PlayerCurrencyStatView>().creditsLabel = CreditsLabel;
            freeSpins.playerCurrencyStatView = CreditsLabel.GetComponent<PlayerCurrencyStatView>();
            TotalBetText = Add<UILabel>("TotalBet", hud);
            TotalBetText.gameObject.AddComponent<TotalBetLabel>().betLabel = TotalBetText;
            GameObject bet = Go("BetPopup", hud);
            // UIPopupList and BetPopupList sit on the same BetPopup object and write to the same
            // label. The popup tests reach the popup again as that label's parent.
            bet.AddComponent<UIPopupList>().textLabel = BetPopupText = Add<UILabel>("Label", bet);
            bet.AddComponent<BetPopupList>().betPopupLabel = BetPopupText;
            // The bet buttons send BetPlusButton and BetMinusButton to the BetPopup object.
            BetPlus = Button("BetPlus", hud, bet, "BetPlusButton").gameObject;
            BetMinus = Button("BetMinus", hud, bet, "BetMinusButton").gameObject;

            // Every reference above is already set when Awake and OnEnable run here.
            Scene.SetActive(true);
            // Twenty frames let Start and the first updates run before control returns.
            EngineLoop.Frames(20);
        }

        /// <summary>
        /// Experience bar with the RubyExpBar tag, labels, a slider with a particle effect, and a
        /// hidden level-up popup.
        /// </summary>
        private static void ExperienceBar(PlayerExperienceBar bar)
        {
            bar.gameObject.tag = "RubyExpBar";
            bar.levelLabel = Add<UILabel>("Level", bar.gameObject);
            bar.percentLabel = Add<UILabel>("Percent", bar.gameObject);
            bar.slider = Add<UISlider>("Slider", bar.gameObject);
            bar.sliderEffect = bar.slider.gameObject.AddComponent<SliderParticleEffect>();
            bar.sliderEffect.particles = bar.slider.gameObject.AddComponent<ParticleSystem>();
            bar.expUntilNextLevelLabel = Add<UILabel>("Next", bar.gameObject);
            bar.levelupFrictionless = Add<LevelupPopup>("LevelUp", bar.gameObject, false);
            bar.levelupFrictionless.levelLabel = Add<UILabel>("L", bar.levelupFrictionless.gameObject);
        }
    }

    /// <summary>Spin and pay, choose the bet, autospin and respins, crash-safe paid spin, game HUD.</summary>
    public class SpinTests : EngineTest, IDisposable
    {
        /// <summary>
        /// The new keyword hides the base Dispose. SpinTests lists IDisposable itself, so
        /// IDisposable.Dispose maps to this method and xUnit calls it. It restores the static scene
        /// and tournament flags before the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            Game.currentScene = Game.GameScenes.mainMenu;
            Game.tournamentMode = false;
            base.Dispose();
        }

        /// <summary>
        /// Read fresh on each use, so it follows whatever machine SlotsEngine holds at that moment.
        /// </summary>
        private static SlotMachine Machine
        {
            get { return SlotsEngine.Instance.machine; }
        }

        /// <summary>
        /// Both the engine and the reels must be at rest before a spin counts as finished.
        /// </summary>
        private static bool Idle()
        {
            return SlotsEngine.Instance.IsIdle() && ReelsManager.Instance.GetSpinState() == ReelsManager.SpinState.Idle;
        }

        /// <summary>
        /// One click, then two waits: the limit of 5 proves the spin started and the limit of 400
        /// proves it ended. Any exception the loop recorded fails the test. SpinButton exists only
        /// after Build.
        /// </summary>
        private static void SpinAndSettle()
        {
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => !Idle(), 5));
            Assert.True(EngineLoop.RunUntil(Idle, 400));
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// This is the chosen bet level, not the price. The price is Machine.currentPlayPrice, 20
        /// per bet level here: bet 1 costs 20, bet 5 shows a total of 100 and bet 100 shows 2,000.
        /// </summary>
        private static decimal Bet
        {
            get { return SlotsEngine.Instance.betLevelSelection; }
        }

        // ---- spin and pay ----

        [Fact]
        public void Spin_TakesThePricePaysTheWinShowsTheStopsAndSpinsAgain()
        {
            StartApp();
            SpinScene.Build();
            decimal credits = App.Player.credits;
            decimal price = Machine.currentPlayPrice;
            SpinAndSettle();
            // With the seed Build sets, the first spin wins, so the payout path runs. Credits then
            // equal the start minus the price plus that win.
            decimal win = Machine.finalCreditPayout;
            Assert.True(win > 0);
            Assert.Equal(credits - price + win, App.Player.credits);
            // Every visible cell must show the sprite named by the machine's symbol for that reel
            // and row.
            for (int reel = 0; reel < Machine.numberOfReels; reel++)
            {
                for (int row = 0; row < Machine.numberOfRows; row++)
                {
                    Assert.Equal(Machine.GetSymbol(reel, row), ReelsManager.Instance.GetSymbolObject(reel, row).sprite.spriteName);
                }
            }
            Assert.Equal(win.ToString(Game.numberFormat), SpinScene.LastWinLabelText.text);
            Assert.Equal(App.Player.credits.ToString(Game.numberFormat), SpinScene.CreditsLabel.text);
            // The second spin costs the same price and adds its own payout on top of the first
            // result.
            SpinAndSettle();
            Assert.Equal(credits - 2 * price + win + Machine.finalCreditPayout, App.Player.credits);
        }

        /// <summary>At bet 5 (line bet 5, total bet 100) with the middle row given and keys elsewhere.</summary>
        [Theory]
        [InlineData("06 06 06 06 06", 1500)] // five of a kind on the middle line: 300 line bets
        [InlineData("wi 06 06 07 08", 125)]  // a wild stands in: three 06, 25 line bets
        [InlineData("08 07 06 05 04", 0)]
        [InlineData("sc sc sc 01 02", 200)]  // three scatters anywhere: 2 total bets
        public void Payout_FollowsThePayTable(string middleRow, int payout)
        {
            // A bare machine with no scene: a BONUS token at bet 5 and a spin, then all 15 cells
            // are overwritten before the payout is computed.
            StartApp();
            SlotMachine machine = SlotMachine.CreateMachine(SlotMachine.MachineType.ReelsOne);
            machine.InsertToken(SlotMachine.SpinType.BONUS, 5);
            machine.RunMachineReelsSpinning();
            for (int reel = 0; reel < 5; reel++)
            {
                for (int row = 0; row < 3; row++)
                {
                    // Row 1 takes the string's token at the reel index and the other rows take
                    // "ky", so the string needs five space-separated tokens.
                    machine.SetSymbol(reel, row, row == 1 ? middleRow.Split(' ')[reel] : "ky");
                }
            }
            machine.RunMachinePayout();
            Assert.Equal(payout, machine.finalCreditPayout);
        }

        [Fact]
        public void Spin_AboveTheCreditsStepsDownToTheHighestAffordableBet()
        {
            StartApp();
            SpinScene.Build();
            decimal credits = App.Player.credits; // 600: bet 10 (price 200) is the highest below
            // Max bet first selects 100 (price 2,000), more than the 600 credits. The spin then
            // lowers the bet to 10 and charges 200, as the asserts check.
            SpinScene.MaxBetButton.SendMessage("OnClick");
            Assert.Equal(100m, Bet);
            SpinAndSettle();
            Assert.Equal(10m, Bet);
            Assert.Equal(10m, Machine.spinBetLevel);
            Assert.Equal(credits - 200 + Machine.finalCreditPayout, App.Player.credits);
        }

        [Fact]
        public void Spin_BelowTheLowestPricePostsShowOutOfCredits()
        {
            StartApp();
            SpinScene.Build();
            NotificationRecorder recorder = NotificationRecorder.Observe("ShowOutOfCredits");
            // 19 credits is one below the lowest price of 20 at bet 1. The click must post
            // ShowOutOfCredits once, take nothing and leave the machine idle.
            PlayerScore.Instance.SetCredits(19);
            SpinScene.SpinButton.SendMessage("OnClick");
            EngineLoop.Frames(40);
            Assert.Equal(new[] { "ShowOutOfCredits" }, recorder.received);
            Assert.Equal(19m, App.Player.credits);
            Assert.True(Idle());
        }

        // ---- choose the bet ----

        [Fact]
        public void BetButtons_StepThroughTheBetsAndWrapAround()
        {
            StartApp();
            SpinScene.Build();
            // From bet 1, plus gives 5 (total 100). Minus twice goes to 1 and then wraps to 100
            // (total "2,000", with grouping). Plus from 100 wraps back to 1, at price 20.
            SpinScene.BetPlus.SendMessage("OnClick");
            Assert.Equal(5m, Bet);
            Assert.Equal("100", SpinScene.TotalBetText.text);
            Assert.Equal("5", SpinScene.BetPopupText.text);
            SpinScene.BetMinus.SendMessage("OnClick");
            SpinScene.BetMinus.SendMessage("OnClick");
            Assert.Equal(100m, Bet);
            Assert.Equal("2,000", SpinScene.TotalBetText.text);
            SpinScene.BetPlus.SendMessage("OnClick");
            Assert.Equal(1m, Bet);
            Assert.Equal(20m, Machine.currentPlayPrice);
        }

        [Fact]
        public void BetPopup_PickedItemSetsTheBet()
        {
            StartApp();
            SpinScene.Build();
            // Clicking the popup opens it. The lookup expects the opened list as a child named
            // Drop-down List with an item named 10.
            GameObject popup = SpinScene.BetPopupText.transform.parent.gameObject;
            popup.SendMessage("OnClick");
            popup.transform.Find("Drop-down List/10").gameObject.SendMessage("OnClick");
            Assert.Equal(10m, Bet);
            Assert.Equal("200", SpinScene.TotalBetText.text);
            Assert.Equal("10", SpinScene.BetPopupText.text);
        }

        [Fact]
        public void BetPopup_UnknownItemKeepsTheBet()
        {
            StartApp();
            SpinScene.Build();
            SlotsEngine.Instance.SetBetLevel(10);
            // A selection that is not one of the bets leaves the bet at 10.
            SpinScene.BetPopupText.transform.parent.GetComponent<UIPopupList>().selection = "7";
            Assert.Equal(10m, Bet);
        }

        [Fact]
        public void GameControl_MaxHighestAffordableAndDoubleBet()
        {
            StartApp();
            SpinScene.Build();
            GameObject hud = GameControlUI.Instance.gameObject;
            // From the starting credits, highest affordable gives 10 and double gives 20 (total
            // 400). After max, double stays at 100, the top bet.
            hud.SendMessage("OnHighestAffordableBetPress");
            Assert.Equal(10m, Bet);
            hud.SendMessage("OnDoubleBetPress");
            Assert.Equal(20m, Bet);
            Assert.Equal("400", SpinScene.TotalBetText.text);
            hud.SendMessage("OnMaxBetPress");
            hud.SendMessage("OnDoubleBetPress");
            Assert.Equal(100m, Bet);
        }

        // ---- autospin and respins ----

        [Fact]
        public void AutoSpin_ChainsSpinsUntilTurnedOff()
        {
            StartApp();
            SpinScene.Build();
            int plays = App.Player.LifetimePlays;
            // The first click turns autospin on, and the second turns it off once three plays are
            // counted. The 100 frames after idle check that no fourth spin starts.
            SpinScene.AutoSpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => App.Player.LifetimePlays == plays + 3, 600));
            SpinScene.AutoSpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(Idle, 400));
            EngineLoop.Frames(100);
            Assert.Equal(plays + 3, App.Player.LifetimePlays);
        }

        [Fact]
        public void RespinTokens_PlayOneAfterAnotherWithoutPaying()
        {
            StartApp();
            SpinScene.Build();
            // One click must play two RESPIN spins in a row. Each loop step waits for the play
            // count to rise, checks the spin type, waits for spinning to stop and adds that spin's
            // payout. Credits end at the start plus those payouts, with no charge.
            Machine.InsertToken(SlotMachine.SpinType.RESPIN, 1, 2);
            int plays = App.Player.LifetimePlays;
            decimal credits = App.Player.credits, won = 0;
            SpinScene.SpinButton.SendMessage("OnClick");
            for (int spin = 0; spin < 2; spin++)
            {
                Assert.True(EngineLoop.RunUntil(() => App.Player.LifetimePlays == plays + spin + 1, 200));
                Assert.Equal(SlotMachine.SpinType.RESPIN, Machine.spinType);
                Assert.True(EngineLoop.RunUntil(() => !SlotsEngine.Instance.HasState(SlotsEngine.State.SPINNING), 200));
                won += Machine.finalCreditPayout;
            }
            Assert.True(EngineLoop.RunUntil(Idle, 400));
            EngineLoop.Frames(60);
            Assert.Equal(plays + 2, App.Player.LifetimePlays);
            Assert.Equal(credits + won, App.Player.credits);
        }

        // ---- crash-safe paid spin ----

        [Fact]
        public void PaidSpin_LeftUnplayedByACrashIsReplayedFreeOnTheNextStart()
        {
            StartApp();
            SpinScene.Build();
            decimal credits = App.Player.credits;
            SpinScene.SpinButton.SendMessage("OnClick");
            // The paid spin's bet level is saved as soon as the click is handled. EngineLoop.Reset
            // then drops the app before the spin completes.
            Assert.Equal("1", PlayerPrefs.GetString("ReelsOne_betLevel"));
            EngineLoop.Reset(); // the app dies mid-spin

            StartApp();
            // After the restart the price of 20 is already gone. Build, with no click, plays that
            // spin once at no charge. The saved key then reads empty, which is what GetString
            // returns for a missing key.
            Assert.Equal(credits - 20, App.Player.credits);
            int plays = App.Player.LifetimePlays;
            SpinScene.Build();
            Assert.True(EngineLoop.RunUntil(() => App.Player.LifetimePlays == plays + 1 && Idle(), 400));
            Assert.Equal(credits - 20 + Machine.finalCreditPayout, App.Player.credits);
            Assert.Equal(string.Empty, PlayerPrefs.GetString("ReelsOne_betLevel"));
        }

        // ---- game HUD ----

        [Fact]
        public void DataReady_ShowsLevelAndExperience()
        {
            StartApp();
            SpinScene.Build();
            App.Player.level = 3;
            // A quarter of xpNeeded shows as "25.00%", and the next-level label shows xpNeeded
            // with n0 grouping. OnDataReady is posted by hand to trigger the refresh.
            App.Player.experience = Economy.xpNeeded / 4;
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            Assert.Equal("3", GameControlUI.Instance.levelLabel.text);
            Assert.Equal("25.00%", GameControlUI.Instance.expLabel.text);
            Assert.Equal(Economy.xpNeeded.ToString("n0"), GameControlUI.Instance.nextLevelLabel.text);
        }

        [Fact]
        public void UpdatePlayerStats_RefreshesTheLevelLabel()
        {
            StartApp();
            SpinScene.Build();
            // Changing the level alone does not update the label; the check runs after SetCredits,
            // which must bring 9 onto the level label.
            App.Player.level = 9;
            PlayerScore.Instance.SetCredits(1000);
            Assert.Equal("9", GameControlUI.Instance.levelLabel.text);
        }

        [Fact]
        public void PlayerScore_InASceneWithoutTheGameUIStartsAndPostsTheCredits()
        {
            StartApp();
            NotificationRecorder recorder = NotificationRecorder.Observe("UpdatePlayerStats");
            // PlayerScore alone, without Build. After one frame there must be no exceptions and
            // UpdatePlayerStats must have been posted.
            new GameObject("PlayerScore").AddComponent<PlayerScore>();
            EngineLoop.Frame();
            Assert.Empty(EngineLoop.Exceptions);
            Assert.Contains("UpdatePlayerStats", recorder.received);
        }

        [Fact]
        public void Spin_LeavingLowCreditsShowsThePrompt()
        {
            StartApp();
            // The level is set before Build so the scene starts with it.
            App.Player.level = 8;
            SpinScene.Build();
            EngineLoop.Frames(30); // the prompt closes on plenty of credits
            Assert.False(SpinScene.LowCredits.activeSelf);
            // 20 credits pays exactly one spin at bet 1. Whatever that spin wins, credits must end
            // at or below lowCreditsThreshold and the prompt must show again.
            PlayerScore.Instance.SetCredits(20);
            SpinAndSettle();
            Assert.True(App.Player.credits <= GameControlUI.Instance.lowCreditsThreshold);
            Assert.True(SpinScene.LowCredits.activeSelf);
        }

        [Fact]
        public void MainMenuAndSpinControls_HideAndShow()
        {
            StartApp();
            SpinScene.Build();
            GameControlUI controls = GameControlUI.Instance;
            UIPanel panel = controls.mainMenuUIPanels[0];
            // Both parts are hidden, then 40 frames pass for the fade before checking alpha 0 and
            // an inactive SpinControls. Showing them again is checked after 20 frames.
            controls.HideMainMenuUI();
            controls.HideSpinControls();
            EngineLoop.Frames(40);
            Assert.Equal(0f, panel.alpha);
            Assert.False(SpinScene.Scene.transform.Find("GameUI/SpinControls").gameObject.activeSelf);
            controls.ShowMainMenuUI();
            controls.ShowSpinControls();
            EngineLoop.Frames(20);
            Assert.Equal(1f, panel.alpha);
            Assert.True(SpinScene.Scene.transform.Find("GameUI/SpinControls").gameObject.activeSelf);
        }

        // ---- tournament spins (paid by the tournament, scored at the chosen bet) ----

        [Fact]
        public void TournamentSpin_PlaysAtTheChosenBetAndScoresTheWin()
        {
            StartApp();
            SpinScene.Build();
            // Set after Build and reset by Dispose. The spin plays at bet 1, credits stay
            // unchanged, and the payout becomes the tournament player's score.
            Game.tournamentMode = true;
            decimal credits = App.Player.credits;
            SpinAndSettle();
            Assert.Equal(1m, Machine.spinBetLevel);
            Assert.Equal(Machine.finalCreditPayout, Game.tournamentPlayer.score);
            Assert.Equal(credits, App.Player.credits);
        }
    }
}
