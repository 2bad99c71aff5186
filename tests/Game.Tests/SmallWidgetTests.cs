/*
 * Tests small widget components by building each one's objects in code, driving them through
 * activation, SendMessage calls and EngineLoop frames, and asserting on the positions, scales,
 * colours, alphas and active flags that result. Each test inherits EngineTest's reset engine and
 * fresh data folder. Tests that read the running game or level call StartApp first. Child and
 * SliderWithLimits are the shared builders; the tests that wire several components keep the object
 * inactive until every field is set, so activation sees the finished setup.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Small layout, slider and show/hide widgets, through their Unity messages and frames.</summary>
    public class SmallWidgetTests : EngineTest
    {
        /// <summary>
        /// Returns the new object so calls can nest, as in Child(Child(go, "a"), "b") for a
        /// grandchild.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// Builds a slider whose child bar sprite is limited to 0.2..0.8, then sets the value to
        /// 0.5 and returns the bar so the caller can read its scale. A null specific turns
        /// game-specific limits off; a non-null one turns them on as the only entry.
        /// </summary>
        private static UISprite SliderWithLimits(UISlider.Direction direction, SliderSpriteLimits.SpecificGameSettings specific)
        {
            GameObject go = new GameObject("slider");
            go.SetActive(false);
            go.AddComponent<UISlider>().direction = direction;
            SliderSpriteLimits limits = go.AddComponent<SliderSpriteLimits>();
            limits.sprite = Child(go, "bar").AddComponent<UISprite>();
            limits.limits = new Vector2(0.2f, 0.8f);
            limits.applyOnlyOnSpecificGames = specific != null;
            // With a null specific this is still a one-element array, holding null.
            limits.specificSettings = new[] { specific };
            go.SetActive(true);
            // The value is set only once the object is active; the assertions read the bar scale
            // that follows from it.
            go.GetComponent<UISlider>().sliderValue = 0.5f;
            return limits.sprite;
        }

        // Of several carousel drag handlers only the one enabled last stays enabled.
        [Fact]
        public void DragRigidbodyCarousel_OnlyTheHandlerEnabledLastStaysEnabled()
        {
            DragRigidbodyCarousel[] handlers = new DragRigidbodyCarousel[3];
            for (int i = 0; i < 3; i++)
            {
                handlers[i] = new GameObject("carousel" + i).AddComponent<DragRigidbodyCarousel>();
            }
            // Each AddComponent enables a new handler, so after three only the last is still
            // enabled.
            Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(handlers, h => h.enabled));
            // Enabling the first again turns the third off, leaving the first as the only one
            // enabled.
            handlers[0].enabled = true;
            Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(handlers, h => h.enabled));
        }

        // The bar grows only between the limits, along the slider's direction; limits for the game being played win.
        [Fact]
        public void SliderSpriteLimits_ScalesTheBarBetweenTheLimits()
        {
            StartApp();
            // The expected scales match lo + (hi − lo) × value: 0.2 + 0.6 × 0.5 = 0.5, on x for a
            // horizontal slider and on y for a vertical one, with the other axes left at 1.
            Assert.Equal(new Vector3(0.5f, 1f, 1f), SliderWithLimits(UISlider.Direction.Horizontal, null).transform.localScale);
            Assert.Equal(new Vector3(1f, 0.5f, 1f), SliderWithLimits(UISlider.Direction.Vertical, null).transform.localScale);
            SliderSpriteLimits.SpecificGameSettings specific = new SliderSpriteLimits.SpecificGameSettings();
            specific.limits = new Vector2(0f, 0.5f);
            // The current game's name comes from the started app, which is why StartApp runs
            // first.
            specific.gameNames = new[] { SlotsApp.getGame() };
            // With the game's own limits 0..0.5 winning over 0.2..0.8, the bar is 0 + 0.5 × 0.5 =
            // 0.25 wide.
            Assert.Equal(0.25f, SliderWithLimits(UISlider.Direction.Horizontal, specific).transform.localScale.x);
        }

        // The grid takes the cell sizes of the layout in use, and of the other one when the layout changes.
        [Fact]
        public void GridOrientation_FollowsTheLayout()
        {
            // The layout is set before the grid exists, so the first frame lays the children out
            // with the landscape width of 100, putting the second child at x = 100.
            UISavedLayoutsManager.currentLayoutType = UISavedLayoutType.Landscape;
            GameObject go = new GameObject("grid");
            UIGrid grid = go.AddComponent<UIGrid>();
            Child(go, "a");
            Child(go, "b");
            UIGridOrientation orientation = go.AddComponent<UIGridOrientation>();
            orientation.grid = grid;
            orientation.widthLandscape = 100f;
            orientation.widthPortrait = 40f;
            orientation.heightPortrait = 60f;
            orientation.landscapeView = UIGrid.Arrangement.Horizontal;
            EngineLoop.Frame();
            Assert.Equal(100f, go.transform.GetChild(1).localPosition.x);

            // No frame follows the toggle: the arrangement and positions checked below change
            // during ToggleLayouts itself.
            UISavedLayoutsManager.Instance.ToggleLayouts(UISavedLayoutType.Portrait);
            UISavedLayoutsManager.currentLayoutType = UISavedLayoutType.Landscape;
            Assert.Equal(UIGrid.Arrangement.Vertical, grid.arrangement);
            // Portrait is vertical with cell height 60, so the second child sits one cell down at
            // y = −60.
            Assert.Equal(new Vector3(0f, -60f, 0f), go.transform.GetChild(1).localPosition);
        }

        // Followers keep to the object's position plus the offsets, frame after frame.
        [Fact]
        public void PointConstraint_MovesFollowersEachFrame()
        {
            GameObject leader = new GameObject("leader");
            GameObject follower = new GameObject("follower");
            pointContraint constraint = leader.AddComponent<pointContraint>();
            constraint.otherObject = new[] { follower };
            constraint.offsetY = 2f;
            // The leader moves before the frame; after it the follower is at the leader's position
            // with offsetY added: (5, 1 + 2, 0).
            leader.transform.position = new Vector3(5f, 1f, 0f);
            EngineLoop.Frame();
            Assert.Equal(new Vector3(5f, 3f, 0f), follower.transform.position);
        }

        // The sprite of the machine being played replaces the default one, whatever the case of its name.
        [Fact]
        public void ChangeSpriteByLevelName_UsesTheMachinesSprite()
        {
            StartApp();
            // The atlas loader and its reference atlas exist before the icon is activated.
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            ChangeSpriteByLevelName.SpriteNameOverrideDef def = new ChangeSpriteByLevelName.SpriteNameOverrideDef();
            // Upper-casing the level name checks that the match ignores case.
            def.levelName = LevelManager.currentLevelName.ToUpper();
            GameObject go = new GameObject("icon");
            go.SetActive(false);
            go.AddComponent<UISprite>().spriteName = "default";
            go.AddComponent<ChangeSpriteByLevelName>().spriteNameOverrides = new[] { def };
            go.SetActive(true);
            Assert.Equal("sprite_alternate", go.GetComponent<UISprite>().spriteName);
        }

        // The object turns off once its popup list has opened and closed again.
        [Fact]
        public void DeactivateWhenPopupIsClosed_AfterOpenAndClose()
        {
            GameObject go = new GameObject("dropdown");
            UIPopupList list = go.AddComponent<UIPopupList>();
            list.items.Add("x");
            go.AddComponent<DeactivateWhenPopupIsClosed>().popupList = list;
            // The first click opens the list; the object must still be active a frame later.
            go.SendMessage("OnClick");
            EngineLoop.Frame();
            Assert.True(go.activeSelf);
            // The second click closes it, and the next frame finds the object turned off.
            go.SendMessage("OnClick");
            EngineLoop.Frame();
            Assert.False(go.activeSelf);
        }

        // Turning the object off puts its and its children's finished tweens back at their start, ready to play.
        [Fact]
        public void OnDisableResetTweens_ResetsTweensBelow()
        {
            GameObject go = new GameObject("effect");
            go.AddComponent<OnDisableResetTweens>();
            TweenScale tween = Child(go, "glow").AddComponent<TweenScale>();
            tween.from = Vector3.zero;
            tween.duration = 0.1f;
            // With a duration of 0.1, five frames are enough for the tween to finish and disable
            // itself.
            EngineLoop.Frames(5);
            Assert.False(tween.enabled);
            // The reset happens during deactivation itself: scale is back at from (zero) and the
            // tween enabled again with no frame run.
            go.SetActive(false);
            Assert.Equal(Vector3.zero, tween.transform.localScale);
            Assert.True(tween.enabled);
        }

        // Alphas saved when the panel's tween ends come back when the panel opens again.
        [Fact]
        public void SaveAlpha_RestoresSavedAlphasOnEnable()
        {
            GameObject go = new GameObject("scrapbook");
            SaveAlpha save = go.AddComponent<SaveAlpha>();
            save.panel = go;
            save.scraps = new[] { Child(go, "scrap").AddComponent<UITexture>() };
            save.chests = new[] { Child(go, "chest").AddComponent<UISprite>() };
            save.scraps[0].alpha = 0.3f;
            // Save records the scrap at 0.3 and the chest at the alpha it held then; the changes
            // after it are what re-enabling must undo.
            go.SendMessage("Save");
            save.scraps[0].alpha = 1f;
            save.chests[0].alpha = 0f;
            go.SetActive(false);
            go.SetActive(true);
            Assert.Equal(0.3f, save.scraps[0].alpha);
            // The chest comes back to 1, its alpha when Save ran, not the 0 set afterwards.
            Assert.Equal(1f, save.chests[0].alpha);
        }

        // Turning the object off clears the particles of every system under it.
        [Fact]
        public void OnDisableDestroyParticles_ClearsSystemsBelow()
        {
            GameObject go = new GameObject("sparkles");
            go.AddComponent<OnDisableDestroyParticles>();
            ParticleSystem inner = Child(Child(go, "a"), "b").AddComponent<ParticleSystem>();
            EngineLoop.Frame();
            // The system is two levels below the object, so clearing on deactivation must reach
            // grandchildren.
            inner.Emit(5);
            go.SetActive(false);
            Assert.Equal(0, inner.particleCount);
        }

        // The light strobes between a colour and black at the strobe rate.
        [Fact]
        public void ColorStrobe_AlternatesColourAndBlack()
        {
            ColorStrobeAdditive strobe = new GameObject("lights").AddComponent<ColorStrobeAdditive>();
            strobe.additiveLight = new[] { new GameObject("light").AddComponent<UITexture>() };
            EngineLoop.Frame();
            // After one frame the light holds a colour; two frames more and it is black.
            Assert.NotEqual(Color.black, strobe.additiveLight[0].color);
            EngineLoop.Frames(2);
            Assert.Equal(Color.black, strobe.additiveLight[0].color);
        }

        // The texture offset of the shared material moves at the given rate.
        [Fact]
        public void ScrollUV_MovesTheSharedTextureOffset()
        {
            GameObject go = new GameObject("water");
            Material material = new Material();
            go.AddComponent<MeshRenderer>().sharedMaterials = new[] { material };
            go.AddComponent<ScrollUV>().uvAnimationRate = new Vector2(2f, 0f);
            EngineLoop.Frames(4);
            // Compared to four decimal places, allowing for float rounding in the offset.
            Assert.Equal(0.4f, material.GetTextureOffset("_MainTex").x, 4);
        }

        // Each activation shows the next group only, then none; DisableItems turns its list off when told.
        [Fact]
        public void ToggleNextAndDisableItems()
        {
            GameObject go = new GameObject("tips");
            go.SetActive(false);
            ToggleNextWhenActivated toggle = go.AddComponent<ToggleNextWhenActivated>();
            toggle.toggleGroups = new[] { new GameObject("g0"), new GameObject("g1") };
            go.AddComponent<DisableItems>().List = new List<GameObject> { new GameObject("item") };
            // The first activation shows the first group.
            go.SetActive(true);
            Assert.True(toggle.toggleGroups[0].activeSelf);
            go.SetActive(false);
            go.SetActive(true);
            // The second activation moves on: the first group is hidden and the second shown.
            Assert.Equal(new[] { false, true }, new[] { toggle.toggleGroups[0].activeSelf, toggle.toggleGroups[1].activeSelf });
            go.SetActive(false);
            go.SetActive(true);
            // With both groups used, the third activation leaves the second group hidden as well.
            Assert.False(toggle.toggleGroups[1].activeSelf);

            // DisableItems acts only on this message, turning off every object in its list.
            go.SendMessage("Disable");
            Assert.False(go.GetComponent<DisableItems>().List[0].activeSelf);
        }
    }
}
