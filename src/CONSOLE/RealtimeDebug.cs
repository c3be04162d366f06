/*
 * Intercepts Unity's log output. When debug is on, Create makes a new instance the logger's
 * handler and subscribes the given listener. Each logged message or exception is sent to
 * subscribers as a Message.Debug event carrying the log type, the text, the context and the
 * current stack lines. It is then passed on to the handler that was active before.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace CyreLor.CONSOLE
{
    public class RealtimeDebug : ILogHandler, ISender
    {
        public string name = "Realtime Debug";

        /// <summary>
        /// Captured at construction, before Create replaces the logger's handler, so it holds the
        /// previous handler. A second Create would capture the first instance here and chain the
        /// two.
        /// </summary>
        private ILogHandler defaultLogHandler = Debug.unityLogger.logHandler;

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        RealtimeDebug(string path)
        {
        }

        public static void Create(ISubscriber subscriber, string path = "", bool debug = false)
        {
            if (debug)
            {
                RealtimeDebug rt = new RealtimeDebug(path);

                Debug.unityLogger.logHandler = rt;

                rt.AddSubscriber(subscriber);
            }
        }

        public string Description { get { return "[RealtimeDebug] " + name; } set { name = value; } }

        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
            {
                return;
            }

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
            // Only the exception's message goes to subscribers; the full exception goes to the
            // previous handler.
            Event(Message.Debug, LogType.Exception, exception.Message, context, GetStackTrace());
            defaultLogHandler.LogException(exception, context);
        }

        public void LogFormat(LogType logType, 
            UnityEngine.Object context, string format, params object[] args)
        {
            Event(Message.Debug, logType, string.Format(format, args), context, GetStackTrace());
            defaultLogHandler.LogFormat(logType, context, format, args);
        }

        private string[] GetStackTrace()
        {
            string stackTrace = Environment.StackTrace;

            // Lines keep any carriage return, and the trace includes this handler's own frames.
            string[] stackTraceLines = stackTrace.Split('\n');

            return stackTraceLines;
        }
    }
}
