/*
 * Keeps events in arrival order and sends them one at a time, one frame after SendFromQueue starts
 * a coroutine. Only one send can be pending: sendRoutine blocks new starts until the coroutine
 * ends, and each call delivers only the head event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class EventsQueue : StaticBehaviour, IEventsQueue
	{
		[SerializeField] private List<EventData> queue;

		public override StaticType StaticType
		{
			get
			{
				return StaticType.EventsQueue;
			}
		}

		public void RemoveFromQueue(Page page)
		{
			if (queue == null) return;
			EventData item = null;
			for (int i = 0; i < queue.Count; i++)
			{
				EventData data = queue[i];
				// Only the first event whose Page parameter equals the given page is removed;
				// later matches stay queued.
				if (data.Parameters.Get<Page>(0) != page) continue;

				item = data;
				break;
			}
			if (item != null) queue.Remove(item);
		}

		public void AddToQueue(StaticType emitter, Message message, bool immediate, params object[] parameters)
		{
			if (queue == null) queue = new List<EventData>();
			queue.Add(new EventData(emitter, message, parameters));
			Debug.LogWarningFormat("Add event to queue: {0}, {1}, {2}, {3}", emitter, message, immediate, parameters.ToStringDebug());
			if (immediate) SendFromQueue();
		}

		private IEnumerator Send()
		{
			// Waiting one frame moves delivery past the caller's current work.
			yield return null;
			try
			{
				Next();
			}
			finally
			{
				// The handle is cleared in finally so the next SendFromQueue can start even if
				// sending threw.
				sendRoutine = null;
			}
		}

		private void Next()
		{
			if (queue == null) return;
			if (queue.Count == 0) return;
			try
			{
				queue[0].Send();
			}
			finally
			{
				// The head is removed even when its send throws, so a failing event cannot block
				// the queue.
				queue.RemoveAt(0);
			}
		}

		private Coroutine sendRoutine;
		public void SendFromQueue()
		{
			if (sendRoutine != null) return;
			if (queue.Count > 0)
			{
				Debug.LogFormat("SendFromQueue: {0}".FormatString("color:magenta"), queue[0].Parameters.ToStringDebug());
				sendRoutine = StartCoroutine(Send());
			}
		}
	}
}
