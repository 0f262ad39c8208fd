namespace Domain.Common
{
    /// <summary>
    /// Base of the entities that the OVP backend identifies by an integer id.
    /// </summary>
    public abstract class BaseEntity
    {
        public int Id { get; set; }
    }
}
