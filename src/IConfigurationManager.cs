/*
 * Abstracts read access to application settings, named connection strings and typed configuration
 * sections.
 */
namespace LanraZo.Util
{
    public interface IConfigurationManager
    {
        System.Collections.Specialized.NameValueCollection AppSettings { get; }

        string ConnectionStrings(string name);

        T GetSection<T>(string sectionName);

    }
}
