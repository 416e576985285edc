using System.Collections.Generic;
using System.Linq;
using Configs;
using SelfOrderableEventChain;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Sorting;
using SelfOrderableEventChain.Table;
using Xunit;

public class ChainTests : EngineTest
{
    [Fact]
    public void EntriesRunInTheTablesOrderAndUnlistedOnesGoLast()
    {
        var table = new OrderTable(new List<ChainConfig.ChainElement>
        {
            new ChainConfig.ChainElement { Entry = ChainEntryId.dialogue_INITIAL },
            new ChainConfig.ChainElement { Entry = ChainEntryId.popup_START_LEVEL },
        });
        var entries = new List<ChainEntryBase> { new FortuneWheelTutorialChainEntry(), new StartLevel(), new DialogueInitial() };

        var sorted = new ChainSorter(table).Sort(entries);

        Assert.Equal(new[] { ChainEntryId.dialogue_INITIAL, ChainEntryId.popup_START_LEVEL, ChainEntryId.tutorial_FORTUNE_WHEEL },
            sorted.Select(e => e.Id).ToArray());
    }
}
