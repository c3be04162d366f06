/*
 * Serializable warning made of a header, message text and an icon string. The values are set by
 * the constructor and can be changed through read-write properties.
 */
using System;
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class WarningMsg
	{
		[SerializeField]
		string header = string.Empty;

		[SerializeField]
		string message = string.Empty;

		/// <summary>
		/// Unlike header and message, this has no empty-string default.
		/// </summary>
		[SerializeField]
		string icon;

		public WarningMsg(string header, string message, string icon)
		{
			this.header = header;
			this.message = message;
			this.icon = icon;
		}

		public string Header
		{
			get { return header; }
			set { header = value; }
		}

		public string Message
		{
			get { return message; }
			set { message = value; }
		}

		public string Icon
		{
			get { return icon; }
			set { icon = value; }
		}
	}
}
