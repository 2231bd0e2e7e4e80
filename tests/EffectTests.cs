using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Skeletal effects, acts, the walk hop, the dotted line, the tween helpers, the up/down
/// panel, the node-path dump and the screen fitting.</summary>
public class EffectTests
{
    const string NoMove = "100000,0,0";

    static Vector3 V(string xyz) { string[] p = xyz.Split(','); return new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2])); }

    [Fact]
    public void EffectBuildsItsBonesPlaysHitsAndRemovesItselfReleasingItsSheet()
    {
        using (new GameHarness(""))
        {
            List<float> hits = new List<float>();
            GameObject ended = null;
            GameObject fx = AniManager.CreateAniObj("effice_3", new GameObject("fight"), Vector3.zero, V(NoMove), Vector3.one,
                go => ended = go, (index, left, root) => hits.Add(left));
            AniRoot ar = fx.GetComponent<AniRoot>();
            JsonProjData meta = AniManager.jsonDataDic["effice_3.ExportJson"];
            Assert.Equal(1, meta.referenceCounts);
            Assert.Same(ar.aniNodeDic["body"].transform, ar.aniNodeDic["light"].transform.parent);
            Assert.Equal(new Vector3(10, 20, 0), ar.aniNodeDic["light"].transform.localPosition);

            ar.Play();
            EngineLoop.Step();
            // The hit at keyframe 1 of 11 (60 a second) is passed on the first frame: 10 frames are left.
            Assert.Equal(new[] { 10 / 60f }, hits);
            UITexture skin = ar.aniNodeDic["body"].GetComponent<AniBone>().skinObj.GetComponent<UITexture>();
            Assert.Same(meta.pngS[0], skin.mainTexture);
            Assert.Equal(64, skin.width);

            EngineLoop.Run(0.2f);
            Assert.Same(fx, ended);
            Assert.False(fx.activeSelf);
            EngineLoop.Run(0.5f);
            Assert.True(fx == null);
            Assert.Equal(0, meta.referenceCounts);
            Assert.False(meta.pngInMemory);
            Assert.Null(meta.pngS[0]);

            // The next effect of the same file loads its released sheet again.
            AniManager.CreateAniObj("effice_3", new GameObject("fight"), Vector3.zero, V(NoMove), Vector3.one);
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
            Action act = new Action(hero, "0", new Vector3(100, 0, 0), null, go => ended = go, left => hurts.Add(left));
            act.Play();
            EngineLoop.Run(0.1f);
            Assert.InRange(hero.transform.position.x, 1f, 99f);
            Assert.Equal(new[] { 6 }, hurts);
            Assert.Null(ended);
            EngineLoop.Run(0.1f);
            Assert.Same(hero, ended);
            Assert.Equal(new Vector3(100, 0, 0), hero.transform.position);
        }
    }
}
