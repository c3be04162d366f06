using System.Collections.Generic;
using CyreLor;
using Xunit;

namespace Tests
{
    /// <summary>Records the messages that a service sends it.</summary>
    internal class Listener : ISubscriber
    {
        public readonly List<Message> Heard = new List<Message>();
        public readonly List<object[]> Parameters = new List<object[]>();
        public string Description => "listener";
        public void Reaction(Message message, params object[] parameters) { Heard.Add(message); Parameters.Add(parameters); }
        public static Listener On(StaticType type) { var l = new Listener(); type.AddSubscriber(l); return l; }
    }

    public class CoreTests
    {
        [Fact]
        public void ServicesRegisterAndTheBusReachesSubscribers()
        {
            Play.Start("mergegames");
            Assert.True(StaticType.GameManager.Exists());
            var listener = new Listener();
            StaticType.GameManager.AddSubscriber(listener);
            StaticType.GameManager.Instance<IGameManager>().SetCurrent(null);
            Assert.Contains(Message.Choose, listener.Heard);
        }
    }
}
