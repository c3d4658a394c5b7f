/*
 * Collects a pooled coin when the player's tank enters its trigger. It plays a sound, spawns the
 * GetCoin effect at the coin's position, tells GameManager, and returns the coin to the pool.
 */
using UnityEngine;
using PathologicalGames;

public class Coin : MonoBehaviour {

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("PlayerTank")) 
		{
			Singleton<SoundManager>.Instance.PlaySfx(SoundType.CollectCoin);
			PoolManager.Pools[Constant.POOL_OBJECTS].Spawn("GetCoin", transform.position, Quaternion.identity);
			Singleton<GameManager>.Instance.OnCollectedCoin();
			PoolManager.Pools[Constant.POOL_OBJECTS].Despawn(transform);
		}
	}
}
