/*
 * Exercises the progressive jackpot, the bible jackpot, the notice of another player's jackpot win
 * and the high roller toggle by running the engine loop frame by frame and then checking labels,
 * credits and stored player properties. The two helpers, JackpotDisplay and Bibles, build each
 * display inactive, assign its fields and only then activate it, so the components start up with
 * their references already set. Dispose puts back every static these tests change before the base
 * teardown runs, so no test's scene, jackpot table, high roller flags or bible target leaks into
 * the next one.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Progressive jackpot, bible jackpot, other players' jackpot notice, high roller.</summary>
    public class JackpotTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Because the class lists IDisposable itself, this method hides the base one and is what
        /// the test runner calls. It must end with base.Dispose so the shared engine teardown still
        /// runs after the statics here are reset.
        /// </summary>
        public new void Dispose()
        {
            Game.currentScene = Game.GameScenes.mainMenu;
            Game.jackpot = null;
            // Clearing the table makes the next level lookup build its jackpot from scratch rather
            // than reuse one that an earlier test has already grown or paid.
            JackPots.jackpotTable.Clear();
            HighRollerManager.isEnabled = HighRollerManager.isTransitioning = false;
            // Sixteen is the target the first bible test's "15/16" label depends on. The second
            // bible test lowers it to 4, so it has to be put back here.
            BibleJackpot.BIBLES_TO_JACKPOT = 16;
            base.Dispose();
        }

        private static SlotMachine Machine { get { return Features.Machine; } }

        /// <summary>A jackpot display with its label and four lights, built inactive.</summary>
        private static UIJackpot JackpotDisplay(GameObject parent)
        {
            // The object is created inactive so that the label and lights are assigned before the
            // component wakes; activating it first would start the display with null fields.
            UIJackpot display = SpinScene.Go("Jackpot", parent, false).AddComponent<UIJackpot>();
            display.gameObject.AddComponent<UIPanel>();
            display.jackpotLabel = SpinScene.Add<UILabel>("Label", display.gameObject);
            LightEffects lights = SpinScene.Add<LightEffects>("Lights", display.gameObject);
            // Four inactive light objects. The high roller test checks that none of them is active
            // while the display is hidden.
            lights.lights = new[] { SpinScene.Go("L0", lights.gameObject, false), SpinScene.Go("L1", lights.gameObject, false), SpinScene.Go("L2", lights.gameObject, false), SpinScene.Go("L3", lights.gameObject, false) };
            display.lightEffects = lights;
            return display;
        }

        // ---- progressive jackpot ----

        [Fact]
        public void ProgressiveJackpot_TheLevelsJackpotShowsAndAHitPaysItAndStartsItAgain()
        {
            SlotsApp app = StartApp();
            app.game = SlotsApp.GameNames.Umbrella; // a game without bibles rolls the progressive jackpot
            App.Player.level = 3;
            SpinScene.Build("Exodus");
            UIJackpot display = JackpotDisplay(SpinScene.Scene);
            // With this flag the display picks the current level's jackpot itself, which the next
            // assertions check by comparing Game.jackpot with the Exodus definition's jackpot.
            display.selfInitForCurrentLevel = true;
            display.gameObject.SetActive(true);
            ProgressiveJackpot jackpot = Game.jackpot;
            Assert.Same(jackpot, LevelManager.getLevelDefinition("Exodus").jackpot);
            decimal total = jackpot.currentJackpotTotal();
            // The floor scales with Economy.initialCredits / 500, so the check holds whatever
            // starting credits the economy uses.
            Assert.True(total >= 250000m * Economy.initialCredits / 500);
            EngineLoop.Frames(80);
            // After 80 frames the label must show more than the total read just before, which
            // means the display keeps counting up while it is visible at full alpha.
            Assert.True(decimal.Parse(display.jackpotLabel.text, System.Globalization.NumberStyles.Number) > total);
            Assert.Equal(1f, display.GetComponent<UIPanel>().alpha);

            PlayerScore.Instance.SetCredits(10000);
            SlotsEngine.Instance.SetBetLevel(Economy.getBet(Economy.minJackpotBetIndex)); // the lowest bet that plays for the jackpot
            decimal credits = App.Player.credits;
            // The forced jackpot is cleared as soon as the spin leaves idle, so the tumbles that
            // follow are not forced to hit again.
            SlotsEngine.Instance.debugForceJackpot = true;
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => !Features.Idle(), 5));
            SlotsEngine.Instance.debugForceJackpot = false;
            Assert.True(Machine.jackpotHit);
            for (int reel = 0; reel < 3; reel++)
            {
                Machine.SetSymbol(reel, 0, "08"); // the hit also wins on the top line, so the reels tumble
            }
            // Tally evaluates the reels again after the symbols were overwritten, so the forced
            // jackpot and the line win are both counted.
            Machine.Tally();
            JackPotWinEffect win = ConnectionlessPopupManager.GetWindow<JackPotWinEffect>();
            decimal won = 0;
            bool spinning = true, shown = false;
            Assert.True(EngineLoop.RunUntil(() =>
            {
                // The popup may close before the loop ends, so this flag latches if it was ever
                // active.
                shown |= win.gameObject.activeSelf;
                // Each time SPINNING goes from set to clear, one spin or tumble has finished and
                // its payout is added. With a hit plus two tumbles, three payouts are summed.
                if (spinning && !SlotsEngine.Instance.HasState(SlotsEngine.State.SPINNING))
                {
                    won += Machine.finalCreditPayout;
                }
                spinning = SlotsEngine.Instance.HasState(SlotsEngine.State.SPINNING);
                return Features.Idle();
            }, 2000));
            Assert.Equal(SlotMachine.SpinType.RESPIN, Machine.spinType);
            // The balance must equal the starting credits, minus one play price, plus every
            // tumble's line win, plus the jackpot paid, which previousJackpotTotal holds after the
            // hit.
            Assert.Equal(credits - Machine.currentPlayPrice + won + jackpot.previousJackpotTotal, App.Player.credits);
            Assert.True(jackpot.previousJackpotTotal >= total);
            // After paying out, the jackpot starts again near zero, so both the total and the
            // label read 80 frames later must be small.
            Assert.True(jackpot.currentJackpotTotal() < 1000);
            Assert.True(shown);
            EngineLoop.Frames(80);
            Assert.True(decimal.Parse(display.jackpotLabel.text, System.Globalization.NumberStyles.Number) < 2000);
        }

        [Fact]
        public void ProgressiveJackpot_GrowsEverySecondEvenWhenReadMoreOftenThanThat()
        {
            StartApp();
            ProgressiveJackpot jackpot = LevelManager.getLevelDefinition("Exodus").jackpot;
            decimal start = jackpot.currentJackpotTotal();
            // Eight reads 300 ms apart take about 2.4 s. Reading more often than once a second
            // must not throw away the growth between reads.
            for (int read = 0; read < 8; read++)
            {
                Thread.Sleep(300);
                jackpot.currentJackpotTotal();
            }
            decimal perCredit = Economy.initialCredits / 500m; // knobs: 5 to 25 a second
            // The allowed growth is between two seconds at the slowest rate and four seconds at
            // the fastest. With perCredit 1 that range is 10 to 100.
            Assert.InRange(jackpot.currentJackpotTotal() - start, 2 * 5 * perCredit, 4 * 25 * perCredit);
        }

        [Fact]
        public void ProgressiveJackpot_IsTheSameWhateverTheDevicesDateFormat()
        {
            StartApp();
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                ProgressiveJackpot monthFirst = LevelManager.getLevelDefinition("Exodus").jackpot;
                // Clearing the table makes the second lookup build its jackpot again, this time
                // under the day-first culture.
                JackPots.jackpotTable.Clear();
                CultureInfo.CurrentCulture = new CultureInfo("en-GB");
                ProgressiveJackpot dayFirst = LevelManager.getLevelDefinition("Exodus").jackpot;
                decimal oneSecond = 25 * Economy.initialCredits / 500m; // knobs: at most 25 a second
                // Both totals come from the same clock, so they may differ by at most one second
                // of growth at the top rate. A date parsed with day and month swapped would push
                // the difference far outside this range.
                Assert.InRange(dayFirst.currentJackpotTotal() - monthFirst.currentJackpotTotal(), -oneSecond, oneSecond);
            }
            finally
            {
                // The culture is restored in finally so that a failed assertion cannot leave later
                // tests running under en-GB.
                CultureInfo.CurrentCulture = culture;
            }
        }

        // ---- bible jackpot ----

        /// <summary>The game's bible jackpot display with its popup and collect button, on Genesis with the bibles stored.</summary>
        private static BibleJackpot Bibles(decimal pot, decimal bibles)
        {
            // The pot and the bible count are stored before the component exists; it picks them up
            // when OnDataReady is posted below.
            App.Player.Properties.SetBibleJackpot("Genesis", pot, bibles);
            BibleJackpot bible = SpinScene.Go("BibleJackpot", SpinScene.Scene, false).AddComponent<BibleJackpot>();
            bible.numberOfBiblesLabel = SpinScene.Add<UILabel>("Bibles", bible.gameObject);
            bible.jackpotAmountLabel = SpinScene.Add<UILabel>("Pot", bible.gameObject);
            bible.bibleJackpotPopup = SpinScene.Go("Popup", bible.gameObject, false);
            bible.bibleJackpotPopupAmountLabel = SpinScene.Add<UILabel>("Amount", bible.bibleJackpotPopup);
            UIButtonMessage collect = SpinScene.Add<UIButtonMessage>("Collect", bible.bibleJackpotPopup);
            // The collect button sends onBibleCollect to the bible object, just as a tap on it
            // would in the game.
            collect.target = bible.gameObject;
            collect.functionName = "onBibleCollect";
            bible.starsExplosionPS = bible.gameObject.AddComponent<ParticleSystem>();
            bible.bibleExplosionPS = bible.starsExplosionPS;
            bible.gameObject.SetActive(true);
            // One frame lets the component start up. The OnDataReady post then loads the stored
            // values, and the ten frames let the labels catch up.
            EngineLoop.Frame();
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            EngineLoop.Frames(10);
            // A chance of 1 makes every spin add a bible, so the tests can count bibles spin by
            // spin.
            SlotsEngine.Instance.bibleJackpotChance = 1;
            return bible;
        }

        [Fact]
        public void BibleJackpot_TheSixteenthBibleOpensThePotWhichIsCollectedIntoTheCredits()
        {
            StartApp();
            SpinScene.Build();
            BibleJackpot bible = Bibles(300, 15);
            Assert.Equal("15/16", bible.numberOfBiblesLabel.text);
            Features.Spin();
            EngineLoop.Frames(10);
            decimal pot = bible.getMachineJackpot(0);
            // These bounds match a play price of 20: 0.5% of it is 0.10 and 1.4% is 0.28, added to
            // the stored pot of 300.
            Assert.InRange(pot, 300.1m, 300.28m); // 0.5% to 1.4% of the play price goes into the pot
            Assert.True(bible.bibleJackpotPopup.activeSelf);
            // The label is the dollar sign wrapped in grey colour markup, followed by the pot with
            // thousands grouping and two decimals.
            Assert.Equal("[cccccc]$[-]" + pot.ToString("#,##0.00"), bible.bibleJackpotPopupAmountLabel.text);
            Assert.Equal("16/16", bible.numberOfBiblesLabel.text);
            decimal credits = App.Player.credits;
            bible.transform.Find("Popup/Collect").gameObject.SendMessage("OnClick");
            Assert.False(bible.bibleJackpotPopup.activeSelf);
            // Collecting adds exactly the pot to the credits. After that, both the count and the
            // pot go back to zero, in the labels and in the stored properties.
            Assert.Equal(credits + pot, App.Player.credits);
            EngineLoop.Frames(30);
            Assert.Equal("0/16", bible.numberOfBiblesLabel.text);
            Assert.Equal("$0.00", bible.jackpotAmountLabel.text);
            Assert.Equal(0m, App.Player.Properties.GetBibleJackpotBibles("Genesis"));
        }

        [Fact]
        public void BibleJackpot_BelowTheBiblesToJackpotTheCountGrowsWithoutThePopup()
        {
            StartApp();
            SpinScene.Build();
            // The target is lowered to 4 so that a count of 2 plus one spin stays below it.
            // Dispose puts 16 back.
            BibleJackpot.BIBLES_TO_JACKPOT = 4;
            BibleJackpot bible = Bibles(0, 2);
            Features.Spin();
            EngineLoop.Frames(10);
            Assert.False(bible.bibleJackpotPopup.activeSelf);
            Assert.Equal("3/4", bible.numberOfBiblesLabel.text);
            Assert.Equal(3m, App.Player.Properties.GetBibleJackpotBibles("Genesis"));
        }

        // ---- other players' jackpot notice ----

        [Fact]
        public void JackpotNotice_FromTheServerQueuesTheWinnersPopupAndOtherMessagesAreIgnored()
        {
            StartApp();
            SpinScene.Add<JackpotNotificationManager>("JackpotNotices", null);
            // The theme's avatar atlas lists two sprites, so an AvatarId can pick one of them by
            // position.
            UIAtlas avatars = SpinScene.Add<GameColorTheme>("Theme", null).avatarsAtlas = SpinScene.Add<UIAtlas>("Avatars", null);
            avatars.spriteList.Add(new UIAtlas.Sprite { name = "king" });
            avatars.spriteList.Add(new UIAtlas.Sprite { name = "queen" });
            JackpotWinnerPopup popup = ConnectionlessPopupManager.GetWindow<JackpotWinnerPopup>();
            Hashtable message = new Hashtable { { "MessageType", "gift" } };
            // A server message of any type other than jackpot must not queue the winner popup.
            NotificationCenter.DefaultCenter.PostNotification(null, "MessageFromServer", message);
            Assert.False(OtherWindowsManager.Instance.IsShowingOrQueued(popup.gameObject));
            message = new Hashtable { { "MessageType", "jackpot" }, { "PlayerName", "Ann" }, { "ClubName", "Lions" }, { "Message", "250,000" }, { "AvatarId", 1 } };
            NotificationCenter.DefaultCenter.PostNotification(null, "MessageFromServer", message);
            Assert.True(OtherWindowsManager.Instance.IsShowingOrQueued(popup.gameObject));
            // The label joins the player name with "Jackpot Club", the club name on its own line,
            // and the amount taken from the Message field.
            Assert.Equal("Ann Jackpot Club\nLions\nwon the jackpot of 250,000!", popup.jackpotWinnerLabel.text);
            // AvatarId 1 selects the second sprite in the atlas list, which is "queen" here.
            Assert.Equal("queen", popup.jackpotWinnerAvatarSprite.spriteName);
        }

        // ---- high roller ----

        [Fact]
        public void HighRoller_TheToggleRelocksTheMachinesAndHidesTheJackpotUntilTurnedOff()
        {
            StartApp();
            Features.Lobby();
            SpinScene.Add<HighRollerManager>("HighRoller", null);
            GameObject toggle = SpinScene.Add<ButtonToggleHighRoller>("Toggle", null).gameObject;
            UIJackpot display = JackpotDisplay(null);
            // The display is given the Exodus jackpot directly, since in the lobby there is no
            // current level for it to pick one from.
            display.jackPot = LevelManager.getLevelDefinition("Exodus").jackpot;
            display.gameObject.AddComponent<HideUIJackpotIfHighRoller>();
            display.gameObject.SetActive(true);
            EngineLoop.Frames(80);
            UIPanel panel = display.GetComponent<UIPanel>();
            LightEffects lights = display.GetComponentInChildren<LightEffects>();
            Assert.Equal(1f, panel.alpha);
            Assert.True(Features.MachineButton("Genesis").transform.Find("Play").gameObject.activeSelf);

            // Turning high roller on locks the Genesis machine at once, while the jackpot display
            // takes 30 frames to fade out and switch its lights off.
            toggle.SendMessage("OnClick");
            Assert.True(HighRollerManager.isEnabled);
            Assert.False(Features.MachineButton("Genesis").transform.Find("Play").gameObject.activeSelf);
            EngineLoop.Frames(30);
            Assert.Equal(0f, panel.alpha);
            Assert.DoesNotContain(lights.lights, light => light.activeSelf);

            // Turning it off again unlocks the machine and brings the panel back to full alpha.
            toggle.SendMessage("OnClick");
            Assert.False(HighRollerManager.isEnabled);
            Assert.True(Features.MachineButton("Genesis").transform.Find("Play").gameObject.activeSelf);
            EngineLoop.Frames(30);
            Assert.Equal(1f, panel.alpha);
        }
    }
}
