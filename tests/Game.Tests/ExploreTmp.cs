using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class ExploreTmp
{
	readonly ITestOutputHelper log;
	public ExploreTmp(ITestOutputHelper l) { log = l; }
	string Run(string c) { var o = new StringWriter(); Commands.Execute(c, o); return o.ToString(); }

	[Fact]
	public void Craft()
	{
		Environment.SetEnvironmentVariable("WEB_ROOT_MAP", "https://www.bundle-host.example/game/=/work/main/");
		Runner.Reset(); Program.Setup();
		Runner.RunUntil(() => SceneManager.activeSceneIndex == 2, 1f); Runner.Frame();
		Run("click More Bots"); Run("click Play");
		Runner.RunUntil(() => Scene.data && Scene.data.gameState.currentPhase is SetupPhase, 10f); Runner.Wait(0.5f);
		Run("click " + Player.current.flagship.name);
		Runner.RunUntil(() => Scene.data.gameState.currentPhase is SetSpeedPhase, 20f);
		Run("click Confirm Speed");
		// play cards whenever it's our combat turn, else pass; acknowledge results
		for (int i = 0; i < 400 && !(Scene.data.gameState.currentPhase is GainCrystalsPhase); i++)
		{
			var gs = Scene.data.gameState;
			if (gs.currentPhase is PlayOrdersPhase && gs.turnOwner == Player.current && Player.current.hand.cards.Count > 6)
			{
				var card = Player.current.hand.cards[0];
				card.Click(Vector2.zero, Vector3.zero);
				Runner.Frame();
				log.WriteLine("play " + card.name + ": " + Run("click Play"));
			}
			else if (gs.currentPhase is PlayOrdersPhase && gs.turnOwner == Player.current) Run("click Pass");
			Run("click Acknowledge Results");
			Runner.Wait(0.5f);
		}
		log.WriteLine("attack " + Player.current.attackDeck.cards.Count + " defense " + Player.current.defenseDeck.cards.Count + " phase " + Scene.data.gameState.currentPhase);
		Run("click Done");
		Runner.RunUntil(() => Scene.data.gameState.currentPhase is BuyReplaceOrdersPhase && Scene.data.gameState.turnOwner == Player.current, 30f);
		Runner.Wait(3f);
		log.WriteLine(Run("screen"));
		var market = Scene.data.market.columns.SelectMany(c => c.cards).Cast<OrderDisplay>().First(c => c.Cost <= Player.current.CrystalCount);
		log.WriteLine("market " + market.name + " cost " + market.Cost + " slot " + market.UpgradeSlotIndex + " crystals " + Player.current.CrystalCount);
		market.Click(Vector2.zero, Vector3.zero); Runner.Frame();
		log.WriteLine(Run("click Purchase order")); Runner.Wait(1f);
		var deckCard = Player.current.attackDeck.cards.Concat(Player.current.defenseDeck.cards).First();
		deckCard.Click(Vector2.zero, Vector3.zero); Runner.Frame();
		log.WriteLine("deck closeup " + Player.current.hand.deckCloseUp.examiningCards.Count);
		deckCard.Click(Vector2.zero, Vector3.zero); Runner.Frame();
		log.WriteLine("card closeup " + Player.current.hand.cardCloseUp.examiningCards.Count);
		string s = Run("screen");
		log.WriteLine(string.Join("\n", s.Split('\n').Where(l => l.Contains("Close-Up") || l.Contains("Prompt") || l.Contains("Option"))));
		var up = s.Split('\n').FirstOrDefault(l => l.Contains("Upgrade for"));
		if (up != null) { log.WriteLine(Run("click " + up.Split(": ")[1].Trim())); Runner.Wait(2f); }
		log.WriteLine(string.Join("\n", Run("screen").Split('\n').Where(l => l.Contains("Prompt") || l.Contains("Option"))));
		log.WriteLine("slots " + string.Join(",", ((OrderDisplay)deckCard).slots.Select(x => x.upgrade ? x.upgrade.name : "-")));
	}
}
