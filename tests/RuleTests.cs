using System.Linq;
using Xunit;

/// <summary>
/// The rules that play rests on: the seeded pools and the arrows' one pick.
/// </summary>
public class RuleTests
{
    [Fact]
    public void CardPool_DrawsEachCardOnceUntilDiscardedAndRepeatsForASeed()
    {
        new Game();
        CardPool pool = CardPool.Instance;
        // Three forms, each with three motifs and three colours; a colour card has no motif or mask.
        Assert.Equal(18, pool._cards.Count);
        Assert.Null(pool._cards.Single(c => c.GetColor?.name == "Blue" && c.GetForm.name == "Square").GetFormMask);

        pool.SetSeed(5);
        int[] deck = Enumerable.Range(0, 18).Select(_ => pool.GetCard).ToArray();
        Assert.Equal(Enumerable.Range(0, 18), deck.OrderBy(id => id));
        pool.Discard(deck[3]);
        Assert.Equal(deck[3], pool.GetCard);

        pool.SetSeed(5);
        Assert.Equal(deck.Take(5), Enumerable.Range(0, 5).Select(_ => pool.GetCard));
    }

    [Fact]
    public void TilePool_GivesMaxLevelDistinctTilesInTheSameOrderForASeed()
    {
        new Game();
        TilePool.Instance.SetSeed(9);
        int[] tiles = TilePool.Instance.GetIndexes;
        Assert.Equal(6, tiles.Distinct().Count());
        TilePool.Instance.SetSeed(9);
        Assert.Equal(tiles, TilePool.Instance.GetIndexes);
    }

    [Fact]
    public void ArrowManager_TakesOneClickAfterAnUnlockAndHandsItOutOnce()
    {
        new Game(fakeNetwork: true);
        ArrowManager arrows = Game.Find<ArrowManager>();
        arrows.ClickArrow(1);
        Assert.False(arrows.AsOutput(out _));

        arrows.UnLockArrow();
        arrows.ClickArrow(2);
        arrows.ClickArrow(3);
        Assert.True(arrows.AsOutput(out int direction));
        Assert.Equal(2, direction);
        Assert.False(arrows.AsOutput(out _));
    }
}
