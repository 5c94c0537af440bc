using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ItemTests {
	readonly ITestOutputHelper o;
	public ItemTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Explore() {
		Play play = new Play();
		GameManager.GM.currentMap = MAP_ID.GRASSLAND;
		Application.LoadLevel("GameScene");
		play.Do("wait 5");
		Gun player = GunUtils.I.FindByLabel("Player");
		o.WriteLine("player active " + player.active + " mode " + GameSim.I.mode);
		for (int a = 1; a < GunUtils.I.gunAngles.Length; a++) {
			player.SetAngle(a);
			o.WriteLine(a + " -> " + player.DrawTrajectory());
		}
		player.SetAngle(9);
		GunUtils.I.InitFireGuns();
		GunUtils.I.current = player;
		GunUtils.I.FireGun();
		o.WriteLine(play.Do("wait 2"));
		o.WriteLine(play.Show("Item"));
		o.WriteLine("inventar " + ItemBar.INVENTAR.data.Count);
		foreach (System.Exception e in Engine.Errors) o.WriteLine("ERR " + e);
	}
}
