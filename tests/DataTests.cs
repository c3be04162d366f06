using CyreLor;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);

        [Fact]
        public void ProfileLoadAndAutosave()
        {
            Play.Start("mergegames");
            var profile = Listener.On(StaticType.ProfileCommon);
            Play.Do("wait 1");
            Assert.Contains(Message.ProfileLoaded, profile.Heard);
            Assert.Equal(100, Resource("resources.gold").Value);
            Resource("resources.gold").Increment(5);
            Play.Do("wait 10");
            Play.Restart("mergegames");
            Play.Do("wait 1");
            Assert.Equal(105, Resource("resources.gold").Value);
        }
    }
}
