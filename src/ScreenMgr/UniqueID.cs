/*
 * Hands out increasing ids from 1, with a separate counter per type argument.
 */
using UnityEngine;

namespace ScreenMgr
{
	public class UniqueID<T>
	{
		static int currentUID = 0;
	
		public static int NextUID
		{
			get 
			{ 
				currentUID++;
				return currentUID;
			}
		}
	}
}
