namespace CyreLor
{
    /// <summary>
    /// Something that belongs to a team.
    /// </summary>
    public interface ITeam
    {
        int Team { get; set; }
    }
}
