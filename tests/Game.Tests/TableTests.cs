using System.Collections.Generic;
using poker.Core.Packet;
using Poker.Core.Poker;
using UnityEngine;
using Xunit;

public class TableTests
{
    [Theory]
    [InlineData(0, 13)]
    [InlineData(5, 16)]
    public void TheDealShowsTheHandSortedAndOpensTheArrangePanel(int mode, int count)
    {
        string nick = Harness.NewNick("Deal");
        RawClient[] others = GamePlayScene.CreateTable(nick, 2, mode);
        try
        {
            GamePlayScene.Deal(others);
            others[0].Send(99, "");
            RoundInfo table = others[0].Receive<RoundInfo>(99);
            List<int> hand = new List<int>();
            foreach (Card card in table.playtable.playerList.Find(x => x.nickName == nick).fullCardList)
            {
                hand.Add((int)card.Suit * 13 + (int)card.Number - 1);
            }
            hand.Sort((a, b) => a % 13 != b % 13 ? a % 13 - b % 13 : a / 13 - b / 13);

            Assert.Equal(count, hand.Count);
            for (int i = 1; i <= count; i++)
            {
                Assert.Equal("SmallCard_" + hand[i - 1], GamePlayScene.CardAt(i).GetComponent<UI2DSprite>().sprite2D.name);
            }
            Assert.Null(GamePlayScene.cards.transform.Find("Card" + (count + 1)));
            Assert.False(GamePlayScene.pleasePlay.activeSelf);
            Harness.RunUntil(() => GamePlayScene.timeLabel.text != "");
            Assert.InRange(int.Parse(GamePlayScene.timeLabel.text), 200, 221);
        }
        finally
        {
            GamePlayScene.Leave(others);
        }
    }
}
