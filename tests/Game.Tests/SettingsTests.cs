/*
 * Tests that drive settings screens and small features the way a player would, by building scene
 * objects, sending them button messages such as OnClick and OnPress, and running engine frames
 * before checking saved preferences, component state and log output. Shared helpers build object
 * trees (Child, PushSettings, Creeper), tap a switch like a finger would (Tap), open the email
 * popup (OpenEmailPopup) and capture console output (Log). Many tests call StartApp first so the
 * app's singletons exist before features are touched. State that outlives one test, such as the
 * notification plugin or the UI culture, is put back by the test itself.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using pririto.plugins;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Settings and small features, through their buttons, messages and frames.</summary>
    public class SettingsTests : EngineTest
    {
        /// <summary>
        /// Parents the new object through its transform, so it moves, activates and is destroyed
        /// together with the parent.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>What the game wrote to the log (the analytics and help desk stand-ins log their requests).</summary>
        private static string Log(Action action)
        {
            // Console.Out is restored in the finally block even when the action throws, so a
            // failing test does not leave the console redirected; only text written during the
            // action is returned.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString();
        }

        /// <summary>
        /// A clip that never played has no such object, and GameObject.Find only sees active
        /// objects, so both cases count as not playing.
        /// </summary>
        private static bool Playing(string clip)
        {
            GameObject sfx = GameObject.Find("SFX " + clip);
            return sfx != null && sfx.GetComponent<AudioSource>().isPlaying;
        }

        // The sound checkbox of the settings, forwarded by SlotsSounds, mutes and saves; popups then open silently; the choice survives quitting.
        [Fact]
        public void SoundCheckbox_OffIsSavedAndPopupsOpenSilently()
        {
            // The popup is kept inactive while PopupSounds is added; each later SetActive(true) is
            // what plays its open sound, so the sound is tried after each checkbox change.
            new GameObject("SoundState").AddComponent<SoundStateManager>();
            SlotsSounds sounds = MonoSingletonInstantiateFromResources<SlotsSounds>.Instance;
            UICheckbox box = new GameObject("SoundOnOff").AddComponent<UICheckbox>();
            box.isChecked = true;
            box.eventReceiver = sounds.gameObject;
            box.functionName = "OnSoundOnOffPressed";
            GameObject popup = new GameObject("Popup");
            popup.SetActive(false);
            popup.AddComponent<PopupSounds>();
            // One frame runs so the new components start before the first click.
            EngineLoop.Frame();

            box.gameObject.SendMessage("OnClick");
            popup.SetActive(true);
            // The default of 1 here, and 0 at the next check, would make the assert fail if the
            // key had not been written, so each check proves a save happened.
            Assert.Equal(0, PlayerPrefs.GetInt("AudioPlaybackEnabled", 1));
            Assert.False(Playing("popupOpen"));

            box.gameObject.SendMessage("OnClick");
            // Deactivating and activating again counts as a second opening of the popup.
            popup.SetActive(false);
            popup.SetActive(true);
            Assert.Equal(1, PlayerPrefs.GetInt("AudioPlaybackEnabled", 0));
            Assert.True(Playing("popupOpen"));

            box.gameObject.SendMessage("OnClick");
            // The third click mutes again; quitting and resetting the engine then makes the start
            // read only what was saved.
            EngineLoop.ApplicationQuit();
            EngineLoop.Reset(); // the next start reads what was saved
            Assert.False(SoundStateManager.isSoundEnabled);
        }

        // The saved state is applied at start (no key: on, as this is no editor); the notification toggles it too.
        [Theory]
        [InlineData(-1, 1f)]
        [InlineData(0, 0f)]
        [InlineData(1, 1f)]
        public void SoundState_SavedStateIsAppliedAtStart(int saved, float volume)
        {
            // A saved value of -1 stands for no key at all, which the test expects to give full
            // volume.
            if (saved >= 0)
            {
                PlayerPrefs.SetInt("AudioPlaybackEnabled", saved);
            }
            new GameObject("SoundState").AddComponent<SoundStateManager>();
            EngineLoop.Frame();
            Assert.Equal(volume, AudioListener.volume);
            Assert.Equal(volume, NGUITools.soundVolume);

            // The posted state is the opposite of the applied one: a muted start (volume 0) posts
            // true and expects sound on, an unmuted start posts false and expects it off.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnSoundOnOffToggled", new Hashtable { { "state", volume == 0f } });
            Assert.Equal(volume == 0f, SoundStateManager.isSoundEnabled);
        }

        // The picker lists the languages, checks the current one; a click sets the language and closes the window.
        [Fact]
        public void LanguagePicker_ClickSetsLanguageAndClosesWindow()
        {
            Localization localization = new GameObject("Localization").AddComponent<Localization>();
            localization.languages = new[] { new TextAsset { name = "English" }, new TextAsset { name = "Deutsch" } };
            localization.currentLanguage = "English";
            GameObject prefabs = new GameObject("Prefabs");
            // The button template sits under an inactive parent, so the template itself never
            // shows; the picker builds one row per language from it, named after the language.
            prefabs.SetActive(false);
            GameObject button = Child(prefabs, "LanguageButton");
            Child(button, "Label").AddComponent<UILabel>();
            GameObject grid = Child(new GameObject("LanguageWindow"), "Grid");
            grid.AddComponent<UIGrid>();
            LanguageRadioButtons picker = grid.AddComponent<LanguageRadioButtons>();
            picker.buttonPrefab = button.AddComponent<UICheckbox>();
            picker.windowRoot = grid.transform.parent;
            EngineLoop.Frame();
            Assert.Equal("Deutsch", grid.transform.Find("Deutsch").GetComponentInChildren<UILabel>().text);
            // English is checked because it is the current language set above.
            Assert.True(grid.transform.Find("English").GetComponent<UICheckbox>().isChecked);

            grid.transform.Find("Deutsch").gameObject.SendMessage("OnClick");
            Assert.Equal("Deutsch", Localization.instance.currentLanguage);
            Assert.Equal("Deutsch", PlayerPrefs.GetString("Language"));
            Assert.False(grid.transform.Find("English").GetComponent<UICheckbox>().isChecked);
            // Closing is only expected after frames run, not on the click itself.
            EngineLoop.Frames(6);
            Assert.False(grid.transform.parent.gameObject.activeSelf);
        }

        // With no language in use or saved, the start picks the device's language: en on an English device.
        [Fact]
        public void LanguageFromDevice_EnglishDeviceWithNoChoiceGetsEn()
        {
            // The device culture is saved and put back in the finally block, so later tests keep
            // the machine's own culture.
            CultureInfo device = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                // Clearing the current language, with no Language key saved, leaves the device
                // culture as the only source.
                Localization.instance.currentLanguage = null;
                new GameObject("Language").AddComponent<SetLangugeFromOS>();
                StartApp();
                Assert.Equal("en", Localization.instance.currentLanguage);
                Assert.Equal("en", PlayerPrefs.GetString("Language"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = device;
            }
        }

        /// <summary>
        /// Builds a row template under an inactive parent and a grid that clones it once per type,
        /// in the order given, so GetChild(i) is the row for types[i].
        /// </summary>
        private static GameObject PushSettings(params PushNotificationSliders.UI_PUSH_TYPE[] types)
        {
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject row = Child(prefabs, "PushRow");
            UIPushSlider pushSlider = row.AddComponent<UIPushSlider>();
            pushSlider.name = Child(row, "Name").AddComponent<UILabel>();
            pushSlider.slider = Child(row, "Slider").AddComponent<UISlider>();
            // The slider and the switch both report to the row object, which holds the
            // UIPushSlider that turns a press into a change of state.
            pushSlider.slider.eventReceiver = row;
            pushSlider.light = Child(row, "Light");
            UIButtonMessage toggle = Child(row, "Switch").AddComponent<UIButtonMessage>();
            toggle.target = row;
            toggle.functionName = "OnPress";
            toggle.trigger = UIButtonMessage.Trigger.OnPress;
            GameObject grid = new GameObject("PushGrid");
            grid.AddComponent<UIGrid>();
            PushNotificationSliders sliders = grid.AddComponent<PushNotificationSliders>();
            sliders.grid = grid.GetComponent<UIGrid>();
            sliders.prefab = row;
            sliders.pushList.AddRange(types);
            EngineLoop.Frames(2);
            return grid;
        }

        /// <summary>
        /// Sends press down, press up and click, in that order, to the row's Switch, as one real
        /// tap would.
        /// </summary>
        private static void Tap(GameObject settings, int row)
        {
            GameObject toggle = settings.transform.GetChild(row).Find("Switch").gameObject;
            toggle.SendMessage("OnPress", true);
            toggle.SendMessage("OnPress", false);
            toggle.SendMessage("OnClick");
        }

        // Switching "All" off turns every row and every kind off in the plugin; on again turns them on.
        [Fact]
        public void PushSettings_AllSwitchTurnsEveryKindOffAndOn()
        {
            // All kinds are enabled first, because the plugin keeps its state between tests.
            LocalNotificationsPlugin.EnableNotifications();
            GameObject settings = PushSettings(PushNotificationSliders.UI_PUSH_TYPE.ALL, PushNotificationSliders.UI_PUSH_TYPE.BONUS_CREDITS, PushNotificationSliders.UI_PUSH_TYPE.HAPPY_HOUR);
            Assert.Equal("Bonus Credits", settings.transform.GetChild(1).GetComponent<UIPushSlider>().name.text);
            Assert.True(settings.transform.GetChild(2).Find("Light").gameObject.activeSelf);

            // Row 0 is the All row; rows 1 and 2 are Bonus Credits and Happy Hour, whose slider
            // and light are checked after each tap.
            Tap(settings, 0);
            Assert.False(LocalNotificationsPlugin.IsNotificationEnabled(NotificationType.HAPPY_HOUR));
            Assert.Equal(0f, settings.transform.GetChild(1).GetComponent<UIPushSlider>().slider.sliderValue);
            Assert.False(settings.transform.GetChild(2).Find("Light").gameObject.activeSelf);

            Tap(settings, 0);
            Assert.True(LocalNotificationsPlugin.IsNotificationEnabled(NotificationType.BONUS_CREDITS));
            Assert.True(settings.transform.GetChild(2).Find("Light").gameObject.activeSelf);
        }

        // One kind switched off is kept by the plugin (only that kind), and the settings opened again show it off.
        [Theory]
        [InlineData(PushNotificationSliders.UI_PUSH_TYPE.EGG_HATCH, NotificationType.EGG_HATCH)]
        [InlineData(PushNotificationSliders.UI_PUSH_TYPE.BRIBE_CYCLE, NotificationType.BRIBE_CYCLE)]
        [InlineData(PushNotificationSliders.UI_PUSH_TYPE.NEW_SCRAPBOOK, NotificationType.NEW_SCRAPBOOK)]
        public void PushSettings_OneKindOffIsKeptAndShownAgain(PushNotificationSliders.UI_PUSH_TYPE row, NotificationType kind)
        {
            LocalNotificationsPlugin.EnableNotifications();
            GameObject settings = PushSettings(PushNotificationSliders.UI_PUSH_TYPE.COUPON_EXPIRATION, row);
            // Row 1 is the kind under test; row 0, coupon expiration, must stay on.
            Tap(settings, 1);
            Assert.False(LocalNotificationsPlugin.IsNotificationEnabled(kind));
            Assert.True(LocalNotificationsPlugin.IsNotificationEnabled(NotificationType.COUPON_EXPIRATION));

            // The settings are rebuilt from the plugin's stored state, so the second build shows
            // whether the choice was kept; the last call switches every kind back on.
            UnityEngine.Object.Destroy(settings);
            settings = PushSettings(PushNotificationSliders.UI_PUSH_TYPE.COUPON_EXPIRATION, row);
            Assert.Equal(0f, settings.transform.GetChild(1).GetComponent<UIPushSlider>().slider.sliderValue);
            Assert.False(settings.transform.GetChild(1).Find("Light").gameObject.activeSelf);
            LocalNotificationsPlugin.EnableNotifications();
        }

        // The help buttons open the help desk's FAQs or support screen.
        [Theory]
        [InlineData(typeof(ButtonOpenFAQs), "HelpshiftPlugin: FAQs requested")]
        [InlineData(typeof(ButtonOpenHelpShift), "HelpshiftPlugin: support requested")]
        public void HelpButtons_OpenTheHelpDesk(Type button, string request)
        {
            GameObject go = new GameObject("Help");
            // The button component is added by its type; each writes a log line on click that
            // names the help desk screen it asked for.
            go.AddComponent(button);
            Assert.Contains(request, Log(() => go.SendMessage("OnClick")));
        }

        /// <summary>
        /// Enables the window, types the address into the field with one OnInput message and
        /// presses submit; the caller checks the outcome on the returned popup.
        /// </summary>
        private static EmailCollectionPopUp OpenEmailPopup(string address)
        {
            ConnectionlessPopupManager.EnableWindow<EmailCollectionPopUp>(128, true);
            EmailCollectionPopUp popup = ConnectionlessPopupManager.GetWindow<EmailCollectionPopUp>();
            popup.transform.Find("emailInput").SendMessage("OnInput", address);
            popup.transform.Find("submitButton").SendMessage("OnClick");
            return popup;
        }

        // A valid address is saved with the player, the popup closes and the day's email goal is completed.
        [Fact]
        public void EmailPopup_ValidAddressIsSavedAndCompletesTheGoal()
        {
            // The saved goal list carries today's date in yyyy-MM-dd form and one email goal with
            // progress 0, not completed, which the last assert expects completed.
            PlayerPrefs.SetString("daily_goals", "{\"day\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\",\"goals\":[{\"identifier\":\"goal_subscribe_by_email\",\"progress\":\"0\",\"reward\":\"100\",\"completed\":false,\"collected\":false,\"parameters\":{}}]}");
            StartApp();
            App.Player.level = 8;
            // The first address contains a space, so it is rejected and the error label shows.
            EmailCollectionPopUp popup = OpenEmailPopup("player @example.com");
            Assert.True(popup.transform.Find("errorMessageLabel").gameObject.activeSelf);
            GameObject field = popup.transform.Find("emailInput").gameObject;
            // Thirteen backspaces remove exactly the thirteen characters of the space and the
            // domain part.
            field.SendMessage("OnInput", "\b\b\b\b\b\b\b\b\b\b\b\b\b"); // the player erases " @example.com"
            field.SendMessage("OnInput", "@example.com\t");
            // The trailing tab of the second input is expected to leave no trace in the label.
            Assert.Equal("player@example.com", field.GetComponent<UIInput>().label.text);
            popup.transform.Find("submitButton").SendMessage("OnClick");
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal("player@example.com", PlayerPrefs.GetString("player_email"));
            Assert.True(DailyGoalsManager.Instance.DailyGoals[0].completed);
        }

        // An empty or malformed address shows the error and saves nothing.
        [Theory]
        [InlineData("")]
        [InlineData("player@example")]
        public void EmailPopup_InvalidAddressShowsTheError(string address)
        {
            StartApp();
            EmailCollectionPopUp popup = OpenEmailPopup(address);
            Assert.True(popup.gameObject.activeSelf);
            Assert.True(popup.transform.Find("errorMessageLabel").gameObject.activeSelf);
            // The empty default makes this assert fail if any address at all was saved.
            Assert.Equal(string.Empty, PlayerPrefs.GetString("player_email", string.Empty));
            popup.transform.Find("closeButton").SendMessage("OnClick"); // the player gives no address
            Assert.False(popup.gameObject.activeSelf);
        }

        // The quit button opens the confirmation (scaling in); its "No" scales it out and closes the window;
        // its "Yes" quits through the game controls.
        [Fact]
        public void QuitConfirm_OpensNoClosesItYesQuits()
        {
            StartApp();
            GameUI();
            GameObject quit = new GameObject("Quit");
            quit.AddComponent<QuitConfirmButton>();
            quit.SendMessage("OnClick");
            // Ten frames run after each click so the scale animation ends before the scale is
            // checked.
            EngineLoop.Frames(10);
            QuitConfirmPopup popup = ConnectionlessPopupManager.GetWindow<QuitConfirmPopup>();
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Equal(Vector3.one, popup.transform.localScale);

            popup.transform.Find("No").gameObject.SendMessage("OnClick");
            EngineLoop.Frames(10);
            Assert.Equal(Vector3.zero, popup.transform.localScale);
            Assert.False(popup.gameObject.activeSelf);

            quit.SendMessage("OnClick");
            EngineLoop.Frames(10);
            // Opening the confirmation a second time must not quit by itself; only Yes sets
            // quitRequested.
            Assert.False(Application.quitRequested);
            popup.transform.Find("Yes").gameObject.SendMessage("OnClick");
            Assert.True(Application.quitRequested);
        }

        /// <summary>
        /// A creeper with hidesInstead does the opposite of a normal one: it hides when its feature
        /// unlocks and shows while it is locked.
        /// </summary>
        private static GameObject Creeper(string feature, bool hidesInstead = false)
        {
            GameObject go = new GameObject(feature);
            FeatureCreeper creeper = go.AddComponent<FeatureCreeper>();
            creeper.featureName = feature;
            creeper.hidesInstead = hidesInstead;
            return go;
        }

        // A feature's object shows once the player reaches its level (a hiding creeper the other way round),
        // even when a check is broadcast before the creeper starts.
        [Fact]
        public void FeatureCreeper_ShowsWhenTheLevelIsReached()
        {
            StartApp();
            GameObject coupons = Creeper("COUPONS");
            EngineLoop.Frame();
            GameObject teaser = Creeper("COUPONS", true);
            // The teaser has not run a frame yet, so this notification reaches it before its
            // start; both objects must still end in the right state.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnLevelUp");
            EngineLoop.Frame();
            Assert.False(coupons.activeSelf);
            Assert.True(teaser.activeSelf);

            App.Player.level = 6;
            // The notification is handled at once, with no frame between it and the asserts; level
            // 6 is enough for COUPONS here, as the asserts show.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnLevelUp");
            Assert.True(coupons.activeSelf);
            Assert.False(teaser.activeSelf);
        }

        // A feature for purchasers stays locked for a player who never bought, whatever the level.
        [Fact]
        public void FeatureCreeper_PurchaseFeatureStaysLockedForNonPurchasers()
        {
            StartApp();
            // Only the purchase flag blocks this feature, so level 20 alone is not enough to show
            // it.
            FeatureLocker.Instance.GetFeatureFromName("ADS").purchaseRequired = true;
            App.Player.level = 20;
            GameObject ads = Creeper("ADS");
            EngineLoop.Frame();
            Assert.False(ads.activeSelf);

            App.Player.TotalPurchase = 4.99f;
            // A purchase total of 4.99 with OnDataReady posted makes the creeper check again
            // without waiting for a frame.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            Assert.True(ads.activeSelf);
        }

        // A feature asked for by name is launched when its creeper starts: its objects get the click.
        [Fact]
        public void FeatureCreeper_LaunchesTheFeatureAskedFor()
        {
            StartApp();
            FeatureLocker.Instance.GetFeatureFromName("DAILY_GOALS").launchOptions = true;
            // The feature name asked for is held statically and is expected back as an empty
            // string after launch, so it is launched only once.
            FeatureLocker.featureToLaunch = "DAILY_GOALS";
            App.Player.level = 8;
            GameObject goals = Creeper("DAILY_GOALS");
            UICheckbox button = Child(goals, "Button").AddComponent<UICheckbox>();
            EngineLoop.Frame();
            // The checked box shows that the click reached the creeper's child objects during its
            // first frame.
            Assert.True(button.isChecked);
            Assert.Equal(string.Empty, FeatureLocker.featureToLaunch);
        }

        // A logged button registers its event with the tracker when the app starts and tracks each press with its label.
        [Fact]
        public void ButtonLog_PressIsTrackedWithItsLabel()
        {
            GameObject go = new GameObject("SpinButton");
            Child(go, "Label").AddComponent<UILabel>().text = "Spin";
            string log = Log(() =>
            {
                // The component is added inside the captured call together with StartApp, because
                // the event is registered when the app starts.
                go.AddComponent<UIButtonLog>();
                StartApp();
            });
            Assert.Contains("Tracker: event registered UIButtonLog_SpinButton", log);
            log = Log(() => go.SendMessage("OnPress", true));
            // The event name is the component name and the object name joined by an underscore;
            // the label text comes from the child UILabel.
            Assert.Contains("Tracker: track UIButtonLog_SpinButton {\"Enabled\":true,\"Label\":\"Spin\"}", log);
            // Releasing the button logs nothing for the tracker, so only presses are counted.
            Assert.DoesNotContain("Tracker", Log(() => go.SendMessage("OnPress", false)));
        }

        // On this machine (no company device, no editor) the debug tools stay off, the panel's view too if loaded.
        [Fact]
        public void DebugTools_StayOffOnThisMachine()
        {
            StartApp();
            GameObject instantiator = new GameObject("DebugTweakPanelInstantiator");
            instantiator.AddComponent<DebugTweakPanelInstantiator>();
            GameObject swipe = new GameObject("DebugSwipe");
            swipe.AddComponent<DebugGameSwipeGesture>();
            GameObject devOnly = new GameObject("DevOnly");
            devOnly.AddComponent<HideIfNotDEV>();
            GameObject cheat = new GameObject("FreeSpinsZero");
            cheat.AddComponent<BoxCollider>();
            cheat.AddComponent<FreeSpinsZeroCheat>();
            // Sixty frames give every debug component time to start and switch itself off before
            // the checks.
            EngineLoop.Frames(60);
            // A destroyed object compares equal to null through the engine's overloaded equality,
            // so this shows the instantiator removed itself.
            Assert.True(instantiator == null);
            Assert.True(DebugTweakPanel.Instance == null);
            Assert.False(swipe.activeSelf);
            Assert.False(devOnly.activeSelf);
            Assert.False(cheat.GetComponent<Collider>().enabled);

            // Even when the panel is loaded straight from resources, it comes out inactive.
            GameObject panel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/DebugTweakPanel"));
            Assert.False(panel.activeSelf);
        }

        // The support email binding takes a purchase total with cents.
        [Fact]
        public void DataBinding_EmailForAPlayerWhoPaidCents()
        {
            StartApp();
            App.Player.PurchaseLog[4.99f] = 1;
            // A total of 4.99 is expected to give the same email as a total of 4, so the cents are
            // not expected to change the choice.
            Assert.Equal(App.Config.GetSupportEmail(4), UIDataBinding.BindData(DefaultDataType.EMAIL));
        }

        // Outside BibleSlots a location is unlocked from its unlock level on.
        [Theory]
        [InlineData(2, false)]
        [InlineData(3, true)]
        public void DataHandler_LocationUnlocksAtItsLevel(int level, bool unlocked)
        {
            SlotsApp app = StartApp();
            Assert.NotNull(LevelManager.Instance);
            // The game is switched away from BibleSlots before the check; level 2 stays locked and
            // level 3 unlocks the Exodus location.
            app.game = SlotsApp.GameNames.SlotsHeaven;
            App.Player.level = level;
            Assert.Equal(unlocked, SlotsApp.Data.IsLocationUnlocked("Exodus"));
        }
    }
}
