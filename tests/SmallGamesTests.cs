using System.Collections.Generic;
using CyreLor;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SmallGamesTests
    {
        [Fact]
        public void Cards()
        {
            // No game's scene holds the cards: their container alone, with its tables as a scene would hold them.
            Host.Reset();
            Prefabs.Fill(new GameObject("Cards").AddComponent<ReferencesContainerCards>(), Resources.Load<TextAsset>("Data/Cards/ReferencesContainerCards").text);
            List<ReferenceCard> cards = ReferenceType.Cards.GetRefs<ReferenceCards>().Items.Convert<ReferenceCard>();
            Assert.Equal(new[] { 0, 3 }, cards.ConvertAll(c => c.Suit));
            Assert.Equal(13, cards[1].CardValue);
            Assert.True(new DataCard("0", cards[0]).Color);
            Assert.False(new DataCard("1", cards[1]).Color);
            Assert.True(new DataCard(new Dictionary<string, object> { ["id"] = "0", ["referenceId"] = "cards.hearts.ace", ["type"] = 8L, ["isOpen"] = true }).isOpen);
            var slots = ReferenceType.CardSlots.GetRefs<ReferenceCardsSlots>().Items.Convert<ReferenceCardSlot>();
            Assert.True(slots[0].IsHouse);
            Assert.Equal(1, slots[1].SlotId);
        }
    }
}
