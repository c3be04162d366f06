/*
 * Persists typed settings by key through a lazily created PrefsSaves singleton, reached from
 * static Get and Set methods. The instance keeps one SaveParameter per key string. Get caches the
 * first parameter it sees for a key and reloads its value from storage on every call, while Set
 * copies the new value into the cached parameter and writes it out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public abstract class Saves
	{
		protected List<SaveParameter> parameters;

		public abstract void Save();

		public abstract void Load();

		private static Saves instance = null;

		private static Saves Instance
		{
			get
			{
				// Created on first use.
				if (instance == null) instance = new PrefsSaves();
				return instance;
			}
		}

		public virtual bool Contains (string key)
		{
			// Unlike TryGetValue, this requires the list to exist, which it does only after the
			// first AddParameter.
			for (int i = 0; i < parameters.Count; i++) if (parameters[i].KeyString == key) return true;
			return false;
		}

		public virtual bool TryGetValue (string key, out SaveParameter parameter)
		{
			parameter = null;
			if (parameters == null) return false;
			for (int i = 0; i < parameters.Count; i++){
				if (parameters[i].KeyString == key) {
					parameter = parameters[i];
					return true;
				}
			}
			return false;
		}

		public static object Get (SaveParameter parameter)
		{
			return Instance.GetParameter(parameter);
		}

		public object GetParameter (SaveParameter parameter)
		{
			SaveParameter outParameter = null;
			// On a first request the passed parameter, carrying the default, becomes the cached
			// one; later requests reuse the cached object.
			if (!TryGetValue(parameter.KeyString, out outParameter)){
				AddParameter(parameter);
			} else {
				parameter = outParameter;
			}
			parameter.LoadFromSystem();
			return parameter.Value;
		}

		public static int Get (SaveKey key, int defaultValue)
		{
			return (int) Get (key, (object)defaultValue);
		}

		public static float Get (SaveKey key, float defaultValue)
		{
			return (float) Get (key, (object)defaultValue);
		}

		public static string Get (SaveKey key, string defaultValue)
		{
			return (string) Get (key, (object)defaultValue);
		}

		public static object Get (SaveKey key, object defaultValue)
		{
			SaveParameter parameter = null;
			// The default's runtime type picks the parameter kind. Only string, int and float are
			// handled, and the typed overloads cast the result back.
			System.Type type = defaultValue.GetType();
			if (type == typeof(string)) parameter = new SaveString(key, (string)defaultValue);
			else if (type == typeof(int)) parameter = new SaveInt(key, (int) defaultValue);
			else if (type == typeof(float)) parameter = new SaveFloat (key, (float) defaultValue);
			return Instance.GetParameter(parameter);
		}

		public static void Set (SaveParameter parameter)
		{
			Instance.SetParameter(parameter);
		}

		public static void Set (SaveKey key, object value)
		{
			SaveParameter parameter = null;
			System.Type type = value.GetType();
			if (type == typeof(string)) parameter = new SaveString(key, (string) value);
			else if (type == typeof(int)) parameter = new SaveInt (key, (int) value);
			else if (type == typeof(float)) parameter = new SaveFloat (key, (float) value);
			Instance.SetParameter(parameter);
		}

		public virtual void SetParameter (SaveParameter parameter)
		{
			SaveParameter outParameter = null;
			// An existing cached parameter keeps its identity and only takes the new value before
			// being written to storage.
			if (!TryGetValue(parameter.KeyString, out outParameter)){
				outParameter = parameter;
				AddParameter(parameter);
			} else {
				outParameter.Value = parameter.Value;
			}
			outParameter.SaveToSystem();
		}

		public virtual void AddParameter (SaveParameter parameter)
		{
			if (parameters == null) parameters = new List<SaveParameter>();
			parameters.Add(parameter);	
		}

	}
}
