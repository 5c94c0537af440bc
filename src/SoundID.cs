/*
 * Lists resource names for music and sound clips, most sounds with a matching _vol value.
 * SoundManager prefixes a name with Audio/Music/ or Audio/Sound/ and loads it through
 * Resources.Load, and callers pass a name together with its _vol, as Block does with Block and
 * Block_vol. The fields are static and mutable.
 */
using UnityEngine;

/// <summary>
/// These names are loaded from Audio/Music/ by PlayMusic and FadeInMusic and are always played
/// looping.
/// </summary>
public struct MUSIC_ID {
	public static string Worldmap = "Main_Menu";
	/// <summary>
	/// SPACESHIP and NIGHT name the same clip, so both use one track.
	/// </summary>
	public static string SPACESHIP = "Night";
	
	public static string DAY = "Day";
	public static string SUNSET="Sunset";
	public static string NIGHT="Night";
	public static string LAVA="Lava";
	public static string BOSS="203338__sounduser01__military-march-intro2";
	
	
}
public struct SOUND_ID {
	public static string Wind = "17727__sounduser02__elements-wind-01-outdoor-windy-ambience";
	/// <summary>
	/// A _vol value is set on the channel by PlaySound(id, volume) after the clip starts, replacing
	/// PlayClip's default of volumeSound for one-shots or volumeMusic for loops.
	/// </summary>
	public static float Wind_vol = 0.5f;
	
	public static string Birds = "181132__sounduser03__bird-chirps";
	public static float Birds_vol = 1f;
	
	/// <summary>
	/// DarkForest has no _vol entry, so unless the caller supplies a volume it plays at PlayClip's
	/// default.
	/// </summary>
	public static string DarkForest = "70100__sounduser04__eerie-forest";
	public static string SpaceshipIntro = "63409__sounduser05__spaceflight";
	public static float SpaceshipIntro_vol = 1.3f;
	public static string Block = "49964__sounduser06__studs-moln-v2";
	public static float Block_vol = 1f;
	public static string GunStep = "gunstep";
	public static float GunStep_vol = 0.6f;
	
	public static string WaterSplash = "158481__sounduser07__03337-puddle-splashing";
	public static float WaterSplash_vol = 1f;
	
	public static string Shot = "143611__sounduser08__weapons-synth-blast-01";
	public static float Shot_vol = 0.6f;
	public static string Hit = "51467__sounduser09__missile-explosion";
	public static float Hit_vol = 0.5f;
	/// <summary>
	/// Names without a numeric prefix load clips by exactly that name from Audio/Sound/.
	/// </summary>
	public static string Explosion = "explosion_01";
	public static float Explosion_vol = 0.5f;
	public static string Collect = "item_collect";
	public static float Collect_vol = 1f;
	public static string Upgrade = "126422__sounduser10__level-up";
	public static float Upgrade_vol = 1f;
	
	public static string ChangeAngle = "changeAngle";
	public static float ChangeAngle_vol = 1f;
	public static string Rotate = "swoosh";
	public static float Rotate_vol = 0.5f;
	public static string RotateBack = "swoosh_back";
	public static float RotateBack_vol = 0.5f;
	public static string Alert = "204426__sounduser11__alarm-1";
	public static float Alert_vol = 0.2f;
	public static string Blop = "161628__sounduser12__blop";
	public static float Blop_vol = 0.5f;
	public static string Bing = "91926__sounduser05__ding";
	public static float Bing_vol = 1f;
	public static string Reveal = "119457__sounduser13__revealed";
	public static float Reveal_vol = 1f;
	
	
	public static string GameOver = "133283__sounduser14__game-over";
	public static float GameOver_vol = 1f;
	public static string Win = "113989__sounduser15__gewonnen";
	public static float Win_vol = 1f;
	public static string Landing = "103297__sounduser16__like-a-jet-aircraft-landing";
	public static float Landing_vol = 1f;
	public static string ShipCrash = "59263__sounduser17__crash-glass";
	public static float ShipCrash_vol = 1f;
	
	public static string DamagedEngine = "19107__sounduser18__engine-damaged";
	/// <summary>
	/// When a low-volume clip like this is started as a loop, PlayClip first sets volumeMusic, and
	/// the lower value applies only if passed to the volume overload.
	/// </summary>
	public static float DamagedEngine_vol = 0.2f;
	
	public static string Snoring = "108517__sounduser19__big-snore";
	public static float Snoring_vol = 1f;
	
	
	/*sheep sounds*/
	public static string WutziBasic = "233158__sounduser20__pig-snort-9-96khz";
	public static float WutziBasic_vol = 0.5f;
	public static string WutziComplain = "233170__sounduser20__pig-grunt-2-96khz";
	public static float WutziComplain_vol = 0.5f;
	public static string WutziMunching = "127990__sounduser21__grunting-and-munching-pigs";
	public static float WutziMunching_vol = 0.5f;
	
	/*annoying drones*/
	public static string DroneStart = "Drone_start";
	public static float DroneStart_vol = 0.6f;
	public static string DroneFlying = "Drone_flying";
	/// <summary>
	/// Like other looping sounds, the drone loop can only be faded or stopped by name, since
	/// SoundManager finds channels by clip.
	/// </summary>
	public static float DroneFlying_vol = 0.2f;
	public static string DroneKiss = "63097__sounduser07__00551-kiss-short-3";
	public static float DroneKiss_vol = 1f;
	public static string DroneSfx1 = "162374__sounduser22__activate-1";
	public static float DroneSfx1_vol = 0.4f;
	public static string DroneEatChips = "eatchips";
	public static float DroneEatChips_vol = 0.3f;
	public static string DroneCharging = "175391__sounduser23__energy-weapon-charge-001";
	public static float DroneCharging_vol = 1f;
	public static string DroneTongue = "124738__sounduser07__03311-cartoon-mocking-tongue";
	public static float DroneTongue_vol = 1f;
	
	public static string BirdFlyAway = "241032__sounduser24__bird-flying-away";
	public static float BirdFlyAway_vol = 0.6f;
	/// <summary>
	/// BirdAfraid names a separate shorter clip, so GetSource, which matches channels by clip, can
	/// fade it apart from BirdFlyAway.
	/// </summary>
	public static string BirdAfraid = "241032__sounduser24__bird-flying-away_short";
	public static float BirdAfraid_vol = 0.2f;
	
	public static string PushUp = "";
	public static float PushUp_vol = 1f;
	
}
