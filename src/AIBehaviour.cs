/*
 * Holds the bot actions for one AIStatus, keyed by priority. A lower priority number comes first,
 * so PriorityAction returns the action with the smallest key.
 */
using System;
using System.Collections.Generic;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class AIBehaviour
	{
		[SerializeField]
		private AIStatus status;

		[SerializeField]
		private SortedList<int, AIActionBase> actions;

		public AIBehaviour(AIStatus status)
		{
			this.status = status;
		}

		public void AddAction(AIActionBase action)
		{
			if (actions == null)
			{
				actions = new SortedList<int, AIActionBase>();
			}

			// Keys must be unique, so a clashing priority is bumped upward until it is free.
			// Adding three actions at priority 3 stores them under 3, 4 and 5, and each action's
			// own priority field is changed to match.
			while (actions.ContainsKey(action.priority))
			{
				action.priority++;
			}

			actions.Add(action.priority, action);
		}

		public void RemoveAction(AIActionBase action)
		{
			// Removal looks up the action's current priority field, so it depends on that field
			// staying as AddAction left it.
			actions.Remove(action.priority);
		}

		public void ClearActions()
		{
			actions.Clear();
		}

		public AIActionBase PriorityAction
		{
			get
			{
				// Returns null when the list is empty. Values[0] holds the smallest key because
				// SortedList keeps its keys in ascending order.
				if (actions.Count == 0)
				{
					return null;
				}

				return actions.Values[0];
			}
		}

		public override string ToString()
		{
			return "{Behavior for " + status + ", Actions: " + (actions == null ? "null" : actions.Count.ToString()) + "}"; ;
		}
	}
}
