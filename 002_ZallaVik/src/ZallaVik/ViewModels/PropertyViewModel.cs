/*
 * Plain settable data holder for one editable property: its identity, type, current and default
 * value, allowed enum values with their descriptions, display order and group, and optional length
 * and numeric limits.
 */
using Newtonsoft.Json.Linq;

namespace ZallaVik.ViewModels
{
    public class PropertyViewModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Language { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
        public object DefaultValue { get; set; }
        public string[] EnumValues { get; set; }
        public string[] EnumDescriptions { get; set; }
        /// <summary>
        /// These nullable limits are null when no bound is set.
        /// </summary>
        public int? MaxLength { get; set; }
        public string EditPresentation { get; set; }
        public int Order { get; set; }
        public string GroupTitle { get; set; }
        public int? Minimum { get; set; }
        public int? Maximum { get; set; }
    }
}
