/*
 * Hides the health bar of a display-only vehicle on this object each time it is enabled.
 */
using UnityEngine;
using PathologicalGames;


public class VehicleUI : MonoBehaviour {
    private Vehicle vehicle;
    private void OnEnable()
	{
		vehicle = GetComponent<Vehicle>();

		if (vehicle.isUI)
		{
			vehicle.healthBar.gameObject.SetActive(false);
		}
	}
}
