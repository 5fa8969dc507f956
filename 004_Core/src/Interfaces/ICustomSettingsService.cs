using BusinessObjects.Model;
using System.Collections.Generic;

namespace Core.Interfaces
{
    /// <summary>
    /// The user's settings of the open scenario, read by name (and index), where an override
    /// dictionary beats the stored value.
    /// </summary>
    public interface ICustomSettingsService : IService<CustomSetting>
    {
        T GetCustomSetting<T>(string name);

        T GetCustomSetting<T>(string name, int index);

        T GetCustomSetting<T>(string name, Dictionary<string, string> overrideSettings);

        T GetCustomSetting<T>(string name, int index, Dictionary<string, string> overrideSettings);
    }
}
