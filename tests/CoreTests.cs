using System.Collections.Generic;
using CyreLor;
using Xunit;

namespace Tests
{
    public class CoreTests
    {
        private class Listener : ISubscriber
        {
            public readonly List<Message> Heard = new List<Message>();
            public string Description => "listener";
            public void Reaction(Message message, params object[] parameters) => Heard.Add(message);
        }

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
