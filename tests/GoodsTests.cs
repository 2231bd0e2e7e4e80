/*
 * Drives the goods dialogs of a harness opened through Daily.Open and checks what they show: the
 * reward list and the item info its entries open, the item detail view and its back button, and
 * the exchange confirmation and the answers its buttons pass to its callback. Each test holds its
 * own harness in a using block, so the reply server is stopped when the test ends, even on a
 * failed assert.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GoodsTests
{
    [Fact]
    public void RewardListAddsWhenAskedAndItsEntriesOpenTheItemInfo()
    {
        using (GameHarness game = Daily.Open(""))
        {
            int pills = GoodsHelper.GetGoodNumByID("4016"), stones = GoodsHelper.GetGoodNumByID("4009");
            GoodListBehaviour list = Daily.Dialog("DQ_GoodsList_dialog").GetComponent<GoodListBehaviour>();
            list.IsVipLiBao = false;
            // Only this call passes true, so only its "4016*2,4009*1" is added to the counts; the
            // "4016*5" list shown next leaves them alone, which the +2 and +1 checks below prove.
            list.showGoodDialog("4016*2,4009*1", true);
            Daily.Dialog("DQ_GoodsList_dialog").GetComponent<GoodListBehaviour>().showGoodDialog("4016*5");
            Assert.Equal(pills + 2, GoodsHelper.GetGoodNumByID("4016"));
            Assert.Equal(stones + 1, GoodsHelper.GetGoodNumByID("4009"));
            Transform grid = list.transform.Find("middle/panel/Grid");
            Assert.Equal(new[] { "体力丹", "洗练石" }, grid.Cast<Transform>().Select(t => t.Find("name").GetComponent<UILabel>().text));
            // With IsVipLiBao cleared, the title sprite must be zi_gxhd.
            Assert.Equal("zi_gxhd", list.zi_sp.spriteName);
            // Child 1 is the 洗练石 entry, so the item info it opens must show 4009's name and
            // description.
            GameHarness.Tap(grid.GetChild(1).gameObject);
            Assert.Equal("洗练石", game.CamText(Daily.Dlg + "3/icon/lb_name"));
            Assert.Equal("洗练法宝属性时消耗。", game.CamText(Daily.Dlg + "3/lb_desc"));
        }
    }

    [Fact]
    public void ItemDetailShowsTheGoodsAndGoesBack()
    {
        using (GameHarness game = Daily.Open(""))
        {
            // The detail view reads these two statics, so they are set before it opens; backView
            // names the view its back button returns to, which the last assert checks.
            GoodsInfoXQBehaviour.backView = "DQ_Shouye_UI";
            GoodsInfoXQBehaviour.show_goodsInfo = GoodsHelper.getBaseGoodsInfoByGoodsId("4014");
            BaseMonoBehaviour.toSceneView("DQ_GoodsXiangQing", false);
            game.Run(0.2f);
            const string View = "Public_UI/DQ_GoodsXiangQing/";
            Assert.Equal("战帖", game.CamText(View + "Left_top/jineng_bg/name"));
            Assert.Equal("4014", game.At(View + "Left_top/jineng_bg/kuang/icon").GetComponent<UISprite>().spriteName);
            Assert.Equal("equ_kuang_3", game.At(View + "Left_top/jineng_bg/kuang").GetComponent<UISprite>().spriteName);
            game.Tap(View + "DQ_titleBack/right_btn/btn_back");
            Assert.True(game.CamShown("Public_UI/DQ_Shouye_UI") && !game.CamShown("Public_UI/DQ_GoodsXiangQing"));
        }
    }

    [Fact]
    public void ExchangeConfirmationShowsTheGoodsAndAnswersItsButtons()
    {
        using (GameHarness game = Daily.Open(""))
        {
            DuiHuanBuyBehaviour buy = Daily.Dialog("CXL_DHBuy").GetComponent<DuiHuanBuyBehaviour>();
            // A priceType of linshi must show with the gold sprite, and one item is offered at the
            // given price.
            buy.Init(null, new DhData { ID = "4016", price = "300", priceType = "linshi" });
            string answer = null;
            // The callback keeps the last answer: the confirm button must send "1" and the close
            // button "0".
            buy.mCall = a => answer = a;
            const string Info = Daily.Dlg + "1/panel/info/";
            Assert.Equal("体力丹", game.CamText(Info + "name"));
            Assert.Equal("300", game.CamText(Info + "jiaGe/Label"));
            Assert.Equal("购买1件", game.CamText(Info + "jiaGe/num"));
            Assert.Equal("gold", game.At(Info + "jiaGe").GetComponent<UISprite>().spriteName);
            Assert.Equal("恢复体力的丹药。", game.CamText(Info + "info"));
            game.Tap(Daily.Dlg + "1/panel/button/queDing_bt");
            Assert.Equal("1", answer);
            game.Tap(Daily.Dlg + "1/panel/button/close_bt");
            Assert.Equal("0", answer);
        }
    }
}
