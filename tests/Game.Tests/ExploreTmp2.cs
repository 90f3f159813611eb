using System; using System.IO; using UnityEngine; using UnityEngine.SceneManagement; using Xunit; using Xunit.Abstractions;
public class ExploreTmp2 {
	readonly ITestOutputHelper log; public ExploreTmp2(ITestOutputHelper l) { log = l; }
	[Fact] public void Lobby() {
		Runner.Reset(); Program.Setup(); Runner.RunUntil(() => SceneManager.activeSceneIndex == 2, 1f); Runner.Frame();
		SceneManager.LoadScene(1); Runner.Wait(1f);
		var o = new StringWriter(); Commands.Execute("screen", o); Commands.Execute("click Back", o); Runner.Wait(0.5f); Commands.Execute("screen", o); log.WriteLine(o.ToString());
	}
}
