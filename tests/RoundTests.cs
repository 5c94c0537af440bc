/*
 * Plays GRASSLAND round by round through Play, Input and direct calls on BlockField, GunUtils and
 * GameSim. Where timing is not the point, it steps the engine until a condition holds instead of
 * waiting fixed times. The helpers are chained: ToAiming holds Action until GameSim reaches
 * MODE_WAIT, AimAt searches angles until a trajectory ends on a given cell, and ItemAsNextPiece
 * puts an item in the inventory so it arrives as the next piece. The tests then assert on grid
 * cells, gun values, the safe and the inventory, and the order of modes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The round loop in GRASSLAND: the falling piece, landing, pillowing, the safe,
/// aiming and firing, items, enemies, winning and losing, and the order of the modes.
/// </summary>
public class RoundTests {

	/// <summary>Notes the messages BlockField sends to desiredPosObserver.</summary>
	public class FlagProbe : MonoBehaviour {
		/// <summary>
		/// Messages are added in the order they arrive.
		/// </summary>
		public List<string> flags = new List<string>();
		public void FlagBlockSuccess() { flags.Add("success"); }
		public void FlagBlockFailed() { flags.Add("failed"); }
	}

	/// <summary>A level script that notes the rounds and mode changes it hears of.</summary>
	class ModeProbe : CoreScript {
		public List<string> heard = new List<string>();
		public override void NoticeNextRound(int round) { heard.Add("round " + round); }
		/// <summary>
		/// Rounds and mode changes go into one list so their interleaving can be asserted.
		/// </summary>
		public override void OnGameSimModeChangedEvent(GameSim.ModeChangeEvent m) { heard.Add(m.newMode.ToString()); }
	}

	/// <summary>
	/// These lookups are read again on every use, so after a piece lands or a gun is removed they
	/// reflect the current state.
	/// </summary>
	static DropBlock Piece { get { return BlockField.currentBlock; } }
	static Gun P1 { get { return GunUtils.I.FindByLabel("Player"); } }
	static Gun P2 { get { return GunUtils.I.FindByLabel("Player2"); } }
	static Gun Enemy { get { return GunUtils.I.FindByLabel("Enemy"); } }

	/// <summary>GRASSLAND after its intro flight, the first piece falling.</summary>
	static Play Grassland() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND, 0.1f);
		// Play.Until steps the engine until its condition holds.
		Play.Until(() => GameSim.I.mode == MODE.MODE_BLOCK_FALL);
		return play;
	}

	// The round's pieces dropped with Action held (each from column x when given), on to the aiming.
	static void ToAiming(int x = -1) {
		Input.SetKey("space", true);
		DropBlock moved = null;
		// The condition runs on every step, which is also where each new piece gets moved.
		Play.Until(() => {
			// moved remembers the piece already placed, so each new piece goes to column x exactly
			// once and can then fall. An x of -1 leaves every piece where it appears.
			if (x >= 0 && Piece != null && Piece != moved) {
				moved = Piece;
				Piece.SetPos(x, Piece.GetGY());
				// The ghost is updated so the landing spot follows the moved piece.
				BlockField.I.UpdateGhost();
			}
			// MODE_WAIT means every piece is down and the guns can aim.
			return GameSim.I.mode == MODE.MODE_WAIT;
		});
		// The key is released before returning, and one more step runs a frame with it up.
		Input.SetKey("space", false);
		Engine.Step();
	}

	// The angle whose trajectory first hits the cell gx, gy.
	static void AimAt(Gun g, int gx, int gy) {
		// Index 0 is never tried. The first angle whose trajectory ends on the cell stays set on
		// the gun; if none matches, the test fails.
		for (int a = 1; a < GunUtils.I.gunAngles.Length; a++) {
			g.SetAngle(a);
			if (g.DrawTrajectory() == new Vector2(gx, gy)) {
				return;
			}
		}
		Assert.Fail(g.label + " can't hit " + gx + "," + gy);
	}

	// The item comes as the round's second piece: the first is dropped with Action held.
	static void ItemAsNextPiece(Play play, int item) {
		ItemBar.INVENTAR.AddItem(item, true);
		DropBlock first = Piece;
		// Holding space drops the current piece, and the inventory item then comes as the next
		// Piece.
		play.Do("hold space");
		Play.Until(() => Piece != first);
		play.Do("release space");
	}

	static void Remove(Gun g) {
		g.Remove();
		// One step lets the removal take effect before the test goes on.
		Engine.Step();
	}

	[Fact]
	public void PieceFallsMovesTurnsAndLandsAsTerrain() {
		Play play = Grassland();
		int gx = Piece.GetGX();
		int gy = Piece.GetGY();
		// 0.45 seconds is one row of falling.
		play.Do("wait 0.45");
		Assert.Equal(gy - 1, Piece.GetGY());
		// A 0.05 second hold moves the piece exactly one column.
		play.Do("hold left", "wait 0.05", "release left");
		Assert.Equal(gx - 1, Piece.GetGX());
		int[][] shape = Piece.shape;
		play.Do("up");
		// Up turns the piece the same way MathUtils.Rotate2DArray turns an array.
		Assert.Equal(MathUtils.Rotate2DArray(shape), Piece.shape);
		// the ghost shows where it lands: right on the terrain
		Block ghost = GameObject.Find("Ghost").GetComponent<Block>();
		Assert.Equal(Piece.GetGX(), ghost.gx);
		// The ghost sits on the lowest free row: the piece can go down to it but no further.
		Assert.False(BlockField.I.CanMove(0, ghost.gy - Piece.GetGY() - 1));
		Assert.True(BlockField.I.CanMove(0, ghost.gy - Piece.GetGY()));
		shape = Piece.shape;
		DropBlock falling = Piece;
		play.Do("hold space");
		Play.Until(() => Piece != falling);
		play.Do("release space");
		// shape is indexed [x][y] from the ghost's cell. Every filled cell is now user-placed
		// terrain, and every zero cell is not.
		for (int i = 0; i < shape.Length; i++) {
			for (int j = 0; j < shape[i].Length; j++) {
				Block b = BlockField.GetBlockFromCell(ghost.gx + i, ghost.gy + j);
				Assert.Equal(shape[i][j] >= 1, b != null && b.fromUser && b.GetComponent<TerrainBlock>() != null);
			}
		}
		play.Do("wait 0.1");
		// Once space is released, the game records it.
		Assert.True(InputGame.I.actionReleased);
	}

	[Fact]
	public void MovesAndTurnsAreRefusedAtEdgesTerrainAndCharacters() {
		Grassland();
		// One column, four cells tall.
		Piece.shape = new int[][] { new int[] {1,1,1,1} };
		Piece.SetPos(0, 10);
		BlockField.I.MoveLeft();
		BlockField.I.RotateRight();	// lying it would reach over the left edge
		Assert.Equal(0, Piece.GetGX());
		// The refused turn leaves the shape as it was: still one column.
		Assert.Single(Piece.shape);
		// At column 39, a move right is refused.
		Piece.SetPos(39, 10);
		BlockField.I.MoveRight();
		Assert.Equal(39, Piece.GetGX());
		Piece.SetPos(3, 9);	// on the tree's crown
		BlockField.I.MoveDown();
		Assert.Equal(9, Piece.GetGY());
		Piece.SetPos(5, 6);	// right of the crown
		BlockField.I.MoveLeft();
		Assert.Equal(5, Piece.GetGX());
		Piece.SetPos(6, 6);	// left of the player
		BlockField.I.MoveRight();
		Assert.Equal(6, Piece.GetGX());
	}

	[Fact]
	public void LandingOnDesiredPosSucceedsElsewhereFails() {
		Play play = Grassland();
		FlagProbe probe = new GameObject("Observer").AddComponent<FlagProbe>();
		// BlockField reports landings to this object through the FlagBlock messages, judged
		// against desiredPos.
		BlockField.BF.desiredPosObserver = probe.gameObject;
		// 30,10 is not where this piece lands, so the first landing fails.
		BlockField.BF.desiredPos = new Vector2(30, 10);
		int top = Piece.GetGY();
		DropBlock piece = Piece;
		int landing = GameObject.Find("Ghost").GetComponent<Block>().gy;
		play.Do("hold space");
		// Space is released as soon as the piece reaches the ghost's row.
		Play.Until(() => Piece.GetGY() == landing);
		play.Do("release space");
		Play.Until(() => probe.flags.Count == 1);
		Assert.Equal("failed", probe.flags[0]);
		// the piece tries again from the top
		Assert.Same(piece, Piece);
		Assert.Equal(top, Piece.GetGY());
		Block ghost = GameObject.Find("Ghost").GetComponent<Block>();
		// The desired cell is now the ghost's, so the same piece's next landing succeeds.
		BlockField.BF.desiredPos = new Vector2(ghost.gx, ghost.gy);
		play.Do("hold space");
		Play.Until(() => probe.flags.Count == 2);
		play.Do("release space");
		Assert.Equal("success", probe.flags[1]);
		// After a success, desiredPos is reset to Vector2.one.
		Assert.Equal(Vector2.one, BlockField.BF.desiredPos);
	}

	[Fact]
	public void SafeStoresThePieceGivesItBackAndKeepsItForTheNextStart() {
		Play play = Grassland();
		DropBlock first = Piece;
		int tileID = first.tileID;
		int width = first.GetShapeWidth();
		// x stores the falling piece in slot 0 of the safe, and a new piece falls in its place.
		play.Do("x", "wait 1");
		Assert.Equal(tileID, ItemBar.SAFE.safeData[0].tileID);
		Assert.NotNull(Piece);
		Assert.NotSame(first, Piece);
		// The 1 key takes slot 0 back.
		play.Do("1", "wait 1");
		Assert.Null(ItemBar.SAFE.safeData[0]);
		// it comes back as the next piece
		DropBlock second = Piece;
		play.Do("hold space");
		Play.Until(() => Piece != null && Piece != second);
		play.Do("release space");
		Assert.Equal(tileID, Piece.tileID);
		Assert.Equal(width, Piece.GetShapeWidth());
		// Stored once more, the piece survives the restart in slot 0, while slot 1 stays empty.
		play.Do("x", "wait 1");
		GameManager.RestartLevel();
		Assert.Contains("scene GameScene", play.Do("wait 0.1"));
		Assert.True(GameManager.GM.restarted);
		Assert.Equal(tileID, ItemBar.SAFE.safeData[0].tileID);
		Assert.Null(ItemBar.SAFE.safeData[1]);
	}

	[Fact]
	public void SafeIsSavedWhenThePlayerQuits() {
		Play play = Grassland();
		int tileID = Piece.tileID;
		play.Do("x", "wait 1");
		// Escape, up and space choose the quit entry. A new Play on the same SaveDir then reads
		// the safe back from the saved game.
		play.host.Run(new System.IO.StringReader("escape\nup\nspace\n"));	// QUIT
		new Play(false, play.SaveDir);
		Assert.Equal(tileID, SaveGame.SG.GetSafe()[0].tileID);
	}

	[Fact]
	public void TouchOnASafeSlotGivesItsPieceBack() {
		Play play = Grassland();
		play.Do("x", "wait 1");
		ItemBarBlock stored = ItemBar.SAFE.safeData[0];
		// The touch lands on the slot's screen point as the GUI camera projects it. One step
		// handles it, and the touch is then cleared so it is not seen again.
		Input.touches.Add(GameObject.Find("GUICamera 2").camera.WorldToScreenPoint(stored.transform.position));
		Engine.Step();
		Input.touches.Clear();
		Assert.Null(ItemBar.SAFE.safeData[0]);
		// The piece goes back into the inventory.
		Assert.Contains(stored, ItemBar.INVENTAR.data);
	}

	[Fact]
	public void FullSafeRefusesAStore() {
		Play play = Grassland();
		// Each store replaces the falling piece, so the loop waits for a new piece before the next
		// store.
		for (int i = 0; i < ItemBar.MAX_SLOTS; i++) {
			DropBlock piece = Piece;
			play.Do("x");
			Play.Until(() => Piece != null && Piece != piece);
		}
		DropBlock last = Piece;
		play.Do("x", "wait 1");
		// With every slot taken, x leaves the falling piece where it is.
		Assert.Same(last, Piece);
		Assert.DoesNotContain(null, ItemBar.SAFE.safeData);
	}

	[Fact]
	public void AimCycleAndFireCrackTheRockThenTheCrateAboveFalls() {
		Play play = Grassland();
		Remove(Enemy);
		Item.PickItemAt(10, 6).GetComponent<Item>().Remove();
		ToAiming();
		// When aiming starts, P1 is current; right and left switch between the players.
		Assert.Same(P1, GunUtils.I.current);
		play.Do("right");
		Assert.Same(P2, GunUtils.I.current);
		// The crosshair stands half a unit left of the current gun.
		Assert.Equal(P2.transform.position.x - 0.5f, GunUtils.I.crosshair.transform.position.x);
		play.Do("left");
		Assert.Same(P1, GunUtils.I.current);
		int angle = P1.GetAngleID();
		play.Do("hold down", "wait 0.1", "release down");
		// Holding down lowers the angle id.
		Assert.True(P1.GetAngleID() < angle);
		// a flat shot reaches the rock from the side; the arcs come down on the crate on top of it
		AimAt(P1, 11, 6);
		Assert.Equal(new Vector2(10.5f, 6.5f), (Vector2)Aim.I.transform.position);
		// With P2 muted, the first bullet belongs to P1.
		P2.Mute();
		Block rock = BlockField.GetBlockFromCell(11, 6);
		play.Do("space");
		// Firing switches straight to processing bullets.
		Assert.Equal(MODE.MODE_PROCESS_BULLETS, GameSim.I.mode);
		Assert.Same(P1, Bullet.bullets[0].owner);
		Play.Until(() => GameSim.I.mode == MODE.MODE_MOVE_GUNS);
		// power 2 of hp 4: cracked
		Assert.Equal(2, rock.hp);
		Assert.NotNull(rock.damage);
		Play.Until(() => GameSim.I.mode == MODE.MODE_BLOCK_FALL);
		ToAiming();
		AimAt(P1, 11, 6);
		P2.Mute();
		play.Do("space");
		Play.Until(() => GameSim.I.mode == MODE.MODE_MOVE_GUNS);
		// After the second shot, 11,7 is empty and 11,6 holds tile 22: what stood on the rock has
		// come down into its cell.
		Assert.Equal(22, BlockField.GetCell(11, 6).tileID);
		Assert.Equal(BLOCK_TYPE.NONE, BlockField.GetCell(11, 7).type);
	}

	[Fact]
	public void AFlyingBulletHoldsStillWhileTheGameIsPaused() {
		Play play = Grassland();
		Remove(Enemy);
		ToAiming();
		P2.Mute();
		// Escape right after firing pauses the game while the bullet is in flight.
		play.Do("space", "escape");
		Vector3 pos = Bullet.bullets[0].pos;
		play.Do("wait 0.5");
		// After half a second of paused time, the bullet's position is exactly the same.
		Assert.Equal(pos, Bullet.bullets[0].pos);
	}

	[Fact]
	public void AHitOnTheWaterSurfaceLeavesTheWaterBelowIt() {
		Grassland();
		Block surface = BlockField.GetBlockFromCell(19, 3);
		Assert.Equal(73, surface.tileID);
		// The hit changes the cell below the surface block as well, not only the block hit.
		surface.Hit(1, P1);
		Assert.Equal(74, BlockLevel.GetCell(19, 2).tileID);
	}

	[Fact]
	public void TntExplodesItsShapeAndTheFuseBurnsAlong() {
		Play play = Grassland();
		Remove(Enemy);
		// The pieces go to column 30, and with P1 muted P2 is the one that fires.
		ToAiming(30);
		P1.Mute();
		AimAt(P2, 21, 6);
		play.Do("space");
		Play.Until(() => GameSim.I.mode != MODE.MODE_PROCESS_BULLETS);
		// the fuse 21,6 and 20,6, the TNT 19,6 and its diamond of radius 2 around it
		foreach (Vector2 c in new Vector2[] { new Vector2(21, 6), new Vector2(20, 6), new Vector2(19, 6), new Vector2(19, 4), new Vector2(18, 5), new Vector2(20, 5) }) {
			Assert.Equal(BLOCK_TYPE.NONE, BlockField.GetCell((int)c.x, (int)c.y).type);
		}
		// 22,5 lies outside the blast and keeps its block.
		Assert.Equal(BLOCK_TYPE.STANDARD, BlockField.GetCell(22, 5).type);
	}

	[Fact]
	public void ShotItemGoesToTheBarAndUpgradesTheGunItFallsOn() {
		Play play = Grassland();
		Remove(Enemy);
		ToAiming();
		P2.Mute();
		// The shot at the item cell 10,6 collects the item: the cell empties, and item 2 becomes
		// the inventory's first entry.
		AimAt(P1, 10, 6);
		play.Do("space");
		Play.Until(() => GameSim.I.mode == MODE.MODE_MOVE_GUNS);
		Assert.Null(Item.PickItemAt(10, 6));
		Assert.Equal(2, ItemBar.INVENTAR.data[0].tileID);
		Play.Until(() => GameSim.I.mode == MODE.MODE_BLOCK_FALL);
		// In the next round the item comes as the falling piece.
		Assert.True(Piece.isItem);
		Assert.Equal(2, Piece.tileID);
		int power = P1.GetPower();
		DropBlock item = Piece;
		// Dropped on P1's column, the item lands on the gun and raises its power by one.
		Piece.SetPos(P1.GetGX(), Piece.GetGY());
		play.Do("hold space");
		Play.Until(() => Piece != item);
		play.Do("release space");
		Assert.Equal(power + 1, P1.GetPower());
	}

	[Fact]
	public void IncompatibleSignGoesWithTheItemMovedOffTheGun() {
		Play play = Grassland();
		ItemAsNextPiece(play, 2);
		// the ammo item over the enemy, which can't take it; then a fall step and a move off it in one frame
		Piece.SetPos(Enemy.GetGX(), Piece.GetGY());
		BlockField.I.UpdateGhost();
		Assert.NotNull(Enemy.GetComponentInChildren<Incompatible>());
		BlockField.I.MoveDown();
		BlockField.I.MoveLeft();
		play.Do("wait 0.1");
		Assert.Null(Enemy.GetComponentInChildren<Incompatible>());
	}

	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void SpeedItemWalksTheGunItsMovesThenItsTrajectoryShowsAgain(int dir) {
		Play play = Grassland();
		if (dir == -1) {
			// Facing left, the gun walks to lower columns, which matches dir -1.
			P1.TurnLeft();
		}
		// a speed item (5)
		ItemAsNextPiece(play, 5);
		Assert.True(Piece.isItem);
		int gx = P1.GetGX();
		// The speed item is dropped on P1's own column.
		Piece.SetPos(gx, Piece.GetGY());
		ToAiming();
		// the speed item's three moves in a row the way the gun faces, right up over the item at 10,6
		Play.Until(() => GunUtils.I.speedGun == null, 3);
		Assert.Equal(gx + 3 * dir, P1.GetGX());
		Play.Until(() => GameSim.I.mode == MODE.MODE_WAIT && !P1.busy, 3);
		// Once the gun is idle in MODE_WAIT again, at least one trajectory pixel is drawn.
		Assert.Contains(P1.GetComponentInChildren<Trajectory>().pixel, px => px.renderer.enabled);
	}

	[Fact]
	public void EnemyWakesInRangeAimsFiresAndIsLostWhenItsSupportIsShot() {
		Play play = Grassland();
		Gun enemy = Enemy;
		// The enemy starts inactive.
		Assert.False(enemy.active);
		int angle = enemy.GetAngleID();
		ToAiming();
		// Wait until the enemy is awake, its shot is no longer locked, and BlockField has nothing
		// left to wait for; by then the enemy has turned.
		Play.Until(() => enemy.active && !enemy.lockShotMode && BlockField.I.objectsToWait.Count == 0, 5);
		Assert.NotEqual(angle, enemy.GetAngleID());
		// Its trajectory ends between P1's and P2's columns.
		Assert.InRange(enemy.DrawTrajectory().x, P1.GetGX(), P2.GetGX());
		P1.Mute();
		// P2 shoots the enemy's support at 18,5. The enemy still fires its own bullet before it is
		// removed.
		AimAt(P2, 18, 5);
		play.Do("space");
		Play.Until(() => Bullet.bullets.Count > 0 && Bullet.bullets[0].owner == enemy);
		Play.Until(() => GameSim.I.mode == MODE.MODE_MOVE_GUNS);
		Assert.DoesNotContain(enemy, GunUtils.I.guns);
	}

	[Fact]
	public void EnemyDestroyedWhileWakingStartsNothingMore() {
		Play play = Grassland();
		Gun enemy = Enemy;
		ToAiming();
		Play.Until(() => enemy.active);
		Remove(enemy);
		// Removing the enemy while it wakes must not log a failed start during the next three
		// seconds.
		Assert.DoesNotContain("couldn't be started", play.Do("wait 3"));
	}

	[Fact]
	public void EnemyTurnsItsAimToTheClosestPlayerEachRound() {
		Play play = Grassland();
		Gun enemy = Enemy;
		ToAiming();
		Play.Until(() => enemy.active && !enemy.lockShotMode && BlockField.I.objectsToWait.Count == 0, 5);
		// with Player2 gone, the next round's aim turns from its spot to Player's
		Remove(P2);
		play.Do("space");
		Play.Until(() => GameSim.I.mode == MODE.MODE_NEXTROUND);
		Play.Until(() => BlockField.I.objectsToWait.Count == 0, 5);
		// With only P1 left, the enemy's trajectory ends on P1's column.
		Assert.Equal(P1.GetGX(), enemy.DrawTrajectory().x);
	}

	[Fact]
	public void ShootingTheGoalEndsTheLevel() {
		Play play = Grassland();
		Remove(Enemy);
		ToAiming(30);
		P1.Mute();
		AimAt(P2, 23, 6);
		// P2's shot at 23,6 reaches the goal, and the world map loads within four seconds.
		Assert.Contains("scene WorldmapScene", play.Do("space", "wait 4"));
	}

	[Fact]
	public void LosingThePlayersRestartsTheLevel() {
		Play play = Grassland();
		foreach (Gun g in new Gun[] { P1, P2 }) {
			// Each player takes two hits of 9 from the enemy.
			g.Hit(9, Enemy);
			g.Hit(9, Enemy);
		}
		Input.SetKey("space", true);
		Assert.Contains("scene GameScene", play.Do("wait 3"));
		Assert.True(GameManager.GM.restarted);
	}

	[Fact]
	public void ANewPieceThatCannotFallLosesTheRound() {
		Grassland();
		GameSim sim = GameSim.I;
		// The falling piece is removed and the spawn area is blocked, so the next piece cannot
		// fall.
		BlockField.I.RemoveDropBlock();
		// top is the highest row. Rows top-4 to top-1 across the four columns from the centre are
		// filled, a 4 by 4 square just below it.
		int top = BlockField.GetGridY() + BlockField.GetGridHeight() - 1;
		for (int x = BlockField.I.GetCenterPos(); x < BlockField.I.GetCenterPos() + 4; x++) {
			for (int y = top - 4; y < top; y++) {
				BlockField.I.CreateBlockInGrid(BLOCK_TYPE.STANDARD, 1, x, y);
			}
		}
		AudioClip gameOver = SoundManager.SM.GetSoundClip(SOUND_ID.GameOver);
		// The game-over sound must start playing within the limit; the level then restarts with a
		// new GameSim.
		Play.Until(() => System.Array.Exists(SoundManager.SM.GetComponents<AudioSource>(), s => s.clip == gameOver && s.isPlaying), 1);
		Assert.True(GameManager.GM.restarted);
		Assert.NotSame(sim, GameSim.I);
	}

	[Fact]
	public void OpposingCharactersClash() {
		Grassland();
		Remove(P2);
		Gun enemy = Enemy;
		// HP 4 against 3: the player keeps 4 - 3 = 1, and the enemy, taking 4 with only 3, is
		// removed.
		P1.SetHP(4);
		enemy.SetHP(3);
		enemy.b.SetPos(7, 8);
		enemy.b.AdaptOldPos();
		ToAiming();
		// each took the other's hp from before the clash as damage: the enemy is gone, the player hurt
		Assert.DoesNotContain(enemy, GunUtils.I.guns);
		Assert.Equal(1, P1.GetHP());
	}

	[Fact]
	public void HarmlessCharacterNeitherHitsNorIsHitInAClash() {
		Grassland();
		Remove(P2);
		Gun enemy = Enemy;
		// With isHarmless set, both HPs stay as they were and the enemy stays in the guns list.
		enemy.isHarmless = true;
		int hp = P1.GetHP();
		enemy.b.SetPos(7, 8);
		enemy.b.AdaptOldPos();
		ToAiming();
		Assert.Contains(enemy, GunUtils.I.guns);
		Assert.Equal(hp, P1.GetHP());
	}

	[Fact]
	public void ModesOfARoundInOrder() {
		Play play = Play.InLevel(MAP_ID.GRASSLAND, 0.1f);
		// The probe is added before the first round, so it hears round 1.
		ModeProbe probe = BlockLevel.BL.gameObject.AddComponent<ModeProbe>();
		Play.Until(() => GameSim.I.mode == MODE.MODE_BLOCK_FALL);
		ToAiming();
		play.Do("space");
		Play.Until(() => GameSim.I.mode == MODE.MODE_BLOCK_FALL);
		// Each round sets and drops two pieces, each followed by pillowing, before MODE_WAIT. The
		// bullets are followed by pillowing and gun moves, and then the next round begins.
		Assert.Equal(new string[] { "round 1", "MODE_NEXTROUND", "MODE_SET_BLOCKS", "MODE_BLOCK_FALL", "MODE_PROCESS_PILLOWING",
			"MODE_SET_BLOCKS", "MODE_BLOCK_FALL", "MODE_PROCESS_PILLOWING", "MODE_WAIT", "MODE_PROCESS_BULLETS",
			"MODE_PROCESS_PILLOWING", "MODE_MOVE_GUNS", "round 2", "MODE_NEXTROUND", "MODE_SET_BLOCKS", "MODE_BLOCK_FALL" }, probe.heard);
	}

	[Fact]
	public void SecureInsertionWaitsForAction() {
		Play play = Grassland();
		// With secure insertion, a piece that reaches its spot waits for Action instead of being
		// placed.
		BlockField.I.useSecureInsertion = true;
		DropBlock piece = Piece;
		play.Do("hold space");
		Play.Until(() => BlockField.I.waitingForSecureInsertion);
		// Releasing and waiting a second leaves the same piece in place; a fresh press of space
		// places it within the limit.
		play.Do("release space", "wait 1");
		Assert.Same(piece, Piece);
		play.Do("space");
		Play.Until(() => Piece != piece, 1);
	}
}
