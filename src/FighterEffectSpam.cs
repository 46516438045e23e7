/*
 * Spawns and tracks visual effects around a fighter, mostly through the shared "InGameEffect"
 * pool. Init must run first. It finds the fighter's first child and that child's "SPRITE" child,
 * adds an anchor object under the first child, registers each effect prefab with the pool and
 * builds a hidden super aura. Spawn methods place effects either at the sprite or at an offset
 * worked out through the anchor. Aura spawns are kept in one list so a later hide call can despawn
 * them together, while super and ultra effects are instantiated outside the pool and parented to
 * the fighter so they follow it.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class FighterEffectSpam : MonoBehaviour
{
	/// <summary>
	/// First child of this object; body-relative positions, rotations and parenting all use it.
	/// </summary>
	private Transform _transform;

	private Transform transEfect;

	/// <summary>
	/// Anchor created in Init and moved by CalculatorSpawnPosition, so its local position is
	/// whatever offset was last requested.
	/// </summary>
	private Transform transEfectPoint;

	private AudioHandle _audioHandle;

	[Header("Shost Prefabs Object")]
	public Transform ghostPrefab;

	[Header("Aura Prefabs Object")]
	public FighterEffectItem auraPrefab;

	public FighterEffectItem chargeKiGround1Prefab;

	public FighterEffectItem chargeKiGround2Prefab;

	[Header("Tranform Aura Prefabs Object")]
	public FighterEffectItem tranformAuraPrefab;

	[Header("Super Aura Object")]
	public FighterEffectItem superAuraFx;

	[Header("Move Prefabs Object")]
	public FighterEffectItem jumpFXPrefab;

	public FighterEffectItem moveFXPrefab;

	public FighterEffectItem smokeFXPrefab;

	[Header("Hit Prefabs Object")]
	public FighterEffectItem groundSmash;

	public FighterEffectItem blockFxPrefab;

	[Header("Ultra FX")]
	public FighterEffectItem UltraFXPrefab;

	private SpawnPool _spawnPool;

	private Vector3 sizeBody = Vector3.one;

	/// <summary>
	/// Aura instances from ShowAura and ShowAuraTranform; hiding through either method despawns
	/// every entry, including those added by the other.
	/// </summary>
	private List<Transform> spawnFxList;

	/// <summary>
	/// Built hidden by InitSuperFx; only this instance is toggled by SetSuperAuraVisible and
	/// ShowSuperFX.
	/// </summary>
	private GameObject fxSuper;

	public void SetSuperAuraVisible(bool isShow)
	{
		if (fxSuper != null)
		{
			fxSuper.SetActive(isShow);
		}
	}

	public void Init()
	{
		// Must run before any spawn or aura call, since the list, anchor and pool are only
		// assigned here.
		spawnFxList = new List<Transform>();
		_audioHandle = GetComponent<AudioHandle>();
		// Needs at least one child, with a child named SPRITE under it, because aura positions
		// read that transform.
		_transform = base.transform.GetChild(0);
		transEfect = _transform.Find("SPRITE");
		GameObject spawnPoint = new GameObject("SpamEffPoint");
		spawnPoint.transform.SetParent(_transform);
		spawnPoint.transform.localPosition = Vector3.zero;
		spawnPoint.transform.localScale = new Vector3(1f, 1f, 1f);
		transEfectPoint = spawnPoint.transform;
		_spawnPool = PoolManager.Pools["InGameEffect"];
		// Each call preloads the given number of instances; the ghost pool starts with ten, most
		// others with one.
		AddListSpawnEffect(ghostPrefab, 10, 30);
		AddListSpawnEffect(auraPrefab.prefab);
		AddListSpawnEffect(tranformAuraPrefab.prefab);
		AddListSpawnEffect(chargeKiGround1Prefab.prefab);
		AddListSpawnEffect(chargeKiGround2Prefab.prefab);
		AddListSpawnEffect(jumpFXPrefab.prefab, 1, 5);
		AddListSpawnEffect(smokeFXPrefab.prefab, 1, 20);
		AddListSpawnEffect(moveFXPrefab.prefab, 1, 20);
		AddListSpawnEffect(groundSmash.prefab);
		AddListSpawnEffect(blockFxPrefab.prefab, 1, 10);
		InitSuperFx();
	}

	public void AddNewPrefab(Transform prefab, int preloadAmount = 1, int limitAmount = 1)
	{
		AddListSpawnEffect(prefab, preloadAmount, limitAmount);
	}

	private void AddListSpawnEffect(Transform prefab, int preloadAmount = 1, int limitAmount = 1)
	{
		// Pools are keyed by prefab name, so registering the same name again is ignored and the
		// first preload amount stays.
		if (!_spawnPool.prefabPools.ContainsKey(prefab.name))
		{
			PrefabPool prefabPool = new PrefabPool(prefab);
			prefabPool.preloadAmount = preloadAmount;
			// Despawned instances are not culled, so instances created beyond the preload stay in
			// the pool for reuse.
			prefabPool.cullDespawned = false;
			_spawnPool.CreatePrefabPool(prefabPool);
		}
	}

	public Transform SpawnPrefab(Transform prefab)
	{
		return _spawnPool.Spawn(prefab);
	}

	public void DespawnPrefab(Transform prefab)
	{
		_spawnPool.Despawn(prefab);
	}

	public void Despawn(Transform prefab, float time)
	{
		_spawnPool.Despawn(prefab, time);
	}

	public void DespawnPrefabs(List<Transform> prefabs)
	{
		int count = prefabs.Count;
		for (int i = 0; i < count; i++)
		{
			_spawnPool.Despawn(prefabs[i]);
		}
	}

	public void ShowAuraTranform(bool isShow, Color auraColor)
	{
		if (isShow)
		{
			Transform aura = _spawnPool.Spawn(tranformAuraPrefab.prefab);
			aura.GetComponent<SpriteRenderer>().color = auraColor;
			aura.position = transEfect.position;
			aura.localRotation = _transform.localRotation;
			// Scale is the prefab's own scale multiplied component-wise by sizeBody.
			aura.localScale = Vector3.Scale(tranformAuraPrefab.prefab.localScale, sizeBody);
			spawnFxList.Add(aura);
			return;
		}
		// Hiding despawns every tracked aura, not only transform auras, then empties the list so
		// nothing is despawned twice.
		int count = spawnFxList.Count;
		for (int i = 0; i < count; i++)
		{
			_spawnPool.Despawn(spawnFxList[i]);
		}
		spawnFxList.Clear();
	}

	public void ShowAura(bool isShow, bool isOnGround, Color auraColor)
	{
		if (isShow)
		{
			// The start sound plays once; the loop keeps running until the hide branch fades it
			// out.
			_audioHandle.PlaySound(SoundIndex.KI_CHARGE_START);
			_audioHandle.PlaySound(SoundIndex.KI_CHARGE_LOOP);
			Transform aura = _spawnPool.Spawn(auraPrefab.prefab);
			aura.GetComponent<SpriteRenderer>().color = auraColor;
			aura.position = transEfect.position;
			aura.localRotation = _transform.localRotation;
			aura.localScale = Vector3.Scale(auraPrefab.prefab.localScale, sizeBody);
			spawnFxList.Add(aura);
			// Ground charge effects are only added when grounded, and they go into the same list
			// so the hide branch removes them with the aura.
			if (isOnGround)
			{
				Transform groundFx1 = _spawnPool.Spawn(chargeKiGround1Prefab.prefab);
				groundFx1.position = CalculatorSpawnPosition(chargeKiGround1Prefab.offset);
				spawnFxList.Add(groundFx1);
				Transform groundFx2 = _spawnPool.Spawn(chargeKiGround2Prefab.prefab);
				groundFx2.position = CalculatorSpawnPosition(chargeKiGround2Prefab.offset);
				spawnFxList.Add(groundFx2);
			}
		}
		else
		{
			_audioHandle.StopSoundSmooth(SoundIndex.KI_CHARGE_LOOP);
			int count = spawnFxList.Count;
			for (int i = 0; i < count; i++)
			{
				_spawnPool.Despawn(spawnFxList[i]);
			}
			spawnFxList.Clear();
		}
	}

	public void SpawnJumpFX()
	{
		_audioHandle.PlaySound(SoundIndex.JUMP);
		// Not added to spawnFxList, so hiding auras does not touch it.
		Transform fx = _spawnPool.Spawn(jumpFXPrefab.prefab);
		fx.position = CalculatorSpawnPosition(jumpFXPrefab.offset);
	}

	public void SpawnMoveFX(bool isFlip)
	{
		Transform fx = _spawnPool.Spawn(moveFXPrefab.prefab);
		fx.position = CalculatorSpawnPosition(moveFXPrefab.offset);
		fx.GetComponent<SpriteRenderer>().flipX = isFlip;
	}

	public void SpawnSmokeFX()
	{
		Transform fx = _spawnPool.Spawn(smokeFXPrefab.prefab);
		fx.position = CalculatorSpawnPosition(smokeFXPrefab.offset);
	}

	public void SpawnGroundSmashFX()
	{
	}

	public void SetBodySize(Vector3 body)
	{
	}

	private void InitSuperFx()
	{
		// Instantiated directly rather than spawned from the pool, and kept hidden until shown.
		fxSuper = Instantiate(superAuraFx.prefab.gameObject);
		// The return value is unused; the call matters because it moves the anchor to the super
		// aura offset before the anchor's world pose is read below.
		CalculatorSpawnPosition(superAuraFx.offset);
		fxSuper.transform.position = transEfectPoint.position;
		fxSuper.transform.rotation = transEfectPoint.rotation;
		fxSuper.transform.localScale = Vector3.Scale(fxSuper.transform.localScale, sizeBody);
		// SetParent keeps the world pose by default, so the aura stays where it was placed and
		// then moves with the fighter.
		fxSuper.transform.SetParent(_transform);
		fxSuper.SetActive(false);
	}

	public void ShowSuperFX(bool isShow)
	{
		if (fxSuper != null)
		{
			fxSuper.SetActive(isShow);
		}
	}

	public Vector3 CalculatorSpawnPosition(Vector3 offset)
	{
		// The offset is in the local space of the fighter's first child, so its rotation and scale
		// apply: with that child at x=5 and scale x=-1, offset (1,0,0) returns x=4.
		transEfectPoint.localPosition = offset;
		return transEfectPoint.position;
	}

	public Vector3 CalculatorSpawnPosition2(Vector3 offset)
	{
		// Adds the offset in world space, unaffected by the child's rotation or scale.
		return _transform.position + offset;
	}

	public void SpawnBlockFX(Vector3 position)
	{
		Transform fx = _spawnPool.Spawn(blockFxPrefab.prefab);
		fx.position = position;
	}

	public void ActiveSuperAuraFX()
	{
		// Each call creates a new visible instance that fxSuper does not reference, so the
		// visibility methods never reach it.
		GameObject fx = Instantiate(superAuraFx.prefab.gameObject);
		CalculatorSpawnPosition(superAuraFx.offset);
		fx.transform.position = transEfectPoint.position;
		fx.transform.rotation = transEfectPoint.rotation;
		fx.transform.localScale = Vector3.Scale(fx.transform.localScale, sizeBody);
		fx.transform.SetParent(_transform);
	}

	public void AddUltraFX()
	{
		GameObject fx = Instantiate(UltraFXPrefab.prefab.gameObject);
		CalculatorSpawnPosition(UltraFXPrefab.offset);
		fx.transform.position = transEfectPoint.position;
		fx.transform.rotation = transEfectPoint.rotation;
		fx.transform.localScale = Vector3.Scale(fx.transform.localScale, sizeBody);
		fx.transform.SetParent(_transform);
	}
}
