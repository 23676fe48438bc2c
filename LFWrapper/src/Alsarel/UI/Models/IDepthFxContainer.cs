/*
 * A property bag with typed get/set accessors keyed by name, holding a list of IDepthFxData
 * filters. AddFilter takes a filter name and returns the IDepthFxData it adds.
 */
using System.Collections.Generic;

namespace Alsarel.UI.Models
{
    public interface IDepthFxContainer
    {
        bool GetBoolProperty(string name);
        void SetBoolProperty(string name, bool value);

        float GetFloatProperty(string name);
        void SetFloatProperty(string name, float value);

        int GetIntProperty(string name);
        void SetIntProperty(string name, int value);

        string GetStringProperty(string name);
        void SetStringProperty(string name, string value);

        IList<IDepthFxData> Filters { get; set; }
        IDepthFxData AddFilter(string name);
        /// <summary>
        /// Compares this container with another; by its name the comparison leaves out the Filters
        /// list.
        /// </summary>
        bool IsEquivalentToExcludingFilters(IDepthFxContainer data);
    }
}
