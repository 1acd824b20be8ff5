namespace TalvoMex.Core.CommonBusiness
{
    /// <summary>
    /// Small values stored on the device under a key, implemented by KeyDataService.
    /// </summary>
    public interface IKeyDataService
    {
        T Find<T>(string key);

        bool Delete(string key);

        bool Save<T>(string key, T value);
    }
}
