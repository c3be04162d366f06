/*
 * Serializable record of one deferred event, made of the emitting static type, the message and its
 * parameters, which EventsQueue keeps until it is sent.
 */
using System;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class EventData
	{
		[SerializeField] private StaticType emitter;
		[SerializeField] private Message message;
		[SerializeField] private object[] parameters;

		public EventData(StaticType emitter, Message message, object[] parameters)
		{
			this.Emitter = emitter;
			this.Message = message;
			this.Parameters = parameters;
		}

		public StaticType Emitter
		{
			get
			{
				return emitter;
			}

			set
			{
				emitter = value;
			}
		}

		public Message Message
		{
			get
			{
				return message;
			}

			set
			{
				message = value;
			}
		}

		public object[] Parameters
		{
			get
			{
				return parameters;
			}

			set
			{
				parameters = value;
			}
		}

		public void Send()
		{
			// Delivers the stored message and parameters through Reaction on the emitter value, so
			// the event is handled as if it had been sent directly.
			Emitter.Reaction(this.Message, this.Parameters);
		}
	}
}
