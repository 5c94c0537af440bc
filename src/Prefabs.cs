/*
 * Turns a Resources path into a newly built GameObject tree, or gives null for an unknown path.
 * Build only picks the builder. Simple objects come from Sprite, which always adds a MeshRenderer
 * and a Spritemap before the requested components, or from Child, which makes a bare transform
 * node. Characters start from Character and then hang their body parts under its Main child,
 * looked up by name, so Character must run before them. Every call builds new objects, so two
 * results never share anything.
 */
using UnityEngine;

/// <summary>
/// Builds the prefab of a Resources path (Engine.PrefabBuilder); null when there is none.
/// </summary>
public static class Prefabs {
	
	public static GameObject Build(string path) {
		// Paths match exactly and case-sensitively. The Chars/ prefix only selects the case, so
		// Chars/Owl builds an object named Owl.
		switch (path) {
			// Terrain and its decoration
			case "Block": return Block();
			case "TemplateBlock": return Sprite("TemplateBlock", null);
			case "BlockDeco": return Sprite("BlockDeco", null, typeof(BlockDeco));
			case "BlockTop": return Sprite("BlockTop", null, typeof(BlockTop));
			case "BlockBottom": return Sprite("BlockBottom", null, typeof(BlockBottom));
			case "BlockTreeDeco": return Sprite("BlockTreeDeco", null, typeof(BlockTreeDeco));
			case "Damage": return Sprite("Damage", null, typeof(MeshFilter), typeof(Damage));
			// Unlike the Sprite cases, this object gets no Spritemap and no MeshFilter: only the
			// renderer and the two block components.
			case "DropBlock": return new GameObject("DropBlock", typeof(MeshRenderer), typeof(Block), typeof(DropBlock));
			case "TerrainParticle": return new GameObject("TerrainParticle", typeof(ParticleSystem));
			case "GunHitParticle": return new GameObject("GunHitParticle", typeof(ParticleSystem));
			// Backstage
			case "Cloud": return Sprite("Cloud", null, typeof(MeshFilter), typeof(Cloud));
			case "Chars/Sun": return Sun();
			case "BackgroundIsland": return Sprite("BackgroundIsland", null, typeof(MeshFilter), typeof(BackgroundIsland));
			case "Chars/Owl": return Sprite("Owl", null, typeof(Owl));
			case "Chars/Bird": return Sprite("Bird", null, typeof(Bird));
			// Characters
			case "Chars/Gun": return Gunchar();
			case "Chars/Gundian": return Gundian();
			case "Chars/Drone": return Drone();
			case "Chars/Wutzi": return Wutzi();
			case "Chars/CleanBot": return CleanBot();
			case "Chars/BoardComputer": return BoardComputer();
			case "Manual": return Sprite("Manual", null, typeof(Manual));
			case "GunDeco": return Sprite("GunDeco", null, typeof(GunDeco));
			case "Incompatible": return Sprite("Incompatible", null, typeof(Incompatible));
			case "SweatParticle": return new GameObject("SweatParticle", typeof(ParticleSystem));
			case "MuzzleFlash": return new GameObject("MuzzleFlash", typeof(ParticleSystem));
			// Aiming and shooting
			case "Crosshair": return Sprite("Crosshair", null, typeof(Crosshair));
			case "Trajectory": return new GameObject("Trajectory", typeof(Trajectory));
			case "TrajectoryParticle": return new GameObject("TrajectoryParticle", typeof(MeshFilter), typeof(MeshRenderer));
			case "Bullet": return Bullet();
			// Item bars
			case "ItemBarBlock": return Sprite("ItemBarBlock", null, typeof(ItemBarBlock));
			case "MiniBlock": return Sprite("MiniBlock", null, typeof(MeshFilter));
			case "ItemFade": return Sprite("ItemFade", null, typeof(MeshFilter), typeof(ItemFade));
			// Any other path, a misspelled one included, gives null, which the caller has to
			// check.
			default:
				return null;
		}
	}
	
	/// <summary>
	/// A shown sprite: its renderer and Spritemap, then the given components, at the origin of
	/// parent (null for a root).
	/// </summary>
	public static GameObject Sprite(string name, Transform parent, params System.Type[] components) {
		// Component order is fixed: MeshRenderer and Spritemap first, then the extra components in
		// the order given.
		GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(Spritemap));
		foreach (System.Type t in components) {
			go.AddComponent(t);
		}
		// With no parent the object stays a root at the world origin, where a new GameObject
		// starts. Setting transform.parent keeps the world position, so localPosition is reset
		// afterwards to put the sprite on the parent's origin.
		if (parent != null) {
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}
	
	/// <summary>
	/// A grouping node with no renderer, used where only its children are drawn. Unlike Sprite, it
	/// sets parent without a null check.
	/// </summary>
	static GameObject Child(string name, Transform parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}
	
	/// <summary>
	/// A terrain block; Block.Colorize tints its mesh.
	/// </summary>
	static GameObject Block() {
		return Sprite("Block", null, typeof(MeshFilter), typeof(Block), typeof(TerrainBlock));
	}
	
	static GameObject Sun() {
		GameObject sun = new GameObject("Sun", typeof(Sun));
		Sprite("Body", sun.transform);
		Sprite("Eyes", sun.transform);
		return sun;
	}
	
	static GameObject Bullet() {
		GameObject bullet = Sprite("Bullet", null, typeof(Bullet));
		Child("Trail", bullet.transform).AddComponent<ParticleSystem>();
		return bullet;
	}
	
	/// <summary>
	/// What every character has: Block, Gun and its type component, a child Main with the Armor and
	/// Ammo sprites. A sprite Main when the body is drawn on it.
	/// </summary>
	static GameObject Character(string name, System.Type type, bool spriteMain) {
		// Block and Gun are added before the type component. With spriteMain false, Main is only a
		// node and the caller adds the visible body under it. Armor and Ammo are created first, so
		// they come before any body part among Main's children.
		GameObject go = new GameObject(name, typeof(Block), typeof(Gun), type);
		GameObject main = spriteMain ? Sprite("Main", go.transform) : Child("Main", go.transform);
		Sprite("Armor", main.transform);
		Sprite("Ammo", main.transform);
		return go;
	}
	
	static GameObject Gunchar() {
		GameObject go = Character("Gun", typeof(Gunchar), false);
		// FindChild returns the direct child named Main that Character has just created.
		Transform main = go.transform.FindChild("Main");
		GameObject body = Sprite("Body", main);
		// Eyes hang under Body rather than Main, so they follow the body's transform.
		Sprite("Eyes", body.transform);
		Sprite("ShoesFront", main);
		Sprite("ShoesBack", main);
		return go;
	}
	
	static GameObject Gundian() {
		GameObject go = Character("Gundian", typeof(Gundian), true);
		Transform main = go.transform.FindChild("Main");
		Sprite("Deco", main);
		GameObject head = Sprite("Head", main);
		Sprite("Eyes", head.transform);
		Sprite("Mouth", head.transform);
		Sprite("DecoHead", head.transform);
		return go;
	}
	
	static GameObject Drone() {
		return Character("Drone", typeof(Drone), true);
	}
	
	static GameObject Wutzi() {
		GameObject go = Character("Wutzi", typeof(Wutzi), false);
		Sprite("Body", go.transform.FindChild("Main"));
		return go;
	}
	
	static GameObject CleanBot() {
		GameObject go = Character("CleanBot", typeof(CleanBot), false);
		Transform main = go.transform.FindChild("Main");
		Sprite("Body", main);
		// Head is a plain node that only groups Neck and Face; Eyes sit under Face.
		GameObject head = Child("Head", main);
		Sprite("Neck", head.transform);
		GameObject face = Sprite("Face", head.transform);
		Sprite("Eyes", face.transform);
		return go;
	}
	
	/// <summary>
	/// The computer's face parts, and its mobile unit with head, lines and three drones.
	/// </summary>
	static GameObject BoardComputer() {
		GameObject go = new GameObject("BoardComputer", typeof(BoardComputer));
		Sprite("Face", go.transform);
		Sprite("Mouth", go.transform);
		Sprite("Eyes", go.transform);
		Sprite("Sunglasses", go.transform);
		GameObject unit = Child("MobileUnit", go.transform);
		Sprite("Head", unit.transform);
		Sprite("Lines", unit.transform);
		// i runs from 1 to 3, giving Drone1, Drone2 and Drone3. Each is a sprite with the Drone
		// component but without the Block and Gun that Character gives Chars/Drone.
		for (int i=1; i<=3; i++) {
			Sprite("Drone" + i, unit.transform, typeof(Drone));
		}
		return go;
	}
}
