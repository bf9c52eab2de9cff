/*
 * Moves a battle effect under the anchor near its caster whose parentId matches its own, plays its
 * particle systems there, and moves it back to its first parent when the effect reports done. If
 * no anchor matches, it deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetToBattleParticleParent : MonoBehaviour
{
	[SerializeField] private BattleParticle battleParticle;

	private GameObject caster;

	[SerializeField] private string parentId;

	private Transform originalParent;
	private ParticleSystem[] particleSystem;

	private bool parentFound = false;
	
	private void OnEnable()
	{
		parentFound = false;

		battleParticle.OnParticleDone += OnParticleDone;

		particleSystem = GetComponentsInChildren<ParticleSystem>();

		StartCoroutine(Wait());
	}

	private IEnumerator Wait()
	{
		// Waits one frame before asking for the caster.
		yield return null;

        caster = battleParticle.GetCaster();

        if (caster != null)
        {
            // Searches below the caster's parent, including inactive anchors. The loop does not
            // stop at a match, so the last match becomes the parent.
            var parents = caster.transform.parent.GetComponentsInChildren<BattleParticleParent>(true);

			if (parents != null)
			{
				foreach (var bp in parents)
				{
					if (bp.parentId == parentId)
					{
						if (originalParent == null)
						{
							originalParent = transform.parent;
						}

						transform.SetParent(bp.transform , false);

						parentFound = true;

						foreach (var par in particleSystem)
						{
							par.Play(true);
						}
					}
				}
			}
        }

		if (!parentFound)
		{
			this.gameObject.SetActive(false);
		}
    }

	private void OnParticleDone(BattleParticle bp)
	{
		transform.SetParent(originalParent, false);
	}
}
