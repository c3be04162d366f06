/*
 * Models the entries of a console history. An abstract base holds a message and a timestamp and
 * draws a cyan time prefix. One subclass records debug log entries with an optional context object
 * and a stack trace. Another records cheat commands and adds a coloured success or failure suffix.
 * Both subclasses stamp the current local time in their constructors, and callers read
 * HistoryString for display and Stack for trace lines.
 */
using System.Collections.Generic;

namespace CyreLor.CONSOLE
{
    public abstract class History
    {
        protected string message = string.Empty;
        protected System.DateTime dateTime = new System.DateTime();

        /// <summary>
        /// The time is wrapped in brackets, followed by a space and coloured cyan, and it prefixes
        /// the HistoryString of both subclasses.
        /// </summary>
        protected string DateFormat => ("[" + dateTime.GetTimeString() + "] ").FormatString("color:cyan");

        public virtual bool IsDebug => false;

        public string Message => message;

        public virtual string HistoryString => string.Empty;
         
        public virtual List<string> Stack(int startIndex = 5)
        {
            return new List<string>();
        }
    }

    public class HistoryLog : History
    {
        private UnityEngine.Object context;
        private string[] stack;

        /// <summary>
        /// Nothing in this class sets this flag, so it stays false and Stack returns an empty list
        /// unless a subclass turns it on.
        /// </summary>
        protected bool showStack;

        public HistoryLog(string message, UnityEngine.Object context, string[] stack)
        {
            this.message = message;
            this.context = context;
            this.stack = stack;

            dateTime = System.DateTime.Now;
        }

        public override bool IsDebug => true;

        /// <summary>
        /// The "from" suffix with the yellow context name is only appended when a context object
        /// was supplied.
        /// </summary>
        public override string HistoryString => DateFormat + message + (context == null ? string.Empty : " from " + context.name.FormatString("color:yellow"));

        public override List<string> Stack(int startIndex = 5)
        {
            if (stack == null || !showStack) return new List<string>();
            List<string> outStack = new List<string>();
            // Skips the first startIndex frames, five by default. If startIndex is at or past the
            // end of the array, the list comes back empty.
            for (int i = startIndex; i < stack.Length; i++)
            {
                outStack.Add(stack[i]);
            }
            return outStack;
        }
    }

    public class HistoryCheat : History
    {
        private bool isOk = true;

        public HistoryCheat(string message, bool isOk)
        {
            this.message = message;
            this.isOk = isOk;

            dateTime = System.DateTime.Now;
        }

        public override bool IsDebug => false;

        public override string HistoryString => DateFormat + 
            message + 
            (isOk ? " - done".FormatString("color:green") : " - not found!".FormatString("color:red"));
    }
}
