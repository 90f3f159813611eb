// The phases after combat, played through the booted game: the market's craft turn, the bid results.
using System.Linq;
using UnityEngine;
using Xunit;
using static GameBoot;

public class PhaseTests
{
	[Fact]
	public void CraftTurnIgnoresTheFlagshipAndAdvisorInTheCloseUpAndUpgradesAPlayedOrder()
	{
		OrderDisplay bought;
		OrderDisplay played = ToPurchaseTurn(out bought);
		Player human = Human;
		human.hand.cardCloseUp.ExamineCard(bought);
		Click("Purchase order");
		Assert.IsType<CraftPhase>(State.currentPhase);

		string log = Log(() =>
		{
			foreach (CardDisplay card in new[] { human.flagship, human.advisor })
			{
				Click(card.name);
				Assert.Contains(card, human.hand.cardCloseUp.examiningCards);
				Click("Table");
			}
		});
		Assert.DoesNotContain("Exception", log);

		int discount = AI.BuyFromMarketUtility.GetDiscountForPlayer(human) + played.Discount;
		human.hand.cardCloseUp.ExamineCard(played);
		Click("Upgrade for " + System.Math.Max(bought.Cost - discount, 0) + " crystals");
		Assert.IsType<BuyReplaceOrdersPhase>(State.currentPhase);
		Assert.NotNull(played.slots[bought.UpgradeSlotIndex].upgrade);
	}

	[Fact]
	public void BidTieSkipsTheTurnOwnerAndWrapsRoundToTheFirstPlayer()
	{
		ToDealtHands(bots: 2, seed: 4);
		Player owner = State.wholeTurnOwner;
		Player first = Scene.data.players.Single(p => p.Order == 0), last = Scene.data.players.Single(p => p.Order == 2);
		Assert.Equal(1, owner.Order); // in the first round, the turn owner need not be first in order
		Assert.Same(Human, first);

		// Under this seed the AIs bid 2 (the turn owner) and 1; the human matches the 2.
		State.SwitchPhase(Asset<Phase>("Bid Phase"), owner);
		Assert.True(Runner.RunUntil(() => owner.TurnArguments != "" && last.TurnArguments != "", 10f));
		Assert.Equal(("2", "1"), (owner.TurnArguments, last.TurnArguments));
		Click("+");
		Click("+");
		Click("Place Bid");
		Assert.True(Runner.RunUntil(() => State.currentPhase is CalculateBidPhase, 5f));

		Assert.Same(first, State.wholeTurnOwner);
		Assert.Equal((0, 1, 2), (first.Order, owner.Order, last.Order));
		Click("OK");
		Assert.True(Runner.RunUntil(() => State.currentPhase is CleanupPhase, 10f));
		Assert.Same(first, State.turnOwner);
	}
}
