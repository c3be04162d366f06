using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyreLor
{
	/// <summary>
	/// Copies remote config values into the local long data entries listed in longKeys.
	/// </summary>
	public class UnityRemoteSettingsAPI : StaticBehaviour, IRemoteSettings, IStatic, ISender, ISubscriber
	{
		[SerializeField]
		private string[] longKeys;

		[SerializeField]
		private bool debug;

		public override StaticType StaticType
		{
			get
			{
				return StaticType.RemoteSettings;
			}
		}

		public override void Reaction(Message message, object[] parameters)
		{
			base.Reaction(message, parameters);

			switch (message)
			{
				// Remote values are applied only once the profile has loaded.
				case Message.ProfileLoaded:
					Init();
					break;
			}
		}

		private void Start()
		{
			this.AddSubscriber(StaticType.ProfileCommon, this);
		}

		private void Init()
		{
			RemoteSettings.Updated += RemoteSettingsUpdated;
			// Current values are applied at once instead of waiting for the next update.
			RemoteSettingsUpdated();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			RemoteSettings.Updated -= RemoteSettingsUpdated;
			this.RemoveSubscriber(StaticType.ProfileCommon, this);
		}

		private void RemoteSettingsUpdated()
		{
			DataLong data;
			foreach(var key in longKeys)
			{
				data = this.GetData<DataLong>(ReferenceType.Longs, key);
				// A key with no matching local data entry is skipped.
				if(data == null)
				{
					continue;
				}

				// Values are read as int. A key missing from the remote config yields the local
				// value, so it is kept.
				int value = RemoteSettings.GetInt(key, (int)data.Value);
				data.Set(value);

				if(debug)
				{
					Debug.LogFormat("Set long '{0}' from remote as '{1}'", key, value);
				}
			}
		}
	}
}
