// The zombies: the clip names of the animation roles, one prefab per archetype (built from the behaviours
// the archetype has), the archetypes (SpawnType) and each level's nights of waves.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static partial class Scenes
	{
		static partial void ZombieServices(GameObject root)
		{
			// Each role list on the root's AnimationTypes gets the one clip name that Model below
			// adds to every zombie's Animation under that same name. A role can then resolve to a
			// clip the prefabs actually carry; "precharge" is added by Model but has no role here.
			var types = root.GetComponent<AnimationTypes>();
			RoleClip(types.attack, "attack");
			RoleClip(types.attackWindow, "attack_window");
			RoleClip(types.specialAttack, "special");
			RoleClip(types.poundAttack, "pound");
			RoleClip(types.walk, "walk");
			RoleClip(types.run, "run");
			RoleClip(types.idle, "idle");
			RoleClip(types.hit, "hit");
			RoleClip(types.specialHit, "special_hit");
			RoleClip(types.death, "death");
			RoleClip(types.windowClimb, "climb");
			// The flash texture takes the screen's width and height as they are at the moment
			// these services are built.
			root.GetComponent<ScreenFlash>().flashTexture = Placeholder("Flash", Screen.width, Screen.height);
		}

		/// <summary>
		/// This adds the clip only when the role does not already hold it, so building the services
		/// a second time leaves each role with one entry per name.
		/// </summary>
		static void RoleClip(List<string> role, string clip)
		{
			if (!role.Contains(clip))
				role.Add(clip);
		}

		/// <summary>Each level's spawn types and, for each of its nights, the waves (type index, count).</summary>
		static partial void LevelSpawnData(XoobisLevel data)
		{
			// Every night of the level shares this one list. Its order fixes the type indexes the
			// waves use: index 0 is the Zombie for diner and samurai, and the Zombie King for any
			// other level.
			var kinds = ZombieKinds.For(data.name);
			// Each night lasts a little longer than the one before it: nightLength is 60 + 15n, so
			// night 0 runs 60 and night 2 runs 90.
			for (int n = 0; n < data.nights.Length; n++)
			{
				var spawn = data.nights[n].spawn_data;
				// The list is stored under the field named "spawnTypes" of the night's spawn data,
				// so every night gets the same instance.
				Set(spawn, "spawnTypes", kinds);
				spawn.delay_between_waves = 3;
				spawn.nightLength = 60 + 15 * n;
				// The endgame night is a single wave with the boss track: one of type 0 (the King
				// in that level's list), at most one on screen. The continue skips the two-wave
				// plan below.
				if (data.name == "zwendgame")
				{
					spawn.waves.Add(ZombieKinds.Wave(1, true, 0, 1));
					continue;
				}
				// a night of two waves, growing night by night: zombies and one of the others, then zombies and one of each
				spawn.waves.Add(ZombieKinds.Wave(2, false, 0, 3 + n, 1 + n % (kinds.Count - 1), 1));
				// The last wave has 2 + n of type 0 and then one of every other kind. On diner's
				// night 0 that gives the pairs 0,2,1,1,2,1: four zombies, at most three on screen.
				var last = new List<int> { 0, 2 + n };
				for (int k = 1; k < kinds.Count; k++)
					last.AddRange(new[] { k, 1 });
				spawn.waves.Add(ZombieKinds.Wave(3, false, last.ToArray()));
			}
			// For the endgame, three King Spawn Points are parented under the level's model. Their
			// positions are local to that model.
			if (data.name == "zwendgame")
				Engine.Asset(() => ZombieKinds.KingSpawnPoints(data.levelModel));
		}

		static class ZombieKinds
		{
			/// <summary>
			/// These caches are static and keyed by name, so prefabs and clips are shared across
			/// levels and archetypes. An entry whose object has been destroyed fails Unity's
			/// boolean check and is built again.
			/// </summary>
			static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
			static Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

			public static List<SpawnType> For(string level)
			{
				// Each call builds new SpawnType objects, but their prefabs come from the cache.
				// Two levels with the same kind therefore share one prefab.
				var kinds = level == "diner" ? new List<SpawnType> { Zombie(), Flamie(), Screamer() }
					: level == "samurai" ? new List<SpawnType> { Zombie(), Charger(), Pounder(), Witch(), Ninja() }
					: new List<SpawnType> { King(), Zombie(), Flamie(), Pharoah() };
				// the prefab walks at its archetype's speeds before the spawner sets them (what a wander falls back to)
				foreach (var kind in kinds)
				{
					// The speeds are written onto the cached prefab's Movement. A per-type
					// override, such as the Charger's runSpeed of 6 or the Pounder's walkSpeed of
					// 1, ends up on that prefab too.
					var movement = kind.prefab.GetComponent<Movement>();
					movement.walk_speed = kind.walkSpeed;
					movement.run_speed = kind.runSpeed;
				}
				return kinds;
			}

			/// <summary>A wave: max zombies on screen, the boss track, then pairs of (type index, quantity).</summary>
			public static SpawnWave Wave(int maxOnScreen, bool bossTrack, params int[] quantities)
			{
				var wave = ScriptableObject.CreateInstance<SpawnWave>();
				var items = new List<SpawnWave.WaveItem>();
				int total = 0;
				// The arguments are read in (type index, quantity) pairs. A trailing odd argument
				// is ignored, because the loop needs i + 1 to be in range.
				for (int i = 0; i + 1 < quantities.Length; i += 2)
				{
					items.Add(new SpawnWave.WaveItem { type_index = quantities[i], quantity = quantities[i + 1] });
					total += quantities[i + 1];
				}
				wave.quantities = items.ToArray();
				// total_zombies is the sum of the quantities. For Wave(3, false, 1,1, 2,1, 3,1)
				// that gives three items and a total of 3.
				wave.total_zombies = total;
				wave.max_zombies_on_screen = maxOnScreen;
				wave.playBossTrack = bossTrack;
				wave.minSpawnTime = 1.5f;
				wave.maxSpawnTime = 3;
				wave.delayBeforeWave = 2;
				return wave;
			}

			public static GameObject KingSpawnPoints(GameObject model)
			{
				foreach (var at in new[] { new Vector3(-8, 0, 7), new Vector3(8, 0, 7), new Vector3(8, 0, -8) })
				{
					var point = new GameObject("King Spawn Point", typeof(KingSpawnPoint));
					point.transform.parent = model.transform;
					point.transform.localPosition = at;
				}
				return model;
			}

			// ---------------------------------------------------------------- archetypes

			static SpawnType Type(string name, EnemyType kind, GameObject prefab, float hp, float damage)
			{
				// These are the defaults each archetype starts from before its own overrides. The
				// fire damage is double the damage, so the Zombie's 20 becomes 40. All three
				// debuffs are off.
				var type = ScriptableObject.CreateInstance<SpawnType>();
				type.name = type.enemyName = name;
				type.enemyType = kind;
				type.prefab = prefab;
				type.maxHP = hp;
				type.damage = damage;
				type.fireDamage = damage * 2;
				type.walkSpeed = 1.5f;
				type.runSpeed = 3;
				type.canCatchFire = true;
				type.window_attack_delay = 0.5f;
				type.player_attack_delay = 1;
				type.special_attack_delay = 6;
				type.pound_attack_delay = 30;
				type.protectedObjectPreference = 0.3f;
				type.debuffFlags = new DebuffFlags { frost = false, medusa = false, fleshEater = false };
				type.description = name + " is coming.";
				type.popup_icon = Placeholder(name + " Icon", 128, 128);
				type.previewClipName = "walk";
				type.previewFX = Prefab(name + " Preview", Preview);
				// A single clip is built per type name and reused for every audio slot of the
				// package.
				var sound = Engine.Asset(() => new AudioClip { name = name + " Sound", length = 1 });
				type.audioPackage = new SpawnTypeAudioPackage
				{
					loopSound = sound,
					attackPlayer = new[] { sound },
					attackWindow = new[] { sound },
					attackSpecial = new[] { sound },
					normalDeath = new[] { sound },
					chuckResponse = new[] { sound },
					footSteps = sound,
					repeatingSound = new TimedRepeatAudioClip { clip = sound },
				};
				return type;
			}

			static SpawnType Zombie()
			{
				// The plain Zombie is Body unchanged, with 60 HP and 20 damage.
				return Type("Zombie", EnemyType.SimpleZombie, Prefab("Zombie", () => Body("Zombie")), 60, 20);
			}

			static SpawnType Flamie()
			{
				var type = Type("Flamie", EnemyType.Flamie, Prefab("Flamie", () =>
				{
					var z = Body("Flamie");
					// Flamie switches on the LightOnFire and the WindowBurn (on the Attack Window
					// state) that Body adds disabled.
					z.GetComponent<global::LightOnFire>().enabled = true;
					z.GetComponentInChildren<WindowBurn>().enabled = true;
					return z;
				}), 60, 15);
				type.hasPopUp = true;
				return type;
			}

			static SpawnType Screamer()
			{
				var type = Type("Screamer", EnemyType.Screamer, Prefab("Screamer", () =>
				{
					var z = Body("Screamer");
					// The path "States/Attack Window" depends on the names Body gives its state
					// objects.
					z.transform.Find("States/Attack Window").gameObject.AddComponent<Sing>();
					return z;
				}), 50, 15);
				type.hasPopUp = true;
				return type;
			}

			static SpawnType Charger()
			{
				var type = Type("Charger", EnemyType.Charger, Prefab("Charger", () =>
				{
					var z = Body("Charger");
					// The three states added here join Body's six. Each call to State rewrites
					// canEnterFrom for all of them.
					var states = z.transform.Find("States").gameObject;
					var scuff = State(states, "Scuff");
					var charge = State(states, "Charge");
					// the ram lands from the window's outside spot, with a blow that carries
					var ram = Weapon(State(states, "Ram"), AttackType.Special, false);
					ram.AddComponent<AreaDamage>();
					ram.AddComponent<FlashOnHit>();
					// Behaviours places the ChargeWindow at index 1, after Attack Inside and ahead
					// of the plain window attack.
					var item = Child(z, "Charge Window").AddComponent<ChargeWindow>();
					item.moveState = Find(z, "States/Move");
					item.scuffing_state = scuff;
					item.chargeState = charge;
					item.attack_state = ram.GetComponent<StateMachineState>();
					item.attack_radius = 1.5f;
					Behaviours(z, item);
					return z;
				}), 80, 30);
				type.hasPopUp = true;
				// 6 replaces the default runSpeed of 3. For copies it onto the prefab's Movement.
				type.runSpeed = 6;
				// a charge first, then he bashes and climbs in while the charge recovers
				type.special_attack_delay = 1;
				type.window_attack_delay = 1.5f;
				return type;
			}

			static SpawnType Pounder()
			{
				var type = Type("Pounder", EnemyType.Pounder, Prefab("Pounder", () =>
				{
					var z = Body("Pounder");
					// LimitDamage gets a limit of 40, set on the Pounder's root.
					z.AddComponent<LimitDamage>().limit = 40;
					var pound = Weapon(State(z.transform.Find("States").gameObject, "Pound"), AttackType.Pound, false);
					pound.AddComponent<AreaDamage>();
					pound.AddComponent<MeanieHitFX>();
					var item = Child(z, "Window Smash").AddComponent<WindowSmash>();
					item.moveState = Find(z, "States/Move");
					item.attackState = pound.GetComponent<StateMachineState>();
					Behaviours(z, item);
					return z;
				}), 150, 25);
				type.hasPopUp = true;
				type.walkSpeed = 1;
				// one smash, then he climbs in where the boards are down
				type.pound_attack_delay = 1;
				type.window_attack_delay = 1.5f;
				return type;
			}

			static SpawnType Witch()
			{
				var type = Type("Witch", EnemyType.Witch, Prefab("Witch", () =>
				{
					var z = Body("Witch");
					var spell = Weapon(State(z.transform.Find("States").gameObject, "Spell"), AttackType.Special, false);
					spell.AddComponent<ProjectileAttack>();
					// The Witch's projectile is the cached Fireball prefab, the same object the
					// King's FX holder uses.
					Child(z, "FX").AddComponent<EnemyFXHolder>().FX.Add(new FXHolder { projectile = Fireball() });
					var item = Child(z, "Cast Spell").AddComponent<CastSpell>();
					item.moveState = Find(z, "States/Move");
					item.attackState = spell.GetComponent<StateMachineState>();
					Behaviours(z, item);
					return z;
				}), 50, 15);
				type.hasPopUp = true;
				// a spell first, then she bashes and climbs in
				type.special_attack_delay = 1;
				type.window_attack_delay = 1.5f;
				return type;
			}

			static SpawnType Ninja()
			{
				var type = Type("Ninja", EnemyType.Ninja, Prefab("Ninja", () =>
				{
					var z = Body("Ninja");
					z.AddComponent<LightUpOnApproach>();
					// The Ninja's window attack may climb through boards, and its Climb state gets
					// CrashThroughWindow on top of WindowClimb.
					z.GetComponentInChildren<WindowAttack>().canClimbThroughBoards = true;
					z.transform.Find("States/Climb").gameObject.AddComponent<CrashThroughWindow>();
					return z;
				}), 40, 20);
				type.hasPopUp = true;
				// hasShadow is off for the Ninja, although its model still has the "shadow" child
				// that Body adds.
				type.hasShadow = false;
				return type;
			}

			static SpawnType Pharoah()
			{
				var type = Type("Pharoah", EnemyType.Pharoah, Prefab("Pharoah", () =>
				{
					var z = Body("Pharoah");
					var spell = Weapon(State(z.transform.Find("States").gameObject, "Spell"), AttackType.Special, false);
					// The Pharoah's spell state carries SetEveryoneOnFire and FlashOnHit, with no
					// projectile.
					spell.AddComponent<SetEveryoneOnFire>();
					spell.AddComponent<FlashOnHit>();
					var item = Child(z, "Cast Spell").AddComponent<CastSpell>();
					item.moveState = Find(z, "States/Move");
					item.attackState = spell.GetComponent<StateMachineState>();
					Behaviours(z, item);
					return z;
				}), 70, 20);
				type.hasPopUp = true;
				type.special_attack_delay = 1;
				type.window_attack_delay = 1.5f;
				return type;
			}

			/// <summary>The Zombie King: tiers of health (100/66/33 %) that set how many fireballs he throws and
			/// which summons he makes (none in the first tier), a cap on each blow, and his death that wins the
			/// level. He has no corpse: his death sequence removes him.</summary>
			static SpawnType King()
			{
				var type = Type("Zombie King", EnemyType.ZombieKing, Prefab("Zombie King", () =>
				{
					// The King's body is built with corpse false, so he gets no DeathPrefab.
					var z = Body("Zombie King", false);
					Set(z.AddComponent<HealthTiers>(), "tiers", new float[] { 100, 66, 33 });
					z.AddComponent<LimitDamage>().limit = 50;
					var states = z.transform.Find("States").gameObject;

					var summon = Weapon(State(states, "Summon"), AttackType.Special, false);
					var summoner = summon.AddComponent<SummonZombie>();
					// These are three (type index, quantity) waves of growing size. The third
					// brings one each of types 1, 2 and 3, with three on screen.
					summoner.waves = new[] { Wave(1, false, 1, 1), Wave(2, false, 1, 2), Wave(3, false, 1, 1, 2, 1, 3, 1) };
					summoner.smokePuffPrefab = Prefab("Smoke Puff", () =>
					{
						var smoke = new GameObject("Smoke Puff", typeof(ParticleEmitter));
						smoke.AddComponent<DestroyAfterSeconds>().delay = 2;
						return smoke;
					});
					var fire = Weapon(State(states, "Fireballs"), AttackType.Special, false);
					fire.AddComponent<ProjectileAttack>();
					// There are three fireball counts, one for each of the three entries of
					// HealthTiers.
					fire.AddComponent<MoreFireballsOnHealth>().tiers = new List<int> { 1, 3, 5 };
					fire.AddComponent<MeanieHitFX>();
					Child(z, "FX").AddComponent<EnemyFXHolder>().FX.Add(new FXHolder { projectile = Fireball() });

					var summonItem = Child(z, "Summon").AddComponent<CastSpell>();
					summonItem.moveState = Find(z, "States/Move");
					summonItem.attackState = summon.GetComponent<StateMachineState>();
					// The three flags line up with the three health tiers, in order.
					summonItem.gameObject.AddComponent<SuppressOnHealth>().tiers = new[] { false, true, true };
					var fireItem = Child(z, "Fireballs").AddComponent<CastSpell>();
					fireItem.moveState = Find(z, "States/Move");
					fireItem.attackState = fire.GetComponent<StateMachineState>();
					// This list replaces Body's, so Body's Attack Inside and Window Attack items
					// are left out of the King's behaviours.
					z.GetComponent<AI>().behaviours = new AutoItem[] { summonItem, fireItem, z.GetComponentInChildren<Wander>() };

					var win = z.AddComponent<WinOnDeath>();
					Child(z, "Death Particles", typeof(ZombieKingDeathParticles), typeof(ParticleEmitter));
					win.deathSequence = Prefab("King Death Sequence", () => new GameObject("King Death Sequence", typeof(ZombieKingDeathSequence), typeof(ParticleEmitter))).GetComponent<ZombieKingDeathSequence>();
					return z;
				}), 300, 25);
				type.hasPopUp = true;
				type.canCatchFire = false;
				type.special_attack_delay = 3;
				// Unlike the default, every debuff flag is on for the King, and canCatchFire is
				// off.
				type.debuffFlags = new DebuffFlags { fleshEater = true, medusa = true, frost = true };
				return type;
			}

			// ---------------------------------------------------------------- prefabs

			static GameObject Prefab(string name, System.Func<GameObject> build)
			{
				GameObject prefab;
				// The cache is keyed only by name, so a later call with the same name returns the
				// first build whatever its builder.
				if (!prefabs.TryGetValue(name, out prefab) || !prefab)
					prefabs[name] = prefab = Engine.Asset(build);
				return prefab;
			}

			/// <summary>A zombie: the parts every zombie prefab has on its root (Enemy, Health, Movement,
			/// Navigation, AI, DeathPrefab but for the king), its model with the clips, its machine of states
			/// (move, window attack, attack, climb, stunned, debuffed) and its behaviours, the first usable of
			/// which runs: attack inside, window attack, wander.</summary>
			static GameObject Body(string name, bool corpse = true)
			{
				var z = new GameObject(name, typeof(Rigidbody), typeof(NavMeshNavigation), typeof(Movement), typeof(Health), typeof(Enemy),
					typeof(AI), typeof(AnimationEvents), typeof(MoveAnimation), typeof(KnockBackAnimation), typeof(ZombieHitReaction),
					typeof(ZombieAnatomy), typeof(AudioSource));
				// The Rigidbody is kinematic, matching the Walker body in the world scene, with
				// the same 0.3 capsule.
				z.GetComponent<Rigidbody>().isKinematic = true;
				var body = z.AddComponent<CapsuleCollider>();
				body.radius = 0.3f;
				body.center = new Vector3(0, 1, 0);
				// a zombie stops within its radius of its spot at a window, and must still reach the boards from there
				z.GetComponent<Movement>().radius = 0.15f;
				var move = z.GetComponent<MoveAnimation>();
				move.walk_clip = new MoveAnimation.ClipInfo();
				move.run_clip = new MoveAnimation.ClipInfo();
				move.idle_clip = new MoveAnimation.ClipInfo();
				if (corpse)
					z.AddComponent<DeathPrefab>().prefab = Prefab("Zombie Corpse", Corpse);
				// "Fire Reach" is a trigger sphere of radius 1 on a child of the zombie.
				var reach = Child(z, "Fire Reach").AddComponent<SphereCollider>();
				reach.isTrigger = true;
				reach.radius = 1;

				var model = Model(z);
				Child(model, "Face", typeof(MeshRenderer)).transform.localPosition = new Vector3(0, 1.6f, 0.2f);
				Child(model, "shadow", typeof(MeshRenderer));

				var states = Child(z, "States", typeof(StateMachine));
				var moveState = State(states, "Move");
				// Move is the first state made and becomes the machine's default state.
				states.GetComponent<StateMachine>().defaultState = moveState;
				var window = Weapon(State(states, "Attack Window"), AttackType.Window, true);
				var attack = Weapon(State(states, "Attack"), AttackType.Player, true);
				attack.AddComponent<HitSound>().clip = Engine.Asset(() => new AudioClip { name = "Punch", length = 0.3f });
				var climb = State(states, "Climb", typeof(WindowClimb));
				State(states, "Stunned", typeof(Stunned));
				State(states, "Debuffed", typeof(DebuffState));

				var inside = Child(z, "Attack Inside").AddComponent<AttackInside>();
				inside.moveState = moveState;
				inside.attackState = attack.GetComponent<StateMachineState>();
				var windowAttack = Child(z, "Window Attack").AddComponent<WindowAttack>();
				windowAttack.moveState = moveState;
				windowAttack.attackState = window.GetComponent<StateMachineState>();
				windowAttack.climbState = climb;
				var fire = z.AddComponent<LightOnFire>();
				Set(fire, "flamesPrefab", Prefab("Flames", () => new GameObject("Flames", typeof(ParticleEmitter))).transform);
				// Fire and window burn are added switched off. Flamie is the only archetype here
				// that enables them.
				fire.enabled = false;
				window.AddComponent<WindowBurn>().enabled = false;
				var wander = Child(z, "Wander").AddComponent<Wander>();
				wander.moveState = moveState;
				// The order matters: index 0 is inside, 1 is window attack and 2 is wander.
				// Behaviours reads exactly these three indexes.
				z.GetComponent<AI>().behaviours = new AutoItem[] { inside, windowAttack, wander };
				return z;
			}

			/// <summary>Puts a special behaviour after attacking inside and before the window attack.</summary>
			static void Behaviours(GameObject z, AutoItem special)
			{
				var ai = z.GetComponent<AI>();
				// This rebuilds the list as four items and keeps only the first three existing
				// ones. It expects Body's three-entry list, and it is called once per prefab.
				ai.behaviours = new[] { ai.behaviours[0], special, ai.behaviours[1], ai.behaviours[2] };
			}

			static GameObject Model(GameObject owner)
			{
				var model = Child(owner, "Model", typeof(Animation), typeof(AnimationAccessor), typeof(AnimationTimings), typeof(MeshRenderer));
				var animation = model.GetComponent<Animation>();
				// The clips come from the shared cache, so every zombie model holds the same
				// AnimationClip objects under the same names.
				foreach (var clip in new[] { "walk", "run", "idle", "attack", "attack_window", "special", "pound", "hit", "special_hit", "death", "climb", "precharge" })
					animation.AddClip(Clip(clip), clip);
				var timings = model.GetComponent<AnimationTimings>().timings;
				// The frames are counted at the clips' 30 fps. Frame 15 of attack falls at 0.5 s
				// of a 1 s clip, and frame 30 of climb falls at 1 s of its 1.5 s clip.
				timings.Add(new AnimationTiming { name = "attack", frame = 15 });
				timings.Add(new AnimationTiming { name = "attack_window", frame = 15 });
				timings.Add(new AnimationTiming { name = "special", frame = 20 });
				timings.Add(new AnimationTiming { name = "pound", frame = 20 });
				timings.Add(new AnimationTiming { name = "climb", frame = 30 });
				return model;
			}

			static AnimationClip Clip(string name)
			{
				AnimationClip clip;
				// This follows the same rebuild-if-destroyed cache rule as Prefab. Climb lasts 1.5
				// s, special, pound and precharge last 1.2 s, and every other clip lasts 1 s.
				if (!clips.TryGetValue(name, out clip) || !clip)
					clips[name] = clip = Engine.Asset(() => new AnimationClip
					{
						name = name,
						frameRate = 30,
						length = name == "climb" ? 1.5f : name == "special" || name == "pound" || name == "precharge" ? 1.2f : 1f,
					});
				return clip;
			}

			static GameObject Corpse()
			{
				// The corpse only plays the shared death clip, through LoopAnimationThenDie.
				var corpse = new GameObject("Zombie Corpse", typeof(Animation), typeof(AnimationAccessor), typeof(LoopAnimationThenDie));
				corpse.GetComponent<Animation>().AddClip(Clip("death"), "death");
				return corpse;
			}

			static GameObject Preview()
			{
				var preview = new GameObject("Preview");
				// The preview's child model holds only the walk clip, which matches
				// previewClipName in Type.
				Child(preview, "Model", typeof(Animation)).GetComponent<Animation>().AddClip(Clip("walk"), "walk");
				return preview;
			}

			static GameObject Fireball()
			{
				return Prefab("Fireball", () => new GameObject("Fireball", typeof(EnemyBullet), typeof(ParticleEmitter)));
			}

			static StateMachineState State(GameObject machine, string name, params System.Type[] parts)
			{
				// The state's GameObject is always a child of the machine, and any extra parts are
				// added to that same object.
				var state = Child(machine, name, typeof(StateMachineState)).GetComponent<StateMachineState>();
				foreach (var part in parts)
					state.gameObject.AddComponent(part);
				// every state of a zombie may follow every other
				var all = machine.GetComponentsInChildren<StateMachineState>();
				foreach (var s in all)
					if (s.gameObject != machine)
						s.canEnterFrom = System.Array.FindAll(all, o => o.gameObject != machine);
				return state;
			}

			static GameObject Weapon(StateMachineState state, AttackType type, bool melee)
			{
				var weapon = state.gameObject.AddComponent<WeaponAnimation>();
				weapon.attackType = type;
				weapon.clips = new List<WeaponAnimation.ClipInfo>();
				if (melee)
					state.gameObject.AddComponent<MeleeDamage>().attackType = type;
				return state.gameObject;
			}

			static StateMachineState Find(GameObject z, string path)
			{
				// The path must exist under the zombie, since transform.Find returns null when
				// nothing matches.
				return z.transform.Find(path).GetComponent<StateMachineState>();
			}
		}
	}
}
