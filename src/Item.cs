/*
 * Heals the player by 50 when the player's tank touches this pooled pickup. It plays a sound and a
 * heal effect, then returns the pickup to the pool.
 */
using UnityEngine;
using PathologicalGames;

public class Item : MonoBehaviour {

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("PlayerTank")) 
		{
			Singleton<SoundManager>.Instance.PlaySfx(SoundType.CollectItem);

            Singleton<GameManager>.Instance.player.AddHeal(50);
            Singleton<GameManager>.Instance.PlayFxHeal(transform.position);

            PoolManager.Pools[Constant.POOL_OBJECTS].Despawn(transform);
		}
	}
}
