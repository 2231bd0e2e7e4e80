/*
 * Exercises the game's animation and layout scripts through GameHarness and EngineLoop, reading
 * positions, scales and callbacks after set amounts of game time. Skeletal effects come from
 * AniManager.CreateAniObj, report hits with the time left and end through a callback, and free
 * their shared sheet when the file's reference count returns to 0; Action moves an object to a
 * target and reports hurts. The asserts rest on exact values reached at those times, so changing a
 * rate or duration in the scripts shifts them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Skeletal effects, acts, the walk hop, the dotted line, the tween helpers, the up/down
/// panel, the node-path dump and the screen fitting.</summary>
public class EffectTests
{
    /// <summary>A target this far off means no move.</summary>
    static readonly Vector3 NoMove = new Vector3(100000, 0, 0);

    [Fact]
    public void EffectBuildsItsBonesPlaysHitsAndRemovesItselfReleasingItsSheet()
    {
        using (new GameHarness(""))
        {
            List<float> hits = new List<float>();
            GameObject ended = null;
            // Target NoMove keeps the effect in place; the hit callback records the time left, the
            // end callback the effect's root.
            GameObject fx = AniManager.CreateAniObj("effice_3", new GameObject("fight"), Vector3.zero, NoMove, Vector3.one,
                go => ended = go, (index, left, root) => hits.Add(left));
            AniRoot ar = fx.GetComponent<AniRoot>();
            JsonProjData meta = AniManager.jsonDataDic["effice_3.ExportJson"];
            // Each live effect of a file holds one reference on its shared metadata.
            Assert.Equal(1, meta.referenceCounts);
            Assert.Same(ar.aniNodeDic["body"].transform, ar.aniNodeDic["light"].transform.parent);
            Assert.Equal(new Vector3(10, 20, 0), ar.aniNodeDic["light"].transform.localPosition);

            ar.Play();
            EngineLoop.Step();
            // The hit at keyframe 1 of 11 (60 a second) is passed on the first frame: 10 frames are left.
            Assert.Equal(new[] { 10 / 60f }, hits);
            UITexture skin = ar.aniNodeDic["body"].GetComponent<AniBone>().skinObj.GetComponent<UITexture>();
            Assert.Same(meta.pngS[0], skin.mainTexture);
            // 64 is half the sheet's 128-pixel width, which the Resources stub reads from the PNG
            // header.
            Assert.Equal(64, skin.width);
            // effice_3_a is the left half of the 128x32 sheet.
            Assert.Equal(new Rect(0, 0, 0.5f, 1), skin.uvRect);

            // 0.2 s covers the 11 frames at 60 a second (about 0.183 s), so the end callback has
            // fired and the effect is hidden but not yet destroyed.
            EngineLoop.Run(0.2f);
            Assert.Same(fx, ended);
            Assert.False(fx.activeSelf);
            // A further 0.5 s lets the hidden effect be destroyed, dropping the count to 0 and
            // freeing the sheet.
            EngineLoop.Run(0.5f);
            Assert.True(fx == null);
            Assert.Equal(0, meta.referenceCounts);
            Assert.False(meta.pngInMemory);
            Assert.Null(meta.pngS[0]);

            // The next effect of the same file loads its released sheet again.
            AniManager.CreateAniObj("effice_3", new GameObject("fight"), Vector3.zero, NoMove, Vector3.one);
            Assert.True(meta.pngInMemory);
            Assert.NotNull(meta.pngS[0]);
        }
    }

    [Fact]
    public void ActMovesItsObjectReportsTheHurtAndTheEnd()
    {
        using (new GameHarness(""))
        {
            List<int> hurts = new List<int>();
            GameObject hero = new GameObject("hero"), ended = null;
            // Moves hero to (100, 0, 0) with act "0" and no replacement track; the hurt callback
            // gets 6 here, and the end callback gets hero once it arrives.
            Action act = new Action(hero, "0", new Vector3(100, 0, 0), null, go => ended = go, left => hurts.Add(left));
            act.Play();
            EngineLoop.Run(0.1f);
            Assert.InRange(hero.transform.position.x, 1f, 99f);
            Assert.Equal(new[] { 6 }, hurts);
            Assert.Null(ended);
            EngineLoop.Run(0.1f);
            Assert.Same(hero, ended);
            Assert.Equal(new Vector3(100, 0, 0), hero.transform.position);
            // With 30 in place of the 60 used elsewhere the act runs slower, so after 0.2 s hero
            // is still short of (200, 0, 0).
            new Action(hero, "0", new Vector3(200, 0, 0), null, null, null, 30f).Play();
            EngineLoop.Run(0.2f);
            Assert.InRange(hero.transform.position.x, 101f, 199f);
        }
    }

    [Fact]
    public void WalkHopsAndSettlesBackWhenStopped()
    {
        using (new GameHarness(""))
        {
            GameObject hero = new GameObject("hero");
            WalkAnim walk = hero.AddComponent<WalkAnim>();
            walk.startWalk();
            EngineLoop.Run(0.25f);
            // 0.25 s into the walk the hop is at its top: 20 up and scaled 1.1.
            Assert.Equal(new Vector3(0, 20, 0), hero.transform.localPosition);
            Assert.Equal(Vector3.one * 1.1f, hero.transform.localScale);
            walk.stopWalk();
            EngineLoop.Run(0.5f);
            Assert.Equal(Vector3.zero, hero.transform.localPosition);
            Assert.Equal(Vector3.one, hero.transform.localScale);
        }
    }

    [Fact]
    public void DottedLineLaysWholeDotsAlongEachSegment()
    {
        using (new GameHarness(""))
        {
            DragLine line = new GameObject("line").AddComponent<DragLine>();
            line.listTransformDot.AddRange(new[] { Vector3.zero, new Vector3(95, 0, 0), new Vector3(95, 40, 0) });
            EngineLoop.Step();
            line.IsVisible = true;
            // One dot texture per segment: (0,0)→(95,0) is 95 long and gets 9 whole dots of 10,
            // width 90, with uvRect width 9 so the dot repeats 9 times; the second starts at
            // (95,0), turned 90° towards (95,40).
            Assert.Equal(2, line.listDot.Count);
            Assert.Equal(90, line.listDot[0].width);
            Assert.Equal(9f, line.listDot[0].uvRect.width);
            Assert.Equal(new Vector3(95, 0, 0), line.listDot[1].transform.localPosition);
            Assert.Equal(90f, line.listDot[1].transform.localEulerAngles.z, 3);
        }
    }

    [Fact]
    public void AreaListDropsInPastItsPlaceAndDialogsGrowPastFullSize()
    {
        using (GameHarness game = new GameHarness("GetServer => 1,一区,0|1,一区,0;2,二区,2"))
        {
            game.Load("ChooseServer");
            game.Run(0.2f);
            game.Click("ChooseServer/part/xuanqu");
            GameObject dlg = Object.FindObjectOfType<ChooseServerBehaviour>().showDialog("LKL_YesOrNo");
            Transform list = game.Find("ChooseServer/dialog/dialog").transform;
            game.Run(0.05f);
            // The list drops in from above: between 0 and 500 at 0.05 s, at -400 (past its -290
            // rest) at 0.25 s, settled at 0.35 s; the dialog overshoots past 1.05 at 0.15 s before
            // settling at 1.
            Assert.InRange(list.localPosition.y, 0f, 500f);
            game.Run(0.1f);
            Assert.True(dlg.transform.localScale.x > 1.05f);
            game.Run(0.1f);
            Assert.Equal(-400f, list.localPosition.y, 3);
            game.Run(0.1f);
            Assert.Equal(new Vector3(0, -290, 0), list.localPosition);
            Assert.Equal(Vector3.one, dlg.transform.localScale);
        }
    }

    [Fact]
    public void UpDownPanelPlaysItsTweenForwardAndBack()
    {
        using (GameHarness game = new GameHarness(""))
        {
            GameObject panel = new GameObject("panel");
            TweenPosition tp = panel.AddComponent<TweenPosition>();
            tp.to = new Vector3(0, 200, 0);
            // Disabled so the tween plays only when a button asks: up forward to (0, 200, 0), down
            // back.
            tp.enabled = false;
            TweenJishiMove move = panel.AddComponent<TweenJishiMove>();
            move.upButton = new GameObject("up");
            move.downButton = new GameObject("down");
            game.Run(0.1f);
            game.Click("up");
            game.Run(1.1f);
            Assert.Equal(new Vector3(0, 200, 0), panel.transform.localPosition);
            game.Click("down");
            game.Run(1.1f);
            Assert.Equal(Vector3.zero, panel.transform.localPosition);
        }
    }

    [Fact]
    public void NodePathDumpWritesEveryDescendantsPath()
    {
        using (new GameHarness(""))
        {
            GameObject root = new GameObject("panel"), a = new GameObject("a");
            a.transform.parent = root.transform;
            new GameObject("b").transform.parent = a.transform;
            new GameObject("c").transform.parent = root.transform;
            root.AddComponent<AddNodePathToTxtBehaviour>();
            // Written as soon as the component is added, with no frame between: every descendant,
            // depth first, as name===>path from the root, the root itself left out.
            Assert.Equal(new[] { "a===>a", "b===>a/b", "c===>c" }, System.IO.File.ReadAllLines("nodeInfo.txt"));
            System.IO.File.Delete("nodeInfo.txt");
        }
    }

    [Fact]
    public void ScreenFittingScalesByTheScreensAspectOverTheDesigns()
    {
        using (new GameHarness(""))
        {
            GameObject bg = new GameObject("bg");
            bg.AddComponent<BGScale>();
            EngineLoop.Step();
            // On the 960-wide screen that the finally below puts back, the background keeps scale
            // 1.
            Assert.Equal(Vector3.one, bg.transform.localScale);
            // Screen.width is shared static state, so the finally restores 960 for the tests that
            // follow.
            Screen.width = 1136;
            try
            {
                bg.AddComponent<BGScale>();
                GameObject wide = new GameObject("wide");
                wide.AddComponent<AutoStretch>();
                AutoStretch custom = new GameObject("custom").AddComponent<AutoStretch>();
                custom.scaleType = AutoStretch.ScaleType.Custom;
                custom.stretchStyle = AutoStretch.StretchStyle.Vertical;
                EngineLoop.Step();
                // 1136 / 960 ≈ 1.183: the default stretch scales x and z, the background all three
                // axes; the custom vertical one sets y to MAX_ROTE.
                Assert.Equal(new Vector3(1136 / 960f, 1, 1136 / 960f), wide.transform.localScale);
                Assert.Equal(Vector3.one * (1136 / 960f), bg.transform.localScale);
                Assert.Equal(new Vector3(1, AutoStretch.MAX_ROTE, 1), custom.transform.localScale);
            }
            finally { Screen.width = 960; }
        }
    }

    [Fact]
    public void LoopsRepeatAnEffectUntilRemovedAndAnActItsCount()
    {
        using (new GameHarness(""))
        {
            List<int> hits = new List<int>(), hurts = new List<int>();
            GameObject ended = null, hero = new GameObject("hero");
            GameObject fx = AniManager.CreateAniObj("effice_3", new GameObject("fight"), Vector3.zero, NoMove, Vector3.one,
                go => ended = go, (index, left, root) => hits.Add(index), 40, 0.2f, true);
            fx.GetComponent<AniRoot>().Play();
            // The last argument, 2, is the act's count: two hurts, then the end callback, which
            // fires between 0.3 s and 0.5 s.
            new Action(hero, "0", NoMove, null, go => ended = go, left => hurts.Add(left), 60f, 2).Play();
            EngineLoop.Run(0.3f);
            Assert.Null(ended);
            EngineLoop.Run(0.2f);
            Assert.Same(hero, ended);
            Assert.Equal(new[] { 6, 6 }, hurts);
            Assert.True(fx.activeSelf);
            Assert.Equal(new[] { 0, 1, 2 }, hits);

            // A track that starts and ends 10 off plays each loop from the same place.
            ReplaceActData shifted = new ReplaceActData();
            shifted.repDic[0] = shifted.repDic[11] = new Vector2(10, 0);
            GameObject walker = new GameObject("walker");
            // Three plays of the act; after 0.7 s the walker's local x is back at 0, with no drift
            // added per loop.
            new Action(walker, "0", NoMove, shifted, null, null, 60f, 3).Play();
            EngineLoop.Run(0.7f);
            Assert.Equal(0f, walker.transform.localPosition.x, 3);

            // A move shorter than one play plays it once, arriving at its end, and then stops.
            List<int> moveHits = new List<int>();
            GameObject mover = AniManager.CreateAniObj("effice_3.ExportJson", new GameObject("fight"), Vector3.zero, Vector3.one,
                null, (index, left, root) => moveHits.Add(index));
            mover.GetComponent<AniRoot>().Play("0", new Vector3(50, 0, 0), 60f, 0.1f);
            EngineLoop.Run(0.1f);
            Assert.InRange(mover.transform.position.x, 1f, 49f);
            EngineLoop.Run(0.9f);
            Assert.Equal(new[] { 0 }, moveHits);
            Assert.Equal(new Vector3(50, 0, 0), mover.transform.position);
        }
    }
}
