/*
 * Forwards the event system's cancel event to a single stored action, unless the inspector flag
 * disables it.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace ScreenMgr
{
	public class CancelTrigger : MonoBehaviour, ICancelHandler
	{
		[Header("Screen Manager Settings")]
		public bool disableCancelHandler = false;
		private Action<BaseEventData> cancel;

		public void SetCancelAction(Action<BaseEventData> _cancel)
		{
			// Replaces any earlier action; only one is kept.
			cancel = _cancel;
		}

		public void OnCancel (BaseEventData eventData)
		{
			if(!disableCancelHandler)
			{
				if(cancel != null)
				{
					cancel(eventData);
				}
			}
		}
	}
}
