/*
 * Exercises the UI helper components one at a time. Each case builds a bare object tree, adds the
 * component, steps engine frames and checks positions, scales, active states, label text or
 * received messages. Several cases fill a component's fields while its object is inactive, so the
 * component starts only after those fields are set. Child is the shared helper that parents a new
 * object under another.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Layout widgets, sliders and counters, show/hide widgets, through their Unity messages.</summary>
    public class WidgetTests : EngineTest
    {
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        [Fact]
        public void CenterableGrid_SpreadsActiveChildrenAroundTheCentre()
        {
            GameObject root = new GameObject("grid");
            for (int i = 0; i < 5; i++)
            {
                Child(root, "item" + i);
            }
            root.transform.GetChild(4).gameObject.SetActive(false);
            root.AddComponent<UICenterableGrid>().cellWidth = 100f;
            // Two frames let the grid lay out its children after it starts.
            EngineLoop.Frames(2);
            float[] xs = new float[4];
            for (int i = 0; i < 4; i++)
            {
                xs[i] = root.transform.GetChild(i).localPosition.x;
            }
            // Four active cells 100 wide span -200 to 200, and the grid places them alternately
            // right and left of centre: 50, -50, 150, -150. The inactive fifth child gets no cell.
            Assert.Equal(new[] { 50f, -50f, 150f, -150f }, xs);
        }

        [Fact]
        public void RadialGrid_PerfectCircleTurnsChildrenInEqualSteps()
        {
            GameObject root = new GameObject("radial");
            for (int i = 0; i < 4; i++)
            {
                Child(root, "item" + i);
            }
            root.AddComponent<UIRadialGrid>().perfectCircle = true;
            EngineLoop.Frame();
            // Four children around a perfect circle turn in steps of 90 degrees, the first at 90
            // and the third at 270.
            Assert.Equal(90f, root.transform.GetChild(0).localEulerAngles.z, 3);
            Assert.Equal(270f, root.transform.GetChild(2).localEulerAngles.z, 3);
        }

        [Fact]
        public void CenterOnChildSpritePadding_MovesEveryChildUnderTheOffsetAndKeepsDepth()
        {
            GameObject root = new GameObject("button");
            root.transform.localPosition = new Vector3(3f, 7f, 5f);
            GameObject spriteObject = Child(root, "sprite");
            spriteObject.transform.localScale = new Vector3(40f, 20f, 1f);
            Child(root, "label");
            Child(root, "icon");
            CenterOnChildSpritePadding padding = root.AddComponent<CenterOnChildSpritePadding>();
            padding.sprite = spriteObject.AddComponent<UISprite>();
            EngineLoop.Frame();
            // The component moves all three children under one new offset child. The offset keeps
            // the button's z of 5, and the root's y ends up the negative of the offset's.
            Transform offset = root.transform.Find("offset");
            Assert.Equal(1, root.transform.childCount);
            Assert.Equal(3, offset.childCount);
            Assert.Equal(5f, offset.localPosition.z);
            Assert.Equal(-offset.localPosition.y, root.transform.localPosition.y);
        }

        [Fact]
        public void DropDownButtonList_FitsTheBackgroundToTheLastActiveButton()
        {
            GameObject root = new GameObject("dropdown");
            GameObject tableObject = Child(root, "table");
            UITable table = tableObject.AddComponent<UITable>();
            table.columns = 1;
            for (int i = 0; i < 3; i++)
            {
                GameObject button = Child(tableObject, "button" + i);
                button.AddComponent<BoxCollider>().size = new Vector3(100f, 40f, 1f);
                Child(button, "background").AddComponent<UISprite>().transform.localScale = new Vector3(100f, 40f, 1f);
            }
            // The third button is inactive, so the table stacks only two and the background fits
            // to the second.
            tableObject.transform.GetChild(2).gameObject.SetActive(false);
            // The root is inactive so the list's fields are set before it starts.
            root.SetActive(false);
            DropDownButtonList list = root.AddComponent<DropDownButtonList>();
            list.table = table;
            list.background = Child(root, "bg");
            list.scaleNode = Child(root, "scaleNode");
            root.SetActive(true);
            EngineLoop.Frames(4);
            Assert.Equal(-40f, tableObject.transform.GetChild(1).localPosition.y - tableObject.transform.GetChild(0).localPosition.y, 3);
            float lastButtonY = tableObject.transform.GetChild(1).localPosition.y;
            // The background's height is the last active button's distance from the top, plus half
            // its 40-unit height, plus 40 more; a button at -40 gives 100.
            Assert.Equal(System.Math.Abs(lastButtonY) + 20f + 40f, list.background.transform.localScale.y, 3);
        }

        [Fact]
        public void HideSelfAfterTweens_HidesAfterTheLongestTween()
        {
            GameObject popup = new GameObject("popup");
            popup.SetActive(false);
            TweenAlpha tween = Child(popup, "fade").AddComponent<TweenAlpha>();
            tween.duration = 2f;
            popup.AddComponent<HideSelfAfterTweens>();
            popup.SetActive(true);
            // The 2-second fade keeps the popup shown after 30 frames, and it is hidden by 41
            // frames, once the longest tween has finished.
            EngineLoop.Frames(30);
            Assert.True(popup.activeSelf);
            EngineLoop.Frames(11);
            Assert.False(popup.activeSelf);
        }

        [Fact]
        public void OnDisableResetTween_PutsChildTweensBackAtTheirStart()
        {
            GameObject panel = new GameObject("panel");
            panel.AddComponent<OnDisableResetTween>();
            TweenPosition slide = Child(panel, "slide").AddComponent<TweenPosition>();
            slide.to = new Vector3(100f, 0f, 0f);
            EngineLoop.Frames(10);
            Assert.True(slide.transform.localPosition.x > 10f);
            // Disabling the parent puts the slide back at x 0 and leaves the tween component
            // enabled.
            panel.SetActive(false);
            Assert.Equal(0f, slide.transform.localPosition.x);
            Assert.True(slide.enabled);
        }

        [Fact]
        public void ActivePartners_FollowOrOpposeTheObjectsState()
        {
            GameObject partner = new GameObject("partner");
            GameObject opposite = new GameObject("opposite");
            GameObject owner = new GameObject("owner");
            owner.SetActive(false);
            // Two ActivePartners on one owner: one makes its partner follow the owner's active
            // state, and the other, with useOppositeStates, sets its partner to the reverse.
            owner.AddComponent<ActivePartners>().partners = new[] { partner };
            ActivePartners inverse = owner.AddComponent<ActivePartners>();
            inverse.partners = new[] { opposite };
            inverse.useOppositeStates = true;
            // The partner starts inactive, so its activation shows the owner's enable drove it.
            partner.SetActive(false);
            owner.SetActive(true);
            Assert.True(partner.activeSelf);
            Assert.False(opposite.activeSelf);
            owner.SetActive(false);
            Assert.False(partner.activeSelf);
            Assert.True(opposite.activeSelf);
        }
    

        private class SliderListener : MonoBehaviour
        {
            /// <summary>
            /// Message names in arrival order, so the case can check that the max-reached message
            /// comes before completion.
            /// </summary>
            public readonly List<string> received = new List<string>();

            private void OnMaxUpReached() { received.Add("OnMaxUpReached"); }
            private void OnProgressTweenComplete() { received.Add("OnProgressTweenComplete"); }
        }

        [Fact]
        public void SmoothUISlider_FillsFromWhereItIsThenWrapsToItsValue()
        {
            GameObject bar = new GameObject("bar");
            SmoothUISlider smooth = bar.AddComponent<SmoothUISlider>();
            SliderParticleEffect effect = Child(bar, "sparks").AddComponent<SliderParticleEffect>();
            effect.particles = effect.gameObject.AddComponent<ParticleSystem>();
            // Set as the view would set the serialized field.
            typeof(SmoothUISlider).GetField("sliderParticleEffect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(smooth, effect);
            SliderListener listener = new GameObject("listener").AddComponent<SliderListener>();
            // The 0.3 fill with a count of 0 never reaches the top, so only completion is sent, to
            // the listener passed here.
            smooth.SetSliderValue(0.3f, 0, listener.gameObject);
            EngineLoop.Frames(25);
            Assert.Equal(new[] { "OnProgressTweenComplete" }, listener.received);
            Assert.Equal(0.3f, bar.GetComponent<UISlider>().sliderValue, 3);
            listener.received.Clear();
            // A count of 1 fills to the top first, sending OnMaxUpReached, then ends at 0.5. The
            // listener from the earlier call still receives the messages.
            smooth.SetSliderValue(0.5f, 1);
            // Nothing arrives in the first 24 frames, and both messages have arrived 30 frames
            // later.
            EngineLoop.Frames(24);
            Assert.Empty(listener.received);
            EngineLoop.Frames(30);
            Assert.Equal(new[] { "OnMaxUpReached", "OnProgressTweenComplete" }, listener.received);
            Assert.Equal(0.5f, bar.GetComponent<UISlider>().sliderValue, 3);
        }

        [Fact]
        public void CountUpLabel_CountsToItsTargetOverItsDuration()
        {
            GameObject counter = new GameObject("counter");
            counter.SetActive(false);
            UILabel label = counter.AddComponent<UILabel>();
            CountUpLabel countUp = counter.AddComponent<CountUpLabel>();
            countUp.targetValue = 1000m;
            countUp.prefixString = "$";
            counter.SetActive(true);
            // Twenty frames in, the count is between 300 and 700 of 1000; the $ prefix and comma
            // separators are dropped from the text before parsing.
            EngineLoop.Frames(20);
            decimal halfway = decimal.Parse(label.text.Substring(1).Replace(",", ""));
            Assert.InRange(halfway, 300m, 700m);
            EngineLoop.Frames(25);
            // After 25 more frames it shows the target with its prefix and a thousands separator.
            Assert.Equal("$1,000", label.text);
        }

        [Fact]
        public void CountUpFormatLabel_CountsFromTheGivenStartToTheTarget()
        {
            GameObject counter = new GameObject("counter");
            counter.SetActive(false);
            UILabel label = counter.AddComponent<UILabel>();
            CountUpFormatLabel countUp = counter.AddComponent<CountUpFormatLabel>();
            countUp.targetValue = 3000m;
            countUp.prefixString = "x";
            countUp.formatString = "n0";
            counter.SetActive(true);
            EngineLoop.Frames(50);
            Assert.Equal("x3,000", label.text);
            // SetText takes the target first and the start second, and shows the start at once.
            countUp.SetText(5000m, 1000m);
            Assert.Equal("x1,000", label.text);
            EngineLoop.Frames(3);
            Assert.InRange(decimal.Parse(label.text.Substring(1).Replace(",", "")), 1000m, 2999m);
            EngineLoop.Frames(45);
            Assert.Equal("x5,000", label.text);

            // A count from 0 to 2000 runs for 20 frames and is then replaced by one from 500 to
            // 900. Every later frame must stay within 500 to 950, which would fail if the older
            // count kept writing values toward 2000.
            countUp.SetText(2000m, 0m);
            EngineLoop.Frames(20);
            countUp.SetText(900m, 500m); // restarted mid-count: the older count stops
            for (int frame = 0; frame < 45; frame++)
            {
                Assert.InRange(decimal.Parse(label.text.Substring(1).Replace(",", "")), 500m, 950m); // BackOut eases a little past 900
                EngineLoop.Frame();
            }
            Assert.Equal("x900", label.text);
        }
    }
}
