namespace TelraTia.Configurations.Filtering
{
    /// <summary>
    /// A filter named under "Filters" in a config; made by type name and given its entry.
    /// </summary>
    public interface IFilter
    {
        void Process(FilterableConfiguration configuration, object data);
    }
}
