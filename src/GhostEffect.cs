/*
 * Leaves a fading trail of ghost copies behind the object while running. Every third unpaused
 * frame it spawns a ghost from the "InGameEffect" pool at the current pose, and each ghost
 * despawns after numTrailParts frames. Each frame the live ghosts get stepped alpha values, with
 * the newest the most opaque.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class GhostEffect : MonoBehaviour
{
	public Transform ghostPrefabs;

	private SpawnPool _spawnPool;

	public SpriteRenderer spriteRenderer;

	private Color colorGhost = new Color(255, 255, 255, 100);

	private bool isRun;

	private Transform _transform;

	private float alpha;

	private List<SpriteRenderer> _ghostList = new List<SpriteRenderer>();

	private int numTrailParts = 15;

	private int countUpdate;

	public void DisableTrail()
	{
		isRun = false;
	}

	public void SetSprSortingOrder(int order)
	{
	}

	public void RunGhostFx(Color _color)
	{
		// The alpha of the given color becomes the starting opacity for the fade computed in
		// Update.
		isRun = true;
		colorGhost = _color;
		alpha = colorGhost.a;
	}

	public void StopGhostFx()
	{
		isRun = false;
	}

	private void Start()
	{
		_transform = base.transform;
		_spawnPool = PoolManager.Pools["InGameEffect"];
		alpha = colorGhost.a;
	}

	private void SpawGhost()
	{
		Transform ghost = _spawnPool.Spawn(ghostPrefabs, _transform.position, _transform.rotation);
		SpriteRenderer ghostRenderer = ghost.GetComponent<SpriteRenderer>();
		_ghostList.Add(ghostRenderer);
		StartCoroutine(DelayDispawn(ghostRenderer));
	}

	private IEnumerator DelayDispawn(SpriteRenderer trailPartRenderer)
	{
		// Counts rendered frames, not seconds: 15 frames with one spawn every three frames keeps
		// about five ghosts alive.
		int remainingFrames = numTrailParts;
		while (remainingFrames > 0)
		{
			remainingFrames--;
			yield return null;
		}
		_ghostList.Remove(trailPartRenderer);
		_spawnPool.Despawn(trailPartRenderer.transform);
	}

	private void Update()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		if (isRun)
		{
			if (countUpdate <= 0)
			{
				SpawGhost();
				// Spawns on the frame countUpdate reaches zero, then skips two frames.
				countUpdate = 2;
			}
			else
			{
				countUpdate--;
			}
			float currentAlpha = alpha;
			// Walks from newest to oldest, lowering alpha by one step each time: with alpha 1 and
			// four ghosts the step is 0.25, giving 0.75, 0.5, 0.25 and 0 for the oldest.
			float alphaStep = alpha / _ghostList.Count;
			int i = _ghostList.Count - 1;
			while (i >= 0)
			{
				currentAlpha -= alphaStep;
				colorGhost.a = currentAlpha;
				_ghostList[i].color = colorGhost;
				i--;
			}
		}
	}
}
