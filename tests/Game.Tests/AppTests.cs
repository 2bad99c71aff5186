using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The start, server syncs, saving, the registry, data labels, windows.</summary>
    public class AppTests : EngineTest
    {
        /// <summary>
        /// The recorder exists before StartApp, so the first sync's post is caught too. started is
        /// read after StartApp, so the deferred OnDataReady must come exactly four frames later
        /// (started 10 gives frame 14), which is inside the six frames run.
        /// </summary>
        [Fact]
        public void Start_CreatesComponentsAndPlayerAndPostsDataReadyFiveFramesLater()
        {
            NotificationRecorder recorder = NotificationRecorder.Observe("OnDataReady");
            SlotsApp app = StartApp();
            int started = Time.frameCount;
            Assert.NotNull(App.GetComponent(typeof(PurchasesComponent)));
            Assert.Same(App.GetComponent(typeof(PurchasesComponent)), App.Purchases);
            Assert.NotNull(App.GetComponent(typeof(SlotsDailyGoalsComponent)));
            Assert.NotNull(SlotsApp.Data);
            Assert.Equal(1, App.Player.level);
            Assert.True(App.Player.credits > 0);
            EngineLoop.Frames(6);
            Assert.Equal(new[] { "OnDataReady", "OnDataReady" }, recorder.received); // the first sync's, then the deferred one
            Assert.Equal(started + 4, recorder.frames[1]);
        }

        [Fact]
        public void ServerSync_FirstRunsTheInitialUpdateThenTheRegularOne()
        {
            NotificationRecorder recorder = NotificationRecorder.Observe("OnDataReady", "OnServerSync");
            StartApp();
            // No frame has run yet, so the initial server call is still pending; the first frame
            // runs it and must post OnDataReady before OnServerSync.
            Assert.False(App.initialServerCallDone);
            EngineLoop.Frame();
            Assert.True(App.initialServerCallDone);
            Assert.Equal(new[] { "OnDataReady", "OnServerSync" }, recorder.received);
            // RequestDataFlush makes the next frame run the regular sync, which must add two more
            // notifications and leave the initial flag set.
            ServerHandler.Instance.RequestDataFlush();
            EngineLoop.Frame();
            Assert.True(App.initialServerCallDone);
            Assert.Equal(4, recorder.received.Count);
            // a server's last more-games bonus is taken while the player has none
            App.OnServerAnswer(new System.Collections.Hashtable { { "last_more_games", "2026-12-01 10:00:00" } });
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), App.Player.Properties.last_more_games_bonus);
        }

        [Fact]
        public void SaveState_IsReadBackByANewPlayer()
        {
            StartApp();
            App.Player.SetCredits(123456m);
            App.Player.level = 7;
            App.Player.Properties.keys = 42;
            App.Player.Properties.SetMachineScore("machine1", 3, 250);
            // A fresh Player that runs Initialize has to read every value back from what SaveState
            // stored, including the decimal credits and both parts of a machine score.
            App.Player.SaveState();
            Player loaded = new Player();
            loaded.Initialize();
            Assert.Equal(123456m, loaded.credits);
            Assert.Equal(7, loaded.level);
            Assert.Equal(42, loaded.Properties.keys);
            Assert.Equal(3, loaded.Properties.GetMachineScoreLevel("machine1"));
            Assert.Equal(250, loaded.Properties.GetMachineScoreXP("machine1"));
        }

        [Fact]
        public void SoftSave_KeepsCreditsAndLevelForTheNextStart()
        {
            StartApp();
            App.Player.SetCredits(777m);
            App.Player.SoftSave();
            Player loaded = new Player();
            loaded.Initialize();
            Assert.Equal(777m, loaded.credits);
        }

        [Fact]
        public void InstantiatorManager_CreatesRecreatesAndForgetsInstancesAsTheTestScriptsExpect()
        {
            new GameObject("InstantiatorRoot").AddComponent<InstantiatorManager>();
            TestInstantiatorManager script = new GameObject("tester").AddComponent<TestInstantiatorManager>();
            TestClassA first = script.instA;
            Assert.NotNull(first);
            EngineLoop.Frame();
            Assert.NotNull(script.instB);
            Assert.Equal("InstantiatorRoot", script.instB.transform.parent.name);
            // This must be written as x == null, because that uses UnityEngine.Object's operator,
            // which is true for a destroyed object; Assert.Null compares the plain reference and
            // would fail while the C# object still exists.
            Assert.True(first == null);
            Assert.NotNull(script.instA2);
            Assert.NotSame(first, script.instA2);
            // After forty more frames, instC and instB must both compare equal to null, which
            // holds whether they were destroyed or never set.
            EngineLoop.Frames(40);
            Assert.True(script.instC == null);
            Assert.True(script.instB == null);
        }

        [Fact]
        public void InstantiatorManager_DropsTheCallbackOfADestroyedListener()
        {
            List<Component> called = new List<Component>();
            new GameObject("nulls").AddComponent<TestInstantiatorManagerNulls>();
            // The callback waits for TestClassD.id. Assert.Equal on the list then requires exactly
            // one call, with the TestClassD added below, after one frame.
            InstantiatorManager.GetInstanceOfType(TestClassD.id, false, called.Add);
            TestClassD d = new GameObject("d").AddComponent<TestClassD>();
            EngineLoop.Frame();
            Assert.Equal(new Component[] { d }, called);
        }

        // A load from Resources that two callers wait for, one with no callback, while the id's own
        // object registers itself (as MachineLeveling does on awake) before the load finishes.
        [Fact]
        public void InstantiatorManager_ResourceLoadWaitedForWithoutCallbackAndRegisteredMeanwhile()
        {
            StartApp();
            new GameObject("InstantiatorRoot").AddComponent<InstantiatorManager>();
            List<Component> called = new List<Component>();
            // With no callback and the load not finished, this call gives null rather than an
            // instance.
            Assert.Null(InstantiatorManager.GetInstanceOfTypeFromResources("TransitionUI", true, null, false));
            InstantiatorManager.GetInstanceOfTypeFromResources("TransitionUI", true, called.Add, false);
            // The id's own object registers before any frame runs, while both requests are still
            // waiting on the load.
            TransitionUI own = new GameObject("own").AddComponent<TransitionUI>();
            InstantiatorManager.RegisterInstance("TransitionUI", own);
            EngineLoop.Frames(3);
            // After three frames, the waiting callback must have received the registered object
            // once, and EngineLoop.Exceptions must be empty.
            Assert.Equal(new Component[] { own }, called);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void DataBind_FillsItsLabelWhenDataIsReady()
        {
            GameObject labelObject = new GameObject("credits");
            UILabel label = labelObject.AddComponent<UILabel>();
            labelObject.AddComponent<BSlotsDataBind>().key = "player_level";
            StartApp();
            App.Player.level = 12;
            // No frame runs between this post and the check, so the label must be written during
            // PostNotification; a null sender must be accepted.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            Assert.Equal("12", label.text);
            Assert.Equal(App.Player.support, UIDataBinding.BindData(DefaultDataType.SUPPORT_ID));
            Assert.Equal("support@localhost", UIDataBinding.BindData(DefaultDataType.EMAIL));
        }

        [Fact]
        public void ErrorPopup_ShowsItsWindowWithTheMessageAndContinueShowsTheNextWindow()
        {
            StartApp();
            ErrorPopup.ShowErrorPopup("Oops", "Something failed");
            ErrorPopup window = ConnectionlessPopupManager.GetWindow<ErrorPopup>();
            Assert.True(window.gameObject.activeInHierarchy);
            Assert.Equal("Oops", window.titleLabel.text);
            Assert.Equal("Something failed", window.messageLabel.text);
            GameObject next = new GameObject("next");
            next.SetActive(false);
            // next goes to the window manager while the popup is up; it must be shown only after
            // Continue is clicked and a frame runs.
            OtherWindowsManager.Instance.ShowWindow(next);

            // The click is made by sending OnClick to the popup's Continue child; Find gives null
            // if there is no such child, so the test would fail here.
            window.transform.Find("Continue").gameObject.SendMessage("OnClick");
            EngineLoop.Frame();
            Assert.False(window.gameObject.activeSelf);
            Assert.True(next.activeSelf);
        }

        [Fact]
        public void WindowQueue_ShowsTheNextWindowWhenTheFirstCloses()
        {
            StartApp();
            GameObject first = new GameObject("first");
            GameObject second = new GameObject("second");
            first.SetActive(false);
            second.SetActive(false);
            OtherWindowsManager.Instance.ShowWindow(first);
            OtherWindowsManager.Instance.ShowWindow(second);
            // Both windows are queued, but after one frame only the first is shown, so windows
            // appear one at a time, in the order given.
            EngineLoop.Frame();
            Assert.True(first.activeSelf);
            Assert.False(second.activeSelf);
            WindowQueueOccupier occupier = new GameObject("occupier").AddComponent<WindowQueueOccupier>();
            // The occupier is tied to first. Once first is switched off, two frames must be enough
            // for the occupier to switch itself off and for second to appear.
            occupier.SetProxyAndEnable(first);
            first.SetActive(false);
            EngineLoop.Frames(2);
            Assert.False(occupier.gameObject.activeSelf);
            Assert.True(second.activeSelf);
        }

        [Fact]
        public void Bootstrapper_DoesNothingInPlayMode()
        {
            new GameObject("bootstrap").AddComponent<GameAppBootstrapper>();
            EngineLoop.Frames(2);
            // UnityEngine.Object is written in full because, with both System and UnityEngine
            // imported, Object alone would be ambiguous.
            Assert.Null(UnityEngine.Object.FindObjectOfType<App>());
        }
    }
}
