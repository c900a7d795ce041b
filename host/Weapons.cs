// Chuck's weapons and tools: the shotgun with its bullet pools, the hammer, the wrench, the grenade thrower, the
// turret deployer and the cleaning tools, each in a tool state of Chuck's machine; the models, effects and
// settings of the store's weapon items, and the bullet, grenade and mount prefabs TypesToPrefabs hands out by
// type; the goo a zombie leaves on the floor where it falls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Hands Chuck's object to Arms.Chuck, which adds his clips, every tool state and the
		/// helpers that live with him.
		/// </summary>
		static partial void ArmChuck(GameObject chuck)
		{
			Arms.Chuck(chuck);
		}

		/// <summary>
		/// Puts "walk" into the shared AnimationTypes walk list, then registers a builder with
		/// Engine.Asset that fills the store's weapon items and the TypesToPrefabs tables; the
		/// builder gives back the root it was handed.
		/// </summary>
		static partial void WeaponServices(GameObject root)
		{
			// the brain toy's walk
			var types = root.GetComponent<AnimationTypes>();
			// The Contains check adds "walk" only when it is missing, so building these services
			// more than once leaves a single entry; the name matches the looping clip on the brain
			// toy's model.
			if (!types.walk.Contains("walk"))
				types.walk.Add("walk");
			// Items runs inside the lambda passed to Engine.Asset, not directly here, so the
			// tables are filled by that callback.
			Engine.Asset(() =>
			{
				Arms.Items(root.GetComponent<TypesToPrefabs>());
				return root;
			});
		}

		/// <summary>
		/// Builders for Chuck's tools and for the item and prefab data; each helper makes fresh
		/// GameObjects, and Model, Effect and Sound make the blank pieces the rest is built from.
		/// </summary>
		static class Arms
		{
			// Chuck's clips: name, length in seconds, frame the hit lands (30 frames a second).
			static readonly object[][] ChuckClips =
			{
				new object[] { "shoot", 0.5f, 3 },
				new object[] { "hammer", 0.5f, 9 },
				new object[] { "wrench", 0.5f, 9 },
				new object[] { "throw", 0.6f, 12 },
				new object[] { "mop", 0.5f, 9 },
			};

			/// <summary>
			/// Order matters: the clips are added first because Tool looks its clip up by name, and
			/// the canEnterFrom pass runs only after every tool child exists, so helpers added
			/// after it are never counted as tools.
			/// </summary>
			public static void Chuck(GameObject chuck)
			{
				chuck.AddComponent<AnimationEvents>();
				var model = chuck.transform.Find("Chuck Model").gameObject;
				var animation = model.GetComponent<Animation>();
				var timings = model.GetComponent<AnimationTimings>();
				// Each row becomes a clip under its own name plus a timing for its hit frame;
				// "throw" lasts 0.6 s and hits on frame 12, 0.4 s in at 30 frames a second. The
				// casts unbox, so a length written as an int or double instead of a float would
				// throw.
				foreach (var c in ChuckClips)
				{
					animation.AddClip(new AnimationClip { name = (string)c[0], length = (float)c[1] }, (string)c[0]);
					timings.timings.Add(new AnimationTiming { name = (string)c[0], frame = (int)c[2] });
				}
				var hat = chuck.AddComponent<CannonHatSpot>();
				// The hat spot is 1.6 units above the model, the same height as the grenade spawn.
				hat.spot = Child(model, "CannonHatSpot", new Vector3(0, 1.6f, 0)).transform;

				var move = chuck.transform.Find("Move").GetComponent<StateMachineState>();
				// This ActiveOnState sits on the Move state and is passed to the shotgun as its
				// move_state_activator.
				var moveShows = move.gameObject.AddComponent<ActiveOnState>();

				// The shotgun: shoots the zombie tapped, from the main pool or, once loaded, the special one.
				var shotgun = Tool(chuck, animation, "Shotgun", "shoot");
				var gun = shotgun.gameObject.AddComponent<Shotgun>();
				Set(gun, "move_state", move);
				Set(gun, "move_state_activator", moveShows);
				// The mask holds one bit per layer, so a Wall layer numbered 8 gives 1 << 8 = 256.
				gun.wall_layer = 1 << LayerMask.NameToLayer("Wall");
				// Both pools are children of the shotgun at its origin; the main one and the
				// special one are separate objects.
				gun.mainPool = Child(shotgun.gameObject, "Main Pool", Vector3.zero, typeof(BulletPool)).GetComponent<BulletPool>();
				gun.altPool = Child(shotgun.gameObject, "Special Pool", Vector3.zero, typeof(BulletPool)).GetComponent<BulletPool>();

				// The hammer model holder sits at the tool's origin; the hit sound is 0.2 s and
				// the finish sound 0.5 s.
				var hammer = Tool(chuck, animation, "Hammer", "hammer").gameObject.AddComponent<Hammer>();
				hammer.hammer_model = Model("Hammer Model", hammer.gameObject, Vector3.zero).transform;
				hammer.hitSound = Sound("hammer_hit", 0.2f);
				hammer.finishSound = Sound("hammer_finish", 0.5f);

				var wrench = Tool(chuck, animation, "Wrench", "wrench").gameObject.AddComponent<Wrench>();
				wrench.wrench_model = Model("Wrench Model", wrench.gameObject, Vector3.zero).transform;
				wrench.hitSound = Sound("wrench_hit", 0.2f);

				// The grenade tool is bound to the button named "Grenade" and spawns 0.3 right,
				// 1.6 up and 0.3 forward of the model.
				var grenades = Tool(chuck, animation, "Grenades", "throw").gameObject.AddComponent<GrenadeCommander>();
				Set(grenades, "buttonName", "Grenade");
				Set(grenades, "grenadeSpawn", Child(model, "Grenade Spawn", new Vector3(0.3f, 1.6f, 0.3f)).transform);

				// The cleaning tools: a machine of their own in Chuck's, holding the one the loadout picks.
				var cleaning = Child(chuck, "Cleaning", Vector3.zero, typeof(StateMachine), typeof(CleaningToolController));
				// Mop and vacuum are built by the same helper and both play Chuck's "mop" clip;
				// the iZoombot state gets no clip.
				var controller = cleaning.GetComponent<CleaningToolController>();
				controller.mopBehaviour = Mop(cleaning, animation, "Mop", move);
				controller.vacuumBehaviour = Mop(cleaning, animation, "Vacuum", move);
				controller.zoombotControllerBehaviour = Child(cleaning, "iZoombot", Vector3.zero, typeof(StateMachineState), typeof(iZoombotController)).GetComponent<iZoombotController>();

				// The turret deployer is a plain child of Chuck with place and pickup sounds of
				// 0.3 s each.
				var deployer = Child(chuck, "Turret", Vector3.zero, typeof(MachineGunDeployer)).GetComponent<MachineGunDeployer>();
				deployer.placeSound = Sound("turret_place", 0.3f);
				deployer.pickupSound = Sound("turret_pickup", 0.3f);

				// Every tool is entered from walking or from another tool, and goes back to walking.
				var tools = new List<StateMachineState> { move };
				// Only Chuck's direct children are checked, so the mop and vacuum states under
				// Cleaning are grandchildren and are not in this list.
				foreach (Transform t in chuck.transform)
					if (t.GetComponent<StateMachineState>() && t != move.transform) tools.Add(t.GetComponent<StateMachineState>());
				// Each state may be entered from every other listed state; with Move and the four
				// tools built above as the only ones, each gets the other four.
				foreach (var tool in tools)
					tool.canEnterFrom = tools.FindAll(s => s != tool).ToArray();

				// Helpers of the night that live as long as Chuck does: the target marks and the debuffs.
				var marks = Child(chuck, "Gun Targets", Vector3.zero, typeof(GunTargetPool)).GetComponent<GunTargetPool>();
				// The mark object is left unparented and handed to the pool as its gunTarget
				// template.
				var mark = new GameObject("Gun Target", typeof(GunTarget));
				Model("Target Mark", mark, Vector3.zero);
				marks.gunTarget = mark.GetComponent<GunTarget>();
				// The debuffer is its own child of Chuck, filled by Debuffer.
				Debuffer(Child(chuck, "Zombie Debuffer", Vector3.zero, typeof(ZombieDebuffer)).GetComponent<ZombieDebuffer>());
			}

			/// <summary>A tool: a state of Chuck's machine swinging one of his clips.</summary>
			static WeaponAnimation Tool(GameObject parent, Animation animation, string name, string clip)
			{
				// A tool is a child holding both a StateMachineState and a WeaponAnimation, with
				// one ClipInfo taken from Chuck's Animation; animation[clip] needs that clip added
				// beforehand.
				var tool = Child(parent, name, Vector3.zero, typeof(StateMachineState), typeof(WeaponAnimation)).GetComponent<WeaponAnimation>();
				tool.attackType = AttackType.DontInit;
				tool.clips = new List<WeaponAnimation.ClipInfo> { new WeaponAnimation.ClipInfo(animation[clip].clip, 0) };
				return tool;
			}

			static Mop Mop(GameObject cleaning, Animation animation, string name, StateMachineState move)
			{
				// global::Mop names the component type, because inside Arms the plain name Mop
				// refers to this method.
				var tool = Tool(cleaning, animation, name, "mop").gameObject;
				tool.AddComponent<ActiveOnState>();
				var mop = tool.AddComponent<global::Mop>();
				Set(mop, "move_state", move);
				return mop;
			}

			static void Debuffer(ZombieDebuffer debuffer)
			{
				// The frost cube template carries a 0.5 s "freeze" clip and an ice model one unit
				// up; it is not parented.
				var cube = new GameObject("Frost Cube");
				var melt = cube.AddComponent<Animation>();
				melt.clip = new AnimationClip { name = "freeze", length = 0.5f };
				Model("Ice", cube, new Vector3(0, 1, 0));
				debuffer.frostCube = cube.transform;
				debuffer.meltEffect = Effect("Melt").transform;
				debuffer.medusaReleaseEffect = Effect("Stone Dust").transform;
				// Both shaders are looked up by name through Shader.Find.
				debuffer.frostBlue = Shader.Find("FrostBlue");
				debuffer.medusaShader = Shader.Find("Stone");
			}

			/// <summary>Fills the weapon side of the store's items and TypesToPrefabs. Bullet damage is ten per
			/// point of power, range two units over the item's range; grenades hurt twenty per point.</summary>
			public static void Items(TypesToPrefabs prefabs)
			{
				// Scenes.Items is qualified because inside Arms the bare name Items means this
				// method; each item goes to the Load overload for its kind, and items of other
				// kinds are left as they are.
				foreach (var item in Scenes.Items.Values)
				{
					if (item is XoobisBullet bullet) Load(bullet);
					else if (item is XoobisGrenade grenade) Load(grenade);
					else if (item is XoobisTurret turret) Load(turret);
					else if (item is XoobisCleaningTool tool) Load(tool);
				}

				// One spark effect is shared by the Shock Shell bullet and the lightning grenade.
				var shock = Effect("Shock Spark").transform;
				// The enum values index the tables directly, so each table must already have a
				// slot for every type used here.
				prefabs.bullets[(int)BulletType.Reg_Basic] = Bullet<RegularBullet>("Buckshot");
				prefabs.bullets[(int)BulletType.Reg_Piercing] = Bullet<RegularBullet>("Piercing Slug");
				// Of the regular bullets only the Piercing Slug is set to pierce.
				prefabs.bullets[(int)BulletType.Reg_Piercing].GetComponent<Bullet>().piercing = true;
				prefabs.bullets[(int)BulletType.Reg_Shock] = Bullet<ShockBullet>("Shock Shell");
				prefabs.bullets[(int)BulletType.Reg_Shock].GetComponent<Bullet>().spreadEffect = shock;
				// The bouncer goes through what it hits (its own bounce retires it).
				prefabs.bullets[(int)BulletType.Alt_Bouncer] = Bullet<Bouncer>("Bouncer");
				// With piercing on and a spread radius of 4, the bouncer keeps going through what
				// it hits.
				prefabs.bullets[(int)BulletType.Alt_Bouncer].GetComponent<Bullet>().piercing = true;
				prefabs.bullets[(int)BulletType.Alt_Bouncer].GetComponent<Bullet>().spreadRadius = 4;
				prefabs.bullets[(int)BulletType.Alt_Slowmo] = Bullet<Slowmo>("Slowmo");
				prefabs.bullets[(int)BulletType.Alt_Aggro] = Bullet<Aggro>("Aggro");
				prefabs.bullets[(int)BulletType.Alt_Medusa] = Bullet<Medusa>("Medusa");
				prefabs.bullets[(int)BulletType.Alt_Frost] = Bullet<Frost>("Frost");
				prefabs.bullets[(int)BulletType.Alt_FleshEater] = Bullet<FleshEater>("Flesh Eater");

				// Grenade slots are filled the same way, by casting each GrenadeType to an index.
				prefabs.grenades[(int)GrenadeType.Gnawer] = Grenade<Gnawer>("Gnawer");
				prefabs.grenades[(int)GrenadeType.UFO] = Grenade<UFO>("UFO");
				prefabs.grenades[(int)GrenadeType.ToyBrain] = BrainToy();
				prefabs.grenades[(int)GrenadeType.BabyDeathWorm] = Grenade<BabyDeathWorm>("Baby Death Worm");
				prefabs.grenades[(int)GrenadeType.KillerGrass] = Grenade<KillerGrass>("Killer Grass");
				prefabs.grenades[(int)GrenadeType.WaspGrenade] = Grenade<WaspGrenade>("Wasp Nest");
				// The lightning grenade is set through its component, then its GameObject goes
				// into the table.
				var lightning = Grenade<LightningGrenade>("Lightning").GetComponent<LightningGrenade>();
				lightning.spreadEffect = Effect("Lightning Bolt").transform;
				lightning.shockEffect = shock;
				lightning.spreadRadius = 5;
				lightning.spreadSpeed = 8;
				prefabs.grenades[(int)GrenadeType.LightningGrenade] = lightning.gameObject;

				// The machine gun fires 5 rounds of damage 10, range 7, speed 15 per shot; the
				// spud cannon fires one potato of damage 40, range 8, speed 9 and size 0.2.
				prefabs.mounts[(int)MountType.MachineGun] = Gun("Machine Gun", Bullet<RegularBullet>("Turret Bullet"), new BulletData { damage = 10, range = 7, speed = 15 }, 5);
				prefabs.mounts[(int)MountType.SpudCannon] = Gun("Spud Cannon", Bullet<RegularBullet>("Potato"), new BulletData { damage = 40, range = 8, speed = 9, size = 0.2f }, 1);
				prefabs.mounts[(int)MountType.LucyZombietrap] = KillerPlant();
				prefabs.mounts[(int)MountType.SurpriseBox] = SurpriseBox();
				prefabs.mounts[(int)MountType.RudeAwakening] = RudeAwakening();
				prefabs.mounts[(int)MountType.PlungerBomb] = PlungerBomb();
				prefabs.mounts[(int)MountType.CannonHat] = CannonHat();
			}

			/// <summary>
			/// Derives bullet stats from the item: power 3 and range 4 give damage 30 and range 6.
			/// Ammo items and the Piercing Slug fire one base plus one random bullet per shot; the
			/// rest keep their gun_data counts.
			/// </summary>
			static void Load(XoobisBullet item)
			{
				bool special = item.itemType == ItemType.Ammo;
				// Projectile and shotgun models are made with no parent, so they sit at the origin
				// as free templates.
				item.projectile = Model(item.name + " Projectile", null, Vector3.zero);
				item.weapon = Model(item.name + " Shotgun", null, Vector3.zero);
				// The bullet spawn is 0.6 units forward on the item's shotgun model.
				Child(item.weapon, "Bullet Spawn", new Vector3(0, 0, 0.6f));
				item.muzzle_flash = new GameObject(item.name + " Muzzle Flash", typeof(MuzzleFlash));
				Set(item.muzzle_flash.GetComponent<MuzzleFlash>(), "flash", Model("Flash", item.muzzle_flash, Vector3.zero));
				item.impactPrefab = Effect(item.name + " Impact");
				// Only the Flesh Eater gets a death prop, the gnawed bones.
				if (item.bullet_data.bulletType == BulletType.Alt_FleshEater)
					item.deathPropPrefab = Model("Gnawed Bones", null, Vector3.zero);
				item.gun_data.delay_between_shots = 0.4f;
				if (special || item.bullet_data.bulletType == BulletType.Reg_Piercing)
				{
					item.gun_data.base_bullets_per_shot = 1;
					item.gun_data.random_bullets_per_shot = 1;
				}
				item.bullet_data.damage = item.power * 10;
				item.bullet_data.range = item.range + 2;
				item.bullet_data.radius = 3;
				item.bullet_data.shootSound = Sound(item.name + "_shot", 0.3f);
				item.numberBroughtPerNight = 3;
				item.reloadTime = 5;
			}

			/// <summary>
			/// Sets shared grenade defaults, then overrides a few per type; power 2 and range 4
			/// give damage 40 and radius 1.5 + 4 × 0.25 = 2.5.
			/// </summary>
			static void Load(XoobisGrenade item)
			{
				GrenadeData data = item.data;
				data.audioPackage = new GrenadeAudioPackage { throwSound = Sound(item.name + "_throw", 0.3f), impactSound = Sound(item.name + "_impact", 0.5f) };
				data.numberPerLevel = 3;
				data.timeBetweenThrows = 2;
				data.damage = item.power * 20;
				data.radius = 1.5f + item.range * 0.25f;
				data.damageDelay = 0.2f;
				data.detonateLength = 2;
				data.fadeOutTime = 0.5f;
				data.heightOffGround = 0.3f;
				item.projectile = Model(item.name + " Projectile", null, Vector3.zero);
				item.impact = Effect(item.name + " Impact");
				item.explosion = Effect(item.name + " Explosion");
				// The overrides run after the defaults, so Gnawer's radius is 1 whatever the
				// item's range; types not listed keep the defaults.
				switch (data.grenadeType)
				{
					case GrenadeType.Gnawer: data.detonateLength = 4; data.radius = 1; break;
					case GrenadeType.UFO: data.fadeOutTime = 2; break;
					case GrenadeType.ToyBrain: data.timeToDetonate = 4; data.aimAtCloseTarget = true; break;
					case GrenadeType.BabyDeathWorm: data.detonateLength = 1; break;
				}
			}

			/// <summary>
			/// A turret item gets four sounds, a tripod and top model, and an impact effect, all
			/// named after the item.
			/// </summary>
			static void Load(XoobisTurret item)
			{
				item.audioPackage = new TurretAudioPackage { hitSound = Sound(item.name + "_fire", 0.2f), destroyedSound = Sound(item.name + "_broken", 0.5f), repairedSound = Sound(item.name + "_repaired", 0.5f), bulletExplosionSound = Sound(item.name + "_blast", 0.5f) };
				item.tripod = Model(item.name + " Tripod", null, Vector3.zero);
				item.top = Model(item.name + " Top", null, Vector3.zero);
				item.impact = Effect(item.name + " Impact");
			}

			/// <summary>
			/// Damage per hit is five per point of power, so power 4 gives 20; every cleaning tool
			/// gets both the vacuum and the mop sound packages, whatever its type.
			/// </summary>
			static void Load(XoobisCleaningTool item)
			{
				item.damagePerHit = item.power * 5;
				item.modelPrefab = Model(item.name + " Model", null, Vector3.zero);
				item.vacuumAudioPackage = new VacuumAudioPackage { startSound = Sound("vacuum_start", 0.5f), middleSound = Sound("vacuum_loop", 1), middleHighPitchSound = Sound("vacuum_high", 0.5f), endSound = Sound("vacuum_end", 0.5f), slurpSound = Sound("slurp", 0.4f) };
				item.mopAudioPackage = new MopAudioPackage { hitSound = Sound("mop_stroke", 0.3f) };
				switch (item.type)
				{
					case CleaningToolType.mop: item.radius = 0.5f; break;
					case CleaningToolType.vacuum: item.radius = 1.2f; break;
					// Only the roomba gets a behaviour prefab: a kinematic body with navigation
					// and movement at a walk and run speed of 2, returning after 3 cleans.
					case CleaningToolType.roomba:
						item.radius = 0.3f;
						item.buttonName = "iZoombot";
						item.roombaNumCleansBeforeReturn = 3;
						item.roombaTimeBetweenHits = 0.3f;
						item.roombaRotateSpeed = 180;
						item.roombaBehaviourPrefab = new GameObject("iZoombot", typeof(Rigidbody), typeof(NavMeshNavigation), typeof(Movement), typeof(global::iZoombot));
						item.roombaBehaviourPrefab.GetComponent<Rigidbody>().isKinematic = true;
						var movement = item.roombaBehaviourPrefab.GetComponent<Movement>();
						movement.radius = 0.2f;
						movement.walk_speed = 2;
						movement.run_speed = 2;
						break;
				}
			}

			/// <summary>A bullet: a small trigger moved by BulletMovement; the pool puts the item's model in it.</summary>
			static GameObject Bullet<T>(string name) where T : Bullet
			{
				// A bullet is a kinematic rigidbody with a trigger capsule and the chosen Bullet
				// component.
				var bullet = new GameObject(name + " Bullet", typeof(Rigidbody), typeof(T));
				bullet.GetComponent<Rigidbody>().isKinematic = true;
				bullet.AddComponent<CapsuleCollider>().isTrigger = true;
				return bullet;
			}

			/// <summary>A grenade: a trigger sphere the grenade sizes to its radius, carried by its rigidbody.</summary>
			static GameObject Grenade<T>(string name) where T : Grenade
			{
				// Like bullets, grenades are kinematic with a trigger collider; the Burst child's
				// emitter starts with emit off.
				var grenade = new GameObject(name + " Grenade", typeof(Rigidbody), typeof(SphereCollider), typeof(T));
				grenade.GetComponent<Rigidbody>().isKinematic = true;
				grenade.GetComponent<SphereCollider>().isTrigger = true;
				Child(grenade, "Burst", Vector3.zero, typeof(ParticleEmitter)).GetComponent<ParticleEmitter>().emit = false;
				return grenade;
			}

			/// <summary>The brain toy lands, walks on its own and draws the zombies its trigger touches.</summary>
			static GameObject BrainToy()
			{
				// The brain toy is a grenade that can also walk: speed 1 with restrict off, empty
				// walk, run and idle ClipInfos, a detector, and an empty list of attracted
				// zombies.
				var toy = Grenade<BrainToy>("Brain Toy");
				toy.AddComponent<SimpleNavigation>();
				var movement = toy.AddComponent<Movement>();
				movement.radius = 0.2f;
				movement.walk_speed = 1;
				movement.run_speed = 1;
				movement.restrict = false;
				var walker = toy.AddComponent<MoveAnimation>();
				walker.walk_clip = new MoveAnimation.ClipInfo();
				walker.run_clip = new MoveAnimation.ClipInfo();
				walker.idle_clip = new MoveAnimation.ClipInfo();
				toy.AddComponent<Detector>();
				toy.AddComponent<ZombieAttract>().attractedZombies = new List<GameObject>();
				var model = Model("Brain", toy, Vector3.zero);
				// Its model's looping "walk" clip carries the name WeaponServices puts into the
				// walk list.
				model.AddComponent<Animation>().clip = new AnimationClip { name = "walk", length = 1, wrapMode = WrapMode.Loop };
				model.AddComponent<AnimationAccessor>();
				return toy;
			}

			/// <summary>The parts every mount has: rigidbody, sound, health, a top that sweeps with the bullet spawn
			/// and muzzle flash on it, the tripod and top model holders, smoke for when it breaks, and the spot Chuck
			/// repairs it from.</summary>
			static T Mount<T>(string name) where T : Mount
			{
				// All mounts share this layout: top 0.9 up, bullet spawn 0.1 up and 0.4 forward on
				// the top (1.0 above the mount), flash 0.5 forward, smoke 1.2 up and the repair
				// spot 0.6 behind.
				var go = new GameObject(name + " Mount", typeof(Rigidbody), typeof(AudioSource), typeof(Health));
				go.GetComponent<Rigidbody>().isKinematic = true;
				var mount = go.AddComponent<T>();
				var top = Child(go, "Top", new Vector3(0, 0.9f, 0), typeof(InstantiateModelAsChild));
				mount.topGun = top.transform;
				mount.topInstantiator = top.GetComponent<InstantiateModelAsChild>();
				mount.tripodInstantiator = Child(go, "Tripod", Vector3.zero, typeof(InstantiateModelAsChild)).GetComponent<InstantiateModelAsChild>();
				mount.bulletSpawn = Child(top, "Bullet Spawn", new Vector3(0, 0.1f, 0.4f)).transform;
				var flash = Child(top, "Muzzle Flash", new Vector3(0, 0.1f, 0.5f), typeof(MuzzleFlash));
				Set(flash.GetComponent<MuzzleFlash>(), "flash", Model("Flash", flash, Vector3.zero));
				mount.smoke = Child(go, "Smoke", new Vector3(0, 1.2f, 0), typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
				mount.smoke.emit = false;
				mount.repairTransform = Child(go, "Repair Spot", new Vector3(0, 0, -0.6f)).transform;
				mount.destroyExplosion = Effect("Turret Blast").transform;
				// The radius of 1.5 goes in through Set, the same way as the other fields set by
				// name here.
				Set(mount, "radius", 1.5f);
				return mount;
			}

			/// <summary>
			/// A gun mount fires from a pool of 10 bullets built from the prefab, round model and
			/// data passed in.
			/// </summary>
			static GameObject Gun(string name, GameObject bullet, BulletData data, int bulletsPerShot)
			{
				var mount = Mount<Mount>(name);
				mount.numBulletsPerShot = bulletsPerShot;
				var pool = mount.gameObject.AddComponent<BulletPool>();
				pool.bullet_prefab = bullet;
				pool.bullet_model = Model(name + " Round", null, Vector3.zero);
				// Only a mount named exactly "Spud Cannon" gets the potato spin, at a rate between
				// 90 and 270 degrees a second.
				if (name == "Spud Cannon")
				{
					var spin = pool.bullet_model.AddComponent<PotatoRotate>();
					spin.minDegreesPerSecond = 90;
					spin.maxDegreesPerSecond = 270;
				}
				pool.data = data;
				pool.size = 10;
				mount.gameObject.AddComponent<MachineGun>();
				return mount.gameObject;
			}

			// Lucy: a plant on the sill that snaps at a zombie in front of it.
			static GameObject KillerPlant()
			{
				// Lucy bites every 0.4 s for 60 damage within 3 units; "idle" is the first clip,
				// so it becomes the default, and it is set to loop.
				var mount = Mount<Mount>("Lucy Zombie Trap");
				mount.secondsBetweenBursts = 0.4f;
				var plant = mount.gameObject.AddComponent<global::KillerPlant>();
				var animation = Clips(Model("Lucy", mount.topGun.gameObject, Vector3.zero), "idle", 1f, "attack_Meanie", 0.9f);
				animation["idle"].clip.wrapMode = WrapMode.Loop;
				plant.swingDistance = 3;
				plant.damage = 60;
				plant.impactEffect = Effect("Chomp").transform;
				return mount.gameObject;
			}

			// The surprise box: a boxing glove on a spring that punches zombies at the window.
			static GameObject SurpriseBox()
			{
				var mount = Mount<Mount>("Surprise Box");
				mount.secondsBetweenBursts = 1.5f;
				var gun = mount.gameObject.AddComponent<BoxingGloveGun>();
				// The spring bone sits 0.3 forward on the top; its Pose pushes it out 1.5 units
				// while "punch" plays.
				var spring = Child(mount.topGun.gameObject, "Punch_Contrl_04", new Vector3(0, 0, 0.3f));
				var animation = Clips(Model("Spring", mount.topGun.gameObject, Vector3.zero), "punch", 0.6f);
				var pose = spring.AddComponent<Pose>();
				pose.animation = animation;
				pose.clipName = "punch";
				pose.reach = new Vector3(0, 0, 1.5f);
				// The glove is a 0.3 trigger sphere at the same spot, punching for 50 damage with
				// a knockback of 2 out to 2.2 units.
				var glove = Model("Glove", mount.topGun.gameObject, new Vector3(0, 0, 0.3f));
				glove.AddComponent<BoxingGlove>();
				var fist = glove.AddComponent<SphereCollider>();
				fist.isTrigger = true;
				fist.radius = 0.3f;
				gun.glove = glove.transform;
				gun.swingDistance = 2.2f;
				gun.damage = 50;
				gun.knockBackMagnitude = 2;
				gun.punchEffect = Effect("Punch").transform;
				return mount.gameObject;
			}

			// The rude awakening: tentacles under the window grab whatever steps in front of it.
			static GameObject RudeAwakening()
			{
				var mount = Mount<Mount>("Rude Awakening");
				var trap = mount.gameObject.AddComponent<TentacleTrap>();
				trap.trapped = new List<Transform>();
				trap.trappedStartPositions = new List<Vector3>();
				trap.trappedStartSizes = new List<Vector3>();
				// "Open" is the default clip and the two attacks are added after it.
				Clips(Model("Tentacles", mount.topGun.gameObject, Vector3.zero), "Open", 0.5f, "attack_1", 0.6f, "attack_2", 0.6f);
				var reach = Child(mount.gameObject, "Tentacle", new Vector3(0, 1, 1.6f), typeof(Tentacle));
				var box = reach.AddComponent<BoxCollider>();
				box.isTrigger = true;
				// The box is centred on the Tentacle object 1.6 forward and 1 up, so it reaches
				// from 0.8 to 2.4 units in front of the mount.
				box.size = new Vector3(2, 2, 1.6f);
				trap.tentacle = reach.transform;
				trap.tentacleBox = reach.transform;
				trap.impactEffect = Effect("Squeeze").transform;
				return mount.gameObject;
			}

			// The plunger bomb: fires the plunger loaded on it at a zombie's face, where it blows up.
			static GameObject PlungerBomb()
			{
				var mount = Mount<Mount>("Plunger Bomb");
				mount.secondsBetweenBursts = 0.5f;
				var gun = mount.gameObject.AddComponent<PlungerBombGun>();
				gun.top = mount.topGun;
				Clips(Model("Launcher", mount.topGun.gameObject, Vector3.zero), "shoot", 0.4f);
				gun.aimer = Child(mount.topGun.gameObject, "Aimer", new Vector3(0, 0.1f, 0.3f)).transform;
				var plunger = Model("Plunger", gun.aimer.gameObject, Vector3.zero);
				var cup = plunger.AddComponent<SphereCollider>();
				cup.isTrigger = true;
				cup.radius = 0.15f;
				gun.bomb = plunger.transform;
				// At speed 6 over a shot distance of 6, the plunger covers its full range in one
				// second.
				gun.shotSpeed = 6;
				gun.timeToExplode = 2;
				gun.shotDistance = 6;
				gun.damage = 80;
				gun.knockBackMagnitude = 2;
				var blast = Effect("Plunger Blast");
				// The blast's Fire child has its emitter's maxEnergy set to 1.
				Child(blast, "Fire", Vector3.zero, typeof(ParticleEmitter)).GetComponent<ParticleEmitter>().maxEnergy = 1;
				gun.explosionPrefab = blast.transform;
				return mount.gameObject;
			}

			// The cannon hat sits on Chuck's head and fires where its barrel, sweeping side to side, meets a zombie.
			// Its cannon turns about its own z axis, which the hat's model stands upright.
			static GameObject CannonHat()
			{
				// The hat sweeps 60 degrees each way; its top is moved from 0.9 up to the mount's
				// origin, and the spawn sits 0.4 forward at that height.
				var hat = Mount<global::CannonHat>("Cannon Hat");
				hat.maxAngle = 60;
				hat.bulletRange = 8;
				hat.secondsBetweenBursts = 1;
				hat.topGun.localPosition = Vector3.zero;
				hat.bulletSpawn.localPosition = new Vector3(0, 0, 0.4f);
				var model = Model("Cannon Hat Model", null, Vector3.zero);
				var upright = Child(model, "Upright", Vector3.zero);
				// The -90 degree turn about x stands the hat model upright inside its holder.
				upright.transform.localRotation = Quaternion.Euler(-90, 0, 0);
				Model("CannonHat", upright, Vector3.zero);
				hat.topInstantiator.model = model.transform;
				var pool = hat.gameObject.AddComponent<BulletPool>();
				pool.bullet_prefab = Bullet<RegularBullet>("Cannonball");
				pool.bullet_model = Model("Cannonball Round", null, Vector3.zero);
				// The pool holds 6 cannonballs of damage 40, speed 12, size 0.15 and a range of 8,
				// the same as bulletRange.
				pool.data = new BulletData { damage = 40, range = 8, speed = 12, size = 0.15f };
				pool.size = 6;
				return hat.gameObject;
			}

			/// <summary>
			/// Takes alternating names and float lengths; the first pair becomes the default clip
			/// and the rest are added by name. An odd count or a length written as an int makes the
			/// indexing or the cast throw.
			/// </summary>
			static Animation Clips(GameObject model, params object[] clips)
			{
				var animation = model.AddComponent<Animation>();
				animation.playAutomatically = false;
				for (int i = 0; i < clips.Length; i += 2)
				{
					var clip = new AnimationClip { name = (string)clips[i], length = (float)clips[i + 1] };
					if (i == 0) animation.clip = clip;
					else animation.AddClip(clip, clip.name);
				}
				return animation;
			}

			/// <summary>A model: a blank shape that renders.</summary>
			static GameObject Model(string name, GameObject parent, Vector3 position)
			{
				// A model has a MeshFilter and a MeshRenderer but no mesh. With no parent it stays
				// at the scene root; with one it is placed at the given local position with no
				// rotation.
				var model = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
				if (parent)
				{
					model.transform.parent = parent.transform;
					model.transform.localPosition = position;
					model.transform.localRotation = Quaternion.identity;
				}
				return model;
			}

			/// <summary>An effect: a particle burst with a look.</summary>
			static GameObject Effect(string name)
			{
				// Effects are unparented models with a ParticleEmitter added.
				var effect = Model(name, null, Vector3.zero);
				effect.AddComponent<ParticleEmitter>();
				return effect;
			}

			/// <summary>
			/// A sound is an AudioClip with only a name and a length.
			/// </summary>
			static AudioClip Sound(string name, float length)
			{
				return new AudioClip { name = name, length = length };
			}
		}
	}

	/// <summary>The pose a clip gives one bone, which the engine's animation would play from the artist's keys: while
	/// the clip plays, the bone goes out by reach and back over the clip's length (a spring's punch).</summary>
	public class Pose : MonoBehaviour
	{
		/// <summary>
		/// The Animation and the clip name whose state drives this bone.
		/// </summary>
		public Animation animation;
		public string clipName;
		/// <summary>
		/// Offset from rest at the peak of the clip.
		/// </summary>
		public Vector3 reach;
		/// <summary>
		/// Local position taken in Start, before any offset is added.
		/// </summary>
		Vector3 rest;

		void Start()
		{
			rest = transform.localPosition;
		}

		void LateUpdate()
		{
			// Offset is reach × sin(π × normalizedTime): at 0.5 the bone is at full reach, and at
			// 0 or 1 it is back at rest. When the clip is not enabled the bone sits at rest, and
			// LateUpdate writes after the frame's updates.
			AnimationState clip = animation[clipName];
			transform.localPosition = rest + (clip.enabled ? reach * Mathf.Sin(clip.normalizedTime * Mathf.PI) : Vector3.zero);
		}
	}
}
