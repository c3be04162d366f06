/*
 * Mirrors one data collection, chosen by type, to PlayFab user data under the key id. Attach looks
 * up the collection and subscribes to it: purchase changes are sent at once, while other changes
 * only set the changed flag. A coroutine started by Attach wakes every saveTimer seconds and sends
 * if the flag is set, so non-purchase edits are batched. Attach must run before Send, since
 * collection stays null until then.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceSender
	{
		[SerializeField]
		private ReferenceType type;

		private DataCollection collection;

		private bool changed;

		[SerializeField]
		private string id = string.Empty;

		/// <summary>
		/// The number of seconds between checks of the changed flag.
		/// </summary>
		[SerializeField]
		private float saveTimer = 10;

		public string Id
		{
			get
			{
				return id;
			}
		}

		public void Attach()
		{
			collection = this.GetDatas<DataCollection>(type);
			
			if (type == ReferenceType.Purchases)
			{
				collection.OnChangedCollection += Send;
			}
			else
			{
				collection.OnChangedCollection += SetChanged;
			}

			// The coroutine is hosted by the Coroutines service and loops with no exit.
			this.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Saver());
		}

		private void SetChanged()
		{
			changed = true;
		}

		public void Send()
		{
			OnChangeCollection(id, collection);
		}

		private void OnChangeCollection(string id, DataCollection collection)
		{
			var data = new Dictionary<string, string>();
			// The whole collection goes as one JSON value under key id, so each send replaces the
			// stored copy.
			data[id] = JsonHelper.ToJSON(collection.Serialize());
			var request = new UpdateUserDataRequest { Data = data };
			// The flag is cleared when the request goes out, so a change made while it is in
			// flight keeps it set, and a failed request sets it again (its answer may come
			// within this call).
			changed = false;
			PlayFabClientAPI.UpdateUserData(request, OnUpdateUserDataSuccess, OnUpdateUserDataFailure);
		}

		private void OnGetUserDataFailure(PlayFabError error)
		{
			Debug.LogError("Here's some debug information:");
			Debug.LogError(error.GenerateErrorReport());
		}

		private void OnUpdateUserDataSuccess(UpdateUserDataResult result)
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log("OnUpdateUserDataSuccess!");
			}
		}

		private void OnUpdateUserDataFailure(PlayFabError error)
		{
			Debug.LogError("Here's some debug information:");
			Debug.LogError(error.GenerateErrorReport());
			// Setting the flag again lets the next Saver tick retry the upload.
			changed = true;
		}

		private IEnumerator Saver()
		{
			while(true)
			{
				yield return new WaitForSeconds(saveTimer);
				if (changed)
				{
					Send();
				}
			}
		}
	}
}
