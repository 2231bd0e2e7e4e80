using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The letters panel from the home's chuanshu button.</summary>
public class ChuanshuTests
{
    const string Mail = "Public_UI/ZENRIDEX_ChuanShu/", Rows = Mail + "Scroll View/Grid/", Hint = "Public_UI/DQ_Shouye_UI/chuanshu/tishi";

    [Fact]
    public void LettersAreListedAndClosingRefreshesTheHint()
    {
        string replies = AccountTests.PlayerReply("1,2", "7")
            + "\n3,5 => 1 => 0 => 11;柳青云;一起闯苍穹吧;2016-12-24 09:00;2001;0;0 => 12;石敢当;多谢相助;2016-12-23 20:00;2002;3;1";
        using (GameHarness game = Daily.Open(replies))
        {
            MenpaiInfo me = ApplicationData.MenPaiInfo;
            me.chuangShuNum = "2"; me.addNewGenStr = me.addNewEquStr = me.kewudaoGenCodeIdStr = "0";
            game.Tap("Public_UI/DQ_Shouye_UI/chuanshu");
            Assert.NotNull(game.LastSent("3,5"));
            Assert.Equal(new[] { "柳青云", "一起闯苍穹吧", "2016-12-24 09:00" }, new[] { "title", "content", "time" }.Select(l => game.CamText(Rows + "0000/" + l)));
            Assert.Equal("多谢相助", game.CamText(Rows + "0001/content"));
            game.Tap(Mail + "exit_btn");
            Assert.Null(game.At(Mail));
            Assert.NotNull(game.LastSent("1,2"));
            Assert.Equal("0", ApplicationData.MenPaiInfo.chuangShuNum);
            Assert.False(game.CamShown(Hint));
        }
    }
}
